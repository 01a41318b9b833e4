/*
 * Parses, validates and draws Russian-style diplomatic number plates held as plain strings, such
 * as the sample 123CC435. The plate family comes from the character at index 3, plus index 4 when
 * that is C. The family decides which lengths are valid, which indices must be digits, where the
 * trailing region number starts, and which of the two box layouts Draw uses. The first three
 * characters form a separate number that GetCountry turns into a localized name through a fixed
 * table. Drawing relies on base-class helpers for the border, the glyph and the plate text, and
 * Draw restores the caller's transform when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Localization;

namespace Recar2.Controls;

/// <summary>
/// Holds no instance state beyond what the base class may define; every table and drawing resource
/// here is static and shared by all instances.
/// </summary>
public class DiplomaticRusStencil : BaseRusStencil {
	/// <summary>
	/// Returns the trailing region number, or -1 when the family is Unknown, the length does not
	/// fit the family, or the tail is not an integer. Only the tail is parsed, so earlier
	/// characters are not checked here; Validate covers those. A null plate throws at plate.Length
	/// inside GetPlateType.
	/// </summary>
	public override int GetRegionCode(string plate) {
		switch(GetPlateType(plate)) {
			case DiplomaticPlateType.CD:
			case DiplomaticPlateType.CC:
				// CD and CC plates take the tail from index 6. For example, 123CC435 is CC with
				// length 8, so plate[6..] is 35 and 35 is returned; a length of 9 gives a
				// three-digit region.
				return (plate.Length is 8 or 9 && int.TryParse(plate[RegionOffset1..], out var code)) ? code : -1;
			case DiplomaticPlateType.D:
			case DiplomaticPlateType.T:
			case DiplomaticPlateType.K:
			case DiplomaticPlateType.M:
			case DiplomaticPlateType.H:
			case DiplomaticPlateType.P:
				// The single-letter families take the tail from index 7. For example, 123D45677
				// has length 9, so plate[7..] is 77; a length of 10 gives a three-digit region.
				return (plate.Length is 9 or 10 && int.TryParse(plate[RegionOffset2..], out var code2)) ? code2 : -1;
		}
		return -1;
	}

	/// <summary>
	/// Classifies by the character at index 3 after SanitizeChar, so the result depends on how that
	/// base helper normalizes input. Strings shorter than 4 give Unknown rather than throwing, and
	/// so does any letter not listed. For example, 123D45677 is D from index 3 alone, while
	/// 123CX... is Unknown.
	/// </summary>
	public static DiplomaticPlateType GetPlateType(string plate) {
		if (plate.Length < 4) return DiplomaticPlateType.Unknown;
		var c = SanitizeChar(plate[3]);
		switch(c) {
			case 'C':
				// The C case needs a second letter at index 4 to choose between CC and CD. This
				// guard stops a four-character string ending in C from indexing past its end; such
				// a string gives Unknown instead.
				if (plate.Length < 5) return DiplomaticPlateType.Unknown;

				switch(SanitizeChar(plate[4])) {
					case 'C':
						return DiplomaticPlateType.CC;
					case 'D':
						return DiplomaticPlateType.CD;
					default:
						return DiplomaticPlateType.Unknown;
				}
			case 'D':
				return DiplomaticPlateType.D;
			case 'H':
				return DiplomaticPlateType.H;
			case 'K':
				return DiplomaticPlateType.K;
			case 'M':
				return DiplomaticPlateType.M;
			case 'P':
				return DiplomaticPlateType.P;
			case 'T':
				return DiplomaticPlateType.T;
		}
		return DiplomaticPlateType.Unknown;
	}

	/// <summary>
	/// Unknown is the default value and marks plates that GetPlateType cannot classify.
	/// GetRegionCode returns -1 for it, Validate returns false and GetRegionOffset throws, while
	/// Draw falls back to the first layout.
	/// </summary>
	public enum DiplomaticPlateType {
		Unknown,

		/// <summary>
		///     дипломатический
		/// </summary>
		CD,

		/// <summary>
		///     консульский
		/// </summary>
		CC,

		/// <summary>
		/// D, T, K, M, H and P share one layout: a single letter at index 3, then five or six
		/// digits from index 4.
		/// </summary>
		D,

		T,

		K,

		M,

		H,

		P
	}

	/// <summary>
	/// Traces as country 123, family CC, one digit 4 at index 5, and region 35 from index 6.
	/// </summary>
	public override string SamplePlate => "123CC435";

	/// <summary>
	/// Index where the region digits start for CD and CC plates. It equals the number of boxes in
	/// _mainPartPositions1, so those boxes cover exactly the characters before the region.
	/// </summary>
	private const int RegionOffset1 = 6;
	/// <summary>
	/// Index where the region digits start for the single-letter families. It equals the seven
	/// boxes in _mainPartPositions2.
	/// </summary>
	private const int RegionOffset2 = 7;

	/// <summary>
	/// Used both for the plate text and for the border passed to RenderBorderWithRegionSeparator,
	/// so changing it recolors both.
	/// </summary>
	private static readonly Brush TextBrush = Brushes.White;

	/// <summary>
	/// Vertical gradient from a lighter red at the top to a slightly darker red at the bottom, laid
	/// out over DefaultPaintRect. Being static, it is shared by every instance and every Draw call.
	/// </summary>
	private static readonly Brush BackgroundBrush = new LinearGradientBrush(
		DefaultPaintRect,
		Color.FromArgb(238, 42, 42),
		Color.FromArgb(218, 22, 22),
		LinearGradientMode.Vertical);

	private static readonly Pen RusGlyphPen = Pens.White;

	/// <summary>
	/// Boxes for CD and CC plates: three digit boxes, two letter-sized boxes starting 4 units lower
	/// for the letter pair, then one more digit box. The six boxes line up with the six characters
	/// before RegionOffset1 in a valid plate.
	/// </summary>
	private static readonly RectangleF[] _mainPartPositions1 = {
		new(new PointF(9.5f, 5.5f), MainNumberSize),
		new(new PointF(26.5f, 5.5f), MainNumberSize),
		new(new PointF(43.5f, 5.5f), MainNumberSize),

		new(new PointF(60.5f, 9.5f), LetterSize),
		new(new PointF(76.5f, 9.5f), LetterSize),
		new(new PointF(91.5f, 5.5f), MainNumberSize)
	};

	/// <summary>
	/// Boxes for the single-letter families: three digit boxes, then four letter-sized boxes. The
	/// seven boxes line up with the seven characters before RegionOffset2, so the letter at index 3
	/// and the digits at indices 4 to 6 share the smaller letter size.
	/// </summary>
	private static readonly RectangleF[] _mainPartPositions2 = {
		new(new PointF(6.5f, 5.5f), MainNumberSize),
		new(new PointF(21.5f, 5.5f), MainNumberSize),
		new(new PointF(37.5f, 5.5f), MainNumberSize),

		new(new PointF(54.5f, 9.5f), LetterSize),
		new(new PointF(68.5f, 9.5f), LetterSize),
		new(new PointF(82.5f, 9.5f), LetterSize),
		new(new PointF(96.5f, 9.5f), LetterSize)
	};

	private static readonly LocalizationScope LocalizationScopePlate =
		new("Recar2.Controls.Stencils.Rus.DiplomaticPlateType");

	private static readonly LocalizationScope LocalizationScope =
		new("Recar2.Controls.Stencils.Rus.DiplomaticCountryCode");

	private static readonly Dictionary<DiplomaticPlateType, IStringSource> _diplomaticPlateDescriptions = new() {
		{ DiplomaticPlateType.CD, new LocalizedString(LocalizationScopePlate + "CD") },
		{ DiplomaticPlateType.CC, new LocalizedString(LocalizationScopePlate + "CC") },
		{ DiplomaticPlateType.D, new LocalizedString(LocalizationScopePlate + "D") },
		{ DiplomaticPlateType.T, new LocalizedString(LocalizationScopePlate + "T") },
		{ DiplomaticPlateType.K, new LocalizedString(LocalizationScopePlate + "K") },
		{ DiplomaticPlateType.M, new LocalizedString(LocalizationScopePlate + "M") },
		{ DiplomaticPlateType.H, new LocalizedString(LocalizationScopePlate + "H") },
		{ DiplomaticPlateType.P, new LocalizedString(LocalizationScopePlate + "P") }
	};

	/// <summary>
	/// Country names keyed by the number from GetCountryCode. Keys run from 1 to 163 with gaps,
	/// then 499 to 534 with gaps, plus 900. Any code not listed, such as 59, 164 or the -1 from a
	/// failed parse, gets the unknown key in GetCountry.
	/// </summary>
	private static readonly Dictionary<int, IStringSource> _diplomaticCountryCodes = new() {
		{ 1, new LocalizedString(LocalizationScope + "1") },
		{ 2, new LocalizedString(LocalizationScope + "2") },
		{ 3, new LocalizedString(LocalizationScope + "3") },
		{ 4, new LocalizedString(LocalizationScope + "4") },
		{ 5, new LocalizedString(LocalizationScope + "5") },
		{ 6, new LocalizedString(LocalizationScope + "6") },
		{ 7, new LocalizedString(LocalizationScope + "7") },
		{ 8, new LocalizedString(LocalizationScope + "8") },
		{ 9, new LocalizedString(LocalizationScope + "9") },
		{ 10, new LocalizedString(LocalizationScope + "10") },
		{ 11, new LocalizedString(LocalizationScope + "11") },
		{ 12, new LocalizedString(LocalizationScope + "12") },
		{ 13, new LocalizedString(LocalizationScope + "13") },
		{ 14, new LocalizedString(LocalizationScope + "14") },
		{ 15, new LocalizedString(LocalizationScope + "15") },
		{ 16, new LocalizedString(LocalizationScope + "16") },
		{ 17, new LocalizedString(LocalizationScope + "17") },
		{ 18, new LocalizedString(LocalizationScope + "18") },
		{ 19, new LocalizedString(LocalizationScope + "19") },
		{ 20, new LocalizedString(LocalizationScope + "20") },
		{ 21, new LocalizedString(LocalizationScope + "21") },
		{ 22, new LocalizedString(LocalizationScope + "22") },
		{ 23, new LocalizedString(LocalizationScope + "23") },
		{ 24, new LocalizedString(LocalizationScope + "24") },
		{ 25, new LocalizedString(LocalizationScope + "25") },
		{ 26, new LocalizedString(LocalizationScope + "26") },
		{ 27, new LocalizedString(LocalizationScope + "27") },
		{ 28, new LocalizedString(LocalizationScope + "28") },
		{ 29, new LocalizedString(LocalizationScope + "29") },
		{ 30, new LocalizedString(LocalizationScope + "30") },
		{ 31, new LocalizedString(LocalizationScope + "31") },
		{ 32, new LocalizedString(LocalizationScope + "32") },
		{ 33, new LocalizedString(LocalizationScope + "33") },
		{ 34, new LocalizedString(LocalizationScope + "34") },
		{ 35, new LocalizedString(LocalizationScope + "35") },
		{ 36, new LocalizedString(LocalizationScope + "36") },
		{ 37, new LocalizedString(LocalizationScope + "37") },
		{ 38, new LocalizedString(LocalizationScope + "38") },
		{ 39, new LocalizedString(LocalizationScope + "39") },
		{ 40, new LocalizedString(LocalizationScope + "40") },
		{ 41, new LocalizedString(LocalizationScope + "41") },
		{ 42, new LocalizedString(LocalizationScope + "42") },
		{ 43, new LocalizedString(LocalizationScope + "43") },
		{ 44, new LocalizedString(LocalizationScope + "44") },
		{ 45, new LocalizedString(LocalizationScope + "45") },
		{ 46, new LocalizedString(LocalizationScope + "46") },
		{ 47, new LocalizedString(LocalizationScope + "47") },
		{ 48, new LocalizedString(LocalizationScope + "48") },
		{ 49, new LocalizedString(LocalizationScope + "49") },
		{ 50, new LocalizedString(LocalizationScope + "50") },
		{ 51, new LocalizedString(LocalizationScope + "51") },
		{ 52, new LocalizedString(LocalizationScope + "52") },
		{ 53, new LocalizedString(LocalizationScope + "53") },
		{ 54, new LocalizedString(LocalizationScope + "54") },
		{ 55, new LocalizedString(LocalizationScope + "55") },
		{ 56, new LocalizedString(LocalizationScope + "56") },
		{ 57, new LocalizedString(LocalizationScope + "57") },
		{ 58, new LocalizedString(LocalizationScope + "58") },
		{ 60, new LocalizedString(LocalizationScope + "60") },
		{ 61, new LocalizedString(LocalizationScope + "61") },
		{ 62, new LocalizedString(LocalizationScope + "62") },
		{ 63, new LocalizedString(LocalizationScope + "63") },
		{ 64, new LocalizedString(LocalizationScope + "64") },
		{ 65, new LocalizedString(LocalizationScope + "65") },
		{ 66, new LocalizedString(LocalizationScope + "66") },
		{ 67, new LocalizedString(LocalizationScope + "67") },
		{ 68, new LocalizedString(LocalizationScope + "68") },
		{ 69, new LocalizedString(LocalizationScope + "69") },
		{ 70, new LocalizedString(LocalizationScope + "70") },
		{ 71, new LocalizedString(LocalizationScope + "71") },
		{ 72, new LocalizedString(LocalizationScope + "72") },
		{ 73, new LocalizedString(LocalizationScope + "73") },
		{ 74, new LocalizedString(LocalizationScope + "74") },
		{ 75, new LocalizedString(LocalizationScope + "75") },
		{ 76, new LocalizedString(LocalizationScope + "76") },
		{ 77, new LocalizedString(LocalizationScope + "77") },
		{ 78, new LocalizedString(LocalizationScope + "78") },
		{ 79, new LocalizedString(LocalizationScope + "79") },
		{ 80, new LocalizedString(LocalizationScope + "80") },
		{ 81, new LocalizedString(LocalizationScope + "81") },
		{ 82, new LocalizedString(LocalizationScope + "82") },
		{ 83, new LocalizedString(LocalizationScope + "83") },
		{ 84, new LocalizedString(LocalizationScope + "84") },
		{ 86, new LocalizedString(LocalizationScope + "86") },
		{ 87, new LocalizedString(LocalizationScope + "87") },
		{ 88, new LocalizedString(LocalizationScope + "88") },
		{ 89, new LocalizedString(LocalizationScope + "89") },
		{ 90, new LocalizedString(LocalizationScope + "90") },
		{ 91, new LocalizedString(LocalizationScope + "91") },
		{ 93, new LocalizedString(LocalizationScope + "93") },
		{ 94, new LocalizedString(LocalizationScope + "94") },
		{ 95, new LocalizedString(LocalizationScope + "95") },
		{ 96, new LocalizedString(LocalizationScope + "96") },
		{ 97, new LocalizedString(LocalizationScope + "97") },
		{ 98, new LocalizedString(LocalizationScope + "98") },
		{ 99, new LocalizedString(LocalizationScope + "99") },
		{ 100, new LocalizedString(LocalizationScope + "100") },
		{ 101, new LocalizedString(LocalizationScope + "101") },
		{ 102, new LocalizedString(LocalizationScope + "102") },
		{ 103, new LocalizedString(LocalizationScope + "103") },
		{ 104, new LocalizedString(LocalizationScope + "104") },
		{ 105, new LocalizedString(LocalizationScope + "105") },
		{ 107, new LocalizedString(LocalizationScope + "107") },
		{ 108, new LocalizedString(LocalizationScope + "108") },
		{ 109, new LocalizedString(LocalizationScope + "109") },
		{ 110, new LocalizedString(LocalizationScope + "110") },
		{ 111, new LocalizedString(LocalizationScope + "111") },
		{ 112, new LocalizedString(LocalizationScope + "112") },
		{ 113, new LocalizedString(LocalizationScope + "113") },
		{ 114, new LocalizedString(LocalizationScope + "114") },
		{ 115, new LocalizedString(LocalizationScope + "115") },
		{ 116, new LocalizedString(LocalizationScope + "116") },
		{ 117, new LocalizedString(LocalizationScope + "117") },
		{ 118, new LocalizedString(LocalizationScope + "118") },
		{ 120, new LocalizedString(LocalizationScope + "120") },
		{ 121, new LocalizedString(LocalizationScope + "121") },
		{ 124, new LocalizedString(LocalizationScope + "124") },
		{ 125, new LocalizedString(LocalizationScope + "125") },
		{ 126, new LocalizedString(LocalizationScope + "126") },
		{ 127, new LocalizedString(LocalizationScope + "127") },
		{ 128, new LocalizedString(LocalizationScope + "128") },
		{ 129, new LocalizedString(LocalizationScope + "129") },
		{ 131, new LocalizedString(LocalizationScope + "131") },
		{ 132, new LocalizedString(LocalizationScope + "132") },
		{ 133, new LocalizedString(LocalizationScope + "133") },
		{ 134, new LocalizedString(LocalizationScope + "134") },
		{ 135, new LocalizedString(LocalizationScope + "135") },
		{ 136, new LocalizedString(LocalizationScope + "136") },
		{ 137, new LocalizedString(LocalizationScope + "137") },
		{ 138, new LocalizedString(LocalizationScope + "138") },
		{ 140, new LocalizedString(LocalizationScope + "140") },
		{ 141, new LocalizedString(LocalizationScope + "141") },
		{ 142, new LocalizedString(LocalizationScope + "142") },
		{ 143, new LocalizedString(LocalizationScope + "143") },
		{ 144, new LocalizedString(LocalizationScope + "144") },
		{ 145, new LocalizedString(LocalizationScope + "145") },
		{ 146, new LocalizedString(LocalizationScope + "146") },
		{ 147, new LocalizedString(LocalizationScope + "147") },
		{ 148, new LocalizedString(LocalizationScope + "148") },
		{ 149, new LocalizedString(LocalizationScope + "149") },
		{ 150, new LocalizedString(LocalizationScope + "150") },
		{ 151, new LocalizedString(LocalizationScope + "151") },
		{ 152, new LocalizedString(LocalizationScope + "152") },
		{ 153, new LocalizedString(LocalizationScope + "153") },
		{ 154, new LocalizedString(LocalizationScope + "154") },
		{ 155, new LocalizedString(LocalizationScope + "155") },
		{ 156, new LocalizedString(LocalizationScope + "156") },
		{ 157, new LocalizedString(LocalizationScope + "157") },
		{ 158, new LocalizedString(LocalizationScope + "158") },
		{ 159, new LocalizedString(LocalizationScope + "159") },
		{ 160, new LocalizedString(LocalizationScope + "160") },
		{ 161, new LocalizedString(LocalizationScope + "161") },
		{ 162, new LocalizedString(LocalizationScope + "162") },
		{ 163, new LocalizedString(LocalizationScope + "163") },
		{ 499, new LocalizedString(LocalizationScope + "499") },
		{ 500, new LocalizedString(LocalizationScope + "500") },
		{ 503, new LocalizedString(LocalizationScope + "503") },
		{ 504, new LocalizedString(LocalizationScope + "504") },
		{ 505, new LocalizedString(LocalizationScope + "505") },
		{ 506, new LocalizedString(LocalizationScope + "506") },
		{ 507, new LocalizedString(LocalizationScope + "507") },
		{ 508, new LocalizedString(LocalizationScope + "508") },
		{ 509, new LocalizedString(LocalizationScope + "509") },
		{ 510, new LocalizedString(LocalizationScope + "510") },
		{ 511, new LocalizedString(LocalizationScope + "511") },
		{ 512, new LocalizedString(LocalizationScope + "512") },
		{ 514, new LocalizedString(LocalizationScope + "514") },
		{ 515, new LocalizedString(LocalizationScope + "515") },
		{ 516, new LocalizedString(LocalizationScope + "516") },
		{ 517, new LocalizedString(LocalizationScope + "517") },
		{ 518, new LocalizedString(LocalizationScope + "518") },
		{ 520, new LocalizedString(LocalizationScope + "520") },
		{ 521, new LocalizedString(LocalizationScope + "521") },
		{ 522, new LocalizedString(LocalizationScope + "522") },
		{ 523, new LocalizedString(LocalizationScope + "523") },
		{ 524, new LocalizedString(LocalizationScope + "524") },
		{ 525, new LocalizedString(LocalizationScope + "525") },
		{ 527, new LocalizedString(LocalizationScope + "527") },
		{ 528, new LocalizedString(LocalizationScope + "528") },
		{ 529, new LocalizedString(LocalizationScope + "529") },
		{ 530, new LocalizedString(LocalizationScope + "530") },
		{ 531, new LocalizedString(LocalizationScope + "531") },
		{ 532, new LocalizedString(LocalizationScope + "532") },
		{ 533, new LocalizedString(LocalizationScope + "533") },
		{ 534, new LocalizedString(LocalizationScope + "534") },
		{ 900, new LocalizedString(LocalizationScope + "900") }
	};

	/// <summary>
	/// Maps a family to the index where its region digits start and throws ArgumentException for
	/// Unknown. It must therefore only receive families that GetPlateType actually classified.
	/// </summary>
	private static int GetRegionOffset(DiplomaticPlateType plateType) {
		switch(plateType) {
			case DiplomaticPlateType.CD:
			case DiplomaticPlateType.CC: return RegionOffset1;
			case DiplomaticPlateType.D:
			case DiplomaticPlateType.T:
			case DiplomaticPlateType.K:
			case DiplomaticPlateType.M:
			case DiplomaticPlateType.H:
			case DiplomaticPlateType.P: return RegionOffset2;
		}
		throw new ArgumentException();
	}

	/// <summary>
	/// A string that is too short or has an unrecognized letter throws here, whereas GetRegionCode
	/// returns -1 for the same input.
	/// </summary>
	private static int GetRegionOffset(string plate) {
		return GetRegionOffset(GetPlateType(plate));
	}

	/// <summary>
	/// Parses the first three characters as the country number, for example 123 from 123CC435. It
	/// returns -1 for strings shorter than 3 or a prefix that does not parse. The value is not
	/// checked against the country table, since GetCountry handles codes it does not know.
	/// </summary>
	public int GetCountryCode(string plate) {
		if (plate.Length < 3) return -1;
		return int.TryParse(plate.Substring(0, 3), out var code) ? code : -1;
	}

	/// <summary>
	/// Looks the code up in the fixed table. A missing code yields a new LocalizedString built from
	/// the unknown key on each call, so callers always get a source rather than null.
	/// </summary>
	public IStringSource GetCountry(int code) {
		return _diplomaticCountryCodes.TryGetValue(code, out var country)
			? country
			: new LocalizedString(LocalizationScope + "unknown");
	}

	/// <summary>
	/// Checks shape only: three leading digits, a known family, a length that fits that family, and
	/// digits in each remaining position. The length-8 floor ensures indices 0 to 7 exist before
	/// they are read, and the per-family length test then guards the higher indices. For example,
	/// 123CC435 and 123D456771 pass, 123CC43 fails the floor, and 123X45677 fails as Unknown.
	/// </summary>
	public override bool Validate(string plate) {
		if (plate == null) return false;
		if (plate.Length < 8) return false;
		///3 numbers - nation
		if (!ValidateDigit(plate[0])) return false;
		if (!ValidateDigit(plate[1])) return false;
		if (!ValidateDigit(plate[2])) return false;
		// The family letters at indices 3 and 4 are checked implicitly: GetPlateType returns
		// Unknown for anything else, and the default branch rejects it.
		switch(GetPlateType(plate)) {
			case DiplomaticPlateType.CD:
			case DiplomaticPlateType.CC:
				// CD and CC: one digit at index 5, then a two- or three-digit region from
				// RegionOffset1, giving a length of 8 or 9.
				if (plate.Length is not (8 or 9)) return false;
				if (!ValidateDigit(plate[5])) return false;
				if (!ValidateDigit(plate[6])) return false;
				if (!ValidateDigit(plate[7])) return false;
				if (plate.Length == 9 && !ValidateDigit(plate[8])) return false;
				break;
			case DiplomaticPlateType.D:
			case DiplomaticPlateType.T:
			case DiplomaticPlateType.K:
			case DiplomaticPlateType.M:
			case DiplomaticPlateType.H:
			case DiplomaticPlateType.P:
				// Single-letter families: three digits at indices 4 to 6, then a two- or
				// three-digit region from RegionOffset2, giving a length of 9 or 10.
				if (plate.Length is not (9 or 10)) return false;
				if (!ValidateDigit(plate[4])) return false;
				if (!ValidateDigit(plate[5])) return false;
				if (!ValidateDigit(plate[6])) return false;
				if (!ValidateDigit(plate[7])) return false;
				if (!ValidateDigit(plate[8])) return false;
				if (plate.Length == 10 && !ValidateDigit(plate[9])) return false;
				break;
			default:
				return false;
		}
		return true;
	}

	/// <summary>
	/// Draws the background, border and RUS glyph first so the plate text lands on top; a null
	/// plate still produces an empty plate. The Graphics transform is replaced by the scale for
	/// targetRect while drawing and set back at the end, so the caller's later drawing is not
	/// scaled. FixPaintRect can adjust targetRect before the scale is computed.
	/// </summary>
	public override void Draw(Graphics gx, Rectangle targetRect, string plate) {
		FixPaintRect(ref targetRect);
		var oldTransform = gx.Transform;
		gx.Transform = SetScale(targetRect);
		RenderBorderWithRegionSeparator(gx, TextBrush, BackgroundBrush);
		RenderRUSGlyph(gx, RusGlyphPen, RusGlyphPosWithoutFlag);
		// The layout depends only on the family, not on Validate, so malformed text still renders
		// with whichever table its letters select.
		if (plate != null)
			switch(GetPlateType(plate)) {
				case DiplomaticPlateType.CD:
				case DiplomaticPlateType.CC:
					RenderPlate(gx, TextBrush, _mainPartPositions1, plate);
					break;
				case DiplomaticPlateType.D:
				case DiplomaticPlateType.T:
				case DiplomaticPlateType.K:
				case DiplomaticPlateType.M:
				case DiplomaticPlateType.H:
				case DiplomaticPlateType.P:
					RenderPlate(gx, TextBrush, _mainPartPositions2, plate);
					break;
				// Unknown plates, including strings too short to classify, fall back to the CD and
				// CC layout.
				default:
					RenderPlate(gx, TextBrush, _mainPartPositions1, plate); break;
			}
		gx.Transform = oldTransform;
	}
}
