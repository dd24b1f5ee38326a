/*
 * Runs an action with a WCF client, closing the client on success and aborting it on failure; a
 * communication error is swallowed only when the token is already cancelled, and every other
 * exception is rethrown.
 */
using System;
using System.ServiceModel;
using System.Threading;

namespace WcfLibrary {
    public static class ClientBaseExtensions {
        public static void SafelyUseThenDispose<T>(this ClientBase<T> self, Action action, CancellationToken token) where T : class {
            try {
                action();
                self.Close();
            } catch (CommunicationException) {
                self.Abort();
                if (!token.IsCancellationRequested) {
                    throw;
                }
            } catch (Exception) {
                self.Abort();
                throw;
            }
        }
    }
}
