using System;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Строитель регистрации трафаретов в репозитории.
/// </summary>
internal interface IStencilsRepositoryBuilder
{
    /// <summary>
    /// Метод регистрирует трафарет и указанным идентификаторв в репозитории.
    /// </summary>
    /// <param name="stencil">Трафарет.</param>
    /// <param name="stencilsId">Полное имя трафарета.</param>
    void RegisterStencil(Func<IPlateControlStencil> stencil, params string[] stencilsId);
}
