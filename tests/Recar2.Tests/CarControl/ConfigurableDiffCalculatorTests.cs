/*
 * Checks that the calculator adds a cost for each differing position, using a configured pair cost
 * where one is set, and that it rejects a negative default cost.
 */
using System;
using CarControl.Services;
using Xunit;

namespace Recar2.Tests.CarControl
{
	public class ConfigurableDiffCalculatorTests
	{
		[Fact]
		public void SumsConfiguredAndDefaultCostsOfDifferingPositions()
		{
			var calculator = new ConfigurableDiffCalculator();
			calculator['O', '0'] = 0.2;

			// The expected 1.7 is the configured 0.2 for '0' against 'O' plus 1.5 for 'B' against
			// 'C'.
			Assert.Equal(1.7, calculator.CalculateDiff("A0B", "AOC"), 6);
			Assert.Equal(double.MaxValue, calculator.CalculateDiff("A0B", "A0"));
		}

		[Fact]
		public void RejectsNegativeCost()
		{
			var calculator = new ConfigurableDiffCalculator();

			Assert.Throws<ArgumentOutOfRangeException>(() => calculator.DefaultDistance = -1);
		}
	}
}
