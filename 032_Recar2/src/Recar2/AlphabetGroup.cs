/*
 * Describes which characters may appear at a stencil position and which recognizer should read
 * them. The constructor fixes a symbol kind, taken from known recognizer ids or else guessed from
 * the characters themselves. It builds a hash set once so Contains is a constant-time lookup, and
 * that set reflects the array as it was at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor.Verify;

namespace Recar2
{
    [Serializable]
    public class AlphabetGroup
    {
        private readonly char[] _alphabet;
        private readonly HashSet<char> _charSet;

        public AlphabetGroup(char[] alphabet, string recognizerId, SymbolReplacementTable symbolReplacementTable = null)
        {
            Argument.IsNotNull(alphabet, "alphabet");

            _alphabet = alphabet;
            RecognizerId = recognizerId;
            SymbolReplacementTable = symbolReplacementTable;

            // A null or unlisted id falls to the default branch, so a custom id with alphabet
            // {'A','1'} is guessed as Unknown.
            switch (recognizerId)
            {
                case "digits":
                    SymbolsType = StencilSymbolType.Digit;
                    break;
                // These ids force Letter even if the alphabet also holds digits.
                case "letters":
                case "letters.lat":
                case "letters.cyr":
                    SymbolsType = StencilSymbolType.Letter;
                    break;
                default:
                    SymbolsType = GuessSymbolType(alphabet);
                    break;
            }

            _charSet = new HashSet<char>(alphabet);
        }

        public IReadOnlyList<char> Alphabet
        {
            get
            {
                return _alphabet;
            }
        }

        /// <summary>
        /// Идентификатор, который будет использоваться распознаванием для поиска подходящей модели.
        /// <para>
        /// Фактически, распознавание будет искать модель с ModelId, равным RecognizerId. Если модель с таким
        /// Id не будет найдена, будет использоваться заранее выбранная модель (определяется принимающей
        /// стороной).
        /// </para></summary>
        public string RecognizerId { get; }

        public StencilSymbolType SymbolsType { get; }

        public SymbolReplacementTable SymbolReplacementTable { get; }

        public bool Contains(char symbol)
        {
            return _charSet.Contains(symbol);
        }
        
        /// <summary>
        /// An empty alphabet passes the first test vacuously and is classed as Digit.
        /// </summary>
        private static StencilSymbolType GuessSymbolType(char[] alphabet)
        {
            if (Array.TrueForAll(alphabet, char.IsDigit))
            {
                return StencilSymbolType.Digit;
            }

            if (Array.TrueForAll(alphabet, char.IsLetter))
            {
                return StencilSymbolType.Letter;
            }

            return StencilSymbolType.Unknown;
        }
    }
}
