/*
 * Displays ImageData frames inside a widget, drawing through GDI or OpenGL depending on the host's
 * render context. Callers push frames with UpdateImage or Clear, which write into the Back entry
 * of a buffer chain under a read lock and a per-entry lock, then Flip. OnRender later draws the
 * Front entry into the widget area, letterboxed when the image's aspect ratio is kept. The GDI
 * path converts frames into a DIB section and blits it; the OpenGL path uploads frames to textures
 * through a per-format renderer and draws a quad with shader programs shared per render context.
 * Replacing the host or its render context rebuilds the buffer chain under the write lock and
 * disposes the old one.
 */
using Dalledor.Framework;
using Dalledor.OpenGL;
using Dalledor.Widgets;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using PixelFormat = Dalledor.OpenGL.PixelFormat;
using Rectangle = System.Drawing.Rectangle;
using ShaderType = Dalledor.OpenGL.ShaderType;
using Size = System.Drawing.Size;
using Bitmap = System.Drawing.Bitmap;
using Image = System.Drawing.Image;
using ImageAttributes = System.Drawing.Imaging.ImageAttributes;
using System.Reflection;
using System.Threading;

namespace Dalledor.Imaging.Widgets
{
    using Native;

    /// <summary>
    /// Widget that accepts frames through UpdateImage, possibly from a thread other than the UI
    /// thread, and draws them in OnRender; invalidation from other threads is marshalled through
    /// InvalidateSafe.
    /// </summary>
    public class ImageDataDisplayWidget : Widget
    {
        /// <summary>
        /// Guards replacement of _bufferChain: updates and renders take the read lock, while the
        /// BufferChain setter takes the write lock. It is created with recursion support, so a
        /// thread already holding it may enter it again.
        /// </summary>
        private readonly ReaderWriterLockSlim _bufferChainLock;
        /// <summary>
        /// Null when the host has no usable render context; every use checks for null first.
        /// </summary>
        private IBufferChain _bufferChain;
        private bool _smooth;
        private bool _keepAspectRatio;
        /// <summary>
        /// Cached snapshot of Smooth and KeepAspectRatio that is handed to entries. Either setter
        /// resets it to null, and OnRender rebuilds it lazily.
        /// </summary>
        private RenderOptions _renderingOptions;
        /// <summary>
        /// Host whose RenderContextChanged event this widget is currently subscribed to.
        /// </summary>
        private WidgetHost _activeHost;
        /// <summary>
        /// Key object that identifies the ImageRenderBoundsChanged handlers in the Events store.
        /// </summary>
        private static readonly object ImageRenderBoundsChangedEvent = new object();
        /// <summary>
        /// Area, in widget-local coordinates, that the image covered at the last OnRender; Empty
        /// when no image is shown.
        /// </summary>
        private Rectangle _imageRenderBounds;

        public event EventHandler ImageRenderBoundsChanged
        {
            add
            {
                Events.AddHandler(ImageRenderBoundsChangedEvent, value);
            }
            remove
            {
                Events.RemoveHandler(ImageRenderBoundsChangedEvent, value);
            }
        }

        /// <summary>
        /// Raises ImageRenderBoundsChanged through the Events store. It is called from the
        /// ImageRenderBounds setter, so it runs on whichever thread runs OnRender.
        /// </summary>
        protected virtual void OnImageRenderBoundsChanged(EventArgs e)
        {
            Events.Raise(this, ImageRenderBoundsChangedEvent, e);
        }

        /// <summary>
        /// Returns the largest rectangle with the image's proportions that fits inside viewRect,
        /// centred along the axis that has spare room. It first tries the full view width, and if
        /// the resulting height overflows the view it uses the full height instead. Integer
        /// division truncates, so a size can come out a pixel short. Example: a 640x480 image in
        /// view (0,0,800,800) gives a height of 480*800/640 = 600, so the result is
        /// (0,100,800,600).
        /// </summary>
        private static Rectangle MaintainAspectRatio(Rectangle imageRect, Rectangle viewRect)
        {
            int iw = imageRect.Width;
            int ih = imageRect.Height;
            int vx = viewRect.Width;
            int vy = viewRect.Height;

            // A zero-sized image cannot be scaled, and an image already at the view's size needs
            // no change, so both cases return the view unchanged.
            if (iw == 0 || ih == 0 || (iw == vx && ih == vy))
                return viewRect;

            int sw;
            int sh;
            int sx;
            int sy;
            int scale;

            // Height the image would have at the full view width.
            scale = (ih * vx) / iw;

            if (scale <= vy)
            {
                sh = scale;
                sx = viewRect.X;
                sy = viewRect.Y + ((viewRect.Height - sh) / 2);
                sw = vx;
            }
            else
            {
                // Width the image would have at the full view height. Example: a 400x300 image in
                // a 1000x500 view has a height of 750 at full width, which is over 500. The width
                // therefore becomes 400*500/300 = 666, offset by (1000-666)/2 = 167.
                scale = (iw * vy) / ih;
                sw = scale;
                sx = viewRect.X + ((viewRect.Width - sw) / 2);
                sy = viewRect.Y;
                sh = vy;
            }

            return new Rectangle(sx, sy, sw, sh);
        }

        /// <summary>
        /// Stock GDI black brush, fetched once on first use and used for letterbox bars and for the
        /// fill when there is no image. Stock objects belong to the system and are not deleted
        /// here.
        /// </summary>
        private static readonly Lazy<IntPtr> BackgroundBrush = new Lazy<IntPtr>(() => Gdi32.GetStockObject(StockObject.BLACK_BRUSH));

        /// <summary>
        /// Immutable snapshot of the two display flags, built by OnRender and passed to the front
        /// entry's Render.
        /// </summary>
        private class RenderOptions
        {
            public RenderOptions(bool smooth, bool keepAspectRatio)
            {
                Smooth = smooth;
                KeepAspectRatio = keepAspectRatio;
            }

            public bool Smooth { get; }
            public bool KeepAspectRatio { get; }
        }

        /// <summary>
        /// GDI entry that holds one frame in a DIB section selected into a memory DC. Update
        /// converts the frame into the DIB's pixels, and Render blits or stretches it onto the HDC
        /// of the context's Graphics. Only Y8 and RGB24 are stored as they are; other formats are
        /// converted first.
        /// </summary>
        private sealed class GdiBufferEntry : IBufferEntry, IDisposable
        {
            /// <summary>
            /// Supplies the Graphics that Render draws on.
            /// </summary>
            private readonly GdiPlusRenderContext _context;
            /// <summary>
            /// Source area within the DIB: (0,0,width,height) after an update and Empty after
            /// Clear. An Empty area makes Render fill the whole bounds black.
            /// </summary>
            private Rectangle _srcRect;
            /// <summary>
            /// Bitmap header plus a 256-entry grayscale colour table, reused for every DIB this
            /// entry creates. Only the bit count, width and height change per allocation.
            /// </summary>
            private BITMAPINFO256 _header;
            /// <summary>
            /// Wrapper over the DIB's pixel memory and the target of colour conversion. Its width,
            /// height and format describe the current DIB.
            /// </summary>
            private ImageData _imageData;
            /// <summary>
            /// Memory DC used as the blit source. It is deleted together with the old DIB when size
            /// or format changes, and recreated before the next DIB is selected into it.
            /// </summary>
            private IntPtr _hdc;
            /// <summary>
            /// GDI handle of the DIB section; its pixel memory is what _imageData addresses.
            /// </summary>
            private IntPtr _dib;

            public GdiBufferEntry(GdiPlusRenderContext context)
            {
                Verify.Argument.IsNotNull(context, nameof(context));

                _context = context;
                // The header, including the colour table, is built once here and then reused by
                // Allocate.
                _header = CreateBitmapInfo();
            }

            /// <summary>
            /// Formats a DIB can hold without conversion: 8-bit palettized gray through the
            /// grayscale table, and 24-bit RGB.
            /// </summary>
            private static bool HasNativeSupport(ImageDataFormat format)
            {
                if (format == ImageDataFormat.Y8 ||
                    format == ImageDataFormat.RGB24)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Conversion target for formats GDI cannot hold: Y16 goes to 8-bit gray, and every
            /// other format goes to RGB24.
            /// </summary>
            private static ImageDataFormat PickBestFormat(ImageDataFormat format)
            {
                if (format == ImageDataFormat.Y16)
                    return ImageDataFormat.Y8;
                else
                    return ImageDataFormat.RGB24;
            }

            /// <summary>
            /// Example: Y8 stays Y8, Y16 becomes Y8, and NV12 becomes RGB24.
            /// </summary>
            private static ImageDataFormat PickTargetFormat(ImageDataFormat format)
            {
                if (!HasNativeSupport(format))
                    return PickBestFormat(format);
                return format;
            }

            /// <summary>
            /// Makes the DIB match the frame's width, height and target format. When all three
            /// already match, the DIB is reused, so a stream of same-sized frames allocates nothing
            /// per frame.
            /// </summary>
            private void Allocate(ImageData imageData)
            {
                int width = imageData.Width;
                int height = imageData.Height;
                ImageDataFormat format = PickTargetFormat(imageData.Format);

                // A change in width, height or target format tears down the DC, the DIB and the
                // wrapper before building new ones. The DC is deleted first because the DIB is
                // selected into it.
                if (_imageData == null ||
                    _imageData.Width != width ||
                    _imageData.Height != height ||
                    _imageData.Format != format)
                {
                    if (_dib != IntPtr.Zero)
                    {
                        if (_hdc != IntPtr.Zero)
                        {
                            Gdi32.DeleteDC(_hdc);
                            _hdc = IntPtr.Zero;
                        }

                        Gdi32.DeleteObject(_dib);
                        _dib = IntPtr.Zero;
                    }

                    // Cleared so that if a later step throws, the next call rebuilds instead of
                    // reusing a wrapper over deleted memory.
                    if (_imageData != null)
                    {
                        _imageData.Dispose();
                        _imageData = null;
                    }

                    EnsureHDCExists();

                    bool isPalettized = format == ImageDataFormat.Y8;
                    // DIB rows are padded to a multiple of four bytes, and this stride must match
                    // that padding so the wrapper addresses rows the way GDI lays them out.
                    // Example: width 101 in RGB24 is 303 bytes, padded by 1 to 304; width 101 in
                    // Y8 is 101 bytes, padded by 3 to 104.
                    int stride = isPalettized ? width : width * 3;
                    stride += GetAlign(stride, sizeof(uint));

                    // Bit depth comes from the target format's Bpp. For Y8, the colour table in
                    // _header maps each byte to a gray level.
                    _header.bmiHeader.biBitCount = (short)format.Bpp;
                    _header.bmiHeader.biWidth = width;
                    // A negative height creates a top-down DIB, so the first row in memory is the
                    // top of the image.
                    _header.bmiHeader.biHeight = -height;

                    // GDI allocates the pixel memory and returns its address in bits; no file
                    // mapping section is passed.
                    _dib = Gdi32.CreateDIBSection(IntPtr.Zero, ref _header, DibUsage.DIB_RGB_COLORS, out IntPtr bits, IntPtr.Zero, 0);

                    if (_dib == IntPtr.Zero)
                        throw new Win32Exception(Marshal.GetLastWin32Error(), "CreateDIBSection() failed.");

                    // Selecting the DIB into the memory DC makes it the source for BitBlt and
                    // StretchBlt in RenderImage.
                    Gdi32.SelectObject(_hdc, _dib);

                    // Wraps the DIB memory with the padded stride so ColorSpaceConverter can write
                    // into it like any other ImageData.
                    _imageData = new ImageData(new ImageDataSlice(bits, stride), width, height, format);
                }
            }

            /// <summary>
            /// Creates a memory DC compatible with the screen the first time one is needed, and
            /// throws Win32Exception with the last error if creation fails.
            /// </summary>
            private void EnsureHDCExists()
            {
                if (_hdc == IntPtr.Zero)
                {
                    _hdc = Gdi32.CreateCompatibleDC(IntPtr.Zero);
                    if (_hdc == IntPtr.Zero)
                        throw new Win32Exception(Marshal.GetLastWin32Error(), "CreateCompatibleDC() failed.");
                }
            }

            /// <summary>
            /// Size of the stored frame; OnRender reads it to compute ImageRenderBounds.
            /// </summary>
            public Rectangle ImageBounds => _srcRect;

            /// <summary>
            /// Number of bytes needed to round count up to a multiple of align. Example: count 10
            /// with align 4 gives (4-2)%4 = 2, while count 12 gives 0 because of the outer modulo.
            /// </summary>
            private static int GetAlign(int count, int align)
            {
                return (align - (count % align)) % align;
            }

            /// <summary>
            /// Stores a frame. A null frame behaves like Clear; otherwise the DIB is sized and the
            /// frame's pixels are converted into it during this call. The method always reports
            /// None, so the widget invalidates itself afterwards.
            /// </summary>
            public BufferUpdateFlags Update(ImageData imageData)
            {
                Verify.State.IsNotDisposed(this, IsDisposed);

                if (imageData == null)
                {
                    Clear(0, 0);
                    return BufferUpdateFlags.None;
                }

                _srcRect = new Rectangle(0, 0, imageData.Width, imageData.Height);

                Allocate(imageData);

                // Writes the frame's pixels into the DIB memory, converting them to the target
                // format where needed.
                ColorSpaceConverter.Convert(imageData, _imageData);

                return BufferUpdateFlags.None;
            }

            /// <summary>
            /// Unwraps the reference and passes its current value on; the reference itself is not
            /// stored.
            /// </summary>
            public BufferUpdateFlags Update(Reference<ImageData> imageData)
            {
                return Update(imageData.Value);
            }

            /// <summary>
            /// Only empties the source rectangle; the DIB and the DC stay allocated for reuse by
            /// the next update.
            /// </summary>
            public BufferUpdateFlags Clear(int width, int height)
            {
                _srcRect = Rectangle.Empty;
                return BufferUpdateFlags.None;
            }

            /// <summary>
            /// Copies 1:1 when the destination matches the stored size; otherwise it stretches,
            /// using the stretch mode that Render set on the HDC.
            /// </summary>
            private void RenderImage(IntPtr hdc, Rectangle destRect)
            {
                if (_srcRect.Width == destRect.Width && _srcRect.Height == destRect.Height)
                {
                    Gdi32.BitBlt(hdc, destRect.X, destRect.Y, destRect.Width, destRect.Height, _hdc, _srcRect.X, _srcRect.Y, RasterOperation.SRCCOPY);
                }
                else
                {
                    Gdi32.StretchBlt(hdc, destRect.X, destRect.Y, destRect.Width, destRect.Height, _hdc, _srcRect.X, _srcRect.Y, _srcRect.Width, _srcRect.Height, RasterOperation.SRCCOPY);
                }
            }

            /// <summary>
            /// Draws into bounds on the context's Graphics: black letterbox bars when the aspect
            /// ratio is kept, then the image. With no image, the whole bounds are filled black.
            /// </summary>
            public void Render(Rectangle bounds, Rectangle clipRectangle, RenderOptions options)
            {
                Verify.State.IsNotDisposed(this, IsDisposed);

                Graphics graphics = _context.Graphics;

                graphics.SetClip(clipRectangle);

                // The HDC borrowed from Graphics must be released in finally; while it is held,
                // the Graphics cannot be used for GDI+ drawing.
                IntPtr hdc = graphics.GetHdc();
                try
                {
                    if (ImageBounds.Width > 0 && ImageBounds.Height > 0)
                    {
                        Rectangle finalRect;

                        if (options.KeepAspectRatio)
                        {
                            // finalRect is the letterboxed image area inside bounds, and the bars
                            // fill the strips between it and bounds.
                            finalRect = MaintainAspectRatio(ImageBounds, bounds);

                            if (finalRect.Height < bounds.Height)
                            {
                                // RECT takes left, top, right, bottom. The top strip runs from
                                // bounds.Y down to the image's top edge, and the height check
                                // skips an empty strip. Example: bounds (0,0,800,800) and
                                // finalRect (0,100,800,600) give a top bar over 0..100 and a
                                // bottom bar over 700..800.
                                var topBars = new RECT(bounds.X, bounds.Y, bounds.Right, finalRect.Y);
                                if (topBars.Bottom > topBars.Top)
                                    User32.FillRect(hdc, ref topBars, BackgroundBrush.Value);

                                var bottomBars = new RECT(bounds.X, finalRect.Bottom, bounds.Right, bounds.Bottom);
                                if (bottomBars.Bottom > bottomBars.Top)
                                    User32.FillRect(hdc, ref bottomBars, BackgroundBrush.Value);
                            }

                            // Pillarbox case: strips to the left and right of an image narrower
                            // than bounds.
                            if (finalRect.Width < bounds.Width)
                            {
                                var leftBars = new RECT(bounds.X, bounds.Y, finalRect.X, bounds.Bottom);
                                if (leftBars.Right > leftBars.Left)
                                    User32.FillRect(hdc, ref leftBars, BackgroundBrush.Value);

                                var rightBars = new RECT(finalRect.Right, bounds.Y, bounds.Right, bounds.Bottom);
                                if (rightBars.Right > rightBars.Left)
                                    User32.FillRect(hdc, ref rightBars, BackgroundBrush.Value);
                            }
                        }
                        else
                        {
                            finalRect = bounds;
                        }

                        // Serves only as a visibility test: if the image area lies wholly outside
                        // the clip, nothing is blitted. The blit itself still targets the full
                        // finalRect.
                        Rectangle imageRect = Rectangle.Intersect(clipRectangle, finalRect);

                        if (imageRect.Width > 0 && imageRect.Height > 0)
                        {
                            // HALFTONE gives filtered scaling when smoothing is on and the image
                            // is actually resized. Otherwise COLORONCOLOR is used, which drops
                            // pixels without blending them.
                            bool useSmoothStretch = options.Smooth && ((ImageBounds.Width != finalRect.Width) || (ImageBounds.Height != finalRect.Height));
                            StretchBltMode strechBltMode = useSmoothStretch ? StretchBltMode.HALFTONE : StretchBltMode.COLORONCOLOR;
                            Gdi32.SetStretchBltMode(hdc, strechBltMode);

                            RenderImage(hdc, finalRect);
                        }
                    }
                    else
                    {
                        // No frame, after Clear or a null update: the entire area is painted with
                        // the black brush.
                        var wholeRect = new RECT(bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
                        User32.FillRect(hdc, ref wholeRect, BackgroundBrush.Value);
                    }
                }
                finally
                {
                    graphics.ReleaseHdc(hdc);
                }
            }

            /// <summary>
            /// Set by Dispose; Update and Render check it through Verify.State before touching GDI
            /// handles.
            /// </summary>
            public bool IsDisposed { get; private set; }

            /// <summary>
            /// The DC is deleted before the DIB that is selected into it. Disposing the ImageData
            /// afterwards only drops the wrapper over the freed bits.
            /// </summary>
            public void Dispose()
            {
                // Repeated calls do nothing after the first.
                if (!IsDisposed)
                {
                    if (_hdc != IntPtr.Zero)
                    {
                        Gdi32.DeleteDC(_hdc);
                        _hdc = IntPtr.Zero;
                    }

                    if (_dib != IntPtr.Zero)
                    {
                        Gdi32.DeleteObject(_dib);
                        _dib = IntPtr.Zero;
                    }

                    if (_imageData != null)
                        _imageData.Dispose();

                    IsDisposed = true;
                }
            }
        }

        /// <summary>
        /// Builds the header shared by all GDI DIBs: uncompressed, one plane, no resolution, with
        /// the size field set to the size of the header struct. A biSizeImage of 0 is allowed for
        /// uncompressed bitmaps.
        /// </summary>
        private static unsafe BITMAPINFO256 CreateBitmapInfo()
        {
            var bmi = new BITMAPINFO256();
            bmi.bmiHeader.biSize = (uint)Marshal.SizeOf(typeof(BITMAPINFOHEADER));
            bmi.bmiHeader.biPlanes = 1;
            bmi.bmiHeader.biClrImportant = 0;
            bmi.bmiHeader.biCompression = DibCompression.RGB;
            bmi.bmiHeader.biXPelsPerMeter = 0;
            bmi.bmiHeader.biYPelsPerMeter = 0;
            bmi.bmiHeader.biSizeImage = 0;

            // Fills the colour table so that 8-bit DIBs display as grayscale.
            CreateDefault8bppPalette(bmi.bmiColors);

            return bmi;
        }

        /// <summary>
        /// Writes 256 four-byte entries, where entry i holds i in its first three bytes and 0 in
        /// the fourth, so palette index i shows as gray level i.
        /// </summary>
        private static unsafe void CreateDefault8bppPalette(byte* palette)
        {
            for (int i = 0; i < 256; i++)
            {
                palette[i * 4] = (byte)i;
                palette[(i * 4) + 1] = (byte)i;
                palette[(i * 4) + 2] = (byte)i;
                palette[(i * 4) + 3] = 0;
            }
        }

        /// <summary>
        /// GDI chain with two entries. UpdateImage writes into Back while OnRender reads Front, and
        /// Flip swaps them so the frame just written becomes Front and the older entry is reused
        /// for the next update.
        /// </summary>
        private sealed class GdiDoubleBufferChain : IBufferChain, IDisposable
        {
            public GdiDoubleBufferChain(GdiPlusRenderContext context)
            {
                Verify.Argument.IsNotNull(context, nameof(context));

                Front = new GdiBufferEntry(context);
                Back = new GdiBufferEntry(context);
            }

            public IBufferEntry Back { get; private set; }

            public IBufferEntry Front { get; private set; }

            public bool IsDisposed { get; private set; }

            /// <summary>
            /// Disposes both entries' DCs and DIBs; the widget's BufferChain setter calls it when
            /// the chain is replaced.
            /// </summary>
            public void Dispose()
            {
                if (!IsDisposed)
                {
                    ((IDisposable)Back).Dispose();
                    ((IDisposable)Front).Dispose();
                    IsDisposed = true;
                }
            }

            /// <summary>
            /// Swaps the references only; no pixel data moves.
            /// </summary>
            public void Flip()
            {
                Verify.State.IsNotDisposed(this, IsDisposed);

                var temp = Back;
                Back = Front;
                Front = temp;
            }
        }

        /// <summary>
        /// Defines the five shader programs used for OpenGL drawing. All of them share one quad
        /// vertex shader and differ in their fragment shader and sampler names.
        /// </summary>
        private class ShaderLibrary
        {
            private static IShaderSourceProvider GetShaderSourceProvider(string name)
            {
                // Shader source is read from resources embedded in this class's assembly, under
                // the Widgets.shaders prefix.
                return new AssemblyResourceShaderSourceProvider(typeof(ShaderLibrary).Assembly, "Widgets.shaders." + name);
            }

            public ShaderLibrary()
            {
                var vertexShader = new ShaderResource(GetShaderSourceProvider("quad.v.shader"), ShaderType.VERTEX_SHADER) { Allocation = ResourceAllocation.IfNeeded };

                // Each sampler name is later bound to the texture unit equal to its position in
                // the list. The renderers' texture order must therefore match these lists: Y in
                // unit 0, and chroma in units 1 and 2.
                RGBRenderProgram = GetProgram(vertexShader, "rgb.f.shader", "rgb_tex");
                PlanarYUVRenderProgram = GetProgram(vertexShader, "yuv.planar.f.shader", "y_tex", "u_tex", "v_tex");
                GrayscaleRenderProgram = GetProgram(vertexShader, "grayscale.f.shader", "y_tex");
                NV12RenderProgram = GetProgram(vertexShader, "nv12.f.shader", "y_tex", "uv_tex");
                NV21RenderProgram = GetProgram(vertexShader, "nv21.f.shader", "y_tex", "vu_tex");
            }

            /// <summary>
            /// Wraps a vertex and fragment shader pair into an ImageRenderProgramResource that also
            /// knows which samplers to wire up.
            /// </summary>
            private static ImageRenderProgramResource GetProgram(ShaderResource vertexShader, string fragmentShaderName, params string[] samplers)
            {
                var fragmentShader = new ShaderResource(GetShaderSourceProvider(fragmentShaderName), ShaderType.FRAGMENT_SHADER);
                var rgbProgram = new ProgramResource(vertexShader, fragmentShader);
                return new ImageRenderProgramResource(rgbProgram, samplers) { Allocation = ResourceAllocation.IfNeeded };
            }

            public ImageRenderProgramResource RGBRenderProgram { get; }
            public ImageRenderProgramResource PlanarYUVRenderProgram { get; }
            public ImageRenderProgramResource GrayscaleRenderProgram { get; }
            public ImageRenderProgramResource NV12RenderProgram { get; }
            public ImageRenderProgramResource NV21RenderProgram { get; }
        }

        /// <summary>
        /// Resource that links the GL program and records its uniform locations. Allocate issues GL
        /// calls, so it needs a GL context current.
        /// </summary>
        private class ImageRenderProgramResource : Resource<ImageRenderProgram>
        {
            public ImageRenderProgramResource(ProgramResource program, string[] samplers)
            {
                Program = program;
                Samplers = samplers;
            }

            private ProgramResource Program { get; }
            private string[] Samplers { get; }

            /// <summary>
            /// GL reports -1 for a name that is not an active uniform. This is turned into an
            /// exception, so a shader lacking an expected uniform fails at allocation rather than
            /// at draw time.
            /// </summary>
            private int GetUniformLocation(uint program, string name)
            {
                var result = Gl.GetUniformLocation(program, name);

                if (result == -1)
                    throw new Exception($"Unable to find uniform location for '{name}'.");

                return result;
            }

            /// <summary>
            /// Obtains the linked program, looks up the projection matrix uniform u_pm and the quad
            /// placement uniform draw_pos, and assigns sampler i to texture unit i. If any step
            /// throws, the program reference is released; otherwise it is handed to the
            /// ImageRenderProgram, which Free later disposes.
            /// </summary>
            protected override ImageRenderProgram Allocate()
            {
                ResourceReference<uint> programReference = Program.GetReference();

                int projectionMatrixUniformLocation;
                int viewportUniformLocation;

                try
                {
                    uint program = programReference.Value;

                    projectionMatrixUniformLocation = GetUniformLocation(program, "u_pm");
                    viewportUniformLocation = GetUniformLocation(program, "draw_pos");

                    // Sampler uniforms are set on the program currently in use, so the program is
                    // bound briefly and unbound in finally.
                    Gl.UseProgram(program);
                    try
                    {
                        for (int i = 0, n = Samplers.Length; i < n; ++i)
                        {
                            var samplerLocation = GetUniformLocation(program, Samplers[i]);
                            Gl.Uniform1(samplerLocation, i);
                        }
                    }
                    finally
                    {
                        Gl.UseProgram(0);
                    }
                }
                catch
                {
                    programReference.Dispose();
                    throw;
                }

                return new ImageRenderProgram(programReference, projectionMatrixUniformLocation, viewportUniformLocation);
            }

            protected override void Free(ImageRenderProgram resource)
            {
                resource.ProgramReference.Dispose();
            }
        }

        /// <summary>
        /// Allocated form of a program: the GL name plus its uniform locations. It owns the program
        /// reference.
        /// </summary>
        private class ImageRenderProgram
        {
            public ImageRenderProgram(ResourceReference<uint> programReference, int projectionMatrixUniformLocation, int boundsUniformLocation)
            {
                ProgramReference = programReference;
                Program = programReference.Value;
                ProjectionMatrixUniformLocation = projectionMatrixUniformLocation;
                BoundsUniformLocation = boundsUniformLocation;
            }

            internal ResourceReference<uint> ProgramReference { get; }
            public uint Program { get; }
            public int ProjectionMatrixUniformLocation { get; }
            public int BoundsUniformLocation { get; }
        }

        /// <summary>
        /// Pairs a program resource with the shared quad vertex array and draws the quad. The
        /// references are taken on the first Render and kept afterwards, and uniform uploads are
        /// skipped when the values repeat.
        /// </summary>
        private class OpenGLRenderProgram
        {
            public OpenGLRenderProgram(ImageRenderProgramResource program, VertexArrayResource vertexArray)
            {
                ProgramResource = program;
                VertexArrayResource = vertexArray;
            }

            private ImageRenderProgramResource ProgramResource { get; }
            private VertexArrayResource VertexArrayResource { get; }
            private IReadOnlyList<IDisposable> References { get; set; }
            private ImageRenderProgram ImageRenderProgram { get; set; }
            private uint VertexArray { get; set; }

            /// <summary>
            /// Acquires the vertex array first, then the program. If the second step throws, the
            /// first reference is released and References stays null, so the next call tries again.
            /// </summary>
            private void EnsureResourcesAllocated()
            {
                if (References == null)
                {
                    var references = new List<IDisposable>(2);
                    try
                    {
                        var vertexArrayReference = VertexArrayResource.GetReference();
                        references.Add(vertexArrayReference);

                        var imageRenderProgramReference = ProgramResource.GetReference();
                        references.Add(imageRenderProgramReference);

                        VertexArray = vertexArrayReference.Value;
                        ImageRenderProgram = imageRenderProgramReference.Value;
                    }
                    catch
                    {
                        for (int i = 0; i < references.Count; ++i)
                            references[i].Dispose();
                        throw;
                    }

                    References = references;
                }
            }

            private Rectangle _viewport;
            private Rectangle _bounds;

            /// <summary>
            /// Sends the projection matrix only when the viewport rectangle differs from the last
            /// one sent, and sends the quad rectangle only when bounds change. Both caches start as
            /// Rectangle.Empty. This object is shared by every entry of a render context, so the
            /// caches track what the shared GL program last received.
            /// </summary>
            private void UpdateBounds(float[] projectionMatrix, Rectangle viewport, Rectangle bounds)
            {
                if (_viewport != viewport)
                {
                    Gl.UniformMatrix4(ImageRenderProgram.ProjectionMatrixUniformLocation, 1, false, projectionMatrix);
                    _viewport = viewport;
                }

                if (_bounds != bounds)
                {
                    Gl.Uniform4(ImageRenderProgram.BoundsUniformLocation, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    _bounds = bounds;
                }
            }

            /// <summary>
            /// Binds the program and the vertex array, draws four vertices as a triangle strip
            /// forming one quad, then unbinds both. The caller must bind the textures to the
            /// expected units beforehand.
            /// </summary>
            public void Render(float[] projectionMatrix, Rectangle viewport, Rectangle bounds)
            {
                EnsureResourcesAllocated();

                Gl.UseProgram(ImageRenderProgram.Program);

                // Uniforms are updated after UseProgram because they apply to the program
                // currently in use.
                UpdateBounds(projectionMatrix, viewport, bounds);

                Gl.BindVertexArray(VertexArray);

                Gl.DrawArrays(PrimitiveType.TRIANGLE_STRIP, 0, 4);

                Gl.BindVertexArray(0);
                Gl.UseProgram(0);
            }
        }

        /// <summary>
        /// Per-render-context set of shader programs and drawing helpers; one vertex array resource
        /// is shared by all five helpers.
        /// </summary>
        private class RenderResources : IDisposable
        {
            public RenderResources()
            {
                ShaderLibrary = new ShaderLibrary();

                var vertexArray = new VertexArrayResource() { Allocation = ResourceAllocation.IfNeeded };

                RGBRenderProgram = new OpenGLRenderProgram(ShaderLibrary.RGBRenderProgram, vertexArray);
                PlanarYUVRenderProgram = new OpenGLRenderProgram(ShaderLibrary.PlanarYUVRenderProgram, vertexArray);
                GrayscaleRenderProgram = new OpenGLRenderProgram(ShaderLibrary.GrayscaleRenderProgram, vertexArray);
                NV12RenderProgram = new OpenGLRenderProgram(ShaderLibrary.NV12RenderProgram, vertexArray);
                NV21RenderProgram = new OpenGLRenderProgram(ShaderLibrary.NV21RenderProgram, vertexArray);
            }

            public ShaderLibrary ShaderLibrary { get; }
            public OpenGLRenderProgram RGBRenderProgram { get; }
            public OpenGLRenderProgram PlanarYUVRenderProgram { get; }
            public OpenGLRenderProgram GrayscaleRenderProgram { get; }
            public OpenGLRenderProgram NV12RenderProgram { get; }
            public OpenGLRenderProgram NV21RenderProgram { get; }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Keeps one RenderResources per GL render context by registering it in that context's
        /// resource table under a fixed name.
        /// </summary>
        private class SharedRenderResources : Resource<RenderResources>
        {
            private const string SharedResourceName = "ImageDataDisplayWidget.SharedRenderResources";

            /// <summary>
            /// Returns the registered instance, or creates and registers one. Creation happens with
            /// the widget's render context current. If another context was current, it is made
            /// current again afterwards with the widget's device context.
            /// </summary>
            public static Resource<RenderResources> Fetch(OpenGLRenderContext context)
            {
                var resources = context.RenderContext.Resources.GetResource<RenderResources>(SharedResourceName);

                if (resources == null)
                {
                    var currentContext = RenderContext.Current ?? RenderContext.Null;

                    if (currentContext == context.RenderContext)
                    {
                        resources = Allocate();
                    }
                    else
                    {
                        context.RenderContext.MakeCurrent(context.DeviceContext);
                        try
                        {
                            resources = Allocate();
                        }
                        finally
                        {
                            currentContext.MakeCurrent(context.DeviceContext);
                        }
                    }
                }

                Resource<RenderResources> Allocate()
                {
                    var temp = new SharedRenderResources();
                    // When RegisterResource returns an instance other than temp, temp is disposed
                    // and the returned instance is used instead.
                    var shared = context.RenderContext.Resources.RegisterResource(SharedResourceName, temp);
                    if (shared != temp)
                        temp.Dispose();
                    return shared;
                }

                return resources;
            }

            public SharedRenderResources()
            {
                Allocation = ResourceAllocation.OnDemand;
            }

            protected override RenderResources Allocate()
            {
                return new RenderResources();
            }

            protected override void Free(RenderResources resource)
            {
                resource.Dispose();
            }
        }

        /// <summary>
        /// OpenGL chain used by the widget. One entry serves as both Back and Front, so Flip does
        /// nothing, and updates and rendering contend on that entry's lock. The entry itself queues
        /// texture uploads onto the UI thread.
        /// </summary>
        private sealed class OpenGLSingleBufferChain : IBufferChain, IDisposable
        {
            public OpenGLSingleBufferChain(ImageDataDisplayWidget widget, OpenGLRenderContext context)
            {
                Verify.Argument.IsNotNull(widget, nameof(widget));
                Verify.Argument.IsNotNull(context, nameof(context));

                // Fetching here registers the shared programs for the context before the entry
                // takes its reference.
                var sharedResources = SharedRenderResources.Fetch(context);

                Back = new OpenGLBufferEntry(widget, context, sharedResources);
                Front = Back;
            }

            public IBufferEntry Back { get; private set; }

            public IBufferEntry Front { get; private set; }

            public void Flip()
            {
            }

            public void Dispose()
            {
                // Takes the same lock as UpdateImage and OnRender, so disposal does not overlap an
                // update or render of the entry.
                lock (Back)
                    (Back as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Two-entry OpenGL variant: each entry has its own textures but shares the programs, and
        /// Flip swaps Back and Front.
        /// </summary>
        private sealed class OpenGLDoubleBufferChain : IBufferChain, IDisposable
        {
            public OpenGLDoubleBufferChain(ImageDataDisplayWidget widget, OpenGLRenderContext context)
            {
                Verify.Argument.IsNotNull(widget, nameof(widget));
                Verify.Argument.IsNotNull(context, nameof(context));

                var sharedResources = SharedRenderResources.Fetch(context);

                Back = new OpenGLBufferEntry(widget, context, sharedResources);
                Front = new OpenGLBufferEntry(widget, context, sharedResources);
            }

            public IBufferEntry Back { get; private set; }

            public IBufferEntry Front { get; private set; }

            public void Flip()
            {
                var temp = Back;
                Back = Front;
                Front = temp;
            }

            /// <summary>
            /// Each entry is disposed under its own lock, as in the single-entry chain.
            /// </summary>
            public void Dispose()
            {
                lock (Back)
                    (Back as IDisposable)?.Dispose();

                lock (Front)
                    (Front as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Result of an entry update. InvalidateRequested means the entry has scheduled or run its
        /// own redraw; Terminated means the frame was dropped or the entry can no longer update.
        /// </summary>
        [Flags]
        private enum BufferUpdateFlags
        {
            None = 0,
            InvalidateRequested = 1,
            Terminated = 2
        }

        /// <summary>
        /// Back receives updates, Front is rendered, and Flip exchanges them. An implementation may
        /// return the same entry for both.
        /// </summary>
        private interface IBufferChain
        {
            IBufferEntry Back { get; }
            IBufferEntry Front { get; }

            void Flip();
        }

        /// <summary>
        /// Storage and drawing for one displayed frame, implemented for GDI and for OpenGL. The
        /// widget holds a lock on the entry around each call.
        /// </summary>
        private interface IBufferEntry
        {
            Rectangle ImageBounds { get; }
            BufferUpdateFlags Update(ImageData imageData);
            BufferUpdateFlags Update(Reference<ImageData> imageData);
            BufferUpdateFlags Clear(int width, int height);
            void Render(Rectangle bounds, Rectangle clipRectangle, RenderOptions options);
        }

        /// <summary>
        /// Three texture slots shared by every format renderer of one entry, so switching formats
        /// reuses the same GL texture names. The indexer maps 0..2 to the slots in texture-unit
        /// order.
        /// </summary>
        private sealed class Textures
        {
            private readonly ImageTexture[] _textures;

            public ImageTexture Texture0 { get; } = new ImageTexture();
            public ImageTexture Texture1 { get; } = new ImageTexture();
            public ImageTexture Texture2 { get; } = new ImageTexture();

            public Textures()
            {
                _textures = new[]
                {
                    Texture0,
                    Texture1,
                    Texture2
                };
            }

            public ImageTexture this[int index] => _textures[index];

            /// <summary>
            /// Deletes any textures that were created; it must run with the entry's GL context
            /// current.
            /// </summary>
            public void Delete()
            {
                Texture0.Delete();
                Texture1.Delete();
                Texture2.Delete();
            }
        }

        /// <summary>
        /// Uploads one pixel format into textures in Update and draws them with its program in
        /// Render. Update returns false when a needed texture could not be created.
        /// </summary>
        private abstract class FormatRenderer
        {
            public FormatRenderer(Textures textures, OpenGLRenderProgram program)
            {
                Textures = textures;
                Program = program;
            }

            protected Textures Textures { get; }
            protected OpenGLRenderProgram Program { get; }

            public abstract bool Update(ImageData imageData);

            public abstract void Render(Rectangle viewRect, Rectangle bounds, float[] projectionMatrix, RenderOptions options);
        }

        /// <summary>
        /// Renderer for single-plane formats stored in Texture0.
        /// </summary>
        private abstract class PackedRenderer : FormatRenderer
        {
            public PackedRenderer(Textures textures, OpenGLRenderProgram program) : base(textures, program)
            {
            }

            protected ImageTexture Texture => Textures.Texture0;

            /// <summary>
            /// Skips drawing if Texture0 was never created. The filter is LINEAR when smoothing and
            /// NEAREST otherwise, and is applied to the texture just bound.
            /// </summary>
            public override void Render(Rectangle bounds, Rectangle viewport, float[] projectionMatrix, RenderOptions options)
            {
                if (!Texture.Bind())
                    return;

                int filter = options.Smooth ? Gl.LINEAR : Gl.NEAREST;

                Texture.Filter = filter;

                Program.Render(projectionMatrix, viewport, bounds);

                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
            }

            /// <summary>
            /// Translates a byte stride into GL unpack settings: rowLength in pixels and an
            /// alignment of 1, 2, 4 or 8, chosen so that GL's row addressing reproduces the stride.
            /// It returns false when no alignment fits, and the caller then uploads row by row.
            /// </summary>
            protected static bool TryGetRowLength(ImageData imageData, out int rowLength, out int align)
            {
                int pixelSize = imageData.Format.Bpp / 8;
                int stride = imageData.Slice0.Stride;
                // Padding bytes after the visible pixels of each row.
                align = stride - (imageData.Width * pixelSize);
                // Whole pixels of padding are absorbed into rowLength, so only the leftover
                // fraction of a pixel needs alignment. Example: with pixelSize 2, width 100 and
                // stride 256, padding 56 becomes 28 extra pixels, giving rowLength 128 and
                // remainder 0.
                if (align >= pixelSize)
                {
                    int additionalPixelCount = align / pixelSize;
                    rowLength = imageData.Width + additionalPixelCount;
                    align = align % pixelSize;
                }
                else
                {
                    rowLength = imageData.Width;
                }

                // No leftover bytes means byte alignment is exact. Otherwise the largest power of
                // two that divides the stride is chosen, so rounding rowLength*pixelSize up lands
                // exactly on the stride. Example: pixelSize 3, width 101, stride 304 leaves
                // padding 1 and rowLength 101; 304 divides by 8, so the alignment is 8, and 303
                // rounded up to 8 is 304.
                if (align == 0)
                {
                    align = 1;
                }
                else if (stride % 8 == 0)
                {
                    align = 8;
                }
                else if (stride % 4 == 0)
                {
                    align = 4;
                }
                else if (stride % 2 == 0)
                {
                    align = 2;
                }
                else
                {
                    // An odd stride with leftover bytes cannot be expressed. Example: pixelSize 3,
                    // width 3, stride 11 leaves 2 bytes that no alignment can reproduce.
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 8-bit gray in one R8 texture, drawn by the grayscale program.
        /// </summary>
        private sealed class Y8Renderer : PackedRenderer
        {
            public Y8Renderer(Textures textures, RenderResources resources) : base(textures, resources.GrayscaleRenderProgram)
            {
            }

            private ImageTexture Y8Texture => Textures.Texture0;

            public override bool Update(ImageData imageData)
            {
                if (!Y8Texture.Bind(createIfNotExists: true))
                    return false;

                // At one byte per pixel, the stride in bytes equals the row length in pixels, so
                // it is passed as rowLength with alignment 1.
                Y8Texture.Update(InternalFormat.R8, imageData.Width, imageData.Height, PixelFormat.RED, PixelType.UNSIGNED_BYTE, imageData.Slice0.Pointer, imageData.Slice0.Stride, 1);

                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
                return true;
            }
        }

        /// <summary>
        /// 16-bit gray in one R16 texture, sharing the grayscale program with Y8.
        /// </summary>
        private sealed class Y16Renderer : PackedRenderer
        {
            public Y16Renderer(Textures textures, RenderResources resources) : base(textures, resources.GrayscaleRenderProgram)
            {
            }

            private ImageTexture Y16Texture => Textures.Texture0;

            public override bool Update(ImageData imageData)
            {
                if (!Y16Texture.Bind(createIfNotExists: true))
                    return false;

                // Texture and Y16Texture refer to the same slot, Texture0.
                if (TryGetRowLength(imageData, out int rowLength, out int align))
                    Texture.Update(InternalFormat.R16, imageData.Width, imageData.Height, PixelFormat.RED, PixelType.UNSIGNED_SHORT, imageData.Slice0.Pointer, rowLength, align);
                else
                    Texture.UpdateLineByLine(InternalFormat.R16, imageData.Width, imageData.Height, PixelFormat.RED, PixelType.UNSIGNED_SHORT, imageData.Slice0.Pointer, imageData.Slice0.Stride);

                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
                return true;
            }
        }

        /// <summary>
        /// One GL 2D texture plus the format and size last allocated for it, so same-sized frames
        /// reuse the storage through TexSubImage2D. Every method acts on whatever texture is bound
        /// to TEXTURE_2D on the active unit, so Bind must come first.
        /// </summary>
        private sealed class ImageTexture
        {
            public ImageTexture()
            {
                _filter = Gl.LINEAR;
            }

            /// <summary>
            /// Internal format, width and height of the last allocation; MatchesFormat compares
            /// against them.
            /// </summary>
            private InternalFormat _textureFormat;
            private int _filter;
            private int _width;
            private int _height;

            /// <summary>
            /// Filter used for both minification and magnification. The setter touches GL only when
            /// the value changes and the texture exists, and it targets the currently bound
            /// texture, so callers bind first.
            /// </summary>
            public int Filter
            {
                get => _filter;
                set
                {
                    if (_filter != value)
                    {
                        _filter = value;

                        if (Name != 0)
                        {
                            Gl.TexParameter(TextureTarget.TEXTURE_2D, TextureParameterName.TEXTURE_MIN_FILTER, value);
                            Gl.TexParameter(TextureTarget.TEXTURE_2D, TextureParameterName.TEXTURE_MAG_FILTER, value);
                        }
                    }
                }
            }

            /// <summary>
            /// Binds the texture on the active unit, creating it first when allowed. A new texture
            /// gets clamp-to-edge wrapping and the stored filter. Returns false if the texture does
            /// not exist and creation is not allowed, or if GL returned name 0.
            /// </summary>
            public bool Bind(bool createIfNotExists = false)
            {
                if (Name == 0)
                {
                    if (!createIfNotExists)
                        return false;

                    Name = Gl.GenTexture();

                    if (Name == 0)
                        return false;

                    Gl.BindTexture(TextureTarget.TEXTURE_2D, Name);
                    Gl.TexParameter(TextureTarget.TEXTURE_2D, TextureParameterName.TEXTURE_WRAP_S, Gl.CLAMP_TO_EDGE);
                    Gl.TexParameter(TextureTarget.TEXTURE_2D, TextureParameterName.TEXTURE_WRAP_T, Gl.CLAMP_TO_EDGE);
                    Gl.TexParameter(TextureTarget.TEXTURE_2D, TextureParameterName.TEXTURE_MIN_FILTER, _filter);
                    Gl.TexParameter(TextureTarget.TEXTURE_2D, TextureParameterName.TEXTURE_MAG_FILTER, _filter);
                }
                else
                {
                    Gl.BindTexture(TextureTarget.TEXTURE_2D, Name);
                }

                return true;
            }

            /// <summary>
            /// Returns true when the storage already matches. Otherwise it records the new
            /// parameters and returns false, so the caller reallocates; the recording happens
            /// before that allocation call.
            /// </summary>
            private bool MatchesFormat(InternalFormat textureFormat, int width, int height)
            {
                if (_textureFormat != textureFormat || _width != width || _height != height)
                {
                    _textureFormat = textureFormat;
                    _width = width;
                    _height = height;
                    return false;
                }
                else
                {
                    return true;
                }
            }

            /// <summary>
            /// Fallback upload for strides that the unpack settings cannot describe. Storage is
            /// allocated empty when needed, then each row is sent as a sub-image one pixel high
            /// from its own address, with scan0 advancing by stride.
            /// </summary>
            public void UpdateLineByLine(InternalFormat textureFormat, int width, int height, PixelFormat pixelFormat, PixelType dataType, IntPtr scan0, int stride)
            {
                if (!MatchesFormat(textureFormat, width, height))
                    Gl.TexImage2D(TextureTarget.TEXTURE_2D, 0, textureFormat, width, height, 0, pixelFormat, dataType, IntPtr.Zero);

                // Tight packing suits single rows; the stride is handled by advancing scan0.
                Gl.PixelStore(PixelStoreParameter.UNPACK_ROW_LENGTH, width);
                Gl.PixelStore(PixelStoreParameter.UNPACK_ALIGNMENT, 1);

                for (int y = 0; y < height; y++)
                {
                    Gl.TexSubImage2D(TextureTarget.TEXTURE_2D, 0, 0, y, width, 1, pixelFormat, dataType, scan0);
                    scan0 += stride;
                }
            }

            /// <summary>
            /// Sends the whole image in one call, using the unpack settings from TryGetRowLength,
            /// or the stride with alignment 1 for 8-bit planes. The unpack state is set first
            /// because both the allocating call and the sub-image call read it.
            /// </summary>
            public void Update(InternalFormat textureFormat, int width, int height, PixelFormat pixelFormat, PixelType dataType, IntPtr scan0, int rowLength, int align)
            {
                Gl.PixelStore(PixelStoreParameter.UNPACK_ROW_LENGTH, rowLength);
                Gl.PixelStore(PixelStoreParameter.UNPACK_ALIGNMENT, align);

                // A size or format change reallocates the storage along with the data; otherwise
                // the existing storage is overwritten in place.
                if (!MatchesFormat(textureFormat, width, height))
                    Gl.TexImage2D(TextureTarget.TEXTURE_2D, 0, textureFormat, width, height, 0, pixelFormat, dataType, scan0);
                else
                    Gl.TexSubImage2D(TextureTarget.TEXTURE_2D, 0, 0, 0, width, height, pixelFormat, dataType, scan0);
            }

            public uint Name { get; private set; }

            public bool Created => Name != 0;

            /// <summary>
            /// Deletes the GL texture if it was created and resets Name, so a later Bind can create
            /// a fresh one.
            /// </summary>
            public void Delete()
            {
                if (Name != 0)
                {
                    Gl.DeleteTexture(Name);
                    Name = 0;
                }
            }
        }

        /// <summary>
        /// One renderer per supported format, all sharing the entry's textures and the context's
        /// programs. Formats missing from this map are converted to RGB24 by OpenGLBufferEntry
        /// before upload. Planar YUV entries pass horizontal and vertical chroma subsampling
        /// ratios, from 4,4 for YUV410P down to 1,1 for YUV444P.
        /// </summary>
        private static Dictionary<ImageDataFormat, FormatRenderer> CreateRenderers(Textures textures, RenderResources resources)
        {
            return new Dictionary<ImageDataFormat, FormatRenderer>
            {
                [ImageDataFormat.Y8] = new Y8Renderer(textures, resources),
                [ImageDataFormat.Y16] = new Y16Renderer(textures, resources),

                [ImageDataFormat.RGB24] = new RGB24Renderer(textures, resources),
                [ImageDataFormat.RGB32] = new RGB32Renderer(textures, resources),

                [ImageDataFormat.NV12] = new NVRenderer(textures, resources, resources.NV12RenderProgram),
                [ImageDataFormat.NV21] = new NVRenderer(textures, resources, resources.NV21RenderProgram),

                [ImageDataFormat.YUV410P] = new PlanarYUVRenderer(textures, resources, 4, 4),
                [ImageDataFormat.YUV411P] = new PlanarYUVRenderer(textures, resources, 4, 1),
                [ImageDataFormat.YUV420P] = new PlanarYUVRenderer(textures, resources, 2, 2),
                [ImageDataFormat.YUV422P] = new PlanarYUVRenderer(textures, resources, 2, 1),
                [ImageDataFormat.YUV444P] = new PlanarYUVRenderer(textures, resources, 1, 1)
            };
        }

        /// <summary>
        /// 24-bit pixels in BGR byte order, uploaded into an RGB8 texture.
        /// </summary>
        private sealed class RGB24Renderer : PackedRenderer
        {
            public RGB24Renderer(Textures textures, RenderResources resources) : base(textures, resources.RGBRenderProgram)
            {
            }

            public override bool Update(ImageData imageData)
            {
                if (!Texture.Bind(createIfNotExists: true))
                    return false;

                if (TryGetRowLength(imageData, out int rowLength, out int align))
                    Texture.Update(InternalFormat.RGB8, imageData.Width, imageData.Height, PixelFormat.BGR, PixelType.UNSIGNED_BYTE, imageData.Slice0.Pointer, rowLength, align);
                else
                    Texture.UpdateLineByLine(InternalFormat.RGB8, imageData.Width, imageData.Height, PixelFormat.BGR, PixelType.UNSIGNED_BYTE, imageData.Slice0.Pointer, imageData.Slice0.Stride);

                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
                return true;
            }
        }

        /// <summary>
        /// 32-bit pixels in BGRA byte order, uploaded into an RGBA8 texture; both packed RGB
        /// formats use the same RGB program.
        /// </summary>
        private sealed class RGB32Renderer : PackedRenderer
        {
            public RGB32Renderer(Textures textures, RenderResources resources) : base(textures, resources.RGBRenderProgram)
            {
            }

            public override bool Update(ImageData imageData)
            {
                if (!Texture.Bind(createIfNotExists: true))
                    return false;

                if (TryGetRowLength(imageData, out int rowLength, out int align))
                    Texture.Update(InternalFormat.RGBA8, imageData.Width, imageData.Height, PixelFormat.BGRA, PixelType.UNSIGNED_BYTE, imageData.Slice0.Pointer, rowLength, align);
                else
                    Texture.UpdateLineByLine(InternalFormat.RGBA8, imageData.Width, imageData.Height, PixelFormat.BGRA, PixelType.UNSIGNED_BYTE, imageData.Slice0.Pointer, imageData.Slice0.Stride);

                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
                return true;
            }
        }

        /// <summary>
        /// Three-plane YUV: Y goes in Texture0 at full size, and U and V go in Texture1 and
        /// Texture2 at the size reduced by the chroma ratios.
        /// </summary>
        private sealed class PlanarYUVRenderer : FormatRenderer
        {
            public PlanarYUVRenderer(Textures textures, RenderResources resources, int chromaWidthRatio, int chromaHeightRatio) : base(textures, resources.PlanarYUVRenderProgram)
            {
                ChromaWidthRatio = chromaWidthRatio;
                ChromaHeightRatio = chromaHeightRatio;
            }

            public int ChromaWidthRatio { get; }
            public int ChromaHeightRatio { get; }

            /// <summary>
            /// Uploads Y, then U, then V, passing each plane's stride as rowLength with alignment 1
            /// because the planes are 8-bit. It returns false at the first texture that cannot be
            /// created, leaving the earlier planes uploaded.
            /// </summary>
            public override bool Update(ImageData imageData)
            {
                if (!Textures.Texture0.Bind(createIfNotExists: true))
                    return false;

                Textures.Texture0.Update(InternalFormat.R8, imageData.Width, imageData.Height, PixelFormat.RED, PixelType.UNSIGNED_BYTE, imageData.Slice0.Pointer, imageData.Slice0.Stride, 1);

                // Chroma plane size comes from the image size and the subsampling ratio through
                // PixelColorUtils.Reduce; YUV420P, for example, uses ratio 2 in both directions.
                int chromaWidth = PixelColorUtils.Reduce(imageData.Width, ChromaWidthRatio);
                int chromaHeight = PixelColorUtils.Reduce(imageData.Height, ChromaHeightRatio);

                if (!Textures.Texture1.Bind(createIfNotExists: true))
                    return false;

                Textures.Texture1.Update(InternalFormat.R8, chromaWidth, chromaHeight, PixelFormat.RED, PixelType.UNSIGNED_BYTE, imageData.Slice1.Pointer, imageData.Slice1.Stride, 1);

                if (!Textures.Texture2.Bind(createIfNotExists: true))
                    return false;

                Textures.Texture2.Update(InternalFormat.R8, chromaWidth, chromaHeight, PixelFormat.RED, PixelType.UNSIGNED_BYTE, imageData.Slice2.Pointer, imageData.Slice2.Stride, 1);

                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
                return true;
            }

            /// <summary>
            /// Binds the three planes to units 0, 1 and 2, matching the sampler order y_tex, u_tex,
            /// v_tex. If a texture is missing, the units already bound are unbound and nothing is
            /// drawn.
            /// </summary>
            public override void Render(Rectangle bounds, Rectangle viewport, float[] projectionMatrix, RenderOptions options)
            {
                for (int i = 0; i < 3; ++i)
                {
                    var texture = Textures[i];

                    Gl.ActiveTexture((TextureUnit)((int)TextureUnit.TEXTURE0 + i));

                    if (!texture.Bind())
                    {
                        for (int j = i - 1; j >= 0; --j)
                        {
                            Gl.ActiveTexture((TextureUnit)((int)TextureUnit.TEXTURE0 + j));
                            Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
                        }
                        return;
                    }

                    texture.Filter = options.Smooth ? Gl.LINEAR : Gl.NEAREST;
                }

                Program.Render(projectionMatrix, viewport, bounds);

                // Unbinds unit 2, which is still the active unit, then units 1 and 0, leaving unit
                // 0 active.
                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);

                for (int i = 1; i >= 0; --i)
                {
                    Gl.ActiveTexture((TextureUnit)((int)TextureUnit.TEXTURE0 + i));
                    Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
                }
            }
        }

        /// <summary>
        /// Semi-planar NV12 or NV21: the Y plane goes in Texture0, and the interleaved chroma pairs
        /// go in a two-channel RG8 Texture1 at half width and height. The two formats differ only
        /// in the program passed in.
        /// </summary>
        private sealed class NVRenderer : FormatRenderer
        {
            public NVRenderer(Textures textures, RenderResources resources, OpenGLRenderProgram program) : base(textures, program)
            {
            }

            public override bool Update(ImageData imageData)
            {
                if (!Textures.Texture0.Bind(createIfNotExists: true))
                    return false;

                Textures.Texture0.Update(InternalFormat.R8, imageData.Width, imageData.Height, PixelFormat.RED, PixelType.UNSIGNED_BYTE, imageData.Slice0.Pointer, imageData.Slice0.Stride, 1);

                if (!Textures.Texture1.Bind(createIfNotExists: true))
                    return false;

                // rowLength is counted in texels, and each RG texel is two bytes, so the byte
                // stride is halved. Example: a stride of 640 gives rowLength 320.
                Textures.Texture1.Update(InternalFormat.RG8,
                    PixelColorUtils.Reduce(imageData.Width, 2), PixelColorUtils.Reduce(imageData.Height, 2),
                    PixelFormat.RG, PixelType.UNSIGNED_BYTE, imageData.Slice1.Pointer, imageData.Slice1.Stride / 2, 1);

                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);

                return true;
            }

            /// <summary>
            /// Binds Y to unit 0 and chroma to unit 1, unbinding on the same pattern as the planar
            /// renderer and ending with unit 0 active.
            /// </summary>
            public override void Render(Rectangle bounds, Rectangle viewport, float[] projectionMatrix, RenderOptions options)
            {
                for (int i = 0; i < 2; ++i)
                {
                    var texture = Textures[i];

                    Gl.ActiveTexture((TextureUnit)((int)TextureUnit.TEXTURE0 + i));

                    if (!texture.Bind())
                    {
                        for (int j = i - 1; j >= 0; --j)
                        {
                            Gl.ActiveTexture((TextureUnit)((int)TextureUnit.TEXTURE0 + j));
                            Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
                        }
                        return;
                    }

                    texture.Filter = options.Smooth ? Gl.LINEAR : Gl.NEAREST;
                }

                Program.Render(projectionMatrix, viewport, bounds);

                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
                Gl.ActiveTexture(TextureUnit.TEXTURE0);
                Gl.BindTexture(TextureTarget.TEXTURE_2D, 0);
            }
        }

        /// <summary>
        /// Process-wide source of the image allocator used for format conversion; every OpenGL
        /// entry references this same source.
        /// </summary>
        private static class SharedImageDataAllocator
        {
            private static readonly IValueSource<IImageDataAllocator> _valueSource = ImageDataAllocator.CreateValueSource();

            /// <summary>
            /// Points the given reference at the shared value source.
            /// </summary>
            public static void GetReference(Reference<IImageDataAllocator> reference)
            {
                reference.ReferenceValue(_valueSource);
            }
        }

        /// <summary>
        /// OpenGL entry. Update may be called on any thread: it stages the frame, then runs the
        /// texture upload on the host control's thread through BeginInvoke, or inline when already
        /// on that thread. Render draws the last uploaded frame. A frame that arrives while a
        /// previous one is still staged is dropped with Terminated.
        /// </summary>
        private class OpenGLBufferEntry : IBufferEntry, IDisposable
        {
            /// <summary>
            /// Keeps the context's shared programs alive while this entry exists; it is released in
            /// Dispose.
            /// </summary>
            private readonly ResourceReference<RenderResources> _sharedResourcesReference;
            /// <summary>
            /// Attached to the shared allocator on the first conversion; its lock also serialises
            /// allocation and disposal.
            /// </summary>
            private readonly Reference<IImageDataAllocator> _imageDataAllocatorReference;
            private readonly RenderResources _sharedResources;
            private readonly OpenGLRenderContext _context;
            private readonly Dictionary<ImageDataFormat, FormatRenderer> _renderers;
            /// <summary>
            /// Delegates created once, so each BeginInvoke reuses them instead of converting the
            /// method group again.
            /// </summary>
            private readonly MethodInvoker _updateSync;
            private readonly MethodInvoker _updateByReferenceSync;
            private readonly Textures _textures;

            /// <summary>
            /// Holds the frame staged for UpdateByReferenceSync, either a converted copy or the
            /// caller's reference copied in. Its lock also guards _isUpdating.
            /// </summary>
            private Reference<ImageData> _imageDataReference;

            /// <summary>
            /// True until a renderer has uploaded a frame, and true again after Clear or a failed
            /// upload; Render then fills with BackColor.
            /// </summary>
            public bool IsEmpty { get; private set; } = true;
            /// <summary>
            /// Frame staged for UpdateSync. A non-null value means an upload is pending, and
            /// further direct updates are dropped.
            /// </summary>
            private ImageData _imageData;
            /// <summary>
            /// Set while UpdateByReferenceSync uploads; updates through either path that use the
            /// reference slot are dropped meanwhile.
            /// </summary>
            private bool _isUpdating;
            /// <summary>
            /// Color.Black is opaque, so RenderBackground never enables blending with this value.
            /// </summary>
            private Color BackColor { get; } = Color.Black;

            public OpenGLBufferEntry(
                ImageDataDisplayWidget widget,
                OpenGLRenderContext context,
                Resource<RenderResources> sharedResource)
            {
                Widget = widget;
                _context = context;

                // One reference per entry; its value is read once and cached in _sharedResources.
                _sharedResourcesReference = sharedResource.GetReference();
                _sharedResources = _sharedResourcesReference.Value;

                _updateSync = UpdateSync;
                _updateByReferenceSync = UpdateByReferenceSync;

                _imageDataAllocatorReference = new Reference<IImageDataAllocator>();

                _textures = new Textures();

                _renderers = CreateRenderers(_textures, _sharedResourcesReference.Value);

                _imageDataReference = new Reference<ImageData>();
            }

            private ImageDataDisplayWidget Widget { get; }

            private FormatRenderer ActiveRenderer { get; set; }

            public Rectangle ImageBounds { get; private set; }

            /// <summary>
            /// Converts a frame of an unsupported format into an allocator-provided buffer held by
            /// _imageDataReference. Returns false if the allocator reference was disposed or
            /// allocation failed. On false or on an exception, the staged reference is released.
            /// </summary>
            private bool TryConvertImage(ImageData imageData, ImageDataFormat targetFormat)
            {
                bool result;

                lock (_imageDataAllocatorReference)
                {
                    if (_imageDataAllocatorReference.IsDisposed)
                        return false;

                    if (!_imageDataAllocatorReference.HasValue)
                        SharedImageDataAllocator.GetReference(_imageDataAllocatorReference);

                    var allocator = _imageDataAllocatorReference.Value;

                    result = allocator.TryAllocate(_imageDataReference, targetFormat, imageData.Width, imageData.Height);
                }

                if (result)
                {
                    try
                    {
                        ColorSpaceConverter.Convert(imageData, _imageDataReference.Value);
                    }
                    catch
                    {
                        _imageDataReference.UnreferenceValue();
                        throw;
                    }
                    return true;
                }

                _imageDataReference.UnreferenceValue();
                return false;
            }

            /// <summary>
            /// Frame path without reference counting. Unsupported formats are converted under the
            /// reference lock and uploaded by UpdateByReferenceSync; supported formats are staged
            /// in _imageData and uploaded by UpdateSync. When the upload is posted rather than run
            /// inline, the caller's frame is read later on the UI thread.
            /// </summary>
            public BufferUpdateFlags Update(ImageData imageData)
            {
                Control control = _context.Control;

                if (control.IsDisposed)
                    return BufferUpdateFlags.Terminated;

                if (imageData != null && !_renderers.ContainsKey(imageData.Format))
                {
                    lock (_imageDataReference)
                    {
                        // An upload from the reference slot is in progress, and that upload
                        // releases the slot when it finishes, so this frame is dropped.
                        if (_isUpdating)
                            return BufferUpdateFlags.Terminated;

                        if (!TryConvertImage(imageData, ImageDataFormat.RGB24))
                            return BufferUpdateFlags.Terminated;

                        if (control.InvokeRequired)
                        {
                            try
                            {
                                // An ObjectDisposedException while posting releases the staged
                                // frame and ends the update as Terminated; any other exception
                                // also releases it, then propagates.
                                control.BeginInvoke(_updateByReferenceSync);
                            }
                            catch (ObjectDisposedException)
                            {
                                _imageDataReference.UnreferenceValue();
                                return BufferUpdateFlags.Terminated;
                            }
                            catch
                            {
                                _imageDataReference.UnreferenceValue();
                                throw;
                            }
                        }
                        else
                        {
                            UpdateByReferenceSync();
                        }

                        return BufferUpdateFlags.InvalidateRequested;
                    }
                }
                else
                {
                    // Claims the single staging slot atomically. If a frame is still waiting for
                    // UpdateSync, this one is dropped.
                    if (Interlocked.CompareExchange(ref _imageData, imageData, null) != null)
                        return BufferUpdateFlags.Terminated;

                    if (control.InvokeRequired)
                    {
                        try
                        {
                            control.BeginInvoke(_updateSync);
                        }
                        catch (ObjectDisposedException)
                        {
                            // Posting failed, so the slot is freed for later frames.
                            Interlocked.Exchange(ref _imageData, null);
                            return BufferUpdateFlags.Terminated;
                        }
                        catch
                        {
                            Interlocked.Exchange(ref _imageData, null);
                            throw;
                        }
                    }
                    else
                    {
                        UpdateSync();
                    }

                    return BufferUpdateFlags.InvalidateRequested;
                }
            }

            /// <summary>
            /// Reference-counted path. The caller's reference is copied into _imageDataReference,
            /// or the frame is converted into an allocated copy, and UpdateByReferenceSync then
            /// uploads and releases it. Returns Terminated if the entry is disposed, an upload is
            /// in progress, or conversion fails.
            /// </summary>
            public BufferUpdateFlags Update(Reference<ImageData> imageData)
            {
                lock (_imageDataReference)
                {
                    if (_imageDataReference.IsDisposed)
                        return BufferUpdateFlags.Terminated;

                    if (_isUpdating)
                        return BufferUpdateFlags.Terminated;

                    if (imageData.HasValue && !_renderers.ContainsKey(imageData.Value.Format))
                    {
                        if (!TryConvertImage(imageData.Value, ImageDataFormat.RGB24))
                            return BufferUpdateFlags.Terminated;
                    }
                    else
                    {
                        // Supported format or empty reference: the caller's reference is copied
                        // into the slot with CopyTo, and UpdateByReferenceSync later releases it.
                        imageData.CopyTo(_imageDataReference);
                    }
                }

                Control control = _context.Control;

                if (control.IsDisposed)
                    return BufferUpdateFlags.Terminated;

                if (control.InvokeRequired)
                {
                    try
                    {
                        control.BeginInvoke(_updateByReferenceSync);
                    }
                    catch (ObjectDisposedException)
                    {
                        _imageDataReference.UnreferenceValue();
                        return BufferUpdateFlags.Terminated;
                    }
                    catch
                    {
                        _imageDataReference.UnreferenceValue();
                        throw;
                    }
                }
                else
                {
                    UpdateByReferenceSync();
                }

                return BufferUpdateFlags.InvalidateRequested;
            }

            /// <summary>
            /// Runs on the control's thread. It uploads the staged frame with the entry's GL
            /// context current, records which renderer can draw it, and invalidates the widget. The
            /// staging slot is cleared in finally even when the control or the context is already
            /// gone.
            /// </summary>
            private void UpdateSync()
            {
                var imageData = Volatile.Read(ref _imageData);

                if (imageData == null)
                    return;

                try
                {
                    if (_context.IsDisposed || _context.Control.IsDisposed)
                        return;

                    RenderContext renderContext = _context.RenderContext;

                    // Bounds are updated even if the upload then fails, so ImageRenderBounds
                    // follows the latest frame size.
                    ImageBounds = new Rectangle(0, 0, imageData.Width, imageData.Height);

                    if (_renderers.TryGetValue(imageData.Format, out FormatRenderer renderer))
                    {
                        IntPtr dc = _context.DeviceContext;

                        // If the entry's context is already current, the upload runs directly.
                        // Otherwise the context is made current on the entry's device context, and
                        // afterwards RenderContext.Null is made current.
                        if (RenderContext.Current == renderContext)
                        {
                            if (renderer.Update(imageData))
                            {
                                ActiveRenderer = renderer;
                                IsEmpty = false;
                            }
                            else
                            {
                                ActiveRenderer = null;
                                IsEmpty = true;
                            }

                        }
                        else
                        {
                            renderContext.MakeCurrent(dc);
                            try
                            {
                                if (renderer.Update(imageData))
                                {
                                    ActiveRenderer = renderer;
                                    IsEmpty = false;
                                }
                                else
                                {
                                    ActiveRenderer = null;
                                    IsEmpty = true;
                                }
                            }
                            finally
                            {
                                RenderContext.Null.MakeCurrent(dc);
                            }
                        }
                    }
                    else
                    {
                        // No renderer exists for this format, so the entry shows as empty.
                        ActiveRenderer = null;
                        IsEmpty = true;
                    }

                    Widget.Invalidate();
                }
                finally
                {
                    Interlocked.Exchange(ref _imageData, null);
                }
            }

            /// <summary>
            /// Same as UpdateSync, but for the reference slot. _isUpdating is raised under the lock
            /// before uploading, so concurrent updates are dropped; afterwards the slot is released
            /// and the flag lowered together under the lock.
            /// </summary>
            private void UpdateByReferenceSync()
            {
                ImageData imageData;

                lock (_imageDataReference)
                {
                    imageData = _imageDataReference.Value;

                    if (imageData == null)
                        return;

                    _isUpdating = true;
                }

                try
                {
                    if (_context.IsDisposed || _context.Control.IsDisposed)
                        return;

                    RenderContext renderContext = _context.RenderContext;

                    ImageBounds = new Rectangle(0, 0, imageData.Width, imageData.Height);

                    if (_renderers.TryGetValue(imageData.Format, out FormatRenderer renderer))
                    {
                        if (RenderContext.Current == renderContext)
                        {
                            if (renderer.Update(imageData))
                            {
                                ActiveRenderer = renderer;
                                IsEmpty = false;
                            }
                            else
                            {
                                ActiveRenderer = null;
                                IsEmpty = true;
                            }
                        }
                        else
                        {
                            // Unlike UpdateSync, the previously current context and DC are saved
                            // and then restored, rather than leaving RenderContext.Null current.
                            RenderContext currentRenderContext = RenderContext.Current ?? RenderContext.Null;
                            IntPtr currentDc = RenderContext.CurrentDC;

                            if (!renderContext.TryMakeCurrent(_context.DeviceContext))
                                renderContext.MakeCurrent(IntPtr.Zero);

                            try
                            {
                                if (renderer.Update(imageData))
                                {
                                    ActiveRenderer = renderer;
                                    IsEmpty = false;
                                }
                                else
                                {
                                    ActiveRenderer = null;
                                    IsEmpty = true;
                                }
                            }
                            finally
                            {
                                currentRenderContext.MakeCurrent(currentDc);
                            }
                        }
                    }
                    else
                    {
                        ActiveRenderer = null;
                        IsEmpty = true;
                    }

                    Widget.Invalidate();
                }
                finally
                {
                    lock (_imageDataReference)
                    {
                        _imageDataReference.UnreferenceValue();
                        _isUpdating = false;
                    }
                }
            }

            /// <summary>
            /// Marks the entry empty and sets bounds to the given size, keeping the textures. The
            /// widget passes 0,0, which makes ImageRenderBounds Empty.
            /// </summary>
            public BufferUpdateFlags Clear(int width, int height)
            {
                ImageBounds = new Rectangle(0, 0, width, height);
                IsEmpty = true;
                return BufferUpdateFlags.None;
            }

            /// <summary>
            /// Draws letterbox bars in BackColor with immediate-mode quads and returns the image
            /// rectangle within bounds. The Begin/End pair is opened lazily, so nothing is emitted
            /// when the image fills bounds.
            /// </summary>
            private Rectangle RenderBackground(Rectangle bounds)
            {
                bool started = false;
                bool blend = false;

                // Opens the quad batch on first use, enabling blending only for a translucent
                // BackColor.
                void EnsureStarted()
                {
                    if (!started)
                    {
                        Color color = BackColor;

                        blend = color.A < 255;

                        if (blend)
                        {
                            Gl.Enable(EnableCap.BLEND);
                            Gl.BlendFunc(BlendingFactor.ONE, BlendingFactor.SRC_ALPHA);
                        }

                        Gl.Begin(PrimitiveType.QUADS);
                        Gl.Color4(color.R, color.G, color.B, color.A);

                        started = true;
                    }
                }

                int x;
                int y;
                int w;
                int h;

                // Emits one axis-aligned quad from the captured locals x, y, w and h.
                void EmitQuad()
                {
                    Gl.Vertex2(x, y);
                    Gl.Vertex2(x + w, y);
                    Gl.Vertex2(x + w, y + h);
                    Gl.Vertex2(x, y + h);
                }

                // Example: bounds (0,0,800,800) with a 640x480 image give finalRect
                // (0,100,800,600).
                Rectangle finalRect = MaintainAspectRatio(ImageBounds, bounds);

                if (BackColor.A != 0)
                {
                    if (finalRect.Height < bounds.Height)
                    {
                        EnsureStarted();

                        x = bounds.X;
                        y = bounds.Y;
                        w = bounds.Width;
                        // Top bar height is the gap above the image, 100 in the example.
                        h = finalRect.Y - y;

                        if (h > 0)
                            EmitQuad();

                        // Bottom bar: h = 800 - (100+600) = 100 in the example, and y is moved
                        // back up to 700 before the quad is emitted.
                        y = bounds.Y + bounds.Height;
                        h = y - (finalRect.Y + finalRect.Height);

                        if (h > 0)
                        {
                            y = y - h;
                            EmitQuad();
                        }
                    }

                    if (finalRect.Width < bounds.Width)
                    {
                        EnsureStarted();

                        x = bounds.X;
                        y = bounds.Y;
                        w = finalRect.X - x;
                        h = bounds.Height;

                        if (w > 0)
                            EmitQuad();

                        // The right bar mirrors the bottom bar: its width is the gap to the right
                        // of the image, and x is moved back by that width.
                        x = bounds.X + bounds.Width;
                        w = x - (finalRect.X + finalRect.Width);

                        if (w > 0)
                        {
                            x = x - w;
                            EmitQuad();
                        }
                    }

                    // End closes the batch only if a bar was drawn, and blending is switched off
                    // again if it was enabled.
                    if (started)
                    {
                        Gl.End();

                        if (blend)
                            Gl.Disable(EnableCap.BLEND);
                    }
                }

                return finalRect;
            }

            /// <summary>
            /// Fills bounds with BackColor when no frame is uploaded. Otherwise it draws the bars
            /// when the aspect ratio is kept, then passes the image area and the control's client
            /// rectangle, as the viewport, to the active renderer.
            /// </summary>
            public void Render(Rectangle bounds, Rectangle clipRectangle, RenderOptions options)
            {
                if (IsEmpty || ActiveRenderer == null)
                {
                    Shapes.FillRectangle(bounds, BackColor);
                    return;
                }

                var adjustedBounds = options.KeepAspectRatio ? RenderBackground(bounds) : bounds;

                // A zero-sized image area draws nothing.
                if (adjustedBounds.Width > 0 && adjustedBounds.Height > 0)
                {
                    var viewport = _context.Control.ClientRectangle;
                    ActiveRenderer.Render(adjustedBounds, viewport, _context.ProjectionMatrix, options);
                }
            }

            private void FreeOpenGLResources()
            {
                _textures.Delete();
            }

            /// <summary>
            /// Releases the allocator and staging references under their locks, so in-flight
            /// updates see them disposed, and drops the shared programs. It then deletes the
            /// textures with the entry's context current, restoring the previous context
            /// afterwards. Textures are not deleted when the render context is already disposed.
            /// </summary>
            public void Dispose()
            {
                lock (_imageDataAllocatorReference)
                    _imageDataAllocatorReference.Dispose();

                lock (_imageDataReference)
                    _imageDataReference.Dispose();

                _sharedResourcesReference.Dispose();

                if (!_context.RenderContext.IsDisposed)
                {
                    if (RenderContext.Current != _context.RenderContext)
                    {
                        RenderContext currentRenderContext = RenderContext.Current ?? RenderContext.Null;

                        _context.RenderContext.MakeCurrent(_context.DeviceContext);
                        try
                        {
                            FreeOpenGLResources();
                        }
                        finally
                        {
                            currentRenderContext.MakeCurrent(_context.DeviceContext);
                        }
                    }
                    else
                    {
                        FreeOpenGLResources();
                    }
                }
            }
        }

        /// <summary>
        /// Both display options start switched on: smoothing and letterboxing.
        /// </summary>
        public ImageDataDisplayWidget() : base()
        {
            _bufferChainLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            Smooth = true;
            KeepAspectRatio = true;
        }

        /// <summary>
        /// Tracks the host and keeps the buffer chain matched to its render context. Switching host
        /// moves the RenderContextChanged subscription and builds a new chain, which disposes the
        /// old one.
        /// </summary>
        private WidgetHost ActiveHost
        {
            get => _activeHost;
            set
            {
                if (!ReferenceEquals(_activeHost, value))
                {
                    if (_activeHost != null)
                        _activeHost.RenderContextChanged -= OnRenderContextChanged;

                    _activeHost = value;

                    if (_activeHost != null)
                        _activeHost.RenderContextChanged += OnRenderContextChanged;

                    BufferChain = CreateBufferChain(this, value);
                }
            }
        }

        /// <summary>
        /// Replacement happens under the write lock, so no update or render is using the old chain
        /// while it is disposed. Assigning the same chain does nothing.
        /// </summary>
        private IBufferChain BufferChain
        {
            get => _bufferChain;
            set
            {
                _bufferChainLock.EnterWriteLock();
                try
                {
                    if (!ReferenceEquals(_bufferChain, value))
                    {
                        (_bufferChain as IDisposable)?.Dispose();
                        _bufferChain = value;
                    }
                }
                finally
                {
                    _bufferChainLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Picks the chain for the host's render context: double-buffered GDI for
        /// GdiPlusRenderContext, single-entry OpenGL for OpenGLRenderContext. Returns null for no
        /// host, no context, a None context or any other context type, which makes updates and
        /// rendering do nothing.
        /// </summary>
        private static IBufferChain CreateBufferChain(ImageDataDisplayWidget widget, WidgetHost host)
        {
            if (host?.RenderContext == null || host.RenderContext.Type == WidgetRenderContextType.None)
                return null;

            if (host.RenderContext is GdiPlusRenderContext context0)
                return new GdiDoubleBufferChain(context0);

            if (host.RenderContext is OpenGLRenderContext context1)
                return new OpenGLSingleBufferChain(widget, context1);

            return null;
        }

        /// <summary>
        /// Rebuilds the chain when the host switches render context.
        /// </summary>
        private void OnRenderContextChanged(object sender, EventArgs e)
        {
            BufferChain = CreateBufferChain(this, (WidgetHost)sender);
        }

        /// <summary>
        /// ActiveHost is set before the base handler runs, so base handlers and later renders see a
        /// chain built for the new host.
        /// </summary>
        protected override void OnHostChanged(EventArgs e)
        {
            ActiveHost = Host;
            base.OnHostChanged(e);
        }

        /// <summary>
        /// Image area in widget-local coordinates, computed during OnRender; Empty when no frame is
        /// shown.
        /// </summary>
        public Rectangle ImageRenderBounds
        {
            get => _imageRenderBounds;
            private set
            {
                if (_imageRenderBounds != value)
                {
                    _imageRenderBounds = value;
                    OnImageRenderBoundsChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Changing either option discards the cached RenderOptions, and the next OnRender builds a
        /// new snapshot.
        /// </summary>
        public bool Smooth
        {
            get => _smooth;
            set
            {
                if (_smooth != value)
                {
                    _smooth = value;
                    _renderingOptions = null;
                }
            }
        }

        public bool KeepAspectRatio
        {
            get => _keepAspectRatio;
            set
            {
                if (_keepAspectRatio != value)
                {
                    _keepAspectRatio = value;
                    _renderingOptions = null;
                }
            }
        }

        /// <summary>
        /// Writes the frame into the back entry under the entry lock, flips, and invalidates; a
        /// null frame throws. Nothing happens when no chain exists. The update's result is not
        /// examined, so every call that finds a chain triggers InvalidateSafe.
        /// </summary>
        public void UpdateImage(ImageData imageData)
        {
            Verify.Argument.IsNotNull(imageData, nameof(imageData));

            bool updated = false;

            // The read lock lets several updates and renders proceed together but blocks
            // replacement of the chain meanwhile.
            _bufferChainLock.EnterReadLock();
            try
            {
                IBufferChain bufferChain = _bufferChain;

                if (bufferChain != null)
                {
                    var hasRenderThreadAccess = bufferChain.Back as IBufferEntry;

                    // Locking the entry keeps this update from overlapping OnRender or disposal of
                    // the same entry.
                    lock (hasRenderThreadAccess)
                        hasRenderThreadAccess.Update(imageData);

                    // For GDI, this makes the new frame the one OnRender draws; for the
                    // single-entry OpenGL chain it has no effect.
                    bufferChain.Flip();

                    updated = true;
                }
            }
            finally
            {
                _bufferChainLock.ExitReadLock();
            }

            if (updated)
                InvalidateSafe();
        }

        /// <summary>
        /// Same flow for a reference-counted frame.
        /// </summary>
        public void UpdateImage(Reference<ImageData> imageData)
        {
            Verify.Argument.IsNotNull(imageData, nameof(imageData));

            bool updated = false;

            _bufferChainLock.EnterReadLock();
            try
            {
                IBufferChain bufferChain = _bufferChain;

                if (bufferChain != null)
                {
                    var hasRenderThreadAccess = bufferChain.Back as IBufferEntry;

                    BufferUpdateFlags result;

                    lock (hasRenderThreadAccess)
                        result = hasRenderThreadAccess.Update(imageData);

                    bufferChain.Flip();

                    // Invalidates here only when the entry did not report InvalidateRequested.
                    // OpenGL entries return that flag after scheduling their own
                    // Widget.Invalidate, while GDI entries always return None.
                    updated = !((result & BufferUpdateFlags.InvalidateRequested) == BufferUpdateFlags.InvalidateRequested);
                }
            }
            finally
            {
                _bufferChainLock.ExitReadLock();
            }

            if (updated)
                InvalidateSafe();
        }

        /// <summary>
        /// Empties the back entry and flips. Both entry types return None from Clear, so the widget
        /// is invalidated whenever a chain exists.
        /// </summary>
        public void Clear()
        {
            bool cleared = false;

            _bufferChainLock.EnterReadLock();
            try
            {
                if (_bufferChain != null)
                {
                    var hasRenderThreadAccess = _bufferChain.Back as IBufferEntry;

                    BufferUpdateFlags result;

                    lock (hasRenderThreadAccess)
                        result = hasRenderThreadAccess.Clear(0, 0);

                    _bufferChain.Flip();

                    cleared = !((result & BufferUpdateFlags.InvalidateRequested) == BufferUpdateFlags.InvalidateRequested);
                }
            }
            finally
            {
                _bufferChainLock.ExitReadLock();
            }

            if (cleared)
                InvalidateSafe();
        }

        /// <summary>
        /// Invalidates from any thread. Off the UI thread it posts a callback that checks, when it
        /// runs, that the widget is still hosted on the same control and that the control is not
        /// disposed. A disposed control at posting time is ignored.
        /// </summary>
        private void InvalidateSafe()
        {
            Control control = HostControl;

            if (control != null && !control.IsDisposed)
            {
                if (control.InvokeRequired)
                {
                    try
                    {
                        control.BeginInvoke((MethodInvoker)(() =>
                        {
                            if (ReferenceEquals(HostControl, control) && !control.IsDisposed)
                                Invalidate();
                        }));
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                }
                else
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Draws the front entry at location with the widget's Size, under the read lock and the
        /// entry lock. Before drawing, it updates ImageRenderBounds from the entry's image size,
        /// which may raise ImageRenderBoundsChanged.
        /// </summary>
        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            var displayRect = new Rectangle(location, Size);

            _bufferChainLock.EnterReadLock();
            try
            {
                if (_bufferChain != null)
                {
                    // Rebuilt only after Smooth or KeepAspectRatio has changed.
                    if (_renderingOptions == null)
                        _renderingOptions = new RenderOptions(Smooth, KeepAspectRatio);

                    var hasRenderThreadAccess = _bufferChain.Front as IBufferEntry;

                    lock (hasRenderThreadAccess)
                    {
                        Rectangle imageRect = hasRenderThreadAccess.ImageBounds;

                        if (imageRect.Width <= 0 || imageRect.Height <= 0)
                        {
                            ImageRenderBounds = Rectangle.Empty;
                        }
                        else if (KeepAspectRatio)
                        {
                            // Computed relative to (0,0) with the widget's size, unlike the draw
                            // rectangle, which is offset by location. Example: an 800x800 widget
                            // showing a 640x480 image gives (0,100,800,600).
                            Rectangle adjustedImageBounds = MaintainAspectRatio(imageRect, new Rectangle(0, 0, Width, Height));
                            ImageRenderBounds = adjustedImageBounds;
                        }
                        else
                        {
                            ImageRenderBounds = new Rectangle(0, 0, Width, Height);
                        }

                        hasRenderThreadAccess.Render(displayRect, clipRectangle, _renderingOptions);
                    }
                }
            }
            finally
            {
                _bufferChainLock.ExitReadLock();
            }
        }
    }
}
