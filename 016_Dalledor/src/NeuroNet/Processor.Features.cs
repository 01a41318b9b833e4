using System.Runtime.Intrinsics.X86;

namespace Dalledor.NeuroNet
{
	public static partial class Processor
	{
		/// <summary>
		/// Asks the runtime which instruction sets it can use and records the answer once. MMX and
		/// 3DNow! are not reported by the runtime and stay false.
		/// </summary>
		private static void CheckFeaturesSupport()
		{
			lock( lockobj )
			{
				if( tested )
					return;
				SSE2=Sse2.IsSupported;
				SSE=SSE2;
				tested=true;
			}
		}
	}
}
