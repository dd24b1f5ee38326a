/*
 * Gives the metabolomics import its own persisted settings, stored under Met-prefixed entries so
 * they stay separate from the LC/MS ones. The settings are the starting folder and seven
 * calibration values. SharedReader loads the calibration before showing the wizard and saves it
 * once the user confirms. MetabolomicsCentroidDataReader and MetabolomicsProfileDataReader differ
 * only in the flag they pass. SharedReader.CreateReader puts that flag in front of the serialized
 * calibration bytes.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using WcfRawDataReaderClient;

namespace BrukerFolderReaderClient
{
    public class MetabolomicsReaderApi : SharedReader, IMetabolomicsDataReader
    {
        public MetabolomicsReaderApi(bool readProfiledData) : base(readProfiledData) { }

        public MetabolomicsReaderApi(bool readProfiledData, string serviceFolder, string serviceExecutable, Assembly assembly, FilterStrengths filterStrengths)
            : base(readProfiledData, serviceFolder, serviceExecutable, assembly, filterStrengths) { }

        public override IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent)
        {
            // No extra tag is added, so each imported file's tag comes from the calibration
            // settings alone.
            return GenericOpenFiles(parent, string.Empty);
        }

        public override string StartingFolderPath
        {
            // A separate entry from the LC/MS one, so each import kind remembers its own last
            // folder.
            get { return Properties.Settings.Default.MetStartingFolder; }
            set { Properties.Settings.Default.MetStartingFolder = value; }
        }

        protected override void SaveSettings(MzCalibrationParameters calibrator)
        {
            Properties.Settings.Default.MetPerformCalibration = calibrator.Calibrate;
            Properties.Settings.Default.MetIntensityCutoff = calibrator.IntensityCutoff;
            Properties.Settings.Default.MetMzWindow = calibrator.MzWindow;
            Properties.Settings.Default.MetCalibrantMz1 = calibrator.CalibrationMz1;
            Properties.Settings.Default.MetCalibrantMz2 = calibrator.CalibrationMz2;
            Properties.Settings.Default.MetCalibrationCharge1 = calibrator.CalibrationCharge1;
            Properties.Settings.Default.MetCalibrationCharge2 = calibrator.CalibrationCharge2;

            // Save writes all seven Met-prefixed values together; without it they would last only
            // for this process.
            Properties.Settings.Default.Save();
        }

        protected override MzCalibrationParameters LoadCalibrationSettings()
        {
            // Reads the same Met-prefixed entries that SaveSettings writes, so a new field must be
            // added to both.
            return new MzCalibrationParameters
                       {
                           Calibrate = Properties.Settings.Default.MetPerformCalibration,
                           IntensityCutoff = Properties.Settings.Default.MetIntensityCutoff,
                           MzWindow = Properties.Settings.Default.MetMzWindow,
                           CalibrationMz1 = Properties.Settings.Default.MetCalibrantMz1,
                           CalibrationMz2 = Properties.Settings.Default.MetCalibrantMz2,
                           CalibrationCharge1 = Properties.Settings.Default.MetCalibrationCharge1,
                           CalibrationCharge2 = Properties.Settings.Default.MetCalibrationCharge2,
                       };
        }
    }

    public class MetabolomicsCentroidDataReader : MetabolomicsReaderApi
    {
        /// <summary>
        /// False makes SharedReader ask the reader service for centroided scans.
        /// </summary>
        public MetabolomicsCentroidDataReader() : base(false) { }

        public MetabolomicsCentroidDataReader(string serviceFolder, string serviceExecutable, Assembly assembly, FilterStrengths filterStrengths)
            : base(false, serviceFolder, serviceExecutable, assembly, filterStrengths) { }
    }

    public class MetabolomicsProfileDataReader : MetabolomicsReaderApi
    {
        /// <summary>
        /// True makes SharedReader ask the reader service for profiled scans.
        /// </summary>
        public MetabolomicsProfileDataReader() : base(true) { }

        public MetabolomicsProfileDataReader(string serviceFolder, string serviceExecutable, Assembly assembly, FilterStrengths filterStrengths)
            : base(true, serviceFolder, serviceExecutable, assembly, filterStrengths) { }
    }
}
