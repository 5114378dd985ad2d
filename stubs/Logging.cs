// Stand-in for the maker's logging library (Dial.Infrastructure.Logging): each entry is appended,
// with the name of the type that logs it, to one log file.
using System;
using System.IO;

namespace Dial.Infrastructure.Logging
{
    /// <summary>
    /// Writes error entries.
    /// </summary>
    public interface ILogger
    {
        void Error(string message);

        void Error(Exception exception, string message);
    }

    /// <summary>
    /// Creates loggers that write to one file.
    /// </summary>
    public class LoggerFactory
    {
        private readonly string _logFilePath;

        public LoggerFactory(string logFilePath)
        {
            _logFilePath = logFilePath;
        }

        public ILogger CreateForType<T>()
        {
            return new FileLogger(_logFilePath, typeof(T).Name);
        }

        private class FileLogger : ILogger
        {
            private static readonly object FileLock = new object();
            private readonly string _logFilePath;
            private readonly string _typeName;

            public FileLogger(string logFilePath, string typeName)
            {
                _logFilePath = logFilePath;
                _typeName = typeName;
            }

            public void Error(string message)
            {
                lock (FileLock)
                {
                    File.AppendAllText(_logFilePath, $"{DateTime.Now:s} ERROR {_typeName}: {message}{Environment.NewLine}");
                }
            }

            public void Error(Exception exception, string message)
            {
                Error(message + " " + exception);
            }
        }
    }
}
