/*
 * Applies an optional crop, an optional resize and a cached geometric correction to each video
 * frame; the correction combines radial distortion with rotation, scale, shear and offset. Process
 * freezes the current configuration for the frame and builds a working matrix from the input,
 * using reused crop and resize buffers. It then compares a cache token (configuration, its version
 * and the working size) with the last one. Only when the token changes does RecalcTransformMatrix
 * rebuild the transform and load it into the shared spatial transformer, which Process then runs
 * for each later frame of that size. The return value tells whether output received new pixels
 * from this algorithm.
 */
using System;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.IPL.Imaging;
using Dalledor.IPL.Settings;
using Dalledor.Primitives;
using Dalledor.Systems.Config;
using Dalledor.Verify;
using Dalledor.Video;

namespace Dalledor.IPL
{
    [ConfigurationValueAttribute]
    public class CorrectDistortionAlg : IVideoFrameProcessor
    {
        /// <summary>
        /// Holds the transform last loaded by RecalcTransformMatrix, and maps the working matrix
        /// into the output in Process.
        /// </summary>
        readonly MatrixSpatialTransformer _spatialTransformer = new MatrixSpatialTransformer();
        /// <summary>
        /// The plain transform built for the current size before any correction. While _transform
        /// is still this same object, no correction is needed and Process skips the transformer.
        /// </summary>
        TransformData _clearTransform;
        /// <summary>
        /// The transform after the distortion and affine stages; RecalcTransformMatrix replaces it
        /// with a new object for each stage that applies.
        /// </summary>
        TransformData _transform;
        CorrectDistortionAlgConfiguration _configuration;
        /// <summary>
        /// Identifies the inputs a transform was built from, so Process can reuse the transform
        /// until the configuration, its version or the working size changes.
        /// </summary>
        readonly struct TransformationCacheToken : IEquatable<TransformationCacheToken>
        {
            /// <summary>
            /// Version read at capture time. Compared with a later capture, it shows that the
            /// configuration changed even when the same configuration object is kept.
            /// </summary>
            private readonly int _configurationVersion;

            public static TransformationCacheToken Capture(
                CorrectDistortionAlgConfiguration configuration,
                int inputMatrixWidth,
                int inputMatrixHeight) {
                return new TransformationCacheToken(configuration, inputMatrixWidth, inputMatrixHeight);
            }

            private TransformationCacheToken(
                CorrectDistortionAlgConfiguration configuration,
                int inputMatrixWidth,
                int inputMatrixHeight) {
                Configuration = configuration;
                _configurationVersion = configuration.Version;
                InputMatrixWidth = inputMatrixWidth;
                InputMatrixHeight = inputMatrixHeight;
            }

            public CorrectDistortionAlgConfiguration Configuration { get; }

            public int InputMatrixWidth { get; }

            public int InputMatrixHeight { get; }

            /// <summary>
            /// The boxed comparison goes through the == operator, so both paths compare the same
            /// four values.
            /// </summary>
            public override bool Equals(object obj) {
                if (!(obj is TransformationCacheToken)) return false;
                return this == (TransformationCacheToken)obj;
            }

            /// <summary>
            /// XOR of the same four values that == compares, so equal tokens hash equally.
            /// </summary>
            public override int GetHashCode() {
                return (Configuration != null ? Configuration.GetHashCode() : 0)
                    ^ _configurationVersion.GetHashCode()
                    ^ InputMatrixWidth.GetHashCode()
                    ^ InputMatrixHeight.GetHashCode();
            }

            public static bool operator ==(TransformationCacheToken left, TransformationCacheToken right) {
                return left.Configuration == right.Configuration
                    && left._configurationVersion == right._configurationVersion
                    && left.InputMatrixWidth == right.InputMatrixWidth
                    && left.InputMatrixHeight == right.InputMatrixHeight;
            }

            public static bool operator !=(TransformationCacheToken left, TransformationCacheToken right) {
                return !(left == right);
            }

            public bool Equals(TransformationCacheToken other) {
                return this == other;
            }
        }
        /// <summary>
        /// Token of the transform now loaded. The default value has a null configuration and zero
        /// sizes, so the first active frame's token differs from it and builds the transform.
        /// </summary>
        TransformationCacheToken _cacheToken;

        public CorrectDistortionAlg()
        {
            _configuration = new CorrectDistortionAlgConfiguration();
        }

        /// <summary>
        /// Конфигурация используемой для обработки коррекции дисторсии.
        /// c проверкой на null.
        /// </summary>
        public CorrectDistortionAlgConfiguration Configuration
        {
            get => _configuration;
            set
            {
                // A null configuration is rejected here, so Process can read it without a null
                // check.
                Argument.IsNotNull(value, "value");
                _configuration = value;
            }
        }

        /// <summary>
        /// Reused crop and resize buffers, one per matrix kind, handed out by
        /// CreateCompatibleMatrix.
        /// </summary>
        Matrix _matrix;
        ColorMatrix _colorMatrix;

        /// <summary>
        /// Процедура работы алгоритма.
        /// </summary>
        public bool Process(IImageMatrix input, IImageMatrix output)
        {
            Argument.IsNotNull(input, nameof(input));
            Argument.IsNotNull(output, nameof(output));
            // Only the two matrix kinds that CreateCompatibleMatrix can handle are accepted for
            // input and output.
            Argument.IsTrue(input is Matrix || input is ColorMatrix, nameof(input), "Тип должен быть Matrix или ColorMatrix.");
            Argument.IsTrue(output is Matrix || output is ColorMatrix, nameof(output), "Тип должен быть Matrix или ColorMatrix.");

            // Read once, so the same object is frozen, used and unfrozen even if the property is
            // reassigned meanwhile.
            var configuration =
                Configuration;

            // Freeze is paired with Unfreeze in the finally block, so an exception from any step
            // below still releases it.
            configuration.Freeze();
            try
            {
                // When inactive, the frame is copied unchanged into output, yet false is returned
                // because no correction was made.
                if (!configuration.IsActive)
                {
                    input.CopyTo(output);
                    return false;
                }

                // workMatrix starts as the input and is swapped for a buffer after a crop or
                // resize, so later steps never write into input.
                IImageMatrix workMatrix = input;

                // Cropping needs every margin non-negative and at least one positive; a single
                // negative margin skips the crop altogether.
                if (configuration.CutLeft >= 0
                    && configuration.CutBottom >= 0
                    && configuration.CutRight >= 0
                    && configuration.CutTop >= 0)
                {
                    if (configuration.CutLeft > 0 ||
                    configuration.CutBottom > 0 ||
                    configuration.CutRight > 0 ||
                    configuration.CutTop > 0)
                    {
                        // Width and height are what remains between the margins. For a 640x480
                        // input with left 10, right 20, top 5 and bottom 15, the rectangle is (10,
                        // 5, 610, 460).
                        var rect = new Rectangle(
                            configuration.CutLeft,
                            configuration.CutTop,
                            input.Width - configuration.CutRight - configuration.CutLeft,
                            input.Height - configuration.CutTop - configuration.CutBottom);

                        var inputCut = CreateCompatibleMatrix(workMatrix, rect.Width, rect.Height);

                        workMatrix.CopyTo(inputCut, rect);

                        workMatrix = inputCut;
                    }
                }

                // Resize runs only when it is enabled with non-negative sizes that differ from the
                // current working size, so an equal target costs no copy.
                if (configuration.NeedResize
                    && configuration.ResizeWidth >= 0
                    && configuration.ResizeHeight >= 0)
                {
                    if (configuration.ResizeHeight != workMatrix.Height
                    || configuration.ResizeWidth != workMatrix.Width)
                    {
                        var inputResize = CreateCompatibleMatrix(workMatrix, configuration.ResizeWidth, configuration.ResizeHeight);

                        SpatialTransform.FastConvertSize(workMatrix, inputResize);

                        workMatrix = inputResize;
                    }
                }

                // The token uses the size after crop and resize, because the transform is built
                // for the matrix actually passed to the transformer.
                var token = TransformationCacheToken.Capture(
                    configuration,
                    workMatrix.Width,
                    workMatrix.Height);

                if (_cacheToken != token)
                {
                    RecalcTransformMatrix(token);
                    _cacheToken = token;
                }

                // The two transforms differ by reference only when a distortion or affine stage
                // ran in RecalcTransformMatrix.
                if (!ReferenceEquals(_clearTransform, _transform))
                {
                    _spatialTransformer.Process(workMatrix, output);
                    return true;
                }

                // With no correction but a crop or resize, the buffer still has to reach output.
                // With neither, output is left untouched and false is returned.
                if (!ReferenceEquals(workMatrix, input))
                {
                    workMatrix.CopyTo(output);
                    return true;
                }

                return false;
            }
            finally
            {
                configuration.Unfreeze();
            }

        }

        /// <summary>
        /// Returns a single setup control bound to this algorithm and to the given image source.
        /// </summary>
        public Dalledor.Setup.ISetupControl[] CreateSetupControls(IImageProvider source)
        {
            return new Dalledor.Setup.ISetupControl[]
            {
            new CorrectDistortionSetupControl(this, source),
            };
        }

        /// <summary>
        /// Returns the cached buffer of the same kind as imageMatrix, resized to width x height.
        /// One buffer per kind is kept across frames, so a crop or a resize alone does not allocate.
        /// When imageMatrix is that buffer itself (a crop followed by a resize), a new matrix is
        /// returned instead, so the buffer is not resized under its own data. Other matrix types
        /// throw NotSupportedException.
        /// </summary>
        private IImageMatrix CreateCompatibleMatrix(
            IImageMatrix imageMatrix,
            int width,
            int height)
        {
            switch (imageMatrix)
            {
                case Matrix _:
                    if (ReferenceEquals(imageMatrix, _matrix)) return new Matrix(width, height);
                    if (_matrix == null) _matrix = new Matrix(width, height);
                    _matrix.Resize(width, height);
                    return _matrix;
                case ColorMatrix _:
                    if (ReferenceEquals(imageMatrix, _colorMatrix)) return new ColorMatrix(width, height);
                    if (_colorMatrix == null) _colorMatrix = new ColorMatrix(width, height);
                    _colorMatrix.Resize(width, height);
                    return _colorMatrix;
            }

            throw new NotSupportedException("Unsupported matrix type.");
        }

        /// <summary>
        /// Builds the transform for the token's size in a fixed order. First an affine matrix is
        /// assembled from rotation, scale, shear and offset. Next, radial distortion is applied to
        /// a fresh transform, then the affine stage around the center point. Finally the result is
        /// loaded into the spatial transformer.
        /// </summary>
        private void RecalcTransformMatrix(TransformationCacheToken token)
        {
            var configuration = token.Configuration;
            int width = token.InputMatrixWidth;
            int height = token.InputMatrixHeight;

            AffineMatrix unchanged =
                AffineMatrix.Identity();

            AffineMatrix affine =
                unchanged;

            if (configuration.Angle != 0)
            {
                // Rotation is the first step, so it starts from scratch while affine is still the
                // identity; the angle is passed negated.
                affine = AffineMatrix.RotateG(-configuration.Angle);
            }

            // A scale of 0 counts as 1, and the step runs only if some axis has a factor other
            // than 0 or 1. For example, ScaleX 0 with ScaleY 2 becomes Scale(affine, 1, 2).
            if (((configuration.ScaleX != 0) && (configuration.ScaleX != 1))
                || ((configuration.ScaleY != 0) && (configuration.ScaleY != 1)))
            {
                affine = AffineMatrix.Scale(affine,
                    configuration.ScaleX != 0 ? configuration.ScaleX : 1,
                    configuration.ScaleY != 0 ? configuration.ScaleY : 1);
            }

            // Shear values are converted from degrees to radians, so ShearX 30 is passed as about
            // 0.5236.
            if (configuration.ShearX != 0 || configuration.ShearY != 0)
            {
                affine = AffineMatrix
                    .Shear(affine, configuration.ShearX * Math.PI / 180, configuration.ShearY * Math.PI / 180);
            }

            // Each step composes onto the previous affine, so the result keeps the order rotate,
            // scale, shear, translate.
            if (configuration.OffsetX != 0 || configuration.OffsetY != 0)
            {
                affine = AffineMatrix.Translate(affine, configuration.OffsetX, configuration.OffsetY);
            }

            // _clearTransform keeps the unmodified transform for this size; Process compares
            // against it to see whether any stage ran.
            _transform = new TransformData(width, height);
            _clearTransform = _transform;

            // K1 and K2 are divided by 1e7 and 1e11 before use, so K1 5 becomes 5e-7 and K2 5
            // becomes 5e-11.
            if (configuration.K1 != 0 || configuration.K2 != 0)
            {
                _transform = SpatialTransform
                    .CorrectDistortion(
                        _transform,
                        configuration.K1 / 1e7,
                        configuration.K2 / 1e11);
            }

            // Compares affine with the identity instance by reference to tell whether any of the
            // four steps above replaced it; if none did, the affine stage is skipped.
            if (!ReferenceEquals(unchanged, affine))
            {
                int cx = configuration.CenterX;
                int cy = configuration.CenterY;

                // A center at or beyond the size falls back to the middle: with width 640, a
                // CenterX of 700 becomes 320. Smaller values are used as given.
                if (cx >= width) cx = width / 2;
                if (cy >= height) cy = height / 2;

                _transform = SpatialTransform
                    .Affine(_transform, affine, new PointD(cx, cy));
            }

            // The transformer is loaded even when no stage ran, so it always matches the current
            // token.
            _spatialTransformer.ApplyTransform(_transform);
        }
    }
}
