/*
 * Adds typed members that accept a T value and return one.
 */
namespace Recar2.Algorithms.Settings;

public interface IAlgorithmSettings<T> : IAlgorithmSettings
{
    void Fetch(T parameters);
    T GetSnapshot();
}
