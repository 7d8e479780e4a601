/*
 * Keeps a live link to a remote portal: it fetches an access token over HTTPS, opens a Socket.IO
 * connection, and passes every incoming "message" payload through a fixed chain of handlers. Those
 * handlers update shared call-state fields or close the application. socketConnection posts device
 * and key data to the token endpoint and stores the token and its expiry in application settings.
 * It also keeps the three room values ct, iv and s in fields, which Socket_OnConnected later emits
 * as a "room" event and GetQueueInfo compares with queue ids. Connection changes reach the UI
 * through the WPF dispatcher and toast notifications. The handlers shown here each parse the same
 * JSON array string and act only on objects whose type matches their own kind.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.Remoting.Messaging;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Text;
using CalveTec.Properties;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using CalveTec.Santral.Extensions;
using CalveTec.Logger;
using System.IO;

namespace CalveTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        /// <summary>
        /// Requests a fresh access token with the same body as socketConnection, except that res is
        /// "createToken", and stores the token and expiry in settings. A response without "expire"
        /// or "access-token" throws inside the try and is only logged, so the caller cannot tell
        /// whether a new token was stored.
        /// </summary>
        public async Task createToken()
        {
            try
            {
                // Runs only while a socket exists and reports itself connected; otherwise it
                // returns without a request or a log entry.
                if (socket != null && socket.Connected == true)
                {


                    using (var client = new HttpClient())
                    {
                        var URL4createToken = "https://portal.altavel.example/napi/access-token";
                        var requestMessage4token = new HttpRequestMessage(HttpMethod.Post, URL4createToken);
                        // The geolocation lookup is awaited first, so its result is part of the
                        // serialized body.
                        var GeoLoc = await GeoLocationLocater();
                        var model4createtoken = new
                        {
                            appname = "Galtezo+",
                            version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                            extension = Properties.Settings.Default.RegisterName,
                            localip = GetLocalIPAddress(),
                            publicip = GetIPAddress(),
                            location = GeoLoc,
                            res = "createToken"
                        };
                        string jsonModel = JsonConvert.SerializeObject(model4createtoken);
                        requestMessage4token.Content = new StringContent(jsonModel, Encoding.UTF8, "application/json");

                        // The key strings are copied from settings into fields on every call, so
                        // the "app" and "user" headers always carry the current saved values.
                        keyxmlstring = Properties.Settings.Default.keystring;
                        keyxmlstring2 = Properties.Settings.Default.keystring2;
                        requestMessage4token.Headers.Add("app", keyxmlstring);
                        requestMessage4token.Headers.Add("user", keyxmlstring2);

                        var response = await client.SendAsync(requestMessage4token);
                        var responseString = await response.Content.ReadAsStringAsync();
                        var jsonObject = JObject.Parse(responseString);
                        expire = jsonObject["expire"].ToString();
                        // Convert.ToDateTime parses with the current culture; a format it cannot
                        // read throws FormatException, which the catch below logs, and the token
                        // setting is then left as it was.
                        Properties.Settings.Default.ExpireTime = Convert.ToDateTime(expire);

                        Properties.Settings.Default.Token = jsonObject["access-token"].ToString();
                        // Save persists both the token and the expiry, so later runs start with
                        // them.
                        Properties.Settings.Default.Save();

                        Logger.Log4Net.log4galtezo.Debug("Token created. Expire time:" + expire.ToString());
                        

                    }


                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("createToken hata ile karşılaşıldı." + ex.Message);
            }
        }
        /// <summary>
        /// Builds the full connection. If the app is registered and has keys, it fetches a token
        /// and room values, creates the Socket.IO client, connects, announces success, and
        /// subscribes the message handlers. Otherwise it only shows the disconnected state and a
        /// warning toast. Any exception, including a failed token request, is logged, and no socket
        /// is created after such a failure.
        /// </summary>
        public async Task socketConnection()
        {
            try
            {
                // All three conditions must hold. An unregistered state or an empty key string
                // goes to the else branch without any network call.
                if (Properties.Settings.Default.RegState == "Registered" && Properties.Settings.Default.keystring != "" && Properties.Settings.Default.keystring2 != "")
                {
                    using (var client = new HttpClient())
                    {
                        /// This part retrieves the access-token ///
                        ///
                        var URL4createToken = "https://portal.altavel.example/napi/access-token";
                        var requestMessage4token = new HttpRequestMessage(HttpMethod.Post, URL4createToken);
                        
                        var GeoLoc = await GeoLocationLocater();
                        var model4createtoken = new
                        {
                            appname = "Galtezo+",
                            version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                            extension = Properties.Settings.Default.RegisterName,
                            localip = GetLocalIPAddress(),
                            publicip = GetIPAddress(),
                            location = GeoLoc,
                            res = "socketConnection"
                        };
                        string jsonModel = JsonConvert.SerializeObject(model4createtoken);
                        requestMessage4token.Content = new StringContent(jsonModel, Encoding.UTF8, "application/json");

                        keyxmlstring = Properties.Settings.Default.keystring;
                        keyxmlstring2 = Properties.Settings.Default.keystring2;
                        requestMessage4token.Headers.Add("app", keyxmlstring);

                        requestMessage4token.Headers.Add("user", keyxmlstring2);

                        var response = await client.SendAsync(requestMessage4token);
                        var responseString = await response.Content.ReadAsStringAsync();
                        var jsonObject = JObject.Parse(responseString);
                        expire = jsonObject["expire"].ToString();
                        Properties.Settings.Default.ExpireTime = Convert.ToDateTime(expire);

                        Properties.Settings.Default.Token = jsonObject["access-token"].ToString();
                        Properties.Settings.Default.Save();
                        // The room object must contain ct, iv and s. If "room" is missing,
                        // indexing into null throws, the outer catch logs it, and the socket below
                        // is never created.
                        ct = jsonObject["room"]["ct"].ToString();
                        iv = jsonObject["room"]["iv"].ToString();
                        s = jsonObject["room"]["s"].ToString();

                    }

                    // Each call assigns a new client to the socket field, which createToken and
                    // socketDisconnect read to decide what to do.
                    socket = new SocketIO("https://portal.altavel.example", new SocketIOOptions
                    {
                        
                        Path = "/sapi/socket.io/"
                    });

                    // The handlers are attached before ConnectAsync, so the connect event, which
                    // sends the room values, reaches Socket_OnConnected.
                    socket.OnConnected += Socket_OnConnected;
                    socket.OnDisconnected += Socket_OnDisconnected;

                    await socket.ConnectAsync();
                    // Invoke blocks until the UI thread has run the status update. It runs only
                    // after ConnectAsync has returned without throwing.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                                              new Action(() =>

                                              {
                                                  UpdateConnectionStatus("Bağlandı");
                                              }));

                    // iconFilePath is joined by plain concatenation, so it must end with a path
                    // separator for the Uri to point into the toastIcons folder.
                    builder = new Microsoft.Toolkit.Uwp.Notifications.ToastContentBuilder().AddText("Galtezo Altavel Bağlantısı")
                    .AddAttributionText("Altavel ile bağlantı başarılı.")
                    .AddAppLogoOverride(new Uri(iconFilePath + "toastIcons\\green.png"));
                    builder.Show();


                    // The handlers run one after another for each payload, each awaited before the
                    // next starts. ShutdownAsistan is last, so the state updates for the same
                    // payload happen before any shutdown.
                    socket.On("message", async (response) =>
                    {

                        // The raw payload is also kept in a field, which holds only the most
                        // recent message.
                        responsefromsocket = response.ToString();
                        await BreakAsistan(responsefromsocket);
                        await GetQueueInfo(responsefromsocket);
                        await GetExtensionInfo(responsefromsocket);
                        await ReadStatusAnnouncedFromSocket(responsefromsocket);
                        await ReadQueueStatusFromSocket(responsefromsocket);
                        await ShutdownAsistan(responsefromsocket);
                    });
                }
                else
                {
                    Logger.Log4Net.log4galtezo.Warn("Notregistered state.");
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                          new Action(() =>

                          {
                              UpdateConnectionStatus("Bağlantı Yok!");
                          }));

                    builder = new Microsoft.Toolkit.Uwp.Notifications.ToastContentBuilder().AddText("Galtezo Altavel Bağlantısı")
                .AddAttributionText("Altavel ile bağlantı kurulamadı. Galtezo'e Altavel üzerinden giriş yapınız!")
                .AddAppLogoOverride(new Uri(iconFilePath + "toastIcons\\redwhite.png"));
                    builder.Show();
                }

            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Socket bağlantısı kurulurken hata ile karşılaşıldı." + ex.Message);
            }

        }


        /// <summary>
        /// Being async void, this method cannot be awaited, so callers continue before the
        /// disconnect finishes; all errors are caught and logged here. When socket is null, reading
        /// Connected throws and the catch logs it.
        /// </summary>
        public async void socketDisconnect()
        {
            try
            {
                if (socket.Connected)
                {
                    await socket.DisconnectAsync();
                    Logger.Log4Net.log4galtezo.Info($"Socket Disconnected Successfuly.");
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                              {
                                  UpdateConnectionStatus("Bağlantı Yok!");
                              }));

                    builder = new Microsoft.Toolkit.Uwp.Notifications.ToastContentBuilder().AddText("Galtezo Altavel Bağlantısı")
                    .AddAttributionText("Altavel ile bağlantı koparıldı.")
                    .AddAppLogoOverride(new Uri(iconFilePath + "toastIcons\\green.png"));
                    builder.Show();
                }
                else
                {
                    Logger.Log4Net.log4galtezo.Warn("Socket already disconnected");
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Socket disconnect olurken hata: " + ex);
            }
        }



        /// <summary>
        /// Raised by the client when the connection drops. It logs the reason string and shows the
        /// dropped-connection status. An exception is written to the console and rethrown to the
        /// client that raised the event.
        /// </summary>
        private void Socket_OnDisconnected(object sender, string e)
        {
            try
            {
                Logger.Log4Net.log4galtezo.Info($"Socket Disconnected from socketConnection. Reason:" + e);
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                              new Action(() =>

                              {
                                  UpdateConnectionStatus("Bağlantı Koparıldı.");
                              }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex); throw;
            }
        }

        /// <summary>
        /// Raised on each successful connect, including reconnects, so the room values stored by
        /// socketConnection are sent again every time.
        /// </summary>
        public async void Socket_OnConnected(object sender, EventArgs e)
        {
            try
            {
                Logger.Log4Net.log4galtezo.Info("Socket bağlantısı başarılı.");

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                                                  new Action(() =>

                                                  {
                                                      UpdateConnectionStatus("Bağlandı");
                                                  }));

                // The payload is built by string interpolation. For example, ct "a", iv "b" and s
                // "c" produce {"ct":"a","iv":"b","s":"c"}. Empty fields give empty strings in the
                // JSON.
                await (sender as SocketIO)?.EmitAsync("room", $"{{\"ct\":\"{ct}\",\"iv\":\"{iv}\",\"s\":\"{s}\"}}");
            }
            catch (Exception ex)
            {

                Logger.Log4Net.log4galtezo.Error("room bilgisi gönderilirken hata ile karsılasıldı." + ex.Message);

            }


        }

        /// <summary>
        /// Handles "oturum" messages. It finds the directory of the process named in processName,
        /// starts the executable in that folder with a shutdown argument, and then shuts this
        /// application down. A null or empty payload does nothing. A payload that is not a JSON
        /// array throws, and the outer catch logs it. The method finishes its work synchronously
        /// and returns an already-completed task.
        /// </summary>
        public Task ShutdownAsistan(string responsefromsocket)
        {
            if (!string.IsNullOrEmpty(responsefromsocket))
            {
                try
                {
                    foreach (var item in JArray.Parse(responsefromsocket).Children<JObject>())
                    {
                        dynamic deserializedjson = JObject.Parse(item.ToString());
                        if (deserializedjson.type == "oturum")
                        {
                            Logger.Log4Net.log4galtezo.Info(responsefromsocket);
                            string datatobeparsed = deserializedjson.agent;
                            string directoryPath = "";
                            string processName = "Galtezo";

                            Process[] processes = Process.GetProcessesByName(processName);

                            // directoryPath is overwritten for each matching process, so the last
                            // one whose path can be read wins. If none match, it stays empty and
                            // Path.Combine yields just the bare file name.
                            if (processes.Length > 0)
                            {
                                foreach (Process process in processes)
                                {
                                    try
                                    {
                                        // Reading MainModule can throw, for example when access is
                                        // denied. The inner catch logs that and moves on to the
                                        // next process.
                                        string exePath = process.MainModule?.FileName;
                                        if (exePath != null)
                                        {
                                            directoryPath = Path.GetDirectoryName(exePath);

                                            Logger.Log4Net.log4galtezo.Info($"Working Directory of {processName}: {directoryPath}");
                                        }
                                        else
                                        {
                                            Logger.Log4Net.log4galtezo.Error($"Could not retrieve the process path for {processName}");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Log4Net.log4galtezo.Error("An error occurred: " + ex.Message);
                                    }
                                }
                            }
                            else
                            {
                                Logger.Log4Net.log4galtezo.Error($"No process with the name '{processName}' is currently running.");
                            }
                            ProcessStartInfo processinfo = new ProcessStartInfo
                            {
                                CreateNoWindow = true,
                                WorkingDirectory = directoryPath,
                                WindowStyle = ProcessWindowStyle.Hidden,
                                FileName = Path.Combine(directoryPath, "Galtezo.exe"),
                                Arguments = "\"galtezo:galtezoshutdown=<line> <shutdown>true</shutdown> </line>\"",
                                UseShellExecute = false
                            };
                            try
                            {
                                // A failed start is only logged; the shutdown below still happens.
                                Process.Start(processinfo);
                            }
                            catch (Exception ex)
                            {
                                Logger.Log4Net.log4galtezo.Error($"An error occurred: {ex.Message}");
                            }
                            // Application.Shutdown has to run on the dispatcher's thread, so it is
                            // marshalled there and runs after the start attempt, whatever its
                            // result.
                            Application.Current.Dispatcher.Invoke(new Action(() => Application.Current.Shutdown()));

                        }
                    }

                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Galtezo soket ile kapatılırken hata oldu. " + ex.Message);
                }
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Handles "agent" messages by copying each entry of agent.ext into static CallCheck
        /// fields. With several entries, the last one's values remain. A property missing from an
        /// entry reads as null through dynamic and is stored as null. number is only logged.
        /// </summary>
        public async Task GetExtensionInfo(string responsefromsocket)
        {
            // A payload that is not a JSON array is logged and skipped, so the handlers after it
            // in the message callback still run.
            JArray items;
            try
            {
                items = JArray.Parse(responsefromsocket);
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Soketten gelen agent mesajı okunamadı: " + ex.Message);
                return;
            }
            foreach (var item in items.Children<JObject>())
            {
                // Each array item has its own try, so one malformed item is logged and the rest
                // are still processed. A missing agent or ext makes the foreach throw and lands
                // here.
                try
                {
                    dynamic deserializedjson = JObject.Parse(item.ToString());
                    if (deserializedjson.type == "agent")
                    {
                        dynamic datatobeparsed = deserializedjson.agent;

                        foreach (var element2 in datatobeparsed.ext)
                        {
                            var inq = element2.inq;
                            var inbc = element2.inbc;
                            var chat = element2.chat;
                            // out is a C# keyword, so the @ prefix is needed to read the JSON
                            // property of that name.
                            var out1 = element2.@out;
                            var outn = element2.outn;
                            var incall = element2.incall;
                            var number = element2.number;


                            Logger.Log4Net.log4galtezo.Debug($"in queue:{inq}--incomming chat bot:{inbc}---chat:{chat}--outcomming:{out1}--outcomming2:{outn}--incomming call:{incall}--numbers:{number}.");

                            CallCheck.inqueue = inq;
                            CallCheck.inboundChatBot = inbc;
                            CallCheck.chat = chat;
                            CallCheck.outgoingcall = out1;
                            CallCheck.outgoingcall1 = outn;
                            CallCheck.letinbound = incall;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log4Net.log4galtezo.Error("Galtezo getqueue info bilgisi çekilirken  olurken hata: " + ex.Message);
                }

            };
        }

        /// <summary>
        /// Handles "kuyruk" messages. It matches each queue entry's id against the stored s, ct and
        /// iv values and writes the entry's count as a string into the matching CallCheck field.
        /// Parse failures go to BitlyURLShortener.LogHandling rather than the log4net logger.
        /// </summary>
        public async Task GetQueueInfo(string responsefromsocket)
        {
            JArray items;
            try
            {
                items = JArray.Parse(responsefromsocket);
            }
            catch (Exception ex)
            {
                BitlyURLShortener.LogHandling("Soketten gelen kuyruk mesajı okunamadı: " + ex.Message);
                return;
            }
            foreach (var item in items.Children<JObject>())
            {

                try
                {
                    dynamic deserializedjson = JObject.Parse(item.ToString());
                    if (deserializedjson.type == "kuyruk")
                    {
                        dynamic datatobeparsed2 = deserializedjson.queue;

                        // The queue value is reparsed from its string form, so it must be a JSON
                        // array. An object or a missing value throws and is logged by the catch
                        // below.
                        var customers = JArray.Parse(datatobeparsed2.ToString());
                        foreach (var customer in customers)
                        {
                            // A missing id or count falls back to the JValue "0", so the
                            // comparisons below still run and count.ToString() gives "0".
                            var id = customer["id"] ?? "0";
                            var count = customer["count"] ?? "0";
                            Logger.Log4Net.log4galtezo.Debug($"ID:{id} Count:{count}");

                            // The comparisons run in the order s, ct, iv, and the first match
                            // wins. For example, with s "12", the entry {"id":12,"count":3} gives
                            // id.ToString() "12" and sets queueFromSocket to "3". An id matching
                            // none of them changes nothing.
                            if (s == id.ToString())
                            {
                                CallCheck.queueFromSocket = count.ToString();
                                Logger.Log4Net.log4galtezo.Debug($"Queue ID:{id} Count:{count} From Socket");
                            }
                            else if (ct == id.ToString())
                            {
                                CallCheck.chatFromSocket = count.ToString();
                                // The chat count is written to two fields, so readers of either
                                // see the same value.
                                CallCheck.chatIncomingFromSocket = count.ToString();
                                Logger.Log4Net.log4galtezo.Debug($"Chat ID:{id} Count:{count} From Socket");
                            }
                            else if (iv == id.ToString())
                            {
                                CallCheck.inboundChatBotFromSocket = count.ToString();
                                Logger.Log4Net.log4galtezo.Debug($"Inbound chat bot  ID:{id} Count:{count} From Socket");
                            }

                            // Logged after every entry, whether or not this entry changed the
                            // queue value.
                            Logger.Log4Net.log4galtezo.Debug($"Queue currently {CallCheck.queueFromSocket}.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    BitlyURLShortener.LogHandling("Altavel ile queue bilgisi çekilirken  olurken hata: " + ex.Message);
                }

            };


        }

    }
}
