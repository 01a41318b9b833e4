using System;
using System.IO;

namespace Dalledor.NeuroNet;

/// <summary>
/// Информация о формате данных
/// </summary>
public interface IStorageFormat 
{
    /// <summary>
    /// Создает обьект, обеспечивающий чтение данных из этого формата
    /// </summary>
    public IStorageReader CreateReader(Stream stream);
}

/// <summary>
/// Средство чтения файла нейросети
/// </summary>
public interface IStorageReader
{
    /// <summary>
    /// Читает количество нейронов в слоях
    /// </summary>
    /// <exception cref="IOException"> Ошибка чтения </exception>
    /// <exception cref="FormatException"></exception>
    public int[] ReadNeuronsCount();
    
    /// <summary>
    /// Читает обучаемые данные
    /// </summary>
    /// <exception cref="IOException"> Ошибка чтения </exception>
    public void ReadData(NeuroLayerData<double>[] layers);
    /// <summary>
    /// The array must already hold one element per layer; each element's sizes come from
    /// ReadNeuronsCount.
    /// </summary>
    public void ReadData(NeuroLayerData<float>[] layers);
}
