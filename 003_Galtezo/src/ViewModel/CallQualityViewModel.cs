/*
 * Feeds live call-quality figures to WPF bindings. getStats copies the current CallQualityStats
 * from the shared MediaHandler into eight notifying properties, or zeroes them when MediaHandler
 * has no active call. Each setter raises PropertyChanged only when its value really changes, so
 * repeated polls with steady figures cause no binding updates. Nothing here schedules getStats, so
 * something outside must call it to refresh the view.
 */
using Microsoft.Win32;
using Galtezo.Logger;
using Galtezo.Model;
using Galtezo.Model.CallQualityManagement;
using Galtezo.Model.ProtocolHandler;
using Galtezo.Model.SoftphoneEngine;
using Newtonsoft.Json;
using Ozeki.Common;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Resources;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.ViewModel
{
    public class CallQualityViewModel : INotifyPropertyChanged
    {


        /// <summary>
        /// Source of both the active-call check and the stats. getStats dereferences it without a
        /// null check, so setting it to null after construction makes getStats throw.
        /// </summary>
        public MediaHandler mediaHandler { get; set; }

        #region---Properies

        /// <summary>
        /// Stays null until the first getStats call. From then on getStats only writes numbers,
        /// including 0 when idle.
        /// </summary>
        private uint? ssrc { get; set; }

        public uint? Ssrc
        {
            get => ssrc;
            set
            {
                // uint? equality treats null and 0 as different, so the first idle poll still
                // counts as a change and notifies.
                if (ssrc == value)
                    return;

                ssrc = value;
                OnPropertyChanged();
            }
        }


        private int jitter { get; set; } = 0;

        public int Jitter
        {
            get => jitter;
            set
            {
                if (jitter == value)
                    return;

                jitter = value;
                OnPropertyChanged();
            }
        }

        private int packetLossPercent { get; set; } = 0;

        public int PacketLossPercent
        {
            get => packetLossPercent;
            set
            {
                if (packetLossPercent == value)
                    return;

                packetLossPercent = value;
                OnPropertyChanged();
            }
        }

        private int rtt { get; set; } = 0;

        public int Rtt
        {
            get => rtt;
            set
            {
                if (rtt == value)
                    return;

                rtt = value;
                OnPropertyChanged();
            }
        }

        private double mos { get; set; } = 0.0;

        public double Mos
        {
            get => mos;
            set
            {
                // Exact double comparison: any difference, however small, raises PropertyChanged.
                if (mos == value)
                    return;

                mos = value;
                OnPropertyChanged();
            }
        }

        private int signalStrength { get; set; } = 0;

        public int SignalStrength
        {
            get => signalStrength;
            set
            {
                if (signalStrength == value)
                    return;

                signalStrength = value;
                OnPropertyChanged();
            }
        }

        private int totalReceivedPackets { get; set; } = 0;

        public int TotalReceivedPackets
        {
            get => totalReceivedPackets;
            set
            {
                if (totalReceivedPackets == value)
                    return;

                totalReceivedPackets = value;
                OnPropertyChanged();
            }
        }

        private int totalLostPackets { get; set; } = 0;

        public int TotalLostPackets
        {
            get => totalLostPackets;
            set
            {
                if (totalLostPackets == value)
                    return;

                totalLostPackets = value;
                OnPropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Polls once. If a call exists but GetCurrentStats returns null, the previous values are
        /// kept rather than cleared.
        /// </summary>
        public void getStats()
        {
            if (mediaHandler.call != null)  //calling
            {
                CallQualityStats stats = mediaHandler.callQualityManager.GetCurrentStats();
                Log4Net.log4galtezo.Info("Stats: " + stats);
                if (stats != null)
                {
                    Ssrc = stats.Ssrc;
                    Jitter = stats.Jitter;
                    PacketLossPercent = stats.PacketLossPercent;
                    Rtt = stats.Rtt;
                    Mos = stats.Mos;
                    SignalStrength = stats.SignalStrength;
                    TotalReceivedPackets = stats.TotalReceivedPackets;
                    TotalLostPackets = stats.TotalLostPackets;
                }
            }
            else  //not calling
            {
                // Writes 0 rather than null, so once a poll has run Ssrc never goes back to null.
                Ssrc = 0;
                Jitter = 0;
                PacketLossPercent = 0;
                Rtt = 0;
                Mos = 0.0;
                SignalStrength = 0;
                TotalReceivedPackets = 0;
                TotalLostPackets = 0;
            }
        }


        public CallQualityViewModel()
        {
            // Always true here because mediaHandler has no initializer, so every instance starts
            // bound to MediaHandler.Instance.
            if (mediaHandler == null)
            {
                mediaHandler = MediaHandler.Instance;
            }
            Log4Net.log4galtezo.Info("call quality devrede");
          
        }

        #region---EventHandlers

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // CallerMemberName fills in the calling property's name; for example, the Jitter
            // setter raises the event with "Jitter".
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion




    }
}
