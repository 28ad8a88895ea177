// Stand-in (in part): the exchange with the network licence server is in no file; see the summary below.
using System.Collections.Generic;
using App.Config;
using App.Configuration2;
using App.Sessions;
using ExpiryReminders;
using Logging;
using SettingsSync;
using StateMachines;

namespace PeerSync
{
    /// <summary>
    /// The session worker that fetches the network licences and users from the network licence
    /// server set in the service settings. Stand-in: the exchange with that server (a host of its
    /// own) is in no file, so without a server set the request is refused, with one it fails.
    /// </summary>
    internal class PeerSyncWorker : WorkerSessionBase
    {
        internal TransitionTable.State2 lastResult;

        internal PeerSyncWorker(ILogger logger, AsyncInvoker invoker, IClock clock) : base(logger, invoker, clock)
        {
            lastResult = TransitionTable.State2.None;
        }

        internal TransitionTable.State2 ReceiveMessage(int documentType, ref byte[] reply)
        {
            reply = null;
            ServiceSettings settings = (ServiceSettings)((AsyncInvoker)source).IsEnabled;
            lastResult = settings.ServerAddress == null ? TransitionTable.State2.Refused : TransitionTable.State2.Failed;
            return lastResult;
        }

        /// <summary>
        /// Asks the server to drop the given users (address, process, licence id, major and sub
        /// version); that exchange is in no file either, so it ends as ReceiveMessage does.
        /// </summary>
        internal TransitionTable.State2 RemoveUsers(List<string[]> users)
        {
            byte[] reply = null;
            return ReceiveMessage(0, ref reply);
        }

        /// <summary>The server endpoint changed, so the last outcome no longer holds.</summary>
        internal void Synchronize()
        {
            lastResult = TransitionTable.State2.None;
            Refresh();
        }

        internal override void ApplyItems(List<ExpiryNotice> items)
        {
        }

        protected override void ApplyBusy(bool busy)
        {
        }
    }
}
