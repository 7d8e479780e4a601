/*
 * Asks a phone exchange's HTTP endpoint for queue statistics as JSON, finds the queue matching the
 * requested name, then finds the agent matching the given extension inside it and returns that
 * agent's paused value. Every failure path, whether no body, no matching queue or agent, or any
 * exception, ends in an empty string, with exceptions logged first.
 */
using log4net;
using log4net.Repository.Hierarchy;
using System;
using System.Runtime.ConstrainedExecution;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Security.AccessControl;
using System.Net;

namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public async Task<string> GetQueueSituation4OperationsAsync(string URL, string username, string password, string crmid, string queriedqueuename, string extenname)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    Uri uri = new Uri(URL + "/queuestats?");
                    // The status code is not checked, so any response body is parsed; a body that
                    // is not JSON throws and lands in the general catch.
                    string content = await (await client.GetAsync(uri).ConfigureAwait(false)).Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(content))
                    {
                        dynamic data = Newtonsoft.Json.Linq.JObject.Parse(content.ToString());
                        dynamic queued = data.queues;

                        // The queues value is turned back into text and re-parsed as an array so
                        // that each queue entry can be walked as a JObject.
                        foreach (JObject result in ((JArray)Newtonsoft.Json.Linq.JArray.Parse(queued.ToString())).Children<JObject>())
                        {
                            foreach (JProperty property in result.Properties())
                            {
                                string Key = property.Name.ToString();
                                string Value = property.Value.ToString();
                                if (!string.IsNullOrEmpty(Key))
                                {
                                    // The exchange prefixes queue names, so a requested name of
                                    // "sales" matches the entry whose queuename is "queue-sales".
                                    if (Key.Equals("queuename") && Value.Equals("queue-" + queriedqueuename))
                                    {
                                        dynamic internalvalue = Newtonsoft.Json.Linq.JObject.Parse(result.ToString());
                                        dynamic agents = internalvalue.agents;

                                        foreach (JObject agent in ((JArray)Newtonsoft.Json.Linq.JArray.Parse(agents.ToString())).Children<JObject>())
                                        {
                                            dynamic agenetvalues = Newtonsoft.Json.Linq.JObject.Parse(agent.ToString());

                                            // If no agent matches, the loops go on over the
                                            // remaining queues before falling through to the empty
                                            // result.
                                            if (agenetvalues != null && agenetvalues.agent == extenname)
                                            {
                                                return agenetvalues.paused;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Callers receive the same empty string for "not found" as for an error, so
                    // they cannot tell the two apart.
                    return string.Empty;
                }
            }
            catch (System.Net.WebException webEx)
            {
                Logger.Log4Net.log4galtezo.Error("Dahilinin Kuyruk listesinde olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " + webEx.ToString());
                return string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Dahilinin Kuyruk listesindeki olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " + ex.ToString());
                return string.Empty;
            }
        }
    }
}
