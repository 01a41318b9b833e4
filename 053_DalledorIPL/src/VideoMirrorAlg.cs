/*
 * Mirrors a video frame horizontally, vertically or both, as the configuration selects. Process
 * first tries the byte element type and then Color24; each attempt succeeds only when input and
 * output are BaseMatrix of that same element type. Mirror sizes the output to the input and picks
 * one of three copy loops over the flat, row-major data arrays. Non-critical exceptions inside
 * Mirror are logged and not rethrown, so Process still returns true for that frame.
 */
using System;
using System.Runtime.CompilerServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.IPL.Settings;

namespace Dalledor.IPL
{
    public class VideoMirrorAlg : IVideoFrameProcessor
    {
        private VideoMirrorAlgConfiguration _configuration;
        public VideoMirrorAlgConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                Verify.Argument.IsNotNull(value, "value");
                _configuration = value;
            }
        }

        public VideoMirrorAlg()
        {
            _configuration = new VideoMirrorAlgConfiguration();
        }

        public bool Process(IImageMatrix input, IImageMatrix output)
        {
            Verify.Argument.IsNotNull(input, "input");
            Verify.Argument.IsNotNull(output, "output");

            // Skipped only when both dimensions are below 2. A single row or a single column is
            // still mirrored.
            if(input.Width < 2 && input.Height < 2)
            {
                return false;
            }

            VideoMirrorAlgConfiguration configuration = Configuration;
            configuration.Freeze();
            try
            {
                if(configuration.IsMirrorHorizontally || configuration.IsMirrorVertically)
                {
                    // byte is tried before Color24. False is returned when neither type matches or
                    // no mirroring is enabled, and output is then left unwritten.
                    if (TryMirror<byte>(input, output, configuration)) return true;
                    if (TryMirror<Color24>(input, output, configuration)) return true;
                }
            }
            finally
            {
                configuration.Unfreeze();
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool TryMirror<T>(IImageMatrix input, IImageMatrix output, VideoMirrorAlgConfiguration configuration)
            where T : unmanaged
        {
            BaseMatrix<T> baseInput = input as BaseMatrix<T>;
            if(baseInput != null)
            {
                BaseMatrix<T> baseOutput = output as BaseMatrix<T>;
                if(baseOutput != null)
                {
                    Mirror(baseInput, baseOutput, configuration);
                    return true;
                }
            }
            return false;
        }

        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        private static void Mirror<T>(BaseMatrix<T> input,
            BaseMatrix<T> output,
            VideoMirrorAlgConfiguration configuration)
            where T : unmanaged
        {
            try
            {
                // size (MxN) of input is same as size of output
                output.Resize(input.Width, input.Height);

                if(configuration.IsMirrorHorizontally)
                {
                    if(configuration.IsMirrorVertically)
                    {
                        MirrorBoth(input, output);
                    }
                    else
                    {
                        MirrorHorizontally(input, output);
                    }
                }
                else if(configuration.IsMirrorVertically) MirrorVertically(input, output);
            }
            catch(Exception e) when (!e.IsCritical())
            {
                Log.Error("Ошибка предобработки 1: гориз. и верт. отражение", e);
            }
        }

        /// <summary>
        /// Flipping both ways is the same as reversing the whole array: element i goes to
        /// width*height-1-i. Example for a 3x2 frame: index 0 goes to 5, and index 5 goes to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void MirrorBoth<T>(BaseMatrix<T> input, BaseMatrix<T> output)
            where T : unmanaged
        {
            T[] inputData = input.Data;
            T[] resultData = output.Data;

            int width = input.Width;
            int height = input.Height;

            int i = 0;
            int j = width * height;
            int k = j - 1;
            while(i != j)
            {
                resultData[k] = inputData[i];
                ++i;
                --k;
            }
        }

        /// <summary>
        /// k starts at the last column of the row and walks left. After a row it sits one before
        /// that row's start, so adding 2*width lands on the last column of the next row. Example
        /// with width 4: k runs 3, 2, 1, 0, then -1 + 8 = 7.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void MirrorHorizontally<T>(BaseMatrix<T> input, BaseMatrix<T> output)
            where T : unmanaged
        {
            T[] inputData = input.Data;
            T[] resultData = output.Data;

            int width = input.Width;
            int height = input.Height;

            int i = 0;
            int k = width - 1;
            for(int y = 0; y < height; ++y)
            {
                for(int x = 0; x < width; ++x)
                {
                    resultData[k] = inputData[i];
                    ++i;
                    --k;
                }
                k += width * 2;
            }
        }

        /// <summary>
        /// Copies whole rows with Array.Copy in reverse row order. With width 4 and height 3, the
        /// source rows at 0, 4 and 8 go to 8, 4 and 0. It uses the output dimensions, which Mirror
        /// has just set equal to the input's.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void MirrorVertically<T>(BaseMatrix<T> input, BaseMatrix<T> output)
            where T : unmanaged
        {
            T[] inputData = input.Data;
            T[] resultData = output.Data;

            int width = output.Width;
            int height = output.Height;

            int i = 0;
            int j = width * (height - 1);
            for(int y = 0; y < height; ++y)
            {
                Array.Copy(inputData, i, resultData, j, width);
                i += width;
                j -= width;
            }
        }
    }
}
