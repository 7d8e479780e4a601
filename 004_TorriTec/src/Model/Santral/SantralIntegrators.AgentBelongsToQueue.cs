/*
 * Asks a queue statistics endpoint under the given URL which queues list the given extension as an
 * agent, and returns their names as a comma-separated string. Each object in the response's queues
 * array is scanned; when its queuename property is found, that queue's agents array is checked for
 * an agent equal to extenname. An empty body, no match or any exception yields an empty string,
 * and exceptions are logged, not rethrown.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {

        /// <summary>
        /// Lets the catch blocks below also receive corrupted-state exceptions, so those are logged
        /// and turned into an empty result too.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public async Task<string> AgentBelongsToQueue(string URL, string username, string password, string crmid, string queriedqueuename, string extenname)
        {

            // The certificate callback set first is process-wide, so it governs later HTTPS
            // requests elsewhere in the process; it accepts a server certificate only when there
            // are no SSL policy errors.
            try
            {
                ///Queue getter
                System.Net.ServicePointManager.ServerCertificateValidationCallback
                 = ((sender, certificate, chain, sslpolicyerrors) => sslpolicyerrors == System.Net.Security.SslPolicyErrors.None);
                List<string> ListOfQueueNames = new List<string>();
                using (var client = new HttpClient())
                {
                    Uri requestUri = new Uri(URL + "/queuestats?");

                    // The body is read whatever the status code; a body that is not a JSON object
                    // with a queues array throws and ends in the general catch.
                    var ss = await (await client.GetAsync(requestUri).ConfigureAwait(false)).Content.ReadAsStringAsync();


                    if (!string.IsNullOrEmpty(ss))
                    {
                        dynamic source = JObject.Parse(ss.ToString());
                        JArray detailJArray = JArray.Parse(source.queues.ToString());

                        foreach (JObject child in detailJArray.Children<JObject>())
                        {
                            foreach (JProperty Child in child.Properties())
                            {
                                var name = Child.Name.ToString();

                                var value = Child.Value.ToString();

                                if (!string.IsNullOrEmpty(name) && name.Equals("queuename"))
                                {
                                    dynamic asdfg = JObject.Parse(child.ToString());

                                    var kbj = asdfg.agents;

                                    JArray queueagents = JArray.Parse(kbj.ToString());

                                    foreach (JObject xc in queueagents.Children<JObject>())
                                    {
                                        dynamic cy = JObject.Parse(xc.ToString());

                                        if (cy != null && cy.agent == extenname)
                                        {
                                            // Removes every occurrence of queue- from the name, so
                                            // queue-sales becomes sales; an agent listed twice in
                                            // one queue adds that name twice.
                                            ListOfQueueNames.Add(value.Replace("queue-", ""));

                                        }
                                    }

                                }

                            }
                        }
                        if (ListOfQueueNames.Count > 0)
                        {

                            // Matches in queue-sales and queue-support give sales,support, in
                            // array order.
                            return string.Join(",", ListOfQueueNames);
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
            }
            catch (System.Net.WebException webex)
            {

                TorriTec.Logger.Log4Net.log4galtezo.Error("Dahilinin Kuyruk listesinde olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " + webex.ToString());

                // A WebException gets its own log message, but it returns the same empty string as
                // a queue list with no match.
                return string.Empty;
            }
            catch (Exception ex)
            {
                TorriTec.Logger.Log4Net.log4galtezo.Error("Dahilinin Kuyruk listesindeki olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " + ex.ToString());
                return string.Empty;
            }
        }
    }
}
