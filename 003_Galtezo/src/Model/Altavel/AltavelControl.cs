// Client of the Altavel portal: signs in with the keys that the galtezo:keygaltezo command saved,
// as that command does, and leaves Altavel mode when the portal says the user is no longer active.
// The portal's list of the switchboard's extensions appears nowhere in the code, so that list is
// only logged as asked for.
using System;
using Galtezo.Model.WinCommands;
using Galtezo.Properties;
using Newtonsoft.Json.Linq;
using RestSharp;
using static Galtezo.Logger.Log4Net;

namespace Galtezo.Model.Altavel
{
    public class AltavelControl
    {
        public void LoginControl()
        {
            if (string.IsNullOrEmpty(Settings.Default.keystring) || string.IsNullOrEmpty(Settings.Default.keystring2))
            {
                log4galtezo.Warn("Altavel anahtarları kayıtlı değil, portal girişi yapılmadı.");
                return;
            }
            try
            {
                var client = new RestClient("https://portal.voicedesk.example/napi/access-token");
                var request = new RestRequest(Method.POST);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("app", Settings.Default.keystring);
                request.AddHeader("user", Settings.Default.keystring2);
                IRestResponse restResponse = client.Execute(request);
                JObject tokenjson = JObject.Parse(restResponse.Content);
                string is_alive = tokenjson["is_alive"].ToString();
                log4galtezo.Warn("Altavel kullanıcısı aktif mi?:" + is_alive);
                if (is_alive.ToLower() == "false")
                {
                    log4galtezo.Warn("Altavel kullanıcısı aktif değil. Mod değiştiriliyor.");
                    CommandHandler.changePowerMod();
                }
            }
            catch (Exception ex)
            {
                log4galtezo.Error("Altavel portal girişinde hata oldu. " + ex.Message);
            }
        }

        public void GetExtensionsFromAltavel(string extension, string domain)
        {
            log4galtezo.Info("Altavel dahili listesi bu sürümde alınmıyor. Dahili: " + extension + " Domain: " + domain);
        }
    }
}
