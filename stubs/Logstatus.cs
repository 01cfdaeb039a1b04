// Stand-in for the maker's logger: one shared instance that appends time-stamped lines to the file it has open.
using System;
using System.IO;

namespace Sympraxis.Utilities.logger
{
    public class Logstatus
    {
        private string openPath;

        public static Logstatus GetInstance { get; } = new Logstatus();
        public bool IslogEnabled { get; set; }
        public string AllowedProcess { get; set; }
        public string XcludeProcess { get; set; }
        public string CurrentProcess { get; set; }
        public string LoggerKey { get; set; }
        public string xLoggerKey { get; set; }
        public string Filepath { get; set; }

        public void openfile(string path) => openPath = path;

        // flag: every caller passes false; this stand-in does not use it.
        public void WriteToLogFile(string process, string text, bool flag)
        {
            if (IslogEnabled && openPath != null)
                File.AppendAllText(openPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}\t{process}\t{text}{Environment.NewLine}");
        }
    }
}
