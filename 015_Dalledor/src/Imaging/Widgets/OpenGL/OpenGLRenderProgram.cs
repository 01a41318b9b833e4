/*
 * Draws one textured quad with a shared shader program and vertex array. Both are acquired lazily
 * on the first Render, which must therefore run with a GL context current, and both are held until
 * Dispose. Uniform values are cached per instance, so unchanged bounds are not re-sent every
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Dalledor.Imaging.Widgets.OpenGL
{
    using Dalledor.OpenGL;

    internal sealed class OpenGLRenderProgram : IDisposable
    {
        /// <summary>
        /// Last values sent to the uniforms; they start as empty rectangles.
        /// </summary>
        private Rectangle _viewport;
        private RectangleF _source;
        private Rectangle _target;

        public OpenGLRenderProgram(ImageRenderProgramResource program, VertexArrayResource vertexArray)
        {
            ProgramResource = program;
            VertexArrayResource = vertexArray;
        }

        private ImageRenderProgramResource ProgramResource { get; }

        private VertexArrayResource VertexArrayResource { get; }

        /// <summary>
        /// References acquired by EnsureProgramIsAllocated and released by Dispose.
        /// </summary>
        private IReadOnlyList<IDisposable>? References { get; set; }

        private ImageRenderProgram? ImageRenderProgram { get; set; }

        private uint VertexArray { get; set; }

        /// <summary>
        /// If the second GetReference throws, the first reference is released and state is reset,
        /// so a later Render retries from scratch.
        /// </summary>
        private ImageRenderProgram EnsureProgramIsAllocated()
        {
            if (ImageRenderProgram is not null)
            {
                return ImageRenderProgram;
            }

            List<IDisposable> references = new(2);

            try
            {
                ResourceReference<uint> vertexArrayReference = VertexArrayResource.GetReference();
                references.Add(vertexArrayReference);

                ResourceReference<ImageRenderProgram> imageRenderProgramReference = ProgramResource.GetReference();
                references.Add(imageRenderProgramReference);

                VertexArray = vertexArrayReference.Value;
                ImageRenderProgram = imageRenderProgramReference.Value;
            }
            catch
            {
                for (int i = 0; i < references.Count; i++)
                {
                    references[i].Dispose();
                }

                VertexArray = 0;
                ImageRenderProgram = null;
                throw;
            }

            References = references;
            return ImageRenderProgram;
        }

        /// <summary>
        /// The projection matrix is keyed on the viewport: it is re-sent only when the viewport
        /// rectangle differs from the last one, not when the array's contents change. Source and
        /// target are sent as (x, y, width, height) vectors whenever they differ.
        /// </summary>
        private void UpdateBounds(ImageRenderProgram program, float[] projectionMatrix, Rectangle viewport, RectangleF source, Rectangle target)
        {
            if (_viewport != viewport)
            {
                Gl.UniformMatrix4(program.ProjectionMatrixUniformLocation, 1, false, projectionMatrix);
                _viewport = viewport;
            }

            if (_source != source)
            {
                Gl.Uniform4(program.SourceBoundsUniformLocation, source.X, source.Y, source.Width, source.Height);
                _source = source;
            }

            if (_target != target)
            {
                Gl.Uniform4(program.TargetBoundsUniformLocation, (float)target.X, (float)target.Y, (float)target.Width, (float)target.Height);
                _target = target;
            }
        }

        /// <summary>
        /// The program is made current before UpdateBounds because uniform writes go to the program
        /// in use. Four vertices drawn as a triangle strip form two triangles, one quad. The
        /// program and vertex array are unbound afterwards.
        /// </summary>
        public void Render(float[] projectionMatrix, Rectangle viewport, RectangleF source, Rectangle target)
        {
            ImageRenderProgram program = EnsureProgramIsAllocated();

            Gl.UseProgram(program.Program);
            UpdateBounds(program, projectionMatrix, viewport, source, target);

            Gl.BindVertexArray(VertexArray);
            Gl.DrawArrays(PrimitiveType.TriangleStrip, 0, 4);
            Gl.BindVertexArray(0);
            Gl.UseProgram(0);
        }

        /// <summary>
        /// A second call finds References null and only resets the handles.
        /// </summary>
        public void Dispose()
        {
            if (References is not null)
            {
                foreach (IDisposable reference in References)
                {
                    reference.Dispose();
                }

                References = null;
            }

            ImageRenderProgram = null;
            VertexArray = 0;
        }
    }
}
