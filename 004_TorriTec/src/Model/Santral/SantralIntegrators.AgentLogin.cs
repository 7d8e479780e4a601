/*
 * Two async calls that each send a GET request to a switchboard endpoint and return the "status"
 * field of its JSON reply as a string. Each builds its URL from a base address, an action path
 * segment and whichever optional query values are non-empty. Any failure is logged and reduces to
 * an empty string, as does an empty reply.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {
        /// <summary>
        /// On .NET Framework this attribute also lets the catch-all block below receive
        /// corrupted-state exceptions.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]

        public async Task<String> AgentWorkStartorStop(string URL, string loginorlogoff, string username, string password, string crmid, string exten,
            string workstatus)
        {
            try
            {
                using (var client = new HttpClient())
                {
                   
                    // Every parameter is appended with a leading '&', so the query starts "?&":
                    // base "b", action "login", exten "100", workstatus "lunch" gives
                    // "b/login?&exten=100&reason=lunch".
                    var tempurl = URL + '/' + loginorlogoff + '?';
                    if (!string.IsNullOrEmpty(exten))
                    {
                        tempurl = tempurl + "&exten=" + exten;
                    }
                    if (!string.IsNullOrEmpty(workstatus))
                    {
                        tempurl = tempurl + "&reason=" + workstatus;
                    }
                    // A string that is not an absolute URI throws here, and the general catch
                    // turns that into an empty result.
                    Uri uri = new Uri(tempurl);
                    // The body is read whatever the HTTP status code, so a JSON error reply with a
                    // status field is returned like a success.
                    var loginResponse = await (await client.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false)).Content.ReadAsStringAsync();


                    // An empty body falls through to the final empty-string return, so callers see
                    // the same value as on an exception.
                    if (!string.IsNullOrEmpty(loginResponse))
                    {
                        // Non-JSON text makes the parse throw, and a reply without a "status"
                        // property fails on ToString; both end in the catch blocks.
                        dynamic json = JObject.Parse(loginResponse.ToString());
                        var status = json.status.ToString();
                        Logger.Log4Net.log4galtezo.Debug("Agent Mesai Başlatma veya Sonlandırma ekranı " + "agentworkshiftstatus bilgisi durum kodu " + json.status.ToString());
                        return status.ToString();
                    }
                }


            }
            catch (WebException webexceptionerror)
            {
                Logger.Log4Net.log4galtezo.Error("Agent Mesai başlangıcı veya Mesai sonlandırma yapılırken hata ile karşılaşıldı " + webexceptionerror.ToString());
            }
            catch (Exception ioexception)
            {
                Logger.Log4Net.log4galtezo.Error("Agent Mesai başlangıcı veya Mesai sonlandırma yapılırken hata ile karşılaşıldı  " + ioexception.ToString());
            }
            // Callers must treat an empty string as "no status obtained".
            return string.Empty;
        }

        [HandleProcessCorruptedStateExceptions]

        public async Task<String> AgentLoginOrLogoff(string URL, string loginorlogoff, string username, string password, string crmid, string exten,
            string paused, string queue, string penalty)
        {
            try
            {
                using (var client = new HttpClient())
                {

                    // The URL is built the same way as above, with exten, queue, paused and
                    // penalty appended in that order when non-empty.
                    var tempurl = URL + '/' + loginorlogoff + '?';
                    if (!string.IsNullOrEmpty(exten))
                    {
                       tempurl = tempurl + "&exten=" + exten;
                    }
                    if (!string.IsNullOrEmpty(queue))
                    {
                       tempurl = tempurl + "&queue=" + queue;
                    }
                    if (!string.IsNullOrEmpty(paused))
                    {
                        tempurl = tempurl + "&paused=" + paused;
                    }

                    if (!string.IsNullOrEmpty(penalty))
                    {
                       tempurl = tempurl + "&penalty=" + penalty;
                    }

                    Uri uri = new Uri(tempurl);
                    var loginResponse = await (await client.GetAsync(uri).ConfigureAwait(continueOnCapturedContext: false)).Content.ReadAsStringAsync();
                    // The whole raw reply is logged before the empty check, so empty replies are
                    // logged too.
                    Logger.Log4Net.log4galtezo.Debug("Agent Kuyruğa Giriş veya Çıkış ekranı "+ "agentpausestatus bilgisi tüm JSON " + loginResponse);

                    if (!string.IsNullOrEmpty(loginResponse))
                    {
                        dynamic json = JObject.Parse(loginResponse.ToString());
                        var status = json.status.ToString();
                        Logger.Log4Net.log4galtezo.Debug("Agent Kuyruğa Giriş veya Çıkış ekranı " + "agentpausestatus bilgisi durum kodu " + status.ToString());
                        return status.ToString();
                    }
                }


            }
            catch (WebException webexceptionerror)
            {
                Logger.Log4Net.log4galtezo.Error("Agent Login veya Logoff yapılırken hata ile karşılaşıldı " + webexceptionerror.ToString());
            }
            catch (Exception ioexception)
            {
                Logger.Log4Net.log4galtezo.Error("Agent Login veya Logoff yapılırken hata ile karşılaşıldı  " + ioexception.ToString());
            }
            // Reached on an empty reply or after either catch block logs the exception.
            return string.Empty;
        }
    }



}
