using Dalledor.Verify;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Представляет привязку настройки типа <typeparamref name="T" />в одном направлении.
	/// </summary>
	/// <typeparam name="T">Тип привязки.</typeparam>
	/// <seealso cref="BasePullBinding{TSourceValue,TTargetValue}" />
	public class PullBinding<T> : BasePullBinding<T, T>
	{
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="PullBinding{T}" />.
		/// </summary>
		/// <param name="sourceSetting">Первая настройка.</param>
		/// <param name="targetSetting">Вторая настройка.</param>
		public PullBinding(ISetting<T> sourceSetting, ISetting<T> targetSetting)
			: base(sourceSetting, targetSetting)
		{
			// On construction Source takes Target's current value. Afterwards it follows every
			// Target change.
			Sync();
		}

		/// <summary>
		/// Возвращает значение второй настройки первой.
		/// </summary>
		/// <param name="value">Второе значение.</param>
		/// <returns>Первое значение.</returns>
		protected override T Pull(T value) => value;
	}

	/// <summary>
	/// Представляет привязку настроек типа от Т1 до Т2 в одном направлениях.
	/// </summary>
	/// <typeparam name="TSourceValue">Тип привязки из.</typeparam>
	/// <typeparam name="TTargetValue">Тип привязки к.</typeparam>
	/// <seealso cref="ISettingBinding" />
	public sealed class PullBinding<TSourceValue, TTargetValue> : BasePullBinding<TSourceValue, TTargetValue>
	{
		/// <summary>
		/// Converts a Target value into a Source value. It is the only conversion, since nothing
		/// flows back.
		/// </summary>
		private readonly PullDelegate<TSourceValue, TTargetValue> _pull;

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="BasePullBinding{TSourceValue,TTargetValue}" />.
		/// </summary>
		/// <param name="sourceSetting">Первичная настройка.</param>
		/// <param name="targetSetting">Вторичная настройка.</param>
		/// <param name="pullFunc">Преобразователь получения значения первой настройки.</param>
		public PullBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting, PullDelegate<TSourceValue, TTargetValue> pullFunc)
			: base(sourceSetting, targetSetting)
		{
			// This check runs after the base constructor has already attached the Target handler.
			Argument.IsNotNull(pullFunc, nameof(pullFunc));
			_pull = pullFunc;

			// Must follow the assignment of _pull, because Sync calls Pull, which uses it.
			Sync();
		}

		/// <summary>
		/// Возвращает значение второй настройки в первую.
		/// </summary>
		/// <param name="value">Второе значение.</param>
		/// <returns>Первое значение.</returns>
		protected override TSourceValue Pull(TTargetValue value) => _pull(value);
	}
}
