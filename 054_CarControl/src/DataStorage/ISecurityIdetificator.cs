/*
 * Declares one read-only Guid identifier, the element type of IUserGroup.SecuritySystemUsers.
 */
using System;

namespace CarControl.DataStorage
{
	public interface ISecurityIdetificator
	{
Guid Id{ get; }
}
}
