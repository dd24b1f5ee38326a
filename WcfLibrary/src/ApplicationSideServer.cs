/*
 * Starts a helper process and connects to the WCF service it hosts over a named pipe, returning an
 * opened client. A new GUID is both the helper's first command-line argument and the last segment
 * of the pipe address, so each launch gets its own endpoint. The caller's makeClient builds the
 * typed client and open opens it. The method polls, waiting one second before each try, until open
 * succeeds or 200 tries have run.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Threading;
using System.Text;

namespace WcfLibrary {
    /// <summary>
    /// Derives from InvalidOperationException, so handlers for that type also catch it; the
    /// protected constructor lets runtime serialization rebuild the exception.
    /// </summary>
    public class RemoteServerFailedToStartException : InvalidOperationException {
        public RemoteServerFailedToStartException() : base() { }
        public RemoteServerFailedToStartException(string message) : base(message) { }
        public RemoteServerFailedToStartException(string message, Exception inner) : base(message, inner) { }
        protected RemoteServerFailedToStartException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    public static class ApplicationSideServer {
        /// <summary>
        /// Returns null when the executable cannot be started or when no attempt connects; a fault
        /// or any other unexpected error kills the helper and throws instead.
        /// </summary>
        public static TClient Start<TClientBase, TClient>(string servicePath,
                                                          string additionalCommandLineArguments,
                                                          string serviceNamespace,
                                                          Func<Binding, EndpointAddress, TClient> makeClient,
                                                          Action<TClient> open)
                                where TClientBase : class
                                where TClient : ClientBase<TClientBase>
        {

            var sb = new StringBuilder();
            var argId = Guid.NewGuid().ToString();
            sb.Append(argId);
            // With additional arguments "-v" the command line is the GUID, a space, then -v; an
            // empty string leaves only the GUID.
            if (additionalCommandLineArguments.Length > 0) {
                sb.Append(" ");
                sb.Append(additionalCommandLineArguments);
            }
            Process helper;
            try {
                helper = Process.Start(servicePath, sb.ToString());
            } catch (System.ComponentModel.Win32Exception) {
                return null;
            }
            
            TClient client = null;
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            // Infinite timeouts and maximum sizes and quotas remove WCF's default limits on long
            // calls and large messages, matching the service-side binding.
            binding.SendTimeout = TimeSpan.MaxValue;
		    binding.ReceiveTimeout = TimeSpan.MaxValue;
		    binding.MaxReceivedMessageSize = Int32.MaxValue;
		    binding.MaxBufferSize = Int32.MaxValue;
		    binding.MaxBufferPoolSize = Int32.MaxValue;
		    binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
		    binding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
		    binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            var endpoint = new EndpointAddress("net.pipe://localhost/" + serviceNamespace + "/" + argId);
            int retryCount = 0;
            // The post-increment compares before adding, so retryCount values 0 through 199 pass
            // and at most 200 attempts run, about 200 seconds of sleeping at worst.
            while (client == null && retryCount++ < 200) {
                try {
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                    client = makeClient(binding, endpoint);
                    // The serializer's object-graph limit is set per operation and is raised
                    // before open, while the client's description can still be changed.
                    foreach (var operation in client.ChannelFactory.Endpoint.Contract.Operations) {
                        var dataContractBehavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                        if (dataContractBehavior != null) {
                            dataContractBehavior.MaxItemsInObjectGraph = Int32.MaxValue;
                        }
                    }
                    open(client);
                } catch (EndpointNotFoundException) {
                    // The pipe is not listening yet, so the loop tries again with a new client;
                    // this one is aborted, which releases its channel and factory.
                    if (client != null) {
                        client.Abort();
                    }
                    client = null;
                } catch (FaultException fault) {
                    // A fault means the helper answered with an error, so retrying is pointless.
                    // A helper that no client reaches would wait for ever, so it is ended.
                    helper.Kill();
                    throw new InvalidOperationException(fault.Message, fault);
                } catch (Exception) {
                    helper.Kill();
                    throw;
                }
            }
            return client;
        }
    }
}
