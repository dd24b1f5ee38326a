/*
 * Drives the import wizard of both readers from a WinForms timer while OpenFiles waits on it. It
 * then checks which sample folders were imported, the tag and serialized calibration each run
 * carries, and that only the importing reader's own settings changed. A second run checks that the
 * wizard reopens on the saved values. Another test pins the ImportTag and the byte layout of
 * MzCalibrationParameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using BrukerFolderReaderClient.Properties;
using WcfRawDataReaderClient;
using Xunit;

namespace BrukerFolderReaderClient.Tests
{
    public class ImportWizardTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OpenFilesImportsCheckedSamplesUnderTheReadersOwnSettings(bool lcms)
        {
            IGenericDataReader reader = lcms ? (IGenericDataReader)new LcmsNutrimatDataReader() : new MetabolomicsNutrimatDataReader();
            // own = true picks the settings of the reader under test, and false picks those of the
            // other reader.
            Func<bool, string> savedFolder = own => own == lcms ? Settings.Default.StartingFolder : Settings.Default.MetStartingFolder;
            Func<bool, double> savedMz2 = own => own == lcms ? Settings.Default.CalibrantMz2 : Settings.Default.MetCalibrantMz2;
            var otherFolderBefore = savedFolder(false);
            var parent = TestData.NewFolder();
            // Only these two folders have a single data file and a name ending in the folder
            // extension; "B.D" checks that the match ignores case. The three folders below must
            // not be listed.
            var samples = new[] { TestData.Sample(parent, "A.d", "analysis.baf"), TestData.Sample(parent, "B.D", "analysis.yep") };
            TestData.Sample(parent, "Both.d", "analysis.baf", "analysis.yep");
            TestData.Sample(parent, "None.d");
            TestData.Sample(parent, "Other", "analysis.baf");
            // m/z 2 is 1080.5 for one reader and 1081.5 for the other, so whichever reader ran
            // earlier leaves a saved value that the final NotEqual check can tell apart.
            var expected = new MzCalibrationParameters { Calibrate = true, IntensityCutoff = 250, MzWindow = 0.05, CalibrationMz1 = 556.2771, CalibrationMz2 = lcms ? 1080.5 : 1081.5, CalibrationCharge1 = 1, CalibrationCharge2 = 2 };
            // Listed in the order the page adds its inputs: cutoff, window, m/z 1, charge 1, m/z
            // 2, charge 2.
            var values = new[] { 250m, 0.05m, 556.2771m, 1m, (decimal)expected.CalibrationMz2, 2m };

            var imported = RunWizard(reader,
                wizard =>
                {
                    Find<TextBox>(wizard).Single().Text = parent;
                    Assert.False(Button(wizard, "Next >").Enabled);
                },
                wizard => CheckAll(wizard, samples),
                wizard => Button(wizard, "Next >").PerformClick(),
                wizard =>
                {
                    Find<CheckBox>(wizard).Single().Checked = true;
                    // Zip pairs the inputs with the values in the order Find yields them, which
                    // follows the panel's control order.
                    foreach (var input in Find<NumericUpDown>(wizard).Zip(values, (input, value) => new { input, value }))
                        input.input.Value = input.value;
                },
                wizard => Button(wizard, "Finish").PerformClick());

            Assert.Equal(samples, imported.Select(f => (string)f["FileName"]).OrderBy(f => f));
            Assert.All(imported, f => Assert.Equal(expected.ImportTag(), f["ImportTag"]));
            Assert.All(imported, f => Assert.Equal(expected.Serialize(), (byte[])f["Parameters"]));
            Assert.Equal(parent, savedFolder(true));
            Assert.Equal(expected.CalibrationMz2, savedMz2(true));
            Assert.Equal(otherFolderBefore, savedFolder(false));
            Assert.NotEqual(expected.CalibrationMz2, savedMz2(false));

            // The next import opens on the saved folder with the saved calibration; Cancel imports nothing.
            Assert.Empty(RunWizard(reader,
                wizard =>
                {
                    Assert.Equal(parent, Find<TextBox>(wizard).Single().Text);
                    CheckAll(wizard, samples);
                },
                wizard => Button(wizard, "Next >").PerformClick(),
                wizard =>
                {
                    Assert.True(Find<CheckBox>(wizard).Single().Checked);
                    Assert.Equal(values, Find<NumericUpDown>(wizard).Select(input => input.Value));
                    Button(wizard, "Cancel").PerformClick();
                }));
        }

        [Fact]
        public void ImportTagAndSerializeCarryTheCalibration()
        {
            var parameters = new MzCalibrationParameters { IntensityCutoff = 250, MzWindow = 0.05, CalibrationMz1 = 556.2771, CalibrationCharge1 = 1, CalibrationCharge2 = 2 };
            Assert.Equal(string.Empty, parameters.ImportTag());
            // The first four bytes are the Int32 1, read back below, in little-endian order; the
            // fifth is the Calibrate flag false.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 0 }, parameters.Serialize().Take(5));

            parameters.Calibrate = true;
            var tag = parameters.ImportTag();
            Assert.StartsWith(".", tag);
            parameters.MzWindow = 0.06;
            Assert.NotEqual(tag, parameters.ImportTag());

            var reader = new BinaryReader(new MemoryStream(parameters.Serialize()));
            Assert.Equal(1, reader.ReadInt32());
            Assert.True(reader.ReadBoolean());
            // After the Int32 and the flag come the four doubles (cutoff, window, m/z 1, and m/z
            // 2, which was left at 0), then the two charges.
            Assert.Equal(new[] { 250, 0.06, 556.2771, 0 }, new[] { reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble() });
            Assert.Equal(new[] { 1, 2 }, new[] { reader.ReadInt32(), reader.ReadInt32() });
        }

        /// <summary>
        /// Runs OpenFiles, taking one step on the wizard at each tick of a timer on the UI thread.
        /// </summary>
        private static List<IDictionary<string, object>> RunWizard(IGenericDataReader reader, params Action<ImportWizard>[] steps)
        {
            Exception failure = null;
            var step = 0;
            // A WinForms timer ticks on the UI thread, so each step runs on the thread that owns
            // the wizard.
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    var wizard = Application.OpenForms.OfType<ImportWizard>().FirstOrDefault();
                    // Ticks that come before the wizard opens consume no step.
                    if (wizard == null)
                        return;
                    try
                    {
                        // The steps take one tick each. If the wizard is still open after the last
                        // step, the next tick indexes past the array, and that exception fails the
                        // test.
                        steps[step++](wizard);
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                        // Closing the wizard lets OpenFiles return so the failure can be rethrown.
                        wizard.Close();
                    }
                };
                timer.Start();
                var imported = reader.OpenFiles(null).ToList();
                timer.Stop();
                if (failure != null)
                    ExceptionDispatchInfo.Capture(failure).Throw();
                return imported;
            }
        }

        /// <summary>
        /// Only the sample folders with exactly one data file are listed.
        /// </summary>
        private static void CheckAll(Form wizard, string[] samples)
        {
            var list = Find<CheckedListBox>(wizard).Single();
            // The listed folders' full names must equal the expected paths exactly, so any extra
            // or missing folder fails here.
            Assert.Equal(samples, list.Items.Cast<FileSystemInfo>().Select(f => f.FullName).OrderBy(f => f));
            for (var i = 0; i < list.Items.Count; i++)
                list.SetItemChecked(i, true);
        }

        private static Button Button(Form wizard, string text)
        {
            // Single throws unless exactly one button shows this text; on the last page the Next
            // button reads Finish.
            return Find<Button>(wizard).Single(b => b.Text == text);
        }

        private static IEnumerable<T> Find<T>(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // T is unconstrained, so the cast goes through object. The search runs depth-first
                // in Controls order.
                if (control is T)
                    yield return (T)(object)control;
                foreach (var child in Find<T>(control))
                    yield return child;
            }
        }
    }
}
