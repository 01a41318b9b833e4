using Recar2.Algorithms;

namespace Recar2.ProcessUnit
{
	/// <summary>
	/// Фиксация проезда по внешнему плч
	/// </summary>
	internal sealed class ExternalMotionAlg
	{
		/// <summary>
		/// The state starts as false, so an initial true gives Start and an initial false gives
		/// NotPresent.
		/// </summary>
		public DetectionResult Detect ( bool externalHasMotion)
		{
		    // если ничего не поменялось, возвращаем текущее сотояние
		    if ( externalHasMotion == _prevHasMotion)
		        return externalHasMotion ? DetectionResult.Present : DetectionResult.NotPresent;
		    // здесь все что угодно кроме нет изменений
		    _prevHasMotion = externalHasMotion;
		    // Start or End is returned only once per change; repeated equal inputs give Present or
		    // NotPresent.
		    return externalHasMotion ? DetectionResult.Start : DetectionResult.End;
		}

        #region field contract

		private bool _prevHasMotion;

		#endregion
	} // ExternalMotionAlg
}
