/*
 * Crops, optionally rescales and then warps video frames to correct lens distortion and apply a
 * configured rotation, scale, shear and offset. Process prepares the frame and then builds a cache
 * token from the configuration and the prepared size. It compares that token with the previous
 * one, and only when they differ does RecalcTransformMatrix rebuild the pixel mapping and load it
 * into the MatrixSpatialTransformer. Every later frame with an equal token reuses that loaded
 * mapping. The configuration is frozen for the whole Process call. The token, _transform,
 * _clearTransform and the transformer are private and are changed only along this Process to
 * RecalcTransformMatrix path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Dalledor.Imaging;
using Dalledor.IPL.Settings;
using Dalledor.Setup;
using Dalledor.Systems.Config;
using Dalledor.Video;
using Point = System.Drawing.Point;

namespace Dalledor.IPL
{
    using Math = System.Math;
    [ConfigurationValue]
    public class CorrectDistortionAlg : IVideoFrameProcessor
    {
        /// <summary>
        /// Identifies the inputs a cached transform was built from: the configuration reference,
        /// its Version at capture time, and the frame width and height after cropping and resizing.
        /// A default token holds a null configuration, so it never equals a captured one, and the
        /// first processed frame always triggers a rebuild.
        /// </summary>
        private struct TransformationCacheToken : IEquatable<TransformationCacheToken>
        {
            private readonly CorrectDistortionAlgConfiguration _configuration;
            /// <summary>
            /// Copied at capture, so a later change that raises Version makes the old token unequal
            /// even though the configuration reference has not changed.
            /// </summary>
            private readonly int _configurationVersion;
            private readonly int _inputMatrixWidth;
            private readonly int _inputMatrixHeight;

            public static TransformationCacheToken Capture(CorrectDistortionAlgConfiguration configuration, int inputMatrixWidth, int inputMatrixHeight)
            {
                return new TransformationCacheToken(configuration, inputMatrixWidth, inputMatrixHeight);
            }

            private TransformationCacheToken(CorrectDistortionAlgConfiguration configuration, int inputMatrixWidth, int inputMatrixHeight)
            {
                _configuration = configuration;
                _configurationVersion = configuration.Version;
                _inputMatrixWidth = inputMatrixWidth;
                _inputMatrixHeight = inputMatrixHeight;
            }

            public CorrectDistortionAlgConfiguration Configuration {get { return _configuration; }}
            public int InputMatrixWidth {get { return _inputMatrixWidth; }}
            public int InputMatrixHeight {get { return _inputMatrixHeight; }}

            public override bool Equals(object obj)
            {
                // Anything that is not a boxed token, null included, is unequal.
                if(!(obj is TransformationCacheToken)) return false;
                return this == (TransformationCacheToken)obj;
            }

            public override int GetHashCode()
            {
                // XOR of the same four values that == compares, so equal tokens always produce
                // equal hashes.
                return (_configuration == null ? 0 : _configuration.GetHashCode())
                    ^ _configurationVersion.GetHashCode()
                    ^ _inputMatrixWidth.GetHashCode()
                    ^ _inputMatrixHeight.GetHashCode();
            }

            public static bool operator ==(TransformationCacheToken left, TransformationCacheToken right)
            {
                // The configuration is compared by reference identity. A new configuration object
                // with identical settings still forces a rebuild.
                return ReferenceEquals(left._configuration, right._configuration)
                    && left._configurationVersion == right._configurationVersion
                    && left._inputMatrixWidth == right._inputMatrixWidth
                    && left._inputMatrixHeight == right._inputMatrixHeight;
            }

            public static bool operator !=(TransformationCacheToken left, TransformationCacheToken right)
            {
                return !(left == right);
            }

            public bool Equals(TransformationCacheToken other)
            {
                return this == other;
            }
        }

        /// <summary>
        /// _clearTransform holds the plain base mapping created in RecalcTransformMatrix, and
        /// _transform holds the final mapping. Process compares the two by reference to tell
        /// whether any warp step replaced the base.
        /// </summary>
        private TransformData _clearTransform;
        private TransformData _transform;
        private CorrectDistortionAlgConfiguration _configuration;
        public CorrectDistortionAlgConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                Verify.Argument.IsNotNull(value, "value");
                _configuration = value;
            }
        }
        /// <summary>
        /// Token of the inputs the current _transform was built from. It starts as the default
        /// token.
        /// </summary>
        private TransformationCacheToken _cacheToken;

        /// <summary>
        /// Receives the mapping in RecalcTransformMatrix and applies it in Process. Each processor
        /// instance has its own, so the cache is per instance.
        /// </summary>
        private readonly MatrixSpatialTransformer _spatialTransformer = new MatrixSpatialTransformer();

        public CorrectDistortionAlg()
        {
            _configuration = new CorrectDistortionAlgConfiguration();
        }

        /// <summary>
        /// Allocates an empty matrix of the same concrete kind as imageMatrix, so cropping and
        /// resizing keep grayscale or color data. Any other kind throws NotSupportedException.
        /// </summary>
        private static IImageMatrix CreateCompatibleMatrix(IImageMatrix imageMatrix, int width, int height)
        {
            if(imageMatrix is Matrix) return new Matrix(width, height);
            if(imageMatrix is ColorMatrix) return new ColorMatrix(width, height);
            throw new NotSupportedException("Unsupported matrix type.");
        }

        public bool Process(IImageMatrix input, IImageMatrix output)
        {
            Verify.Argument.IsNotNull(input, "input");
            Verify.Argument.IsNotNull(output, "output");
            Verify.Argument.IsTrue(input is Matrix || input is ColorMatrix, "input", "Тип должен быть Matrix или ColorMatrix.");
            Verify.Argument.IsTrue(output is Matrix || output is ColorMatrix, "output", "Тип должен быть Matrix или ColorMatrix.");

            CorrectDistortionAlgConfiguration configuration = Configuration;
            // Paired with the Unfreeze in the finally block, so the configuration is unfrozen even
            // when cropping, resizing or warping throws.
            configuration.Freeze();
            try
            {
                // When inactive, the frame passes through unchanged, and false reports that no
                // correction was made.
                if(!configuration.IsActive)
                {
                    input.CopyTo(output);
                    return false;
                }

                IImageMatrix inputMatrix = input;
                // Cropping runs only when all four margins are non-negative; a single negative
                // margin disables it. Example: a 640x480 frame with CutLeft 10, CutRight 20,
                // CutTop 5 and CutBottom 15 gives Rectangle(10, 5, 610, 460).
                if(configuration.CutLeft >= 0 && configuration.CutBottom >= 0 && configuration.CutRight >= 0 && configuration.CutTop >= 0)
                {
                    if(configuration.CutLeft > 0 || configuration.CutBottom > 0 || configuration.CutRight > 0 || configuration.CutTop > 0)
                    {
                        var rect = new Rectangle(
                            configuration.CutLeft,
                            configuration.CutTop,
                            input.Width - configuration.CutRight - configuration.CutLeft,
                            input.Height - configuration.CutTop - configuration.CutBottom);
                        // The crop goes into a fresh matrix, so the caller's input is not
                        // modified.
                        IImageMatrix cutMatrix = CreateCompatibleMatrix(inputMatrix, rect.Width, rect.Height);
                        inputMatrix.CopyTo(cutMatrix, rect);
                        inputMatrix = cutMatrix;
                    }
                }
                // Resizing needs NeedResize and non-negative target sizes. It is skipped when the
                // frame, measured after cropping, already has those sizes.
                if(configuration.NeedResize && configuration.ResizeWidth >= 0 && configuration.ResizeHeight >= 0)
                {
                    if(configuration.ResizeHeight != inputMatrix.Height || configuration.ResizeWidth != inputMatrix.Width)
                    {
                        IImageMatrix export = CreateCompatibleMatrix(inputMatrix, configuration.ResizeWidth, configuration.ResizeHeight);
                        SpatialTransform.FastConvertSize(inputMatrix, export);
                        inputMatrix = export;
                    }
                }

                // The token uses the size after crop and resize, because the mapping is built for
                // that size.
                TransformationCacheToken token = TransformationCacheToken.Capture(configuration, inputMatrix.Width, inputMatrix.Height);
                if(_cacheToken != token)
                {
                    RecalcTransformMatrix(token);
                    _cacheToken = token;
                }

                // Different references mean at least one warp step ran, so the loaded mapping
                // writes the prepared frame into output.
                if(!ReferenceEquals(_clearTransform, _transform))
                {
                    _spatialTransformer.Process(inputMatrix, output);
                    return true;
                }
                // No warp ran, but cropping or resizing produced a new matrix, which is copied out
                // as the result.
                if(!ReferenceEquals(inputMatrix, input))
                {
                    inputMatrix.CopyTo(output);
                    return true;
                }
            }
            finally
            {
                configuration.Unfreeze();
            }

            // Reached when the processor is active but nothing changed the frame. Output is not
            // written in that case.
            return false;
        }

        public IEnumerable<ISetupControl> CreateSetupControls(IImageProvider source)
        {
            return new[]
            {
                new CorrectDistortionSetupControl(this, source)
            };
        }

        /// <summary>
        /// Rebuilds the mapping for the token's configuration and size. The affine part is composed
        /// as rotate, scale, shear, translate, each step wrapping the previous result. Distortion
        /// correction is applied to the base mapping before the affine step.
        /// </summary>
        private void RecalcTransformMatrix(TransformationCacheToken token)
        {
            CorrectDistortionAlgConfiguration configuration = token.Configuration;
            int inputWidth = token.InputMatrixWidth;
            int inputHeight = token.InputMatrixHeight;

            // baseAffine remains the very ident instance when every step below is skipped, and the
            // reference check further down depends on that.
            AffineMatrix ident = AffineMatrix.Identity();
            AffineMatrix baseAffine = ident;

            if(configuration.Angle != 0)
                baseAffine = AffineMatrix.RotateG(-configuration.Angle);
            // A zero scale counts as 1, and scaling runs only when some axis has a value other
            // than 0 or 1. Example: ScaleX 0 and ScaleY 1.5 give Scale(baseAffine, 1, 1.5).
            if(configuration.ScaleX != 0 && configuration.ScaleX != 1 || configuration.ScaleY != 0 && configuration.ScaleY != 1)
                baseAffine = AffineMatrix.Scale(baseAffine, configuration.ScaleX != 0 ? configuration.ScaleX : 1, configuration.ScaleY != 0 ? configuration.ScaleY : 1);
            if(configuration.ShearX != 0 || configuration.ShearY != 0)
                baseAffine = AffineMatrix.Shear(baseAffine, configuration.ShearX*Math.PI/180, configuration.ShearY*Math.PI/180);
            if(configuration.OffsetX != 0 || configuration.OffsetY != 0)
                baseAffine = AffineMatrix.Translate(baseAffine, configuration.OffsetX, configuration.OffsetY);

            _transform = new TransformData(inputWidth, inputHeight);
            // Kept so Process can detect whether a later step replaced the base mapping.
            _clearTransform = _transform;

            if(configuration.K1 != 0 || configuration.K2 != 0)
                _transform = SpatialTransform.CorrectDistortion(_transform, configuration.K1/10000000.0, configuration.K2/100000000000.0);

            if(!ReferenceEquals(ident, baseAffine))
            {
                int centerX = configuration.CenterX;
                int centerY = configuration.CenterY;
                // Only centers at or beyond the frame edge fall back to the middle. With width
                // 640, a CenterX of 700 becomes 320.
                if(centerX >= inputWidth) centerX = inputWidth/2;
                if(centerY >= inputHeight) centerY = inputHeight/2;
                _transform = SpatialTransform.Affine(_transform, baseAffine, centerX, centerY);
            }

            // Process records the new token only after this call returns.
            _spatialTransformer.ApplyTransform(_transform);
        }
    }
}
