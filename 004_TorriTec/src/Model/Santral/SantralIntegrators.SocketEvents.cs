/*
 * Handles the socket link's lifecycle: a manual disconnect, plus handlers for the client's connect
 * and disconnect events. The handlers write the link state into mainvmrenravel.ConnectionStatus. A
 * successful connect immediately joins socketroom by emitting a "room" event.
 */
using System;
using Microsoft.Toolkit.Uwp.Notifications;
using SocketIOClient;
using static TorriTec.Logger.Log4Net;

namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        #region Socket işlemleri
        /// <summary>
        /// Being async void, callers cannot await completion, so every failure is caught and logged
        /// here instead of propagating.
        /// </summary>
        public async void socketDisconnect()
        {
            try
            {
                if (socket.Connected)
                {
                    await socket.DisconnectAsync();
                    log4galtezo.Info("Socket Disconnected Successfuly.");
                    // The icon path appends a relative name straight onto iconFilePath, so that
                    // field needs a trailing separator.
                    builder = new ToastContentBuilder().AddText("Galtezo Altavel Bağlantısı").AddAttributionText("Altavel ile bağlantı koparıldı.").AddAppLogoOverride(new Uri(this.iconFilePath + "toastIcons\\green.png"));
                    builder.Show();
                }
                else
                {
                    log4galtezo.Warn("Socket already disconnected");
                }
            }
            catch (Exception e)
            {
                log4galtezo.Error("Socket disconnect olurken hata: " + e);
            }
           
        }

        void Socket_OnDisconnected(object sender, string e)
        {
            try
            {
                log4galtezo.Info("Socket Disconnected from socketConnection. Reason:" + e);
                mainvmrenravel.ConnectionStatus = "Bağlantı Koparıldı.";
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                // Unlike the other handlers, this one rethrows a failure after printing it.
                throw;
            }
        }

        public async void Socket_OnConnected(object sender, EventArgs e)
        {
            try
            {
                log4galtezo.Info("Socket bağlantısı başarılı.");
                mainvmrenravel.ConnectionStatus = "Bağlandı";
                // If sender is not a SocketIO, the cast yields null and the resulting exception is
                // logged as an emit failure.
                await (sender as SocketIO).EmitAsync("room", socketroom);

            }
            catch (Exception exception)
            {
                log4galtezo.Error("room bilgisi gönderilirken hata ile karsılasıldı." + exception.Message);
            }
        }

        #endregion
    }
}
