/*
 * Pair of OpenGL buffer entries for the image widget, both built on one shared render-resource
 * object fetched for the context. Flip swaps which entry is Back and which is Front.
 */
using System;

namespace Dalledor.Imaging.Widgets.OpenGL
{
    using Dalledor.Widgets;

    internal sealed class OpenGLDoubleBufferChain : ImageDataDisplayWidget.IBufferChain, IDisposable
    {
        public OpenGLDoubleBufferChain(ImageDataDisplayWidget widget, OpenGLRenderContext context)
        {
            Dalledor.Verify.Argument.IsNotNull(widget, nameof(widget));
            Dalledor.Verify.Argument.IsNotNull(context, nameof(context));

            var sharedResource = SharedRenderResources.Fetch(context);

            Back = new OpenGLBufferEntry(widget, context, sharedResource);
            Front = new OpenGLBufferEntry(widget, context, sharedResource);
        }

        public ImageDataDisplayWidget.IBufferEntry Back { get; private set; }

        public ImageDataDisplayWidget.IBufferEntry Front { get; private set; }

        /// <summary>
        /// Only the roles swap; neither entry's contents are touched.
        /// </summary>
        public void Flip()
        {
            ImageDataDisplayWidget.IBufferEntry front = Front;
            ImageDataDisplayWidget.IBufferEntry back = Back;

            Back = front;
            Front = back;
        }

        /// <summary>
        /// Each entry is disposed under its own SyncRoot, the lock its sync update methods take, so
        /// disposal does not overlap an upload.
        /// </summary>
        public void Dispose()
        {
            lock (Back.SyncRoot)
            {
                if (Back is IDisposable back)
                {
                    back.Dispose();
                }
            }

            lock (Front.SyncRoot)
            {
                if (Front is IDisposable front)
                {
                    front.Dispose();
                }
            }
        }
    }
}
