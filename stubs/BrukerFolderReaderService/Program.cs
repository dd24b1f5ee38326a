// Stand-in for BrukerFolderReaderService.exe, the helper that reads Bruker data through the vendor's
// CompassXtract library, which cannot be had here. It is started and talked to exactly as the real
// helper, but reads a plain-text stand-in of analysis.baf / analysis.yep, one spectrum a line:
//     P|C <retention time> <ms level> <m/z>:<intensity> ...
// P lines go to a profiled reader, C lines to a centroided one. It applies no lock mass correction.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using BrukerFolderReaderClient;
using WcfLibrary;
using WcfRawDataReaderClient;

namespace BrukerFolderReaderService
{
    public static class Program
    {
        /// <summary>
        /// The first argument is the pipe id the reader chose.
        /// </summary>
        public static void Main(string[] args)
        {
            ServiceSideServer.Start(args[0], typeof(IFolderReaderService), ApplicationSideSingleBinScanReader.PipeNamespace, new FolderReaderService());
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FolderReaderService : IFolderReaderService, IRemoteSideService
    {
        private readonly ManualResetEvent finished = new ManualResetEvent(false);
        private readonly Queue<ExportedScan> scans = new Queue<ExportedScan>();
        private XElement conversionDetails;

        public void Open(string dataFile, byte[] parameters)
        {
            var reader = new BinaryReader(new MemoryStream(parameters));
            var profiled = reader.ReadBoolean();
            var version = reader.ReadInt32();
            var calibration = new MzCalibrationParameters
                                  {
                                      Calibrate = reader.ReadBoolean(),
                                      IntensityCutoff = reader.ReadDouble(),
                                      MzWindow = reader.ReadDouble(),
                                      CalibrationMz1 = reader.ReadDouble(),
                                      CalibrationMz2 = reader.ReadDouble(),
                                      CalibrationCharge1 = reader.ReadInt32(),
                                      CalibrationCharge2 = reader.ReadInt32(),
                                  };
            conversionDetails = new XElement("ConversionDetails",
                new XAttribute("File", dataFile),
                new XAttribute("Profiled", profiled),
                new XAttribute("Version", version),
                from p in typeof(MzCalibrationParameters).GetProperties() select new XAttribute(p.Name, p.GetValue(calibration, null)));

            var kind = profiled ? "P" : "C";
            foreach (var line in File.ReadAllLines(dataFile))
            {
                var fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 3 || fields[0] != kind)
                    continue;
                var peaks = fields.Skip(3).Select(f => f.Split(':').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToList();
                scans.Enqueue(new ExportedScan
                                  {
                                      RetentionTime = double.Parse(fields[1], CultureInfo.InvariantCulture),
                                      MsLevel = int.Parse(fields[2], CultureInfo.InvariantCulture),
                                      Mz = peaks.Select(p => p[0]).ToArray(),
                                      Intensity = peaks.Select(p => p[1]).ToArray(),
                                  });
            }
        }

        public ExportedScan TryReadNext()
        {
            return scans.Count > 0 ? scans.Dequeue() : null;
        }

        public string GetConversionDetails()
        {
            return conversionDetails.ToString();
        }

        public void Finish()
        {
            finished.Set();
        }

        public void WaitToClose()
        {
            finished.WaitOne();
        }
    }
}
