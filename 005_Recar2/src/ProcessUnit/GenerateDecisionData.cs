/*
 * Carries an optional user data reference into decision generation; the reference may be null.
 */
using Dalledor;
using Dalledor.Framework;

namespace Recar2.ProcessUnit
{
    public sealed class GenerateDecisionData
    {
        #region Properties
        [CanBeNull]
        public IReadOnlyReference<object> UserData { get; }
        #endregion

        #region Constructor Distructor
        public GenerateDecisionData(IReadOnlyReference<object> userData = null)
        {
            UserData = userData;
        }
        #endregion
    }
}
