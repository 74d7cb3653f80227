// Stand-in for the WO.NET.Elrator helper library (see README.md): the tool's log file.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WO.NET.Elrator.Domain.Water.Support
{
    public enum Separator { DashX, DashEqual }

    /// <summary>Writes lines to the log file while it is open.</summary>
    public static class Logger
    {
        private static StreamWriter _writer;
        private static bool _timeStamp;

        /// <param name="timeStamp">Starts each line with the time.</param>
        /// <param name="append">Keeps what the file already holds.</param>
        public static void Open(bool timeStamp, bool append, string path)
        {
            _timeStamp = timeStamp;
            _writer = new StreamWriter(path, append) { AutoFlush = true };
        }

        /// <summary>Writes the values on one line, split by spaces.</summary>
        public static void Write(params object[] values)
        {
            string line = string.Join(" ", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
            _writer?.WriteLine(_timeStamp ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ", CultureInfo.InvariantCulture) + line : line);
        }

        public static void WriteAndShowMessageBox(string message, string caption, MessageBoxIcon icon)
        {
            Write(message);
            MessageBox.Show(message, caption, MessageBoxButtons.OK, icon);
        }

        public static void WriteExceptionAndShowMessage(Exception exception, string message)
        {
            Write(message, exception);
            MessageBox.Show(message + Environment.NewLine + exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void AddSeparator(Separator separator)
        {
            _writer?.WriteLine(new string(separator == Separator.DashX ? 'x' : '=', 60));
        }

        public static void Close()
        {
            _writer?.Dispose();
            _writer = null;
        }
    }
}
