/*
 * Provides one shared object for talking to a remote HTTP service while a socket.io connection is
 * open: it fetches queue names and break types, and sets an agent's pause state and queue
 * membership. Every public method takes the same path: check that `socket` exists and is
 * connected, set the certificate validation callback, refresh the token when the stored expiry
 * time has passed, POST to the caller's URL with a bearer header, then parse the JSON reply. The
 * queue and break lists are written into list fields the class shares across calls. Failures are
 * logged and turned into an empty list or empty string. Callers get the object through
 * `Instance()`.
 */
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.Toolkit.Uwp.Notifications;
using CalveTec.Logger;
using CalveTec.ViewModel;
using CalveTec.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CalveTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        /// <summary>
        /// singleton instance. uygulama içerisinde bir defa new'lenir
        /// </summary>
        private static SantralIntegrators singleton;
        /// <summary>
        /// Built once per instance by joining the roaming AppData folder with a fixed relative
        /// folder; the trailing backslash lets file names be appended directly.
        /// </summary>
        private string iconFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evbenex\Galtezo\netgsmresources\");
        public String keyxmlstring { get; private set; }
        public String keyxmlstring2 { get; private set; }
        public String newphoneline { get; private set; }
        public SocketIO socket { get; private set; }
        private ToastContentBuilder builder;
        public string ct;
        public string iv;
        public string s;
        public string responsefromsocket;
        public static int queuebekleyen;
        /// <summary>
        /// servisten gelen token ve expiretime
        /// </summary>
        public String expire { get; private set; }
        public String is_alive { get; private set; }
        public DateTime timetoExpire { get; private set; }


        public Dictionary<string, int> queuecallers { get; private set; }
        /// <summary>
        /// Created together with the instance, so readers can use it without a null check; as a
        /// public field, any class can replace or change it.
        /// </summary>
        public Dictionary<string, string> santralagentsinbreakmap = new Dictionary<string, string>();

        /// <summary>
        /// Private, so `Instance()` is the only way to get an object of this class.
        /// </summary>
        private SantralIntegrators()
        {
            
        }

        /// <summary>
        /// Creates the object lazily on the first call and returns that same object on every later
        /// call.
        /// </summary>
        public static SantralIntegrators Instance()
        {
            if (singleton == null)
            {
                singleton = new SantralIntegrators();
            }
           
            return singleton;
        }

        /// <summary>
        /// On .NET Framework this attribute lets the `catch (Exception)` below receive
        /// corrupted-state exceptions too, so they are logged rather than ending the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<List<string>> GetQueueList4OperationsAsync(string URL)
        {

            try
            {
               // The shared list is emptied first, through the UI dispatcher, so a call that fails
               // or finds the socket down does not leave stale names behind.
               Application.Current.Dispatcher.Invoke(new Action(() =>
                    { renravelqueuelist.Clear(); }));
                if (socket != null)
                {
                    if (socket.Connected == true)
                    {
                        // Accepts a server certificate only when there are no SSL policy errors;
                        // the callback is a static setting, so it applies beyond this one request.
                        ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(
                        (sender1, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
                        using (var client = new HttpClient())
                        {
                            

                            var newTime = DateTime.Now;
                            // The expiry check runs before the header is built. A token that
                            // `createToken` refreshes is therefore read from `Settings.Token` on
                            // the following lines of this same request.
                            if (Properties.Settings.Default.ExpireTime < newTime)
                            {
                                await createToken();
                            }

                            var uri = new Uri(URL);
                            var request = new HttpRequestMessage(HttpMethod.Post, uri);
                            request.Headers.Add("Authorization", "Bearer " + Properties.Settings.Default.Token);
                            // `ConfigureAwait(false)` lets the code after this line run off the UI
                            // thread, which is why the list changes below go through
                            // `Dispatcher.Invoke`.
                            var response = await client.SendAsync(request).ConfigureAwait(false);
                            string s = await response.Content.ReadAsStringAsync();
                            if (!string.IsNullOrEmpty(s))
                            {
                                
                                // Expects a body such as
                                // `{"queues":[{"queuename":"queue-sales",...},...]}`; every other
                                // property of each queue object is read but ignored.
                                var quelist = JObject.Parse(s.ToString())["queues"];
                               
                                JArray queuesjson = JArray.Parse(quelist.ToString());
                                foreach (JObject queuekeyvalue in queuesjson.Children<JObject>())
                                {
                                    foreach (JProperty property in queuekeyvalue.Properties())
                                    {
                                        string name = property.Name;
                                        string value = property.Value.ToString();
                                        if (!String.IsNullOrEmpty(name) && name.Equals("queuename"))
                                        {
                                            // When `RegisterName` is longer than 11 characters,
                                            // the first 17 characters of the queue name are
                                            // dropped. Otherwise only the "queue-" text is
                                            // removed, so "queue-sales" becomes "sales". A name
                                            // shorter than 17 characters makes `Substring` throw,
                                            // and the catch below then returns an empty list while
                                            // the entries added so far stay in the shared list.
                                            if(Properties.Settings.Default.RegisterName.Length > 11)
                                            {
                                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                                { renravelqueuelist.Add(value.Substring(17)); }));

                                            }
                                            else
                                            {
                                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                                { renravelqueuelist.Add(value.Replace("queue-", "")); }));
                                            }
                                        }
                                        
                                    }
                                }

                            }
                            // Returns the shared field itself, not a copy, so the caller sees
                            // later changes made by the next call; a body that is empty returns
                            // the list as it was just cleared.
                            return renravelqueuelist;
                        }
                    }
                    else
                    {
                        // When the socket is disconnected, a fresh empty list is returned and no
                        // request is sent.
                        return new List<string>();
                    }
                }
                else
                {
                    return new List<string>();
                }
            }
            catch (WebException webExp)
            {
                // Every failure, including JSON parse errors and a missing "queues" key, ends in a
                // logged message and an empty list.
                Log4Net.log4galtezo.Error("Kuyruk listesini get yöntemiyle elde ederken hata ile karşılaşıldı " + webExp.Message);
                return new List<string>();
            }
            catch (Exception e)
            {
                Log4Net.log4galtezo.Error("Kuyruk listesini get yöntemiyle elde ederken hata ile karşılaşıldı " + e.Message);
                return new List<string>();
            }

        }

        /// <summary>
        /// Fills `molaidlist` with break ids and `molalist` with "description,id" entries from a
        /// reply whose top-level keys are "0", "1", and so on, then returns `molalist`.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<List<string>> GetBreakList4OperationsAsync(string URL)
        {

            try
            {

                if (socket != null)
                {
                    if (socket.Connected == true)
                    {
                        ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(
                        (sender1, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
                        using (var client = new HttpClient())
                        {


                            var newTime = DateTime.Now;
                            if (Properties.Settings.Default.ExpireTime < newTime)
                            {
                                await createToken();
                            }

                            var uri = new Uri(URL);
                            var request = new HttpRequestMessage(HttpMethod.Post, uri);
                            request.Headers.Add("Authorization", "Bearer " + Properties.Settings.Default.Token);
                            var response = await client.SendAsync(request).ConfigureAwait(false);
                            string s = await response.Content.ReadAsStringAsync();
                            if (!string.IsNullOrEmpty(s))
                            {

                                var breaks = JObject.Parse(s.ToString());
                                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Parse(s);
                                // Both lists are cleared only once a non-empty reply has arrived,
                                // so an empty reply leaves the previous contents in place.
                                molaidlist.Clear();
                                molalist.Clear();
                                int i = 0;
                                // Reads the keys "0" up to `Count`-2. A reply with four top-level
                                // properties makes `i` run 0, 1, 2, so three entries are read. A
                                // missing numbered key makes the indexer return null, which throws
                                // and lands in the catch.
                                while (i < obj.Count - 1)
                                {

                                    var id = obj[i.ToString()]["id"].ToString();
                                    var message = obj[i.ToString()]["aciklama"].ToString();
                                    i++;
                                    molaidlist.Add(id);
                                    // An entry with aciklama "Lunch" and id "3" becomes "Lunch,3";
                                    // the id is also kept on its own at the same index in
                                    // `molaidlist`.
                                    molalist.Add(message+","+id);                              
                                    Log4Net.log4galtezo.Debug("Molalar:" + message+"id:");


                                }
                                return molalist;

                            }
                            else
                            {
                                // Returns the shared list unchanged, with whatever the last
                                // successful call put in it.
                                return molalist;
                            }

                        }
                    }
                    else
                    {
                        return new List<string>();
                    }
                }
                else
                {
                    // No socket object yet: an empty list is returned without a request.
                    return new List<string>();
                }
            }
            catch (WebException webExp)
            {
                Log4Net.log4galtezo.Error("Mola listesini post yöntemiyle elde ederken hata ile karşılaşıldı " + webExp.Message);
                return new List<string>();
            }
            catch (Exception e)
            {
                Log4Net.log4galtezo.Error("Mola listesini post yöntemiyle elde ederken hata ile karşılaşıldı " + e.Message);
                return new List<string>();
            }

        }
        /// <summary>
        /// Sends the pause value and returns the service's "status" field as text. It returns an
        /// empty string when the socket is down, the body is empty, or any step throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<string> AgentPauseOrContinue(string URL, string paused)
        {

            try
            {

                if (socket != null)
                {
                    if (socket.Connected == true)
                    {
                        ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(
                        (sender1, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
                        using (var client = new HttpClient())
                        {


                            var newTime = DateTime.Now;
                            if (Properties.Settings.Default.ExpireTime < newTime)
                            {
                                await createToken();
                            }

                            
                            var uri = new Uri(URL);
                            var request = new HttpRequestMessage(HttpMethod.Post, uri);
                            request.Headers.Add("Authorization", "Bearer " + Properties.Settings.Default.Token);
                            // `paused` is inserted without quotes, so it must already be a JSON
                            // literal. "true" gives `{"mola": true}`, while plain text would make
                            // the body invalid JSON.
                            request.Content = new StringContent("{\"mola\": "+ paused + "}", Encoding.UTF8, "application/json");
                            var response = await client.SendAsync(request);
                            string s = await response.Content.ReadAsStringAsync();
                            Log4Net.log4galtezo.Debug("Agent Giriş veya Çıkış ekranı agentpausestatus bilgisi tüm JSON "+s);
                            if (!string.IsNullOrEmpty(s))
                            {

                                var breakstatus = JObject.Parse(s.ToString());
                                // A reply with no "status" key makes the indexer return null, and
                                // `ToString` then throws into the catch, giving an empty string.
                                string status =breakstatus["status"].ToString();
                                Log4Net.log4galtezo.Debug("Agent Giriş veya Çıkış ekranı agentpausestatus bilgisi durum kodu " + status.ToString());
                                return status.ToString();

                            }
                            else
                            {
                                // Empty string stands for "no answer", and the caller cannot tell
                                // this case apart from a socket that is down or an exception.
                                return string.Empty;
                            }

                        }
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (WebException webExp)
            {
                Log4Net.log4galtezo.Error("Agent Pause veya Unpause yapılırken hata ile karşılaşıldı " + webExp.Message);
                return string.Empty;
            }
            catch (Exception e)
            {
                Log4Net.log4galtezo.Error("Agent Pause veya Unpause yapılırken hata ile karşılaşıldı  " + e.Message);
                return string.Empty;
            }

        }

        /// <summary>
        /// Adds the agent to a queue or removes it, depending on `loginoroff`, and returns the
        /// reply's "status" text, or an empty string on any of the same failures as the pause call.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<string> AgentLoginOrLogoff(string URL, string queue, string loginoroff)
        {

            try
            {

                if (socket != null)
                {
                    if (socket.Connected == true)
                    {
                        ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(
                        (sender1, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
                        using (var client = new HttpClient())
                        {


                            var newTime = DateTime.Now;
                            if (Properties.Settings.Default.ExpireTime < newTime)
                            {
                                await createToken();
                            }


                            var uri = new Uri(URL);
                            var request = new HttpRequestMessage(HttpMethod.Post, uri);
                            request.Headers.Add("Authorization", "Bearer " + Properties.Settings.Default.Token);
                            // `queue` is wrapped in quotes but `loginoroff` is not. With queue
                            // "sales" and loginoroff "1", the body is `{"kuyruk":"sales",  "islem"
                            // :1}`, so `loginoroff` must be a JSON literal.
                            request.Content = new StringContent("{\"kuyruk\":\"" + queue + "\",  \"islem\" :" + loginoroff + "}", Encoding.UTF8, "application/json");
                            var response = await client.SendAsync(request);
                            string s = await response.Content.ReadAsStringAsync();
                            Log4Net.log4galtezo.Debug("Agent Kuyruğa Giriş veya Çıkış ekranı agentpausestatus bilgisi tüm JSON " + s);
                            if (!string.IsNullOrEmpty(s))
                            {

                                var breakstatus = JObject.Parse(s.ToString());
                                // The status is returned as plain text, so the caller compares
                                // strings to judge success.
                                string status = breakstatus["status"].ToString();
                                Log4Net.log4galtezo.Debug("Agent Kuyruğa Giriş veya Çıkış ekranı agentpausestatus bilgisi durum kodu " + status.ToString());
                                return status.ToString();

                            }
                            else
                            {
                                return string.Empty;
                            }

                        }
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (WebException webExp)
            {
                // Logged with the exception message only; the caller just receives an empty
                // string.
                Log4Net.log4galtezo.Error("Agent Login veya Logoff yapılırken hata ile karşılaşıldı " + webExp.Message);
                return string.Empty;
            }
            catch (Exception e)
            {
                Log4Net.log4galtezo.Error("Agent Login veya Logoff yapılırken hata ile karşılaşıldı  " + e.Message);
                return string.Empty;
            }

        }
    }
}
