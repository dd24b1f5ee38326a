using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using System.Xml.Linq;
using WcfLibrary;
using WcfRawDataReaderClient;

namespace BrukerFolderReaderClient
{
    /// <summary>
    /// File import/conversion for Metabolomics and LC/MS readers is mostly the same, so this class is where they can share code.
    /// </summary>
    public abstract class SharedReader : IGenericDataReader
    {
        /// <summary>
        /// Static, so the settings upgrade runs once per process for all reader instances.
        /// </summary>
        private static bool _hasUpgraded;
        private readonly bool readProfiledData;
        /// <summary>
        /// Passed to PathFixup.RelativeToExecutingAssembly to locate the service executable.
        /// </summary>
        private static string serviceFolder = @".\";

        /// <summary>
        /// Where CreateReader finds the service; a null folder means ServiceFolder as it is when
        /// CreateReader runs.
        /// </summary>
        private readonly string readerServiceFolder;
        private readonly string serviceExecutable;
        private readonly Assembly serviceAssembly;
        private readonly FilterStrengths filterStrengths;

        protected SharedReader(bool readProfiledData)
            : this(readProfiledData, null, SharedSettings.ServiceExecutable, Assembly.GetExecutingAssembly(), null)
        {
        }

        protected SharedReader(bool readProfiledData, string serviceFolder, string serviceExecutable, Assembly assembly, FilterStrengths filterStrengths)
        {
            this.readProfiledData = readProfiledData;
            readerServiceFolder = serviceFolder;
            this.serviceExecutable = serviceExecutable;
            serviceAssembly = assembly;
            this.filterStrengths = filterStrengths;
        }

        public static string ServiceFolder
        {
            get { return serviceFolder; }
            set { serviceFolder = value; }
        }

        public abstract string StartingFolderPath { get; set; }

        public virtual IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent)
        {
            return GenericOpenFiles(parent, string.Empty);
        }

        protected abstract void SaveSettings(MzCalibrationParameters calibrator);

        protected abstract MzCalibrationParameters LoadCalibrationSettings();

        /// <summary>
        /// Returns an empty array, never null, when the wizard is cancelled.
        /// </summary>
        public IEnumerable<IDictionary<string, object>> GenericOpenFiles(IWin32Window parent, string extraTag)
        {
            UpgradeSettings();

            // Each subclass loads its own saved calibration, so the wizard opens with the last
            // values used.
            var parameters = new ImportParameters { CalibrationParameters = LoadCalibrationSettings() };

            var wiz = new ImportWizard{ Text = "Import Bruker Daltonics data"};
            var folderSelectPage = new BrukerFolderSelector(parameters, StartingFolderPath);
            var calibrationPage = new MzCalibrationPage(parameters.CalibrationParameters);

            wiz.AddPage(folderSelectPage);
            wiz.AddPage(calibrationPage);

            if (wiz.ShowDialog(parent) == DialogResult.OK)
            {
                // A path that differs only in letter case keeps the stored value.
                if (!StringComparer.OrdinalIgnoreCase.Equals(folderSelectPage.StartingFolderPath, StartingFolderPath))
                    StartingFolderPath = folderSelectPage.StartingFolderPath;

                // Runs after StartingFolderPath is assigned. The shown subclasses call
                // Settings.Save here, which also persists that path.
                SaveSettings(parameters.CalibrationParameters);


                // The tag is empty when calibration is off. The extraTag is appended afterwards.
                var tag = parameters.CalibrationParameters.ImportTag() + extraTag;
                var data = parameters.CalibrationParameters.Serialize();
                // This query runs lazily, so ImportedFile is called only when the caller
                // enumerates the result.
                return from f in parameters.Samples select ImportExportHelper.ImportedFile(f.FullName, tag, data);

            }
            return new IDictionary<string, object>[0];
        }

        public IDisposable CreateReader(string fileName, byte[] parameters)
        {

            // Find the folder's data file
            var folder = new DirectoryInfo(fileName);
            var dataFiles = BrukerFolderSelector.DataFiles(folder).ToList();
            // The folder must hold exactly one of analysis.baf or analysis.yep. Zero files or both
            // fail here.
            if (dataFiles.Count() != 1)
                throw new InvalidOperationException("Cannot find data file");


            // BitConverter writes a bool as one byte (1 for profiled, 0 for centroided). That byte
            // comes before the calibration block, e.g. [1, 1,0,0,0, …].
            var parms = BitConverter.GetBytes(readProfiledData).Concat(parameters).ToArray();

            // create a reader backed by the folder reader service
            var exe = PathFixup.RelativeToExecutingAssembly(serviceAssembly, readerServiceFolder ?? ServiceFolder, serviceExecutable);
            var reader = new ApplicationSideSingleBinScanReader(dataFiles[0].FullName, parms, exe, string.Empty);

            return new ApplicationSideDictionaryScanReader(reader);
        }

        public IEnumerable<Stream> Streams(string fileName)
        {
            try
            {
                var folder = new DirectoryInfo(fileName);
                var dataFiles = BrukerFolderSelector.DataFiles(folder).ToList();
                // Sorting case-insensitively by name gives a fixed order: analysis.baf before
                // analysis.yep.
                dataFiles.Sort((f1, f2) => string.Compare(f1.Name, f2.Name, StringComparison.OrdinalIgnoreCase));
                // Files are opened read-only with FileShare.Read, so other readers can still open
                // them. The caller owns the returned streams and must close them.
                return from f in dataFiles select f.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (ArgumentException ex)
            {
                // Path errors are rethrown as InvalidOperationException with a message a user can
                // read. The original exception is kept as the inner exception.
                throw new InvalidOperationException("Invalid folder name", ex);
            }
            catch(NotSupportedException ex)
            {
                throw new InvalidOperationException("Invalid folder name", ex);
            }
            catch (SecurityException ex)
            {
                throw new InvalidOperationException("Cannot access folder", ex);
            }
            catch (PathTooLongException ex)
            {
                throw new InvalidOperationException("Path is too long", ex);
            }
            catch (DirectoryNotFoundException ex)
            {
                throw new InvalidOperationException("Folder does not exist", ex);
            }
        }

        public virtual IDictionary<string, object> ReadNextScan(IDisposable reader)
        {
            return ((ApplicationSideDictionaryScanReader)reader).TryReadNext();
        }

        public IDictionary<string, object> PostProcessMSMethods(IDisposable reader, IDictionary<string, object> data)
        {
            return data;
        }

        public IDictionary<string, object> PostProcessMsmsMethods(IDisposable reader, IDictionary<string, object> data)
        {
            return data;
        }

        public XElement GetConversionDetails(IDisposable reader)
        {
            return ((ApplicationSideDictionaryScanReader)reader).GetConversionDetails();
        }

        private static void UpgradeSettings()
        {
            // Upgrade the settings, but only once
            if (!_hasUpgraded)
            {
                // The flag is set before the attempt, so a failed upgrade or save is not retried
                // in this process.
                _hasUpgraded = true;
                // Copy user data persisted from previous application version
                try
                {
                    // This may fail if the service uses an alternate configuration file
                    Properties.Settings.Default.Upgrade();
                }
                catch (System.Configuration.ConfigurationException)
                {
                    // Upgrade failed - this is OK because the properties might be user
                    // settings if the app is in Click Once mode.
                }

                // Persist our current settings
                // If the Click Once settings are different from what existing settings were, 
                // a new settings file will be created. If the code version has changed, we
                // need to save the settings now in order for the upgraded file to stick around
                Properties.Settings.Default.Save();
            }
        }
    }
}
