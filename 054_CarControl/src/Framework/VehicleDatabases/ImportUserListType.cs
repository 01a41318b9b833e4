/*
 * Whether an import appends to a list or rewrites it; None is 0.
 */
namespace CarControl.Framework.VehicleDatabases
{
	public enum ImportUserListType
	{        
        None,

		Append,

        Rewrite
    }
}
