/*
 * Carries a TaskScheduler and the metadata writer and reader shared by conditions and actions
 * during one trigger run.
 */
using System.Threading.Tasks;

namespace CarControl.Framework.Triggers
{
    public interface ITriggerContext
    {
        TaskScheduler TaskScheduler { get; }

        ITriggerMetadataWriter TriggerMetadataWriter { get; }

        ITriggerMetadataReader TriggerMetadataReader { get; }
    }
}
