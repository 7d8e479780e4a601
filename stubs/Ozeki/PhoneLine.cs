// Stand-in for the Ozeki VoIP SDK's softphone and phone lines (Ozeki.VoIP; the SDK is not served):
// creating the phone, lines, registration states and events, codecs, and the dialog/presence
// subscriptions of the BLF lamps. There is no network and no SIP server: a registered line is
// entered in an in-process exchange, which routes calls between softphones of the same process
// (see PhoneCall.cs) and notifies subscriptions as a server would. Events are raised in order on
// the phone's own event thread, as the SDK raises them off the caller's thread.
using Ozeki.Common;
using Ozeki.Media;
using Ozeki.Network;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ozeki.VoIP
{
    public enum RegState { NotRegistered, RegistrationRequested, RegistrationSucceeded, UnregRequested, Error }

    public enum RegistrationError { NoError, RequestTimedOut }

    public enum KeepAliveMode { BothMessageTypes }

    public enum SRTPMode { None }

    public enum TransportType { Udp, Tcpip }

    public enum SIPEventType { Dialog, Presence }

    public static class RegStateEx
    {
        public static bool IsRegistered(this RegState state) => state == RegState.RegistrationSucceeded;
    }

    public class RegistrationInfo
    {
        public bool IsRegistered { get; }

        internal RegistrationInfo(bool isRegistered)
        {
            IsRegistered = isRegistered;
        }
    }

    public class RegistrationStateChangedArgs : EventArgs
    {
        public RegState State { get; }
        public RegistrationError Error { get; }

        public RegistrationStateChangedArgs(RegState state, RegistrationError error)
        {
            State = state;
            Error = error;
        }
    }

    public class VoIPEventArgs<T> : EventArgs
    {
        public T Item { get; }

        public VoIPEventArgs(T item)
        {
            Item = item;
        }
    }

    public class SIPAccount
    {
        public string RegisterName { get; }
        internal string DisplayName { get; }
        internal string UserName { get; }
        internal string DomainServerHost { get; }

        /// <summary>
        /// This stub drops registrationRequired, registerPassword and domainServerPort, which the
        /// SDK account keeps; so no password is ever checked and any port is accepted.
        /// </summary>
        public SIPAccount(bool registrationRequired, string displayName, string userName, string registerName, string registerPassword, string domainServerHost, int domainServerPort)
        {
            DisplayName = displayName;
            UserName = userName;
            RegisterName = registerName;
            DomainServerHost = domainServerHost;
        }
    }

    public class PhoneLineConfiguration
    {
        internal SIPAccount SIPAccount { get; }
        /// <summary>
        /// This stub keeps these settings but never reads them, so keep-alive, SRTP, transport and
        /// NAT choices change nothing here, unlike in the SDK.
        /// </summary>
        public int KeepAliveInterval { get; set; }
        public KeepAliveMode KeepAliveMode { get; set; }
        public SRTPMode SRTPMode { get; set; }
        public TransportType TransportType { get; set; }
        public NatConfiguration NatConfig { get; set; }

        public PhoneLineConfiguration(SIPAccount account)
        {
            SIPAccount = account;
        }
    }

    public interface ISIPClient
    {
        SIPAccount SIPAccount { get; }
        PropertyCollection CustomProperties { get; }
    }

    public interface IPhoneLine : ISIPClient, IDisposable
    {
        RegState RegState { get; }
        RegistrationInfo RegistrationInfo { get; }
        bool DoNotDisturb { get; set; }
        ISubscriptionManager Subscription { get; }
        event EventHandler<RegistrationStateChangedArgs> RegistrationStateChanged;
    }

    public interface ISoftPhone
    {
        IEnumerable<CodecInfo> Codecs { get; }
        event EventHandler<VoIPEventArgs<IPhoneCall>> IncomingCall;
        IPhoneLine CreatePhoneLine(PhoneLineConfiguration config);
        void RegisterPhoneLine(IPhoneLine line);
        void UnregisterPhoneLine(IPhoneLine line);
        IPhoneCall CreateCallObject(IPhoneLine line, string dialedNumber);
        void EnableCodec(int payloadType);
        void DisableCodec(int payloadType);
        void SetSIPMessageManipulator(ISIPMessageManipulator manipulator);
        void SetSDPMessageManipulator(ISDPMessageManipulator manipulator);
        void Close();
    }

    public static class SoftPhoneFactory
    {
        /// <summary>
        /// This stub ignores the port range, which the SDK uses to choose the local media ports.
        /// </summary>
        public static ISoftPhone CreateSoftPhone(int minPortRange, int maxPortRange) => new SoftPhone();
    }

    /// <summary>The lines registered in this process, found by user name and domain.</summary>
    internal static class Exchange
    {
        internal static readonly object Sync = new object();
        private static readonly List<PhoneLine> Registered = new List<PhoneLine>();

        internal static void Register(PhoneLine line)
        {
            lock (Sync) if (!Registered.Contains(line)) Registered.Add(line);
        }

        internal static void Unregister(PhoneLine line)
        {
            lock (Sync) Registered.Remove(line);
        }

        internal static PhoneLine Find(string userName, string domain)
        {
            lock (Sync)
            {
                return Registered.FirstOrDefault(l => l.SIPAccount.UserName == userName
                    && string.Equals(l.SIPAccount.DomainServerHost, domain, StringComparison.OrdinalIgnoreCase));
            }
        }

        private static readonly List<SIPSubscription> Subscriptions = new List<SIPSubscription>();

        internal static void Subscribe(SIPSubscription subscription)
        {
            lock (Sync) if (!Subscriptions.Contains(subscription)) Subscriptions.Add(subscription);
            if (subscription.EventType == SIPEventType.Presence)
            {
                var target = Find(subscription.Target, subscription.Line.SIPAccount.DomainServerHost);
                subscription.Notify(PresenceBody(subscription.Target, subscription.Line.SIPAccount.DomainServerHost, target != null), null);
            }
            else
            {
                subscription.Notify(null, new DialogEventInfo(Entity(subscription.Target, subscription.Line.SIPAccount.DomainServerHost), new List<DialogInfo>()));
            }
        }

        internal static void Unsubscribe(SIPSubscription subscription)
        {
            lock (Sync) Subscriptions.Remove(subscription);
        }

        /// <summary>Tells the lines watching <paramref name="line"/>'s user that one of its dialogs is now in <paramref name="state"/>.</summary>
        internal static void DialogChanged(PhoneLine line, string state)
        {
            foreach (var subscription in Watching(line, SIPEventType.Dialog))
            {
                subscription.Notify(null, new DialogEventInfo(Entity(line.SIPAccount.UserName, line.SIPAccount.DomainServerHost), new List<DialogInfo> { new DialogInfo(state) }));
            }
        }

        /// <summary>Tells the lines watching <paramref name="line"/>'s user whether it is online.</summary>
        internal static void PresenceChanged(PhoneLine line, bool online)
        {
            foreach (var subscription in Watching(line, SIPEventType.Presence))
            {
                subscription.Notify(PresenceBody(line.SIPAccount.UserName, line.SIPAccount.DomainServerHost, online), null);
            }
        }

        private static List<SIPSubscription> Watching(PhoneLine line, SIPEventType eventType)
        {
            lock (Sync)
            {
                return Subscriptions.Where(s => s.EventType == eventType && s.Target == line.SIPAccount.UserName
                    && string.Equals(s.Line.SIPAccount.DomainServerHost, line.SIPAccount.DomainServerHost, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        private static string Entity(string user, string domain) => "sip:" + user + "@" + domain;

        /// <summary>A PIDF document (RFC 3863) with the user as its tuple and a note saying whether it is online.</summary>
        private static string PresenceBody(string user, string domain, bool online) =>
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?><presence xmlns=\"urn:ietf:params:xml:ns:pidf\" entity=\"" + Entity(user, domain) + "\">"
            + "<tuple id=\"" + user + "\"><status><basic>" + (online ? "open" : "closed") + "</basic></status>"
            + "<note>" + (online ? "Ready" : "Not online") + "</note></tuple></presence>";
    }

    internal sealed class SoftPhone : ISoftPhone
    {
        private readonly BlockingCollection<Action> _events = new BlockingCollection<Action>();
        private readonly List<CodecInfo> _codecs = new List<CodecInfo>
        {
            new CodecInfo(0, "PCMU"), new CodecInfo(3, "GSM"), new CodecInfo(8, "PCMA"), new CodecInfo(9, "G722"),
            new CodecInfo(18, "G729"), new CodecInfo(97, "iLBC"), new CodecInfo(120, "opus")
        };
        private readonly List<PhoneLine> _lines = new List<PhoneLine>();
        private readonly Thread _eventThread;

        public IEnumerable<CodecInfo> Codecs => _codecs.ToList();

        internal ISIPMessageManipulator SIPMessageManipulator { get; private set; }
        internal ISDPMessageManipulator SDPMessageManipulator { get; private set; }

        public event EventHandler<VoIPEventArgs<IPhoneCall>> IncomingCall;

        public SoftPhone()
        {
            _eventThread = new Thread(() =>
            {
                foreach (var raise in _events.GetConsumingEnumerable())
                {
                    try { raise(); } catch { }
                }
            }) { IsBackground = true, Name = "Ozeki stand-in events" };
            _eventThread.Start();
        }

        /// <summary>Queues an event; events are raised one by one in the order queued.</summary>
        internal void Post(Action raise)
        {
            if (!_events.IsAddingCompleted)
            {
                try { _events.Add(raise); } catch (InvalidOperationException) { }
            }
        }

        internal void OfferCall(PhoneCall call)
        {
            Post(() => IncomingCall?.Invoke(this, new VoIPEventArgs<IPhoneCall>(call)));
        }

        public IPhoneLine CreatePhoneLine(PhoneLineConfiguration config)
        {
            var line = new PhoneLine(this, config);
            lock (_lines) _lines.Add(line);
            return line;
        }

        /// <summary>
        /// This stub sends no REGISTER and waits for no server reply. Any line whose domain is not
        /// empty succeeds at once, and the line is then entered in the exchange.
        /// </summary>
        public void RegisterPhoneLine(IPhoneLine line)
        {
            var phoneLine = (PhoneLine)line;
            phoneLine.SetRegState(RegState.RegistrationRequested, RegistrationError.NoError);
            if (string.IsNullOrEmpty(phoneLine.SIPAccount.DomainServerHost))
            {
                // No server to send the request to: it times out.
                phoneLine.SetRegState(RegState.NotRegistered, RegistrationError.RequestTimedOut);
                return;
            }
            Exchange.Register(phoneLine);
            phoneLine.SetRegState(RegState.RegistrationSucceeded, RegistrationError.NoError);
            Exchange.PresenceChanged(phoneLine, true);
        }

        public void UnregisterPhoneLine(IPhoneLine line)
        {
            var phoneLine = (PhoneLine)line;
            phoneLine.SetRegState(RegState.UnregRequested, RegistrationError.NoError);
            Exchange.Unregister(phoneLine);
            phoneLine.SetRegState(RegState.NotRegistered, RegistrationError.NoError);
            Exchange.PresenceChanged(phoneLine, false);
        }

        public IPhoneCall CreateCallObject(IPhoneLine line, string dialedNumber) => new PhoneCall((PhoneLine)line, dialedNumber);

        public void EnableCodec(int payloadType) => _codecs.Where(c => c.PayloadType == payloadType).ToList().ForEach(c => c.Enabled = true);

        public void DisableCodec(int payloadType) => _codecs.Where(c => c.PayloadType == payloadType).ToList().ForEach(c => c.Enabled = false);

        /// <summary>
        /// This stub stores both manipulators but never calls them, because it builds no SIP or SDP
        /// message; the SDK runs its messages through them.
        /// </summary>
        public void SetSIPMessageManipulator(ISIPMessageManipulator manipulator) => SIPMessageManipulator = manipulator;

        public void SetSDPMessageManipulator(ISDPMessageManipulator manipulator) => SDPMessageManipulator = manipulator;

        /// <summary>Takes the lines off the exchange and raises the events still queued.</summary>
        public void Close()
        {
            lock (_lines) _lines.ForEach(Exchange.Unregister);
            _events.CompleteAdding();
            if (Thread.CurrentThread != _eventThread)
            {
                _eventThread.Join(TimeSpan.FromSeconds(10));
            }
        }
    }

    internal sealed class PhoneLine : IPhoneLine
    {
        internal SoftPhone Phone { get; }
        public SIPAccount SIPAccount { get; }
        public PropertyCollection CustomProperties { get; } = new PropertyCollection();
        public RegState RegState { get; private set; }
        public RegistrationInfo RegistrationInfo => new RegistrationInfo(RegState == RegState.RegistrationSucceeded);
        public bool DoNotDisturb { get; set; }
        public ISubscriptionManager Subscription { get; }

        public event EventHandler<RegistrationStateChangedArgs> RegistrationStateChanged;

        internal PhoneLine(SoftPhone phone, PhoneLineConfiguration config)
        {
            Phone = phone;
            SIPAccount = config.SIPAccount;
            Subscription = new SubscriptionManager(this);
        }

        internal void SetRegState(RegState state, RegistrationError error)
        {
            RegState = state;
            Phone.Post(() => RegistrationStateChanged?.Invoke(this, new RegistrationStateChangedArgs(state, error)));
        }

        public void Dispose()
        {
            Exchange.Unregister(this);
            RegState = RegState.NotRegistered;
        }
    }

    public class DialogStateInfo
    {
        public string State { get; }

        internal DialogStateInfo(string state)
        {
            State = state;
        }
    }

    public class DialogInfo
    {
        public DialogStateInfo State { get; }

        internal DialogInfo(string state)
        {
            State = new DialogStateInfo(state);
        }
    }

    public class DialogEventInfo
    {
        public string Entity { get; }
        public List<DialogInfo> Dialog { get; }

        internal DialogEventInfo(string entity, List<DialogInfo> dialog)
        {
            Entity = entity;
            Dialog = dialog;
        }
    }

    public class SIPEventNotificationArgs : EventArgs
    {
        public object Body { get; }
        public DialogEventInfo DialogEventInfo { get; }

        internal SIPEventNotificationArgs(object body, DialogEventInfo dialogEventInfo)
        {
            Body = body;
            DialogEventInfo = dialogEventInfo;
        }
    }

    public interface ISIPSubscription
    {
        object Owner { get; }
        void SetExpires(int seconds);
        event EventHandler<SIPEventNotificationArgs> NotificationReceived;
    }

    public interface ISubscriptionManager
    {
        ISIPSubscription Create(SIPEventType eventType, string target);
        void Subscribe(ISIPSubscription subscription);
        void Unsubscribe(ISIPSubscription subscription);
    }

    /// <summary>
    /// Subscribes a line to the dialog or presence events of another user on the exchange, which
    /// notifies it as the server would: at once with the current state, then on every change.
    /// </summary>
    internal sealed class SubscriptionManager : ISubscriptionManager
    {
        private readonly PhoneLine _line;

        internal SubscriptionManager(PhoneLine line)
        {
            _line = line;
        }

        public ISIPSubscription Create(SIPEventType eventType, string target) => new SIPSubscription(_line, eventType, target);

        public void Subscribe(ISIPSubscription subscription) => Exchange.Subscribe((SIPSubscription)subscription);

        public void Unsubscribe(ISIPSubscription subscription) => Exchange.Unsubscribe((SIPSubscription)subscription);
    }

    internal sealed class SIPSubscription : ISIPSubscription
    {
        internal PhoneLine Line { get; }
        public object Owner => Line;
        internal SIPEventType EventType { get; }
        internal string Target { get; }
        internal int Expires { get; private set; }

        public event EventHandler<SIPEventNotificationArgs> NotificationReceived;

        internal SIPSubscription(PhoneLine line, SIPEventType eventType, string target)
        {
            Line = line;
            EventType = eventType;
            Target = target;
        }

        /// <summary>
        /// This stub only stores the value. No refresh is sent, and the subscription never expires,
        /// unlike a SIP subscription in the SDK.
        /// </summary>
        public void SetExpires(int seconds) => Expires = seconds;

        internal void Notify(object body, DialogEventInfo dialog)
        {
            Line.Phone.Post(() => NotificationReceived?.Invoke(this, new SIPEventNotificationArgs(body, dialog)));
        }
    }
}
