/*
 * Keeps a running mean of probabilities: the constructor records the first one, Add accumulates
 * sum and count, and Probability divides them, so 0.2 and 0.6 give 0.4.
 */
namespace Recar2.Algorithms
{
	internal sealed class CharData
	{
		public CharData(double p)
		{
			Add(p);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000}", Probability);
		}

		public void Add(double probability)
		{
			Dalledor.Verify.Argument.IsInRange(0, probability, 1, "probability");

			Sum += probability;
			Count = Count + 1;
		}

		// Properties
		public double Sum { get; private set; }
		public int Count { get; private set; }
		public double Probability
		{
			get 
			{ 
				// A zero count yields 0 instead of dividing by zero.
				return Count != 0 ? Sum / Count: 0;
			}
		}
	}
}
