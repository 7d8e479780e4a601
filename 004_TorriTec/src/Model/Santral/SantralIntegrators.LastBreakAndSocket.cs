/*
 * Queries the switchboard's queue statistics over HTTP to find an extension's latest pause reason,
 * and opens a Socket.IO connection whose incoming messages are handed to BreakAsistan. The HTTP
 * method walks the queues array, then each queue's agents, and returns the matching agent's reason
 * when paused, falling back to an empty string in every other case, including errors. The socket
 * method depends on the saved registration state and socket address settings. It stores the
 * connection in the socket property and the latest message in responsefromsocket, members shared
 * with the rest of the partial class.
 */
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Timers;
using System.Net.NetworkInformation;
using TorriTec.Logger;
using TorriTec.Properties;
using TorriTec.ViewModel;

namespace TorriTec.Model.Santral
{
    /// <summary>
    /// Santral köprü görevleri gerçekleştiren servis sınıfı.
    /// </summary>
    public partial class SantralIntegrators
    {
        /// <summary>
        /// TMS REST API kapsamındaki "queuestats" metodunu kullanarak aktif kuyruğa göre agentstate'i getirir.
        /// </summary>
        /// <param name="URL">TMS üzerindeki erişim URL adresi.</param>
        /// <param name="username">Tt Gencel Ayarlar'daki "Kullanıcı adı" Bilgisi.</param>
        /// <param name="password">Tt Gencel Ayarlar'daki "Şifre" Bilgisi.</param>
        /// <param name="crmid">CRM'in ldapadından elde edilen "CRMID" bilgisi.</param>
        /// <param name="queriedqueuename">CRM'den elde edilen "ReportLine" bilgisi.</param>
        /// <param name="extenname">Aktif dahili numarası.</param>
        /// <returns>Dahilinin son hareketini dönüyor. Örn; Mola 15'inin başlamasından önce kill edilirse, "paused: true/reason: Mola 15" bilgisini verecektir.</returns>

        [HandleProcessCorruptedStateExceptions]
        public async Task<string> GetLastBreakTypeofAgent4OperationsAsync(string URL, string username, string password, string crmid, string queriedqueuename, string extenname)
        {
            // The attribute on this method lets these catch blocks, on .NET Framework, also
            // receive corrupted-state exceptions.
            try
            {
                // Replaces the process-wide certificate callback on ServicePointManager, so it
                // affects every request in the application; a certificate is accepted only when
                // there are no SSL policy errors.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                              delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
                              { return errors == SslPolicyErrors.None; }
                          );

                using (HttpClient client = new HttpClient())
                {
                    Uri uri = new Uri(URL + "/queuestats?");
                    // The response status is not checked; whatever body comes back is read and
                    // parsed.
                    HttpResponseMessage r = await client.GetAsync(uri).ConfigureAwait(false);
                    string jsonResult = await r.Content.ReadAsStringAsync();

                    // An empty body returns an empty string without any parsing.
                    if (!string.IsNullOrEmpty(jsonResult))
                    {
                        dynamic s1 = JObject.Parse(jsonResult.ToString());
                        // Expects a top-level queues array; if it is missing, the exception is
                        // caught below and the method returns an empty string.
                        foreach (JObject kuyruk in JArray.Parse(s1.queues.ToString()).Children<JObject>())
                        {
                            foreach (JProperty a in kuyruk.Properties())
                            {
                                string kuyruk_ismi = a.Name.ToString();
                                string kuyruk_datasi = a.Value.ToString();

                                if (!string.IsNullOrEmpty(kuyruk_ismi))
                                {
                                    // A queue's agents are searched once a property named
                                    // queuename is met, so a queue object without that property is
                                    // skipped.
                                    if (kuyruk_ismi.Equals("queuename"))
                                    {
                                        dynamic s2 = JObject.Parse(kuyruk.ToString());
                                        foreach (JObject queues_info in JArray.Parse(s2.agents.ToString()).Children<JObject>())
                                        {
                                            dynamic s3 = JObject.Parse(queues_info.ToString());
                                            // The first agent whose agent value equals extenname
                                            // decides the result, and the search stops there even
                                            // if later queues list the same extension.
                                            if (s3 != null && s3.agent == extenname)
                                            {
                                                // Case-sensitive text match: for example, paused
                                                // "true" with reason "Mola 15" returns "Mola 15",
                                                // while any other paused text returns an empty
                                                // string.
                                                if (s3.paused.ToString().Equals("true"))
                                                {
                                                    return s3.reason.ToString();
                                                }
                                                else
                                                { return String.Empty; }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Reached when no queue lists the extension.
                        return String.Empty;
                    }
                    return String.Empty;
                }
            }
            catch (WebException w)
            {
                Log4Net.log4galtezo.Error("Dahilinin en son hangi mola tipinde olduğunu get yöntemiyle elde ederken hata ile karşılaşıldı " + w.ToString());
                // Failures are logged and turned into an empty string, so callers cannot tell an
                // error from an agent that is not paused.
                return String.Empty;
            }
            catch (Exception e)
            {
                Log4Net.log4galtezo.Error("Dahilinin en son hangi mola tipindeget yöntemiyle elde ederken hata ile karşılaşıldı " + e.ToString());
                return String.Empty;
            }
        }

        /// <summary>
        /// Santral Socket Adres.
        /// </summary>
        public SocketIO socket { get; private set; } //dış sınıflardan bu property access sağlamak istiyorum.

        /// <summary>
        /// SocketIOClient kütüphanesiyle santralle socket bağlatısını kuruyor. Elde edilen veriler işlenmek üzere BreakAsistan'a iletiliyor.
        /// </summary>
        /// <returns></returns>
        public async Task socketConnection()
        {
            //bağlantıyı kontrol et. bağlantı sağlanmışsa devam et. 
            try
            {
                // Nothing is connected unless the saved registration state is exactly
                // "Registered"; otherwise a red toast asks the user to log in.
                if (Settings.Default.RegState == "Registered")
                {
                    socketaddr = Settings.Default.SocketAddr;
                    socketroom = Settings.Default.SocketRoom;
                    Log4Net.log4galtezo.Info(socketaddr);
                    Log4Net.log4galtezo.Info(socketroom);
                    // Each call builds a new client and replaces the socket property, with the
                    // connection and disconnection handlers attached before connecting.
                    socket = new SocketIO(socketaddr);
                    socket.OnConnected += Socket_OnConnected;
                    socket.OnDisconnected += Socket_OnDisconnected;

                    await socket.ConnectAsync();

                    // The success toast is shown only after ConnectAsync completes without
                    // throwing; an exception skips it and goes to the log.
                    builder = new ToastContentBuilder()
                    .AddText("Galtezo Altavel Bağlantısı")
                    .AddAttributionText("Altavel ile bağlantı başarılı.")
                    .AddAppLogoOverride(
                        new Uri(iconFilePath + "toastIcons\\green.png"));
                    builder.Show();

                    // The text of each message event is kept in responsefromsocket, logged at
                    // Fatal level, and awaited through BreakAsistan, which processes it.
                    socket.On("message", async response =>
                    {
                        responsefromsocket = response.ToString();
                        Log4Net.log4galtezo.Fatal(response.ToString());
                        await BreakAsistan(responsefromsocket);
                    });
                }
                else
                {
                    Log4Net.log4galtezo.Warn("Notregistered state.");
                    builder = new ToastContentBuilder()
                    .AddText("Galtezo Altavel Bağlantısı")
                    .AddAttributionText("Altavel ile bağlantı kurulamadı. Galtezo'e Altavel üzerinden giriş yapınız!")
                    .AddAppLogoOverride(
                        new Uri(iconFilePath + "toastIcons\\redwhite.png"));
                    builder.Show();
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged, not the stack trace, and no toast is
                // shown.
                Log4Net.log4galtezo.Error("Socket bağlantısı kurulurken hata ile karşılaşıldı." + e.Message);
            }
        }//socket connection


    }//
}//
