// Stand-in for .NET Core's hardware intrinsics (System.Runtime.Intrinsics), which .NET Framework
// 4.8 and mono lack (see shared/BUILD.md). It holds only the types and members that the parts call
// (053_DalledorIPL: inv_8bpp, ColorInverter, ImageConversionPlan; 016_Dalledor: NeuroNetSSE2_double).
// Every IsSupported is false, so callers take their plain code paths; the instructions themselves,
// reached only under IsSupported, throw PlatformNotSupportedException as .NET does on a CPU without
// them. The vector values and their Create/GetElement/ToScalar helpers are plain working structs.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace System.Runtime.Intrinsics
{
	/// <summary>16 bytes of data seen as lanes of T.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	public readonly struct Vector128<T> where T : struct
	{
		private readonly ulong _lower;
		private readonly ulong _upper;
	}

	/// <summary>32 bytes of data seen as lanes of T.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	public readonly struct Vector256<T> where T : struct
	{
		private readonly Vector128<T> _lower;
		private readonly Vector128<T> _upper;
	}

	public static class Vector128
	{
		public static Vector128<byte> Create(byte value)
		{
			Vector128<byte> result = default;
			for (int i = 0; i < 16; i++)
			{
				Unsafe.Add(ref Unsafe.As<Vector128<byte>, byte>(ref result), i) = value;
			}
			return result;
		}

		public static Vector128<double> Create(double value) => Create(value, value);

		public static Vector128<double> Create(double e0, double e1)
		{
			Vector128<double> result = default;
			ref double lanes = ref Unsafe.As<Vector128<double>, double>(ref result);
			lanes = e0;
			Unsafe.Add(ref lanes, 1) = e1;
			return result;
		}

		public static Vector128<double> CreateScalar(double value) => Create(value, 0.0);

		/// <summary>
		/// Unlike .NET, this stub does not check that T is a supported lane type. A T that .NET
		/// rejects with NotSupportedException is read here straight from the 16 bytes.
		/// </summary>
		public static T GetElement<T>(this Vector128<T> vector, int index) where T : struct
		{
			if ((uint)index >= (uint)(16 / Unsafe.SizeOf<T>()))
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}
			return Unsafe.Add(ref Unsafe.As<Vector128<T>, T>(ref vector), index);
		}

		public static T ToScalar<T>(this Vector128<T> vector) where T : struct => vector.GetElement(0);
	}

	public static class Vector256
	{
		public static Vector256<byte> Create(byte value)
		{
			Vector256<byte> result = default;
			for (int i = 0; i < 32; i++)
			{
				Unsafe.Add(ref Unsafe.As<Vector256<byte>, byte>(ref result), i) = value;
			}
			return result;
		}
	}
}

namespace System.Runtime.Intrinsics.X86
{
	/// <summary>SSE2: not available here.</summary>
	public abstract class Sse2
	{
		/// <summary>
		/// Always false in this stub, even on an x86 or x64 CPU, where .NET reports SSE2 as
		/// supported (every x64 CPU has it). So every method below always throws here, where .NET
		/// would run them.
		/// </summary>
		public static bool IsSupported => false;

		public static unsafe Vector128<byte> LoadVector128(byte* address) => throw new PlatformNotSupportedException();
		public static unsafe Vector128<byte> LoadAlignedVector128(byte* address) => throw new PlatformNotSupportedException();
		public static unsafe void Store(byte* address, Vector128<byte> source) => throw new PlatformNotSupportedException();
		public static unsafe void StoreAligned(byte* address, Vector128<byte> source) => throw new PlatformNotSupportedException();
		public static Vector128<byte> Xor(Vector128<byte> left, Vector128<byte> right) => throw new PlatformNotSupportedException();

		public static unsafe Vector128<double> LoadVector128(double* address) => throw new PlatformNotSupportedException();
		public static unsafe Vector128<double> LoadAlignedVector128(double* address) => throw new PlatformNotSupportedException();
		public static unsafe Vector128<double> LoadScalarVector128(double* address) => throw new PlatformNotSupportedException();
		public static unsafe void StoreAligned(double* address, Vector128<double> source) => throw new PlatformNotSupportedException();
		public static unsafe void StoreScalar(double* address, Vector128<double> source) => throw new PlatformNotSupportedException();
		public static Vector128<double> Add(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
		public static Vector128<double> AddScalar(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
		public static Vector128<double> Subtract(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
		public static Vector128<double> SubtractScalar(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
		public static Vector128<double> Multiply(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
		public static Vector128<double> MultiplyScalar(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
		public static Vector128<double> Divide(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
		public static Vector128<double> DivideScalar(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
		public static Vector128<double> Shuffle(Vector128<double> left, Vector128<double> right, byte control) => throw new PlatformNotSupportedException();
		public static Vector128<double> UnpackHigh(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
		public static Vector128<double> UnpackLow(Vector128<double> left, Vector128<double> right) => throw new PlatformNotSupportedException();
	}

	/// <summary>AVX: not available here.</summary>
	public abstract class Avx
	{
		/// <summary>
		/// False here whatever the CPU, as is Avx2.IsSupported below; .NET reports true on a CPU
		/// and OS that support AVX (and AVX2).
		/// </summary>
		public static bool IsSupported => false;

		public static unsafe Vector256<byte> LoadVector256(byte* address) => throw new PlatformNotSupportedException();
		public static unsafe Vector256<byte> LoadAlignedVector256(byte* address) => throw new PlatformNotSupportedException();
		public static unsafe void Store(byte* address, Vector256<byte> source) => throw new PlatformNotSupportedException();
		public static unsafe void StoreAligned(byte* address, Vector256<byte> source) => throw new PlatformNotSupportedException();
	}

	/// <summary>AVX2: not available here.</summary>
	public abstract class Avx2 : Avx
	{
		public static new bool IsSupported => false;

		public static Vector256<byte> Xor(Vector256<byte> left, Vector256<byte> right) => throw new PlatformNotSupportedException();
	}
}
