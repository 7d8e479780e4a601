namespace Galtezo.Model.CallQualityManagement
{
    /// <summary>
    /// Hat-1'deki çağrının o anki ses kalitesi: CallQualityManager'ın gelen RTP paketlerinden
    /// hesapladığı değerler, çağrı kalitesi paneli bunları gösterir.
    /// </summary>
    public class CallQualityStats
    {
        public uint? Ssrc { get; set; }
        /// <summary>Gelen paketlerin varış titreşimi (RFC 3550), milisaniye.</summary>
        public int Jitter { get; set; }
        public int PacketLossPercent { get; set; }
        /// <summary>Gidiş-dönüş süresi, milisaniye; RTCP raporu gerektirir, RTP paketlerinden hesaplanamaz.</summary>
        public int Rtt { get; set; }
        /// <summary>Tahmini konuşma kalitesi, 1 (kötü) ile 4.5 (çok iyi) arası.</summary>
        public double Mos { get; set; }
        /// <summary>MOS'tan 0-4 arası sinyal çubuğu.</summary>
        public int SignalStrength { get; set; }
        public int TotalReceivedPackets { get; set; }
        public int TotalLostPackets { get; set; }

        public override string ToString()
        {
            return $"Ssrc={Ssrc} Jitter={Jitter}ms Kayıp=%{PacketLossPercent} Rtt={Rtt}ms MOS={Mos:0.00} Sinyal={SignalStrength} Alınan={TotalReceivedPackets} Kayıp paket={TotalLostPackets}";
        }
    }
}
