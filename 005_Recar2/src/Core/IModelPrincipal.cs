using Recar2.Models;

namespace Recar2.Core
{
    /// <summary>
    /// Сущность Principal (в смысле принципала) для обращения к моделям.
    /// Юзаеться в ProcessUnit для получения декодеров.
    /// </summary>
    public interface IModelPrincipal
    {
        /// <summary>
        /// Separate overloads are needed because ModelDescription and OpenVinoModelDescription are
        /// checked independently.
        /// </summary>
        bool HasPermissionFor(ModelDescription modelDescription);
        bool HasPermissionFor(OpenVinoModelDescription modelDescription);
    }
}
