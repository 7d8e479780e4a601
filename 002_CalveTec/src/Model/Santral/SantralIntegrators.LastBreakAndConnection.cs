/*
 * Looks up an agent's current pause reason from an HTTP queue-status endpoint, raises a
 * connection-status event, and finds this machine's public IP, its rough location and first local
 * IPv4 address. The pause lookup runs only while the shared socket field exists and is connected.
 * It renews the bearer token kept in Settings when that token has expired, then posts to the given
 * URL and searches the returned queues for the agent. GeoLocationLocater feeds GetIPAddress's
 * result into a second web lookup. Errors are logged and turned into an empty string, or null for
 * GetIPAddress.
 */
using CalveTec.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
namespace CalveTec.Model.Santral
{
    public partial class SantralIntegrators
    {

        /// <summary>
        /// Returns the reason text for the agent whose agent field equals extenname, but only when
        /// that agent is paused. Every other path returns an empty string, including a null or
        /// disconnected socket, an empty body, no matching agent, or any exception.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public async Task<string> GetLastBreakTypeofAgent4OperationsAsync(string URL, string extenname)
        {
            try
            {
                if (socket != null)
                {
                    if (socket.Connected)
                    {
                        // ServicePointManager settings are static, so this callback replaces any
                        // other certificate callback in the process. It accepts a certificate only
                        // when there are no SSL policy errors.
                        ServicePointManager.ServerCertificateValidationCallback =
                           new RemoteCertificateValidationCallback(
                               (sender, certificate, chain, errors) => errors == SslPolicyErrors.None
                           );
                        using (var client = new HttpClient())
                        {
                            DateTime dateTime = DateTime.Now;

                            // The token is renewed only once ExpireTime is earlier than the local
                            // clock. The check runs before the Authorization header reads
                            // Settings.Default.Token.
                            if (Settings.Default.ExpireTime < dateTime)
                            {

                                await createToken();

                            }


                            var uri = new Uri(URL);
                            var request = new HttpRequestMessage(HttpMethod.Post, uri);

                            request.Headers.Add("Authorization", "Bearer " + Settings.Default.Token);
                            // The body is read whatever status code comes back. A body that is not
                            // JSON throws into the general catch, so the method returns empty.
                            var response = await client.SendAsync(request).ConfigureAwait(false);
                            var result = await response.Content.ReadAsStringAsync();
                            if (!string.IsNullOrEmpty(result))
                            {
                                dynamic jsonvalues = JObject.Parse(result.ToString());


                                // The body must be an object with a queues array. A missing queues
                                // property throws and ends in the catch.
                                var jsonresult = (JArray)JArray.Parse(jsonvalues.queues.ToString());
                                foreach (JObject item in jsonresult.Children<JObject>())
                                {

                                    foreach (JProperty property in item.Properties())
                                    {
                                        string name = property.Name.ToString();
                                        string value = property.Value.ToString();

                                        // Only a queue object with a queuename property has its
                                        // agents array searched. For example,
                                        // {queues:[{queuename:"q1",agents:[{agent:"201",paused:true,reason:"Lunch"}]}]}
                                        // with extenname "201" gives "Lunch", while "202" finds no
                                        // match and falls through to empty.
                                        if (!string.IsNullOrEmpty(name) && name.Equals("queuename"))
                                        {
                                            dynamic jsonString = JObject.Parse(item.ToString());
                                            var agentsresult = (JArray)JArray.Parse(jsonString.agents.ToString());

                                            foreach (JObject agentItem in agentsresult.Children<JObject>())
                                            {
                                                dynamic agentValues = JObject.Parse(agentItem.ToString());
                                                // The first agent matching extenname ends the
                                                // search, so later queues are never checked.
                                                if (agentValues != null && agentValues.agent == extenname)
                                                {
                                                    // The paused flag is compared as text, ignoring case,
                                                    // so only "true" yields a reason; any other
                                                    // value returns an empty string.
                                                    if (agentValues.paused.ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        return agentValues.reason.ToString();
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

                            return string.Empty;


                        }
                    }
                    else
                    {
                        return string.Empty;

                    }


                }

                // Reached only when socket is null.
                return string.Empty;
            }
            catch (WebException we)
            {
                // Both catches return empty, so callers cannot tell a failure from an agent that
                // is not paused.
                Logger.Log4Net.log4galtezo.Error("Dahilinin en son hangi mola tipinde olduğunu get yöntemiyle elde ederken hata ile karşılaşıldı " + we.Message);
                return string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Dahilinin en son hangi mola tipindeget yöntemiyle elde ederken hata ile karşılaşıldı " + ex.Message);
                return string.Empty;
            }
        }


        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// With no subscribers the null-conditional call does nothing, and handlers run
        /// synchronously on the caller's thread.
        /// </summary>
        protected virtual void OnConnectionChanged(ConnectionChangedEventArgs e)
        {
            ConnectionChanged?.Invoke(this, e);
        }

        public void UpdateConnectionStatus(string connectionStatus)
        {
            OnConnectionChanged(new ConnectionChangedEventArgs(connectionStatus));
        }


        public static string GetIPAddress()
        {
            try
            {
                // The service answers with the address as plain text. On failure the method logs
                // and returns null.
                var publicip = new WebClient().DownloadString("https://api.ipify.org");
                return publicip;
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Error("Public ip adresi alınırken hata verdi." + ex.ToString());
                return null;
            }
        }

        public static async Task<string> GeoLocationLocater()
        {
            try
            {
                // A null from GetIPAddress concatenates as an empty string, so the request is
                // still sent with no address appended.
                var publicip = GetIPAddress();
                using (HttpClient httpClient = new HttpClient())
                {
                    dynamic response = JObject.Parse(
                             await httpClient.GetStringAsync("http://ip-api.com/json/" + publicip)
                         );

                    // Builds "city/country"; for example, city "Izmir" and country "Turkey" give
                    // "Izmir/Turkey".
                    return $"{response["city"]}/{response.country}";
                }
            }
            catch (Exception ex)
            {
                Logger.Log4Net.log4galtezo.Info("Geolocator hata." + ex.ToString());
                return "";
            }

        }

        /// <summary>
        /// Returns the first IPv4 address in the order of the host's DNS entry, skipping IPv6
        /// entries. It returns an empty string when there is none.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            try
            {
                var host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                foreach (var ip in host.AddressList)
                {
                    if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        return ip.ToString();
                    }
                }
                return "";


            }
            catch (Exception ex)
            {
                // Any exception gets this fixed message, whatever its actual cause.
                Logger.Log4Net.log4galtezo.Info("No network adapters with an IPv4 address in the system!");
                return "";
            }
        }
    }
}
