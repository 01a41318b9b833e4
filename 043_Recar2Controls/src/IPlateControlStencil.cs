using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Recar2.Controls;

/// <summary>
/// Трафарет. Реализует представление образца номерного знака.
/// </summary>
public interface IPlateControlStencil
{
    /// <summary>
    /// Образец расположения символов на номерном знаке.
    /// </summary>
    string SamplePlate { get; }

    /// <summary>
    /// Метод проверяет соответствие расположения предоставленных символов номерному знаку и трафарету. При положительном результате
    /// <see cref="Draw"/> отображает данные в виде изображения.
    /// </summary>
    /// <param name="plate">Распознанный номер транспортного средства в виде строки символов.</param>
    bool Validate(string plate);

    /// <summary>
    /// Метод отображает изображение в целевом прямоугольнике и в указанном графическом контексте.
    /// </summary>
    /// <param name="gx">Графический контекст.</param>
    /// <param name="targetRect">Целевой прямоугольник.</param>
    /// <param name="plate">Распознанный номер транспортного средства в виде строки символов.</param>
    void Draw(Graphics gx, Rectangle targetRect, string plate);
}
