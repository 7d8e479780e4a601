/*
 * Feeds each incoming RTP packet into per-stream counters under one lock and turns them into loss,
 * jitter, MOS and a signal bar when asked. OnRtpPacket updates the extended sequence range, the
 * received count and the running jitter. GetCurrentStats reads the same fields under the same
 * lock, so it can run on another thread while packets arrive.
 */
using Ozeki.Media;
using System;
using System.Diagnostics;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.CallQualityManagement
{
    /// <summary>
    /// Hat-1'deki çağrının gelen RTP paketlerinden kalite değerlerini hesaplar: kayıp (sıra
    /// numaralarından), varış titreşimi (RFC 3550 A.8), bunlardan E-model ile MOS ve sinyal çubuğu.
    /// Yeni bir SSRC (yeni çağrı) sayaçları sıfırlar.
    /// </summary>
    public class CallQualityManager
    {
        private readonly object sync = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private uint? ssrc;
        private int received;
        private int baseSequence;
        private int maxSequence;
        private int sequenceCycles;
        private double lastTransit;
        private double jitter;
        private double jitterMs;

        public void OnRtpPacket(RtpPacket packet)
        {
            try
            {
                lock (sync)
                {
                    // Varış anı, paketin zaman damgası ile aynı birimde (örnekleme saati).
                    double arrival = clock.Elapsed.TotalSeconds * ClockRate(packet.PayloadType);
                    // Transit contains an unknown constant offset between the local clock and the
                    // sender's timestamps; only its change from one packet to the next is used, so
                    // the offset cancels out.
                    double transit = arrival - packet.Timestamp;
                    // The first packet, or a new SSRC, resets the counters, so the stats describe
                    // only the latest stream; lastTransit is set below before any later packet
                    // reads it.
                    if (ssrc != packet.SSRC)
                    {
                        ssrc = packet.SSRC;
                        received = 0;
                        baseSequence = maxSequence = packet.SequenceNumber;
                        sequenceCycles = 0;
                        jitter = 0;
                    }
                    else
                    {
                        // Forward distance modulo 65536. For example, with max 65535 and new 2,
                        // (ushort)(-65533) is 3, so the packet is accepted as in order; a
                        // duplicate gives 0 and a late packet gives more than 0x8000, so
                        // maxSequence is left unchanged.
                        int delta = (ushort)(packet.SequenceNumber - maxSequence);
                        if (delta > 0 && delta < 0x8000)
                        {
                            // A smaller number after a forward step means the 16-bit counter
                            // wrapped, so one full 65536 cycle is added.
                            if (packet.SequenceNumber < maxSequence)
                            {
                                sequenceCycles += 0x10000;
                            }
                            maxSequence = packet.SequenceNumber;
                        }
                        // Jitter moves one sixteenth of the way toward each new transit
                        // difference, in timestamp units.
                        jitter += (Math.Abs(transit - lastTransit) - jitter) / 16;
                    }
                    lastTransit = transit;
                    received++;
                    // For example, a jitter of 160 at 8 kHz is 20 ms.
                    jitterMs = jitter * 1000 / ClockRate(packet.PayloadType);
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("RTP paketi kalite hesabına eklenirken hata oldu. " + ex.Message);
            }
        }

        public CallQualityStats GetCurrentStats()
        {
            lock (sync)
            {
                var stats = new CallQualityStats { Ssrc = ssrc, TotalReceivedPackets = received };
                if (ssrc == null)
                {
                    return stats;
                }
                // Base 100 and max 199 with no wrap gives 100 expected; duplicates can push
                // received above this, hence the Math.Max floor.
                int expected = sequenceCycles + maxSequence - baseSequence + 1;
                stats.TotalLostPackets = Math.Max(0, expected - received);
                // Integer division truncates: 3 lost out of 200 gives 1 percent.
                stats.PacketLossPercent = expected > 0 ? stats.TotalLostPackets * 100 / expected : 0;
                stats.Jitter = (int)Math.Round(jitterMs);
                // E-model (ITU-T G.107), RTT olmadan: gecikme olarak titreşimin iki katı ve 10 ms.
                double latency = stats.Jitter * 2 + 10;
                // For example, jitter 20 ms gives latency 50 and, with no loss, r = 93.2 - 1.25 =
                // 91.95.
                double r = 93.2 - (latency < 160 ? latency / 40 : (latency - 120) / 10) - stats.PacketLossPercent * 2.5;
                // r at or below 0 gives MOS 1; otherwise the curve is capped at 4.5. In the
                // example, r 91.95 gives about 4.38.
                stats.Mos = r <= 0 ? 1 : Math.Min(4.5, 1 + 0.035 * r + 0.000007 * r * (r - 60) * (100 - r));
                // The 4.38 example shows 4 bars; a MOS under 2.6 shows 0.
                stats.SignalStrength = stats.Mos >= 4.0 ? 4 : stats.Mos >= 3.6 ? 3 : stats.Mos >= 3.1 ? 2 : stats.Mos >= 2.6 ? 1 : 0;
                return stats;
            }
        }

        /// <summary>RTP zaman damgası saati: opus (dinamik 120) 48 kHz, diğer ses kodekleri 8 kHz.</summary>
        private static int ClockRate(int payloadType)
        {
            return payloadType == 120 ? 48000 : 8000;
        }
    }
}
