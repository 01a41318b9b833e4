/*
 * Builds a channel's log name, such as channel7 for id 7, formatted with the invariant culture,
 * and fetches the log registered under it.
 */
using System.Globalization;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Core {
	internal static class Utils {
		public static string GetLogNameForChannel(int channelId) {
			return string.Format(CultureInfo.InvariantCulture, "channel{0}", channelId);
		}


		public static ILog GetLogForChannel(int channelId) {
			return LogManager.GetLog(GetLogNameForChannel(channelId));
		}
	}
}
