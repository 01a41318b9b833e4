using System;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Представляет базовую реализацию для привязки настроек типа от Т1 до Т2 в двух направлениях.
	/// </summary>
	/// <typeparam name="TSourceValue">Тип привязки из.</typeparam>
	/// <typeparam name="TTargetValue">Тип привязки к.</typeparam>
	/// <seealso cref="ISettingBinding" />
	public abstract class BaseBidirectionalBinding<TSourceValue, TTargetValue> : ISettingBinding, IDisposable
	{
		/// <summary>
		/// Shared by Sync and both change handlers, so only one update runs at a time.
		/// </summary>
		private readonly object _sync = new();

		/// <summary>
		/// True while this binding is writing one side. It stops the echo: writing Target raises
		/// Target's ValueChanged, which would otherwise write Source back.
		/// </summary>
		private bool _updating;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="BaseBidirectionalBinding{TSourceValue,TTargetValue}" />.
        /// </summary>
        /// <param name="sourceSetting">Первичная настройка.</param>
        /// <param name="targetSetting">Вторичная настройка.</param>
        protected BaseBidirectionalBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting)
        {
            Argument.IsNotNull(sourceSetting, nameof(sourceSetting));
            Argument.IsNotNull(targetSetting, nameof(targetSetting));
            // The same instance would be bound to itself.
            Argument.IsFalse((object)sourceSetting == (object)targetSetting, nameof(targetSetting));

            SourceSetting = sourceSetting;
            TargetSetting = targetSetting;

            // Handlers are attached here. The first Sync is left to derived constructors so their
            // converters are set before Pull is called.
            SourceSetting.ValueChanged += OnSourceSettingValueChanged;
            TargetSetting.ValueChanged += OnTargetSettingValueChanged;
        }

        /// <summary>
        /// Финализирует экземпляр объекта <see cref="BaseBidirectionalBinding{TSourceValue,TTargetValue}" />.
        /// </summary>
        ~BaseBidirectionalBinding() { Dispose(false); }

		/// <summary>
		/// Преобразует значение из 1го типа во 2й.
		/// </summary>
		/// <param name="value">1й тип.</param>
		/// <returns>2й тип.</returns>
		protected abstract TTargetValue Push(TSourceValue value);

		/// <summary>
		/// Преобразует значение из 2го типа в 1й.
		/// </summary>
		/// <param name="value">2й тип.</param>
		/// <returns>1й тип.</returns>
		protected abstract TSourceValue Pull(TTargetValue value);

		/// <summary>
		/// Синхронизирует первую настройку со второй.
		/// </summary>
		protected void Sync()
		{
			// Target wins at start: Source receives the converted Target value.
			lock (_sync)
			{
				if (_updating)
				{
					return;
				}

				_updating = true;
				SourceSetting.Value = Pull(TargetSetting.Value);
				_updating = false;
			}
		}

		#region Event handling

		private void OnSourceSettingValueChanged(object sender, ValueChangedEventArgs<TSourceValue> e)
		{
			lock (_sync)
			{
				if (_updating)
				{
					return;
				}

				_updating = true;
				// The Target change this raises on the same thread re-enters the lock, because
				// Monitor locks are re-entrant. It then returns on _updating.
				try
				{
					TargetSetting.Value = Push(e.NewValue);
				}
				finally
				{
					_updating = false;
				}
			}
		}

		private void OnTargetSettingValueChanged(object sender, ValueChangedEventArgs<TTargetValue> e)
		{
			lock (_sync)
			{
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
		public BindingDirection Direction => BindingDirection.Bidirectional;

		#endregion ISettingBinding

		#region IDisposable

		/// <summary>
		/// Only an explicit Dispose detaches the handlers. The finalizer path does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				SourceSetting.ValueChanged -= OnSourceSettingValueChanged;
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
