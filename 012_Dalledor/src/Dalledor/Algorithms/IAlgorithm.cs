/*
 * Declares what every algorithm exposes: a settable active switch, its settings, version, name and
 * description.
 */
using System;
using System.Collections.Generic;
using Dalledor.Setup.Settings;

namespace Dalledor.Algorithms
{
    public interface IAlgorithm
    {
        bool Active { get; set; }
        IEnumerable<IGeneralSetting> Settings { get; }
        Version Version { get; }
        string Name { get; }
        string Description { get; }
    }
}
