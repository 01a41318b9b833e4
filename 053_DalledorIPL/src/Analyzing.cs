using System.Diagnostics.CodeAnalysis;
using System;
using System.Drawing;
using Dalledor.Imaging;

namespace Dalledor.IPL
{
	using Math = System.Math;
	/// <summary>
	/// Analyzing static class.
	/// </summary>
	public static class Analyzing {
		
		/// <summary>
		/// Searches for min and max luminance values within whole matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="min">Minimum.</param>
		/// <param name="max">Maximum.</param>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		public static void MinMax(Matrix matrix, out byte min, out byte max) 
        {
			Verify.Argument.IsNotNull(matrix, "matrix");

			// An empty matrix gives min and max of 0 rather than throwing.
			if (matrix.IsEmpty) {
				min = 0;
                max = 0;
				return;
			}

			byte[] data = matrix.Data;

			// Initialize with the first pixel value.
			min = data[0];
            max = data[0];
			
			// cycle through all pixel values within matrix
			for (int index = 1; index < data.Length; index++) {
				byte pixel = data[index];
				
				// Since min never exceeds max, a pixel that lowers min cannot also raise max, so
				// the else branch is enough.
				if (min > pixel) 
                {
					min = pixel;
                }
                else if (max < pixel) 
                {
                    max = pixel;
				}
			}
		}
		
		/// <summary>
		/// Searches for min and max luminance values within specified rectungular area of matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="min">Minimum.</param>
		/// <param name="max">Maximum.</param>
		/// <param name="rect">Rectangle.</param>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		public static void MinMax(Matrix matrix, out byte min, out byte max, Rectangle rect) 
        {
			Verify.Argument.IsNotNull(matrix, "matrix");

			// Right and Bottom are exclusive (X + Width, Y + Height), so a rectangle ending
			// exactly at the matrix edge passes.
			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
                throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}

			// Starting at the opposite extremes lets any pixel replace them; a rectangle with zero
			// width or height returns min 255 and max 0.
			min = 255;
            max = 0;
			
			// cycle through all rows within rectangle
			for (int x = rect.X; x < rect.X + rect.Width; x++) {
				// cycle through all columns within rectangle
				for (int y = rect.Y; y < rect.Y + rect.Height; y++) {
					byte luminance = matrix[x, y];
					
					// min ?
					if (min > luminance) {
						min = luminance;
					}
					
					// max ?
					if (max < luminance) {
						max = luminance;
					}
				}
			}
		}
		
		/// <summary>
		/// Generate luminance histogram for matrix.
		/// </summary>
		/// <param name="matrix">Matrix</param>
		/// <returns>Luminance Histogram</returns>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		public static int[] Histogram(Matrix matrix) {
			Verify.Argument.IsNotNull(matrix, "matrix");
			
			// One bin per possible byte value, so every pixel lands in a valid index.
			int[] histogram = new int[256];
			
			for (int n = 0; n < matrix.Data.Length; n++) {
				histogram[matrix.Data[n]]++;
			}
			
			return histogram;
		}
		
		/// <summary>
		/// Calcualte histogram within specified rectangle of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="rect">Rectangle</param>
		/// <returns>Histogram</returns>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		public static int[] Histogram(Matrix matrix, Rectangle rect) {
			Verify.Argument.IsNotNull(matrix, "matrix");

			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
				throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}
			
			int[] histogram = new int[256];
			
			for (int x = rect.X; x < rect.X + rect.Width; x++) {
				for (int y = rect.Y; y < rect.Y + rect.Height; y++) {
					histogram[matrix[x, y]]++;
				}
			}
			
			return histogram;
		}

		/// <summary>
		/// Computes a sum of all values in each row of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		public static int[] RowSum(Matrix matrix) {
			Verify.Argument.IsNotNull(matrix, "matrix");

			int[] rowSum = new int[matrix.Height];
			
			for (int y = 0; y < matrix.Height; y++) {
				for (int x = 0; x < matrix.Width; x++) {
					rowSum[y] += matrix[x, y];
				}
			}
			
			return rowSum;
		}
		
		/// <summary>
		/// Computes a sum of all values in each row of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="rect">Rectangle.</param>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		public static int[] RowSum(Matrix matrix, Rectangle rect) 
		{
			Verify.Argument.IsNotNull(matrix, "matrix");
			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
				throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}
			
			// The result has one entry per matrix row, not per rectangle row, so indexes stay in
			// image coordinates and rows outside the rectangle stay 0.
			int[] rowSum = new int[matrix.Height];
			
			for (int y = rect.Y; y < rect.Y + rect.Height; y++) {
				for (int x = rect.X; x < rect.X + rect.Width; x++) {
					rowSum[y] += matrix[x, y];
				}
			}
			
			return rowSum;
		}
		
		/// <summary>
		/// Computes a sum of all values in each row of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		public static int[] RowSum(BinaryMatrix matrix) 
		{	
			Verify.Argument.IsNotNull(matrix, "matrix");
			
			int[] rowSum = new int[matrix.Height];
			
			for (int y = 0; y < matrix.Height; y++) 
			{
				for (int x = 0; x < matrix.Width; x++) 
				{
					rowSum[y] += matrix[x, y] ? 1 : 0;
				}
			}
			
			return rowSum;
		}
		
		/// <summary>
		/// Computes a sum of all values in each row of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="rect">Rectangle.</param>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		public static int[] RowSum(BinaryMatrix matrix, Rectangle rect) 
		{	
			Verify.Argument.IsNotNull(matrix, "matrix");
			
			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
				throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}
			
			int[] rowSum = new int[matrix.Height];
			
			for (int y = rect.Y; y < rect.Y + rect.Height; y++) 
			{
				for (int x = rect.X; x < rect.X + rect.Width; x++) 
				{
					rowSum[y] += matrix[x, y] ? 1 : 0;
				}
			}
			
			return rowSum;
		}
		
		/// <summary>
		/// Computes a sum of all values in each column of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		public static int[] ColSum(Matrix matrix) 
		{	
			Verify.Argument.IsNotNull(matrix, "matrix");
			
			int[] colSum = new int[matrix.Width];
			
			for (int x = 0; x < matrix.Width; x++) 
			{
				for (int y = 0; y < matrix.Height; y++) 
				{
					colSum[x] += matrix[x, y];
				}
			}
			
			return colSum;
		}
		
		/// <summary>
		/// Computes a sum of all values in each column of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="rect">Rectangle.</param>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		public static int[] ColSum(Matrix matrix, Rectangle rect) 
		{
			Verify.Argument.IsNotNull(matrix, "matrix");
			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
				throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}
			
			// One entry per matrix column, so indexes stay in image coordinates; columns outside
			// the rectangle stay 0.
			int[] colSum = new int[matrix.Width];
			
			for (int x = rect.X; x < rect.X + rect.Width; x++) 
			{
				for (int y = rect.Y; y < rect.Y + rect.Height; y++) 
				{
					colSum[x] += matrix[x, y];
				}
			}
			
			return colSum;
		}
		
		/// <summary>
		/// Computes a sum of all values in each column of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		public static int[] ColSum(BinaryMatrix matrix) 
		{	
			Verify.Argument.IsNotNull(matrix, "matrix");
			
			int[] colSum = new int[matrix.Width];
			
			for (int x = 0; x < matrix.Width; x++) 
			{
				for (int y = 0; y < matrix.Height; y++) 
				{
					colSum[x] += matrix[x, y] ? 1 : 0;
				}
			}
			
			return colSum;
		}
		
		/// <summary>
		/// Computes a sum of all values in each column of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="rect">Rectangle.</param>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		public static int[] ColSum(BinaryMatrix matrix, Rectangle rect) 
		{	
			Verify.Argument.IsNotNull(matrix, "matrix");

			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
				throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}
			
			int[] colSum = new int[matrix.Width];
			
			for (int x = rect.X; x < rect.X + rect.Width; x++) 
			{
				for (int y = rect.Y; y < rect.Y + rect.Height; y++) 
				{
					colSum[x] += matrix[x, y] ? 1 : 0;
				}
			}
			
			return colSum;
		}
		
		/// <summary>
		/// Computes mean luminance of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <returns>Mean luminance</returns>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		public static double Mean(Matrix matrix) 
		{
			Verify.Argument.IsNotNull(matrix, "matrix");

			// A long accumulator avoids int overflow on large frames; an empty matrix gives 0 /
			// 0.0, which is NaN, not an exception.
			long intensity = 0;
			for (int n = 0; n < matrix.Data.Length; n++) 
			{
				intensity += matrix.Data[n];
			}

			return intensity / (double) (matrix.Data.Length);
		}
		
		/// <summary>
		/// Computes mean luminance of matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="rect">Rectangle.</param>
		/// <returns>Mean luminance</returns>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		/// <exception cref="System.DivideByZeroException">count</exception>
		public static double Mean(Matrix matrix, Rectangle rect) 
		{
			Verify.Argument.IsNotNull(matrix, "matrix");

			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
				throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}
			
			long sum = 0;
			int count = 0;
			
			for (int x = rect.X; x < rect.X + rect.Width; x++) 
			{
				for (int y = rect.Y; y < rect.Y + rect.Height; y++) 
				{
					sum += matrix[x, y];
					count++;
				}
			}
			
			// Happens when the rectangle has zero width or height.
			if (count == 0) 
			{
				throw new DivideByZeroException("count");
			}
			
			return sum / (double) (count);
		}
		
		/// <summary>
		/// Computes image entropy of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <returns>double</returns>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		public static double Entropy(Matrix matrix) 
		{
			Verify.Argument.IsNotNull(matrix, "matrix");
			
			double q, entropy = 0d;
			
			//histogram
			var histo = Histogram(matrix);
			
			// Equals the histogram total, so each q below lies in (0, 1] and Log2(q) is at most 0,
			// hence the sign flip on return.
			int numpixels = matrix.Width * matrix.Height;
			
			//calculate entropy
			for (int i = 0; i < histo.Length; i++) 
			{
				// Empty bins are skipped because 0 * Log(0) is 0 * -Infinity, which is NaN.
				if (histo[i] != 0) 
				{
					q = (double)(histo[i]) / (double) numpixels;
					entropy += q * Math.Log(q, 2);
				}
			}
			
			// Example: half the pixels at 0 and half at 255 give -(0.5 * -1 + 0.5 * -1) = 1 bit.
			return -entropy;
		}
		
		/// <summary>
		/// Computes image entropy of matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="rect">Rectangle.</param>
		/// <returns>double</returns>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		public static double Entropy(Matrix matrix, Rectangle rect)
		{
			Verify.Argument.IsNotNull(matrix, "matrix");

			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
				throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}
			
			double q, entropy = 0d;
			
			//histogram
			var histo = Histogram(matrix, rect);
			
			int numpixels = rect.Width * rect.Height;
			
			//calculate entropy
			for (int i = 0; i < histo.Length; i++) 
			{
				if (histo[i] != 0) 
				{
					q = (double)(histo[i]) / (double) numpixels;
					entropy += q * Math.Log(q, 2);
				}
			}
			
			return -entropy;
		}
		
		/// <summary>
		/// Determine threshold for converting an intensity image to a binary image with dynamic range adjustment to sharpen binary images.
		/// Such thresholds are identified so that minFrac and maxFrac fractions of pixel saturate at low and high intensity, respectively, 
		/// inside specified rectungular area.
		/// </summary>
		/// <param name="matrix">Matrix</param>
		/// <param name="rect">Rectanle selects a rectangular block from the interior of the input matrix and calculates histogram over it.</param>
		/// <param name="minFract">Fraction of pixels at low intensity</param>
		/// <param name="maxFract">Fraction of pixels at high intensity</param>
		/// <param name="min">Minimum</param>
		/// <param name="max">Maximum</param>
		public static void StretchLim(Matrix matrix, Rectangle rect, double minFract, double maxFract, 
		                               out byte min, out byte max) {
			// Histogram checks the matrix for null and the rectangle for range.
			int[] histo = Histogram(matrix, rect);

			int numpixels = rect.Width * rect.Height;

			double count_minFract = numpixels * minFract;
			double count_maxFract = numpixels * maxFract;
			
			int sum_bot = 0;
			int lower = 0;
			// min ends one above the bin at which the low count was reached, at most 255; with
			// minFract 0 the loop never runs and min stays 0.
			while (sum_bot < count_minFract && lower < histo.Length) {
				sum_bot += histo [lower++];
			}
			min = (byte)Math.Min(lower, histo.Length - 1);
			
			int sum_upper = 0;
			int upper = histo.Length - 1;
			// Likewise max ends one below the bin that reached the high count, at least 0; with
			// maxFract 0 it stays 255.
			while (sum_upper < count_maxFract && upper >= 0) {
				sum_upper += histo [upper--];
			}
			max = (byte)Math.Max(upper, 0);
		}
		
		/// <summary>
		/// Determines a threshold value from an image using Otsu's method.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <returns>Returns threshold value using Otsu's method.</returns>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		public static byte GrayThresholdOtsu(Matrix matrix) 
		{	
			Verify.Argument.IsNotNull(matrix, "matrix");

			// Bins are shifted by one (value v is counted in bin v + 1), so index 0 stays empty
			// and Pth[0] and M[0] stay 0.
			var histo = new int[256 + 1];
			var Pth = new double[256 + 1];
			var M = new double[256 + 1];
			var Ph = new double[256 + 1];
			
			var SIG2 = new double[256 + 1];
			double textremsq;
			int omin, omax;
			
			
			for (int i = 0; i < matrix.Data.Length; i++) 
			{
				histo[matrix.Data[i] + 1]++;
			}
			
			//here we calculate normalized probability of each brightness
			for (int i = 1; i < histo.Length; i++) 
			{
				Ph[i] = (double) (histo[i]) / (matrix.Height * matrix.Width);
			}
			
			Pth[1] = Ph[1];
			
			//calculate cumulative sum of pixels
			for (int i = 2; i < histo.Length; i++) 
			{
				Pth[i] = Pth[i - 1] + Ph[i];
			}
			
			M[1] = Ph[1];
			
			for (int i = 2; i < histo.Length; i++) 
			{
				// Cumulative first moment over the shifted indexes; M[256] is the mean of the
				// whole image in that shifted scale.
				M[i] = M[i - 1] + Ph[i] * i;
			}
			
			//calculate this form
			for (int i = 0; i < histo.Length; i++) 
			{
				
				// A Pth of 0 or 1 means one class is empty; the variance is set to 0 instead of
				// dividing by zero.
				if (Pth[i] != 0 && Pth[i] != 1) 
				{
					// Between-class variance (M[256] * Pth - M)^2 / (Pth * (1 - Pth)) from Otsu's
					// method.
					SIG2[i] = ((M[256] * Pth[i] - M[i]) * (M[256] * Pth[i] - M[i])) / (Pth[i] * (1 - Pth[i]));
				} 
				
				else 
				{
					SIG2[i] = 0;
				}
			}
			
			//Find maximum disperse, therefore its index
			textremsq = SIG2[0];
			omin = 0;
			omax = 0;
			
			// omin keeps the first index of the largest variance; omax records an index whose
			// variance equals the running maximum.
			for (int i = 1; i < histo.Length; i++) 
			{
				if (textremsq == SIG2[i]) 
				{
					omax = i;
				}
				
				if(textremsq < SIG2[i]) 
				{
					textremsq = SIG2[i];
					omin = i;
				}
			}
			
			// When the maximum is tied, the midpoint of the tied indexes is used, minus 1 to undo
			// the bin shift: omin 101 and omax 105 give 102.
			if (SIG2[omin] == SIG2[omax]) 
			{
				return (byte)(((omax + omin) * 0.5) - 1.0);
			}
			
			// Minus 1 maps the shifted bin back to a brightness value.
			return (byte)(omin - 1);
		}
		
		/// <summary>
		/// Expectation
		/// </summary>
		/// <param name="matrix"></param>
		/// <returns></returns>
		private static double Expectation(Matrix matrix) 
		{
			var histo = Histogram(matrix);
			double expect = 0;
			int numpix = matrix.Data.Length;
			
			//calculate expectation
			for (int i = 0; i < histo.Length; i++) 
			{
				// Weighted histogram sum, which equals the plain mean of all pixels.
				var q = (double) (histo[i]) / (double) numpix;
				expect = expect + q * i;
			}
			
			return expect;
		}

		private static double Dispersion(Matrix matrix)
		{
			// The divisor below is Length - 1, so a one-pixel matrix is rejected.
			if (matrix.Data.Length - 1 == 0)
			{
				throw new ArgumentException("Недопустимые размеры входной матрицы.", "matrix");
			}

			double sd = 0;
			double exp = Expectation(matrix);

			for (int n = 0; n < matrix.Data.Length; n++)
			{
				sd = sd + Math.Pow((matrix.Data[n] - exp), 2);
			}

			// Sample variance: dividing by n - 1 instead of n.
			return sd / (matrix.Data.Length - 1);
		}

		/// <summary>
		/// Computes standard deviation of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <returns>double</returns>
		public static double StdDeviation(Matrix matrix) 
		{	
			return Math.Pow(Dispersion(matrix), 0.5);
		}
		
		/// <summary>
		/// Computes standard deviation of a matrix.
		/// </summary>
		/// <param name="matrix">Matrix.</param>
		/// <param name="rect">Rectangle</param>
		/// <returns>double</returns>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		public static double StdDeviation(Matrix matrix, Rectangle rect) 
		{
			if (matrix == null)
			{
				throw new ArgumentNullException("matrix");
			}

			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
				throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}

			// The rectangle is copied into a matrix of its own size so the whole-matrix Dispersion
			// measures only that region.
			var f = new Matrix(rect.Width, rect.Height);
			matrix.CopyTo(f, rect);
			
			return Math.Pow(Dispersion(f), 0.5);
		}

		/// <summary>
		/// СountSort.
		/// </summary>
		private static int[] CountSort(Matrix matrix) 
		{
			var mc = new int[256]; //количество
			var arr = new int[matrix.Data.Length];
			
			for (int i = 0; i <= 255; i++) 
			{
				mc[i] = 0;
			}
			
			for (int n = 0; n < matrix.Data.Length; n++) 
			{
				mc[matrix.Data[n]]++;
			}

			// After the prefix sum, mc[v] counts pixels with value at most v, so the last free
			// slot for v is mc[v] - 1.
			for (int i = 1; i <= 255; i++) 
			{
				mc[i] = mc[i] + mc[i - 1];
			}

			// Each placement decrements mc[v], so the slots for a value fill from the end toward
			// the front.
			for (int k = matrix.Data.Length - 1; k >= 0; k--) 
			{
				arr[mc[(int)matrix.Data[k]] - 1] = matrix.Data[k];
				mc[matrix.Data[k]]--;
			}
			
			return arr;
		}

		/// <summary>
		/// Computes median luminance of a matrix.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		public static double Median(Matrix matrix) 
		{
			Verify.Argument.IsNotNull(matrix, "matrix");

			int[] ps = CountSort(matrix);

			// Odd length takes the middle element; for example length 5 gives index 2.
			if (ps.Length % 2 != 0) 
			{
				return ps[(int)Math.Floor(ps.Length / 2.0)];
			}
			
			// Even length averages the two middle elements; for example length 4 averages indexes
			// 1 and 2.
			int a = (int)Math.Floor((ps.Length / 2.0) - 1);
			int b = (int)Math.Floor(ps.Length / 2.0);
			
			return (ps[a] + ps[b]) / 2.0;
		}
		
		
		/// <summary>
		/// Computes median luminance of a matrix.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">matrix</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">rect</exception>
		public static double Median(Matrix matrix, Rectangle rect) 
		{
			Verify.Argument.IsNotNull(matrix, "matrix");
			if (rect.Left < 0 || rect.Top < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height) {
				throw new ArgumentOutOfRangeException("rect", "Rectangle out of range");
			}
			
			var f = new Matrix(rect.Width, rect.Height);
			matrix.CopyTo(f, rect);
			
			return Median(f);
		}
	}
}
