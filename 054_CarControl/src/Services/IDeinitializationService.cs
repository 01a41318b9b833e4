/*
 * Single asynchronous teardown step.
 */
using System.Threading.Tasks;

namespace CarControl.Services
{
    public interface IDeinitializationService
    {
        Task DeinitializeAsync();
    }
}
