/*
 * Keeps the OpenVINO model settings built over an OpenVinoModelCollection and stores them through
 * the object storage writer and reader. Save writes an "OpenVinoModels" group and then an
 * "LPRNetModels" group, each holding every model's enabled flag, weight, device and device
 * parameters. Load reads both groups back and copies the values onto the OpenVinoModelInfo objects
 * the collection already enumerates, so it changes existing objects and never adds models. Apply
 * only raises ApplyRequired, and any subscriber then acts on the values.
 */
using System.Linq;
using Dalledor.Storage;
using Recar2.Models;

namespace Recar2.Core;

public sealed class OpenVinoModelsSettings
{
	/// <summary>
	/// Возникает в случае, когда требуется применить текущие значения настроек OpenVino.
	/// </summary>
	public event EventHandler ApplyRequired;

	/// <summary>
	/// Both are deferred LINQ queries over the collection, so they are re-evaluated on each
	/// enumeration. A model lands in exactly one of them: an Id containing "LPR" (case-sensitive)
	/// goes here, and any other Id goes to OpenVinoModels.
	/// </summary>
	public IEnumerable<OpenVinoModelInfo> LprNetModels { get; }
	public IEnumerable<OpenVinoModelInfo> OpenVinoModels { get; }

	/// <summary>
	/// Возвращает словарь, ключ которого это идентификатор модели, а значение - список 
	/// доступных настроенных масок этой модели.
	/// </summary>
	public IReadOnlyDictionary<string, IReadOnlyDictionary<string, IOpenVinoStencil>> StencilsCollection { get; }
	public OpenVinoModelCollection OpenVinoModelsCollection { get; }

	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="OpenVinoModelsSettings"/>.
	/// </summary>
	/// <param name="openVinoModelInfos">Коллекция настроенных моделей.</param>
	internal OpenVinoModelsSettings(OpenVinoModelCollection openVinoModelInfos) {
		Verify.Argument.IsNotNull(openVinoModelInfos, nameof(openVinoModelInfos));

		OpenVinoModelsCollection = openVinoModelInfos;

		LprNetModels = openVinoModelInfos.Where(x => x.Id.Contains("LPR"));
		OpenVinoModels = openVinoModelInfos.Where(x => !x.Id.Contains("LPR"));

		// Built once at construction from the LPR group only; ToDictionary throws if two LPR
		// models share a Description.Id.
		StencilsCollection = LprNetModels.ToDictionary(x => x.Description.Id,
													   x => x.Description.StencilsCollection);
	}

	/// <summary>
	/// Вызывает событие <see cref="ApplyRequired"/> в случае, когда текущие настройки OpenVino требуется применить.
	/// </summary>
	private void OnApplyRequired() {
		ApplyRequired?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// Применяет текущие настройки OpenVino.
	/// </summary>
	public void Apply() {
		// With no subscribers this does nothing, because the event is raised through a
		// null-conditional invoke.
		OnApplyRequired();
	}

	/// <summary>
	/// Сохраняет состояние настроек OpenVino в указанное хранилище.
	/// </summary>
	/// <param name="writer">Интерфейс записи состояния в хранилище.</param>
	public void Save(IObjectStorageWriter writer) {
		Verify.Argument.IsNotNull(writer, "writer");

		var openVinoModelsStorage = writer.BeginChildObject("OpenVinoModels");

		foreach (OpenVinoModelInfo info in OpenVinoModels) {
			var modelStorage = openVinoModelsStorage.BeginChildObject("OpenVinoModel");

			modelStorage.WriteAttribute("Id", info.Id);
			modelStorage.WriteParameter("IsEnabled", info.IsEnabled);
			modelStorage.WriteParameter("Weight", info.Weight);
			modelStorage.WriteParameter("Device", info.Device);

			// The null-conditional comparison is false both for a null dictionary and for an empty
			// one, so neither writes a "DeviceParameters" block. Load then leaves that model's
			// in-memory DeviceParameters unchanged.
			if (info.DeviceParameters?.Count > 0) {
				var deviceParamsStorage = modelStorage.BeginChildObject("DeviceParameters");
				foreach (var pair in info.DeviceParameters)
					deviceParamsStorage.WriteAttribute(pair.Key, pair.Value);
				writer.EndChildObject(deviceParamsStorage);
			}

			writer.EndChildObject(modelStorage);
		}

		writer.EndChildObject(openVinoModelsStorage);

		var lprNetStorage = writer.BeginChildObject("LPRNetModels");

		foreach (var info in LprNetModels) {
			var modelStorage = lprNetStorage.BeginChildObject("LPRNetModel");

			modelStorage.WriteAttribute("Id", info.Id);
			modelStorage.WriteParameter("IsEnabled", info.IsEnabled);
			modelStorage.WriteParameter("Weight", info.Weight);
			modelStorage.WriteParameter("Device", info.Device);

			if (info.DeviceParameters?.Count > 0) {
				var deviceParamsStorage = modelStorage.BeginChildObject("DeviceParameters");
				foreach (var pair in info.DeviceParameters)
					deviceParamsStorage.WriteAttribute(pair.Key, pair.Value);
				writer.EndChildObject(deviceParamsStorage);
			}

			writer.EndChildObject(modelStorage);
		}

		writer.EndChildObject(lprNetStorage);
	}

	/// <summary>
	/// Загружает состояние настроек OpenVino из хранилища.
	/// </summary>
	/// <param name="reader">Интерфейс чтения состояния из хранилища.</param>
	public void Load(IObjectStorageReader reader) {
		Verify.Argument.IsNotNull(reader, "reader");

		// A missing group is skipped, so storage that lacks "LPRNetModels" loads only the other
		// group.
		IObjectStorageReader storage = reader.TryGetChildStorage("OpenVinoModels");
		if (storage != null) {
			foreach (IObjectStorageReader childStorage in storage.GetChildStorages()) {
				string modelId = childStorage.ReadAttribute<string>("Id");
				// Entries are matched by exact, case-sensitive Id equality against the models
				// already present. An entry whose Id matches no model is ignored, and a model
				// without an entry keeps its current values.
				OpenVinoModelInfo info = OpenVinoModels.FirstOrDefault(m => m.Id == modelId);
				if (info is not null) {
					// IsEnabled and Weight are read with ReadParameter and no fallback, unlike
					// Device, which passes "CPU" as its fallback value.
					info.IsEnabled = childStorage.ReadParameter<bool>("IsEnabled");
					info.Weight = childStorage.ReadParameter<float>("Weight");
					info.Device = childStorage.TryReadParameter<string>("Device", "Value", "CPU");

					if (childStorage.ChildStorageExists("DeviceParameters")) {
						Dictionary<string, string> dictionary = new Dictionary<string, string>();
						IObjectStorageReader paramStorage = childStorage.GetChildStorage("DeviceParameters");

						foreach (string key in paramStorage.GetAttributes()) {
							string value = paramStorage.TryReadAttribute<string>(key, (string)null);
							dictionary.Add(key, value);
						}

						// The dictionary is replaced as a whole rather than merged, so a key that
						// is absent from storage disappears from the model after loading.
						info.DeviceParameters = dictionary;
					}
				}
			}
		}

		storage = reader.TryGetChildStorage("LPRNetModels");
		if (storage != null) {
			foreach (IObjectStorageReader childStorage in storage.GetChildStorages()) {
				string modelId = childStorage.ReadAttribute<string>("Id");
				// Matching here looks only among LPR models, so an LPR Id stored under
				// "OpenVinoModels" is never applied, and the reverse also holds.
				OpenVinoModelInfo info = LprNetModels.FirstOrDefault(m => m.Id == modelId);
				if (info is not null) {
					info.IsEnabled = childStorage.ReadParameter<bool>("IsEnabled");
					info.Weight = childStorage.ReadParameter<float>("Weight");
					info.Device = childStorage.TryReadParameter<string>("Device", "Value", "CPU");

					if (childStorage.ChildStorageExists("DeviceParameters")) {
						Dictionary<string, string> dictionary = new Dictionary<string, string>();
						IObjectStorageReader paramStorage = childStorage.GetChildStorage("DeviceParameters");

						foreach (string key in paramStorage.GetAttributes()) {
							string value = paramStorage.TryReadAttribute<string>(key, (string)null);
							dictionary.Add(key, value);
						}

						info.DeviceParameters = dictionary;
					}
				}
			}
		}
	}
}
