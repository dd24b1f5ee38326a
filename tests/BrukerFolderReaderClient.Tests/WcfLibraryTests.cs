/*
 * Tests the WcfLibrary helpers with a minimal IPing contract. The tests cover starting a helper
 * process from a missing path, keeping a service host open until the service's WaitToClose
 * returns, closing or aborting a client depending on how its action ends, and resolving a path
 * against an assembly's folder. PingService sets Waiting when WaitToClose is entered and then
 * blocks until the test sets Closing. This lets the test observe the host while it is still open.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WcfLibrary;
using Xunit;

namespace BrukerFolderReaderClient.Tests
{
    public class WcfLibraryTests
    {
        [ServiceContract]
        public interface IPing
        {
            [OperationContract]
            void Ping();
        }

        /// <summary>
        /// A single instance means the host uses the same PingService object the test holds, so its
        /// events are shared with the test.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        public class PingService : IPing, IRemoteSideService
        {
            public readonly ManualResetEventSlim Waiting = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Closing = new ManualResetEventSlim();

            public void Ping() { }

            public void WaitToClose()
            {
                Waiting.Set();
                Closing.Wait();
            }
        }

        public class PingClient : ClientBase<IPing>
        {
            /// <summary>
            /// Mono's named-pipe client cannot even be closed, so this client has another binding;
            /// it never sends anything.
            /// </summary>
            public PingClient() : base(new BasicHttpBinding(), new EndpointAddress("http://localhost/ping")) { }
        }

        [Fact]
        public void ApplicationSideServerStartReturnsNullWhenTheHelperCannotBeStarted()
        {
            // The folder is new and empty, so the named executable does not exist.
            var missing = Path.Combine(TestData.NewFolder(), "BrukerFolderReaderService.exe");
            Assert.Null(ApplicationSideServer.Start<IPing, PingClient>(missing, string.Empty, "ping", (binding, address) => new PingClient(), client => client.Open()));
        }

        [Fact]
        public async Task ServiceSideServerStartKeepsItsHostOpenUntilTheServiceSaysClose()
        {
            var service = new PingService();
            var server = Task.Run(() => ServiceSideServer.Start(Guid.NewGuid().ToString(), typeof(IPing), "ping", service));
            // WaitToClose is called once the host is open.
            Assert.True(service.Waiting.Wait(TimeSpan.FromSeconds(30)));
            // The short delay checks that Start is still blocked some time after WaitToClose was
            // entered.
            await Task.Delay(200);
            Assert.False(server.IsCompleted);

            service.Closing.Set();
            // Once Closing is set, Start must finish within 30 seconds.
            Assert.Same(server, await Task.WhenAny(server, Task.Delay(TimeSpan.FromSeconds(30))));
            await server;
        }

        [Fact]
        public void SafelyUseThenDisposeClosesAbortsAndRethrowsByOutcome()
        {
            var closed = new PingClient();
            var used = false;
            closed.SafelyUseThenDispose(() => used = true, CancellationToken.None);
            Assert.True(used);
            Assert.Equal(CommunicationState.Closed, closed.State);

            var aborted = new PingClient();
            // An action that throws has its exception rethrown, and the client still ends Closed.
            Assert.Throws<TimeoutException>(() => aborted.SafelyUseThenDispose(() => { throw new TimeoutException(); }, CancellationToken.None));
            Assert.Equal(CommunicationState.Closed, aborted.State);

            Action lost = () => { throw new CommunicationException(); };
            // With the token already cancelled, a CommunicationException from the action is not
            // rethrown; the next line expects it to be rethrown when there is no cancellation.
            new PingClient().SafelyUseThenDispose(lost, new CancellationToken(true));
            Assert.Throws<CommunicationException>(() => new PingClient().SafelyUseThenDispose(lost, CancellationToken.None));
        }

        [Fact]
        public void PathFixupResolvesAgainstTheAssemblyFolder()
        {
            var current = Environment.CurrentDirectory;
            try
            {
                // A new working directory makes sure the result comes from the assembly location
                // and not from the current directory.
                Environment.CurrentDirectory = TestData.NewFolder();
                var assembly = typeof(PathFixup).Assembly;
                var expected = Path.Combine(Path.GetDirectoryName(assembly.Location), "helper", "x.exe");
                Assert.Equal(expected, PathFixup.RelativeToExecutingAssembly(assembly, "helper", "x.exe").FullName);
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }
    }
}
