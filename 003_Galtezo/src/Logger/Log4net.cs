/*
 * Exposes one shared log4net logger, named after this class, for application-wide logging.
 */
using System.Reflection;
using log4net;

namespace Galtezo.Logger
{
    public static class Log4Net
    {
        public static readonly ILog log4galtezo = LogManager.GetLogger(
            MethodBase.GetCurrentMethod()!.DeclaringType!);
    }
}
