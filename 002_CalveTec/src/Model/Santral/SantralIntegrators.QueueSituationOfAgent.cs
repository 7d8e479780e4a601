/*
 * Finds the queue in which a given agent is paused. When the shared socket is connected, it
 * refreshes the stored bearer token if it has expired, POSTs to the given URL and walks the
 * returned queues and each queue's agents. The first agent entry matching extenname decides the
 * result: that queue's queuename if paused is true, otherwise an empty string. Every other
 * outcome, including an exception, also returns an empty string.
 */
using System;
using System.Dynamic;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using CalveTec.Properties;

namespace CalveTec.Model.Santral
{
    public partial class SantralIntegrators
    {

        /// <summary>
        /// On .NET Framework this attribute lets the catch blocks below also catch corrupted-state
        /// exceptions, which are then logged and answered with an empty string.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public async Task<string> GetQueueSituationOfAgent4OperationsAsync(string URL,string extenname)
        {
            try
            {
                if (socket != null)
                {
                    if (socket.Connected)
                    {
                        // This callback is process-wide, so from here on every connection in the
                        // process accepts only certificates with no SSL policy errors.
                        System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
                        {
                            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                        };
                        using (var client = new System.Net.Http.HttpClient())
                        {
                            var now = DateTime.Now;
                            // The token and its expiry live in Settings.Default and are shared
                            // across calls, so createToken must finish before the header below
                            // reads Token.
                            if (Settings.Default.ExpireTime < now)
                            {
                                await createToken();
                            }
                            var uri = new Uri(URL);

                            var message = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, uri);

                            message.Headers.Add("Authorization", "Bearer "+ Settings.Default.Token);
                            // The body is read whatever the HTTP status; a body that is not JSON,
                            // or has no queues, makes the parsing throw, and the general catch
                            // returns an empty string.
                            var res = await (await client.SendAsync(message).ConfigureAwait(false)).Content.ReadAsStringAsync();

                            if (!string.IsNullOrEmpty(res))
                            {
                                dynamic jsonsonuc= JObject.Parse(res.ToString());
                                JArray ook = JArray.Parse(jsonsonuc.queues.ToString());
                                foreach (var item in ook.Children<JObject>())
                                {
                                    foreach (var data in item.Properties())
                                    {
                                        var deger1 = data.Name.ToString();
                                        var deger2 = data.Value.ToString();
                                        if (!string.IsNullOrEmpty(deger1))
                                        {
                                            // Only the queuename property starts the agent scan,
                                            // and deger2 then holds the queue name; for example
                                            // queues [{queuename:"Q1", agents:[{agent:"101",
                                            // paused:true}]}] with extenname "101" returns "Q1".
                                            if (deger1.Equals("queuename"))
                                            {
                                                dynamic ook1 = JObject.Parse(item.ToString());
                                                JArray ordular = JArray.Parse(ook1.agents.ToString());
                                                foreach (var item1 in ordular.Children<JObject>())
                                                {
                                                    dynamic ook4 = JObject.Parse(item1.ToString());

                                                    // The first matching entry in document order ends
                                                    // the search, so an unpaused entry in an earlier
                                                    // queue returns empty even if a later queue has the
                                                    // agent paused.
                                                    if (ook4!=null && ook4.agent == extenname)
                                                    {
                                                        // Compared as text ignoring case, so both a JSON
                                                        // boolean (which prints as True) and the string
                                                        // "true" count as paused.
                                                        if (ook4.paused.ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            return deger2.ToString(); // bu kuyruktaki agent çağrı almayı durdurmuş
                                                        }
                                                        else
                                                        {
                                                            return string.Empty; // bu kuyruktaki agent çağrı almayı tekrar başlatmış
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                                return string.Empty; // json listesi boş geldi
                            // Reached when no queue lists the agent.
                            return string.Empty;
                        }

                    }
                    else
                        return string.Empty;

                }
                else
                    return string.Empty;


            }
            catch (System.Net.WebException error)
            {
                Logger.Log4Net.log4galtezo.Error($"Dahilinin en son hangi kuyrukta olduğunu get yöntemiyle elde ederken hata ile karşılaşıldı {error.Message}");
                return string.Empty;
            }

            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error($"Dahilinin en son hangi kuyrukta olduğunu get yöntemiyle elde ederken hata ile karşılaşıldı {ex.Message}");
                return string.Empty;
            }

        }
    }
}
