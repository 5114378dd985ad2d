using Dial.Infrastructure.Logging;

namespace Dial.PlugIns.Standard.Offline.Controller
{
    /// <summary>
    /// Hands out the plug-in's loggers.
    /// </summary>
    public class LoggingController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingController" /> class.
        /// </summary>
        /// <param name="logFilePath">The file that every logger writes to.</param>
        public LoggingController(string logFilePath)
        {
            Factory = new LoggerFactory(logFilePath);
        }

        public LoggerFactory Factory { get; }
    }
}
