namespace Recar2.Algorithms;

/// <summary>
/// Интерфейс для получения и управления моделями распознавательных моделей на OpenVINO.
/// </summary>
public interface IOpenVinoModelsProvider
{
	/// <summary>
	/// Получить модель по ID.
	/// </summary>
	/// <param name="id">ID модели.</param>
	/// <returns>Описание модели.</returns>
	OpenVinoModel GetModel(string id);

	/// <summary>
	/// Получить список всех доступных моделей.
	/// </summary>
	/// <returns>Коллекция описаний моделей.</returns>
	IEnumerable<OpenVinoModel> GetModels();

	/// <summary>
	/// Получить список ID всех доступных моделей.
	/// </summary>
	/// <returns>Коллекция ID моделей.</returns>
	IEnumerable<string> GetIdModels();

	/// <summary>
	/// Получить весовой коэффициент модели по ID.
	/// </summary>
	/// <param name="id">ID модели.</param>
	/// <returns>Весовой коэффициент модели.</returns>
	float GetWeight(string id);
}
