/*
 * Asynchronous startup step ordered by an integer Priority.
 */
using System.Threading.Tasks;

namespace CarControl.Services
{
    public interface IInitializationService
    {
        int Priority { get; }
        Task InitializeAsync();
    }
}
