using System.Threading.Tasks;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// The answers of the wizard steps that need no waiting, made once.
    /// </summary>
    internal static class CompletedTasks
    {
        public static Task<bool> True { get; } = Task.FromResult(true);

        public static Task<bool> False { get; } = Task.FromResult(false);
    }
}
