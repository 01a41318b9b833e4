/*
 * Validates, parses and draws plate formats whose text is a fixed set of main slots followed by
 * two or three region digits. A derived class supplies a sample plate, slot rectangles, brushes
 * and a pen. The slot count becomes the region offset shared by GetRegionCode, Validate and,
 * through RenderPlate, the drawing. Draw fits the target rectangle, swaps in a design-space
 * transform, paints border and region box, the optional flag, the RUS mark and the text, then
 * restores the caller's transform.
 */
namespace Recar2.Controls
{
    public abstract class BaseNewRusStencilWithRegionImpl : BaseNewRusStencil
    {
        /// <summary>
        /// Equals the main slot count; characters at and after this index form the region.
        /// </summary>
        private readonly int _regionOffset;
        private readonly bool _renderFlag;

        /// <summary>
        /// Also the pattern for Validate: a digit at index i makes slot i a digit slot, anything
        /// else a letter slot. It must therefore be at least as long as the slot array.
        /// </summary>
        private readonly string _samplePlate;

        private readonly System.Drawing.RectangleF[] _mainPartPositions;

        private readonly System.Drawing.Brush _textBrush;
        private readonly System.Drawing.Brush _backgroundBrush;
        private readonly System.Drawing.Brush _regionBackgroundBrush;

        private readonly System.Drawing.Pen _textPen;

        /// <summary>
        /// The main background brush is reused for the region box.
        /// </summary>
        protected BaseNewRusStencilWithRegionImpl(
            string samplePlate,
            System.Drawing.RectangleF[] mainPartPositions,
            bool renderFlag,
            System.Drawing.Brush textBrush,
            System.Drawing.Brush backgroundBrush,
            System.Drawing.Pen textPen)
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

        protected BaseNewRusStencilWithRegionImpl(
            string samplePlate,
            System.Drawing.RectangleF[] mainPartPositions,
            bool renderFlag,
            System.Drawing.Brush textBrush,
            System.Drawing.Brush backgroundBrush,
            System.Drawing.Brush regionBackgroundBrush,
            System.Drawing.Pen textPen)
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

        public override string SamplePlate
        {
            get { return _samplePlate; }
        }

        public override int GetRegionCode(string plate)
        {
            // Only two- or three-digit regions count, so with 6 slots the plate must be 8 or 9
            // long.
            if ((plate.Length != _regionOffset + 2) && (plate.Length != _regionOffset + 3))
            {
                return -1;
            }

            // For "t262bk116" the tail "116" parses to 116; a tail containing '#' fails to parse
            // and gives -1.
            if (!int.TryParse(plate.Substring(_regionOffset), out int result))
            {
                return -1;
            }

            return result;
        }

        public override bool Validate(string plate)
        {
            if (string.IsNullOrWhiteSpace(plate))
            {
                return false;
            }

            // The length check comes first, so every later index is in range.
            if ((plate.Length != _regionOffset + 2) && (plate.Length != _regionOffset + 3))
            {
                return false;
            }

            for (int i = 0; i < _mainPartPositions.Length; i++)
            {
                if (char.IsDigit(_samplePlate[i]))
                {
                    if (!ValidateDigit(plate[i]))
                    {
                        return false;
                    }
                }
                else if (!ValidateSymbol(plate[i]))
                {
                    return false;
                }
            }

            if (!ValidateDigit(plate[_regionOffset]))
            {
                return false;
            }

            if (!ValidateDigit(plate[_regionOffset + 1]))
            {
                return false;
            }

            if (plate.Length == _regionOffset + 3)
            {
                if (!ValidateDigit(plate[_regionOffset + 2]))
                {
                    return false;
                }
            }

            return true;
        }

        public override void Draw(
            System.Drawing.Graphics gx,
            System.Drawing.Rectangle targetRect,
            string plate)
        {
            FixPaintRect(ref targetRect);

            // Graphics.Transform returns a copy, so prev survives the change. The scale matrix
            // replaces the caller's transform rather than adding to it until it is restored.
            System.Drawing.Drawing2D.Matrix prev = gx.Transform;
            gx.Transform = SetScale(targetRect);

            // The text brush also paints the outer rim, so the border and the characters share a
            // colour.
            RenderBorderWithRegionSeparator(
                gx,
                _textBrush,
                _backgroundBrush,
                _regionBackgroundBrush);
            if (_renderFlag)
            {
                RenderFlag(gx);
                RenderRUSGlyph(gx, _textPen, RusGlyphPosWithFlag);
            }
            else
            {
                RenderRUSGlyph(gx, _textPen, RusGlyphPosWithoutFlag);
            }

            // With a null or empty plate, only the backgrounds, the flag and the RUS mark are
            // drawn.
            if (!string.IsNullOrEmpty(plate))
            {
                RenderPlate(
                    gx,
                    _textBrush,
                    _mainPartPositions,
                    plate);
            }

            gx.Transform = prev;
        }
    }
}
