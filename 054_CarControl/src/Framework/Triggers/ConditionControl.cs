/*
 * Builds a WinForms control with an 18-pixel header row showing the condition icon and the
 * factory's display name. If the configurable object passed in is also a Control, it is stacked
 * under that header and the host grows by its height. Configuration asks that object for a new
 * configuration on every read and casts it, so it yields null when the result is not a condition
 * configuration.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Verify;
using Dalledor;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Конфигурационный элемент управления для триггера.
    /// </summary>
    public partial class ConditionControl : UserControl
    {
        /// <summary>
        /// Конфигурируемый контрол условия.
        /// </summary>
        private readonly IConfigurableControl _conditionConfiguration;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="configurableControl">Конфигурируемый контрол.</param>
        /// <param name="conditionFactory">Фабрика условий.</param>
        public ConditionControl([NotNull]IConfigurableControl configurableControl, [NotNull] IConditionFactory conditionFactory)
        {
            // Both arguments are checked before any layout work, so a null cannot leave a
            // half-built control behind.
            Argument.IsNotNull(conditionFactory, "conditionFactory");
            Argument.IsNotNull(configurableControl, "configurableControl");

            _conditionConfiguration = configurableControl;

            ConditionFactory = conditionFactory;

            InitializeComponent();
            Font = SystemFonts.MessageBoxFont;

            _pbConditionIcon.Image = global::CarControl.Framework.Triggers.Resources.TriggersResources.ImgCondition;
            _lblConditionName.Text = ConditionFactory.DisplayName.Value;

            var c = _conditionConfiguration as Control;
            if (c != null)
            {
                // The height is captured before growing the host so the child's Top lands exactly
                // at the header's bottom, e.g. 18 + a 100-pixel child gives a 118-pixel host with
                // the child at Top 18.
                var height = Height;
                Height += c.Height;

                c.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                // The 15-pixel left offset plus width Width - 15 keeps the child's right edge
                // flush with the host, and the Right anchor keeps it stretching on resize.
                c.Width = Width - 15;
                c.Left = 15;
                c.Top = height;
                c.Parent = this;
            }
        }

        /// <summary>
        /// Конфигурация, созданная по состоянию контрола.
        /// </summary>
        public IConditionConfiguration Configuration
        {
            get { return _conditionConfiguration.CreateConfiguration() as IConditionConfiguration; }
        }

        /// <summary>
        /// Фабрика условий.
        /// </summary>
        public IConditionFactory ConditionFactory { get; }
    }
}
