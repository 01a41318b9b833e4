/*
 * Holds a pair of optional place values, a new count and a new offset, both nullable so either one
 * can stay null.
 */
namespace CarControl.DataStorage
{
    public class AllecatedTerritoryPlaceModification
    {
        public int? NewPlacesCount
        {
            get; set;
        }

        public int? NewPlacesOffset
        {
            get; set;
        }
    }
}
