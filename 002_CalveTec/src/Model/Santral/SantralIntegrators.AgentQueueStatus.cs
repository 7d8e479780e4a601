/*
 * Posts to the given URL, reads the queue list in the JSON reply, and records each queue that one
 * extension belongs to, labelled by whether its membership is static or dynamic. The request is
 * sent only while the socket field exists and reports connected. Before each request, createToken
 * is awaited if the saved expiry time has passed. Matches go into the
 * ListOfQueueNamesWithQueueStatus dictionary, which is also the returned object. Every failure,
 * and every case where those checks do not hold, yields null.
 */
using log4net.Repository.Hierarchy;
using log4net;
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Net.Http;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Lifetime;
using System.Threading.Tasks;
using log4net.Util;
using System.Runtime.CompilerServices;
using static global::CalveTec.App;
using System.Windows.Interop;
using System.Net.NetworkInformation;
using System.Runtime;
using CalveTec.Logger;

namespace CalveTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        /// <summary>
        /// On .NET Framework this attribute lets the catch blocks below also receive
        /// corrupted-state exceptions such as access violations, which would otherwise end the
        /// process without reaching them.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<Dictionary<string, string>> AgentBelongsToQueueWithQueueStatus(string URL, string queriedqueuename, string extenname)
        {
            try
            {
                // Null is returned without any request when socket is null or not connected, so
                // callers cannot tell these cases apart from an empty reply or a failure.
                if (socket != null)
                {
                    if (socket.Connected == true)
                    {
                        using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                        {
                            DateTime dateTime = DateTime.Now;

                            // ExpireTime is compared with local time; when it is already past,
                            // createToken is awaited first, so the Token setting is read only
                            // after that call finishes.
                            if (CalveTec.Properties.Settings.Default.ExpireTime < dateTime)
                            {
                                await createToken();
                            }

                            Uri uri = new Uri(URL);

                            // The request is a POST with no body; the Authorization header is the
                            // only thing set on it.
                            HttpRequestMessage httpRequest = new HttpRequestMessage(HttpMethod.Post, uri);
                            httpRequest.Headers.Add("Authorization", "Bearer " + CalveTec.Properties.Settings.Default.Token);

                            string responsa;
                            // The HTTP status code is not checked, so any non-empty body goes on
                            // to parsing. ConfigureAwait(false) means the rest of the method may
                            // run on a thread-pool thread rather than the caller's context.
                            responsa = await (await client.SendAsync(httpRequest).ConfigureAwait(false)).Content.ReadAsStringAsync();
                            if (!string.IsNullOrEmpty(responsa))
                            {
                                // The expected shape is an object with a "queues" array, each
                                // entry holding a "queuename" string and an "agents" array of
                                // objects with agent, membership and paused fields; a missing
                                // "queues" key fails on the dynamic access and lands in the
                                // general catch.
                                dynamic AllQueueList = JObject.Parse(responsa.ToString());

                                foreach (JObject oject in ((JArray)JArray.Parse(AllQueueList.queues.ToString())).Children<JObject>())
                                {
                                    // Every property of a queue is visited, but only the one named
                                    // "queuename" triggers work; its value, kept in propValueq,
                                    // becomes the dictionary key.
                                    foreach (JProperty i in oject.Properties())
                                    {
                                        var propNameq = i.Name.ToString();           
                                        var propValueq = (i.Value).ToString();
                                        
                                       if (!string.IsNullOrEmpty(propNameq.ToString()))
                                       {
                                            if (propNameq.ToString().Equals("queuename"))
                                            {
                                                // The agents array is read from the same queue
                                                // object the queuename came from, so each match is
                                                // tied to that queue.
                                                dynamic AgentSpecialQueue = JObject.Parse(oject.ToString());
                                                var AgentsInQueue = AgentSpecialQueue.agents.ToString();

                                                foreach (JObject obj in ((JArray)JArray.Parse(AgentsInQueue)).Children<JObject>())
                                                {
                                                    dynamic objectTrans = JObject.Parse(obj.ToString());

                                                    // Only agents whose agent field equals extenname are
                                                    // recorded; all other agents in the queue are
                                                    // skipped.
                                                    if (objectTrans != null && objectTrans.agent == extenname)
                                                    {
                                                        // The length of RegisterName decides how the key is
                                                        // cut from the queuename value. If it is longer than
                                                        // 11 characters, the first 17 characters are
                                                        // dropped; otherwise every "queue-" occurrence is
                                                        // removed.
                                                        if (CalveTec.Properties.Settings.Default.RegisterName.Length > 11)
                                                        {
                                                            // Membership decides the label: "static" stores
                                                            // "Statik", "dynamic" stores "Dinamik", and any
                                                            // other value stores nothing; the paused value leads
                                                            // to the same label either way.
                                                            if (objectTrans.membership.ToString() == "static")
                                                            {
                                                                if (objectTrans.paused.ToString() == "true")
                                                                {
                                                                    // Substring(17) on a 17-character value yields an
                                                                    // empty key, and on a shorter one throws
                                                                    // ArgumentOutOfRangeException, which the general
                                                                    // catch turns into a null result.
                                                                    string QueueName = propValueq.Substring(17);                                
                                                                    // Assigning by index overwrites an existing key
                                                                    // instead of throwing, so a queue name seen twice
                                                                    // keeps the label from its last match.
                                                                    ListOfQueueNamesWithQueueStatus[QueueName] = "Statik";
                                                                }
                                                                else {
                                                                    string QueueName = propValueq.Substring(17);
                                                                    ListOfQueueNamesWithQueueStatus[QueueName] = "Statik";
                                                                }
                                                            }
                                                            else if (objectTrans.membership.ToString() == "dynamic")
                                                            {
                                                                if (objectTrans.paused.ToString() == "true")
                                                                {
                                                                    string QueueName = propValueq.Substring(17);                                
                                                                    ListOfQueueNamesWithQueueStatus[QueueName] = "Dinamik";
                                                                }
                                                                else {
                                                                    string QueueName = propValueq.Substring(17);
                                                                    ListOfQueueNamesWithQueueStatus[QueueName] = "Dinamik";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (objectTrans.membership.ToString() == "static")
                                                            {
                                                                if (objectTrans.paused.ToString() == "true")
                                                                {
                                                                    // Replace removes every occurrence, not only a
                                                                    // leading one: "queue-sales" becomes "sales", and
                                                                    // "queue-a-queue-b" becomes "a-b".
                                                                    string QueueName = propValueq.Replace("queue-","");
                                                                    
                                                                    ListOfQueueNamesWithQueueStatus[QueueName] = "Statik";
                                                                }
                                                                else {
                                                                    string QueueName = propValueq.Replace("queue-","");
                                                                    
                                                                    ListOfQueueNamesWithQueueStatus[QueueName] = "Statik";
                                                                }
                                                            }
                                                            else if (objectTrans.membership.ToString() == "dynamic")
                                                            {
                                                                if (objectTrans.paused.ToString() == "true")
                                                                {
                                                                    string QueueName = propValueq.Replace("queue-","");
                                                                    
                                                                    ListOfQueueNamesWithQueueStatus[QueueName] = "Dinamik";
                                                                }
                                                                else {
                                                                    string QueueName = propValueq.Replace("queue-","");
                                                                    
                                                                    ListOfQueueNamesWithQueueStatus[QueueName] = "Dinamik";
                                                                }
                                                            }
                                                        }
                                                    }                                            
                                                }
                                            }
                                       }       
                                    }   
                                }
                                // The returned dictionary is the field itself, not a copy. This
                                // method only adds or overwrites keys and never removes any, so
                                // keys from earlier calls stay. Even when the extension is in no
                                // queue, a dictionary rather than null is returned.
                                return ListOfQueueNamesWithQueueStatus;
                            }
                            // An empty response body gives null, just as the disconnected cases
                            // do.
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (WebException webExc)
            {
                // Errors raised as WebException are logged with their message only and mapped to
                // null.
                Log4Net.log4galtezo.Error("Dahilinin Kuyruk listesinde olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " + webExc.Message);
                return null;
            }
            catch (Exception exc)
            {
                // Any other failure, including JSON parse errors, missing dynamic members and
                // out-of-range substrings, is logged the same way and also returns null.
                Log4Net.log4galtezo.Error("Dahilinin Kuyruk listesinde olup olmadığı get yöntemiyle elde ederken hata ile karşılaşıldı " + exc.Message);
                return null;
            }
        }
    }
}
