using System;

namespace Dalledor.NeuroNet;

/// <summary>
/// Предоставляет средства для создания <see cref="INeuroNet{T}"/>
/// </summary>
/// <typeparam name="T">Обрабатываемый тип данных</typeparam>
public interface INeuroNetFactory<T> where T : unmanaged
{
    /// <summary>
    /// Необходимое выравнивание каждого слоя
    /// </summary>
    public int RequiredDataAlignment { get; }

    /// <summary>
    /// Доступность создаваемых <see cref="INeuroNet{T}"/>
    /// </summary>
    public bool IsSupported { get; }

    /// <summary>
    /// Создает <see cref="INeuroNet{T}"/>
    /// </summary>
    /// <exception cref="NotSupportedException">Запрошенная версия нейросети не поддерживается на платформе</exception>
    public INeuroNet<T> Create(NeuroData<T> data);
}

/// <summary>
/// API нейросети
/// </summary>
/// <typeparam name="T">Обрабатываемый тип данных</typeparam>
public unsafe interface INeuroNet<T> : IDisposable where T : unmanaged
{
    public int InputsCount { get; }
    public int OutputsCount { get; }

    /// <summary>
    /// Input length must be InputsCount and output length OutputsCount; the pointer overload trusts
    /// the caller for both sizes.
    /// </summary>
    public void Propagate(ReadOnlySpan<T> input, Span<T> output);
    public void Propagate(T* input, T* output);
    
    /// <summary>
    /// Runs the same forward pass as Propagate under a separate name; callers choose between the
    /// two.
    /// </summary>
    public void PropagatePure(ReadOnlySpan<T> input, Span<T> output);
    public void PropagatePure(T* input, T* output);

    /// <summary>
    /// Runs one training step on a single sample and returns a value of T, with nu and mu as the
    /// step coefficients.
    /// </summary>
    public T LearnCycle(ReadOnlySpan<T> input, ReadOnlySpan<T> output, T maxDelta, T nu, T mu);
    public  T LearnCycle(T* input, T* output, T maxDelta, T nu, T mu);

    /// <summary>
    /// Like LearnCycle, but takes no maxDelta limit.
    /// </summary>
    public T LearnCycleSimplified(ReadOnlySpan<T> input, ReadOnlySpan<T> output, T nu, T mu);
    public T LearnCycleSimplified(T* input, T* output, T nu, T mu);
}
