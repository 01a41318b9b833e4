using Dalledor.Reflection;
using Dalledor.Setup.Controls;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings
{
    /// <summary>
    /// Provides several basic properties for description of an action.
    /// </summary>
    public abstract class BaseAction : BaseParameter, IAction, INamedParameter
    {
        /// <summary>
        /// Performs an action.
        /// </summary>
        public abstract void Perform();

        /// <summary>
        /// Initializes a new instance of <see cref="BaseAction"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="displayName">Display name.</param>
        /// <param name="category">Category.</param>
        /// <param name="advanced">True if it is an advanced action.</param>
        protected BaseAction(string name, string displayName, SettingCategory category, bool advanced)
            : base(name, displayName, category, advanced)
        { }
    }
}
