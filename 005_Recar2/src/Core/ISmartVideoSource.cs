/*
 * Contract for video sources that raise an event for recognized numbers.
 */
using System;

using Dalledor;

namespace Recar2.Core
{
    public interface ISmartVideoSource
    {
        event EventHandler<RecognizedEventArgsVS> NumberRecognized;
    }
}
