using System;
using System.Threading.Tasks;
using Dalledor.Algebra.Matrix;
using Xunit;

namespace Recar2.Tests.DalledorGeometry
{
	public class MatrixAlgebraTests
	{
		[Fact]
		public void JacobiFindsTheEigenvaluesOfSymmetricMatrices()
		{
			// Equal diagonal entries need a rotation by 45 degrees.
			double[] values = MatrixAlgebra.Diagonal(MatrixAlgebra.Jacobi((Matrix)new double[,] { { 2, 1 }, { 1, 2 } }, out _));
			Array.Sort(values);
			Assert.Equal(1, values[0], 6);
			Assert.Equal(3, values[1], 6);

			// A matrix that is already diagonal comes back as it is.
			Assert.Equal(new[] { 1.0, 1.0 }, MatrixAlgebra.Diagonal(MatrixAlgebra.Jacobi(MatrixAlgebra.UnitMatrix(2), out _)));
		}

		[Fact]
		public void FullPivotingDeterminantKeepsItsSign()
		{
			// The pivots 3 and then 2 lie off the diagonal; swapping the last two rows of the
			// diagonal matrix (1, 3, 2) makes the determinant -6.
			var matrix = (Matrix)new double[,] { { 1, 0, 0 }, { 0, 0, 2 }, { 0, 3, 0 } };

			Assert.Equal(-6, MatrixAlgebra.DeterminantOld(matrix), 6);
		}

		[Fact]
		public void QrEndsWhenTheLargestEigenvaluesAreAComplexPair()
		{
			// Eigenvalues 1 ± i·√2 and 0.5: the leading 2×2 block keeps rotating from step to step.
			var matrix = (Matrix)new double[,] { { 1, -2, 0 }, { 1, 1, 0 }, { 0, 0, 0.5 } };
			bool complex = false;

			Assert.True(Task.Run(() => complex = MatrixAlgebra.Qr(matrix, out _, out _)).Wait(TimeSpan.FromSeconds(10)));
			Assert.True(complex);
		}

		[Fact]
		public void QrFindsTheRealEigenvaluesOfA2x2Matrix()
		{
			bool complex = MatrixAlgebra.Qr((Matrix)new double[,] { { 2, 1 }, { 1, 2 } }, out Matrix eigValue, out _);
			double[] values = MatrixAlgebra.Diagonal(eigValue);
			Array.Sort(values);

			Assert.False(complex);
			Assert.Equal(1, values[0], 6);
			Assert.Equal(3, values[1], 6);
		}
	}
}
