using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Nonlinear.RawDataReader.Interfaces;

namespace WcfRawDataReaderClient
{
    /// <summary>
    /// What the reader asks of the helper service over the named pipe.
    /// </summary>
    [ServiceContract]
    public interface IFolderReaderService
    {
        /// <summary>
        /// The parameters start with the profiled flag byte, followed by the calibration block
        /// that MzCalibrationParameters.Serialize wrote.
        /// </summary>
        [OperationContract]
        void Open(string dataFile, byte[] parameters);

        /// <summary>
        /// Null after the last scan.
        /// </summary>
        [OperationContract]
        ExportedScan TryReadNext();

        /// <summary>
        /// The conversion details element, as a string.
        /// </summary>
        [OperationContract]
        string GetConversionDetails();

        /// <summary>
        /// Lets the service close its host and end.
        /// </summary>
        [OperationContract]
        void Finish();
    }

    public class FolderReaderServiceClient : ClientBase<IFolderReaderService>, IFolderReaderService
    {
        public FolderReaderServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        public void Open(string dataFile, byte[] parameters)
        {
            Channel.Open(dataFile, parameters);
        }

        public ExportedScan TryReadNext()
        {
            return Channel.TryReadNext();
        }

        public string GetConversionDetails()
        {
            return Channel.GetConversionDetails();
        }

        public void Finish()
        {
            Channel.Finish();
        }
    }

    [DataContract]
    public class ExportedScan : ISingleBinExportedScan
    {
        [DataMember]
        public double RetentionTime { get; set; }

        [DataMember]
        public int MsLevel { get; set; }

        [DataMember]
        public double[] Mz { get; set; }

        [DataMember]
        public double[] Intensity { get; set; }
    }
}
