using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace WcfRawDataReaderClient
{
    /// <summary>
    /// What the host calls on a data reader: import the runs, then read each run's scans and streams.
    /// </summary>
    public interface IGenericDataReader
    {
        IEnumerable<IDictionary<string, object>> OpenFiles(IWin32Window parent);

        IDisposable CreateReader(string fileName, byte[] parameters);

        IEnumerable<Stream> Streams(string fileName);

        IDictionary<string, object> ReadNextScan(IDisposable reader);

        IDictionary<string, object> PostProcessMSMethods(IDisposable reader, IDictionary<string, object> data);

        IDictionary<string, object> PostProcessMsmsMethods(IDisposable reader, IDictionary<string, object> data);

        XElement GetConversionDetails(IDisposable reader);
    }

    public interface ILcmsDataReader : IGenericDataReader
    {
    }

    public interface IMetabolomicsDataReader : IGenericDataReader
    {
    }

    /// <summary>
    /// Which kind of scans a reader hands back.
    /// </summary>
    public enum ProfiledOrCentroided
    {
        Profiled,
        Centroided,
        Both
    }

    public class FilterStrengths
    {
        public double Centroided { get; set; }
    }
}
