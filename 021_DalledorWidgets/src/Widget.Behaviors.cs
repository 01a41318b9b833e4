namespace Dalledor.Widgets
{
    /// <summary>
    /// The rest of Widget (040_Dalledor/src/Widgets/Widget.cs) that this part's behaviors need: the
    /// collection that attaches a behavior to its widget (see WidgetBehaviorsCollection).
    /// </summary>
    partial class Widget
    {
        private WidgetBehaviorsCollection _behaviors;

        /// <summary>
        /// Behaviors attached to this widget; adding one attaches it, removing it detaches it.
        /// </summary>
        public WidgetBehaviorsCollection Behaviors => _behaviors ?? (_behaviors = new WidgetBehaviorsCollection(this));
    }
}
