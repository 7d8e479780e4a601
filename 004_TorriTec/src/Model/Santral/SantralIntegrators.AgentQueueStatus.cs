/*
 * Fetches a PBX queue-statistics JSON from URL and reports, for one extension, which queues it
 * sits in and in what state. The body's "queues" array is walked queue by queue, each queue's
 * "agents" array is searched for an agent equal to extenname, and each match becomes a dictionary
 * entry of queue name to status text. The result is null when the body is empty or when any
 * exception is caught.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json.Linq;
using static TorriTec.Logger.Log4Net;

#endregion

namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        #region Methods

        /// <summary>
        /// On .NET Framework this attribute lets the catch (Exception) handler below also receive
        /// corrupted-state exceptions, so they are logged and turned into null.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async System.Threading.Tasks.Task<Dictionary<string, string>>
            AgentBelongsToQueueWithQueueStatus(
                string URL, string username, string password, string crmid, string queriedqueuename,
                string extenname)
        {
            try
            {
                // Keys are queue names with "queue-" removed and values are status strings, so a
                // queue seen twice keeps only its last status.
                Dictionary<string, string> ListOfQueueNamesWithQueueStatus = new Dictionary<string, string>();

                using (var client = new HttpClient())
                {
                    // The body is read whatever the HTTP status code is, so a non-empty error body
                    // reaches the JSON parsing below.
                    var jsonedResult = await (await client.GetAsync(new Uri(URL + "/queuestats?", UriKind.Absolute))
                        .ConfigureAwait(false)).Content.ReadAsStringAsync();

                    // An empty body skips parsing and falls through to return null rather than an
                    // empty dictionary.
                    if (!String.IsNullOrEmpty(jsonedResult))
                    {
                        dynamic parsedResult = JObject.Parse(jsonedResult.ToString());
                        // A body without a "queues" array throws here and ends in the generic
                        // handler, which returns null.
                        JArray queues = JArray.Parse(parsedResult.queues.ToString());
                        foreach (JObject queue in queues.Children<JObject>())
                        {
                            foreach (JProperty Q in queue.Properties())
                            {
                                string propertyOfQueueObject = Q.Name.ToString();
                                string valueOfQueueObject = Q.Value.ToString();


                                // Only the "queuename" property starts the agent search, and its
                                // value, such as "queue-500", becomes the key "500".
                                if (!string.IsNullOrEmpty(propertyOfQueueObject))
                                    if ("queuename".Equals(propertyOfQueueObject))
                                    {
                                        dynamic parsedqueueObject = JObject.Parse(queue.ToString());
                                        JArray agents = JArray.Parse(parsedqueueObject.agents.ToString());

                                        foreach (JObject agent in agents.Children<JObject>())
                                        {
                                            dynamic parsedagentObject = JObject.Parse(agent.ToString());
                                            // An agent must match extenname to contribute; queues
                                            // where the extension is absent add no entry.
                                            if (parsedagentObject != null && parsedagentObject.agent == extenname)
                                            {
                                                // Only the memberships "static" and "dynamic"
                                                // produce an entry, with the Turkish labels Statik
                                                // and Dinamik; any other membership adds nothing.
                                                if (parsedagentObject.membership.ToString() == "static")
                                                {
                                                    // A paused value whose text is exactly "true" gives
                                                    // the ☕ suffix; any other text gives ☎.
                                                    if (parsedagentObject.paused.ToString() == "true")
                                                        ListOfQueueNamesWithQueueStatus[
                                                                valueOfQueueObject.Replace("queue-", "")] =
                                                            "Statik--☕";
                                                    else
                                                        ListOfQueueNamesWithQueueStatus[
                                                                valueOfQueueObject.Replace("queue-", "")] =
                                                            "Statik--☎";
                                                }
                                                else if (parsedagentObject.membership.ToString() == "dynamic")
                                                {
                                                    // Same paused test as the static branch, with the
                                                    // Dinamik label.
                                                    if (parsedagentObject.paused.ToString() == "true")
                                                        ListOfQueueNamesWithQueueStatus[
                                                                valueOfQueueObject.Replace("queue-", "")] =
                                                            "Dinamik--☕";
                                                    else
                                                        ListOfQueueNamesWithQueueStatus[
                                                                valueOfQueueObject.Replace("queue-", "")] =
                                                            "Dinamik--☎";
                                                }
                                            }
                                        }
                                    }
                            }
                        }

                        // An empty dictionary here means the body parsed but the extension is in
                        // no queue.
                        return ListOfQueueNamesWithQueueStatus;
                    }

                    return null;
                }
            }
            catch (WebException webException)
            {
                // The exception text is appended to the log message, and callers get null just as
                // for an empty body.
                log4galtezo.Error(
                    "Dahilinin Kuyruk listesinde olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " +
                    webException.ToString());
                return null;
            }
            catch (Exception exception)
            {
                // Any other failure, including JSON parse errors and missing properties, is logged
                // the same way and also yields null.
                log4galtezo.Error(
                    "Dahilinin Kuyruk listesindeki olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " +
                    exception.ToString());
                return null;
            }
        }

        #endregion
    }
}
