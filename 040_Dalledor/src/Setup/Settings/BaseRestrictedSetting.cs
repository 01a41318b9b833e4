/*
 * Builds settings whose value must be one of a fixed set of valid items, on top of BaseSetting.
 * ValidateValue accepts only members of that set, and the default control is a combo box. Saving
 * stores the identifier that GetIdentifier maps each value to, rather than the value itself. The
 * generic BaseRestrictedSetting<TValue> at the end uses each value as its own identifier.
 */
using System;
using System.Collections.Generic;
using Dalledor.Storage;
using Dalledor.Systems.Config;
using Dalledor.Setup.Controls;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// The base class for a setting that only can be one of the predefined values.
	/// </summary>
	public abstract class BaseRestrictedSetting<TValue, TIdentifier> : BaseSetting<TValue>, IRestrictedSetting<TValue> {

		/// <summary>
		/// Kept as the sequence given and enumerated again on every use, so a lazy sequence is
		/// re-evaluated each time; RaiseValidValuesUpdated lets listeners know the contents
		/// changed.
		/// </summary>
		[CLSCompliant(false)]
		protected readonly IEnumerable<TValue> _validItems;

		protected BaseRestrictedSetting(RestrictedSettingMetadata<TValue> metadata) : base(metadata) {

			// Throws when the metadata has no valid values.
			Verify.Argument.IsTrue(metadata.ValidValues != null, "metadata", "Valid values are not specified.");
			_validItems = metadata.ValidValues;
		}

		protected BaseRestrictedSetting(ISettingValueStorage<TValue> storage, string name, string displayName,
			SettingCategory category, bool advanced, TValue def, IEnumerable<TValue> validItems) :
			base(storage, name, displayName, category, advanced, def) {

			Verify.Argument.IsNotNull(validItems, "validItems");
			_validItems = validItems;
		}

		protected BaseRestrictedSetting(string name, string displayName, SettingCategory category, bool advanced,
			TValue def, IEnumerable<TValue> validItems) :
			base(name, displayName, category, advanced, def) {

			Verify.Argument.IsNotNull(validItems, "validItems");
			_validItems = validItems;
		}

		/// <summary>
		/// Returns an identifier used during serialization, stream-lining values across program restarts.
		/// </summary>
		protected abstract TIdentifier GetIdentifier(TValue value);

		/// <inheritdoc />
		public int ValidValuesCount {
			get {

				// Arrays and lists are counted directly; any other sequence is walked once in
				// full, so the cost grows with its length.
				if (_validItems is TValue[]) {
					return (_validItems as TValue[]).Length;
				}

				if (_validItems is IList<TValue>) {
					return (_validItems as IList<TValue>).Count;
				}

				int count = 0;

				foreach (TValue value in _validItems) {
					count++;
				}

				return count;
			}
		}

		/// <inheritdoc />
		public IEnumerable<object> GetValidValues() {

			// Copies into a new list of boxed items, so callers get a snapshot rather than the
			// live sequence.
			List<object> list = new List<object>();

			foreach (TValue elem in _validItems) {
				list.Add(elem);
			}

			return list;
		}

		/// <inheritdoc />
		public IEnumerable<TValue> ValidValues {
			get { return _validItems; }
		}

		/// <inheritdoc />
		public void FillValues(IList<TValue> list) {

			Verify.Argument.IsNotNull(list, "list");
			Verify.Argument.IsFalse(list.IsReadOnly, "list", "Supplied list is read-only.");

			// The list is emptied first, so it ends holding exactly the valid items in their
			// enumeration order.
			list.Clear();

			foreach (var val in _validItems) {
				list.Add(val);
			}
		}

		/// <inheritdoc />
		public TValue GetValidValue(int index) {

			// For arrays and lists an out-of-range index throws the collection's own exception;
			// only the enumeration path below throws ArgumentException, e.g. index 3 on a
			// three-item sequence walks positions 0 to 2 and falls through.
			if (_validItems is TValue[]) {
				return (_validItems as TValue[])[index];
			}

			if (_validItems is IList<TValue>) {
				return (_validItems as IList<TValue>)[index];
			}

			int pos = 0;

			foreach (var elem in _validItems) {

				if (pos == index) {
					return elem;
				}

				pos++;
			}

			throw new ArgumentException("Index is out of bounds.", "index");
		}

		/// <inheritdoc />
		public event EventHandler ValidValuesUpdated;

		/// <inheritdoc />
		public void RaiseValidValuesUpdated() {

			var handler = ValidValuesUpdated;
			if (handler != null) { handler(this, EventArgs.Empty); }
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions() {
			return ComboBoxSettingControl<TValue>.CreateSettingControlOptions();
		}

		public override bool ValidateValue(TValue value) {

			foreach (var validValue in _validItems) {

				// A null value matches only a null item; otherwise the item's Equals decides, and
				// the first equal item ends the search.
				if (value == null && validValue == null) return true;
				if (validValue != null && validValue.Equals(value)) return true;
			}

			return false;
		}

		protected override void SaveToConfigCore(IObjectStorageWriter writer, SerializationFlags flags) {

			if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue
				|| !AreEqual(_valueStorage.Value, _default)) {
				// The identifier from GetIdentifier is written in place of the value, and only
				// when saving is forced or the value differs from the default.
				TIdentifier id = GetIdentifier(_valueStorage.Value);
				writer.WriteParameter(Name, id);
			}
		}

		protected override void SaveToConfigCore(PropertyBag pb, SerializationFlags flags) {

			if (!AreEqual(_valueStorage.Value, _default) || (flags & SerializationFlags.ForceSaveDefaultValue) ==
				SerializationFlags.ForceSaveDefaultValue) {

				TIdentifier id = GetIdentifier(_valueStorage.Value);
				pb.SetValue<TIdentifier>(Name, id);
			}
		}

		protected override void SaveToConfigCore(Configuration config, string section, SerializationFlags flags) {

			// Follows the same rule as the other overloads, and also removes an existing entry
			// when the value is back at its default and saving is not forced, so the section holds
			// no stale value.
			if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue) {

				TIdentifier id = GetIdentifier(_valueStorage.Value);
				config.SetValue<TIdentifier>(section, Name, id);

			} else if (!AreEqual(_valueStorage.Value, _default)) {

				TIdentifier id = GetIdentifier(_valueStorage.Value);
				config.SetValue<TIdentifier>(section, Name, id);

			} else if (config.ParameterExists(section, Name)) {
				config.RemoveParameter(section, Name);
			}
		}

		/// <inheritdoc />
		public override string FormatValue(TValue value) {

			if (value == null) {
				return "null";
			}

			return value.ToString();
		}

		private TIdentifier GetDefaultIdentifier() {
			return GetIdentifier(Default);
		}
	}

	public abstract class BaseRestrictedSetting<TValue> : BaseRestrictedSetting<TValue, TValue> {

		protected BaseRestrictedSetting(RestrictedSettingMetadata<TValue> metadata) : base(metadata) { }

		protected BaseRestrictedSetting(ISettingValueStorage<TValue> storage, string name, string displayName,
			SettingCategory category, bool advanced, TValue def, IEnumerable<TValue> validItems) :
			base(storage, name, displayName, category, advanced, def, validItems) { }

		protected BaseRestrictedSetting(string name, string displayName, SettingCategory category, bool advanced,
			TValue def, IEnumerable<TValue> validItems) :
			base(name, displayName, category, advanced, def, validItems) { }

		/// <summary>
		/// The value serves as its own identifier, so saving writes the value unchanged.
		/// </summary>
		protected override TValue GetIdentifier(TValue value) {
			return value;
		}
	}
}
