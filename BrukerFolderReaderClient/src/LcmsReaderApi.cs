/*
 * Gives the LC/MS import its own persisted settings: the starting folder and seven calibration
 * values, stored in the unprefixed entries of the application settings. SharedReader calls
 * LoadCalibrationSettings before showing the wizard and SaveSettings after the user confirms, so
 * the values saved after one import become the defaults for the next. LcmsCentroidDataReader and
 * LcmsProfileDataReader differ only in the flag they pass. SharedReader.CreateReader puts that
 * flag in front of the serialized calibration bytes.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using WcfRawDataReaderClient;

namespace BrukerFolderReaderClient
{
    public class LcmsReaderApi : SharedReader, ILcmsDataReader
    {
        public LcmsReaderApi(bool readProfiledData) : base(readProfiledData) { }

        public LcmsReaderApi(bool readProfiledData, string serviceFolder, string serviceExecutable, Assembly assembly, FilterStrengths filterStrengths)
            : base(readProfiledData, serviceFolder, serviceExecutable, assembly, filterStrengths) { }

        public override IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent)
        {
            // No extra tag is added, so each imported file's tag comes from the calibration
            // settings alone.
            return GenericOpenFiles(parent, string.Empty);
        }

        public override string StartingFolderPath
        {
            // GenericOpenFiles reads this before the wizard opens and assigns it only when the
            // confirmed folder differs ignoring case.
            get { return Properties.Settings.Default.StartingFolder; }
            set { Properties.Settings.Default.StartingFolder = value; }
        }

        protected override void SaveSettings(MzCalibrationParameters calibrator)
        {
            Properties.Settings.Default.PerformCalibration = calibrator.Calibrate;
            Properties.Settings.Default.IntensityCutoff = calibrator.IntensityCutoff;
            Properties.Settings.Default.MzWindow = calibrator.MzWindow;
            Properties.Settings.Default.CalibrantMz1 = calibrator.CalibrationMz1;
            Properties.Settings.Default.CalibrantMz2 = calibrator.CalibrationMz2;
            Properties.Settings.Default.CalibrationCharge1 = calibrator.CalibrationCharge1;
            Properties.Settings.Default.CalibrationCharge2 = calibrator.CalibrationCharge2;

            // Save writes all seven values together; without it the assignments would last only
            // for this process.
            Properties.Settings.Default.Save();
        }

        protected override MzCalibrationParameters LoadCalibrationSettings()
        {
            // Mirrors SaveSettings field for field, so any new calibration value must be added to
            // both.
            return new MzCalibrationParameters
                       {
                           Calibrate = Properties.Settings.Default.PerformCalibration,
                           IntensityCutoff = Properties.Settings.Default.IntensityCutoff,
                           MzWindow = Properties.Settings.Default.MzWindow,
                           CalibrationMz1 = Properties.Settings.Default.CalibrantMz1,
                           CalibrationMz2 = Properties.Settings.Default.CalibrantMz2,
                           CalibrationCharge1 = Properties.Settings.Default.CalibrationCharge1,
                           CalibrationCharge2 = Properties.Settings.Default.CalibrationCharge2,
                       };
        }
    }

    public class LcmsCentroidDataReader : LcmsReaderApi
    {
        /// <summary>
        /// False makes SharedReader ask the reader service for centroided scans.
        /// </summary>
        public LcmsCentroidDataReader() : base(false) { }

        public LcmsCentroidDataReader(string serviceFolder, string serviceExecutable, Assembly assembly, FilterStrengths filterStrengths)
            : base(false, serviceFolder, serviceExecutable, assembly, filterStrengths) { }
    }

    public class LcmsProfileDataReader : LcmsReaderApi
    {
        /// <summary>
        /// True makes SharedReader ask the reader service for profiled scans.
        /// </summary>
        public LcmsProfileDataReader() : base(true) { }

        public LcmsProfileDataReader(string serviceFolder, string serviceExecutable, Assembly assembly, FilterStrengths filterStrengths)
            : base(true, serviceFolder, serviceExecutable, assembly, filterStrengths) { }
    }
}
