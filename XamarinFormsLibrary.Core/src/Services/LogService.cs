/*
 * Collects log messages in memory, each followed by a blank line, until Clear is called, and
 * echoes them to Trace when ShowTrace is set. Every write ends in the format overload. Locking the
 * shared builder keeps appends, reads and clears from interleaving across threads.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace XamarinFormsLibrary.Services
{
	public static class LogService
	{
		public static bool ShowTrace { get; set; }

		/// <summary>
		/// Placeholders: {0} is NameApp, {1} the current local time on a 12-hour clock, {2} the
		/// message.
		/// </summary>
		public static string FormatLine { get; set; } = "{0}{1:d/M/yyyy hh:mm:ss.fff}-> {2}";

		public static string NameApp { get; set; } = "";

		static StringBuilder _builder = new StringBuilder();

		public static void WriteLine(Exception e) => WriteLine(e?.ToString() ?? "");

		public static void WriteLine(string message)
		{
			WriteLine(FormatLine, NameApp, DateTime.Now, message);
		}

		public static void WriteLine(string format, params object[] args)
		{
			string message = string.Format(format, args);
			lock (_builder)
			{
				_builder.AppendLine(message);
				_builder.AppendLine();
			}
			if (ShowTrace)
			{
				// Only the traced copy is cut to 50000 characters plus "..."; the stored copy
				// keeps the full text.
				Trace.WriteLine(message.Length > 50000 ? message.Substring(0, 50000) + "..." : message);
			}
		}

		public static void Clear() {
			lock (_builder) _builder.Clear();
		}
		public static string AllMessages { get { lock (_builder) return _builder.ToString(); } }
	}
}
