// Stand-in for the Ozeki VoIP SDK's Ozeki.Media namespace (the SDK is not served): sound devices,
// the media graph (nodes joined by a MediaConnector), players, the WAV recorder, codec and channel
// settings, and the RTP packets a call hands over. No sound is captured or played: the devices are
// the ones this stand-in holds, and the nodes keep only their state and their links.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ozeki.Media
{
    public enum AudioApi { Default, Waveform, WASAPI }

    public enum CaptureState { Stopped, Started }

    public enum PlaybackState { Stopped, Playing }

    public enum NoiseReductionLevel { Off, Low, Medium, High }

    public enum CodecMediaType { Audio }

    /// <summary>A node of the media graph.</summary>
    public abstract class MediaNode : IDisposable
    {
        public virtual void Dispose() { }
    }

    /// <summary>A node that streams while started.</summary>
    public abstract class StreamNode : MediaNode
    {
        public bool IsStreaming { get; private set; }

        public virtual void Start() => IsStreaming = true;

        public virtual void Stop() => IsStreaming = false;

        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }
    }

    /// <summary>Links between nodes; audio would flow along them.</summary>
    public class MediaConnector : IDisposable
    {
        private readonly HashSet<Tuple<MediaNode, MediaNode>> _links = new HashSet<Tuple<MediaNode, MediaNode>>();

        public bool Connect(MediaNode source, MediaNode destination)
        {
            if (source == null || destination == null) return false;
            lock (_links) return _links.Add(Tuple.Create(source, destination));
        }

        public bool Disconnect(MediaNode source, MediaNode destination)
        {
            lock (_links) return _links.Remove(Tuple.Create(source, destination));
        }

        public bool IsConnected(MediaNode source, MediaNode destination)
        {
            lock (_links) return _links.Contains(Tuple.Create(source, destination));
        }

        public void Dispose()
        {
            lock (_links) _links.Clear();
        }
    }

    public class AudioFormat { }

    public class AudioDeviceInfo
    {
        public string ProductName { get; }

        internal AudioDeviceInfo(string productName)
        {
            ProductName = productName;
        }

        public override bool Equals(object obj) => obj is AudioDeviceInfo other && other.ProductName == ProductName;

        public override int GetHashCode() => ProductName.GetHashCode();

        public override string ToString() => ProductName;
    }

    /// <summary>The sound devices this stand-in holds: one microphone and one speaker.</summary>
    internal static class Devices
    {
        internal static readonly List<AudioDeviceInfo> Microphones = new List<AudioDeviceInfo> { new AudioDeviceInfo("Microphone (stand-in)") };
        internal static readonly List<AudioDeviceInfo> Speakers = new List<AudioDeviceInfo> { new AudioDeviceInfo("Speakers (stand-in)") };
    }

    public class Microphone : MediaNode
    {
        public AudioDeviceInfo DeviceInfo { get; }
        public AudioFormat MediaFormat { get; } = new AudioFormat();
        public CaptureState State { get; private set; }
        public bool Muted { get; set; }

        private Microphone(AudioDeviceInfo info)
        {
            DeviceInfo = info;
        }

        public static Microphone GetDefaultDevice() => Devices.Microphones.Count > 0 ? new Microphone(Devices.Microphones[0]) : null;

        public static Microphone GetDevice(AudioDeviceInfo info) => Devices.Microphones.Contains(info) ? new Microphone(info) : null;

        public static List<AudioDeviceInfo> GetDevices() => new List<AudioDeviceInfo>(Devices.Microphones);

        public static int GetDevicesCount() => Devices.Microphones.Count;

        public void Start() => State = CaptureState.Started;

        public void Stop() => State = CaptureState.Stopped;

        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }
    }

    public class Speaker : MediaNode
    {
        public AudioDeviceInfo DeviceInfo { get; }
        public AudioFormat MediaFormat { get; } = new AudioFormat();
        public PlaybackState State { get; private set; }
        public float Volume { get; set; } = 1f;

        private Speaker(AudioDeviceInfo info)
        {
            DeviceInfo = info;
        }

        public static Speaker GetDefaultDevice() => GetDefaultDevice(AudioApi.Default);

        public static Speaker GetDefaultDevice(AudioApi api) => Devices.Speakers.Count > 0 ? new Speaker(Devices.Speakers[0]) : null;

        public static Speaker GetDevice(AudioDeviceInfo info, AudioApi api) => Devices.Speakers.Contains(info) ? new Speaker(info) : null;

        public static List<AudioDeviceInfo> GetDevices() => GetDevices(AudioApi.Default);

        public static List<AudioDeviceInfo> GetDevices(AudioApi api) => new List<AudioDeviceInfo>(Devices.Speakers);

        public static int GetDevicesCount() => Devices.Speakers.Count;

        /// <summary>Releases the native handles of all speakers; the stand-in holds none.</summary>
        public static void DisposeDevices() { }

        public void Start() => State = PlaybackState.Playing;

        public void Stop() => State = PlaybackState.Stopped;

        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }
    }

    public class AudioMixerMediaHandler : MediaNode { }

    public class AudioForwarder : MediaNode { }

    /// <summary>Echo cancellation, noise reduction and gain control settings of a branch.</summary>
    public class AudioQualityEnhancer : MediaNode
    {
        public bool AcousticEchoCancellation { get; set; }
        public bool AutoGainControl { get; set; }
        public int EchoDelay { get; set; }
        public int GainSpeed { get; set; }
        public int MaxGain { get; set; }
        public NoiseReductionLevel NoiseReductionLevel { get; set; }

        public AudioQualityEnhancer(AudioFormat format) { }

        public void SetEchoSource(Speaker speaker) { }

        public void Start() { }

        public void Stop() { }

        public void Refresh() { }
    }

    /// <summary>Plays a WAV file into the graph.</summary>
    public class WaveStreamPlayback : StreamNode
    {
        public WaveStreamPlayback(string filePath, bool repeat, bool cacheStream) { }
    }

    /// <summary>Plays an MP3 file into the graph.</summary>
    public class MP3StreamPlayback : StreamNode
    {
        public MP3StreamPlayback(string filePath, bool repeat, bool cacheStream) { }
    }

    /// <summary>
    /// Records what reaches it to a WAV file (8 kHz, 16 bit, mono). No audio flows through the
    /// stand-in, so the file it writes on Start holds a header and no samples.
    /// </summary>
    public class WaveStreamRecorder : StreamNode
    {
        private readonly string _filePath;

        public WaveStreamRecorder(string filePath)
        {
            _filePath = filePath;
        }

        public override void Start()
        {
            if (!IsStreaming)
            {
                using (var writer = new BinaryWriter(File.Create(_filePath)))
                {
                    writer.Write("RIFF".ToCharArray()); writer.Write(36); writer.Write("WAVE".ToCharArray());
                    writer.Write("fmt ".ToCharArray()); writer.Write(16); writer.Write((short)1); writer.Write((short)1);
                    writer.Write(8000); writer.Write(16000); writer.Write((short)2); writer.Write((short)16);
                    writer.Write("data".ToCharArray()); writer.Write(0);
                }
            }
            base.Start();
        }
    }

    public class MediaChannelConfig
    {
        public bool UseJitterBuffer { get; set; }
    }

    public static class ChannelConfigEx
    {
        /// <summary>Copies the settings of <paramref name="source"/> into <paramref name="target"/>.</summary>
        public static void Update(this MediaChannelConfig target, MediaChannelConfig source)
        {
            target.UseJitterBuffer = source.UseJitterBuffer;
        }
    }

    public class CodecInfo
    {
        public int PayloadType { get; }
        public string CodecName { get; }
        public CodecMediaType MediaType { get; }
        public bool Enabled { get; internal set; } = true;

        internal CodecInfo(int payloadType, string codecName)
        {
            PayloadType = payloadType;
            CodecName = codecName;
            MediaType = CodecMediaType.Audio;
        }
    }

    /// <summary>An RTP packet as it arrives (RFC 3550 header fields and payload).</summary>
    public class RtpPacket
    {
        public uint SSRC { get; }
        public ushort SequenceNumber { get; }
        public uint Timestamp { get; }
        public int PayloadType { get; }
        public byte[] Payload { get; }

        public RtpPacket(uint ssrc, ushort sequenceNumber, uint timestamp, int payloadType, byte[] payload)
        {
            SSRC = ssrc;
            SequenceNumber = sequenceNumber;
            Timestamp = timestamp;
            PayloadType = payloadType;
            Payload = payload;
        }
    }

    /// <summary>Media a call received, as RTP packets.</summary>
    public class MediaData : EventArgs
    {
        private readonly List<RtpPacket> _packets;

        internal MediaData(IEnumerable<RtpPacket> packets)
        {
            _packets = packets.ToList();
        }

        public IEnumerable<RtpPacket> GetRtpPackets() => _packets;
    }
}
