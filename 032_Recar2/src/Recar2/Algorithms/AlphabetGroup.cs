/*
 * Holds the set of symbols one recognizer may output, together with their kind (digit, letter or
 * unknown) and an optional replacement table. The kind is fixed by the recognizer id when it is
 * one of the four known ids. Otherwise it is guessed from the first character of every alphabet
 * entry. Membership checks use a hash set built from the same array.
 */
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Algorithms;

/// <summary>
/// Определяет набор букв алфавита определённого типа.
/// Каждая буква может состоять ровно из одного символа.
/// </summary>
[Serializable]
public class AlphabetGroup
{
    private readonly string[] _alphabet;
    private readonly HashSet<string> _charSet;
    public AlphabetGroup(string[] alphabet, string recognizerId, SymbolReplacementTable? symbolReplacementTable = null)
    {
        Argument.IsNotNull(alphabet, nameof(alphabet));
        _alphabet = alphabet;
        RecognizerId = recognizerId;
        SymbolReplacementTable = symbolReplacementTable;
        // A known id sets the type without looking at the alphabet, so a "digits" group is Digit
        // whatever its entries contain.
        switch (recognizerId)
        {
            case "digits":
                SymbolsType = StencilSymbolType.Digit;
                break;
            case "letters" or "letters.lat" or "letters.cyr":
                SymbolsType = StencilSymbolType.Letter;
                break;
            default:
                SymbolsType = GuessSymbolType(alphabet);
                break;
        }
        _charSet = new HashSet<string>(alphabet);
    }

    public IReadOnlyList<string> Alphabet => _alphabet;

    public string RecognizerId { get; }

    public StencilSymbolType SymbolsType { get; }

    [CanBeNull]
    public SymbolReplacementTable? SymbolReplacementTable { get; }

    /// <summary>
    /// Exact, case-sensitive string match, because the set uses the default string comparer.
    /// </summary>
    public bool Contains(string symbol) => _charSet.Contains(symbol);

    private static StencilSymbolType GuessSymbolType(string[] alphabet)
    {
        // Only the first character of each entry is checked, so an empty entry makes s[0] throw.
        // An empty alphabet passes TrueForAll and yields Digit. {"A","7"} fails both checks and
        // yields Unknown.
        if (Array.TrueForAll(alphabet, s => char.IsDigit(s[0]))) return StencilSymbolType.Digit;
        if (Array.TrueForAll(alphabet, s => char.IsLetter(s[0]))) return StencilSymbolType.Letter;
        return StencilSymbolType.Unknown;
    }
}
