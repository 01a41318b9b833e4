/*
 * Holds two per-direction mappings keyed by MovementDirection. VehicleDirectionName maps each
 * direction to a display string and substitutes localized text whenever no non-empty name is
 * stored. VehicleDirections maps each direction to a VehicleDirection value, defaulting Undefined
 * to Undefined, Down to Entry and Up to Exit. Both classes offer an indexer that throws for any
 * other enum value. Both also save and load three parameters named Undefined, Down and Up.
 */
using System;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Storage;
using Recar2.Algorithms;

namespace Recar2.Core {
	using MovementDirection = Recar2.Algorithms.MovementDirection;

	/// <summary>
	/// Представляет комплект наименований направлений.
	/// </summary>
	public sealed class VehicleDirectionName {
		private string _undefined;
		private string _up;
		private string _down;

		/// <summary>
		/// The scope prefix is combined with a property name to form the lookup key, for example
		/// the scope plus "Up".
		/// </summary>
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core.VehicleDirectionName");

		private static string GetLocalizedString(string stringId, string fallback = null) {
			return Locale.Current.GetString(LocalizationScope + stringId, fallback);
		}

		/// <summary>
		/// Определяет наименование направления движения, которое не удалось определить.
		/// </summary>
		public string Undefined {
			// A null or empty backing field falls back to the localized string on every read, so a
			// locale change is picked up until an explicit name is stored.
			get { return string.IsNullOrEmpty(_undefined) ? GetLocalizedString(nameof(Undefined)) : _undefined; }
			// Null is ignored, so null cannot reset a name. Assigning an empty string is stored,
			// and the getter then falls back to localization again.
			set { if (value != null && _undefined != value) _undefined = value; }
		}

		/// <summary>
		/// Определяет наименование направления движения вверх.
		/// </summary>
		public string Up {
			get { return string.IsNullOrEmpty(_up) ? GetLocalizedString(nameof(Up)) : _up; }
			set { if (value != null && _up != value) _up = value; }
		}

		/// <summary>
		/// Определяет наименование направления движения вниз.
		/// </summary>
		public string Down {
			get { return string.IsNullOrEmpty(_down)? GetLocalizedString(nameof(Down)) : _down; }
			set { if (value != null && _down != value) _down = value; }
		}

		/// <summary>
		/// Поиск наименования направления по перечислению.
		/// </summary>
		public string this[MovementDirection movementDirection] {
			get {
				switch (movementDirection) {
					case MovementDirection.Up:
						return Up;
					case MovementDirection.Down:
						return Down;
					case MovementDirection.Undefined:
						return Undefined;
				}

				// Reached for any enum value other than the three handled above, such as an
				// out-of-range integer cast to MovementDirection.
				throw new ArgumentException("Invalid movement direction.", nameof(movementDirection));
			}

			set {
				switch (movementDirection) {
					case MovementDirection.Up:
						Up = value;
						return;
					case MovementDirection.Down:
						Down = value;
						return;
					case MovementDirection.Undefined:
						Undefined = value;
						return;
				}

				throw new ArgumentException("Invalid movement direction.", nameof(movementDirection));
			}
		}

		/// <summary>
		/// Установка наименований направлений движения.
		/// </summary>
		internal void SaveConfiguration(IObjectStorageWriter writer) {
			Verify.Argument.IsNotNull(writer, nameof(writer));


			// The getters already replace empty values with localized text, so these branches only
			// run when localization itself yields null or empty. In that case a null result is
			// ignored by the setter.
			if (string.IsNullOrEmpty(Undefined))
				Undefined = GetLocalizedString(nameof(Undefined));
			if (string.IsNullOrEmpty(Down))
				Down = GetLocalizedString(nameof(Down));
			if (string.IsNullOrEmpty(Up))
				Up = GetLocalizedString(nameof(Up));

			// The keys written here are the same keys that LoadConfiguration reads back.
			writer.WriteParameter(nameof(Undefined), Undefined);
			writer.WriteParameter(nameof(Down), Down);
			writer.WriteParameter(nameof(Up), Up);
		}

		/// <summary>
		/// Получение наименований направлений движения из конфигурации.
		/// </summary>
		internal void LoadConfiguration(IObjectStorageReader reader) {
			Verify.Argument.IsNotNull(reader, nameof(reader));


			// A missing parameter falls back to localized text. If the reader yields null, the
			// setter keeps the previous value.
			Undefined = reader.TryReadParameter(nameof(Undefined), GetLocalizedString(nameof(Undefined)));
			Down = reader.TryReadParameter(nameof(Down), GetLocalizedString(nameof(Down)));
			Up = reader.TryReadParameter(nameof(Up), GetLocalizedString(nameof(Up)));
		}

		/// <summary>
		/// Stores the current localized strings explicitly, so later reads return them even if the
		/// locale changes afterwards.
		/// </summary>
		internal void SetDefaults() {
			Undefined = GetLocalizedString(nameof(Undefined));
			Down = GetLocalizedString(nameof(Down));
			Up = GetLocalizedString(nameof(Up));
		}
	}

	/// <summary>
	/// Представляет комплект направлений.
	/// </summary>
	public sealed class VehicleDirections {
		/// <summary>
		/// Определяет направление движения, которое не удалось определить.
		/// </summary>
		public VehicleDirection Undefined { get; private set; }

		/// <summary>
		/// Определяет направление движения вверх.
		/// </summary>
		public VehicleDirection Up { get; private set; }

		/// <summary>
		/// Определяет направление движения вниз.
		/// </summary>
		public VehicleDirection Down { get; private set; }

		/// <summary>
		/// Поиск направления по его типу.
		/// </summary>
		public VehicleDirection this[MovementDirection movementDirection] {
			get {
				switch (movementDirection) {
					case MovementDirection.Up:
						return Up;

					case MovementDirection.Down:
						return Down;

					case MovementDirection.Undefined:
						return Undefined;
				}

				// Reached for any value outside the three directions handled above.
				throw new ArgumentException("Invalid movement direction.", nameof(movementDirection));
			}

			// Stores the given VehicleDirection without validating it.
			set {
				switch (movementDirection) {
					case MovementDirection.Up:
						Up = value;
						return;

					case MovementDirection.Down:
						Down = value;
						return;

					case MovementDirection.Undefined:
						Undefined = value;
						return;
				}

				throw new ArgumentException("Invalid movement direction.", nameof(movementDirection));
			}
		}

		/// <summary>
		/// Проинициализировать комлпект направлений.
		/// </summary>
		public VehicleDirections(VehicleDirection underfined, VehicleDirection up, VehicleDirection down) {
			// Values are stored exactly as passed, with no validation or defaults applied.
			Undefined = underfined;
			Up = up;
			Down = down;
		}

		/// <summary>
		/// Проинициализировать комлпект направлений.
		/// </summary>
		public VehicleDirections() {
			// Gives a new instance the same mapping as SetDefaults: Undefined to Undefined, Down
			// to Entry and Up to Exit.
			SetDefaults();
		}


		internal void SaveConfiguration(IObjectStorageWriter writer) {
			Verify.Argument.IsNotNull(writer, nameof(writer));

			writer.WriteParameter(nameof(Undefined), Undefined);
			writer.WriteParameter(nameof(Down), Down);
			writer.WriteParameter(nameof(Up), Up);

		}

		/// <summary>
		/// Получение направлений движения из конфигурации.
		/// </summary>
		internal void LoadConfiguration(IObjectStorageReader reader) {
			Verify.Argument.IsNotNull(reader, nameof(reader));


			// The fallbacks match SetDefaults, so storage that has none of these keys produces the
			// same mapping as a freshly constructed instance.
			Undefined = reader.TryReadParameter(nameof(Undefined), VehicleDirection.Undefined);
			Down = reader.TryReadParameter(nameof(Down), VehicleDirection.Entry);
			Up = reader.TryReadParameter(nameof(Up), VehicleDirection.Exit);
		}

		internal void SetDefaults() {
			Undefined = VehicleDirection.Undefined;
			Down = VehicleDirection.Entry;
			Up = VehicleDirection.Exit;
		}
	}
}
