/*
 * Talks to an HTTP service under a caller-supplied base URL. Three methods read its /queuestats
 * JSON into queue names, name-to-number pairs or per-queue waiting-caller counts; one reads
 * /breaktype as a string map; one sends an /agentpause request and returns its status. Each method
 * sets the process-wide certificate callback, builds the query string by concatenation, issues a
 * GET with a fresh HttpClient and parses the body with Json.NET. The queue methods clear and
 * refill collections held on the instance, so overlapping calls on one instance share and
 * overwrite that state. Failures are caught and turned into an empty result instead of being
 * thrown.
 */
using Hardcodet.Wpf.TaskbarNotification;
using log4net;
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Net.Security;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TorriTec.Logger;
using TorriTec.ViewModel;
using static TorriTec.Logger.Log4Net;
using System.Diagnostics;

namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        /// <summary>
        /// Builds a new ViewModelLocator on every read and returns its MainViewModel, so each
        /// access goes through a fresh locator.
        /// </summary>
        public MainViewModel mainvmrenravel => new TorriTec.ViewModel.ViewModelLocator().MainViewModel;

        string socketaddr, socketroom;

        ToastContentBuilder builder;

        public string responsefromsocket;

        /// <summary>
        /// On .NET Framework this attribute lets the catch (Exception) below also receive
        /// corrupted-state exceptions such as access violations, which would otherwise bypass it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<List<string>> GetQueueList4OperationsAsync(string URL,string username,string password,string crmid)
        {
            try
            {
                // The shared list is cleared and then returned itself, so a list handed out by an
                // earlier call is emptied and refilled by the next one.
                renravelqueuelist.Clear();

                // Replaces the static, process-wide validation callback on every call; it accepts
                // a server certificate only when the policy check reports no errors.
                ServicePointManager.ServerCertificateValidationCallback = (e, k, s, ks) => ks == SslPolicyErrors.None;
                using (var client = new HttpClient())
                {
                    var uri = new Uri(URL + "/queuestats" + "?");

                    // ConfigureAwait(false) lets the rest of the method, including changes to the
                    // shared list, run on a thread-pool thread rather than the WPF UI thread.
                    var response = await client.GetAsync(uri).ConfigureAwait(false);
                    // The status code is not checked, so an error body is parsed like a success;
                    // if it is not the expected JSON, the parse throws and the catch returns an
                    // empty list.
                    var responseText = await response.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(responseText))
                    {
                        dynamic jsonObject = JObject.Parse(responseText.ToString());
                        dynamic jarray = jsonObject.queues;
                        // The "queues" value is turned back into text and parsed again as an
                        // array; only its object elements are visited.
                        foreach (JObject obj in ((JArray)JArray.Parse(jarray.ToString())).Children<JObject>())
                        {
                            foreach (JProperty singleProp in obj.Properties())
                            {
                                string name = singleProp.Name;
                                string value = singleProp.Value.ToString();
                                if (!string.IsNullOrEmpty(name) && name.Equals("queuename"))
                                {
                                    // Replace removes every "queue-" in the value, not just a
                                    // leading one; for example "queue-sales" is added as "sales".
                                    renravelqueuelist.Add(value.Replace("queue-", ""));
                                }
                            }
                        }
                    }

                    return renravelqueuelist;
                }
            }
            catch (WebException w)
            {
                log4galtezo.Error("Kuyruk listesini get yöntemiyle elde ederken hata ile karşılaşıldı " + w.ToString());
                return new List<string>();
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Kuyruk listesini get yöntemiyle elde ederken hata ile karşılaşıldı " + ex.ToString());
                return new List<string>();
            }
        }

        [HandleProcessCorruptedStateExceptions]
        public async Task<Dictionary<string,string>> GetQueueListWithQueueNum4OperationsAsync(string URL, string username, string password, string crmid)
        {
            try
            {
                // The dictionary is cleared and then returned itself, so a caller's earlier result
                // changes on the next call.
                renravelqueuelistwithqueuenum.Clear();

                ServicePointManager.ServerCertificateValidationCallback = (e, k, s, ks) => ks == SslPolicyErrors.None;
                using (var client = new HttpClient())
                {
                    string uridata = URL + "/queuestats" + "?";

                    if (!string.IsNullOrEmpty(username))
                    {
                        // The username is appended without a leading "&". With only a password and
                        // crm id set, the URL becomes "…/queuestats?&password=p&crm_id=c". Values
                        // are inserted without escaping.
                        uridata = uridata + "username=" + username;
                    }
                    if (!string.IsNullOrEmpty(password))
                    {
                        uridata = uridata + "&password=" + password;
                    }
                    if (!string.IsNullOrEmpty(crmid))
                    {
                        uridata = uridata + "&crm_id=" + crmid;
                    }

                    var uri = new Uri(uridata);

                    var response = await client.GetAsync(uri).ConfigureAwait(false);
                    var responseText = await response.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(responseText))
                    {
                        dynamic jsonObject = JObject.Parse(responseText.ToString());
                        dynamic jarray = jsonObject.queues;
                        foreach (JObject obj in ((JArray)JArray.Parse(jarray.ToString())).Children<JObject>())
                        {
                            // Reset for each queue object, so values from one queue never carry
                            // into the next.
                            string qname = string.Empty, qnum = string.Empty;
                            foreach (JProperty singleProp in obj.Properties())
                            {
                                string name = singleProp.Name;
                                string value = singleProp.Value.ToString();
                                if (!string.IsNullOrEmpty(name) && name.Equals("queuename"))
                                {
                                    qname = value;
                                }

                                if (!string.IsNullOrEmpty(name) && name.Equals("queuenum"))
                                {
                                    qnum = value;
                                }
                            }

                            // A queue is kept only if it has both a name and a number. The key
                            // keeps any "queue-" text, unlike the other queue methods, and a
                            // repeated name keeps the last number seen.
                            if (!string.IsNullOrEmpty(qname) && !string.IsNullOrEmpty(qnum))
                            {
                                renravelqueuelistwithqueuenum[qname] = qnum;
                            }
                        }
                    }

                    return renravelqueuelistwithqueuenum;
                }
            }
            catch (WebException w)
            {
                log4galtezo.Error("Kuyruk listesini numaralarıyla birlikte  get yöntemiyle elde ederken hata ile karşılaşıldı " + w.ToString());
                return new Dictionary<string, string>();
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Kuyruk listesini numaralarıyla birlikte get yöntemiyle elde ederken hata ile karşılaşıldı " + ex.ToString());
                return new Dictionary<string, string>();
            }
        }

        [HandleProcessCorruptedStateExceptions]
        public async Task<Dictionary<string, string>> GetQueueListAndWaiters4OperationsAsync(string URL, string username, string password, string crmid)
        {
            try
            {
                // The per-queue count map is cleared first; the method returns a copy of it, not
                // the field itself.
                renravelqueueandwaitersmap.Clear();

                ServicePointManager.ServerCertificateValidationCallback = (e, k, s, ks) => ks == SslPolicyErrors.None;
                using (var client = new HttpClient())
                {
                    string uridata = URL + "/queuestats" + "?";

                    if (!string.IsNullOrEmpty(username))
                    {
                        uridata = uridata + "username=" + username;
                    }
                    if (!string.IsNullOrEmpty(password))
                    {
                        uridata = uridata + "&password=" + password;
                    }
                    if (!string.IsNullOrEmpty(crmid))
                    {
                        uridata = uridata + "&crm_id=" + crmid;
                    }

                    var uri = new Uri(uridata);

                    var response = await client.GetAsync(uri).ConfigureAwait(false);
                    var responseText = await response.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(responseText))
                    {
                        dynamic jsonObject = JObject.Parse(responseText.ToString());
                        dynamic jarray = jsonObject.queues;
                        foreach (JObject obj in ((JArray)JArray.Parse(jarray.ToString())).Children<JObject>())
                        {
                            // The shared caller list is emptied for each queue, so each count
                            // covers only that queue's callers.
                            callerslist.Clear();
                            foreach (JProperty singleProp in obj.Properties())
                            {
                                string name = singleProp.Name;
                                string value = singleProp.Value.ToString();

                                if (!string.IsNullOrEmpty(name) && name.Equals("queuename"))
                                {
                                    // waitersqueuename is not reset for each queue. An object
                                    // without "queuename" writes its count under the previous
                                    // queue's name, overwriting that entry.
                                    waitersqueuename = value.Replace("queue-", "");
                                }

                                // "callers" must be a JSON object whose property names are the
                                // waiting callers. If it holds an array or other non-object value,
                                // JObject.Parse throws and the whole method returns an empty map.
                                if (!string.IsNullOrEmpty(name) && name.Equals("callers"))
                                {
                                    foreach (JProperty calleer in JObject.Parse(value.ToString()).Properties())
                                    {
                                        callerslist.Add(calleer.Name.ToString());
                                    }
                                }
                            }
                            // Stores the count as text. For example, a queue "queue-support" with
                            // callers {"a":…, "b":…} becomes support → "2". A queue without a
                            // "callers" key gets "0".
                            renravelqueueandwaitersmap[waitersqueuename] = callerslist.Count().ToString();
                        }
                        renravelqueueandwaitersmap.ToDictionary(k => k.Key, k => int.Parse(k.Value));
                        renravelqueueandwaitersmap.OrderBy(x => x.Value);

                        // Returns a new dictionary copied from the field, so later calls do not
                        // change this result.
                        return renravelqueueandwaitersmap.ToDictionary(k => k.Key, k => k.Value.ToString());
                    }

                    // Reached only when the response body is empty.
                    return new Dictionary<string, string>();
                }
            }
            catch (HttpRequestException e)
            {
                log4galtezo.Error("Kuyruk listesi ve bekleyen sayısını get yöntemiyle elde ederken hata ile karşılaşıldı " + e.ToString());
                return new Dictionary<string, string>();
            }
            catch (WebException w)
            {
                log4galtezo.Error("Kuyruk listesi ve bekleyen sayısını get yöntemiyle elde ederken hata ile karşılaşıldı " + w.ToString());
                return new Dictionary<string, string>();
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Kuyruk listesi ve bekleyen sayısını get yöntemiyle elde ederken hata ile karşılaşıldı " + ex.ToString());
                return new Dictionary<string, string>();
            }
        }

        [HandleProcessCorruptedStateExceptions]
        public async Task<Dictionary<string,string>> GetBreakList4OperationsAsync(string URL, string username, string password, string crmid)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = (e, k, s, ks) => ks == SslPolicyErrors.None;
                using (var client = new HttpClient())
                {
                    // Uses the same query layout as the queue methods, so the same missing "&"
                    // after "?" applies when no username is given.
                    string uridata = URL + "/breaktype" + "?";

                    if (!string.IsNullOrEmpty(username))
                    {
                        uridata = uridata + "username=" + username;
                    }
                    if (!string.IsNullOrEmpty(password))
                    {
                        uridata = uridata + "&password=" + password;
                    }
                    if (!string.IsNullOrEmpty(crmid))
                    {
                        uridata = uridata + "&crm_id=" + crmid;
                    }

                    var uri =  new Uri(uridata);

                    var response = await client.GetAsync(uri).ConfigureAwait(false);
                    // The whole body must be a flat JSON object of string values. An empty body
                    // deserialises to null, so callers may receive null rather than an empty map.
                    return JsonConvert.DeserializeObject<Dictionary<string,string>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (WebException)
            {
                return new Dictionary<string, string>();
            }
            catch(Exception)
            {
                return new Dictionary<string, string>();
            }
        }


        [HandleProcessCorruptedStateExceptions]
        public async Task<string> AgentPauseOrContinue(string URL, string username, string password, string crmid, string exten, string paused, string queue, string reason)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = (e, k, s, ks) => ks == SslPolicyErrors.None;
                using (var client = new HttpClient())
                {
                    // Every parameter, including the first, is added with a leading "&". For
                    // example, exten 101, queue sales and paused true give
                    // "…/agentpause?&exten=101&queue=sales&paused=true". The username, password
                    // and crmid arguments are not sent.
                    string uridata = URL + "/agentpause" + "?";

                    if (!string.IsNullOrEmpty(exten))
                    {
                        uridata = uridata + "&exten=" + exten;
                    }
                    if (!string.IsNullOrEmpty(queue))
                    {
                        uridata = uridata + "&queue=" + queue;
                    }
                    if (!string.IsNullOrEmpty(paused))
                    {
                        uridata = uridata + "&paused=" + paused;
                    }
                    if (!string.IsNullOrEmpty(reason))
                    {
                        uridata = uridata + "&reason=" + reason;
                    }

                    var uri = new Uri(uridata);

                    var response = await client.GetAsync(uri).ConfigureAwait(false);
                    var responseText = await response.Content.ReadAsStringAsync();

                    // Logs the raw response at debug level before parsing, so the body can still
                    // be inspected when the parse fails.
                    log4galtezo.Debug("Agent Giriş veya Çıkış ekranı agentpausestatus bilgisi tüm JSON " + responseText);

                    if (!string.IsNullOrEmpty(responseText))
                    {
                        // Reads the top-level "status" member through dynamic. If it is missing,
                        // calling ToString on the null result throws, and the catch returns an
                        // empty string.
                        string responserw = ((dynamic)JObject.Parse(responseText.ToString())).status.ToString();

                        log4galtezo.Debug("Agent Giriş veya Çıkış ekranı agentpausestatus bilgisi durum kodu " + responserw.ToString());

                        return responserw.ToString();
                    }
                    // An empty string stands for both "no body" and "request failed", so callers
                    // cannot tell those apart from the return value.
                    return string.Empty;
                }
            }
            catch (WebException w)
            {
                log4galtezo.Error("Agent Pause veya Unpause yapılırken hata ile karşılaşıldı " + w.ToString());
                return string.Empty;
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Agent Pause veya Unpause yapılırken hata ile karşılaşıldı  " + ex.ToString());
                return string.Empty;
            }
        }

    }
}
