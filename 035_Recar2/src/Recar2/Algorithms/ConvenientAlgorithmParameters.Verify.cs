using System;

namespace Recar2.Algorithms
{
    public sealed partial class ConvenientAlgorithmParameters
    {
        /// <summary>
        /// A plate size needs a known mode and a positive width and height; a Relative size is a
        /// share of the frame, so neither side may exceed 1.
        /// </summary>
        private static void VerifyPlateSize(PlateSize plateSize, string paramName)
        {
            Verify.Argument.IsTrue(Enum.IsDefined(typeof(PlateSizeMode), plateSize.Mode), paramName, "Unknown plate size mode.");
            Verify.Argument.IsTrue(plateSize.Position.Width > 0 && plateSize.Position.Height > 0, paramName,
                "Plate size must be positive.");
            if (plateSize.Mode == PlateSizeMode.Relative)
                Verify.Argument.IsTrue(plateSize.Position.Width <= 1 && plateSize.Position.Height <= 1, paramName,
                    "A relative plate size may not exceed the frame.");
        }
    }
}
