/*
 * Asks a telephony server's queue statistics endpoint which queue a given extension is paused in,
 * and returns that queue's name or an empty string. The single method downloads the JSON, walks
 * each queue's agents, and stops at the first agent entry whose name matches the extension. Errors
 * are logged and also end in an empty string, so callers never see an exception.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using TorriTec.Logger;
using TorriTec.Model;


namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        /// <summary>
        /// On .NET Framework this attribute lets the catch blocks below also receive
        /// corrupted-state exceptions, keeping the empty-string-on-failure rule.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<string> GetQueueSituationOfAgent4OperationsAsync(string URL, string username, string password, string crmid, string queriedqueuename, string extenname)
        {
            try
            {
                // Sets a process-wide callback that accepts a server certificate only when it has
                // no SSL policy errors.
                ServicePointManager.ServerCertificateValidationCallback = (e, k, s, t) => t == SslPolicyErrors.None;
                using (var client = new System.Net.Http.HttpClient())
                {
                    // The endpoint is the given base URL with "/queuestats?" appended.
                    Uri uri_ = new Uri(URL + "/queuestats?");
                    var response = await client.GetAsync(uri_).ConfigureAwait(false);
                    string jsonData = await response.Content.ReadAsStringAsync();
                    // An empty body skips parsing and falls through to the empty result.
                    if (!string.IsNullOrEmpty(jsonData))
                    {
                        // Expects a top-level "queues" array, each item an object with "queuename"
                        // and "agents".
                        var askOperations = ((dynamic)JObject.Parse(jsonData.ToString())).queues;
                        foreach (var queues in ((JArray)JArray.Parse(askOperations.ToString())).Children<JObject>())
                        {
                            foreach (JProperty queuename in queues.Properties())
                            {
                                string getqueuename = queuename.Name.ToString();
                                string queuenamevalue = queuename.Value.ToString();
                                // The agent scan runs once per queue, when its "queuename"
                                // property is reached; that property's value is what gets
                                // returned.
                                if (!string.IsNullOrEmpty(getqueuename) && getqueuename.Equals("queuename"))
                                {
                                    var agents = ((dynamic)JObject.Parse(queues.ToString())).agents;
                                    foreach (var agentitems in ((JArray)JArray.Parse(agents.ToString())).Children<JObject>())
                                    {
                                        dynamic agent = JObject.Parse(agentitems.ToString());
                                        // The first agent entry equal to the extension decides the
                                        // outcome, even if later queues also list it.
                                        if (agent != null && agent.agent == extenname)
                                        {
                                            var pausedstatus = agent.paused;
                                            // For example, an entry with agent "1001" and paused
                                            // "true" in queue "sales" returns "sales"; any other
                                            // paused text returns empty.
                                            if (pausedstatus.ToString().Equals("true"))
                                            {
                                                return queuenamevalue.ToString();
                                            }
                                            else
                                            {
                                                return string.Empty;
                                            }
                                        }                                        
                                    }
                                }
                            }
                        }
                    }
                    // Reached when no agent entry matches the extension.
                    return string.Empty;
                }
            }
            catch (WebException exwend)
            {
                // Logs the full exception text before returning empty.
                Log4Net.log4galtezo.Error($"Dahilinin en son hangi kuyrukta olduğunu get yöntemiyle elde ederken hata ile karşılaşıldı " + exwend.ToString());
                return string.Empty;
            }
            catch (Exception exex)
            {
                Log4Net.log4galtezo.Error($"Dahilinin en son hangi kuyrukta olduğunu get yöntemiyle elde ederken hata ile karşılaşıldı " + exex.ToString());
                return string.Empty;
            }
        }
    }
}
