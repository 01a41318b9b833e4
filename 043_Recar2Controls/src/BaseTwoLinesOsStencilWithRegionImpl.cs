/*
 * Implements validation and drawing for two-line stencils whose plate string is a fixed main part
 * followed by two or three region digits. The constructor stores the main-part slots, and their
 * count becomes the index where the region starts. Validate checks each main character against the
 * digit-or-letter pattern of the sample plate. Draw sets a plate-to-target transform, paints the
 * layers and then restores the caller's transform.
 */
using System.Drawing;


namespace Recar2.Controls
{
    public abstract class BaseTwoLinesOsStencilWithRegionImpl : BaseTwoLinesOsStencil
    {
        private readonly int _regionOffset;
        private readonly bool _renderFlag;
        private readonly string _samplePlate;
        private readonly RectangleF[] _mainPartPositions;
        private readonly Brush _textBrush;
        private readonly Brush _backgroundBrush;
        private readonly Brush _regionBackgroundBrush;
        private readonly Pen _textPen;


        /// <summary>
        /// In this form the region field reuses the main background brush.
        /// </summary>
        protected BaseTwoLinesOsStencilWithRegionImpl(
            string samplePlate,
            RectangleF[] mainPartPositions,
            bool renderFlag,
            Brush textBrush,
            Brush backgroundBrush,
            Pen textPen)
        {
            _samplePlate = samplePlate;
            _renderFlag = renderFlag;
            _mainPartPositions = mainPartPositions;
            _textBrush = textBrush;
            _backgroundBrush = backgroundBrush;
            _regionBackgroundBrush = backgroundBrush;
            _textPen = textPen;
            _regionOffset = mainPartPositions.Length;
        }


        protected BaseTwoLinesOsStencilWithRegionImpl(
            string samplePlate,
            RectangleF[] mainPartPositions,
            bool renderFlag,
            Brush textBrush,
            Brush backgroundBrush,
            Brush regionBackgroundBrush,
            Pen textPen)
        {
            _samplePlate = samplePlate;
            _renderFlag = renderFlag;
            _mainPartPositions = mainPartPositions;
            _textBrush = textBrush;
            _backgroundBrush = backgroundBrush;
            _regionBackgroundBrush = regionBackgroundBrush;
            _textPen = textPen;
            _regionOffset = mainPartPositions.Length;
        }


        public override string SamplePlate => _samplePlate;

        /// <summary>
        /// Example with the six-slot sample "3733mm": "1234AB77" passes, because 1-4 sit under
        /// sample digits and A, B sit under sample letters, while "1234AB7" fails the length test
        /// (it must be 8 or 9). Lowercase and Cyrillic lookalike letters pass through SanitizeChar.
        /// The sample plate must be at least as long as the number of main slots.
        /// </summary>
        public override bool Validate(string plate)
        {
            if (string.IsNullOrWhiteSpace(plate))
                return false;

            if (plate.Length != (_regionOffset + 2) && plate.Length != _regionOffset + 3)
                return false;

            for (int i = 0; i < _mainPartPositions.Length; ++i)
            {
                if (char.IsDigit(_samplePlate[i]))
                {
                    if (!ValidateDigit(plate[i]))
                        return false;
                }
                else
                {
                    if (!ValidateSymbol(plate[i]))
                        return false;
                }
            }

            if (!ValidateDigit(plate[_regionOffset]))
                return false;

            if (!ValidateDigit(plate[_regionOffset + 1]))
                return false;

            if (plate.Length == _regionOffset + 3 && !ValidateDigit(plate[_regionOffset + 2]))
                return false;

            return true;
        }

        public override void Draw(Graphics gx, Rectangle targetRect, string plate)
        {
            FixPaintRect(ref targetRect);
            var oldMatrix = gx.Transform;
            // SetScale builds a fresh matrix, so it replaces any transform the caller set instead
            // of composing with it; the saved matrix is put back at the end.
            gx.Transform = SetScale(targetRect);

            // The text brush doubles as the border fill, so the border and the characters share
            // one colour.
            RenderBorderWithRegionSeparator(gx, _textBrush, _backgroundBrush, _regionBackgroundBrush);

            RenderFlag(gx);

            
            RenderRsoGlyph(gx);
            
            // A null or empty plate still draws the blank stencil.
            if (!string.IsNullOrEmpty(plate))
                RenderPlate(gx, _textBrush, _mainPartPositions, plate);

            gx.Transform = oldMatrix;

        }
    }
}
