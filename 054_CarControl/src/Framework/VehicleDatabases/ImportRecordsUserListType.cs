/*
 * Choices for how imported records are handled; Import is 0 and the rest follow as 1 to 4.
 */
namespace CarControl.Framework.VehicleDatabases
{
	public enum ImportRecordsUserListType
	{        
		Import = 0,
		
		SkippingDuplicatePlates,
		
		DubbingDuplicateNumbers,
		
		Cancel,
		
        None
	}
}
