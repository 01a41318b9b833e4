/*
 * Chooses a VideoFile implementation from the path's extension. It lists Matrix and ColorMatrix as
 * the supported matrix types, and CreateSupportedMatrixes yields a fresh empty instance of each.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalledor.Imaging;
using Dalledor.Video.Container;
using Matrix = Dalledor.Imaging.Matrix;
using ColorMatrix = Dalledor.Imaging.ColorMatrix;

namespace Dalledor.Video
{
  public class DefaultVideoFileFactory : IVideoFileFactory
  {
    private static readonly Type[] _supportedTypes = { typeof(Matrix), typeof(ColorMatrix) };

    public IEnumerable<Type> SupportedMatrixTypes
    {
      get { return _supportedTypes; }
    }

    public IEnumerable<IImageMatrix> CreateSupportedMatrixes()
    {
      yield return new Matrix();
      yield return new ColorMatrix();
    }

    public VideoFile Create(string path, bool hasPalette)
    {
      var extension = Path.GetExtension(path);

      // The match is exact and case-sensitive, so '.AVI' throws. hasPalette is used only in the
      // AVI case.
      switch (extension)
      {
      case ".avi":
        return new AviVideoFile(path, hasPalette);
      case ".bmp":
        return new ContVideoFile(path, 384);
      default:
        throw new ArgumentException("Файл не найден", nameof(path));
      }
    }
  }
}
