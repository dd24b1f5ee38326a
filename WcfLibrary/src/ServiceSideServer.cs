/*
 * Hosts a WCF service on a named pipe and blocks until the service allows it to close. The
 * supplied remoteSideService instance handles the calls, and its WaitToClose holds the calling
 * thread while the host is open; once it returns the host is closed and then disposed.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace WcfLibrary {
    public interface IRemoteSideService {
        void WaitToClose();
    }

    public static class ServiceSideServer {
        public static void Start( string arg, Type serviceType, string pipeNamespace, IRemoteSideService remoteSideService) {
            var endpoint = new Uri("pipe://localhost:8000/wcfFragmentationService/" + arg);
            using (var myServiceHost = new ServiceHost( remoteSideService, endpoint)) {
                var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                binding.SendTimeout = TimeSpan.MaxValue;
		        binding.ReceiveTimeout = TimeSpan.MaxValue;
		        binding.MaxReceivedMessageSize = Int32.MaxValue;
		        binding.MaxBufferSize = Int32.MaxValue;
		        binding.MaxBufferPoolSize = Int32.MaxValue;
		        binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
		        binding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
		        binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                myServiceHost.AddServiceEndpoint(serviceType, binding, "net.pipe://localhost/" + pipeNamespace + "/" + arg);
                var smb = new ServiceMetadataBehavior();
		        smb.HttpGetEnabled = false;
                myServiceHost.Description.Behaviors.Add(smb);
                myServiceHost.Open();
                remoteSideService.WaitToClose();
                myServiceHost.Close();
            }
        }
    }
}
