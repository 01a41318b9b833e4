using Dalledor;
using Dalledor.AppServices;
using Dalledor.Setup;
using Recar2.Algorithms.Settings;

namespace Recar2.Algorithms.UI;

/// <summary>
/// Контрол для отображения алгоритмических настроек
/// </summary>
public class AlgorithmSettingsControl<T> : SettingsSetupControl
    where T: class
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parametersSource">Источник параметров</param>
    /// <param name="algorithmSettings">Настройки</param>
    public AlgorithmSettingsControl(IParametersSource<T> parametersSource, IAlgorithmSettings<T> algorithmSettings)
        : base(algorithmSettings.Settings)
    {
        Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));
        Verify.Argument.IsNotNull(algorithmSettings, nameof(algorithmSettings));

        ParametersSource = parametersSource;
        AlgorithmSettings = algorithmSettings;
    }

    /// <summary>
    /// Источник параметров
    /// </summary>
    [NotNull]
    private IParametersSource<T> ParametersSource { get; }

    /// <summary>
    /// Алгоритмические настройки
    /// </summary>
    [NotNull]
    private IAlgorithmSettings<T> AlgorithmSettings { get; }

    /// <summary>
    /// Обновить контрол
    /// </summary>
    protected override void InternalUpdateControl()
    {
        // The settings are refilled from the current source parameters first, so the base update
        // shows them in the editors.
        AlgorithmSettings.Fetch(ParametersSource.Parameters);

        base.InternalUpdateControl();
    }

    /// <summary>
    /// Применить настройки
    /// </summary>
    protected override bool InternalApply()
    {
        // Parameters are replaced before the base apply runs, so they change even when it returns
        // false.
        ParametersSource.Parameters = AlgorithmSettings.GetSnapshot();
        return base.InternalApply();
    }
}
