/*
 * Adds a frames-per-second counter to the GDI renderer, drawn after the base painting. In manual
 * cache-update mode, each ResetCache call counts as one frame. Otherwise each paint with
 * FPSVisible on counts as one. A Stopwatch closes each one-second window, and the text alternates
 * between two brushes kept in step with the image's FPS colour events.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Imaging
{
    internal class GdiVideoImageRenderer<T> : GdiImageRenderer<T> where T : VideoImage
    {
        private Brush _fpsBrush1;
        private Brush _fpsBrush2;

        /// <summary>
        /// Flipped on every DrawFPS call to pick the brush for this paint.
        /// </summary>
        private bool _flagFPSColor;        
        private long _rtime;
        /// <summary>
        /// _rprevSec is when the current second began, _rtempFPS counts within it, and _rFPS holds
        /// the previous second's total, which is the value displayed.
        /// </summary>
        private long _rprevSec;
        private int _rtempFPS;
        private int _rFPS;
        private readonly Stopwatch _stopwatch;

        public GdiVideoImageRenderer(T videoImage)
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
        /// Example: 30 calls before 1000 ms; the call at 1010 ms sets _rFPS to 30, resets the
        /// count, then counts itself as 1. In manual mode this runs whether or not the counter is
        /// visible.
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
        /// Runs from the base constructor before the FPS brushes below exist, which is why the
        /// handlers use ?. on the old brush.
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
        /// Text goes at x 5, 20 pixels above the client bottom. A hidden counter is neither drawn
        /// nor, in automatic mode, advanced.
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

                // Alternating brushes make successive repaints switch between FPSColor1 and
                // FPSColor2.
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
