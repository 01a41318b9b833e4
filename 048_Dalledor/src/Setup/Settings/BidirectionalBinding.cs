using Dalledor.Verify;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Представляет привязку настройки типа <typeparamref name="T" />в двух направлениях.
	/// </summary>
	/// <typeparam name="T">Тип привязки.</typeparam>
	/// <seealso cref="BaseBidirectionalBinding{TSourceValue,TTargetValue}" />
	public class BidirectionalBinding<T> : BaseBidirectionalBinding<T, T>
	{
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="BidirectionalBinding{T}" />.
		/// </summary>
		/// <param name="sourceSetting">Первая настройка.</param>
		/// <param name="targetSetting">Вторая настройка.</param>
		public BidirectionalBinding(ISetting<T> sourceSetting, ISetting<T> targetSetting)
			: base(sourceSetting, targetSetting)
		{
			// On construction Source takes Target's current value.
			Sync();
		}

		/// <summary>
		/// Отправляет значение первой настройки во вторую.
		/// </summary>
		/// <param name="value">Первое значение.</param>
		/// <returns>Второе значение.</returns>
		protected override T Push(T value) => value;

		/// <summary>
		/// Возвращает значение второй настройки первой.
		/// </summary>
		/// <param name="value">Второе значение.</param>
		/// <returns>Первое значение.</returns>
		protected override T Pull(T value) => value;
	}

	/// <summary>
	/// Представляет привязку настроек типа от Т1 до Т2 в двух направлениях.
	/// </summary>
	/// <typeparam name="TSourceValue">Тип привязки из.</typeparam>
	/// <typeparam name="TTargetValue">Тип привязки к.</typeparam>
	/// <seealso cref="ISettingBinding" />
	public sealed class BidirectionalBinding<TSourceValue, TTargetValue> : BaseBidirectionalBinding<TSourceValue, TTargetValue>
	{
		/// <summary>
		/// _pull converts a Target value to Source, and _push converts a Source value to Target.
		/// </summary>
		private readonly PullDelegate<TSourceValue, TTargetValue> _pull;
		private readonly PushDelegate<TSourceValue, TTargetValue> _push;

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="BaseBidirectionalBinding{TSourceValue,TTargetValue}" />.
		/// </summary>
		/// <param name="sourceSetting">Первичная настройка.</param>
		/// <param name="targetSetting">Вторичная настройка.</param>
		/// <param name="pullFunc">Преобразователь получения значения первой настройки.</param>
		/// <param name="pushFunc">Преобразователь отправки значения первой настройки.</param>
		public BidirectionalBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting,
			PullDelegate<TSourceValue, TTargetValue> pullFunc, PushDelegate<TSourceValue, TTargetValue> pushFunc)
			: base(sourceSetting, targetSetting)
		{
			// These checks run after the base constructor has already attached the change
			// handlers.
			Argument.IsNotNull(pullFunc, nameof(pullFunc));
			Argument.IsNotNull(pushFunc, nameof(pushFunc));

			_pull = pullFunc;
			_push = pushFunc;

			// Must follow the delegate assignments, because Sync calls Pull, which calls _pull.
			// For example, with an int Source and a string Target, pull = s => int.Parse(s) sets
			// Source to 5 when Target holds "5".
			Sync();
		}

		/// <summary>
		/// Возвращает значение второй настройки в первую.
		/// </summary>
		/// <param name="value">Второе значение.</param>
		/// <returns>Первое значение.</returns>
		protected override TSourceValue Pull(TTargetValue value) => _pull(value);

		/// <summary>
		/// Отправляет значение первой настройки во вторую.
		/// </summary>
		/// <param name="value">Первое значение.</param>
		/// <returns>Второе значение.</returns>
		protected override TTargetValue Push(TSourceValue value) => _push(value);
	}
}
