/*
 * Rewrites plate numbers with Cyrillic letters. It picks the first plate model that lists the
 * plate's stencil. When that model's id is "ru", or the stencil name contains "LPR_RU", it returns
 * a new plate with the converted number and the same stencil and bounds; otherwise it returns the
 * original plate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Recar2.Algorithms;
using Recar2.Algorithms.Preprocessing;

namespace Recar2.Core
{
    internal sealed class PlateDenormalizer
    {
        private readonly IModelProvider _modelProvider;

        public PlateDenormalizer(IModelProvider modelProvider)
        {
            Verify.Argument.IsNotNull(modelProvider, nameof(modelProvider));
            _modelProvider = modelProvider;
        }

        public Plate ConvertToCyrillic(Plate plate)
        {
            var model = _modelProvider.PlateModels.FirstOrDefault(m => m.Stencils.Any(s => s.Id == plate.Stencil));
            if (model?.Id == "ru")
            {
                return new Plate(ConvertPlateNumber(plate.Number), plate.Stencil, plate.Bounds);
            }
            if (plate.Stencil.Contains("LPR_RU"))
            {
                return new Plate(ConvertPlateNumber(plate.Number), plate.Stencil, plate.Bounds);
            }

            return plate;
        }

        private static string ConvertPlateNumber(string plateNumber)
        {
            // Converts one character at a time, so the number keeps its length.
            var converted = new char[plateNumber.Length];
            for (var i = 0; i < converted.Length; i++)
            {
                converted[i] = ConvertSymbol(plateNumber[i]);
            }
            return new string(converted);
        }

        /// <summary>
        /// Maps twelve uppercase Latin letters to lowercase Cyrillic ones; ConvertSymbol leaves any
        /// other character, digits included, unchanged.
        /// </summary>
        private static readonly Dictionary<char, char> ConversionTable = new Dictionary<char, char> { ['A'] = 'а', ['B'] = 'в', ['E'] = 'е', ['K'] = 'к', ['M'] = 'м', ['H'] = 'н', ['O'] = 'о', ['P'] = 'р', ['C'] = 'с', ['T'] = 'т', ['Y'] = 'у', ['X'] = 'х' };

        private static char ConvertSymbol(char symbol)
        {
            return ConversionTable.TryGetValue(symbol, out char convertedSymbol) ? convertedSymbol : symbol;
        }
    }
}
