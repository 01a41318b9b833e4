/*
 * Declares an event whose arguments carry one Role. The arguments' constructor rejects a null
 * role, so ModifiedRole is always set.
 */
using CarControl.Users;
using Dalledor;
using Dalledor.Events;
using System;

namespace CarControl.Events
{
	public sealed class ModifyRoleEvent : EventBase<ModifyRoleEventArgs>
	{
	}

    public sealed class ModifyRoleEventArgs : EventArgs
    {
        [NotNull]
        public Role ModifiedRole { get; }

        public ModifyRoleEventArgs(Role modifiedRole)
        {
            Verify.Argument.IsNotNull(modifiedRole, nameof(modifiedRole));
            this.ModifiedRole = modifiedRole;
        }
    }
}
