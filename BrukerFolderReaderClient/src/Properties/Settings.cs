/*
 * Keeps the import folder and the calibration values as user-scoped application settings in two
 * parallel sets: plain names for the LC-MS reader and Met-prefixed names for the metabolomics
 * reader, so each reader keeps its own last choices. Each property reads and writes the settings
 * indexer under a key equal to its own name. When no saved value exists, the string in
 * DefaultSettingValue is converted to the property's type.
 */
using System.Configuration;

namespace BrukerFolderReaderClient.Properties
{
    /// <summary>
    /// The user's last import folder and calibration, kept apart for the LC-MS reader and, under
    /// the Met prefix, for the metabolomics reader.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that Default can be read and written from more
        /// than one thread.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The indexer key must match the property name exactly, or the lookup fails at run time.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string StartingFolder { get { return (string)this["StartingFolder"]; } set { this["StartingFolder"] = value; } }

        /// <summary>
        /// "False" converts to false, so calibration starts switched off until the user turns it
        /// on.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool PerformCalibration { get { return (bool)this["PerformCalibration"]; } set { this["PerformCalibration"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double IntensityCutoff { get { return (double)this["IntensityCutoff"]; } set { this["IntensityCutoff"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MzWindow { get { return (double)this["MzWindow"]; } set { this["MzWindow"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double CalibrantMz1 { get { return (double)this["CalibrantMz1"]; } set { this["CalibrantMz1"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double CalibrantMz2 { get { return (double)this["CalibrantMz2"]; } set { this["CalibrantMz2"] = value; } }

        /// <summary>
        /// Both charges default to 1, while both calibrant m/z values default to 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public int CalibrationCharge1 { get { return (int)this["CalibrationCharge1"]; } set { this["CalibrationCharge1"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int CalibrationCharge2 { get { return (int)this["CalibrationCharge2"]; } set { this["CalibrationCharge2"] = value; } }

        /// <summary>
        /// This block mirrors the properties above one for one under distinct keys, so writing one
        /// set leaves the other unchanged.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string MetStartingFolder { get { return (string)this["MetStartingFolder"]; } set { this["MetStartingFolder"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool MetPerformCalibration { get { return (bool)this["MetPerformCalibration"]; } set { this["MetPerformCalibration"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MetIntensityCutoff { get { return (double)this["MetIntensityCutoff"]; } set { this["MetIntensityCutoff"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MetMzWindow { get { return (double)this["MetMzWindow"]; } set { this["MetMzWindow"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MetCalibrantMz1 { get { return (double)this["MetCalibrantMz1"]; } set { this["MetCalibrantMz1"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double MetCalibrantMz2 { get { return (double)this["MetCalibrantMz2"]; } set { this["MetCalibrantMz2"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int MetCalibrationCharge1 { get { return (int)this["MetCalibrationCharge1"]; } set { this["MetCalibrationCharge1"] = value; } }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int MetCalibrationCharge2 { get { return (int)this["MetCalibrationCharge2"]; } set { this["MetCalibrationCharge2"] = value; } }
    }
}
