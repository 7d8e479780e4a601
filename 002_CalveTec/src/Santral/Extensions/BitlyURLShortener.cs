using static CalveTec.Logger.Log4Net;

namespace CalveTec.Santral.Extensions
{
    public static class BitlyURLShortener
    {
        /// <summary>
        /// Soket işlemlerinde oluşan hatayı log dosyasına yazar
        /// </summary>
        public static void LogHandling(string message)
        {
            log4galtezo.Error(message);
        }
    }
}
