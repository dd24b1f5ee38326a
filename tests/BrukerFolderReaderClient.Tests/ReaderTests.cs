/*
 * Exercises the Bruker folder readers on sample folders built by TestData. The tests cover
 * rejecting folders without exactly one data file, reading the service folder from SharedSettings,
 * opening data files as streams, and merging profiled and centroided scan sources. The merging
 * test uses in-memory ListScanReader sources wrapped in ApplicationSideDictionaryScanReader, so no
 * service process is involved there. The other tests touch the file system and a static setting,
 * and reset the setting afterwards.
 */
using System;
using System.IO;
using System.Linq;
using WcfRawDataReaderClient;
using Xunit;

namespace BrukerFolderReaderClient.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void CreateReaderNeedsExactlyOneDataFile()
        {
            var parent = TestData.NewFolder();
            var parameters = new MzCalibrationParameters().Serialize();
            // Covers both failure cases: a folder with no data file, and a folder holding both
            // analysis.baf and analysis.yep.
            foreach (var folder in new[] { TestData.Sample(parent, "None.d"), TestData.Sample(parent, "Both.d", "analysis.baf", "analysis.yep") })
            {
                var ex = Assert.Throws<InvalidOperationException>(() => new LcmsProfileDataReader().CreateReader(folder, parameters));
                Assert.Equal("Cannot find data file", ex.Message);
                // The interleaving reader passes the error on unchanged.
                var rethrown = Assert.Throws<InvalidOperationException>(() => new MetabolomicsNutrimatDataReader().CreateReader(folder, parameters));
                Assert.Equal("Cannot find data file", rethrown.Message);
                Assert.Null(rethrown.InnerException);
            }
        }

        [Fact]
        public void ExportedReadersLookForTheServiceWhereSharedSettingsPointed()
        {
            var folder = TestData.Sample(TestData.NewFolder(), "A.d", "analysis.baf");
            var parameters = new MzCalibrationParameters().Serialize();
            try
            {
                // The reader is built while the setting names one folder, and then the setting
                // changes; the error naming the first folder shows the reader keeps the value it
                // saw when it was constructed.
                SharedSettings.ServiceFolder = "missing-service-folder";
                var reader = new LcmsNutrimatDataReader();
                SharedSettings.ServiceFolder = "012A4BEB-99EC-4A65-A4AF-7D09A20B5034";
                var ex = Assert.Throws<InvalidOperationException>(() => reader.CreateReader(folder, parameters));
                Assert.Contains(Path.Combine("missing-service-folder", SharedSettings.ServiceExecutable), ex.Message);

                // An error naming the CompassXtract class id becomes the installation message.
                reader = new LcmsNutrimatDataReader();
                ex = Assert.Throws<InvalidOperationException>(() => reader.CreateReader(folder, parameters));
                Assert.StartsWith("Unable to import selected runs.", ex.Message);
                Assert.Contains("012A4BEB-99EC-4A65-A4AF-7D09A20B5034", ex.InnerException.Message);
            }
            finally
            {
                // Sets the static back to .\ so other tests do not run with the folders set here.
                SharedSettings.ServiceFolder = @".\";
            }
        }

        [Fact]
        public void StreamsOpensTheDataFilesAndNamesFolderErrors()
        {
            var parent = TestData.NewFolder();
            // Files are created as yep then baf, but the expected result lists baf first; each
            // file holds its own name, so reading a stream tells which file it came from.
            var folder = TestData.Sample(parent, "Both.d", "analysis.yep", "analysis.baf");
            var contents = new LcmsNutrimatDataReader().Streams(folder).Select(s =>
            {
                using (var reader = new StreamReader(s))
                    return reader.ReadToEnd();
            });
            Assert.Equal(new[] { "analysis.baf", "analysis.yep" }, contents);

            // ToList enumerates the result so an error raised during enumeration happens inside
            // Assert.Throws.
            var ex = Assert.Throws<InvalidOperationException>(() => new LcmsProfileDataReader().Streams(Path.Combine(parent, "Missing.d")).ToList());
            Assert.Equal("Folder does not exist", ex.Message);
        }

        [Fact]
        public void InterleavedReaderAlternatesProfiledAndCentroidedScans()
        {
            var profiled = new ListScanReader("Profiled", Scan(1, 100), Scan(2, 101));
            var centroided = new ListScanReader("Centroided", Scan(1.5, 200), Scan(2.5, 201));
            // Profiled scans at 1 and 2 and centroided scans at 1.5 and 2.5 are expected back in
            // time order 1, 1.5, 2, 2.5, followed by null.
            var interleaved = new InterleavedProfiledAndCentroidedScanReader(
                new ApplicationSideDictionaryScanReader(profiled), new ApplicationSideDictionaryScanReader(centroided));
            IGenericDataReader host = new LcmsNutrimatDataReader();

            using (var reader = new ApplicationSideDictionaryScanReader(interleaved))
            {
                var first = host.ReadNextScan(reader);
                Assert.Equal(new object[] { 1.0, 1, new[] { 100.0 }, new[] { 10.0 } },
                             new[] { "RetentionTime", "MsLevel", "Mz", "Intensity" }.Select(k => first[k]));
                var times = new[] { host.ReadNextScan(reader), host.ReadNextScan(reader), host.ReadNextScan(reader) }.Select(s => s["RetentionTime"]);
                Assert.Equal(new object[] { 1.5, 2.0, 2.5 }, times);
                Assert.Null(host.ReadNextScan(reader));
                // Conversion details come from the profiled source, whose ListScanReader names its
                // element Profiled.
                Assert.Equal("Profiled", host.GetConversionDetails(reader).Name.LocalName);
            }
            // Disposing the outermost reader must reach both list sources through the wrappers.
            Assert.True(profiled.Disposed && centroided.Disposed);
        }

        /// <summary>
        /// Builds a one-peak MS1 scan; intensity is fixed at 10, so only time and m/z tell scans
        /// apart.
        /// </summary>
        private static ExportedScan Scan(double retentionTime, double mz)
        {
            return new ExportedScan { RetentionTime = retentionTime, MsLevel = 1, Mz = new[] { mz }, Intensity = new[] { 10.0 } };
        }
    }
}
