/*
 * Turns a shared shader program into an ImageRenderProgram on allocation. It looks up the
 * projection, target and source uniforms and binds each named sampler to its texture unit. It
 * releases the program reference when freed, or when any lookup fails.
 */
using System;

namespace Dalledor.Imaging.Widgets.OpenGL
{
    using Dalledor.OpenGL;

    internal sealed class ImageRenderProgramResource : Resource<ImageRenderProgram>
    {
        public ImageRenderProgramResource(ProgramResource program, string[] samplers)
        {
            Program = program;
            Samplers = samplers;
        }

        private ProgramResource Program { get; }

        private string[] Samplers { get; }

        private static int GetUniformLocation(uint program, string name)
        {
            int location = Gl.GetUniformLocation(program, name);

            // OpenGL returns -1 for a name that is missing or not active in the linked program,
            // and that is treated as fatal.
            if (location == -1)
            {
                throw new Exception("Unable to find uniform location for '" + name + "'.");
            }

            return location;
        }

        /// <summary>
        /// The sampler at index i reads texture unit i, which is why NVRenderer binds its planes to
        /// Texture0 + i. Uniforms go to the program in use, so it is made current for the loop and
        /// unbound in the finally block.
        /// </summary>
        private void SetupSamplers(uint program)
        {
            Gl.UseProgram(program);
            try
            {
                for (int i = 0; i < Samplers.Length; i++)
                {
                    Gl.Uniform1(GetUniformLocation(program, Samplers[i]), i);
                }
            }
            finally
            {
                Gl.UseProgram(0);
            }
        }

        protected override ImageRenderProgram Allocate()
        {
            int projectionMatrixUniformLocation, drawPosUniformLocation, sourceBoundsUniformLocation;

            ResourceReference<uint> programReference = Program.GetReference();
            try
            {
                uint programValue = programReference.Value;
                projectionMatrixUniformLocation = GetUniformLocation(programValue, "u_pm");
                drawPosUniformLocation = GetUniformLocation(programValue, "draw_pos");
                sourceBoundsUniformLocation = GetUniformLocation(programValue, "source_bounds");
                SetupSamplers(programValue);
            }
            catch
            {
                // Allocate does not return on failure, so the reference taken above is released
                // here before rethrowing.
                programReference.Dispose();
                throw;
            }

            // The draw_pos location is passed in the target-bounds slot.
            return new ImageRenderProgram(
                programReference,
                projectionMatrixUniformLocation,
                sourceBoundsUniformLocation,
                drawPosUniformLocation);
        }

        protected override void Free(ImageRenderProgram resource)
        {
            resource.ProgramReference.Dispose();
        }
    }
}
