/*
 * Exposes one shared log4net logger, named after this class, for application-wide logging.
 */
using log4net;
using System.Reflection;

namespace CalveTec.Logger
{
    public static class Log4Net
    {
        public static readonly ILog log4galtezo = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
