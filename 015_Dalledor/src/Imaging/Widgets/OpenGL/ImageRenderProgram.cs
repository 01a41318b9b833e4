/*
 * Immutable record of a linked shader program handle and the uniform locations that
 * OpenGLRenderProgram writes the projection, source and target bounds to.
 */
namespace Dalledor.Imaging.Widgets.OpenGL
{
    using Dalledor.OpenGL;

    internal sealed class ImageRenderProgram
    {
        public ImageRenderProgram(
            ResourceReference<uint> programReference,
            int projectionMatrixUniformLocation,
            int sourceBoundsUniformLocation,
            int targetBoundsUniformLocation)
        {
            // ImageRenderProgramResource.Free disposes ProgramReference, and Program copies its
            // handle once here.
            ProgramReference = programReference;
            Program = programReference.Value;
            ProjectionMatrixUniformLocation = projectionMatrixUniformLocation;
            SourceBoundsUniformLocation = sourceBoundsUniformLocation;
            TargetBoundsUniformLocation = targetBoundsUniformLocation;
        }

        internal ResourceReference<uint> ProgramReference { get; }

        public uint Program { get; }

        public int ProjectionMatrixUniformLocation { get; }

        public int TargetBoundsUniformLocation { get; }

        public int SourceBoundsUniformLocation { get; }
    }
}
