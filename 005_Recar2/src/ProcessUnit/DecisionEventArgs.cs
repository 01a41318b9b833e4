using System;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Verify;
using Recar2.Algorithms;
using Recar2.Core;

namespace Recar2.ProcessUnit
{
	/// <summary>
	/// Аргументы события, связанного с новым решением (отъезд транспортного средства)
	/// </summary>
	public sealed class DecisionEventArgs: EventArgs
	{
	    /// <summary>
	    /// Решение
	    /// </summary>
	    public IReadOnlyReference <Decision> Decision => _decisionReference;

	    /// <summary>
	    /// Данные о транспортном средстве
	    /// </summary>
	    public VehicleData VehicleData { get; }

	    /// <summary>
	    /// Результаты обнаружения спец-транспорта
	    /// </summary>
        public SpecialTransportData SpecialTransportResult { get; }


	    /// <summary>
		/// конструктор (инициализация)
		/// </summary>
		/// <param name="decisionReference">решение</param>
		/// <param name="vehicleData">данные о тс</param>
        /// <param name="specialTransportResult">данные о наличии спец-транспорта</param>
		public DecisionEventArgs (Reference <Decision> decisionReference, VehicleData vehicleData, SpecialTransportData specialTransportResult)
		{
		    // The specialTransportResult argument is not checked, so SpecialTransportResult may be
		    // null while the other two never are.
		    Argument.IsNotNull ( decisionReference, nameof (decisionReference));
            Argument.IsNotNull ( vehicleData, nameof (vehicleData));
		    // The reference is kept so that Cleanup can dispose it; subscribers see it only
		    // through the read-only Decision property.
		    _decisionReference = decisionReference;
		    VehicleData = vehicleData;
            SpecialTransportResult = specialTransportResult;
		} // DecisionEventArgs


        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
	    internal void Cleanup()
	    {
            // не изменилась ссылка, по этому можно здесь зачистить
            _decisionReference.Dispose ();
        } // Cleanup

		#region field contract

		/// <summary>
		/// This instance is disposed by Cleanup, so the decision must not be used through these
		/// args after that call.
		/// </summary>
		private readonly Reference <Decision> _decisionReference;

		#endregion
	} // DecisionEventArgs
}
