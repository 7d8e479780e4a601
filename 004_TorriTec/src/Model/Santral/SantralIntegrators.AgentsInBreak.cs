/*
 * Fetches queue statistics from a telephony server over HTTP and flattens them into one
 * agent-to-state dictionary. GetAgentsInBreak4BLFAsync walks every queue's agent list and writes
 * "channel-<agent>" entries for live channel details and "<agent>" entries for pause state into
 * the shared field renravelagentsinbreakmap. On success it returns that field itself, which the
 * next call clears and refills. Failures are logged and return a fresh empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net.Http;
using System.Net.Sockets;
using TorriTec.Logger;
using System.Xml.Linq;
using SocketIOClient;
using TorriTec.ViewModel;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        /// <summary>
        /// On .NET Framework this attribute lets the catch blocks below also receive
        /// corrupted-state exceptions instead of the process ending.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<Dictionary<string, string>> GetAgentsInBreak4BLFAsync(string URL, string username, string password, string crmid, string queriedqueuename)
        {
            try
            {
                // Clearing first keeps entries from an earlier poll from surviving. If an
                // exception occurs partway through, the field keeps what was written before it,
                // while the caller gets an empty dictionary.
                renravelagentsinbreakmap.Clear();

                using (var client = new HttpClient())
                {
                    Uri uri;
                    uri = new Uri(URL + "/queuestats?");
                    HttpResponseMessage response = await client.GetAsync(uri).ConfigureAwait(false);

                    var result = await response.Content.ReadAsStringAsync();

                    // An empty body returns a new empty dictionary, not the cleared field.
                    if (!string.IsNullOrEmpty(result))
                    {
                        dynamic queues = JObject.Parse(result.ToString());
                        JArray queuelist = JArray.Parse(queues.queues.ToString());

                        foreach (JObject queue in queuelist.Children<JObject>())
                        {
                            foreach (JProperty property in queue.Properties())
                            {
                                var name = property.Name.ToString();
                                var value = property.Value.ToString();

                                // This runs once per queue object, on its "queuename" property.
                                // The agents array is then read from the whole queue object.
                                if (!string.IsNullOrEmpty(name) && name.Equals("queuename"))
                                {
                                    dynamic agents = JObject.Parse(queue.ToString());
                                    JArray agentlist = JArray.Parse(agents.agents.ToString());

                                    foreach (JObject agent in agentlist.Children<JObject>())
                                    {
                                        dynamic agent2 = JObject.Parse(agent.ToString());

                                        if (agent2 != null)
                                        {
                                            // Agents whose channelinfo is absent or JSON null are
                                            // skipped. An agent listed in several queues keeps the
                                            // channel value from the last queue that has one.
                                            if (agent2.channelinfo != null && !agent2.channelinfo.ToString().Equals("null"))
                                            {
                                                if (renravelagentsinbreakmap.ContainsKey("channel-" + agent2.agent.ToString()))
                                                {
                                                    renravelagentsinbreakmap.Remove("channel-" + agent2.agent.ToString());
                                                }

                                                renravelagentsinbreakmap["channel-" + agent2.agent.ToString()] = "channelinfo-" + agent2.channelinfo.ToString();
                                            }

                                            if (agent2.paused != null && agent2.paused.ToString().Equals("true"))
                                            {
                                                //we are paused

                                                if (renravelagentsinbreakmap.ContainsKey(agent2.agent.ToString()))
                                                {
                                                    renravelagentsinbreakmap.Remove(agent2.agent.ToString());
                                                }

                                                // A paused entry, "true-<reason>-<lastpausedtime>",
                                                // overwrites anything earlier. A missing agent or
                                                // reason field throws and lands in the general
                                                // catch.
                                                renravelagentsinbreakmap[agent2.agent.ToString()] = "true-" + agent2.reason.ToString() + "-" + agent2.lastpausedtime.ToString();
                                            }
                                            else if (agent2.paused != null)
                                            {
                                                // "false" is written only when no entry exists yet,
                                                // so a pause wins across queues. Agent 101 paused in
                                                // queue A but not in B keeps "true-…". If it is not
                                                // paused in A but paused in B, the "false" is
                                                // overwritten.
                                                if (!renravelagentsinbreakmap.ContainsKey(agent2.agent.ToString()))
                                                {
                                                    renravelagentsinbreakmap[agent2.agent.ToString()] = "false";
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The field instance itself is returned, so the caller's reference changes
                        // on the next call.
                        return renravelagentsinbreakmap;
                    }
                    else
                    {
                        return new Dictionary<string, string> { };
                    }
                }
            }
            catch (WebException wex)
            {
                Log4Net.log4galtezo.Error("Dahilinin en son molada olup olmadığını get yöntemiyle elde ederken hata ile karşılaşıldı " + wex.ToString());
                return new Dictionary<string, string> { };
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("Dahilinin en son molada olup olmadığını get yöntemiyle elde ederken hata ile karşılaşıldı " + ex.ToString());
                return new Dictionary<string, string> { };
            }
        }
    }
}
