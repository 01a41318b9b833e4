/*
 * Tests the statistic export, using minimal in-memory plate, symbol and channel types. Save writes
 * one text line per plate. A line holds the plate text built from its symbols' values, its
 * estimate with four decimals and its eight corner coordinates, followed by the same fields for
 * each symbol, with every group closed by " :: ". A plate with no symbols writes no line, and
 * neither Save nor SaveAsync closes the stream it is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CarControl.DataStorage;
using CarControl.Statistic;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    public class StatisticSaveTests
    {
        /// <summary>
        /// Supplies the eight corner coordinates shared by plates and symbols; unset coordinates
        /// stay 0 and are still written, as the expected line shows.
        /// </summary>
        private class Quad : IQuadrangleCoordinates
        {
            public int X0 { get; set; } public int Y0 { get; set; } public int X1 { get; set; } public int Y1 { get; set; }
            public int X2 { get; set; } public int Y2 { get; set; } public int X3 { get; set; } public int Y3 { get; set; }
        }

        private sealed class Symbol : Quad, ISymbol
        {
            public long Id => 0;
            public string Value { get; set; }
            public double Estimate { get; set; }
        }

        private sealed class Plate : Quad, IPlateData
        {
            public double Estimate { get; set; }
            public IReadOnlyList<ISymbol> Symbols { get; set; }
        }

        private sealed class Channel : IVideoChannelRecord
        {
            public long Id => 1;
            public int OrderId => 1;
            public string Name => "Gate";
            public ChannelDirection UndefinedState => default;
            public ChannelDirection UpToBottomState => default;
            public ChannelDirection BottomToUpState => default;
            public DateTime TimeStamp => DateTime.MinValue;
            public long ServerId => 0;
            public IServer Server => null;
        }

        [Fact]
        public void SaveWritesOneLinePerPlateWithSymbols()
        {
            var plate = new Plate
            {
                Estimate = 0.5, X0 = 1, Y0 = 2, X1 = 3, Y1 = 4, X2 = 5, Y2 = 6, X3 = 7, Y3 = 8,
                Symbols = new ISymbol[]
                {
                    new Symbol { Value = "A", Estimate = 0.25, X0 = 1, X1 = 2 },
                    new Symbol { Value = "7", Estimate = 1 },
                },
            };
            // A plate with no symbols; the single-line assertion requires it to produce no output.
            var empty = new Plate { Symbols = new ISymbol[0] };
            var entries = new[] { new StatisticEntry(new Channel(), plate), new StatisticEntry(new Channel(), empty) };

            var stream = new MemoryStream();
            new StatisticSaveService().Save(entries, stream);

            // RemoveEmptyEntries drops the empty piece after the final newline, so Single counts
            // only real lines.
            string[] lines = Encoding.UTF8.GetString(stream.ToArray()).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            string line = Assert.Single(lines);
            // Expected estimates are formatted with the same pattern under the current culture, so
            // the test holds whatever the decimal separator is.
            string p(double v) => v.ToString("0.0000");
            Assert.Equal("Plate:A7; P:" + p(0.5) + "; X0:1; Y0:2; X1:3; Y1:4; X2:5; Y2:6; X3:7; Y3:8; :: "
                + "Smb:A; P:" + p(0.25) + "; X0:1; Y0:0; X1:2; Y1:0; X2:0; Y2:0; X3:0; Y3:0; :: "
                + "Smb:7; P:" + p(1) + "; X0:0; Y0:0; X1:0; Y1:0; X2:0; Y2:0; X3:0; Y3:0; :: ", line);
        }

        // The caller owns its stream and goes on using it after saving.
        [Fact]
        public void SaveAndSaveAsyncLeaveTheCallersStreamOpen()
        {
            var stream = new MemoryStream();
            new StatisticSaveService().Save(new StatisticEntry[0], stream);
            new StatisticSaveService().SaveAsync(new StatisticEntry[0], stream).GetAwaiter().GetResult();

            // WriteByte throws on a disposed MemoryStream, so a length of exactly 1 shows that
            // both saves left the stream open and wrote nothing for an empty entry list.
            stream.WriteByte(1);
            Assert.Equal(1, stream.Length);
        }
    }
}
