/*
 * Provides one shared log4net logger, named for this class, for application-wide use.
 */
using log4net;
using System.Reflection;

namespace TorriTec.Logger
{
   public class Log4Net
    {
        public static readonly ILog log4galtezo = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
