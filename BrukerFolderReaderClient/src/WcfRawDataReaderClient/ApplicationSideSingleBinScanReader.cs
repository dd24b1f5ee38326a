using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Nonlinear.RawDataReader.Interfaces;
using WcfLibrary;

namespace WcfRawDataReaderClient
{
    /// <summary>
    /// Reads one data file through its own helper service process.
    /// </summary>
    public class ApplicationSideSingleBinScanReader : IScanReader<ISingleBinExportedScan>
    {
        /// <summary>
        /// The helper service hosts its endpoint under the same namespace.
        /// </summary>
        public const string PipeNamespace = "BrukerFolderReaderService";

        private readonly FolderReaderServiceClient client;

        /// <summary>
        /// Starts the service and opens the data file in it. Errors the service reports while
        /// opening arrive as InvalidOperationException.
        /// </summary>
        public ApplicationSideSingleBinScanReader(string dataFile, byte[] parameters, FileSystemInfo servicePath, string additionalCommandLineArguments)
        {
            client = ApplicationSideServer.Start<IFolderReaderService, FolderReaderServiceClient>(
                servicePath.FullName,
                additionalCommandLineArguments,
                PipeNamespace,
                (binding, address) => new FolderReaderServiceClient(binding, address),
                c => c.Open(dataFile, parameters));
            if (client == null)
                throw new InvalidOperationException("Cannot start the reader service " + servicePath.FullName);
        }

        public bool IsRawDataFormatBackgroundProcessable { get; private set; }

        public IProcessedMsScan PostProcessMs(IProcessedMsScan scan)
        {
            return scan;
        }

        public IProcessedMsmsScan PostProcessMsms(IProcessedMsmsScan scan)
        {
            return scan;
        }

        public XElement GetConversionDetails()
        {
            return XElement.Parse(client.GetConversionDetails());
        }

        public ISingleBinExportedScan TryReadNext()
        {
            return client.TryReadNext();
        }

        /// <summary>
        /// The service closes its host once told to finish, so a communication error while
        /// closing is expected: the token passed is already cancelled.
        /// </summary>
        public void Dispose()
        {
            client.SafelyUseThenDispose(client.Finish, new CancellationToken(true));
        }
    }
}
