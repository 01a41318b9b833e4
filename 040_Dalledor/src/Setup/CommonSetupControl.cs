using System;
using System.ComponentModel;
using System.Windows.Forms;
using F=Dalledor.Framework;

namespace Dalledor.Setup
{
    /// <summary>
    /// Представляет пользовательский элемент управления, предназначенный для настройки какого-либо параметра.
    /// </summary>
    public class CommonSetupControl : UserControl, ISetupControl
    {
        /// <summary>
        /// Nesting counter for SuspendModify; Modify is ignored while it is nonzero. Calls must
        /// pair up, which the lifecycle wrappers ensure in finally blocks.
        /// </summary>
        private int _suspendedModify;

        /// <summary>
        /// Генерируется при изменении значения параметра.
        /// </summary>
        public event EventHandler<ValueModifiedEventArg> Modified;

        /// <summary>
        /// These attributes show the inherited Text in the designer's property grid under
        /// Appearance.
        /// </summary>
        [Browsable( true )]
        [Category( "Appearance" )]
        [SettingsBindable( true )]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Помечает значение этого элемента управления как модифицированное.
        /// </summary>
        public void Modify()
        {
            // While suspended neither IsModify nor the Modified event changes, so values loaded by
            // code do not look like user edits.
            if( IsModifySuspended )
                return;
            IsModify = true;
            OnModify();
        }

        /// <summary>
        /// Получает значение, указывающее, были ли изменены значения, установленные данным элементом управления.
        /// </summary>
        /// <value>Значение false, если значения, установленные данным элементом управления, не были изменены; в противном случае - true.</value>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public bool IsModify
        {
            get; private set;
        }

        /// <summary>
        /// Вызывается перед началом установки параметров. В этот момент нужно загрузить текущие значения параметров.
        /// </summary>
        /// <remarks>Не переопределяйте этот метод, если предполагается наследование. Вместо этого переопределите метод <see cref="InternalBeforeSetup"/>.</remarks>
        public void BeforeSetup()
        {
            // Derived classes override InternalBeforeSetup; this wrapper suspends tracking so
            // loading current values does not mark the control modified.
            SuspendModify();
            try
            {
                InternalBeforeSetup();
            }
            finally
            {
                ResumeModify();
            }
        }

        /// <summary>
        /// Вызывается при показе элемента управления.
        /// </summary>
        /// <remarks>Не переопределяйте этот метод, если предполагается наследование. Вместо этого переопределите метод <see cref="InternalControlShow"/>.</remarks>
        public void ControlShow()
        {
            SuspendModify();
            try
            {
                InternalControlShow();
            }
            finally
            {
                ResumeModify();
            }
        }

        /// <summary>
        /// Вызывается при скрытии элемента управления.
        /// </summary>
        /// <remarks>Не переопределяйте этот метод, если предполагается наследование. Вместо этого переопределите метод <see cref="InternalControlHide"/>.</remarks>
        public void ControlHide()
        {
            SuspendModify();
            try
            {
                InternalControlHide();
            }
            finally
            {
                ResumeModify();
            }
        }

        /// <summary>
        /// Вызывается после успешной установки параметров.
        /// </summary>
        /// <remarks>Не переопределяйте этот метод, если предполагается наследование. Вместо этого переопределите метод <see cref="InternalAfterSetup"/>.</remarks>
        public void AfterSetup()
        {
            SuspendModify();
            try
            {
                InternalAfterSetup();
            }
            finally
            {
                ResumeModify();
            }
        }

        /// <summary>
        /// Обновляет значения, загруженные в элемент управления.
        /// </summary>
        public void UpdateControl()
        {
            SuspendModify();
            try
            {
                InternalUpdateControl();
            }
            finally
            {
                ResumeModify();
                // Runs after resuming and even on exception, so the reloaded values become the
                // unmodified baseline.
                ResetModify();
            }
        }

        /// <summary>
        /// Применяет установленные значения, вызванные элементом управления.
        /// </summary>
        public bool Apply()
        {
            // IsModify is cleared only when InternalApply returns true; false leaves the control
            // modified. Tracking is not suspended here.
            if( InternalApply() )
            {
                ResetModify();
                return true;
            }
            return false;
        }

        public virtual bool SupportsSetDefaults
        {
            get
            {
                return false;
            }
        }

        public void SetDefaults()
        {
            // Throws when SupportsSetDefaults is false. Unlike the lifecycle calls, tracking stays
            // on, so changes reported during InternalSetDefaults mark the control modified.
            Verify.State.IsTrue( SupportsSetDefaults, "Контрол не поддерживает установку значений параметров по умолчанию" );
            InternalSetDefaults();
        }

        /// <summary>
        /// Вызывается перед началом установки значений.
        /// </summary>
        protected virtual void InternalBeforeSetup()
        {
        }

        /// <summary>
        /// Вызывается после обновления значений, установленных элементом управления.
        /// </summary>
        protected virtual void InternalUpdateControl()
        {
        }

        /// <summary>
        /// Вызывается при показе элемента управления.
        /// </summary>
        protected virtual void InternalControlShow()
        {
        }

        /// <summary>
        /// Вызывается при скрытии элемента управления.
        /// </summary>
        protected virtual void InternalControlHide()
        {
        }

        /// <summary>
        /// Вызывается при сохранении установленных значений.
        /// </summary>
        protected virtual bool InternalApply()
        {
            return true;
        }

        /// <summary>
        /// Вызывается после успешной установки значений.
        /// </summary>
        protected virtual void InternalAfterSetup()
        {
        }

        protected virtual void InternalSetDefaults()
        {
        }

        /// <summary>
        /// Вызывается при изменении установленных значений.
        /// </summary>
        protected virtual void OnModify()
        {
            F::EventHandlerExtensions.Raise( Modified, this, new ValueModifiedEventArg() );
        }

        /// <summary>
        /// Временно отключает помечание параметров как модифицированных.
        /// </summary>
        protected void SuspendModify()
        {
            _suspendedModify++;
        }

        /// <summary>
        /// Включает возможность помечания параметров как модифицированных.
        /// </summary>
        protected void ResumeModify()
        {
            _suspendedModify--;
        }

        private void ResetModify()
        {
            IsModify = false;
        }

        private bool IsModifySuspended
        {
            get
            {
                return _suspendedModify != 0;
            }
        }
    }
}
