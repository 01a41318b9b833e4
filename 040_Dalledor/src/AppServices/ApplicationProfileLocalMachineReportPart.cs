/*
 * Profile report part that writes only the local-machine root. Because no other root shares its
 * entries, it names them under a plain Profile prefix with no usage segment.
 */
using Dalledor.Diagnostics.Logs;

namespace Dalledor.AppServices
{
    public class ApplicationProfileLocalMachineReportPart : ApplicationProfileReportPart
    {
        public ApplicationProfileLocalMachineReportPart(IApplicationProfileService applicationProfileService)
            : base(applicationProfileService)
        {
        }

        protected override bool ShouldWriteRoot(IApplicationProfileRoot root)
        {
            return root.Usage == ApplicationProfileRootUsage.LocalMachine;
        }

        protected override string GetEntryRootName(IApplicationProfileRoot root)
        {
            return "Profile";
        }
    }
}
