using System;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Представляет базовую привязку настроек типа от Т1 до Т2 в одном направлениях.
	/// </summary>
	/// <typeparam name="TSourceValue">Тип привязки из.</typeparam>
	/// <typeparam name="TTargetValue">Тип привязки к.</typeparam>
	/// <seealso cref="ISettingBinding" />
	public abstract class BasePullBinding<TSourceValue, TTargetValue> : ISettingBinding, IDisposable
	{
		private readonly object _sync = new();

		private bool _updating;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="BasePullBinding{TSourceValue,TTargetValue}" />.
        /// </summary>
        /// <param name="sourceSetting">Первичная настройка.</param>
        /// <param name="targetSetting">Вторичная настройка.</param>
        protected BasePullBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting)
        {
            Argument.IsNotNull(sourceSetting, nameof(sourceSetting));
            Argument.IsNotNull(targetSetting, nameof(targetSetting));
            Argument.IsFalse((object)sourceSetting == (object)targetSetting, nameof(targetSetting));

            SourceSetting = sourceSetting;
            TargetSetting = targetSetting;

            // Only Target is watched, so changes flow from Target to Source. Source changes are
            // never copied back.
            TargetSetting.ValueChanged += OnTargetSettingValueChanged;
        }

        /// <summary>
        /// Финализирует экземпляр объекта <see cref="BasePullBinding{TSourceValue,TTargetValue}" />.
        /// </summary>
        ~BasePullBinding() { Dispose(false); }

		/// <summary>
		/// Возвращает значение второй настройки в первую.
		/// </summary>
		/// <param name="value">Второе значение.</param>
		/// <returns>Первое значение.</returns>
		protected abstract TSourceValue Pull(TTargetValue value);

		/// <summary>
		/// Синхронизирует первую настройку со второй.
		/// </summary>
		protected void Sync()
		{
			// Unlike the handler, this neither locks nor checks _updating. It runs from derived
			// constructors before any change can arrive through this binding.
			SourceSetting.Value = Pull(TargetSetting.Value);
		}

		#region Event handling

		private void OnTargetSettingValueChanged(object sender, ValueChangedEventArgs<TTargetValue> e)
		{
			lock (_sync)
			{
				// Guards against re-entry when writing Source changes Target again through some
				// other link, such as a second binding.
				if (_updating)
				{
					return;
				}

				_updating = true;
				try
				{
					SourceSetting.Value = Pull(e.NewValue);
				}
				finally
				{
					_updating = false;
				}
			}
		}

		#endregion Event handling

		#region ISettingBinding

		/// <summary>
		/// Получает первичную настройку.
		/// </summary>
		protected ISetting<TSourceValue> SourceSetting { get; }

		/// <summary>
		/// Получает вторичную настройку.
		/// </summary>
		protected ISetting<TTargetValue> TargetSetting { get; }

		/// <summary>
		/// Получает первичную настройку.
		/// </summary>
		public ISetting Source => SourceSetting;

		/// <summary>
		/// Получает вторичную настройку.
		/// </summary>
		public ISetting Target => TargetSetting;

		/// <summary>
		/// Получает направление настройки.
		/// </summary>
		public BindingDirection Direction => BindingDirection.Pull;

		#endregion ISettingBinding

		#region IDisposable

		/// <summary>
		/// Only an explicit Dispose detaches the handler. The finalizer path does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				TargetSetting.ValueChanged -= OnTargetSettingValueChanged;
			}
		}

		/// <summary>
		/// Выполняет определяемые приложением задачи, связанные с удалением, высвобождением или сбросом неуправляемых ресурсов.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion IDisposable
	}
}
