/*
 * Adds a frames-per-second counter to the GDI+ renderer, drawn after the base painting. When the
 * image updates its renderer cache manually, each ResetCache call counts as one frame. Otherwise
 * each paint with FPSVisible on counts as one. Counts roll over once a second on a Stopwatch, and
 * the text alternates between two brushes that follow the image's FPS colour events.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Imaging
{
    internal class GdiPlusVideoImageRenderer<T> : GdiPlusImageRenderer<T> where T : VideoImage
    {
        private Brush _fpsBrush1;
        private Brush _fpsBrush2;

        /// <summary>
        /// Toggled on every DrawFPS call to choose between the two brushes.
        /// </summary>
        private bool _flagFPSColor;
        private long _rtime;
        /// <summary>
        /// _rprevSec marks the start of the current one-second window, _rtempFPS counts within it,
        /// and _rFPS holds the last completed count, which is what gets shown.
        /// </summary>
        private long _rprevSec;
        private int _rtempFPS;
        private int _rFPS;
        private readonly Stopwatch _stopwatch;

        public GdiPlusVideoImageRenderer(T videoImage)
            : base(videoImage)
        {
            _stopwatch = Stopwatch.StartNew();
            _fpsBrush1 = new SolidBrush(_image.FPSColor1);
            _fpsBrush2 = new SolidBrush(_image.FPSColor2);
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawFPS(e.Graphics);
        }

        /// <summary>
        /// Example: 25 calls within the first second; the call at 1003 ms publishes 25, resets the
        /// count, then counts itself as 1. In manual mode this counting happens even while the
        /// counter is hidden.
        /// </summary>
        public override void ResetCache()
        {
            base.ResetCache();
            if (_image.ManualUpdateRendererCache)
            {
                _rtime = _stopwatch.ElapsedMilliseconds;
                if (_rtime - _rprevSec >= 1000)
                {
                    _rFPS = _rtempFPS;
                    _rtempFPS = 0;
                    _rprevSec = _rtime;
                }
                _rtempFPS++;
            }
        }

        /// <summary>
        /// Called from the base constructor, before this constructor creates the FPS brushes; the
        /// handlers accept a null brush.
        /// </summary>
        protected override void AttachToImage()
        {
            base.AttachToImage();
            _image.FPSColor1Changed += OnFPSColor1Changed;
            _image.FPSColor2Changed += OnFPSColor2Changed;
        }

        protected override void DetachFromImage()
        {
            base.DetachFromImage();
            _image.FPSColor1Changed -= OnFPSColor1Changed;
            _image.FPSColor2Changed -= OnFPSColor2Changed;
        }

        private void OnFPSColor1Changed(object sender, EventArgs e)
        {
            _fpsBrush1?.Dispose();
            _fpsBrush1 = new SolidBrush(_image.FPSColor1);
        }

        private void OnFPSColor2Changed(object sender, EventArgs e)
        {
            _fpsBrush2?.Dispose();
            _fpsBrush2 = new SolidBrush(_image.FPSColor2);
        }

        /// <summary>
        /// Draws at x 5, 20 pixels above the client bottom. Nothing is counted or drawn while
        /// FPSVisible is off.
        /// </summary>
        protected void DrawFPS(Graphics g)
        {
            if (g == null)
                return;

            if (_image.FPSVisible)
            {
                if (!_image.ManualUpdateRendererCache)
                {
                    _rtime = _stopwatch.ElapsedMilliseconds;
                    if (_rtime - _rprevSec >= 1000)
                    {
                        _rFPS = _rtempFPS;
                        _rtempFPS = 0;
                        _rprevSec = _rtime;
                    }
                    _rtempFPS++;
                }

                // The brush alternates on every paint, so consecutive repaints show the two FPS
                // colours in turn.
                _flagFPSColor = !_flagFPSColor;
                var fpsBrush = _flagFPSColor
                    ? _fpsBrush1
                    : _fpsBrush2;

                g.DrawString("FPS: " + _rFPS, _image.FPSFont, fpsBrush, 5, _image.ClientSize.Height - 20);
            }
        }

        protected override void FreeResources()
        {
            base.FreeResources();
            _fpsBrush1.Dispose();
            _fpsBrush2.Dispose();
        }
    }
}
