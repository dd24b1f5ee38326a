/*
 * Holds m/z calibration choices and turns them into a byte payload for the reader service and a
 * short suffix for import tags.
 */
using System.Globalization;
using System.IO;

namespace BrukerFolderReaderClient
{
    public class MzCalibrationParameters
    {
        public bool Calibrate { get; set; }

        public double IntensityCutoff { get; set; }

        public double MzWindow { get; set; }

        public double CalibrationMz1 { get; set; }

        public double CalibrationMz2 { get; set; }

        public int CalibrationCharge1 { get; set; }

        public int CalibrationCharge2 { get; set; }

        public byte[] Serialize()
        {
            var mem = new MemoryStream();
            var writer = new BinaryWriter(mem);
            // The layout is an int version of 1, a bool, four doubles and two ints, 45 bytes in
            // all; whatever reads this payload must read the fields in this order.
            writer.Write(1); // version
            writer.Write(Calibrate);
            writer.Write(IntensityCutoff);
            writer.Write(MzWindow);
            writer.Write(CalibrationMz1);
            writer.Write(CalibrationMz2);
            writer.Write(CalibrationCharge1);
            writer.Write(CalibrationCharge2);

            writer.Flush();
            return mem.ToArray();
        }

        public string ImportTag()
        {
            // Uncalibrated imports get an empty tag.
            var result = string.Empty;
            if (Calibrate)
            {
                result = string.Format(CultureInfo.InvariantCulture, ".LM{0}_{1}_{2}_{3}_{4}_{5}", IntensityCutoff, MzWindow,
                                       CalibrationMz1, CalibrationMz2, CalibrationCharge1, CalibrationCharge2);

                // The long formatted string is replaced by a dot and its hash code, and a negative
                // hash keeps its minus sign.
                result = "." + result.GetHashCode().ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }
    }
}
