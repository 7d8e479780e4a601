/*
 * Checks that CallQualityManager turns a stream of RTP packets into line statistics: the stream's
 * SSRC, received and lost counts, loss percent, jitter, MOS and a bar count for signal strength.
 * Feed builds each packet from its sequence number alone. Its timestamp advances 160 per step and
 * it carries a 160-byte payload, so neighbouring numbers are 20 ms of audio apart. All packets are
 * handed over at once, so arrival spacing and timestamp spacing disagree and jitter shows up.
 */
using System.Linq;
using Galtezo.Model.CallQualityManagement;
using Ozeki.Media;
using Xunit;

namespace Galtezo.Tests
{
    public class CallQualityTests
    {
        private static void Feed(CallQualityManager manager, uint ssrc, params int[] sequenceNumbers)
        {
            foreach (int sequence in sequenceNumbers)
            {
                // Payload type 8 is PCMA at 8000 Hz, so 160 timestamp units are 20 ms; the ushort
                // cast keeps only the low 16 bits of the sequence number.
                manager.OnRtpPacket(new RtpPacket(ssrc, (ushort)sequence, (uint)(sequence * 160), 8, new byte[160]));
            }
        }

        [Fact]
        public void StatsOfTheLineComeFromItsRtpPackets()
        {
            var manager = new CallQualityManager();
            // Before any packet has arrived the stats carry no SSRC.
            Assert.Null(manager.GetCurrentStats().Ssrc);

            // Sends 1 to 100 without the multiples of ten, which is 90 packets. The highest
            // received is 99, so of the 99 expected numbers 9 are missing, and 9 of 99 is about
            // 9.09 percent, reported as 9.
            Feed(manager, 42, Enumerable.Range(1, 100).Where(i => i % 10 != 0).ToArray());

            var stats = manager.GetCurrentStats();
            Assert.Equal(42u, stats.Ssrc);
            Assert.Equal(90, stats.TotalReceivedPackets);
            Assert.Equal(9, stats.TotalLostPackets);
            Assert.Equal(9, stats.PacketLossPercent);
            // The packets carry 20 ms of audio each (40 ms across a gap) but arrive at once.
            Assert.InRange(stats.Jitter, 19, 25);
            // With 9 percent loss the MOS is expected to stay at or below 3.6.
            Assert.InRange(stats.Mos, 1, 3.6);
        }

        [Theory]
        [InlineData(new[] { 65533, 65534, 65535, 0, 1, 2 }, 0)]   // the sequence number wraps
        [InlineData(new[] { 1, 2, 2, 3 }, 0)]                      // a duplicate is not a loss
        [InlineData(new[] { 1, 3, 2, 4 }, 0)]                      // late, not lost
        [InlineData(new[] { 1, 2, 6 }, 3)]
        public void LossCountsTheSequenceNumbersThatNeverArrived(int[] sequenceNumbers, int lost)
        {
            var manager = new CallQualityManager();
            Feed(manager, 7, sequenceNumbers);

            Assert.Equal(lost, manager.GetCurrentStats().TotalLostPackets);
        }

        [Fact]
        public void ANewCallStartsItsOwnCountAndAGoodLineShowsFullBars()
        {
            var manager = new CallQualityManager();
            Feed(manager, 1, 1, 5);

            // A packet under a different SSRC starts a fresh count: the two earlier packets and
            // the three numbers lost between them no longer show.
            manager.OnRtpPacket(new RtpPacket(2, 300, 0, 0, new byte[160]));

            var stats = manager.GetCurrentStats();
            Assert.Equal(2u, stats.Ssrc);
            Assert.Equal(1, stats.TotalReceivedPackets);
            Assert.Equal(0, stats.TotalLostPackets);
            Assert.True(stats.Mos > 4.3);
            // One clean packet with no loss gives the full four bars.
            Assert.Equal(4, stats.SignalStrength);
        }
    }
}
