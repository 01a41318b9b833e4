/*
 * Maps numeric region codes to localized descriptions. The table holds codes 1 through 99 and a
 * set of three-digit codes, each tied to a localized string named from a shared scope and the
 * code's text. Any other code, including 0, negatives and 100, gets a shared "unknown" entry.
 * Lookup and enumeration read the same static dictionary, and nothing here changes it after
 * initialization.
 */
using System.Collections.Generic;
using Dalledor.Localization;

namespace Recar2.Controls;

public static class RusRegionCodes
{
	/// <summary>
	/// A missing code never throws: 5 returns the entry built for "5", and 100 falls back to
	/// _unknownRegion. Every call hands out the same shared instances, not new ones.
	/// </summary>
	public static IStringSource GetRegionDescription(int regionCode)
	{
		return _regionCodes.TryGetValue(regionCode, out IStringSource source) ? source : _unknownRegion;
	}

	/// <summary>
	/// Returns the dictionary itself typed as an enumerable, not a copy. Its keys are exactly the
	/// codes GetRegionDescription resolves, and the unknown entry is never among them.
	/// </summary>
	public static IEnumerable<KeyValuePair<int, IStringSource>> GetRegions()
	{
		return _regionCodes;
	}

	/// <summary>
	/// Static readonly fields initialize in textual order. This scope must stay above _regionCodes
	/// and _unknownRegion, which read it in their initializers; placed below them, it would still
	/// be null when they are built.
	/// </summary>
	private static readonly LocalizationScope LocalizationScope =
		new("Recar2.Controls.Stencils.Rus.RegionCodes");

	/// <summary>
	/// Keys 1–99 are contiguous. Above 99 only the listed codes exist, 102 through 199 with gaps,
	/// then 750 and 777, giving 131 entries in all. Each entry's name combines the scope with the
	/// code's own decimal text, and a new code should follow that pattern. The [key] = form assigns
	/// through the indexer, so a repeated code silently replaces the earlier entry instead of
	/// throwing.
	/// </summary>
	private static readonly Dictionary<int, IStringSource> _regionCodes = new()
	{
		[1] = new LocalizedString(LocalizationScope + "1"),
		[2] = new LocalizedString(LocalizationScope + "2"),
		[3] = new LocalizedString(LocalizationScope + "3"),
		[4] = new LocalizedString(LocalizationScope + "4"),
		[5] = new LocalizedString(LocalizationScope + "5"),
		[6] = new LocalizedString(LocalizationScope + "6"),
		[7] = new LocalizedString(LocalizationScope + "7"),
		[8] = new LocalizedString(LocalizationScope + "8"),
		[9] = new LocalizedString(LocalizationScope + "9"),
		[10] = new LocalizedString(LocalizationScope + "10"),
		[11] = new LocalizedString(LocalizationScope + "11"),
		[12] = new LocalizedString(LocalizationScope + "12"),
		[13] = new LocalizedString(LocalizationScope + "13"),
		[14] = new LocalizedString(LocalizationScope + "14"),
		[15] = new LocalizedString(LocalizationScope + "15"),
		[16] = new LocalizedString(LocalizationScope + "16"),
		[17] = new LocalizedString(LocalizationScope + "17"),
		[18] = new LocalizedString(LocalizationScope + "18"),
		[19] = new LocalizedString(LocalizationScope + "19"),
		[20] = new LocalizedString(LocalizationScope + "20"),
		[21] = new LocalizedString(LocalizationScope + "21"),
		[22] = new LocalizedString(LocalizationScope + "22"),
		[23] = new LocalizedString(LocalizationScope + "23"),
		[24] = new LocalizedString(LocalizationScope + "24"),
		[25] = new LocalizedString(LocalizationScope + "25"),
		[26] = new LocalizedString(LocalizationScope + "26"),
		[27] = new LocalizedString(LocalizationScope + "27"),
		[28] = new LocalizedString(LocalizationScope + "28"),
		[29] = new LocalizedString(LocalizationScope + "29"),
		[30] = new LocalizedString(LocalizationScope + "30"),
		[31] = new LocalizedString(LocalizationScope + "31"),
		[32] = new LocalizedString(LocalizationScope + "32"),
		[33] = new LocalizedString(LocalizationScope + "33"),
		[34] = new LocalizedString(LocalizationScope + "34"),
		[35] = new LocalizedString(LocalizationScope + "35"),
		[36] = new LocalizedString(LocalizationScope + "36"),
		[37] = new LocalizedString(LocalizationScope + "37"),
		[38] = new LocalizedString(LocalizationScope + "38"),
		[39] = new LocalizedString(LocalizationScope + "39"),
		[40] = new LocalizedString(LocalizationScope + "40"),
		[41] = new LocalizedString(LocalizationScope + "41"),
		[42] = new LocalizedString(LocalizationScope + "42"),
		[43] = new LocalizedString(LocalizationScope + "43"),
		[44] = new LocalizedString(LocalizationScope + "44"),
		[45] = new LocalizedString(LocalizationScope + "45"),
		[46] = new LocalizedString(LocalizationScope + "46"),
		[47] = new LocalizedString(LocalizationScope + "47"),
		[48] = new LocalizedString(LocalizationScope + "48"),
		[49] = new LocalizedString(LocalizationScope + "49"),
		[50] = new LocalizedString(LocalizationScope + "50"),
		[51] = new LocalizedString(LocalizationScope + "51"),
		[52] = new LocalizedString(LocalizationScope + "52"),
		[53] = new LocalizedString(LocalizationScope + "53"),
		[54] = new LocalizedString(LocalizationScope + "54"),
		[55] = new LocalizedString(LocalizationScope + "55"),
		[56] = new LocalizedString(LocalizationScope + "56"),
		[57] = new LocalizedString(LocalizationScope + "57"),
		[58] = new LocalizedString(LocalizationScope + "58"),
		[59] = new LocalizedString(LocalizationScope + "59"),
		[60] = new LocalizedString(LocalizationScope + "60"),
		[61] = new LocalizedString(LocalizationScope + "61"),
		[62] = new LocalizedString(LocalizationScope + "62"),
		[63] = new LocalizedString(LocalizationScope + "63"),
		[64] = new LocalizedString(LocalizationScope + "64"),
		[65] = new LocalizedString(LocalizationScope + "65"),
		[66] = new LocalizedString(LocalizationScope + "66"),
		[67] = new LocalizedString(LocalizationScope + "67"),
		[68] = new LocalizedString(LocalizationScope + "68"),
		[69] = new LocalizedString(LocalizationScope + "69"),
		[70] = new LocalizedString(LocalizationScope + "70"),
		[71] = new LocalizedString(LocalizationScope + "71"),
		[72] = new LocalizedString(LocalizationScope + "72"),
		[73] = new LocalizedString(LocalizationScope + "73"),
		[74] = new LocalizedString(LocalizationScope + "74"),
		[75] = new LocalizedString(LocalizationScope + "75"),
		[76] = new LocalizedString(LocalizationScope + "76"),
		[77] = new LocalizedString(LocalizationScope + "77"),
		[78] = new LocalizedString(LocalizationScope + "78"),
		[79] = new LocalizedString(LocalizationScope + "79"),
		[80] = new LocalizedString(LocalizationScope + "80"),
		[81] = new LocalizedString(LocalizationScope + "81"),
		[82] = new LocalizedString(LocalizationScope + "82"),
		[83] = new LocalizedString(LocalizationScope + "83"),
		[84] = new LocalizedString(LocalizationScope + "84"),
		[85] = new LocalizedString(LocalizationScope + "85"),
		[86] = new LocalizedString(LocalizationScope + "86"),
		[87] = new LocalizedString(LocalizationScope + "87"),
		[88] = new LocalizedString(LocalizationScope + "88"),
		[89] = new LocalizedString(LocalizationScope + "89"),
		[90] = new LocalizedString(LocalizationScope + "90"),
		[91] = new LocalizedString(LocalizationScope + "91"),
		[92] = new LocalizedString(LocalizationScope + "92"),
		[93] = new LocalizedString(LocalizationScope + "93"),
		[94] = new LocalizedString(LocalizationScope + "94"),
		[95] = new LocalizedString(LocalizationScope + "95"),
		[96] = new LocalizedString(LocalizationScope + "96"),
		[97] = new LocalizedString(LocalizationScope + "97"),
		[98] = new LocalizedString(LocalizationScope + "98"),
		[99] = new LocalizedString(LocalizationScope + "99"),
		[102] = new LocalizedString(LocalizationScope + "102"),
		[103] = new LocalizedString(LocalizationScope + "103"),
		[113] = new LocalizedString(LocalizationScope + "113"),
		[116] = new LocalizedString(LocalizationScope + "116"),
		[118] = new LocalizedString(LocalizationScope + "118"),
		[121] = new LocalizedString(LocalizationScope + "121"),
		[123] = new LocalizedString(LocalizationScope + "123"),
		[124] = new LocalizedString(LocalizationScope + "124"),
		[125] = new LocalizedString(LocalizationScope + "125"),
		[126] = new LocalizedString(LocalizationScope + "126"),
		[134] = new LocalizedString(LocalizationScope + "134"),
		[136] = new LocalizedString(LocalizationScope + "136"),
		[138] = new LocalizedString(LocalizationScope + "138"),
		[142] = new LocalizedString(LocalizationScope + "142"),
		[150] = new LocalizedString(LocalizationScope + "150"),
		[152] = new LocalizedString(LocalizationScope + "152"),
		[154] = new LocalizedString(LocalizationScope + "154"),
		[159] = new LocalizedString(LocalizationScope + "159"),
		[161] = new LocalizedString(LocalizationScope + "161"),
		[163] = new LocalizedString(LocalizationScope + "163"),
		[164] = new LocalizedString(LocalizationScope + "164"),
		[173] = new LocalizedString(LocalizationScope + "173"),
		[174] = new LocalizedString(LocalizationScope + "174"),
		[177] = new LocalizedString(LocalizationScope + "177"),
		[178] = new LocalizedString(LocalizationScope + "178"),
		[186] = new LocalizedString(LocalizationScope + "186"),
		[190] = new LocalizedString(LocalizationScope + "190"),
		[196] = new LocalizedString(LocalizationScope + "196"),
		[197] = new LocalizedString(LocalizationScope + "197"),
		[199] = new LocalizedString(LocalizationScope + "199"),
		[750] = new LocalizedString(LocalizationScope + "750"),
		[777] = new LocalizedString(LocalizationScope + "777")
	};

	/// <summary>
	/// Fallback for every code missing from the table, named from the same scope with "unknown"
	/// instead of a number.
	/// </summary>
	private static readonly IStringSource _unknownRegion = new LocalizedString(LocalizationScope + "unknown");
}
