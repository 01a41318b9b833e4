/*
 * Pairs a detection result with a failure flag: a wrapped result is never failed, and Failed
 * carries NoResult with the flag set.
 */
using Recar2.Algorithms;

namespace Recar2.Core
{
	//=========================================================================
	internal readonly struct DetectFrameResult
	{
		//---------------------------------------------------------------------
		public DetectResult	Result { get; }
		public bool IsFailed { get; }

		//---------------------------------------------------------------------
		public DetectFrameResult(DetectResult result)
		{
			Result   = result;
			IsFailed = false;
		}

		//---------------------------------------------------------------------
		private DetectFrameResult(bool failed)
		{
			// Used only by Failed, which builds a new value on each read.
			Result   = DetectResult.NoResult;
			IsFailed = failed;
		}

		//---------------------------------------------------------------------
		public static DetectFrameResult Failed => new DetectFrameResult(true);
	}
}
