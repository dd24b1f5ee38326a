using System;
using System.Xml.Linq;

namespace Nonlinear.RawDataReader.Interfaces
{
    /// <summary>
    /// Reads the scans of one run in order.
    /// </summary>
    public interface IScanReader<T> : IDisposable
    {
        bool IsRawDataFormatBackgroundProcessable { get; }

        IProcessedMsScan PostProcessMs(IProcessedMsScan scan);

        IProcessedMsmsScan PostProcessMsms(IProcessedMsmsScan scan);

        XElement GetConversionDetails();

        /// <summary>
        /// Null after the last scan.
        /// </summary>
        T TryReadNext();
    }

    public interface IProcessedMsScan
    {
    }

    public interface IProcessedMsmsScan
    {
    }

    /// <summary>
    /// One scan as exported: its retention time, MS level and spectrum.
    /// </summary>
    public interface ISingleBinExportedScan
    {
        double RetentionTime { get; }

        int MsLevel { get; }

        double[] Mz { get; }

        double[] Intensity { get; }
    }
}
