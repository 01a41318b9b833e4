/*
 * One buffer of the OpenGL image display. Incoming frames are converted to BGR24 when no renderer
 * handles their format. They are then marshalled to the control's UI thread, uploaded to textures
 * with this entry's GL context current, and the widget is invalidated. Direct frames travel
 * through the _imageData slot; referenced or converted frames travel through _imageDataReference.
 * The matching sync method consumes and clears each under SyncRoot. Render draws the active
 * renderer's textures, or only the background when empty.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Dalledor.Imaging.Widgets.OpenGL;

using static ImageDataDisplayWidget;

using Framework;
using Dalledor.OpenGL;
using Dalledor.Widgets;

internal sealed class OpenGLBufferEntry : OpenGLBufferEntryBase
{
    /// <summary>
    /// Filled lazily from SharedImageDataAllocator on the first conversion. Once disposed,
    /// conversion is refused.
    /// </summary>
    private readonly Reference<IImageDataAllocator> _imageDataAllocatorReference;
    /// <summary>
    /// Built once, so each BeginInvoke reuses these delegates instead of allocating new ones.
    /// </summary>
    private readonly MethodInvoker _updateSync;
    private readonly MethodInvoker _updateByReferenceSync;
    /// <summary>
    /// Holds the converted or referenced frame until UpdateByReferenceSync uploads and releases it.
    /// </summary>
    private readonly Reference<ImageData> _imageDataReference;

    /// <summary>
    /// Single-slot handoff for Update(ImageData). A non-null value means a frame is still waiting
    /// for UpdateSync.
    /// </summary>
    private ImageData _imageData;
    /// <summary>
    /// Set while an UpdateByReferenceSync is queued. Repeated reference updates post it only once,
    /// and the queued call then uploads the latest frame held.
    /// </summary>
    private bool _updateCalled;

    /// <summary>
    /// Target format for frames that have no renderer; BGR24 has an entry in the renderer table.
    /// </summary>
    private static ImageDataFormat FallbackImageDataFormat => ImageDataFormat.BGR24;

    public OpenGLBufferEntry(
        ImageDataDisplayWidget widget,
        OpenGLRenderContext context,
        Resource<RenderResources> sharedResource)
        : base(widget, context, sharedResource)
    {
        _updateSync = UpdateSync;
        _updateByReferenceSync = UpdateByReferenceSync;

        _imageDataAllocatorReference = new();
        _imageDataReference = new();
    }

    private FormatRenderer? ActiveRenderer { get; set; }

    /// <summary>
    /// Allocates a frame of the target format and size into _imageDataReference and converts into
    /// it. If allocation fails, whatever was held is released and false is returned. If conversion
    /// throws, the new frame is released before rethrowing.
    /// </summary>
    private bool TryConvertImage(ImageData imageData, ImageDataFormat targetFormat)
    {
        if (_imageDataAllocatorReference.IsDisposed)
        {
            return false;
        }

        if (!_imageDataAllocatorReference.HasValue)
        {
            SharedImageDataAllocator.GetReference(_imageDataAllocatorReference);
        }

        IImageDataAllocator? imageDataAllocator = _imageDataAllocatorReference.Value;
        if (imageDataAllocator is not null &&
            imageDataAllocator.TryAllocate(_imageDataReference, targetFormat, imageData.Width, imageData.Height))
        {
            if (_imageDataReference.Value is { } targetImageData)
            {
                try
                {
                    ColorSpaceConverter.Convert(imageData, targetImageData);
                }
                catch
                {
                    _imageDataReference.UnreferenceValue();
                    throw;
                }

                return true;
            }
        }

        _imageDataReference.UnreferenceValue();
        return false;
    }

    public override BufferUpdateFlags Update(ImageData imageData)
    {
        Control control = Context.Control;

        if (control.IsDisposed)
        {
            return BufferUpdateFlags.Terminated;
        }

        // Unsupported formats take the reference path: the converted frame is parked in
        // _imageDataReference and UpdateByReferenceSync is posted or run inline.
        if (imageData is not null && !HasDirectSupportFor(imageData.Format))
        {
            if (!TryConvertImage(imageData, FallbackImageDataFormat))
            {
                return BufferUpdateFlags.Terminated;
            }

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

        // Only one direct frame may be pending. If UpdateSync has not consumed the previous one,
        // this frame is refused with Terminated. A null frame also passes through here, and
        // UpdateSync then empties the buffer.
        if (Interlocked.CompareExchange(ref _imageData, imageData, null) is not null)
        {
            return BufferUpdateFlags.Terminated;
        }

        if (control.InvokeRequired)
        {
            try
            {
                // If posting fails, the slot is emptied again so the next update can claim it.
                control.BeginInvoke(_updateSync);
            }
            catch (ObjectDisposedException)
            {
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

    public override BufferUpdateFlags Update(IReadOnlyReference<ImageData> imageDataReference)
    {
        if (_imageDataReference.IsDisposed)
        {
            return BufferUpdateFlags.Terminated;
        }

        if (imageDataReference.Value is { } imageData && !HasDirectSupportFor(imageData.Format))
        {
            if (!TryConvertImage(imageData, FallbackImageDataFormat))
            {
                return BufferUpdateFlags.Terminated;
            }
        }
        else
        {
            // A reference whose Value is null also lands here, and the sync call later empties the
            // buffer.
            imageDataReference.CopyTo(_imageDataReference);
        }

        bool calledUpdate;
        // calledUpdate records whether this call claimed the queue flag. Only that call posts the
        // sync method, or clears the flag again on failure.
        if (_updateCalled)
        {
            calledUpdate = false;
        }
        else
        {
            _updateCalled = true;
            calledUpdate = true;
        }

        Control control = Context.Control;

        if (control.IsDisposed)
        {
            if (calledUpdate)
            {
                _updateCalled = false;
            }

            return BufferUpdateFlags.Terminated;
        }

        if (calledUpdate)
        {
            if (control.InvokeRequired)
            {
                try
                {
                    control.BeginInvoke(_updateByReferenceSync);
                }
                catch (ObjectDisposedException)
                {
                    _updateCalled = false;
                    _imageDataReference.UnreferenceValue();
                    return BufferUpdateFlags.Terminated;
                }
                catch
                {
                    _updateCalled = false;
                    _imageDataReference.UnreferenceValue();
                    throw;
                }
            }
            else
            {
                UpdateByReferenceSync();
            }
        }

        return BufferUpdateFlags.InvalidateRequested;
    }

    /// <summary>
    /// Runs on the UI thread. Zero or negative dimensions empty the buffer. Otherwise the frame is
    /// uploaded with this entry's GL context current. If another context is current, it is saved
    /// with its DC, this one is made current (with a zero DC if the window's DC fails), and the
    /// previous pair is restored afterwards. A format with no renderer also empties the buffer, and
    /// then the widget is invalidated.
    /// </summary>
    private void UpdateCore(ImageData imageData)
    {
        if (Context.IsDisposed || Context.Control.IsDisposed)
        {
            return;
        }

        if (imageData.Width <= 0 || imageData.Height <= 0)
        {
            ImageSize = System.Drawing.Size.Empty;
            ActiveRenderer = null;
            IsEmpty = true;
        }
        else
        {
            ImageSize = new(imageData.Width, imageData.Height);

            FormatRenderer renderer = TryGetRendererFor(imageData.Format);
            if (renderer is not null)
            {
                RenderContext context = Context.RenderContext;
                if (RenderContext.Current == context)
                {
                    UpdateRendererAndState(this, renderer, imageData);
                }
                else
                {
                    RenderContext previous = RenderContext.Current ?? RenderContext.Null;
                    nint previousDC = RenderContext.CurrentDC;

                    if (!context.TryMakeCurrent(Context.DeviceContext))
                    {
                        context.MakeCurrent(IntPtr.Zero);
                    }

                    try
                    {
                        UpdateRendererAndState(this, renderer, imageData);
                    }
                    finally
                    {
                        previous.MakeCurrent(previousDC);
                    }
                }
            }
            else
            {
                ActiveRenderer = null;
                IsEmpty = true;
            }
        }

        Widget.Invalidate();
    }

    /// <summary>
    /// Consumes the direct slot under SyncRoot. A null slot empties the buffer, invalidating only
    /// if it held an image. Otherwise the frame is uploaded and the slot is cleared even if the
    /// upload throws, so Update can accept the next frame.
    /// </summary>
    private void UpdateSync()
    {
        lock (SyncRoot)
        {
            _updateCalled = false;

            if (_imageData is null)
            {
                ActiveRenderer = null;
                ImageSize = Size.Empty;

                if (!IsEmpty)
                {
                    IsEmpty = true;
                    Widget.Invalidate();
                    return;
                }
            }
            else
            {
                try
                {
                    UpdateCore(_imageData);
                    return;
                }
                finally
                {
                    _imageData = null;
                }
            }
        }
    }

    /// <summary>
    /// Reference counterpart of UpdateSync; the frame reference is released after the upload
    /// whether or not it throws.
    /// </summary>
    private void UpdateByReferenceSync()
    {
        lock (SyncRoot)
        {
            _updateCalled = false;

            if (_imageDataReference.Value is not { } imageData)
            {
                ActiveRenderer = null;
                ImageSize = Size.Empty;

                if (!IsEmpty)
                {
                    IsEmpty = true;
                    Widget.Invalidate();
                    return;
                }
            }
            else
            {
                try
                {
                    UpdateCore(imageData);
                    return;
                }
                finally
                {
                    _imageDataReference.UnreferenceValue();
                }
            }
        }
    }

    /// <summary>
    /// Target is given relative to bounds. Any margins of bounds that the target leaves uncovered
    /// are painted with the back colour first. The target is then shifted by the bounds origin for
    /// drawing, with the control's client rectangle as the viewport.
    /// </summary>
    public override void Render(
        Rectangle source,
        Rectangle target,
        Rectangle bounds,
        Rectangle clipRectangle,
        RenderOptions options)
    {
        if (IsEmpty || ActiveRenderer is null)
        {
            Shapes.FillRectangle(bounds, options.BackColor);
            return;
        }

        if (target.Width < bounds.Width || target.Height < bounds.Height)
        {
            RenderBackground(target, bounds, options.BackColor);
        }

        if (source.Width > 0 && source.Height > 0)
        {
            target.X += bounds.X;
            target.Y += bounds.Y;

            ActiveRenderer.Render(
                source, target,
                Context.Control.ClientRectangle,
                Context.ProjectionMatrix,
                options);
        }
    }

    /// <summary>
    /// Taken under SyncRoot so a UI-thread sync method cannot use the references while they are
    /// being disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        lock (SyncRoot)
        {
            _imageDataAllocatorReference.Dispose();
            _imageDataReference.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Records the renderer only when its upload succeeds. Otherwise the entry is marked empty, so
    /// Render draws only the background.
    /// </summary>
    internal static void UpdateRendererAndState(
        OpenGLBufferEntry entry,
        FormatRenderer renderer,
        ImageData imageData)
    {
        if (renderer.Update(imageData))
        {
            entry.ActiveRenderer = renderer;
            entry.IsEmpty = false;
        }
        else
        {
            entry.ActiveRenderer = null;
            entry.IsEmpty = true;
        }
    }
}
