/*
 * Detects motion in a stream of same-sized grayscale byte frames. For each pixel it keeps a
 * running mean (_expect) and a running mean squared deviation (_sqoMatrix) as a background model.
 * On each Process or ProcessWithDetails call it counts pixels whose squared difference from the
 * mean exceeds AM times the deviation plus the squared threshold addition, and reports motion when
 * that count falls inside a band scaled by the number of tested pixels. That decision is smoothed
 * over a ring of recent frames, and the frame is then folded into the model. A change in frame
 * size resets the model and phase counters, and the detail variant also fills diff, special-point,
 * background and threshold matrices that are reused across calls.
 */
using System;
using System.Runtime.CompilerServices;

using Dalledor;
using Dalledor.AppServices;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;
using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms
{
    /// <summary>
    /// State carries over between calls, so each instance tracks one frame sequence fed in order.
    /// </summary>
    public sealed class MotionDetectionAlg : IMotionDetectionPhase
    {
        /// <summary>
        /// Начальное значение среднеквадратичного отклонения.
        /// </summary>
        private const int SqoInitValue = 5;

        /// <summary>
        /// 4 = 256/64.
        /// </summary>
        private const int DiffFactor = 4;

        /// <summary>
        /// Holds each pixel's absolute difference times DiffFactor; it is filled only by the detail
        /// path and returned by reference in results.
        /// </summary>
        private readonly Matrix _diffMatrix = new ();
        /// <summary>
        /// Running per-pixel mean of past frames, kept within 0..255; its size is what each
        /// incoming frame is checked against.
        /// </summary>
        private readonly DoubleMatrix _expect = new ();
        /// <summary>
        /// Running per-pixel mean squared deviation from the mean, seeded with SqoInitValue after
        /// each resize.
        /// </summary>
        private readonly DoubleMatrix _sqoMatrix = new ();
        /// <summary>
        /// Marks the pixels that exceeded the threshold on the last detail call; it is cleared at
        /// the start of each such call.
        /// </summary>
        private readonly BinaryMatrix _specialPointsMatrix = new ();

        /// <summary>
        /// Counts consecutive motion frames; it is zeroed on the first no-motion frame and is
        /// returned in DetectionResult.
        /// </summary>
        private long _motionFrameCount;
        /// <summary>
        /// Counts consecutive no-motion frames; it is zeroed when motion starts.
        /// </summary>
        private long _noMotionFrameCount;
        /// <summary>
        /// Special-point count of the last detection plus one, used for the Processed ratio.
        /// </summary>
        private int _specialPointCount;
        /// <summary>
        /// Pixels tested on the last detection: every pixel without a mask, otherwise only the
        /// mask-true ones.
        /// </summary>
        private int _processedPointCount;

        /// <summary>
        /// Weight of the old background in the running average; it starts at 0 after a resize and
        /// is capped at KM.
        /// </summary>
        private int _currentFrame;

        /// <summary>
        /// Ring buffer of the last InertiaFramesCount raw motion decisions; it is reallocated
        /// all-false when that count changes.
        /// </summary>
        private bool[]? _inertiaFrames;
        /// <summary>
        /// Next slot to overwrite in _inertiaFrames.
        /// </summary>
        private int _inertiaFramesIndex;

        // Matrix with values of expected values with static background
        private Matrix? _backgroundMatrix;

        // Threshold matrix
        private Matrix? _thresholdMatrix;

        /// <summary>
        /// Raised after each Process or ProcessWithDetails call with the result and the
        /// special-point ratio.
        /// </summary>
        public event EventHandler<ProcessedEventArgs>? Processed;

        [NotNull]
        public IParametersProvider<MotionDetectionAlgParameters> ParametersProvider { get; }

        /// <summary>
        /// Parameters are read from the provider on every call rather than cached, so a change
        /// takes effect on the next frame.
        /// </summary>
        internal MotionDetectionAlg( IParametersProvider<MotionDetectionAlgParameters> parametersProvider )
        {
            Verify.Argument.IsNotNull( parametersProvider, nameof( parametersProvider ) );

            this.ParametersProvider = parametersProvider;
        }

        /// <summary>
        /// A null mask always passes; otherwise its dimensions must equal the frame's.
        /// </summary>
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        private static void ValidateMask( Matrix matrix, BinaryMatrix? mask = null )
        {
            if( mask != null )
            {
                if( mask.Width != matrix.Width || mask.Height != matrix.Height )
                {
                    throw new ArgumentException( "Mask size must match matrix size.", nameof( mask ) );
                }
            }
        }

        public DetectionResult Process( Matrix matrix, BinaryMatrix? mask = null )
        {
            Verify.Argument.IsNotNull( matrix, nameof( matrix ) );
            ValidateMask( matrix, mask );

            var parameters = this.ParametersProvider.Parameters; // do not change
            // A non-positive minimum coefficient bypasses detection: the frame is reported as
            // motion with ratio 1.0 and the background model is not updated.
            if( parameters.CoefMinThreshold <= 0.0 )
            {
                this.Processed?.Invoke( this, new ProcessedEventArgs( DetectionResult.Present, 1.0 ) );
                return DetectionResult.Present;
            }

            // validate size
            if( this._expect.Width != matrix.Width ||
                this._expect.Height != matrix.Height )
            {
                this.ResizeMatrixes( matrix.Width, matrix.Height );
            }

            var result = this.DetectMotion( matrix, mask, parameters, false );

            var processed = this.Processed;
            if( processed != null )
            {
                // Special points divided by processed points, both set by DetectMotion just above.
                var ratio = ( double )this._specialPointCount / this._processedPointCount;
                processed.Invoke( this, new ProcessedEventArgs( result, ratio ) );
            }

            return result;
        }

        public MotionProcessFrameResult ProcessWithDetails( Matrix matrix, BinaryMatrix? mask = null )
        {
            Verify.Argument.IsNotNull( matrix, nameof( matrix ) );
            ValidateMask( matrix, mask );

            var parameters = this.ParametersProvider.Parameters; // do not change

            // Same bypass as Process; the returned matrices hold whatever the last detail call
            // left in them.
            if( parameters.CoefMinThreshold <= 0.0 )
            {
                this.Processed?.Invoke( this, new ProcessedEventArgs( DetectionResult.Present, 1.0 ) );
                return new MotionProcessFrameResult(
                    DetectionResult.Present,
                    mask?.Clone(),
                    this._specialPointsMatrix,
                    this.GenerateBackgroundMatrix(),
                    this.GenerateThresholdMatrix(),
                    this._diffMatrix,
                    this._specialPointCount );
            }

            // validate size
            if( this._expect.Width != matrix.Width ||
                this._expect.Height != matrix.Height )
            {
                this.ResizeMatrixes( matrix.Width, matrix.Height );
            }

            // Passing true routes counting through the managed loop, which also fills _diffMatrix
            // and _specialPointsMatrix.
            var result = this.DetectMotion( matrix, mask, parameters, true );


            var processed = this.Processed;
            if( processed != null )
            {
                var ratio = ( double )this._specialPointCount / this._processedPointCount;
                processed.Invoke( this, new ProcessedEventArgs( result, ratio ) );
            }

            // _specialPointsMatrix, _diffMatrix and the reused background and threshold buffers
            // are passed by reference, so the next detail call overwrites what this result shows;
            // only the mask is cloned.
            return new MotionProcessFrameResult(
                result,
                mask?.Clone(),
                this._specialPointsMatrix,
                this.GenerateBackgroundMatrix(),
                this.GenerateThresholdMatrix(),
                this._diffMatrix,
                this._specialPointCount );
        }

        /// <summary>
        /// Converts the running mean to bytes by truncation, reusing one buffer while the size is
        /// unchanged, so every caller shares that buffer.
        /// </summary>
        public Matrix GenerateBackgroundMatrix()
        {
            // allocate if needed
            if( this._backgroundMatrix == null ||
                this._backgroundMatrix.Width != this._expect.Width ||
                this._backgroundMatrix.Height != this._expect.Height )
            {
                this._backgroundMatrix = new Matrix( this._expect.Width, this._expect.Height );
            }

            // fill background matrix
            var backgroundData = this._backgroundMatrix.Data;
            var expectData = this._expect.Data;
            for( var i = 0; i < expectData.Length; i++ )
            {
                // A mean of byte values stays within 0..255, so the cast only drops the fraction;
                // for example, 102.8 becomes 102.
                backgroundData[i] = ( byte )expectData[i];
            }

            return this._backgroundMatrix;
        }

        /// <summary>
        /// Builds each pixel's special-point threshold on the diff image's scale: DiffFactor times
        /// sqrt(AM·sqo + addition²), capped at 255.
        /// </summary>
        public Matrix GenerateThresholdMatrix()
        {
            var parameters = this.ParametersProvider.Parameters; // do not change

            // allocate if needed
            if( this._thresholdMatrix == null ||
                this._thresholdMatrix.Width != this._sqoMatrix.Width ||
                this._thresholdMatrix.Height != this._sqoMatrix.Height )
            {
                this._thresholdMatrix = new Matrix( this._sqoMatrix.Width, this._sqoMatrix.Height );
            }

            var thresholdData = this._thresholdMatrix.Data;
            var sqoData = this._sqoMatrix.Data;
            var spma2 = parameters.SpecialPointThresholdAddition * parameters.SpecialPointThresholdAddition;

            for( var i = 0; i < sqoData.Length; i++ )
            {
                // For example, AM 9, sqo 5 and addition 4 give 4·sqrt(45+16) ≈ 31.2, stored as 31.
                thresholdData[i] = ( byte )Math.Min( 255, DiffFactor * Math.Sqrt( parameters.AM * sqoData[i] + spma2 ) );
            }

            return this._thresholdMatrix;
        }

        /// <summary>
        /// Order matters: pixels are tested against the model built from earlier frames, then the
        /// decision is smoothed and the phases updated, and only then is this frame blended into
        /// the model.
        /// </summary>
        private DetectionResult DetectMotion( Matrix matrix, BinaryMatrix? mask, MotionDetectionAlgParameters parameters, bool calcExtraMatrix )
        {
            // The stored count is one above the number of special points found.
            this._specialPointCount = this.GetSpecialPointCount( matrix, mask, parameters, calcExtraMatrix, out var processedCount ) + 1;
            this._processedPointCount = processedCount;

            // Motion requires the count to lie in a band scaled by the tested pixels; for example,
            // 10000 pixels with coefficients 0.01 and 0.5 give 100..5000, and a count above the
            // upper bound also means no motion.
            var minThreshold = parameters.CoefMinThreshold * processedCount;
            var maxThreshold = parameters.CoefMaxThreshold * processedCount;

            var hasMotion = this._specialPointCount >= minThreshold && this._specialPointCount <= maxThreshold;

            hasMotion = this.ProcessWithInertia( parameters, hasMotion );

            var toMotionPhase = false;
            var toNoMotionPhase = false;

            // toMotionPhase is set only on the first motion frame after a no-motion run or at the
            // start. toNoMotionPhase is set only on the first no-motion frame that follows motion,
            // so a no-motion start raises neither.
            if( hasMotion )
            {
                if( this._motionFrameCount == 0 )
                {
                    this._noMotionFrameCount = 0;
                    toMotionPhase = true;
                }

                this._motionFrameCount++;
            }
            else
            {
                if( this._noMotionFrameCount == 0 )
                {
                    if( this._motionFrameCount != 0 )
                    {
                        toNoMotionPhase = true;
                    }

                    this._motionFrameCount = 0;
                }

                this._noMotionFrameCount++;
            }

            // validate current frame
            if( this._currentFrame > parameters.KM )
            {
                this._currentFrame = parameters.KM;
            }

            // While motion is reported the old model gets triple weight, so the frame is absorbed
            // more slowly: weight 10 becomes 30, giving the frame 1/31 instead of 1/11.
            var kM = hasMotion ? 3 * this._currentFrame : this._currentFrame;
            this.RecalcExpectedAndSqo( matrix, kM );

            // The weight grows by one per frame up to KM, so early frames after a reset move the
            // mean quickly.
            if( this._currentFrame < parameters.KM )
            {
                this._currentFrame++;
            }

            return new DetectionResult( hasMotion, toMotionPhase, toNoMotionPhase, this._motionFrameCount );
        }

        /// <summary>
        /// The detail path handles both masked and unmasked frames; the two pointer paths split on
        /// whether a mask is given.
        /// </summary>
        private int GetSpecialPointCount( Matrix matrix, BinaryMatrix? mask, MotionDetectionAlgParameters parameters, bool calcExtraMatrixes, out int processedCount )
        {
            if( calcExtraMatrixes )
            {
                return this.GetSpecialPointCountWithExtraData( matrix, mask, parameters, out processedCount );
            }

            if( mask == null )
            {
                return this.GetSpecialPointCountNoMask( matrix, parameters, out processedCount );
            }

            return this.GetSpecialPointCountWithMask( matrix, mask, parameters, out processedCount );
        }

        /// <summary>
        /// Applies the same test as the pointer variants through bounds-checked arrays, and also
        /// records each pixel's special flag and scaled difference; pixels outside the mask stay
        /// 0/false.
        /// </summary>
        private int GetSpecialPointCountWithExtraData(
            Matrix matrix,
            BinaryMatrix? mask,
            MotionDetectionAlgParameters parameters,
            out int processedCount )
        {
            var specialPointsCount = 0;
            var spma2 = parameters.SpecialPointThresholdAddition * parameters.SpecialPointThresholdAddition;
            var am = parameters.AM;

            processedCount = 0;

            if( this._diffMatrix.Width != matrix.Width || this._diffMatrix.Height != matrix.Height )
            {
                this._diffMatrix.Resize( matrix.Width, matrix.Height );
            }

            if( this._specialPointsMatrix.Width != matrix.Width || this._specialPointsMatrix.Height != matrix.Height )
            {
                this._specialPointsMatrix.Resize( matrix.Width, matrix.Height );
            }

            this._diffMatrix.Fill( 0 );
            this._specialPointsMatrix.Fill( false );

            var matrixData = matrix.Data;
            var diffData = this._diffMatrix.Data;
            var specialPointsData = this._specialPointsMatrix.Data;
            var maskData = mask?.Data;
            var expectedData = this._expect.Data;
            var sqoData = this._sqoMatrix.Data;

            for( var index = 0; index < matrixData.Length; index++ )
            {
                if( maskData == null || maskData[index] )
                {
                    var diff = matrixData[index] - expectedData[index];
                    // A pixel is special when its squared deviation exceeds AM times the running
                    // variance plus the squared margin. With AM 9, sqo 5 and addition 4 the limit
                    // is 61, so a diff of 8 (64) qualifies and 7 (49) does not.
                    if( diff * diff > am * sqoData[index] + spma2 )
                    {
                        specialPointsCount++;
                        specialPointsData[index] = true;
                    }

                    // Scaled absolute difference, which saturates at 255 once |diff| reaches 64.
                    diffData[index] = ( byte )Math.Min( 255, DiffFactor * Math.Abs( diff ) );
                    processedCount++;
                }
            }

            return specialPointsCount;
        }

        /// <summary>
        /// Pointer indexing has no bounds checks, so _expect and _sqoMatrix must hold at least as
        /// many elements as the frame; Process ensures this by resizing the model first.
        /// </summary>
        private unsafe int GetSpecialPointCountNoMask( Matrix matrix, MotionDetectionAlgParameters parameters, out int processedCount )
        {
            var specialPointsCount = 0;
            var spma2 = parameters.SpecialPointThresholdAddition * parameters.SpecialPointThresholdAddition;
            var am = parameters.AM;

            // Every pixel is tested, so the processed count equals the pixel count.
            processedCount = matrix.Data.Length;

            fixed (byte* matrixData = matrix.Data)
            {
                fixed (double* expectedData = this._expect.Data)
                {
                    fixed (double* sqoData = this._sqoMatrix.Data)
                    {
                        for( int index = 0, length = matrix.Data.Length; index < length; index++ )
                        {
                            var diff = matrixData[index] - expectedData[index];
                            if( diff * diff > am * sqoData[index] + spma2 )
                            {
                                specialPointsCount++;
                            }
                        }
                    }
                }
            }

            return specialPointsCount;
        }

        /// <summary>
        /// Tests mask-true pixels only; ValidateMask has already made the mask's size equal to the
        /// frame's.
        /// </summary>
        private unsafe int GetSpecialPointCountWithMask(
            Matrix matrix,
            BinaryMatrix mask,
            MotionDetectionAlgParameters parameters,
            out int processedCount )
        {
            var specialPointsCount = 0;
            var spma2 = parameters.SpecialPointThresholdAddition * parameters.SpecialPointThresholdAddition;
            var am = parameters.AM;

            processedCount = 0;

            fixed (byte* matrixData = matrix.Data)
            {
                fixed (double* expectedData = this._expect.Data)
                {
                    fixed (double* sqoData = this._sqoMatrix.Data)
                    {
                        fixed (bool* maskData = mask.Data)
                        {
                            for( int index = 0, length = matrix.Data.Length; index < length; index++ )
                            {
                                if( maskData[index] )
                                {
                                    var diff = matrixData[index] - expectedData[index];
                                    if( diff * diff > am * sqoData[index] + spma2 )
                                    {
                                        specialPointsCount++;
                                    }

                                    // Only mask-true pixels count toward the band thresholds and
                                    // the ratio.
                                    processedCount++;
                                }
                            }
                        }
                    }
                }
            }

            return specialPointsCount;
        }

        /// <summary>
        /// Blends the frame into the model for every pixel, masked or not: mean = (kM·mean +
        /// x)/(kM+1), then the variance is updated the same way with the squared deviation from the
        /// new mean.
        /// </summary>
        private unsafe void RecalcExpectedAndSqo( Matrix matrix, int kM )
        {
            var kM1 = kM + 1;

            fixed (byte* matrixData = matrix.Data)
            {
                fixed (double* expectedData = this._expect.Data)
                {
                    fixed (double* sqoData = this._sqoMatrix.Data)
                    {
                        for( int index = 0, length = matrix.Data.Length; index < length; index++ )
                        {
                            var expectedValue = expectedData[index];
                            var matrixValue = matrixData[index];

                            // For example, kM 4, mean 100 and x 110 give (400+110)/5 = 102; with
                            // sqo 5, the deviation of 8 gives (20+64)/5 = 16.8.
                            var newExpectedValue = ( kM * expectedValue + matrixValue ) / kM1;
                            var diff = matrixValue - newExpectedValue;

                            expectedData[index] = newExpectedValue;
                            sqoData[index] = ( kM * sqoData[index] + diff * diff ) / kM1;
                        }
                    }
                }
            }
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        private static int CountTrue( bool[] array )
        {
            var count = 0;
            for( var i = 0; i < array.Length; i++ )
            {
                if( array[i] )
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Votes over the last InertiaFramesCount raw decisions: motion is reported when the share
        /// of true entries reaches InertiaCoefficient.
        /// </summary>
        private bool ProcessWithInertia( MotionDetectionAlgParameters parameters, bool hasMotion )
        {
            // validate size
            if( this._inertiaFrames == null || this._inertiaFrames.Length != parameters.InertiaFramesCount )
            {
                // A fresh buffer is all false, so after a count change motion needs enough new
                // true votes to reach the coefficient.
                this._inertiaFrames = new bool[parameters.InertiaFramesCount];
                this._inertiaFramesIndex = 0;
            }

            // process with inertia
            if( this._inertiaFrames.Length == 0 )
            {
                // A zero-length buffer turns smoothing off.
                return hasMotion;
            }

            this._inertiaFrames[this._inertiaFramesIndex] = hasMotion;
            // The index wraps, so once the buffer is full it holds the most recent decisions.
            this._inertiaFramesIndex = ( this._inertiaFramesIndex + 1 ) % this._inertiaFrames.Length;

            // For example, 5 slots with 3 true give 0.6, which passes a coefficient of 0.5 but not
            // 0.7.
            return ( double )CountTrue( this._inertiaFrames ) / this._inertiaFrames.Length >= parameters.InertiaCoefficient;
        }

        /// <summary>
        /// Resets the model and the phase counters; the inertia buffer and its index are left as
        /// they are.
        /// </summary>
        private void ResizeMatrixes( int width, int height )
        {
            this._expect.Resize( width, height );

            this._sqoMatrix.Resize( width, height );
            // Every pixel starts with the same variance, which sets the initial special-point
            // threshold.
            this._sqoMatrix.Fill( SqoInitValue );

            // 0: the first frame after a resize is copied directly into the mean, instead of being
            // averaged into the resized, zero-initialized state.
            this._currentFrame = 0;

            this._motionFrameCount = 0;
            this._noMotionFrameCount = 0;
        }
    }
}
