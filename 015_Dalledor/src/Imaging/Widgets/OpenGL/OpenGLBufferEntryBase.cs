/*
 * Shared machinery for OpenGL buffer entries. Each entry owns one Textures set and a table of
 * format renderers all built on it, plus a reference on the shared render resources taken at
 * construction. A format missing from the table has no direct support. Dispose releases the shared
 * reference and deletes the textures with the entry's GL context made current. RenderBackground
 * fills the parts of the display bounds that the image does not cover.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Widgets.OpenGL;

using static ImageDataDisplayWidget;
using Dalledor.OpenGL;
using Dalledor.Widgets;

internal abstract class OpenGLBufferEntryBase : IBufferEntry, IDisposable
{
    private readonly ResourceReference<RenderResources> _sharedResourcesReference;
    /// <summary>
    /// Every renderer writes into the same _textures, so only the last uploaded format's data is
    /// resident; the subclass tracks which renderer that is.
    /// </summary>
    private readonly Dictionary<ImageDataFormat, FormatRenderer> _renderers;
    private readonly Textures _textures;

    public abstract BufferUpdateFlags Update(ImageData imageData);

    public abstract BufferUpdateFlags Update(Dalledor.Framework.IReadOnlyReference<ImageData> imageDataReference);

    public abstract void Render(Rectangle source, Rectangle target, Rectangle bounds, Rectangle clipRectangle, RenderOptions options);

    private static Dictionary<ImageDataFormat, FormatRenderer> CreateRenderers(Textures textures, RenderResources resources)
    {
        // NV12 and NV21 share NVRenderer and differ only in program. The planar formats share
        // PlanarYUVRenderer, each with its own pair of factors.
        return new Dictionary<ImageDataFormat, FormatRenderer>
        {
            [ImageDataFormat.Y8] = new Y8Renderer(textures, resources),
            [ImageDataFormat.Y16] = new Y16Renderer(textures, resources),
            [ImageDataFormat.BGR24] = new BGR24Renderer(textures, resources),
            [ImageDataFormat.BGRX32] = new BGRX32Renderer(textures, resources),
            [ImageDataFormat.NV12] = new NVRenderer(textures, resources.NV12RenderProgram),
            [ImageDataFormat.NV21] = new NVRenderer(textures, resources.NV21RenderProgram),
            [ImageDataFormat.YUV410P] = new PlanarYUVRenderer(textures, resources, 4, 4),
            [ImageDataFormat.YUV411P] = new PlanarYUVRenderer(textures, resources, 4, 1),
            [ImageDataFormat.YUV420P] = new PlanarYUVRenderer(textures, resources, 2, 2),
            [ImageDataFormat.YUV422P] = new PlanarYUVRenderer(textures, resources, 2, 1),
            [ImageDataFormat.YUV444P] = new PlanarYUVRenderer(textures, resources, 1, 1),
        };
    }

    public object SyncRoot { get; } = new object();

    /// <summary>
    /// Starts true because a new entry has nothing to draw.
    /// </summary>
    public bool IsEmpty { get; protected set; } = true;

    protected OpenGLBufferEntryBase(
        ImageDataDisplayWidget widget,
        OpenGLRenderContext context,
        Resource<RenderResources> sharedResource)
    {
        Widget = widget;
        Context = context;

        // Held until Dispose; the renderers take their programs from its Value.
        _sharedResourcesReference = sharedResource.GetReference();
        _textures = new Textures();
        _renderers = CreateRenderers(_textures, _sharedResourcesReference.Value);
    }

    public Size ImageSize { get; protected set; }

    /// <summary>
    /// Records the size but drops the image, and requests no invalidation.
    /// </summary>
    public virtual BufferUpdateFlags Clear(int width, int height)
    {
        ImageSize = new(width, height);
        IsEmpty = true;
        return BufferUpdateFlags.None;
    }

    protected bool HasDirectSupportFor(ImageDataFormat format) => _renderers.ContainsKey(format);

    protected FormatRenderer? TryGetRendererFor(ImageDataFormat format)
    {
        if (!_renderers.TryGetValue(format, out FormatRenderer? renderer))
        {
            return null;
        }

        return renderer;
    }

    protected ImageDataDisplayWidget Widget { get; }

    protected OpenGLRenderContext Context { get; }

    protected virtual void FreeOpenGLResources()
    {
        _textures.Delete();
    }

    /// <summary>
    /// Textures can only be deleted with their GL context current. If another context is current,
    /// it is saved with its DC, this one is made current on the default DC, and the previous pair
    /// is restored afterwards. If the context is already disposed, deletion is skipped.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        _sharedResourcesReference.Dispose();
        if (!Context.RenderContext.IsDisposed)
        {
            RenderContext? current = RenderContext.Current;

            if (current != Context.RenderContext)
            {
                RenderContext previousContext = RenderContext.Current ?? RenderContext.Null;
                nint previousDC = RenderContext.CurrentDC;

                Context.RenderContext.MakeCurrent(OpenGLContextHelper.GetDefaultDC());
                try
                {
                    FreeOpenGLResources();
                }
                finally
                {
                    previousContext.MakeCurrent(previousDC);
                }
            }
            else
            {
                FreeOpenGLResources();
            }
        }
    }

    /// <summary>
    /// Emits corners in order top-left, top-right, bottom-right, bottom-left, and must run between
    /// Begin(Quads) and End.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void EmitQuad(int x, int y, int w, int h)
    {
        Gl.Vertex2(x, y);
        Gl.Vertex2(x + w, y);
        Gl.Vertex2(x + w, y + h);
        Gl.Vertex2(x, y + h);
    }

    /// <summary>
    /// Fills the strips of bounds outside target, with target relative to bounds. For bounds (0, 0,
    /// 800, 600) and target (100, 50, 600, 500) it fills top (0, 0, 800, 50), bottom (0, 550, 800,
    /// 50), left (0, 50, 100, 500) and right (700, 50, 100, 500). The top and bottom strips span
    /// the full width and the sides span only the target height, so no pixel is painted twice. A
    /// fully transparent colour draws nothing.
    /// </summary>
    protected static void RenderBackground(
        Rectangle target,
        Rectangle bounds,
        Color color)
    {
        if (color.A == 0)
        {
            return;
        }

        // The default value is unstarted, so Dispose in the finally block only ends a Begin that
        // actually ran.
        BackgroundContext context = default;

        try
        {
            int x, y, w, h;

            if (target.Height < bounds.Height)
            {
                context.EnsureStarted(color);
                x = bounds.X;
                y = bounds.Y;
                w = bounds.Width;

                h = target.Y;
                if (h > 0)
                {
                    EmitQuad(x, y, w, h);
                }
                
                y = bounds.Y + target.Bottom;
                h = bounds.Height - target.Bottom;
                if (h > 0)
                {
                    EmitQuad(x, y, w, h);
                }
            }

            if (target.Width < bounds.Width)
            {
                context.EnsureStarted(color);
                x = bounds.X;
                y = bounds.Y + target.Y;
                w = target.X;
                h = target.Height;
                if (w > 0)
                {
                    EmitQuad(x, y, w, h);
                }

                x = bounds.X + target.Right;
                w = bounds.Width - target.Right;
                if (w > 0)
                {
                    EmitQuad(x, y, w, h);
                }
            }
        }
        finally
        {
            context.Dispose();
        }
    }

    public void Dispose() => Dispose(true);

    /// <summary>
    /// Lazily opens one Quads batch with the colour set and closes it on Dispose. Blending is
    /// enabled only for translucent colours, and disabled again only if it was enabled here.
    /// </summary>
    private ref struct BackgroundContext
    {
        private bool _started;
        private bool _blend;

        public void EnsureStarted(Color color)
        {
            if (_started)
            {
                return;
            }

            if (_blend = color.A < 255)
            {
                Gl.Enable(EnableCap.Blend);
                Gl.BlendFunc(BlendingFactor.SrcAlpha, BlendingFactor.OneMinusSrcAlpha);
            }

            Gl.Begin(PrimitiveType.Quads);
            Gl.Color4(color.R, color.G, color.B, color.A);
            _started = true;
        }

        public void Dispose()
        {
            if (!_started)
            {
                return;
            }

            Gl.End();

            if (_blend)
            {
                Gl.Disable(EnableCap.Blend);
            }
        }
    }
}
