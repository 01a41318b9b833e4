namespace Dalledor.Setup.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Settings;

    /// <summary>
    /// Элемент управления настройки моложет динамически изменять высоту в соответствии
    /// с собственным модификатором значения.
    /// </summary>
    /// <typeparam name="TSetting">Тип отдельной настройки.</typeparam>
    /// <typeparam name="TValue">Тип значения.</typeparam>
    /// <typeparam name="TModificatorControl">Тип элемента управления, модифицирующего значение.</typeparam>
    public abstract class AdjustableSettingControl<TSetting, TValue, TModificatorControl> : GenericSettingControl<TSetting, TValue>
        where TSetting : class, ISetting<TValue>
        where TModificatorControl : Control, new()
    {
        /// <summary>
        /// Vertical space of this control outside the modificator, kept constant as the modificator
        /// resizes.
        /// </summary>
        private readonly int _dh;

        /// <summary>
        /// Инициализация элемента управления настройки с модификатором значения.
        /// </summary>
        /// <param name="customControlBounds">Расположение модификатора на элементе управления.</param>
        protected AdjustableSettingControl(Rectangle customControlBounds)
        {
            // Uses the height set by the base constructors. For example, with Height 30 and bounds
            // 21 px high the difference is 9. If the modificator then grows to 50 px, this control
            // becomes 59 px.
            this._dh = this.Height - customControlBounds.Height;

            var t = new TModificatorControl { Bounds = customControlBounds };

            // Anchored on all sides so it follows this control's size.
            t.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.ModificatorControl = t;
            this.ModificatorControl.Resize += (s, e) =>
                {
                    var newHeight = this.ModificatorControl.Height + this._dh;
                    if (this.Height != newHeight)
                    {
                        this.Height = newHeight;
                    }
                };

            this.Controls.Add(t);
        }

        /// <summary>
        /// Инициализация элемента управления настройки с модификатором значения.
        /// </summary>
        protected AdjustableSettingControl()
            : this(Internals.DefaultModificatorBounds)
        {
        }

        protected TModificatorControl ModificatorControl { get; }

        protected override void OnLoad(EventArgs e)
        {
            // A modificator shorter than 21 px is centred vertically in a 21 px band, with the odd
            // pixel going above. For example, height 16 gives an offset of 3.
            if (this.ModificatorControl.Height < 21)
            {
                var h = 21 - this.ModificatorControl.Height;
                this.ModificatorControl.Top = h / 2 + h % 2;
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Применить расширенные параметры конфигурации элемента управления настройки.
        /// </summary>
        /// <returns><c>True</c> если расширенные параметры заданы и применены.</returns>
        protected bool ApplyExtendedControlSettings()
        {
            // Returns false when there is no setting or its options target a different control
            // type.
            var e = this._setting?.SettingControlOptions as SettingControlOptionsEx<TModificatorControl>;
            if (e != null)
            {
                e.ApplyTo(this.ModificatorControl);
                return true;
            }
            return false;
        }
    }
}
