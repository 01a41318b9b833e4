// Stand-in for System.MathF, the single-precision maths class of .NET Core that .NET Framework 4.8
// and mono lack (see shared/BUILD.md). Only the members the parts call (016, 023, 040, 053), done
// in double precision and rounded back to float.
namespace System
{
	static class MathF
	{
		public static float Ceiling(float x) => (float)Math.Ceiling(x);

		public static float Exp(float x) => (float)Math.Exp(x);
	}
}
