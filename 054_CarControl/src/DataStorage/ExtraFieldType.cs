/*
 * The value kinds an extra field can hold: String, Enumerable, Decimal, Integer, Double.
 */
namespace CarControl.DataStorage
{
    public enum ExtraFieldType
    {
        String,
        Enumerable,
        Decimal,
        Integer,
        Double
    }
}
