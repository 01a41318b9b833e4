namespace Dalledor.NeuroNet {
	/// <summary>
	/// Supports learning algorithms' configuration.
	/// </summary>
	public sealed class LearnParams {
		// data
		private double _nu;     // learning coefficient
		/// <summary>
		/// Momentum term; defaults to 0.01 while the learning coefficient defaults to 0.1.
		/// </summary>
		private double _mu;     // inertion coefficient
		/// <summary>
		/// Defaults to 0.0; stored and exposed here but not read by any code in this class.
		/// </summary>
		private double _maxDelta; // max new and old weights delta, not used as of v.4.0.0
		private bool _simplifiedLearning;   // simplified learning algorithm flag
		// methods
		internal LearnParams() {
			// initial values
			_nu = 0.1;
			_mu = 0.01;
			_maxDelta = 0.0;
			_simplifiedLearning = false;
		}

		#region Properties

		public double LearningCoefficient {
			get { return _nu; }
			set { _nu = value; }
		}

		public double InertionCoefficient {
			get { return _mu; }
			set { _mu = value; }
		}

		public double MaxDelta {
			get { return _maxDelta; }
			set { _maxDelta = value; }
		}

		public bool SimplifiedLearning {
			get { return _simplifiedLearning; }
			set { _simplifiedLearning = value; }
		}

		#endregion
	}
}
