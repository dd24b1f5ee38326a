using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Nonlinear.RawDataReader.Interfaces;

namespace WcfRawDataReaderClient
{
    /// <summary>
    /// Hands the scans of a scan reader to the host as dictionaries.
    /// </summary>
    public class ApplicationSideDictionaryScanReader : IDisposable
    {
        public ApplicationSideDictionaryScanReader(IScanReader<ISingleBinExportedScan> singleScanReader)
        {
            SingleScanReader = singleScanReader;
        }

        public IScanReader<ISingleBinExportedScan> SingleScanReader { get; private set; }

        /// <summary>
        /// The scan's values under their member names, or null after the last scan.
        /// </summary>
        public IDictionary<string, object> TryReadNext()
        {
            var scan = SingleScanReader.TryReadNext();
            if (scan == null)
                return null;
            return typeof(ISingleBinExportedScan).GetProperties().ToDictionary(p => p.Name, p => p.GetValue(scan, null));
        }

        public XElement GetConversionDetails()
        {
            return SingleScanReader.GetConversionDetails();
        }

        public void Dispose()
        {
            SingleScanReader.Dispose();
        }
    }
}
