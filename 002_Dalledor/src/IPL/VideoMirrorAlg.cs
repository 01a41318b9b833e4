/*
 * Mirrors a byte or Color24 frame horizontally, vertically or both, either into a separate output
 * or in place when both arguments are the same object. Process freezes the configuration and tries
 * the byte element type, then Color24, proceeding only when input and output share that type.
 * Mirror picks one routine from the two flags and logs non-critical exceptions instead of throwing
 * them, so Process still returns true after a logged failure.
 */
namespace Dalledor.IPL
{
	using System;
	using System.Runtime.CompilerServices;
	using Diagnostics.Logs;
	using Imaging;
	using Settings;
	using Video;

	public class VideoMirrorAlg : IVideoFrameProcessor
	{
		private static readonly ILog Log = LogManager.GetLog(typeof(VideoMirrorAlg));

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

			// Only frames with both dimensions below 2 are skipped; a single row or column is
			// still mirrored.
			if (input.Width < 2 && input.Height < 2)
				return false;

			var cf = Configuration;
			cf.Freeze();

			try
			{
				if (cf.IsMirrorHorizontally || cf.IsMirrorVertically)
				{
					if (TryMirror<byte>(input, output, cf))
						return true;

					if (TryMirror<Color24>(input, output, cf))
						return true;
				}
			}
			finally
			{
				cf.Unfreeze();
			}

			return false;
		}

		/// <summary>
		/// Returns false unless both matrices are BaseMatrix&lt;T&gt;, which lets Process try the
		/// next element type.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static bool TryMirror<T>(IImageMatrix input, IImageMatrix output, VideoMirrorAlgConfiguration configuration) where T : struct
		{
			BaseMatrix<T> resultMatrix;
			BaseMatrix<T> matrix;
			if ((matrix = input as BaseMatrix<T>) != null)
			{
				if ((resultMatrix = output as BaseMatrix<T>) != null)
				{
					Mirror(matrix, resultMatrix, configuration);
					return true;
				}
			}

			return false;
		}

		private static void Mirror<T>(BaseMatrix<T> input, BaseMatrix<T> output, VideoMirrorAlgConfiguration configuration) where T : struct
		{
			if (configuration.IsMirrorHorizontally)
			{
				if (configuration.IsMirrorVertically)
				{
					try
					{
						MirrorBoth(input, output);
					}
					catch (Exception e) when(!e.IsCritical())
					{
						Log.Error(string.Format("{0}: failed to mirror horizontally and vertically", nameof(VideoMirrorAlg)), e);
					}
				}
				else
				{
					try
					{
						MirrorHorizontally(input, output);
					}
					catch (Exception e) when (!e.IsCritical())
					{
						Log.Error(string.Format("{0}: failed to mirror horizontally", nameof(VideoMirrorAlg)), e);
					}
				}
			}
			else if (configuration.IsMirrorVertically)
			{
				try
				{
					MirrorVertically(input, output);
				}
				catch (Exception e) when (!e.IsCritical())
				{
					Log.Error(string.Format("{0}: failed to mirror vertically", nameof(VideoMirrorAlg)), e);
				}
			}
		}

		/// <summary>
		/// Mirroring both ways reverses the whole row-major array: pixel i goes to count - 1 - i.
		/// In place, the ends are swapped toward the middle, and an odd count leaves the centre
		/// pixel alone.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void MirrorBoth<T>(BaseMatrix<T> input, BaseMatrix<T> output) where T : struct
		{
			if (!ReferenceEquals(input, output))
			{
				output.Resize(input.Width, input.Height);

				var inputData = input.Data;
				var resultData = output.Data;

				int i = 0;
				int l = input.Width * input.Height;
				int j = l - 1;
				while (i != l)
				{
					resultData[j] = inputData[i];
					++i;
					--j;
				}
			}
			else
			{
				var data = input.Data;
				for (int i = 0, j = input.Width * input.Height - 1; i < j; ++i, --j)
				{
					T tmp = data[j];
					data[j] = data[i];
					data[i] = tmp;
				}
			}
		}

		/// <summary>
		/// Reverses each row. In the copying branch, j counts down from the row's last index and
		/// ends one before the row's start, so adding 2 * width reaches the next row's last index
		/// (width 4: j runs 3 to -1, then jumps to 7).
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void MirrorHorizontally<T>(BaseMatrix<T> input, BaseMatrix<T> output) where T : struct
		{
			if (!ReferenceEquals(input, output))
			{
				output.Resize(input.Width, input.Height);

				var inputData = input.Data;
				var resultData = output.Data;

				int width = input.Width;
				int height = input.Height;

				int i = 0, j = width - 1;
				for (int r = 0; r < height; ++r)
				{
					for (int c = 0; c < width; ++c)
					{
						resultData[j] = inputData[i];
						++i;
						--j;
					}

					j += width * 2;
				}
			}
			else
			{
				var data = input.Data;
				int width = input.Width;
				int height = input.Height;

				int i = 0;
				while (i < width * height)
				{
					for (int newi = i, newj = i + width - 1; newi < newj; ++newi, --newj)
					{
						T tmp = data[newi];
						data[newi] = data[newj];
						data[newj] = tmp;
					}

					i += width;
				}
			}
		}

		/// <summary>
		/// Reverses row order. In place, row r is swapped with row height - 1 - r: j moves with i
		/// along the row, then steps back two rows. The loop stops at width * height / 2, so with
		/// height 3, rows 0 and 2 swap and row 1 is swapped with itself, staying the same.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void MirrorVertically<T>(BaseMatrix<T> input, BaseMatrix<T> output) where T : struct
		{
			if (!ReferenceEquals(input, output))
			{
				output.Resize(input.Width, input.Height);

				var inputData = input.Data;
				var resultData = output.Data;

				int width = output.Width;
				int height = output.Height;

				int i = 0, j = width * (height - 1);

				for (int r = 0; r < height; ++r)
				{
					Array.Copy(inputData, i, resultData, j, width);
					i += width;
					j -= width;
				}
			}
			else
			{
				var data = input.Data;

				int width = output.Width;
				int height = output.Height;

				int i = 0, j = width * (height - 1);
				int step = width * height / 2;
				while (i < step)
				{
					int toStep = i + width;
					while (i < toStep)
					{
						T tmp = data[i];
						data[i] = data[j];
						data[j] = tmp;

						++i;
						++j;
					}

					j -= width * 2;
				}
			}
		}
	}
}
