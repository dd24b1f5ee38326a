/*
 * Carries what the import wizard collects: the chosen sample folders, which start empty, and
 * calibration settings, which start as defaults until replaced.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BrukerFolderReaderClient
{
    public class ImportParameters
    {
        public ImportParameters()
        {
            CalibrationParameters = new MzCalibrationParameters();
            Samples = Enumerable.Empty<FileSystemInfo>();
        }

        public IEnumerable<FileSystemInfo> Samples { get; set; }

        public MzCalibrationParameters CalibrationParameters { get; set; }
    }
}
