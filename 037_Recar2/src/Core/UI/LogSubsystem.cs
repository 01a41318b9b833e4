/*
 * Sets up application logging and holds shared UI helpers. Initialize opens the root logger to
 * every level and attaches an in-memory viewer appender. It then adds four rotating file appenders
 * in the log directory, each with its own level or logger filter, and hands all of them to a
 * token. UIUtils builds per-channel logger names and picks a trackbar backdrop colour by rendering
 * a tab page. It also measures contrast inside a rectangle of a byte Matrix, as neighbour
 * differences scaled to the range 0..1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Recar2.Algorithms;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.IPL;
using Dalledor.Onvif;
using Dalledor.Primitives;
using Dalledor.Video;
using Dalledor.Video.Controls;
using Dalledor.Video.FFmpeg;
using Dalledor.Video.IPConf;
using Dalledor.Widgets;
using Rectangle = Dalledor.Primitives.Rectangle;

namespace Recar2.Core.UI
{
	internal static class LogSubsystem
	{
		static readonly ILog Log = LogManager.GetLog(typeof(LogSubsystem));

		public static ILogSubsystemToken Initialize(AssemblyInfo assemblyInfo, string logDirectory)
		{
			Verify.Argument.IsNotNull(assemblyInfo, nameof(assemblyInfo));

			var repository = LogManager.GetRepository();
			// With the root at All, each appender's own filter decides what it keeps. A higher
			// root level would hide messages from every appender, including the viewer.
			repository.RootLogger.EffectiveLevel = Level.All; // Only use filters on appenders

			var appenders = new List<IAppender>();

			// ViewAppender - log viewer for running application
			var viewAppender = new LogViewAppender(1000);
			// The viewer is added before the try block, so it stays attached and is included in
			// the token even if file setup fails.
			LogManager.GetRepository().RootLogger.AddAppender(viewAppender);
			appenders.Add(viewAppender);

			try
			{
				// A null or empty directory falls back to a "logs" directory built from the
				// assembly location.
				if (String.IsNullOrEmpty(logDirectory))
					logDirectory = DirectoryNameGenerator.FromAssemblyLocation("logs");

				var application = assemblyInfo.GetApplicationFullName();

				var assembly = Assembly.GetExecutingAssembly();

				// The name is taken from the assembly containing this code, for example "App.exe"
				// becomes "App.log".
				var fileName = Path.ChangeExtension(Path.GetFileName(assembly.Location), "log");
				var path = Path.Combine(logDirectory, fileName);

				// Log in current dir with filename equal to application filename:
				{
					var appender = new FileAppender(path)
					{
						Layout = new FileLayout
						{
							Header = String.Format(CultureInfo.InvariantCulture, "=== Begin log [{0}] ====", application),
							Footer = String.Format(CultureInfo.InvariantCulture, "=== End log [{0}] ======", application),
							StackTraceEnable = false,
							InnerExceptionsEnable = true
						},
						Encoding = System.Text.Encoding.Unicode,
						MaxFileCount = 10,
						MaxFileSize = 10 * 1024 * 1024, // 10 mb
					};
					// This file keeps Info through Fatal, so Debug messages go only to the
					// .dbg.log file and the viewer.
					appender.AddFilter(new LevelRangeFilter(Level.Info, Level.Fatal));
					LogManager.GetRepository().RootLogger.AddAppender(appender);
					appenders.Add(appender);
				}

				// Log in current dir with filename equal to application filename - and .dbg.log extension:
				{
					// For example "App.exe" becomes "App.dbg.log". This appender has no filter, so
					// it receives every level.
					var dbgFileName = Path.ChangeExtension(Path.GetFileName(assembly.Location), ".dbg.log");
					var appender = new FileAppender(Path.Combine(logDirectory, dbgFileName))
					{
						Layout = new FileLayout
						{
							Header = String.Format(CultureInfo.InvariantCulture, "=== Begin log [{0}] ====", application),
							Footer = String.Format(CultureInfo.InvariantCulture, "=== End log [{0}] ======", application),
							StackTraceEnable = false,
							InnerExceptionsEnable = true
						},
						Encoding = System.Text.Encoding.Unicode,
						MaxFileCount = 5,
						MaxFileSize = 5 * 1024 * 1024, // 5 mb
					};
					LogManager.GetRepository().RootLogger.AddAppender(appender);
					appenders.Add(appender);
				}

				// Log in current dir with filename equal to application filename - and .err.log extension:
				{
					// ChangeExtension replaces ".log" on path, so "App.log" becomes "App.err.log".
					// This file keeps Warn through Fatal and is the only one with stack traces
					// enabled.
					var appender = new FileAppender(Path.ChangeExtension(path, "err.log"))
					{
						Layout = new FileLayout
						{
							Header = String.Format(CultureInfo.InvariantCulture, "=== Begin log [{0}] ====", application),
							Footer = String.Format(CultureInfo.InvariantCulture, "=== End log [{0}] ======", application),
							StackTraceEnable = true,
							InnerExceptionsEnable = true
						},
						Encoding = System.Text.Encoding.Unicode,
						MaxFileCount = 10,
						MaxFileSize = 10 * 1024 * 1024, // 10 mb
					};
					appender.AddFilter(new LevelRangeFilter(Level.Warn, Level.Fatal));
					LogManager.GetRepository().RootLogger.AddAppender(appender);
					appenders.Add(appender);
				}

				// Report work results:
				{
					var appender = new FileAppender(Path.ChangeExtension(path, "report.log"))
					{
						Layout = new FileLayout
						{
							Header = String.Format(CultureInfo.InvariantCulture, "=== Begin log [{0}] ====", application),
							Footer = String.Format(CultureInfo.InvariantCulture, "=== End log [{0}] ======", application),
							StackTraceEnable = false,
							InnerExceptionsEnable = false
						},
						Encoding = System.Text.Encoding.Unicode,
						MaxFileCount = 2,
						MaxFileSize = 10 * 1024 * 1024, // 10 mb
					};
					// This file takes only messages from the logger named "WorkReport", whatever
					// their level.
					appender.AddFilter(new ConfigurableFilter
					{
						AllowAllLoggers = false,
						AllowedLoggers = new[] { "WorkReport" }
					});
					LogManager.GetRepository().RootLogger.AddAppender(appender);
					appenders.Add(appender);
				}
			}
			catch (Exception exception) when (!exception.IsCritical())
			{
				// If setup fails partway, the appenders already added stay attached and in the
				// list.
				Log.Error("Kernel: failed to initialize logging subsystem.", exception);
			}

			// The token receives every appender added above, including the viewer.
			return new LogSubsystemToken(appenders);
		}
	}

	internal static class UIUtils
	{
		/// <summary>
		/// Channel 3 gives "channel3". The invariant culture keeps the digits independent of the
		/// current locale.
		/// </summary>
		public static string GetLogNameForChannel(int channelId)
		{
			return String.Format(CultureInfo.InvariantCulture, "channel{0}", channelId);
		}

		public static ILog GetLogForChannel(int channelId)
		{
			var logName = GetLogNameForChannel(channelId);
			return LogManager.GetLog(logName);
		}

		/// <summary>
		/// Computed once, when UIUtils is first initialised.
		/// </summary>
		public static Color TrackBarOnTabBackColor = GetColorForTrackBars();

		/// <summary>
		/// Draws a tab page into a 9x9 bitmap and samples its centre pixel (4,4). It returns
		/// SystemColors.Control when visual styles are off or when drawing throws.
		/// </summary>
		private static Color GetColorForTrackBars()
		{
			//Fixed for Linux
			if (!Application.RenderWithVisualStyles)
				return SystemColors.Control;

			// ReSharper disable EmptyGeneralCatchClause
			try
			{
				using (var testBmp = new Bitmap(9, 9))
				{
					using (var gr = System.Drawing.Graphics.FromImage(testBmp))
						TabRenderer.DrawTabPage(gr, new System.Drawing.Rectangle(0, 0, 9, 9)); // No one knows why it must be 9x9 and not less
					return testBmp.GetPixel(4, 4);
				}
			}
			catch
			{ }
			// ReSharper restore EmptyGeneralCatchClause
			return SystemColors.Control;
		}

		// Calc mean local contrast
		public static double CalcContrastStd(Matrix matrix, Rectangle rect)
		{
			// The result is the mean of two normalised sums. diffVertSum holds the differences
			// between neighbours within each row, divided by Height*(Width-1)*255. diffHorizSum
			// holds the differences between each pixel and the pixel below it, divided by
			// (Height-1)*Width*255. For a 2x2 rect [0,255; 0,255]: diffVertSum=510 gives 1,
			// diffHorizSum=0 gives 0, so f=0.5.
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsInRange(IsValidRect(matrix, rect), nameof(rect), "Invalid rectangle.");

			var pairHorizCount = (rect.Height - 1) * rect.Width;
			// A single row (or zero width) has no row-to-row pairs. Halving the within-row
			// contrast matches averaging it with zero. For one row 0,255,0 the within-row contrast
			// is 510/(2*255)=1, giving 0.5.
			if (pairHorizCount <= 0)
				return CalcContrastHoriz(matrix, rect) / 2;

			var pairVertCount = rect.Height * (rect.Width - 1);
			// A single column has no within-row pairs, so the row-to-row contrast is halved the
			// same way.
			if (pairVertCount <= 0)
				return CalcContrastVert(matrix, rect) / 2;

			var data = matrix.Data;
			var stride = matrix.Width;

			// Indices assume row-major data with a row length of matrix.Width. y0 is the top-left
			// pixel and yn is one row past the rect.
			int y0 = rect.X + stride * rect.Y;
			int y1 = y0 + stride;
			int yn = y0 + stride * rect.Height;

			long diffHorizSum = 0;
			long diffVertSum = 0;
			{
				// Rows are visited in overlapping pairs, and this flag alternates between them. On
				// a flagged pass, both rows' within-row differences are added. On the next pass
				// the upper row has already been counted, so only row-to-row differences are
				// added. This counts each row's within-row pairs exactly once.
				bool isFirstLine = true;
				while (y1 < yn)
				{
					int x0 = y0;
					int x1 = y1;
					int xn = x0 + rect.Width;

					if (isFirstLine)
					{
						isFirstLine = false;
						byte prev0, prev1;
						byte cur0 = data[x0];
						byte cur1 = data[x1];

						diffHorizSum += Math.Abs(cur0 - cur1);

						prev0 = cur0;
						prev1 = cur1;
						++x0;
						++x1;
						while (x0 < xn)
						{
							cur0 = data[x0];
							cur1 = data[x1];

							diffHorizSum += Math.Abs(cur0 - cur1);
							diffVertSum += Math.Abs(cur0 - prev0);
							diffVertSum += Math.Abs(cur1 - prev1);

							prev0 = cur0;
							prev1 = cur1;
							++x0;
							++x1;
						}
					}
					else
					{
						while (x0 < xn)
						{
							byte cur0 = data[x0];
							byte cur1 = data[x1];
							diffHorizSum += Math.Abs(cur0 - cur1);
							++x0;
							++x1;
						}
						isFirstLine = true;
					}

					y0 = y1;
					y1 += stride;
				}

				// With an odd height, the last row was only the upper row of an unflagged pass, so
				// its within-row differences are added here. Height 3 gives passes over rows 0-1
				// (full) and 1-2 (row-to-row only), and then row 2 here. With height 2 the flag is
				// false and nothing is added.
				if (isFirstLine)
				{
					for (int x = y0 + 1; x < y0 + rect.Width; ++x)
						diffVertSum += Math.Abs(data[x] - data[x - 1]);
				}
			}

			double f = (diffVertSum / ((double)pairVertCount * 255) + diffHorizSum / ((double)pairHorizCount * 255)) / 2;

			return f;
		}

		// Calc mean local contrast level
		public static double CalcContrastHoriz(Matrix matrix, Rectangle rect)
		{
			// Mean absolute difference between horizontally adjacent pixels, divided by
			// Height*(Width-1)*255, so the result lies in 0..1. It is 0 when Width is 1 or less,
			// or when Height is 0.
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsInRange(IsValidRect(matrix, rect), nameof(rect), "Invalid rectangle.");

			var pairCount = rect.Height * (rect.Width - 1);
			if (pairCount <= 0)
				return 0;

			var data = matrix.Data;
			var stride = matrix.Width;

			int y0 = rect.X + stride * rect.Y;
			int yn = y0 + stride * rect.Height;

			long diffHorizSum = 0;
			{
				while (y0 < yn)
				{
					int x = y0;
					int xn = x + rect.Width;

					byte val0, val1;
					// Each row starts with its first pixel as the previous value, so no pair spans
					// two rows.
					val0 = data[x++];
					while (x < xn)
					{
						val1 = data[x];

						diffHorizSum += Math.Abs(val1 - val0);

						val0 = val1;
						++x;
					}

					y0 += stride;
				}
			}

			var f = diffHorizSum / ((double)pairCount * 255);

			return f;
		}

		// Calc mean local contrast level
		public static double CalcContrastVert(Matrix matrix, Rectangle rect)
		{
			// Mean absolute difference between each pixel and the one directly below it, divided
			// by (Height-1)*Width*255. It is 0 when Height is 1 or less, or when Width is 0.
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsInRange(IsValidRect(matrix, rect), nameof(rect), "Invalid rectangle.");

			var pairCount = (rect.Height - 1) * rect.Width;
			if (pairCount <= 0)
				return 0;

			var data = matrix.Data;
			var stride = matrix.Width;

			int y0 = rect.X + stride * rect.Y;
			int y1 = y0 + stride;
			int yn = y0 + stride * rect.Height;

			long diffVertSum = 0;
			{
				while (y1 < yn)
				{
					int x0 = y0;
					int x1 = y1;
					int xn = x0 + rect.Width;

					while (x0 < xn)
					{
						byte val0 = data[x0];
						byte val1 = data[x1];

						diffVertSum += Math.Abs(val1 - val0);

						++x0;
						++x1;
					}

					y0 = y1;
					y1 += stride;
				}
			}

			var f = diffVertSum / ((double)pairCount * 255);

			return f;
		}

		static bool IsValidRect(Matrix matrix, Rectangle rect)
		{
			// Zero width or height is accepted. The contrast methods then return 0, because their
			// pair counts are not positive.
			return
				rect.X >= 0 &&
				rect.Y >= 0 &&
				rect.Width >= 0 &&
				rect.Height >= 0 &&
				rect.Right <= matrix.Width &&
				rect.Bottom <= matrix.Height;
		}
	}
}
