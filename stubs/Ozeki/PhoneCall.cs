// Stand-in for the Ozeki VoIP SDK's calls (Ozeki.VoIP; the SDK is not served): call objects and
// their states, DTMF, the audio sender/receiver that attach the media graph to a call, and the
// conference room. A call reaches the line registered in this process under the dialled user name
// (see Exchange in PhoneLine.cs); the two legs move each other's state as a SIP dialog would.
// Nothing is sent on a network and no media flows.
using Ozeki.Common;
using Ozeki.Media;
using System;
using System.Collections.Generic;

namespace Ozeki.VoIP
{
    public enum CallState
    {
        Created, Setup, Ringing, RingingWithEarlyMedia, Answered, InCall, LocalHeld, RemoteHeld, InactiveHeld,
        Transferring, Completed, Rejected, Cancelled, Busy, Error
    }

    public static class CallStateEx
    {
        public static bool IsCallEnded(this CallState state) =>
            state == CallState.Completed || state == CallState.Rejected || state == CallState.Cancelled
            || state == CallState.Busy || state == CallState.Error;

        public static bool IsRemoteMediaCommunication(this CallState state) =>
            state == CallState.RingingWithEarlyMedia || state == CallState.Answered || state == CallState.InCall
            || state == CallState.LocalHeld || state == CallState.RemoteHeld;
    }

    public enum DtmfNamedEvents { Dtmf0, Dtmf1, Dtmf2, Dtmf3, Dtmf4, Dtmf5, Dtmf6, Dtmf7, Dtmf8, Dtmf9, DtmfStar, DtmfHashMark }

    public enum DtmfSignalingMode { Outband }

    public class CallStateChangedArgs : EventArgs
    {
        public CallState State { get; }

        public CallStateChangedArgs(CallState state)
        {
            State = state;
        }
    }

    public class DialInfo
    {
        public string CallerID { get; }
        public string CallerDisplay { get; }
        public string Dialed { get; }
        public string DialedString { get; }

        internal DialInfo(string callerId, string callerDisplay, string dialed)
        {
            CallerID = callerId;
            CallerDisplay = callerDisplay;
            Dialed = dialed;
            DialedString = dialed;
        }
    }

    public interface ICallMediaManager
    {
        bool SetChannelConfig(CodecMediaType mediaType, MediaChannelConfig config);
        event EventHandler<MediaData> MediaDataReceived;
    }

    public interface IOzBaseCall
    {
        CallState CallState { get; }
        string CallID { get; }
        bool IsIncoming { get; }
        string ReasonOfState { get; }
    }

    public interface IOzPhoneCall : IOzBaseCall
    {
        ICallMediaManager Media { get; }
        void BlindTransfer(string target);
    }

    public interface IPhoneCall : IOzPhoneCall
    {
        DialInfo DialInfo { get; }
        PropertyCollection CustomProperties { get; }
        event EventHandler<CallStateChangedArgs> CallStateChanged;
        void Start();
        void Answer();
        void HangUp();
        void Reject();
        void Reject(string reason);
        void Forward(string target);
        void Hold();
        void Unhold();
        void AttendedTransfer(IPhoneCall other);
        void StartDTMFSignal(DtmfNamedEvents signal, DtmfSignalingMode mode);
        void StopDTMFSignal(DtmfNamedEvents signal);
    }

    internal sealed class CallMediaManager : ICallMediaManager
    {
        internal MediaChannelConfig Config { get; private set; }

#pragma warning disable CS0067 // raised when RTP arrives, and no media flows through the stand-in
        public event EventHandler<MediaData> MediaDataReceived;
#pragma warning restore CS0067

        /// <summary>
        /// This stub only stores the config and returns true for every input, while the SDK applies
        /// it to the call's media channel.
        /// </summary>
        public bool SetChannelConfig(CodecMediaType mediaType, MediaChannelConfig config)
        {
            Config = config;
            return true;
        }
    }

    /// <summary>One leg of a call; <see cref="Peer"/> is the other leg while they are joined.</summary>
    internal sealed class PhoneCall : IPhoneCall
    {
        private readonly PhoneLine _line;
        private PhoneCall Peer { get; set; }

        public CallState CallState { get; private set; }
        public string CallID { get; }
        public bool IsIncoming { get; }
        public string ReasonOfState { get; private set; } = string.Empty;
        public DialInfo DialInfo { get; }
        public PropertyCollection CustomProperties { get; } = new PropertyCollection();
        public ICallMediaManager Media { get; } = new CallMediaManager();

        public event EventHandler<CallStateChangedArgs> CallStateChanged;

        /// <summary>An outgoing call from <paramref name="line"/>.</summary>
        internal PhoneCall(PhoneLine line, string dialedNumber)
        {
            _line = line;
            CallID = Guid.NewGuid().ToString("N") + "@" + line.SIPAccount.DomainServerHost;
            DialInfo = new DialInfo(line.SIPAccount.UserName, line.SIPAccount.DisplayName, dialedNumber);
        }

        /// <summary>The incoming leg of <paramref name="caller"/> on <paramref name="line"/>.</summary>
        private PhoneCall(PhoneLine line, PhoneCall caller, DialInfo dialInfo)
        {
            _line = line;
            IsIncoming = true;
            CallID = caller.CallID;
            DialInfo = dialInfo;
            Peer = caller;
        }

        private void SetState(CallState state, string reason = null)
        {
            CallState = state;
            if (reason != null) ReasonOfState = reason;
            _line.Phone.Post(() => CallStateChanged?.Invoke(this, new CallStateChangedArgs(state)));
            Exchange.DialogChanged(_line, state.IsCallEnded() ? "terminated"
                : state == CallState.Setup || state == CallState.Ringing || state == CallState.RingingWithEarlyMedia ? "early" : "confirmed");
        }

        /// <summary>Offers this leg's party to the line registered as <paramref name="number"/>.</summary>
        private void Ring(string number)
        {
            var callee = Exchange.Find(number, _line.SIPAccount.DomainServerHost);
            if (callee == null)
            {
                SetState(CallState.Error, "Not Found");
                return;
            }
            var party = IsIncoming ? new DialInfo(_line.SIPAccount.UserName, _line.SIPAccount.DisplayName, number)
                                   : new DialInfo(DialInfo.CallerID, DialInfo.CallerDisplay, number);
            var incoming = new PhoneCall(callee, this, party);
            Peer = incoming;
            callee.Phone.OfferCall(incoming);
            incoming.SetState(CallState.Ringing);
            SetState(CallState.Ringing);
        }

        private void End(CallState own, CallState peer, string reason)
        {
            var other = Peer;
            Peer = null;
            SetState(own, reason);
            if (other != null)
            {
                other.Peer = null;
                other.SetState(peer, reason);
            }
        }

        private bool IsEstablished => CallState == CallState.InCall || CallState == CallState.LocalHeld
            || CallState == CallState.RemoteHeld || CallState == CallState.InactiveHeld;

        public void Start()
        {
            lock (Exchange.Sync)
            {
                if (IsIncoming || CallState != CallState.Created) return;
                SetState(CallState.Setup);
                Ring(DialInfo.Dialed);
            }
        }

        public void Answer()
        {
            lock (Exchange.Sync)
            {
                if (!IsIncoming || CallState != CallState.Ringing || Peer == null) return;
                SetState(CallState.Answered, "OK");
                SetState(CallState.InCall);
                Peer.SetState(CallState.Answered, "OK");
                Peer.SetState(CallState.InCall);
            }
        }

        public void Reject() => Reject("Decline");

        public void Reject(string reason)
        {
            lock (Exchange.Sync)
            {
                if (!IsIncoming || CallState != CallState.Ringing) return;
                End(CallState.Rejected, CallState.Busy, reason);
            }
        }

        public void HangUp()
        {
            lock (Exchange.Sync)
            {
                if (CallState.IsCallEnded()) return;
                if (IsIncoming && CallState == CallState.Ringing) End(CallState.Rejected, CallState.Busy, "Decline");
                else if (IsEstablished || CallState == CallState.Answered) End(CallState.Completed, CallState.Completed, "Bye");
                else End(CallState.Cancelled, CallState.Cancelled, "Cancelled");
            }
        }

        /// <summary>Sends the ringing caller on to <paramref name="target"/>; this leg ends.</summary>
        public void Forward(string target)
        {
            lock (Exchange.Sync)
            {
                if (!IsIncoming || CallState != CallState.Ringing) return;
                var caller = Peer;
                Peer = null;
                SetState(CallState.Completed, "Moved Temporarily");
                if (caller != null)
                {
                    caller.Peer = null;
                    caller.Ring(target);
                }
            }
        }

        public void Hold()
        {
            lock (Exchange.Sync)
            {
                if (Peer == null) return;
                if (CallState == CallState.InCall)
                {
                    SetState(CallState.LocalHeld);
                    Peer.SetState(CallState.RemoteHeld);
                }
                else if (CallState == CallState.RemoteHeld)
                {
                    SetState(CallState.InactiveHeld);
                    Peer.SetState(CallState.InactiveHeld);
                }
            }
        }

        public void Unhold()
        {
            lock (Exchange.Sync)
            {
                if (Peer == null) return;
                if (CallState == CallState.LocalHeld)
                {
                    SetState(CallState.InCall);
                    Peer.SetState(CallState.InCall);
                }
                else if (CallState == CallState.InactiveHeld)
                {
                    SetState(CallState.RemoteHeld);
                    Peer.SetState(CallState.LocalHeld);
                }
            }
        }

        /// <summary>The remote party is sent on to <paramref name="target"/>; this leg ends.</summary>
        public void BlindTransfer(string target)
        {
            lock (Exchange.Sync)
            {
                if (Peer == null || !IsEstablished) return;
                var remote = Peer;
                Peer = null;
                remote.Peer = null;
                SetState(CallState.Transferring);
                SetState(CallState.Completed, "Transferred");
                remote.Ring(target);
            }
        }

        /// <summary>The remote parties of this call and of <paramref name="other"/> are joined; both legs end.</summary>
        public void AttendedTransfer(IPhoneCall other)
        {
            lock (Exchange.Sync)
            {
                var second = other as PhoneCall;
                if (second == null || Peer == null || second.Peer == null) return;
                var a = Peer;
                var c = second.Peer;
                Peer = null;
                second.Peer = null;
                a.Peer = c;
                c.Peer = a;
                SetState(CallState.Transferring);
                SetState(CallState.Completed, "Transferred");
                second.SetState(CallState.Transferring);
                second.SetState(CallState.Completed, "Transferred");
                a.SetState(CallState.InCall);
                c.SetState(CallState.InCall);
            }
        }

        /// <summary>Out-of-band DTMF goes to the server, which is not here.</summary>
        public void StartDTMFSignal(DtmfNamedEvents signal, DtmfSignalingMode mode) { }

        /// <summary>
        /// Empty in this stub, like StartDTMFSignal, so no DTMF event leaves the call.
        /// </summary>
        public void StopDTMFSignal(DtmfNamedEvents signal) { }
    }

    /// <summary>Sends what reaches it into the call it is attached to.</summary>
    public class PhoneCallAudioSender : MediaNode
    {
        internal IPhoneCall AttachedCall { get; private set; }

        /// <summary>
        /// This stub only keeps the call reference, whereas the SDK sender transmits the audio that
        /// reaches it over the call's media stream.
        /// </summary>
        public void AttachToCall(IPhoneCall call) => AttachedCall = call;

        public void Detach() => AttachedCall = null;
    }

    /// <summary>Hands on what the call it is attached to receives.</summary>
    public class PhoneCallAudioReceiver : MediaNode
    {
        public string ID { get; } = Guid.NewGuid().ToString();
        internal IPhoneCall AttachedCall { get; private set; }

        /// <summary>
        /// This stub only keeps the call reference, whereas the SDK receiver passes on the audio
        /// the call receives; nothing is ever passed on here.
        /// </summary>
        public void AttachToCall(IPhoneCall call) => AttachedCall = call;

        public void Detach() => AttachedCall = null;
    }

    /// <summary>Plays DTMF tones locally.</summary>
    public class DtmfEventWavePlayer : MediaNode
    {
        internal DtmfNamedEvents? Playing { get; private set; }

        /// <summary>
        /// This stub only records the signal and produces no tone, unlike the SDK player, which
        /// generates the DTMF audio.
        /// </summary>
        public void Start(DtmfNamedEvents signal) => Playing = signal;

        public void Stop() => Playing = null;
    }

    /// <summary>Mixes the calls added to it with one speaker and one microphone.</summary>
    public class ConferenceRoom
    {
        private readonly HashSet<IPhoneCall> _participants = new HashSet<IPhoneCall>();
        private readonly HashSet<MediaNode> _receivers = new HashSet<MediaNode>();
        private readonly HashSet<MediaNode> _senders = new HashSet<MediaNode>();

        public int ParticipantCount
        {
            get { lock (_participants) return _participants.Count; }
        }

        /// <summary>
        /// In this stub only the participant set changes; the SDK also mixes the call's audio with
        /// the room, and nothing is mixed here.
        /// </summary>
        public void AddToConference(IPhoneCall call)
        {
            lock (_participants) _participants.Add(call);
        }

        public void RemoveFromConference(IPhoneCall call)
        {
            lock (_participants) _participants.Remove(call);
        }

        public void ConnectReceiver(MediaNode node) { if (node != null) _receivers.Add(node); }

        public void ConnectSender(MediaNode node) { if (node != null) _senders.Add(node); }

        public void DisconnectReceiver(MediaNode node) { if (node != null) _receivers.Remove(node); }

        public void DisconnectSender(MediaNode node) { if (node != null) _senders.Remove(node); }
    }
}
