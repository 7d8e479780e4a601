// Stand-in for the Altavel portal client: the portal (sign-in with the keys that the
// galtezo:keygaltezo command saves, and its list of the switchboard's extensions) is an outside
// service whose API the code does not show. This only checks and logs what would be sent.
using Galtezo.Properties;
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
            log4galtezo.Info("Altavel portal girişi bu sürümde yapılmıyor.");
        }

        public void GetExtensionsFromAltavel(string extension, string domain)
        {
            log4galtezo.Info("Altavel dahili listesi bu sürümde alınmıyor. Dahili: " + extension + " Domain: " + domain);
        }
    }
}
