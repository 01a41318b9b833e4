using System.Runtime;

namespace Dalledor.NeuroNet;

#pragma warning disable CS0649 // Поле не назначено и поэтому будет иметь значение, заданное по умолчанию

/// <summary>
/// Данные слоя
/// </summary>
public struct NeuroLayerData<T> where T : unmanaged
{
    /// <summary>
    /// Number of inputs to each neuron, usually the previous layer's Neurons count.
    /// </summary>
    public int InputsNum;
    public int Neurons;

    /// <summary>
    /// Веса нейронов
    /// </summary>
    public unsafe T** WeightsArr;

    /// <summary>
    /// Активности нейронов
    /// </summary>
    public unsafe T* Activities;
}

/// <summary>
/// Training-only buffers, used during LearnCycle; PrevSigma keeps the previous step's deltas for
/// the mu term.
/// </summary>
public struct NeuroLayerTeachData<T> where T : unmanaged
{
    /// <summary>
    /// Предыдущая дельта-весов
    /// </summary>
    public unsafe T* PrevSigma;
 
    /// <summary>
    /// Дельта весов
    /// </summary>
    public unsafe T* Sigma;
 
    /// <summary>
    /// Дельты весов нейронов
    /// </summary>
    public unsafe T* WeightsDelta;
 
    /// <summary>
    /// Дельта активностей нейронов
    /// </summary>
    public unsafe T* ActivitiesDelta;
}

/// <summary>
/// Inputs and Outputs point to buffers that this struct does not own; whether they are shared with
/// neighbouring layers cannot be told from this struct alone.
/// </summary>
internal struct NeuroLayer<T> where T : unmanaged
{
    // Data
    public NeuroLayerData<T> Data;
    
    // Teach data
    public NeuroLayerTeachData<T> TeachData;
     
    // Выходы слоя
    public unsafe T* Outputs;

    // Входы слоя
    public unsafe T* Inputs;
}

#pragma warning restore CS0649 // Поле не назначено и поэтому будет иметь значение, заданное по умолчанию
