using System;
using System.Drawing;

namespace Recar2.Algorithms.UI;

/// <summary>
/// Фабрика ImageSource, отображаемый в виджете
/// </summary>
public interface IPreviewImageSourceFactory
{
    /// <summary>
    /// Имя, которое видно в виджете
    /// </summary>
    String DisplayName { get; }

    /// <summary>
    /// Картинка в виджете ассоциированная с фабрикой и как следствием 
    /// с каждым источником данных
    /// </summary>
    Image Icon { get; }

    /// <summary>
    /// Создаст стрим, который будет отображаться в компоненте 
    /// </summary>
    ConfigurableImageSource Create(ConvenientAlgorithmSetupContext context);
}
