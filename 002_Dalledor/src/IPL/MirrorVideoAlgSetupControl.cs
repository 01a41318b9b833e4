/*
 * Settings panel for the frame-mirroring preprocessing algorithm. Two check boxes edit a private
 * clone of the algorithm's configuration, and the algorithm sees the changes only on apply.
 * InternalUpdateControl shows the clone in the boxes, InternalApply reads the boxes back into the
 * clone and gives the algorithm another Clone() of it, and InternalSetDefaults resets the clone
 * and shows it again. Each box's CheckedChanged goes through OnModify to Modify.
 */
using System;
using System.Windows.Forms;
using Dalledor.IPL.Settings;
using Dalledor.Setup;
using Dalledor.Verify;

namespace Dalledor.IPL
{
    /// <summary>
    /// Класс настроек алгоритма предобработки зеркально отражающий видеокадра.
    /// </summary>
    internal partial class MirrorVideoAlgSetupControl : CommonSetupControl
    {
        /// <summary>
        /// Алгоритм для настройки.
        /// </summary>
        private readonly VideoMirrorAlg _alg;

        /// <summary>
        /// Конфигурация алгоритма.
        /// </summary>
        private readonly VideoMirrorAlgConfiguration _configuration;

        /// <summary>
        /// Возвращает является ли возможным использование настроек по умолчанию.
        /// </summary>
        public override bool SupportsSetDefaults => true;

        public MirrorVideoAlgSetupControl(VideoMirrorAlg alg)
        {
            Argument.IsNotNull(alg, nameof(alg));

            InitializeComponent();
            _alg = alg;
            Text = @"Зеркало";
            // The clone is taken only here; later updates show this copy and do not re-read the
            // algorithm's configuration.
            _configuration = alg.Configuration.Clone();
        }

        protected override void InternalUpdateControl()
        {
            _chkHMir.Checked = _configuration.IsMirrorHorizontally;
            _chkVMir.Checked = _configuration.IsMirrorVertically;
        }

        protected override bool InternalApply()
        {
            _configuration.IsMirrorHorizontally = _chkHMir.Checked;
            _configuration.IsMirrorVertically = _chkVMir.Checked;
            // Handing over a further Clone() keeps the panel's working copy apart from the object
            // the algorithm holds.
            _alg.Configuration = _configuration.Clone();

            return true;
        }

        protected override void InternalSetDefaults()
        {
            _configuration.SetDefaults();
            InternalUpdateControl();
        }

        private void OnModify(object sender, EventArgs e)
        {
            Modify();
        }
    }
}
