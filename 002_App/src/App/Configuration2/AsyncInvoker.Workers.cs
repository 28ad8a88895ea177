/*
 * Sets up and tears down the background worker parts of the async invoker. RunSyncCycle builds
 * each helper service once, in dependency order, and stores it in a shared field. Later parts take
 * earlier ones as constructor arguments: the settings, clock, repository, path mapper,
 * configurator and queue. Callbacks are attached with a lock-free swap, StartAsync queues a
 * callback on the thread pool, and HandleShutdown closes the session and releases the worker
 * handles.
 */
using App.Config;
using App.Output;
using App.Sessions;
using App.Settings;
using App.Updating;
using AppSetup;
using Cache.Sync;
using Catalog;
using Counting;
using Cryptography;
using Dispatching;
using DocumentLoading;
using Localization;
using FileLogging;
using talveNia;
using TimeOffsets;
using Licensing3;
using Localization2;
using Logging;
using Metrics;
using Queue;
using PathMapping;
using Reporting;
using Repository;
using SettingsSync;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using TaskScheduling;
using XmlProcessing;

namespace App.Configuration2
{
  internal partial class AsyncInvoker : LogWriterBase
  {
    private void AttachCallback(CallBackMethod e)
    {
      // Lock-free append: read the current delegate and build the combined one. Publish it only if
      // the field still holds what was read, otherwise retry with the newer value. Two threads
      // registering at once therefore both end up in the chain.
      CallBackMethod comparand;
      CallBackMethod callBackMethod = this.callback;
      CallBackMethod sum;
      do
      {
        comparand = callBackMethod;
        sum = (CallBackMethod) AsyncInvoker.CombineHandlers(comparand, e);
        callBackMethod = Interlocked.CompareExchange<CallBackMethod>(ref this.callback, sum, comparand);
      }
      while (callBackMethod != comparand);
    }

    /// <summary>
    /// The cipher kept here doubles as the sync state; RunSyncCycle treats null as "not yet
    /// created".
    /// </summary>
    internal ICipher GetSyncState() => this.signer;

    internal void SetSyncState(ICipher e) => this.signer = e;

    /// <summary>
    /// Runs at most once while IsActive is set, and only when licensed.
    /// </summary>
    internal void RunSyncCycle()
    {
      if (this.IsActive || !this.IsLicensed)
        return;
      // Set before any work, so a second call, even re-entrant, returns at the guard above.
      this.IsActive = true;
      try
      {
        // Codes 1004 and 1005 bracket the cycle in the log; -1 marks a failure.
        if (this.logger != null)
          ((FileLogWriter) this.logger).FlushPending(1004, "");
        if (this.BufferPoolRef == null)
          this.BufferPoolRef = (object) new BackgroundSender();
        if (this.PathMapperRef == null)
          this.PathMapperRef = (object) new PathMapper((ILogger) this.logger);
        // Created before the timer below, which reads its ScheduledTimeouts and uses it as its
        // metrics sink.
        if (this.IsEnabled == null)
          this.IsEnabled = (object) new ServiceSettings((FileLogWriter) this.logger, (ILicenceInfo) this.Context);
        if (this.Context2 == null)
          this.Context2 = (object) new DelayTimer(((ServiceSettings) this.IsEnabled).ScheduledTimeouts, (IMetrics) this.IsEnabled);
        if (this.Descriptor == null)
          this.Descriptor = (object) new ReportRunner((ILogger) this.logger, this, (ILicenceInfo) this.Context);
        if (this.ChangeNotifierRef == null)
          this.ChangeNotifierRef = (object) new RecurringTaskList((ILogger) this.logger, (ILicenceInfo) this.Context, (IClock) this.Context2, this.w4GHm0UGIL);
        if (this.Resolver2 == null)
          this.Resolver2 = (object) new XmlTransformer((ILogger) this.logger, (IDocumentLoader) this.ConfigSource);
        if (this.PathFilterRef == null)
          this.PathFilterRef = (object) new RegistryProbes.RegistryChecker((Notifications.INotificationSink) this.logger);
        // The language name comes from the registry checker built just above and is logged under
        // entry 1094.
        LanguageResolver messageTable = new LanguageResolver((Counters2.ICounter) this.PathFilterRef);
        string str = messageTable.GetLanguageName();
        this.SetEntryValue(this.logger, 1094, str);
        if (this.Signature == null)
          this.Signature = (object) new UpdateDownloader((ILogger) this.logger, this);
        ((ReportRunner) this.Descriptor).RefreshEntries();
        if (this.Mapper == null)
          this.Mapper = (object) new AppConfigurator((ILogger) this.logger);
        // Needs Mapper, so it must stay after the AppConfigurator is created.
        this.ReportTransferProgress();
        if (this.Catalog == null)
          this.Catalog = (object) new LicenseDocumentBuilder((ILogger) this.logger, (IRepository) this.Descriptor, (ICatalog) this.PathMapperRef, (IClock) this.Context2);
        // Sync is passed on only when the configurator reports both IsSyncEnabled and IsEnabled
        // true.
        if (this.DownloadJobRef == null)
          this.DownloadJobRef = (object) new EntrySynchronizer((ILogger) this.logger, this, (PathMapper) this.PathMapperRef, (IQueue) this.BufferPoolRef, ((AppConfigurator) this.Mapper).IsSyncEnabled && ((AppConfigurator) this.Mapper).IsEnabled);
        // The queue is stored both as Token and as the sync state, so a later cycle skips this
        // step once it exists.
        if (this.GetSyncState() == null)
        {
          this.Token = (object) new UploadQueue((ILogger) this.logger, (AsyncInvoker) AsyncInvoker.instance, (IClock) this.Context2);
          this.SetSyncState((ICipher) this.Token);
        }
        this.Initialize();
        if (this.logger != null)
          ((FileLogWriter) this.logger).FlushPending(1005, "");
      }
      catch (Exception ex)
      {
        // The failure is logged and reported, then rethrown to the caller unchanged.
        if (this.logger != null)
          ((FileLogWriter) this.logger).FlushPending(-1, (string) this.GetExceptionMessage(ex));
        this.WriteReport((string) this.GetExceptionMessage(ex));
        throw;
      }
    }

    /// <summary>
    /// Assumes Mapper is already set; it only validates the licence when Mapper is activated. The
    /// two flag values are written only when the file logger is active.
    /// </summary>
    private void ReportTransferProgress()
    {
      if (this.IsActivated(this.Mapper))
        this.IsValidLicence(this.Mapper);
      if (this.logger == null || !((FileLogWriter) this.logger).isActive)
        return;
      this.SetEntryValue(this.logger, 1100, this.FormatString(ResourceLookup.GetString(1198), ((AppConfigurator) this.Mapper).IsSyncEnabled.ToString()));
      ((FileLogWriter) this.logger).FlushPending(1101, string.Format((string) AsyncInvoker.GetResourceString(1236), (object) ((AppConfigurator) this.Mapper).IsEnabled.ToString()));
    }

    /// <summary>
    /// The cast throws if the current value is not an XmlDocument, and yields null if the value is
    /// null.
    /// </summary>
    internal XmlDocument LoadManifestDocument() => (XmlDocument) this.GetCurrentValue(this.Mapper);

    internal void RemoveCallback(CallBackMethod e) => this.set_Callback(e);

    internal void RegisterCallback(CallBackMethod e) => this.AttachCallback(e);

    /// <summary>
    /// Fire-and-forget: returns at once with the reason code carried in the state object. Any
    /// exception from BeginCallBack stays on the unobserved task.
    /// </summary>
    internal void StartAsync(int e)
    {
      AsyncInvoker.AsyncCallState state = new AsyncInvoker.AsyncCallState();
      state.ReasonCode = e;
      state.Owner = this;
      Task.Run<IAsyncResult>(new Func<IAsyncResult>(state.BeginCallBack));
    }

    /// <summary>
    /// Event-handler signature; both arguments are ignored.
    /// </summary>
    private void HandleShutdown(object e, EventArgs l)
    {
      this.CloseSession(this.PendingQueue);
      ((WorkerSessionBase) this.Gate).Refresh();
      ((WorkerSessionBase) this.SecondaryRefresh).Refresh();
      this.Disconnect(this.Target);
      this.ReleaseHandle(this.DownloadJobRef);
      // Reconfigures with a zero delay only if the gate is still connected after the refresh and
      // release steps above.
      if (!this.IsConnected(this.Gate))
        return;
      this.Reconfigure(new TimeSpan(0L), true);
    }
  }
}
