/*
 * Converts pieces of ONVIF schema XML into library values: versions, booleans, IP addresses,
 * numeric and duration ranges, move states and rectangles. Elements are looked up in the ONVIF
 * schema namespace, while rectangle attributes are unqualified. The range parsers return null for
 * a null element and fetch the fields they need with RequireElement or RequireAttribute.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Dalledor.Primitives;

namespace Dalledor.Onvif {
	internal static class Parsers {
		private static readonly XName Major = XName.Get("Major", "http://www.onvif.org/ver10/schema");
		private static readonly XName Minor = XName.Get("Minor", "http://www.onvif.org/ver10/schema");

		/// <summary>
		/// When Major is below 16, Minor packs two digits: Major 2, Minor 42 gives 2.4.2. From 16
		/// upward Minor stays whole, so Major 16, Minor 12 gives 16.12.
		/// </summary>
		public static Version ParseVersion(XElement version) {
			// A missing Major or Minor throws MessageFormatException; a non-integer value fails in
			// the int cast below with FormatException.
			XElement major = version.Element(Major) ?? throw new MessageFormatException("Major element is missing.");
			XElement minor = version.Element(Minor) ?? throw new MessageFormatException("Minor element is missing.");

			int majorValue = (int)major;
			int minorValue = (int)minor;

			if(majorValue >= 16) {
				return new Version(majorValue, minorValue);
			}

			// Minor 5 gives 2.0.5 and Minor 123 gives 2.12.3, since only the last digit becomes
			// the build number.
			return new Version(majorValue, minorValue / 10, minorValue % 10);
		}

		internal static readonly char[] WhitespaceChars = new char[] { ' ', '\t', '\n', '\r' };

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool ParseBoolNoThrow(string value, bool defaultValue = false) {
			if(value == null) {
				return defaultValue;
			}

			//NOTE: only trim XML defined whitespaces
			value = value.Trim(WhitespaceChars);

			if(value == "1" || value == "true") {
				return true;
			}

			if(value == "0" || value == "false") {
				return false;
			}

			return defaultValue;
		}

		/// <summary>
		/// The Type element picks which address element is read. An unknown or missing Type, or a
		/// missing address element, yields null, while malformed text makes IPAddress.Parse throw
		/// FormatException.
		/// </summary>
		public static IPAddress ParseIPAddress(XElement address) {
			if(address == null) {
				return null;
			}

			switch((string)address.Element(XName.Get("Type", "http://www.onvif.org/ver10/schema"))) {
				case "IPv4":
					var ipv4Address = address.Element(XName.Get("IPv4Address", "http://www.onvif.org/ver10/schema"));
					if(ipv4Address != null) {
						return IPAddress.Parse((string)ipv4Address);
					}
					break;
				case "IPv6":
					var ipv6Address = address.Element(XName.Get("IPv6Address", "http://www.onvif.org/ver10/schema"));
					if(ipv6Address != null) {
						return IPAddress.Parse((string)ipv6Address);
					}
					break;
			}

			return null;
		}

		[return: NotNullIfNotNull("element")]
		public static IntRectangleRange ParseIntRectangleRange(XElement element) {
			if(element == null) {
				return null;
			}

			return new IntRectangleRange(
				xRange: ParseIntRange(element.RequireElement(XName.Get("XRange", "http://www.onvif.org/ver10/schema"))),
				yRange: ParseIntRange(element.RequireElement(XName.Get("YRange", "http://www.onvif.org/ver10/schema"))),
				widthRange: ParseIntRange(element.RequireElement(XName.Get("WidthRange", "http://www.onvif.org/ver10/schema"))),
				heightRange: ParseIntRange(element.RequireElement(XName.Get("HeightRange", "http://www.onvif.org/ver10/schema")))
			);
		}

		[return: NotNullIfNotNull("element")]
		public static Range<int> ParseIntRange(XElement element) {
			if(element == null) {
				return null;
			}

			return new Range<int>(
				(int)element.RequireElement(Schema.Min),
				(int)element.RequireElement(Schema.Max)
			);
		}

		[return: NotNullIfNotNull("element")]
		public static Range<float> ParseFloatRange(XElement element) {
			if(element == null) {
				return null;
			}

			return new Range<float>(
				(float)element.RequireElement(Schema.Min),
				(float)element.RequireElement(Schema.Max)
			);
		}

		[return: NotNullIfNotNull("element")]
		public static Range<TimeSpan> ParseDurationRange(XElement element) {
			if(element == null) {
				return null;
			}

			return new Range<TimeSpan>(
				(TimeSpan)element.RequireElement(Schema.Min),
				(TimeSpan)element.RequireElement(Schema.Max)
			);
		}

		/// <summary>
		/// Matching is case-sensitive, so "idle", any other text and null all fall to Unknown.
		/// </summary>
		public static MoveStatus ParseMoveStatus(string value) {
			return value switch {
				"IDLE" => MoveStatus.Idle,
				"MOVING" => MoveStatus.Moving,
				"UNKNOWN" => MoveStatus.Unknown,
				_ => MoveStatus.Unknown,
			};
		}

		/// <summary>
		/// The attributes are passed to FromLTRB in left, top, right, bottom order.
		/// </summary>
		public static RectangleF ParseRectangleF(XElement element) {
			return RectangleF.FromLTRB(
				(float)element.RequireAttribute(Schema.Left),
				(float)element.RequireAttribute(Schema.Top),
				(float)element.RequireAttribute(Schema.Right),
				(float)element.RequireAttribute(Schema.Bottom)
			);
		}

		private static class Schema {
			public static readonly XName Bottom = XName.Get("bottom");
			public static readonly XName Top = XName.Get("top");
			public static readonly XName Right = XName.Get("right");
			public static readonly XName Left = XName.Get("left");
			public static readonly XName Min = XName.Get("Min", "http://www.onvif.org/ver10/schema");
			public static readonly XName Max = XName.Get("Max", "http://www.onvif.org/ver10/schema");
		}
	}
}
