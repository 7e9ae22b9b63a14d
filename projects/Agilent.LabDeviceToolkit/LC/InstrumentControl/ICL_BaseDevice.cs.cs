/*
 * Drives one LC module through a device driver: commands go out synchronously via DevDrv, each
 * reply is logged in ICL_History, and async wrappers turn rejected replies into exceptions.
 * Incoming data arrives by two routes. The driver's DataReceived event feeds the state-machine and
 * signal subscriber lists. An Rx stream, supplied once Instrument is set, feeds Events, the
 * replayed HOME and SYS parameter sets and the state-machine observable. Modules with the RDSIGMON
 * control unit (IsNucleus) use RAWD list commands for signals, while others use a RAWS bit mask.
 * Dispose completes every Rx stream built on _Disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Events;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.UploadCU;
using Newtonsoft.Json;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    [ReflectionModule2ClassMapping("[GK]*")]
    public class ICL_BaseDevice : INotifyPropertyChanged, IDisposable
    {
        public Task<LCReplyData> SendCommandAsync(string command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Cancellation is checked only before sending; the send itself runs synchronously on
            // the caller's thread, and the returned task is already complete.
            cancellationToken.ThrowIfCancellationRequested();

            var reply = SendCommand(command);
            if (!reply.IsAcceptedCommand)
            {
                // Unlike the synchronous overloads, a rejected reply surfaces as an exception, so
                // async callers never see a ReplyError result.
                throw new LCCommandFailedException(reply);
            }

            return Task.FromResult(reply);
        }

        /// <summary>
        /// Reads one reply parameter as T, for example paramIdx 1 for the second parameter; a
        /// rejected command throws before any parsing.
        /// </summary>
        public async Task<T> SendCommandAsync<T>(string command, int paramIdx = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            var reply = await SendCommandAsync(command, cancellationToken);
            return reply.GetParam<T>(paramIdx);
        }

        public IObservable<IReadOnlyDictionary<string, string>> MethodParametersAllBehaviorSubject { get { return this.methodParametersAllBehaviorSubjectLazy.Value; } }
        public IObservable<IReadOnlyDictionary<string, string>> SysParametersAllBehaviorSubject { get { return this.sysParametersAllBehaviorSubjectLazy.Value; } }

        /// <summary>
        /// Lazy defers building the observable until first access; by then the constructor has
        /// assigned Events, which the observable chain reads.
        /// </summary>
        private Lazy<IObservable<IReadOnlyDictionary<string, string>>> methodParametersAllBehaviorSubjectLazy;
        private Lazy<IObservable<IReadOnlyDictionary<string, string>>> sysParametersAllBehaviorSubjectLazy;

        private IObservable<IReadOnlyDictionary<string, string>> CreateParameterSetObservable(string name, int updateEventCode)
        {
            // Emits the parameter set once on subscription (StartWith) and again after each event
            // with the given code, each time by sending a synchronous LIST command.
            // DistinctUntilChanged compares a joined "key=value" string, so re-reading an
            // unchanged set emits nothing. Replay(1).AutoConnect(1) shares one upstream
            // subscription among all subscribers and hands the latest set to late subscribers;
            // that connection is never disconnected.
            return Events
                .Where(ev => ev.CodeNumber == updateEventCode)
                .Select(_ => Unit.Default)
                .StartWith(Unit.Default)
                .Select(_ => GetParameterSet(name, CancellationToken.None))
                .DistinctUntilChanged(d => d == null ? null : string.Join(",", d.Select(kv => kv.Key + "=" + kv.Value)))
                .Replay(1)
                .AutoConnect(1);
        }

        public const string ACTUAL_STAT = "ACT:STAT";

        /// <summary>
        /// Switch follows only the newest source pushed by the Instrument setter. Because the
        /// ReplaySubject replays what was pushed earlier, subscribers that attach before or after
        /// Instrument is set both end up on the current source. Dispose completes the stream
        /// through TakeUntil.
        /// </summary>
        internal IObservable<LCLabDeviceData> ModuleDataReceived { get { return this.moduleDataReceivedSubject.Switch().TakeUntil(this._Disposed); } }
        private ReplaySubject<IObservable<LCLabDeviceData>> moduleDataReceivedSubject = new ReplaySubject<IObservable<LCLabDeviceData>>();
        private Subject<Unit> _Disposed = new Subject<Unit>();

        internal IObservable<LCActualsData> ActualsDataReceived { get { return this.ModuleDataReceived.Where(d => d is LCActualsData).Cast<LCActualsData>(); } }


        public IObservable<LCEventData> Events { get; }

        internal ICL_BaseDevice()
        {
            this.methodParametersAllBehaviorSubjectLazy = new Lazy<IObservable<IReadOnlyDictionary<string, string>>>(() => CreateParameterSetObservable("HOME", 202));
            this.sysParametersAllBehaviorSubjectLazy = new Lazy<IObservable<IReadOnlyDictionary<string, string>>>(() => CreateParameterSetObservable("SYS", 201));
            // Publish().RefCount() lets all subscribers of Events share one subscription to
            // ModuleDataReceived, which is dropped when the last one unsubscribes.
            this.Events = this.ModuleDataReceived.OfType<LCEventData>().Publish().RefCount();
        }

        /// <summary>
        /// IsNucleus is fixed here from the module's control units and later selects the
        /// signal-activation path and whether StateMachines and Signals are available.
        /// </summary>
        internal ICL_BaseDevice(IIxteVexDevDrv devDriver, LC1100Module module) : this()
        {
            this.DevDrv = devDriver;
            this.LcModule = module;
            this.IsNucleus = this.LcModule.HasCU("RDSIGMON");
            this.TagEEProm = new ICL_Tag_EEProm(this);
            this.DevDrv.DataReceived += DataReceived;
        }

        /// <summary>
        /// Runs on the driver's thread for data from every module, so each branch first drops data
        /// whose module identifier differs from ModuleID.
        /// </summary>
        protected virtual void DataReceived(object sender, ComponentDataEventArgs e)
        {
            if (e.DataType == typeof(LCEventData))
            {
                var ed = e.Data as LCEventData;
                if (ed.ModuleUniqueIdentifier != this.ModuleID)
                    return;

                if (ed.StateMachine == "Error" || ed.StateMachine == "Ready" || ed.StateMachine == "Analysis")
                {
                    // Status and its text are re-read from the driver by their getters, so raising
                    // the notification is enough for bound views to refresh.
                    NotifyPropertyChanged("Status");
                    NotifyPropertyChanged("StatusStringLocalized");
                }

                if (ed.CodeNumber == 10180)
                    NotifyPropertyChanged("StatusStringLocalized");

                StateMachineSubscription[] stmSubscriptions;
                // The subscriber list is copied under the lock and the receivers run outside it,
                // so a receiver can subscribe or unsubscribe without deadlocking or changing the
                // list during enumeration.
                lock (this.StateMachineSubscriberLock)
                {
                    stmSubscriptions = this.StateMachineSubscriber.Where(sms => sms.Stm.Id == ed.StateMachine).ToArray();
                }

                // AsParallel runs the matching receivers concurrently, so no order among them is
                // guaranteed, and receivers must tolerate being called from pool threads.
                stmSubscriptions.AsParallel().ForAll(ss => ss.Receiver(ss.Stm, new State() { StateMachine = ss.Stm, UnderlyingEvent = ed }));
            }

            if (e.DataType == typeof(LCSignalData))
            {
                var signalData = e.Data as LCSignalData;
                if (signalData.ModuleUniqueIdentifier != this.ModuleID)
                    return;

                SignalSubcription[] signalSubscriptions;
                lock (this.SignalSubcriberLock)
                {
                    signalSubscriptions = this.SignalSubscriber.Where(ss => ss.Signal.Id == signalData.SignalID).ToArray();
                }

                // An optional per-subscription filter decides whether the receiver is invoked, for
                // example to pass only signal data meeting a condition; a null filter passes
                // everything.
                signalSubscriptions.AsParallel()
                    .Where(ss => ss.Filter == null || ss.Filter(signalData))
                    .ForAll(ss => ss.Receiver(this, ss.Signal, signalData));
            }
        }

        public ICL_Instrument Instrument
        {
            get { return this.iclInstrument; }
            // Each assignment pushes a new module-filtered stream into moduleDataReceivedSubject;
            // Switch in ModuleDataReceived then drops the previous instrument's stream.
            internal set
            {
                this.iclInstrument = value;
                this.moduleDataReceivedSubject.OnNext(value.LcLabDeviceDataReceived
                    .Where(ld => ld.ModuleUniqueIdentifier == this.ModuleID)
                    .Publish()
                    .RefCount());
            }
        }

        public ICL_Tag_EEProm TagEEProm { get; private set; }

        protected IIxteVexDevDrv DevDrv { get; private set; }

        public bool ThrowExceptions { get; private set; }

        public bool IsNucleus { get; }

        /// <summary>
        /// Sends TRGT? on every read, so each access is a round trip to the module; true only for
        /// an accepted reply equal to SLAVE, ignoring case.
        /// </summary>
        public bool IsHostedModule
        {
            get
            {
                var reply = SendCommand("TRGT?");
                return reply.IsAcceptedCommand && reply.Reply.Equals("SLAVE", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public string ModuleID
        {
            get { return this.LcModule.ModuleUniqueIdentifier; }
        }

        public LC1100Module LcModule { get; private set; }

        public ICL_FWRevision FWRevision
        {
            // Firmware revision and build are joined with one space before ICL_FWRevision parses
            // them.
            get { return new ICL_FWRevision(this.LcModule.ModuleFWRevision + " " + this.LcModule.ModuleFWRevisionBuild); }
        }

        public LC1100ModuleState Status
        {
            // Queried from the driver on every read rather than cached, so it reflects the
            // driver's current view of the module.
            get { return this.DevDrv.GetModuleState(this.LcModule); }
        }

        public string StatusStringLocalized
        {
            get
            {
                // Error and NotReady states expand into the driver's localized texts, joined by
                // newlines; a NotReady module with an empty list falls back to "Not Ready".
                switch (this.Status)
                {
                    case LC1100ModuleState.Error:
                        var errors = new List<string>();
                        foreach (var ev in this.DevDrv.GetErrorEventList(this.LcModule))
                            errors.Add(ev.CodeDescriptionLocalized);
                        return string.Join("\n", errors.ToArray());
                    case LC1100ModuleState.Idle:
                        return "Idle";
                    case LC1100ModuleState.Measurement:
                        return "Analysis";
                    case LC1100ModuleState.NotReady:
                        var notReadyList = this.DevDrv.GetModuleNotReadyList(this.LcModule, CultureInfo.CurrentUICulture);
                        if (notReadyList.Count != 0)
                            return string.Join("\n", notReadyList.Values.ToArray());
                        return "Not Ready";
                    case LC1100ModuleState.Resident:
                        return "Resident";
                    case LC1100ModuleState.Test:
                        return "Test";
                    default:
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// Regex.IsMatch is unanchored, so a pattern "AB" also matches a type "XABY"; use ^ and $
        /// to require a whole-type match. A new Regex is built on every call.
        /// </summary>
        public bool MatchesType(string moduleTypeRegex)
        {
            return new Regex(moduleTypeRegex).IsMatch(this.LcModule.ModuleType);
        }

        public bool MatchesTypeOriginal(string moduleTypeRegex)
        {
            return new Regex(moduleTypeRegex).IsMatch(this.LcModule.ModuleTypeOriginal);
        }

        public LCEventData LookupStateMachine(string stateMachineName)
        {
            return this.DevDrv.LookupStateMachine(this.LcModule, stateMachineName);
        }

        /// <summary>
        /// Emits whenever the named entry's raw string changes, parsed as T at position idx. A name
        /// missing from a set ends the sequence with the indexer's KeyNotFoundException.
        /// </summary>
        public IObservable<T> ObserveMethodParameterValue<T>(string methodParameterName, int idx = 0)
        {
            return MethodParametersAllBehaviorSubject
                .Select(mp => mp[methodParameterName])
                .DistinctUntilChanged()
                .Select(stringValue => this.ParseParameter<T>(stringValue, idx));
        }

        /// <summary>
        /// Blocks until the shared HOME observable yields its current value; on first use this
        /// triggers the synchronous LIST command on the calling thread.
        /// </summary>
        public T GetMethodParameterValue<T>(string methodParameterName, int idx = 0)
        {
            IReadOnlyDictionary<string, string> methodParameters = this.MethodParametersAllBehaviorSubject.FirstAsync().Wait();
            if(methodParameters.TryGetValue(methodParameterName, out string stringValue))
                return this.ParseParameter<T>(stringValue, idx);
            else
                throw new KeyNotFoundException("Method parameter '" + methodParameterName + "' not found in current method parameters.");
        }


        public IObservable<IStateMachineState> StateMachinesBehaviorSubject
        {
            get
            {
                // Cold observable: each subscription reads the driver's current state-machine
                // list, emits one entry per state machine (the first of each group), and
                // completes. Concat then continues with live events of type ES converted the same
                // way.
                return Observable.Create<IStateMachineState>(subscriber =>
                {
                    try
                    {
                        foreach (var stm in Instrument.DeviceDriver.GetStateMachineList(LcModule)
                                                .GroupBy(e => e.StateMachine)
                                                .Select(g => g.First())
                                                .Select(stm => stm.ToStateMachineState())) //send preset statemachines at creation
                        {
                            subscriber.OnNext(stm);
                        }

                        subscriber.OnCompleted();
                    }
                    catch (Exception ex)
                    {
                        subscriber.OnError(ex);
                    }

                    return Disposable.Empty;
                })
                .Concat(Events.Where(ev => ev.EventType == "ES")
                        .Select(stm => stm.ToStateMachineState()))
                .TakeUntil(this._Disposed);
            }
        }

        /// <summary>
        /// Convenience overload that passes an event handler doing nothing.
        /// </summary>
        public Task SendCommandIfNotInStateAndThenWaitForState(string stateMachineName, int stateCode, string command, TimeSpan timeout, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendCommandIfNotInStateAndThenWaitForState(stateMachineName, stateCode, command, _ => { }, timeout, cancellationToken);
        }

        public async Task SendCommandIfNotInStateAndThenWaitForState(string stateMachineName, int stateCode, string command, Action<LCEventData> eventHandler, TimeSpan timeout, CancellationToken cancellationToken = default(CancellationToken))
        {
            // LookupStateMachineOrThrow throws ICLException when the state machine is unknown. The
            // command is skipped when the module is already in stateCode, and the following wait
            // then returns at once.
            if (LookupStateMachineOrThrow(stateMachineName).CodeNumber != stateCode)
            {
                await SendCommandAsync(command, cancellationToken).ConfigureAwait(false);
            }

            await WaitForDefinedStateAsync(stateCode, eventHandler, timeout, cancellationToken);
        }

        /// <summary>
        /// Sends a command and waits until the callback accepts one of the module's events
        /// </summary>
        public async Task SendAndWaitEventCallbackAsync(string command, Predicate<LCEventData> callback, CancellationToken token = default(CancellationToken))
        {
            // Subscribing before sending ensures events caused by the command are not missed. A
            // throwing callback faults the task, and the token cancels it. A rejected command
            // throws from SendCommandAsync and disposes both registrations.
            var tcs = new TaskCompletionSource<object>();
            using (token.Register(() => tcs.TrySetCanceled()))
            using (this.Events.Subscribe(e =>
            {
                try
                {
                    if (callback(e))
                        tcs.TrySetResult(null);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            }))
            {
                await SendCommandAsync(command, token);
                await tcs.Task;
            }
        }

        public async Task SendAndWaitEventCallbackAsync(string command, Predicate<LCEventData> callback, TimeSpan timeout, CancellationToken token)
        {
            // A zero timeout is rejected; negative values other than the infinite value of -1 ms
            // make CancelAfter throw.
            if (timeout.Ticks == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(timeout), "Timeout must be greater than 0, use the overload without an timeout if you want an infinite timeout");
            }

            token.ThrowIfCancellationRequested();

            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                cts.CancelAfter(timeout);
                try
                {
                    await SendAndWaitEventCallbackAsync(command, callback, cts.Token);
                }
                catch (OperationCanceledException ex) when (cts.IsCancellationRequested && !token.IsCancellationRequested)
                {
                    throw new SendAndWaitTimeoutException(command, new[] { "custom_callback" }, false, timeout, ex);
                }
            }
        }

        #region Public Interface for Nerds

        /// <summary>
        /// Send command, wait for answer and check if answer is in list
        /// </summary>
        /// <param name="command">Command, parameter and other command stuff</param>
        /// <param name="sender">Name of the command sender</param>
        /// <returns>Data from ICL (sends to ECL GUI)</returns>
        public LCReplyData SendCommand(string command, string sender)
        {
            // Driver exceptions and rejected replies become exceptions only when ThrowExceptions
            // is set; otherwise driver exceptions are swallowed and a fresh ReplyError reply is
            // returned. A rejection throw inside the try is itself caught and rethrown as a new
            // generic exception.
            try
            {
                LCReplyData lcReply = this.DevDrv.Send(this.LcModule, command);

                // Every reply is recorded with its sender name, including rejected ones, before
                // the acceptance check.
                ICL_History.Instance.AddReply(lcReply, sender);
                if (!lcReply.IsAcceptedCommand && this.ThrowExceptions)
                    throw new Exception("Failed to send command");

                return lcReply;
            }
            catch
            {
                if (this.ThrowExceptions)
                    throw new Exception("Failed to send command");
            }

            LCReplyData badReply = new LCReplyData();
            badReply.Type = LCReplyData.ReplyType.ReplyError;
            return badReply;
        }

        public LCReplyData SendCommand(string command)
        {
            return this.SendCommand(command, "n/a");
        }

        public string SendCommandPrepare(double cmdValue)
        {
            // Fixed three decimals with the invariant culture, so 1.23456 becomes "1.235" and 2
            // becomes "2.000" regardless of the user's locale.
            return cmdValue.ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// send commands separated or packed?
        /// </summary>
        /// <param name="commands"></param>
        /// <returns></returns>
        public LCReplyData SendCommand(List<string> commands, bool sendAsMultiLine)
        {
            LCReplyData reply = null;
            if(sendAsMultiLine)
            {
                // Chunks are joined with ";" and terminated by ";!", so ["A","B"] is sent as
                // "A;B;!". After a rejected chunk, the remaining chunks are skipped by the early
                // return in the lambda. An empty list yields no chunks and returns null.
                var commandLists = this.Create300CharCommandLists(commands);

                commandLists.ForEach(set =>
                {
                    if (reply != null && !reply.IsAcceptedCommand)
                    {
                        return;
                    }

                    var cmd = string.Join(";", set.ToArray()) + ";!";
                    reply = this.SendCommand(cmd, "multiline command");
                });
            }
            else
            {
                // Sends each command on its own and stops at the first rejection.
                reply = SendCommand(commands.ToArray());
            }
            return reply;
        }

        /// <summary>
        /// Sends command and checks if reply code is in allowed codes
        /// </summary>
        /// <param name="command"></param>
        /// <param name="allowedReplyCodes"></param>
        /// <returns></returns>
        public LCReplyData SendCommand(string command, int[] allowedReplyCodes)
        {
            LCReplyData lc = SendCommand(command);
            if (!lc.IsAcceptedCommand)
                return lc;

            // An accepted reply whose code is not allowed is turned into a ReplyError in place, so
            // callers only need IsAcceptedCommand. A rejected reply is returned unchanged.
            List<int> codes = new List<int>(allowedReplyCodes);
            if (!codes.Contains(lc.CodeNumber))
                lc.Type = LCReplyData.ReplyType.ReplyError;

            return lc;
        }

        /// <summary>
        /// Send command and waits for an answer. this answer gets sanatzed according to T-double or T-string
        /// </summary>
        /// <typeparam name="T">double or string</typeparam>
        /// <param name="command">Command to send</param>
        /// <param name="paramIdx">The idx to parse</param>
        /// <returns>The first parameter of the replied command</returns>
        public T SendCommand<T>(string command, int paramIdx = 0)
        {
            // A failed or rejected command leaves NaN (null for string). For int, converting NaN
            // throws, which yields Int32.MaxValue. Other doubles are rounded to the nearest int,
            // with halves going to the even one, so 2.5 becomes 2.
            object result = typeof(T) == typeof(string) ? null : (object)Double.NaN;
            // For T other than string, double or int, the final (T) cast of the boxed string or
            // double throws InvalidCastException.
            try
            {
                LCReplyData lc = this.SendCommand(command);
                if (lc.IsAcceptedCommand)
                {
                    if (typeof(T) == typeof(string))
                        result = lc.GetStringParam(paramIdx);
                    else
                        result = lc.GetDoubleParam(paramIdx);
                }
            }
            catch { }

            if (typeof(T) == typeof(int))
            {
                try
                {
                    result = Convert.ToInt32(result);
                }
                catch
                {
                    result = Int32.MaxValue;
                }
            }
            return (T)result;
        }

        /// <summary>
        /// Opens the trace channel and sends a command on it
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool SendTraceCommand(string command)
        {
            // Make module talk to trace channel
            if (!this.DevDrv.OpenChannel(this.LcModule, "TR"))
                return false;

            // The result of SendEx is not checked, so true only means the TR channel opened.
            this.DevDrv.SendEx(this.LcModule, command, "TR");

            return true;
        }

        public LCDiagData ReadBuffer(string bufferName)
        {
            // Sends DIAG:LIST with the name in single quotes and returns null instead of throwing
            // when the command fails or carries no LCDiagData.
            LCReplyData lc = SendCommand("DIAG:LIST '" + bufferName + "'");
            if (!lc.IsAcceptedCommand || lc.AdditionalLabDeviceData == null || !(lc.AdditionalLabDeviceData is LCDiagData))
                return null;
            return lc.AdditionalLabDeviceData as LCDiagData;
        }

        public async Task<LCDiagData> ReadBufferAsync(string bufferName, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await ReadBufferInternalAsync<LCDiagData>("DIAG:LIST", bufferName, cancellationToken);
        }

        /// <summary>
        /// Shared by the async buffer readers: a rejected command throws LCCommandFailedException,
        /// and a payload of the wrong type throws ICLException naming both types.
        /// </summary>
        private async Task<T> ReadBufferInternalAsync<T>(string listCommand, string bufferName, CancellationToken cancellationToken) where T : LCLabDeviceData
        {
            var reply = await SendCommandAsync(listCommand + " '" + bufferName + "'", cancellationToken);

            cancellationToken.ThrowIfCancellationRequested();

            var result = reply.AdditionalLabDeviceData as T;
            if (result == null)
            {
                throw new ICLException("Cant convert " + reply.AdditionalLabDeviceData?.GetType() + " to type " + typeof(T));
            }

            return result;
        }

        /// <summary>
        /// Checks if a predefined state is active
        /// </summary>
        /// <param name="stateEvent">0...None, 1...Ready, 2...Error, 3...NotReady, 4...Analysis,5...Test, 6...Idle, 7...Dynamic</param>
        /// <param name="timeout">Timeout</param>
        /// <returns>true if cond is true</returns>
        public bool WaitForDefinedState(int stateEvent, TimeSpan timeout)
        {
            // The driver lookup for the state code is checked first, then after every one-second
            // wait, so a state already reached returns at once.
            if (this.DevDrv.LookupStateMachine(this.LcModule, new[] { stateEvent }) != null)
                return true;

            // The loop runs ceil(TotalSeconds) times: a 2.5 s timeout gives iterations 0, 1 and 2,
            // each waiting up to 1000 ms for the event code, and a zero timeout performs only the
            // initial lookup.
            for (int i = 0; i < timeout.TotalSeconds; i++)
            {
                var lc = this.DevDrv.WaitForEvent(this.LcModule, 1000, true, stateEvent.ToString());
                if (lc != null)
                    return true;

                if (this.DevDrv.LookupStateMachine(this.LcModule, new[] { stateEvent }) != null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if a predefined state is active
        /// </summary>
        /// <param name="stateEvent">0...None, 1...Ready, 2...Error, 3...NotReady, 4...Analysis,5...Test, 6...Idle, 7...Dynamic</param>
        /// <param name="timeoutInSeconds">Timeout in seconds</param>
        /// <returns>true if cond is true</returns>
        public bool WaitForDefinedState(int stateEvent, int timeoutInSeconds)
        {
            return WaitForDefinedState(stateEvent, TimeSpan.FromSeconds(timeoutInSeconds));
        }

        public Task WaitForDefinedStateAsync(int stateEvent, TimeSpan timeout, CancellationToken cancellationToken = default(CancellationToken))
        {
            return WaitForDefinedStateAsync(stateEvent, _ => { }, timeout, cancellationToken);
        }
        
        public Task WaitForDefinedStateAsync(int stateEvent, Action<LCEventData> eventHandler, TimeSpan timeout, CancellationToken cancellationToken = default(CancellationToken))
        {
            // AutoConnect(0) starts recording events immediately, before the state lookup, so an
            // event arriving between the lookup and the subscription below is replayed instead of
            // lost.
            var connectableObservable = this.Events.Replay().AutoConnect(0);
            if (this.DevDrv.LookupStateMachine(this.LcModule, new[] { stateEvent }) != null) // this checks if there is already a finished event!
                return Task.CompletedTask;

            // eventHandler sees every event of the module, not only the matching one. The task
            // completes on the first event with the code, faults with TimeoutException when none
            // arrives in time, and is canceled by the token.
            return connectableObservable.Do(eventHandler).Where(e => e.CodeNumber == stateEvent).Timeout(timeout).Take(1).ToTask(cancellationToken);
        }

        public virtual bool SwitchOn() { return true; }

        public virtual bool SwitchOff() { return true; }

        public virtual bool DoMakeReady() { return true; }

        public virtual void ClearErrorState()
        {
            // The reply to CLER is not checked.
            SendCommand("CLER");
        }

        public virtual bool ActivateActual(string[] actCmds)
        {
            return ActivateActual(actCmds, 1);
        }

        public virtual bool ActivateActual(string[] actCmds, int interval)
        {
            // Actuals are delivered on the MO channel, which must be open before the current
            // monitor configuration is queried.
            if (!this.DevDrv.OpenChannel(this.LcModule, "MO"))
                return false;

            LCReplyData lc = this.SendCommand("MONI:STAT?");
            // The current MONI:STAT? reply is merged with the requested actuals so that ones
            // already monitored are kept and not ordered twice.
            string cmdString = ICL_BaseDevice.AppendActualConfig(lc.Reply, new List<string>(actCmds), interval);

            if (string.IsNullOrEmpty(cmdString)) 
            {
                return true;
            }
            else 
            {
                return this.SendCommand(cmdString).IsAcceptedCommand;
            }
        }

        /// <summary>
        /// Builds the MONI:STRT command and modifies the caller's list in place (trailing '?'
        /// removed and already-active entries dropped). Example: currentlyActive 1,"ACT:A?,ACT:B?",
        /// requested [ACT:B?, ACT:C?], interval 1. The split gives three parts; ACT:B matches the
        /// active ACT:B? and is dropped. The result is MONI:STRT 1,"ACT:A?;ACT:B?;ACT:C?".
        /// </summary>
        public static string AppendActualConfig(string currentlyActive, List<string> actsToBeOrdered, int interval)
        {
            string template = "MONI:STRT {0},\"{1}\"";
            string actuals = "";

            // parse the content in between the quotes
            string[] splitParts = currentlyActive.Split('\"');

            for (int i = 0; i < actsToBeOrdered.Count; i++)
            {
                actsToBeOrdered[i] = actsToBeOrdered[i].TrimEnd('?');
            }

            // Only a reply with exactly one quoted section is parsed; any other shape ignores the
            // current configuration and lists just the requested actuals.
            if (splitParts.Length == 3)
            {
                List<string> actList = new List<string>(splitParts[1].Split(','));
                bool isMoniConfig = splitParts[1].Contains("MONI:INST");

                var charToBeRemoved = new char[] { '\'' };
                for (int i = 0; i < actList.Count; i++)
                {
                    actList[i] = actList[i].TrimStart(charToBeRemoved);
                    // When the section holds MONI:INST entries, their single quotes are stripped
                    // at both ends, so the later comparison with '"' replaced by '\'' can match
                    // them.
                    if (isMoniConfig && actList[i].EndsWith("\'"))
                        actList[i] = actList[i].Remove(actList[i].Length - 1);
                }

                //Filter! Values which are already active are not needed to be configured.
                actsToBeOrdered.RemoveAll(tempAct =>
                {
                    if (!tempAct.Contains('?'))
                        return actList.Contains(tempAct + "?");
                    else
                        return actList.Contains(tempAct.Replace('\"', '\''));
                });

                // Of the currently active entries, only those containing ACT: are carried into the
                // new command.
                foreach(var act in actList)
                {
                    if(act.Contains("ACT:"))
                        actuals = actuals + act + ";";
                }
            }

            // append new actuals to string
            foreach (var act in actsToBeOrdered)
            {
                // Entries without '?' get one appended, so every actual is sent as a query;
                // entries that already contain '?' are used as they are.
                if (!act.Contains("?"))
                    actuals = actuals + act + "?;";
                else
                    actuals = actuals + act + ";";
            }

            actuals = actuals.TrimEnd(';');
            // return format string
            return string.Format(template, interval, actuals);
        }

        public LCReplyData SendCommand(string[] command)
        {
            // Starts as an error so an empty array returns ReplyError. Otherwise the last reply is
            // returned, which is the first rejected one if any command fails.
            LCReplyData ret = new LCReplyData(); // only report last error
            ret.Type = LCReplyData.ReplyType.ReplyError;

            foreach (var cmd in command)
            {
                ret = this.SendCommand(cmd);
                if (!ret.IsAcceptedCommand)
                {
                    return ret;
                }
            }
            return ret;
        }

        public ICL_Reply SendAndWaitForEvent(string command, bool waitAllEvents, string[] eventCodes, int timeoutMilliSec)
        {
            ICL_Reply iclReply = new ICL_Reply();
            var reply = this.DevDrv.SendAndWaitForEvent(this.LcModule, command, timeoutMilliSec, waitAllEvents, eventCodes);
            ICL_History.Instance.AddReply(reply, "SendAndWait");
            iclReply.AddReply(reply);
            // An accepted command without attached event data means the driver's wait ended
            // without the expected events, so a timeout entry is added.
            if (reply.IsAcceptedCommand && reply.AdditionalLabDeviceData == null)
                iclReply.AddTimeout(Strings.ErrTimeout, true);

            return iclReply;
        }

        public ICL_Reply SendAndWaitForEvent(string command, bool waitAllEvents, string[] eventCodes, TimeSpan timeout)
        {
            return SendAndWaitForEvent(command, waitAllEvents, eventCodes, (int)timeout.TotalMilliseconds);
        }

        /// <summary>
        /// sends a command and waits for an expected event (blocks until eveb received)
        /// </summary>
        /// <param name="command">Command to send</param>
        /// <param name="eventCode">Event to wait for</param>
        /// <param name="timeout">Timeout waiting for event</param>
        /// <returns></returns>
        public ICL_Reply SendAndWaitForEvent(string command, string eventCode, TimeSpan timeout)
        {
            // With a single event code, waiting for all codes and waiting for any code are the
            // same.
            return SendAndWaitForEvent(command, true, new[] { eventCode }, (int)timeout.TotalMilliseconds);
        }

        public LCEventData WaitForEvent(bool waitAllEvents, string[] eventCodes, TimeSpan timeout)
        {
            try
            {
                // A driver LCModuleWaitForEventException is logged to history and turned into a
                // null result, the same as no event arriving.
                LCEventData e = this.DevDrv.WaitForEvent(this.LcModule, (int)timeout.TotalMilliseconds, waitAllEvents, eventCodes);
                return e;
            }
            catch (LCModuleWaitForEventException)
            {
                ICL_History.Instance.AddMessage(this.ModuleID, "LCModuleWaitForEventException was thrown");
                return null;
            }
        }

        public LCEventData WaitForEvent(bool waitAllEvents, string[] eventCodes, int timeoutMillisec)
        {
            return WaitForEvent(waitAllEvents, eventCodes, TimeSpan.FromMilliseconds(timeoutMillisec));
        }

        internal ICL_Reply WaitForNotReadyBitCleared(int nrdyBit, TimeSpan timeout, CancellationToken token)
        {
            ICL_Reply iclReply = new ICL_Reply();
            Dictionary<int, string> notReadyList = this.DevDrv.GetModuleNotReadyList(this.LcModule, CultureInfo.CurrentCulture);

            // Polls the not-ready list once per second, so timeout and cancellation are checked at
            // one-second steps: a 2.5 s timeout sleeps at elapsed 0, 1 and 2 s, up to 3 s in
            // total.
            TimeSpan elapsedTimeout = TimeSpan.FromSeconds(1);
            for (TimeSpan elapsed = TimeSpan.Zero; (notReadyList.ContainsKey(nrdyBit) && (elapsed < timeout) && !token.IsCancellationRequested);
                notReadyList = this.DevDrv.GetModuleNotReadyList(this.LcModule, CultureInfo.CurrentCulture))
            {
                Thread.Sleep(elapsedTimeout);
                elapsed += elapsedTimeout;
            }

            // An empty reply means the bit cleared; cancellation is reported first even if the bit
            // also cleared.
            if (token.IsCancellationRequested)
                iclReply.AddError("Action was cancelled", true);
            else if (notReadyList.ContainsKey(nrdyBit))
                iclReply.AddTimeout(String.Format("Waiting for NRDY bit {0} being cleard timed out", nrdyBit), true);

            return iclReply;
        }

        internal Task WaitForNotReadyBitClearedAsync(int nrdyBit, TimeSpan timeout, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Each event from the module, plus one initial tick, causes a fresh query of the
            // not-ready list. The task completes when the bit is absent, faults with
            // TimeoutException after timeout, and is canceled by the token.
            return Events
                .Select(e => e.CodeNumber >= 10180 && e.CodeNumber <= 10183)
                .Select(_ => Unit.Default)
                .StartWith(Unit.Default)
                .Where(_ => !this.DevDrv.GetModuleNotReadyList(this.LcModule, CultureInfo.CurrentCulture).ContainsKey(nrdyBit))
                .Timeout(timeout)
                .Take(1)
                .ToTask(cancellationToken);
        }

        /// <summary>
        /// send command and check callbacks until all callbacks are true or timeout
        /// return: true: all callbacks succeeded, false: timeout
        /// </summary>
        /// <param name="command"></param>
        /// <param name="timeout"></param>
        /// <param name="callbacks"></param>
        /// <returns></returns>
        public bool SendAndWaitForCallbacks(string command, TimeSpan timeout, params Predicate<LCLabDeviceData>[] callbacks)
        {
            // Each callback latches: once it returns true, it is no longer called and counts as
            // satisfied. With no callbacks, the first data item from this module ends the wait.
            var callbacksWithState = callbacks.Select(c => new CallbackWithState() { Callback = c }).ToArray();
            ManualResetEvent waiter = new ManualResetEvent(false);
            object lockObject = new object();

           // The handler runs on driver threads; the lock serialises callback evaluation, so
           // callbacks need not be thread-safe with each other.
           EventHandler<ComponentDataEventArgs> dataReceivedHandler = (sender, eventData) =>
            {
                var ld = eventData.Data as LCLabDeviceData;
                if (ld == null)
                    return;

                if (ld.ModuleUniqueIdentifier != this.ModuleID)
                    return;

                lock (lockObject)
                {
                    foreach (var c in callbacksWithState.Where(c => !c.Success))
                        c.Success = c.Callback(ld);

                    if (callbacksWithState.All(cws => cws.Success))
                        waiter?.Set();
                }
            };
            
            // Registered before sending so data produced in response to the command is not missed.
            this.DevDrv.DataReceived += dataReceivedHandler;

            if (!SendCommand(command).IsAcceptedCommand)
            {
                this.DevDrv.DataReceived -= dataReceivedHandler;
                return false;
            }

            bool ret = waiter.WaitOne(timeout);
            
            this.DevDrv.DataReceived -= dataReceivedHandler;
            // Disposal happens under the same lock and nulls the field, so a handler call racing
            // the unsubscribe sees null and skips Set instead of touching a disposed handle.
            lock (lockObject)
            {
                waiter.Dispose();
                waiter = null;
            }

            return ret;
        }

        /// <summary>
        /// Pairs a callback with its latched result for SendAndWaitForCallbacks.
        /// </summary>
        private class CallbackWithState
        {
            public Predicate<LCLabDeviceData> Callback { get; set; }
            public bool Success { get; set; }
        }

        public DeviceType GetDeviceType()
        {
            // Modules with RDSIGMON report their variant through TRGT?, matched
            // case-insensitively; a rejected query or unknown answer gives Undefined. Others are
            // classed by the presence of CS_IO.
            if (this.LcModule.HasCU("RDSIGMON"))
            {
                var reply = SendCommand("TRGT?");
                if (reply.IsAcceptedCommand)
                {
                    switch (reply.Reply.ToLower())
                    {
                        case "nucleus":
                            return DeviceType.Nucleus;
                        case "fusion":
                            return DeviceType.Fusion;
                        case "slave":
                            return DeviceType.NucSlave;
                        default:
                            return DeviceType.Undefined;
                    }
                }

                return DeviceType.Undefined;
            }

            if (this.LcModule.HasCU("CS_IO"))
            {
                return DeviceType.LeoSlave;
            }

            return DeviceType.Leonardo;
        }

        /// <summary>
        /// Subcribes to a Statemachine.
        /// </summary>
        /// <param name="stm">stm object</param>
        /// <param name="handler">event handler</param>
        public void SubscribeStateMachine(IStateMachineInfo stm, StateMachineReceiver handler)
        {
            if (stm == null)
                throw new ArgumentException("stm");

            // Only state machines whose Device is this instance are accepted, because DataReceived
            // matches subscriptions by state-machine Id alone. The same pair can be added more
            // than once.
            if (stm.Device != this)
                throw new InvalidOperationException("The passed StateMachine does not belong to this device!");

            lock (this.StateMachineSubscriberLock)
            {
                this.StateMachineSubscriber.Add(new StateMachineSubscription()
                {
                    Stm = stm,
                    Receiver = handler
                });
            }
        }

        public void UnsubscribeStateMachine(IStateMachineInfo stm, StateMachineReceiver handler)
        {
            if (stm == null)
                throw new ArgumentNullException("stm");

            lock (this.StateMachineSubscriberLock)
            {
                // Removes every entry with the same state-machine Id and an equal handler
                // delegate, including duplicates.
                this.StateMachineSubscriber.RemoveAll(sms => sms.Stm.Id == stm.Id && sms.Receiver == handler);
            }
        }

        /// <summary>
        /// subcribes to a signal
        /// </summary>
        /// <param name="signal">Signal info</param>
        /// <param name="handler">event handler</param>
        /// <param name="filter">filter for the received signal data</param>
        public IDisposable SubscribeSignal(ISignalInfo signal, SignalReceiver handler, Predicate<LCSignalData> filter = null)
        {
            // A null signal also fails this check, because null?.Device is null.
            if (signal?.Device != this)
                throw new InvalidOperationException("The passed signal does not belong to this device!");

            lock(this.SignalSubcriberLock)
            {
                var subscription = new SignalSubcription()
                {
                    Signal = signal,
                    Receiver = handler,
                    Filter = filter

                };

                this.SignalSubscriber.Add(subscription);
                // The returned disposable removes exactly this subscription object, so other
                // subscriptions with the same signal and handler stay registered.
                return CallBackDisposable.Create(() => { lock (this.SignalSubcriberLock) this.SignalSubscriber.Remove(subscription); });
            }                       
        }

        [Obsolete("Use the Disposable returned by SubscribeSignal")]
        public void UnsubscribeSignal(ISignalInfo signal, SignalReceiver handler)
        {
            if (signal == null)
                throw new ArgumentNullException("signal");

            lock (this.SignalSubcriberLock)
            {
                // Removes every matching entry; the disposable returned by SubscribeSignal removes
                // only its own.
                this.SignalSubscriber.RemoveAll(ss => ss.Signal.Id == signal.Id && ss.Receiver == handler);
            }
        }

        /// <summary>
        /// Registers a new Actual or Signal Recv Handler and activates the actual or signal.
        /// </summary>
        /// <param name="recvType"></param>
        /// <returns></returns>
        public bool RegisterRecvHandler<T>(T recvType) where T : RecvData
        {
            // ModuleID is stamped on the handler before registration, then the signal positions or
            // actuals it names are activated on the module.
            recvType.ModuleID = this.ModuleID;
            DrvCollection.Instance.RegisterRecvHandler<T>(this.DevDrv, recvType);
            switch (recvType.Type)
            {
                case RecvData.RecvType.Signal:
                    return this.ActivateSignal((recvType as RecvSignal).Positions.ToArray());

                case RecvData.RecvType.Actual:
                    return this.ActivateActual((recvType as RecvActual).ActCmds.ToArray());

                default:
                    return true;
            }
        }
        
        /// <summary>
        /// remove a existing recv handler, both status and data
        /// </summary>
        /// <param name="handler">the handler to remove</param>
        public void RemoveRecvHandler (EventHandler<ComponentDataEventArgs> handler)
        {
            DrvCollection.Instance.RemoveRecvHandler(this.DevDrv, handler);
        }

        public bool RecordSignal (int position, ISignalContainer container)
        {
            // The container is registered with DrvCollection before activation so data from the
            // newly activated signal has a place to go.
            DrvCollection.Instance.RecordSignal(this.DevDrv, this.ModuleID, position, container);
            return this.ActivateSignal(new[] { position });
        }

        public bool RecordActual(string actCmd, int actIdx, ISignalContainer container)
        {
            DrvCollection.Instance.RecordActual(this.DevDrv, this.ModuleID, actCmd, actIdx, container);
            return this.ActivateActual(new[] { actCmd });
        }

        /// <summary>
        /// Records all events send by the module to test if they are as expected and process sequenal
        /// </summary>
        public EventContainer RecordEvents ()
        {
            var cont = new EventContainer();
            DrvCollection.Instance.RecordEvents(this.DevDrv, this.ModuleID, cont);
            return cont;
        }

        /// <summary>
        /// records all trace output of module to test if it is as expected and/or log it
        /// </summary>
        public TrContainer RecordTraceOutput ()
        {
            var cont = new TrContainer();
            DrvCollection.Instance.RecordTrOutput(this.DevDrv, this.ModuleID, cont);
            return cont;
        }

        public static string GetUserName(CultureInfo culture, KnownRemoteClientServerIndex serverIndex)
        {
            // Resource key is "ServerIndex_" followed by the enum member name; when no resource
            // exists, the enum value's own text is returned.
            var val = Strings.ResourceManager.GetString("ServerIndex_" + Enum.GetName(typeof(KnownRemoteClientServerIndex), serverIndex));
            return val ?? serverIndex.ToString();
        }

        #endregion

        #region private things (maybe of interest for some...)

        public override string ToString()
        {
            return this.LcModule.ModuleUniqueIdentifier;
        }

        /// <summary>
        /// Sends a command that might take longer and searches for required events and reads out a diag buffer
        /// </summary>
        /// <param name="startTestCommand">Command</param>
        /// <param name="timeout">Timeout for answer</param>
        /// <param name="eventNumbers">Events that must or will be received</param>
        /// <param name="nameDiagBuffer">Diag Buffer Name</param>
        /// <param name="bufferData">Buffer Data - null if no buffer was found</param>
        /// <returns>true if module operation and buffer found</returns>
        public ICL_Reply StartModuleTestAndReadOutDiagBuffer(string startTestCommand, TimeSpan timeout, string[] eventNumbers, string nameDiagBuffer, out LCDiagData bufferData)
        {
            var iclReply = new ICL_Reply();
            bufferData = null;

            // Stops on a failed send or missing events, leaving bufferData null; ICL_Reply is used
            // as a bool here.
            iclReply = this.SendAndWaitForEvent(startTestCommand, true, eventNumbers, timeout);
            if (!iclReply)
                return iclReply;

            bufferData = this.ReadBuffer(nameDiagBuffer);
            if (bufferData == null)
                iclReply.AddError($"Error reading diag buffer {nameDiagBuffer}", true);

            return iclReply;
        }

        [Obsolete("Use the new methods with TimeSpan parameters")]
        public ICL_Reply StartModuleTestAndReadOutDiagBuffer(string startTestCommand, int timeout_millisec, string[] eventNumbers, string nameDiagBuffer, out LCDiagData bufferData)
        {
            return this.StartModuleTestAndReadOutDiagBuffer(startTestCommand, TimeSpan.FromMilliseconds(timeout_millisec), eventNumbers, nameDiagBuffer, out bufferData);
        }

        /// <summary>
        /// Sends a command that might take longer and searches for required events and reads out a diag buffer
        /// </summary>
        /// <param name="startTestCommand">Command</param>
        /// <param name="timeout_millisec">Timeout for answer</param>
        /// <param name="eventNumbers">Events that must or will be received</param>
        /// <param name="nameDiagBuffer">Diag Buffer Name</param>
        /// <param name="diagData">Diag Buffer Data - null if no buffer or data was found</param>
        /// <returns>true if module operation and buffer found</returns>
        [Obsolete("Use the new methods with TimeSpan parameters")]
        public ICL_Reply StartModuleTestAndReadOutDiagBuffer(string startTestCommand, int timeout_millisec, string[] eventNumbers, string nameDiagBuffer, out double[] diagData)
        {
            return this.StartModuleTestAndReadOutDiagBuffer(startTestCommand, TimeSpan.FromMilliseconds(timeout_millisec), eventNumbers, nameDiagBuffer, out diagData);
        }

        public ICL_Reply StartModuleTestAndReadOutDiagBuffer(string startTestCommand, TimeSpan timeout, string[] eventNumbers, string nameDiagBuffer, out double[] diagData)
        {
            var iclReply = new ICL_Reply();
            diagData = null;

            LCDiagData buffer;
            iclReply = this.StartModuleTestAndReadOutDiagBuffer(startTestCommand, timeout, eventNumbers, nameDiagBuffer, out buffer);
            if (iclReply)
            {
                try
                {
                    // Only the first data row is converted, using the invariant culture. Any
                    // failure (no rows, null payload, non-numeric text) adds an error and may
                    // leave diagData partly filled.
                    diagData = new double[buffer.Data[0].Values.Count];
                    for (int i = 0; i < buffer.Data[0].Values.Count; i++)
                        diagData[i] = Convert.ToDouble(buffer.Data[0].Values[i], CultureInfo.InvariantCulture);
                }
                catch
                {
                    iclReply.AddError("Exception while parsing diag buffer data", true);
                }
            }
            return iclReply;
        }

        public ICL_DiagCounterReply GetDiagCounter(string bufferName)
        {
            var lcReply = new ICL_DiagCounterReply();
            // The reply parameters are read as name, total, erasible and limit; the casts
            // truncate, so 12.9 becomes 12.
            lcReply.AddReply(this.SendCommand("ACT:CNT? \"" + bufferName + "\""));
            if (lcReply.Succeeded)
            {
                lcReply.BufferName = lcReply.LCReply.GetStringParam(0);
                lcReply.Total = (int) lcReply.LCReply.GetDoubleParam(1);
                lcReply.Erasible = (int) lcReply.LCReply.GetDoubleParam(2);
                lcReply.Limit = (int) lcReply.LCReply.GetDoubleParam(3);
            }
            return lcReply;
        }

        /// <summary>
        /// Gets the current os time.
        /// </summary>
        /// <returns>Returns the os time as a DateTime object.</returns>
        public OsTimeInfo GetOsTime()
        {
            if (!IsNucleus)
                throw new NotSupportedException("This is only supported on Nucleus and Fusion modules!");

            // The ostime shell command answers on the TR channel as unparsed text, so the channel
            // is opened and a handler registered before the command is sent.
            DevDrv.OpenChannel(LcModule, "TR");

            OsTimeInfo retTimeInfo = new OsTimeInfo();

            var answerWaiterMutex = new ManualResetEvent(false);
            EventHandler<ComponentDataEventArgs> registry = delegate (object sender, ComponentDataEventArgs args)
            {
                if (args.DataType == typeof(LCUnparsedStringData))
                {
                    var data = args.Data as LCUnparsedStringData;
                    if (data.ModuleID == this.LcModule.ModuleID)
                    {
                        // example: Fri Oct 7 02:54:33 CEST 2016
                        var ostimePattern = new Regex(@"(?<date>[A-Za-z]+[ ]+(?<month>[A-Za-z]+)[ ]+(?<day>[0-9]+)[ ]+(?<hour>[0-9]+):(?<minute>[0-9]+):(?<second>[0-9]+)[ ]+(?<year>[0-9]+))system time \(ms\):[ ]+(?<systemtime>[\.0-9]+)");

                        var match = ostimePattern.Match(data.Data);
                        if (match.Success)
                        {
                            // Month abbreviations are compared lowercase against invariant-culture
                            // names; the index plus one is the month, so "Oct" at index 9 gives
                            // 10.
                            int monthNumber = Array.IndexOf(CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames.Select(mn => mn.ToLowerInvariant()).ToArray<string>(),
                                                            match.Groups["month"].Value.ToLowerInvariant()) + 1;
                            retTimeInfo.OsTime = new DateTime(int.Parse(match.Groups["year"].Value, CultureInfo.InvariantCulture),
                                              monthNumber,
                                              int.Parse(match.Groups["day"].Value, CultureInfo.InvariantCulture),
                                              int.Parse(match.Groups["hour"].Value, CultureInfo.InvariantCulture),
                                              int.Parse(match.Groups["minute"].Value, CultureInfo.InvariantCulture),
                                              int.Parse(match.Groups["second"].Value, CultureInfo.InvariantCulture),
                                              DateTimeKind.Local);
                            retTimeInfo.TimeSinceStart = TimeSpan.FromMilliseconds(double.Parse(match.Groups["systemtime"].Value, CultureInfo.InvariantCulture));
                            answerWaiterMutex.Set();
                        }
                    }
                }
            };

            DevDrv.DataReceived += registry;
            DevDrv.SendEx(LcModule, "call OS_ShellCmd(\"ostime\")", "TR");
            // Waits at most 5 s; without a matching line, the default OsTimeInfo is returned and
            // no error is raised.
            answerWaiterMutex.WaitOne(TimeSpan.FromSeconds(5));
            DevDrv.DataReceived -= registry;

            DevDrv.CloseChannel(LcModule, "TR");
            return retTimeInfo;
        }

        /// <summary>
        /// function to read a file off an upload control
        /// </summary>
        /// <param name="uploadTrigger">function that starts the upload</param>
        /// <param name="token">cancellation token checked within the retrieval loop</param>
        /// <returns>a reply object with the retrieved information, in case of an error the result data is empty</returns>
        public async Task<ICL_ReplyLoad<UploadCuData>> RetrieveFileFromUpCu(Func<bool> uploadTrigger, CancellationToken token)
        {
            var iclReply = new ICL_ReplyLoad<UploadCuData>();
            UploadCuData data = new UploadCuData();
            iclReply.SetReturnValue(data);

            if (!this.LcModule.HasCU("UP"))
            {
                data.State = UploadCuData.States.ErrorUpChannelMissing;
                return iclReply;
            }

            // Only one retrieval per device may run; the flag is set under the lock and cleared on
            // every exit path below.
            lock (this.upCuLockObject)
            {
                if (this.upCuDownloadActive)
                {
                    data.State = UploadCuData.States.ErrorFileRetrievalInProcess;
                    iclReply.AddError(UploadCuData.GetErrorText(data, CultureInfo.InvariantCulture), true);
                    return iclReply;
                }

                this.upCuDownloadActive = true;
            }

            if (!this.Instrument.DeviceDriver.OpenChannel(this.LcModule, "UP"))
            {
                data.State = UploadCuData.States.ErrorUpChannelOpenFailed;
                iclReply.AddError(UploadCuData.GetErrorText(data, CultureInfo.InvariantCulture), true);
                lock (this.upCuLockObject)
                {
                    this.upCuDownloadActive = false;
                }
                return iclReply;
            }

            // Runs on driver threads. Data arriving after the state has moved past Receiving is
            // ignored, and data is dispatched by type: JSON config, raw bytes, or a JSON end
            // record whose reason and CRC finalise the transfer. Unparsable JSON sets an error
            // state, which ends the wait loop.
            EventHandler<ComponentDataEventArgs> dataReceiveHandler = (_, args) =>
            {
                if (data.State > UploadCuData.States.Receiving)
                    return;

                LCLabDeviceData eventData = args.Data as LCLabDeviceData;
                if (eventData == null || !eventData.ModuleUniqueIdentifier.Equals(this.ModuleID))
                    return;

                var configData = args.Data as LCUploadConfigData;
                if(configData != null)
                {
                    try
                    {
                        var config = JsonConvert.DeserializeObject<TransferConfig>(configData.Payload);
                        if (config == null)
                        {
                            data.State = UploadCuData.States.ErrorInvalidConfigTransferred;
                            return;
                        }
                        data.AddConfigData(config);
                    }
                    catch (Exception)
                    {
                        data.State = UploadCuData.States.ErrorInvalidConfigTransferred;
                        return;
                    }
                    
                }
                else
                {
                    var dataData = args.Data as LCUploadData;
                    if(dataData != null)
                    {
                        data.AddData(dataData.ByteData);
                    }
                    else
                    {
                        var endData = args.Data as LCUploadEndData;
                        if (endData != null)
                        {
                            try
                            {
                                var endInfo = JsonConvert.DeserializeObject<TransferEnd>(endData.Payload);
                                if (endInfo == null)
                                {
                                    data.State = UploadCuData.States.ErrorInvalidEndTransferred;
                                    return;
                                }
                                data.Finalize(endInfo.EndReason, endInfo.CRC);
                            }
                            catch (Exception)
                            {
                                data.State = UploadCuData.States.ErrorInvalidEndTransferred;
                                return;
                            }
                        }
                    }
                }

                if (data.Progress > 0)
                    this.UploadFileProgress?.Invoke(this, data.CreateProgress());
            };

            try
            {
                //register for incomming data
                Instrument.DeviceDriver.DataReceived += dataReceiveHandler;
                //trigger upload
                if(!uploadTrigger())
                {
                    data.State = UploadCuData.States.ErrorTriggerFailed;
                    lock (this.upCuLockObject)
                    {
                        this.upCuDownloadActive = false;
                    }
                    return iclReply;
                }
                //wait for cancellation or operation complete
                await Task.Run(() =>
                {
                    // Polls every 100 ms; any state ordered at or after
                    // ErrorFileRetrievalInProcess ends the loop, so the enum order defines which
                    // states are final.
                    while (data.State < UploadCuData.States.ErrorFileRetrievalInProcess && !token.IsCancellationRequested)
                    {
                        Task.Delay(TimeSpan.FromMilliseconds(100), token).Wait(token);
                    }
                }, token);

                token.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException )
            {
                data.State = UploadCuData.States.ErrorOperationCancelled;
            }
            catch (Exception ex)
            {
                iclReply.AddError($"Exception occured: {ex}", true);
            }
            finally
            {
                //unregister for data
                Instrument.DeviceDriver.DataReceived -= dataReceiveHandler;
                // Only a cancelled retrieval sends UPCU:DATA:ABORT to the module, before the
                // channel is closed.
                if (data.State == UploadCuData.States.ErrorOperationCancelled)
                    DevDrv.Send(LcModule, "UPCU:DATA:ABORT");
                Instrument.DeviceDriver.CloseChannel(LcModule, "UP");

                // States ordered after Completed are errors and add their text to the reply.
                if (data.State > UploadCuData.States.Completed)
                {
                    iclReply.AddError(UploadCuData.GetErrorText(data, CultureInfo.InvariantCulture), true);
                }

                lock (this.upCuLockObject)
                {
                    this.upCuDownloadActive = false;
                }
            }

            return iclReply;
        }

        #region Protected Methods

        /// <summary>
        /// Ensures that a module is in a certain state
        /// </summary>
        /// <param name="stm">State machine to check (eg. "Status") </param>
        /// <param name="state">Desired state (eg <code>(int) ModuleState.Ready </code>)</param>
        protected void EnsureStmState(string stm, int state)
        {
            LCEventData lc = LookupStateMachineOrThrow(stm);
            // The expected state's text is looked up only to build the exception message.
            string stateClearText = this.Instrument.DeviceDriver.LookupDescription(IO.IxteVexDevDrv.LookupTypes.Events, state.ToString(), "0", this.LcModule.ModuleOptions);

            if (lc.CodeNumber != state)
                throw new InvalidOperationException(string.Format("Modules {0} State is \"{1}\" ({2}) but must be in \"{3}\" ({4})", stm, lc.CodeDescription, lc.CodeNumber, stateClearText, state));
        }

        protected LCEventData LookupStateMachineOrThrow(string stateMachineName)
        {
            // Used where a missing state machine must stop the operation rather than yield null as
            // LookupStateMachine does.
            return this.DevDrv.LookupStateMachine(this.LcModule, stateMachineName) ??
                   throw new ICLException("State Machine " + stateMachineName + " not found on " + ModuleID);
        }

        /// <summary>
        /// Supports string, double, int and DateTime; any other T throws NotSupportedException.
        /// </summary>
        private T ParseParameter<T>(string stringValue, int idx)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)LCBaseData.ParseParameterString(stringValue, idx);
            }
            else if (typeof(T) == typeof(double))
            {
                return (T)(object)LCBaseData.ParseParameterDouble(stringValue, idx);
            }
            else if (typeof(T) == typeof(int))
            {
                return (T)(object)LCBaseData.ParseParameterInt(stringValue, idx);
            }
            else if (typeof(T) == typeof(DateTime))
            {
                return (T)(object)LCBaseData.ParseParameterDateTime(stringValue, idx);
            }
            else
            {
                throw new NotSupportedException(string.Format("Unsupported type {0}", typeof(T)));
            }
            
        }

        private Dictionary<string, string> GetParameterSet(string type, CancellationToken cancellationToken)
        {
            // The cancellation token is not used; the LIST command runs synchronously. A failed
            // command or empty list yields null, which the parameter observables emit as is.
            var lc = this.SendCommand("LIST \"" + type + "\"");
            var data = lc.AdditionalLabDeviceData as LCListData;
            var row = data?.Data?.FirstOrDefault();

            if (row == null)
            {
                return null;
            }

            // Each value is split at its first space into name and value, so "KEY 1 2" becomes key
            // "KEY" with value "1 2". A value without a space or a repeated name makes the call
            // throw.
            return row.Values.Select(v => v.Split(new[] { ' ' }, 2)).Select(kv => new KeyValuePair<string, string>(kv[0], kv[1])).ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        #endregion

        #region Fields
        private object SignalSubcriberLock = new object();
        private object StateMachineSubscriberLock = new object();
        /// <summary>
        /// Both subscriber lists are only read or changed under their own lock, because
        /// DataReceived reads them on driver threads.
        /// </summary>
        private List<SignalSubcription> SignalSubscriber = new List<SignalSubcription>();
        private List<StateMachineSubscription> StateMachineSubscriber = new List<StateMachineSubscription>();
        private ICL_Instrument iclInstrument;
        private object upCuLockObject = new object();
        /// <summary>
        /// Guarded by upCuLockObject; true while RetrieveFileFromUpCu owns the UP channel.
        /// </summary>
        private bool upCuDownloadActive;

        #endregion

        #endregion

        private StateMachines stateMachineObject;
        private Signals signalObject;
        private object stateMachinesObjectLock = new object();
        private object signalObjectLock = new object();

        private void Initialize()
        {
            this.TagEEProm = new ICL_Tag_EEProm(this);
        }

        #region Create multiline commands

        // this method receives a list of commands. Eg. "RAWD:MSD XXX", ... and groups them in the order we receive them
        // into lists whose joined length stays below MAX_CHARS.

        private const int MAX_CHARS = 300;

        private List<List<string>> Create300CharCommandLists(List<string> input)
        {
            List<List<string>> outputList = new List<List<string>>();

            int index = -1;
            // Starting above MAX_CHARS forces the first command to open a new list.
            int numChars = 301;
            foreach (string cmd in input)
            {
                // Each command costs its length plus one for the separator. With 100-character
                // commands, the first gives 101, the second 202, and the third would reach 303, so
                // it starts a new list. A command longer than 300 characters gets a list of its
                // own; empty input gives an empty list.
                if (numChars + cmd.Length + 1 >= MAX_CHARS) // sometimes there is a zero termination ;. We therefore reserve one more character
                {
                    outputList.Add(new List<string>());
                    index += 1;
                    numChars = 0;
                }
                outputList[index].Add(cmd);
                numChars += cmd.Length + 1;
            }
            return outputList;
        }
        #endregion

        /// <summary>
        /// Built once under the lock and refreshed when created, then cached; only Nucleus modules
        /// support listing.
        /// </summary>
        public virtual StateMachines StateMachines
        {
            get
            {
                if(IsNucleus)
                {
                    lock(this.stateMachinesObjectLock)
                    {
                        if (this.stateMachineObject == null)
                        {
                            this.stateMachineObject = new StateMachines(this);
                            this.stateMachineObject.Refresh();
                        }
                        return this.stateMachineObject;
                    }
                }

                throw new NotSupportedException("Statemachine listing is currently not supported for Leonardo modules!");
            }
        }

        public virtual Signals Signals
        {
            get
            {
                if (IsNucleus)
                {
                    lock (this.signalObjectLock)
                    {
                        if (this.signalObject == null)
                        {
                            this.signalObject = new Signals(this);
                            this.signalObject.Refresh();
                        }
                        return this.signalObject;
                    }
                }

                throw new NotSupportedException("Signal listing is currently not supported for Leonardo modules!");
            }
        }

        public virtual bool ActivateSignal(IEnumerable<ISignalInfo> sigInfo, bool orderRawDataFromMassStorage = true)
        {
            // Signal-info overloads default to also ordering data from mass storage, unlike the
            // int[] overload without a flag.
            if (sigInfo.Any(si => si.Type != SignalType.SIGNAL))
            {
                throw new InvalidOperationException("Can only activate Signals via this function! You passed a scan or tracepoint!");
            }

            return this.ActivateSignal(sigInfo.Select(si => si.Id).ToArray(), orderRawDataFromMassStorage);
        }

        public virtual bool ActivateSignal(ISignalInfo sigInfo, bool orderRawDataFromMassStorage = true)
        {
            return this.ActivateSignal(new[] {sigInfo}, orderRawDataFromMassStorage);
        }

        public virtual bool ActivateSignal(int[] positions)
        {
            return this.ActivateSignal(positions, false);
        }

        public virtual bool ActivateSignal(int[] positions, bool orderRawDataFromMassStorage)
        {
            if (positions == null || positions.Length < 1)
            {
                return false;
            }

            if (IsNucleus)
            {
                if (!OpenRDSIGMON())
                {
                    return false;
                }

                if (orderRawDataFromMassStorage)
                {
                    if (!OpenRAWD())
                    {
                        return false;
                    }
                }
                
                // Current monitor, storage and result-sending sets are each read, merged with the
                // new IDs and written back, so signals already configured stay active.
                var activeSignalsReply = this.SendCommand("RAWD:CSIGMON:GET");
                var myPositions = new List<int>(positions);
                string command = GetMergedSignalIDs(activeSignalsReply, myPositions, SignalMergeAction.ADD);

                if (!SendCommand("RAWD:CSIGMON:SET " + command, "ActivateSignal").IsAcceptedCommand)
                {
                    return false;
                }

                // Monitoring is started after the monitor set is written; storage and result
                // sending are configured only when requested.
                if (!this.SendCommand("RAWD:SIGMON 1", "StartSignal").IsAcceptedCommand)
                {
                    return false;
                }

                if (orderRawDataFromMassStorage)
                {
                    // adding signals to mass storage and sending them
                    activeSignalsReply = this.SendCommand("RAWD:SIGSTOR:GET");
                    command = GetMergedSignalIDs(activeSignalsReply, myPositions, SignalMergeAction.ADD);
                    if (!SendCommand("RAWD:SIGSTOR:SET " + command, "ConfigureMassStorage").IsAcceptedCommand)
                    {
                        return false;
                    }

                    activeSignalsReply = this.SendCommand("RESULT:SIG:GET");
                    command = GetMergedSignalIDs(activeSignalsReply, myPositions, SignalMergeAction.ADD);

                    if (!SendCommand("RESULT:SIG:SET " + command, "ConfigureMassStorageSending").IsAcceptedCommand)
                    {
                        return false;
                    }
                }
            }
            else
            {
                ICL_History.Instance.AddMessage(this.LcModule.ModuleUniqueIdentifier, "Open channel RD");
                if (!this.DevDrv.OpenChannel(this.LcModule, "RD"))
                {
                    ICL_History.Instance.AddMessage(this.LcModule.ModuleUniqueIdentifier, "Open channel RD failed");
                    return false;
                }

                //Query Active Signals
                int allPositions = this.SendCommand<int>("RAWS?", 0);
                // A failed query gives Int32.MaxValue, which is no mask to change.
                if (allPositions == Int32.MaxValue)
                {
                    return false;
                }

                foreach (var pos in positions)
                {
                    int value = 1 << pos;
                    if ((allPositions & value) == 0)
                    {
                        allPositions += value;
                    }
                }

                // Neither the RAWS nor the RAWD:STRT reply is checked, so this path returns true
                // once the mask was read.
                this.SendCommand("RAWS " + allPositions.ToString());
                SendCommand("RAWD:STRT");
            }
            return true;
        }

        public virtual bool DeactivateSignal(IEnumerable<ISignalInfo> sigInfo, bool includingRAWD = true)
        {
            if (sigInfo.Any(si => si.Type != SignalType.SIGNAL))
            {
                throw new InvalidOperationException("Can only deactivate Signals via this function! You passed a scan or tracepoint!");
            }

            return this.DeactivateSignal(sigInfo.Select(si => si.Id).ToArray(), includingRAWD);
        }

        public virtual bool DeactivateSignal(ISignalInfo sigInfo, bool includingRAWD = true)
        {
            return this.DeactivateSignal(new[] {sigInfo}, includingRAWD);
        }

        public virtual bool DeactivateSignal(IEnumerable<int> positions, bool includingRAWD = true)
        {
            if (positions == null || positions.Count() < 1)
            {
                return false;
            }

            if (IsNucleus)
            {
                if (!OpenRDSIGMON())
                {
                    return false;
                }

                if (includingRAWD)
                {
                    if (OpenRAWD())
                    {
                        // Removal sends the IDs directly as a comma-separated list, without
                        // reading the current sets first.
                        if (!SendCommand("RAWD:CSIGMON:REM " + string.Join(",", positions), "DeactivateSignal").IsAcceptedCommand)
                        {
                            return false;
                        }

                        if (!SendCommand("RAWD:SIGSTOR:REM " + string.Join(",", positions), "ConfigureMassStorage").IsAcceptedCommand)
                        {
                            return false;
                        }

                        if (!SendCommand("RESULT:SIG:REM " + string.Join(",", positions), "ConfigureMassStorageSending").IsAcceptedCommand)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // With includingRAWD, failing to open the RAWD channel fails the whole
                        // call before anything is removed.
                        return false;
                    }
                }
                else
                {
                    if (!SendCommand("RAWD:CSIGMON:REM " + string.Join(",", positions), "DeactivateSignal").IsAcceptedCommand)
                    {
                        return false;
                    }
                }
            }
            else
            {
                ICL_History.Instance.AddMessage(this.LcModule.ModuleUniqueIdentifier, "Open channel RD");
                if (!this.DevDrv.OpenChannel(this.LcModule, "RD"))
                {
                    ICL_History.Instance.AddMessage(this.LcModule.ModuleUniqueIdentifier, "Open channel RD failed");
                    return false;
                }

                //Query Active Signals
                int allPositions = this.SendCommand<int>("RAWS?", 0);
                // A failed query gives Int32.MaxValue, which is no mask to change.
                if (allPositions == Int32.MaxValue)
                {
                    return false;
                }

                foreach (var pos in positions)
                {
                    int value = 1 << pos;
                    if ((allPositions & value) != 0)
                    {
                        allPositions -= value;
                    }
                }

                this.SendCommand("RAWS " + allPositions.ToString());
            }
            return true;
        }

        /// <summary>
        /// Logs the attempt and any failure to history so channel problems appear alongside the
        /// command log.
        /// </summary>
        internal bool OpenRDSIGMON()
        {
            ICL_History.Instance.AddMessage(this.LcModule.ModuleUniqueIdentifier, "Open channel RDSIGMON");
            if (!this.DevDrv.OpenChannel(this.LcModule, "RDSIGMON"))
            {
                ICL_History.Instance.AddMessage(this.LcModule.ModuleUniqueIdentifier, "Open channel RDSIGMON failed");
                return false;
            }

            return true;
        }

        internal bool OpenRAWD()
        {
            ICL_History.Instance.AddMessage(this.LcModule.ModuleUniqueIdentifier, "Open channel RAWD");
            if (!this.DevDrv.OpenChannel(this.LcModule, "RAWD"))
            {
                ICL_History.Instance.AddMessage(this.LcModule.ModuleUniqueIdentifier, "Open channel RAWD failed");
                return false;
            }

            return true;
        }

        internal enum SignalMergeAction
        {
            ADD,
            REMOVE
        }

        /// <summary>
        /// Returns the merged, sorted, distinct ID list. Example: reply "3, 1,x" with ADD [2, 3]
        /// parses [3, 1] (x is skipped) and gives "1,2,3". A rejected reply gives an empty string.
        /// ALL with ADD also gives an empty string, since everything is already active. ALL with
        /// REMOVE expands to every ID from Signals.
        /// </summary>
        internal string GetMergedSignalIDs(LCReplyData activeSignalsReply, List<int> newSignalIds, SignalMergeAction action)
        {
            var allSignalIdsString = string.Empty;
            if (activeSignalsReply.IsAcceptedCommand)
            {
                List<int> activatedSignalIds = null;

                if (activeSignalsReply.Reply.Equals("ALL"))
                {
                    //Check if we can skip activating signals since 'ALL' is active
                    if (action == SignalMergeAction.ADD)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        activatedSignalIds = this.Signals.Select(s => s.Id).ToList();
                    }
                }
                else
                {
                    activatedSignalIds = activeSignalsReply.Reply.Split(',').Select(s => s.Trim()).Where(s =>
                    {
                        int i;
                        return int.TryParse(s, out i);
                    }).Select(s => int.Parse(s)).ToList();
                }

                switch (action)
                {
                    case SignalMergeAction.ADD:
                        activatedSignalIds.AddRange(newSignalIds);
                        break;
                    case SignalMergeAction.REMOVE:
                        activatedSignalIds.RemoveAll(sid => newSignalIds.Contains(sid));
                        break;
                }


                if (activatedSignalIds != null)
                {
                    allSignalIdsString = string.Join(",", activatedSignalIds.OrderBy(s => s).Distinct().ToArray());
                }
            }
            return allSignalIdsString;
        }

        public virtual void LoadDefaultMethod()
        {
            var lc = this.SendCommand("PARA:DFLT");
           
            // Only reply codes 311 to 313 raise an exception; other codes, including rejections,
            // are ignored.
            switch (lc.CodeNumber)
            {
                case 0: break;
                case 311:
                case 312:
                case 313:
                    throw new InvalidOperationException(lc.CodeDescriptionLocalized + "(RE " + lc.Code + ")");
            }
        }

        public void EnsureReady(long toleratedNotReadyBitMaskLower = 0, long toleratedNotReadyBitMaskUpper = 0)
        {
            var toleratedNotReadyBitPositionsSet = new HashSet<int>();
            // Maps two 64-bit masks to bit positions 0 to 127: lower 5 and upper 1 give positions
            // {0, 2, 64}. Bit 63 works too, although 1L << 63 is negative.
            for(int i = 0; i < 64; i++)
            {
                var bit = 1L << i;
                if((toleratedNotReadyBitMaskLower & bit) != 0)
                {
                    toleratedNotReadyBitPositionsSet.Add(i);
                }
                if ((toleratedNotReadyBitMaskUpper & bit) != 0)
                {
                    toleratedNotReadyBitPositionsSet.Add(i + 64);
                }
            }

            this.EnsureReady(toleratedNotReadyBitPositionsSet.ToArray());
        }

        public void EnsureReady(params int[] toleratedNotReadyBitPositions)
        {
            // Only positions of 128 and above are rejected; negative positions match no bit and
            // are ignored.
            if(toleratedNotReadyBitPositions.Any(b => b >= 128))
            {
                throw new ArgumentOutOfRangeException(nameof(toleratedNotReadyBitPositions), "Bit positions must be in the range 0-127.");
            }

            var notReadyList = this.DevDrv.GetModuleNotReadyList(LcModule, CultureInfo.InvariantCulture);
            // Every not-ready bit not tolerated is collected with its invariant-culture text, so
            // the exception lists all offending bits at once.
            var intolerableNotReadyBits = notReadyList.Where(kv => !toleratedNotReadyBitPositions.Contains(kv.Key))
                                                     .Select(kv => (kv.Key, kv.Value))
                                                     .ToArray();

            if(intolerableNotReadyBits.Any())
            {
                throw new Exceptions.ModuleNotReadyException(intolerableNotReadyBits);
            }
        }

        #region Public Events

        public delegate void UploadFileProgressHandler(object sender, UploadProgressInfo progressInfo);

        /// <summary>
        /// Raised from RetrieveFileFromUpCu on driver threads whenever progress is above zero.
        /// </summary>
        public event UploadFileProgressHandler UploadFileProgress;

        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Lets other classes in the assembly raise change notifications for this device.
        /// </summary>
        internal void RaisePropertyChangedEvent(string propertyName) => NotifyPropertyChanged(propertyName);

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        public virtual void Dispose()
        {
            // Signals _Disposed so ModuleDataReceived, Events and StateMachinesBehaviorSubject
            // complete, then disposes it; a second call finds it disposed and does nothing.
            if(!_Disposed.IsDisposed)
            {
                this._Disposed.OnNext(Unit.Default);
                this._Disposed.Dispose();
            }
        }
    }
}
