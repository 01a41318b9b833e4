/*
 * Setup contract tied to an algorithm type, raising an event when a parameter value changes.
 */
using System;

namespace Dalledor.Algorithms.Setup
{
    public interface IAlgorithmSetup
    {
        event EventHandler ParamValueChanged;
        Type AlgorithmType { get; }

        void UpdateData();
        void Apply();
    }
}
