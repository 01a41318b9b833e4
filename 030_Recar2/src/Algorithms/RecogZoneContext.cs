/*
 * Holds the working state for recognizing one localization zone with one model: the model's
 * classifiers, the stencils chosen by weight, and a working matrix into which the zone is copied.
 * A caller fetches stencils, then calls Prepare to copy the zone and measure its brightness range.
 * While the context is active, the caller reads and writes the pre-recognition fields, then calls
 * Clear. InvertZoneMatrix is accepted only between Prepare and Clear. Dispose clears the state and
 * releases the neural recognizers.
 */
using System;
using Recar2.Models;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    
    public sealed class RecogZoneContext : IDisposable
    {
        /// <summary>
        /// Brightness range of ZoneMatrix: Prepare measures it on the copied zone and
        /// InvertZoneMatrix swaps it.
        /// </summary>
        private byte _min;
        private byte _max;

        [NotNull] public Model Model { get; }
        public string Requester { get; private set; }
        public MatrixPack MatrixPack { get; private set; }
        public Symbol[] PreRecogSymbols;
        public Rectangle[] PreRecogSymbolCoords;
        public byte[] PreRecogThresholds;

        public int LocZoneIndex { get; private set; }
        
        public LocalizationZone LocZone { get; private set; }

        [CanBeNull]
        public LocalizationZone LocZoneEx { get; private set; }

        public byte MinZoneBrightness => _min;

        public byte MaxZoneBrightness => _max;

        [CanBeNull]
        public Matrix Frame { get; private set; }

        public bool IsActive { get; private set; }

        /// <summary>
        /// ZoneMatrix comes from the constructor's caller and is never replaced, so every Prepare
        /// overwrites the same matrix.
        /// </summary>
        [NotNull] public Matrix ZoneMatrix { get; }

        /// <summary>
        /// The lists stay null until FetchStencils finds a stencil of that polarity, so both null
        /// and empty mean none.
        /// </summary>
        public bool HasStencils =>
            (_blackOnWhiteStencils is {Count: > 0}) ||
            (_whiteOnBlackStencils is {Count: > 0});

        [CanBeNull] internal NeuroNetRecognizersSet NeuroNetRecognizers { get; }

        [NotNull] internal MathModelClassifiersSet MathModelClassifiers { get; }


        public int MinPlateWidth { get; private set; }

        public int MaxPlateWidth { get; private set; }

        public RecogStencilAlgParameters Parameters { get; private set; }

        private List<PlateStencilData> _blackOnWhiteStencils;
        private List<PlateStencilData> _whiteOnBlackStencils;


        internal RecogZoneContext(Model model, Matrix zoneMatrix)
        {
            Verify.Argument.IsNotNull(model, nameof(model));
            Verify.Argument.IsNotNull(zoneMatrix, nameof(zoneMatrix));

            Model = model;

            ZoneMatrix = zoneMatrix;
            MathModelClassifiers = new MathModelClassifiersSet(model.MathModels);
            // NeuroNetRecognizers stays null when the model has no neural recognizers, which is
            // why Dispose uses a null-conditional call.
            if (model.NeuroNetRecognizers is {Count: > 0})
                NeuroNetRecognizers = new NeuroNetRecognizersSet(model.NeuroNetRecognizers);
        }

        public void InvertZoneMatrix()
        {
            Verify.State.IsTrue(IsActive, "Context must be active.");

            // Переворачиваем изображение.
            MatrixUtility.InvertMatrixInPlace(ZoneMatrix);

            // Меняем местами минимум и максимум для сохранения разницы яркости.
            byte min = MinZoneBrightness;
            byte max = MaxZoneBrightness;
            // The new range is the old one mirrored around 255. A range of 40..200 becomes
            // 55..215, which keeps the span of 160.
            _min = (byte) (255 - max);
            _max = (byte) (255 - min);
        }


        public void Prepare(RecogStencilAlgParameters parameters, MatrixPack matrixPack, LocalizationZone zone, int minPlateWidth, int maxPlateWidth, string requester)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            Verify.Argument.IsNotNull(matrixPack, nameof(matrixPack));
            Verify.Argument.IsNotNull(zone, nameof(zone));
            Verify.State.IsNotDisposed(this, IsDisposed);

            Parameters = parameters;

            MatrixPack = matrixPack;
            Frame = matrixPack.Matrix;
            LocZone = zone;
            LocZoneEx = zone;
            LocZoneIndex = zone.Index;

            MinPlateWidth = minPlateWidth;
            MaxPlateWidth = maxPlateWidth;
            Requester = requester;

            // Добавлена обработка на выход фрейма за границы кадра.
            int x = LocZone.Bounds.X;
            int y = LocZone.Bounds.Y;
            int height = LocZone.Bounds.Height;
            int width = LocZone.Bounds.Width;

            // Clips the zone to the frame. Negative origins move to 0, and width or height is cut
            // by the amount the zone overhangs the right or bottom edge. For a frame 640 wide and
            // a zone at X 600 with width 80, dif is 40 and the copied width becomes 40.
            if (x < 0) x = 0;
            if (y < 0) y = 0;

            int dif = x + width - matrixPack.Matrix.Width;
            if (dif > 0) width -= dif;

            dif = y + LocZone.Bounds.Height - matrixPack.Matrix.Height;
            if (dif > 0) height -= dif;

            var cutRect = new Rectangle(x, y, width, height);
            matrixPack.Matrix.CopyTo(ZoneMatrix, cutRect);
            // MinMax runs on the copy, so the brightness range describes only the zone, not the
            // whole frame.
            Dalledor.IPL.Algorithms.Analyzing.MinMax(ZoneMatrix, out _min, out _max);
            IsActive = true;
        }


        public void Clear()
        {
            // Only per-zone state is reset. Model, MatrixPack, the stencil lists and the
            // brightness range remain until the next Prepare or FetchStencils.
            Parameters = null;
            PreRecogSymbols = null;
            PreRecogSymbolCoords = null;
            PreRecogThresholds = null;
            Frame = null;
            LocZone = null;
            LocZoneEx = null;
            LocZoneEx = null;
            Requester = null;

            IsActive = false;
        }

        public bool HasStencilsOfPolarity(StencilPolarity stencilPolarity)
        {
            var stencils = GetStencils(stencilPolarity);
            return stencils is {Count: > 0};
        }

        /// <summary>
        /// Returns the list for the polarity, which is null when no stencil of that polarity has
        /// been fetched. Any other enum value throws ArgumentException.
        /// </summary>
        public IReadOnlyCollection<PlateStencilData> GetStencils(StencilPolarity polarity) =>
            polarity switch
            {
                StencilPolarity.BlackOnWhite => _blackOnWhiteStencils,
                StencilPolarity.WhiteOnBlack => _whiteOnBlackStencils,
                _ => throw new ArgumentException("Invalid stencil polarity.", nameof(polarity))
            };

        public void FetchStencils(IReadOnlyDictionary<PlateStencilData, double> stencilWeights)
        {
            // The lists are cleared rather than recreated, so a collection returned earlier by
            // GetStencils shows the new contents.
            _blackOnWhiteStencils?.Clear();
            _whiteOnBlackStencils?.Clear();
            foreach (var stencil in Model.Stencils)
            {
                // A stencil missing from the dictionary, or any stencil when the dictionary is
                // null, gets weight 1. A weight of zero or below drops the stencil. Polarities
                // other than the two handled are ignored.
                double weight = stencilWeights?.TryGetValue(stencil, out var value) == true ? value : 1D;
                if (weight <= 0)
                    continue;

                switch (stencil.Polarity)
                {
                    case StencilPolarity.BlackOnWhite:
                        (_blackOnWhiteStencils ??= new()).Add(stencil);
                        break;
                    case StencilPolarity.WhiteOnBlack:
                        (_whiteOnBlackStencils ??= new()).Add(stencil);
                        break;
                }
            }
        }

        #region IDisposable Support
        public bool IsDisposed {get; private set;}

        public void Dispose()
        {
            if (!IsDisposed)
            {
                // ZoneMatrix is not disposed here, because the cache gives one matrix instance to
                // all of its contexts.
                Clear();
                NeuroNetRecognizers?.Dispose();
                IsDisposed = true;
            }
        }
        #endregion
    }
}
