/*
 * Holds the delimiter used for a substring query. It defaults to a single space and may be empty,
 * but not null.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public class QueryAsSubstringOfFieldFilter
    {
        [NotNull]
        public string Delimeter { get; }

        public QueryAsSubstringOfFieldFilter(string delimeter = " ")
        {
            Verify.Argument.IsNotNull(delimeter, nameof(delimeter));

            Delimeter = delimeter;
        }
    }
}
