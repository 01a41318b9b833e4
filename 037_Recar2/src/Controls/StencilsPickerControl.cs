/*
 * Lets the user pick a plate stencil in two steps. A country combo holds the enabled models plus a
 * localized extra entry. A stencil combo is refilled for the chosen model with that model's
 * stencils plus a localized extra entry. Both combos are owner-drawn: countries as an icon and a
 * name, stencils as a rendered sample plate with a tooltip naming the stencil. Choosing a stencil
 * updates StencilId, which raises StencilChanged only when the id really changes. SetStencil
 * drives the same path from code: it selects the owning model, which refills the stencil list, and
 * then selects the stencil itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Controls
{
    /// <summary>
    /// Компонент выбора эмблемы с указанием конкретной страны.
    /// </summary>
    public partial class StencilsPickerControl : UserControl
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(StencilsPickerControl));

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core." + nameof(StencilsPickerControl));

        private static string GetLocalizedString(string stringId, string fallback = null)
        {
            return Locale.Current.GetString(LocalizationScope + stringId, fallback);
        }

        /// <summary>
        /// Вызывается при изменении идентификатора эмблемы.
        /// </summary>
        public event EventHandler StencilChanged;

        private void OnStencilChanged(EventArgs e)
        {
            StencilChanged?.Invoke(this, e);
        }

        private string _stencilId;

        /// <summary>
        /// Идентификатор эмблемы.
        /// </summary>
        public string StencilId
        {
            // Never returns null: before any stencil is chosen, the id reads as empty.
            get { return _stencilId ?? string.Empty; }

            private set
            {
                // Equal values are ignored, so reselecting the same stencil raises no
                // StencilChanged.
                if (_stencilId != value)
                {
                    _stencilId = value;
                    OnStencilChanged(EventArgs.Empty);
                }
            }
        }

        private readonly Core.ModelCollection _models;
        /// <summary>
        /// True while the mouse is over the stencil combo; the draw handler shows the tooltip only
        /// then.
        /// </summary>
        private bool _mouseOncbxStencil = false;

        public StencilsPickerControl(Core.ModelCollection modelCollection)
        {
            InitializeComponent();

            _cbxModel.DrawMode = DrawMode.OwnerDrawFixed;
            _cbxModel.DrawItem += _cbxMode_OnDrawItem;
            // Handlers are attached before FillComboBoxModelCollection selects index 0. That first
            // selection therefore already fills the stencil combo and sets StencilId.
            _cbxModel.SelectedIndexChanged += _cbxModel_SelectedIndexChanged;

            _cbxStencil.DrawMode = DrawMode.OwnerDrawVariable;
            _cbxStencil.DrawItem += _cbxStencil_DrawItem;
            _cbxStencil.SelectedIndexChanged += _cbxStencil_SelectedIndexChanged;
            _cbxStencil.DropDownClosed += _cbxStencil_DropDownClosed;
            _cbxStencil.MouseLeave += _cbxStencil_MouseLeave;
            _cbxStencil.MouseEnter += _cbxStencil_MouseEnter;

            
            // Must be assigned before the fill, which checks _models and walks it. A
            // StencilChanged raised during construction reaches no outside handler, since none can
            // subscribe before the constructor returns.
            _models = modelCollection;
            FillComboBoxModelCollection();
            this.Localize(LocalizationScope);
        }


        // Установка конкретной эмблемы в комбобоксы.
        public void SetStencil(string stencilId)
        {
            // stencilId itself is not checked. An id found in no model leaves both combos as they
            // were.
            Verify.Argument.IsNotNull(_models, nameof(_models));

            try
            {
                foreach (var model in _models)
                {
                    foreach (var stencil in model.Stencils)
                    {
                        // The loops do not stop at the first hit, so if several models hold the
                        // id, the last one wins.
                        if (stencil.Id == stencilId)
                        {
                            bool modelListed = false;
                            for (int i = 0; i < _cbxModel.Items.Count; i++)
                            {
                                // Selecting a different model raises
                                // _cbxModel_SelectedIndexChanged, which refills the stencil combo
                                // and first selects index 0. StencilChanged can therefore fire for
                                // that first stencil before the wanted one.
                                if (((ModelInfoItem)_cbxModel.Items[i]).ModelInfo == model)
                                {
                                    _cbxModel.SelectedIndex = i;
                                    modelListed = true;
                                }
                            }
                            // A model missing from the list, such as a disabled one left out by
                            // the fill, is appended after the extra entry and then selected.
                            if (!modelListed)
                            {
                                _cbxModel.Items.Add(new ModelInfoItem(model));
                                _cbxModel.SelectedIndex = _cbxModel.Items.Count - 1;
                            }

                            for (int i = 0; i < _cbxStencil.Items.Count; i++)
                            {
                                // Compared by reference against the StencilInfo objects the refill
                                // placed in the combo.
                                if (((StencilInfoItem)_cbxStencil.Items[i]).StencilInfo == stencil)
                                {
                                    _cbxStencil.SelectedIndex = i;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Log.Error("StencilsPickerControl.SetStencil() failed.", ex);
            }

        }

        private void _cbxStencil_MouseEnter(object sender, EventArgs e)
        {
            _mouseOncbxStencil = true;
        }

        private void _cbxStencil_MouseLeave(object sender, EventArgs e)
        {
            // Leaving hides the tooltip and clears the flag, so later redraws stop showing it.
            _toolTipStencil.Hide(_cbxStencil);
            _mouseOncbxStencil = false;
        }

        private void _cbxStencil_DropDownClosed(object sender, EventArgs e)
        {
            // Closing the list hides any tooltip left over from drawing a highlighted item.
            _toolTipStencil.Hide(_cbxStencil);
        }

        private void _cbxStencil_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Both real and extra items carry an Id; for the extra entry it is the undefined
                // stencil's id.
                StencilId = ((StencilInfoItem)_cbxStencil.SelectedItem).Id;
            }
             catch (Exception ex) when (!ex.IsCritical())
            {
                Log.Error("StencilsPickerControl._cbxStencil_SelectedIndexChanged() failed.", ex);
            }
        }

        // Заполняет комбобокс эмблемами.
        private void FillComboBoxModelCollection()
        {
            Verify.Argument.IsNotNull(_models, nameof(_models));
            try
            {
                foreach (var model in _models)
                {
                    // Only models with IsEnabled true are listed; SetStencil may later add others.
                    if (model.IsEnabled == true)
                    {
                        _cbxModel.Items.Add(new ModelInfoItem(model));
                    }
                }
                // The extra entry has no ModelInfo. That null marks it, both for drawing and for
                // the stencil refill.
                _cbxModel.Items.Add(new ModelInfoItem(GetLocalizedString("AnotherСountry")));
                if (_cbxModel.Items.Count > 0)
                {
                    // Selecting the first item triggers the stencil refill and, through it, the
                    // initial StencilId.
                    _cbxModel.SelectedIndex = 0;
                }               
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Log.Error("StencilsPickerControl.FillComboBoxModelCollection() failed.", ex);
            }
        }

        // Метод, отвечающий за отрисовку комбобокса выбора страны.
        private void _cbxMode_OnDrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                SolidBrush fontBrush = new SolidBrush(e.ForeColor);

                int xMargin = 2;
                int pictureMarginY = 0;

                int marginBetweenPictureAndText = xMargin + 3;
                // The picture is an almost-square area at the left. For Bounds of 166 x 15 at
                // (0,0), the picture is 13 x 15 at x = 2, and the text box starts at x = 18 (13 +
                // 5) with a width of 148.
                Size pictureSize = new Size(
                    (e.Bounds.Height - xMargin),
                    (e.Bounds.Height - pictureMarginY));
                Size textSize = new Size(
                    (e.Bounds.Width - pictureSize.Width - marginBetweenPictureAndText),
                    (e.Bounds.Height));

                Rectangle pictureRectangle = new Rectangle(
                    (e.Bounds.X + xMargin),
                    (e.Bounds.Y + pictureMarginY),
                    pictureSize.Width,
                    pictureSize.Height);
                Rectangle textRectangle = new Rectangle(
                    (e.Bounds.X + pictureSize.Width + marginBetweenPictureAndText),
                    e.Bounds.Y,
                    textSize.Width,
                    textSize.Height);                

                using (SolidBrush FillModelSelectedBrush = new SolidBrush(Color.White))
                {
                    // An item drawn with a ForeColor other than WindowText, as when it is
                    // highlighted, gets a MenuHighlight background; other items get white.
                    if (e.ForeColor != SystemColors.WindowText)
                    {
                        FillModelSelectedBrush.Color = SystemColors.MenuHighlight;
                    }
                    e.Graphics.FillRectangle(FillModelSelectedBrush, e.Bounds);
                }

                //если выбрана страна когда есть змблемы
                if (e.Index > -1 && ((ModelInfoItem)_cbxModel.Items[e.Index]).ModelInfo != null)
                {
                    // Real models draw the small icon from their description and the model's Name,
                    // not the Id that ToString returns.
                    Core.ModelInfo texteModelInfo = ((ModelInfoItem)_cbxModel.Items[e.Index]).ModelInfo;

                    e.Graphics.DrawImage(texteModelInfo.Description.SmallIcon.GetCachedImage(), pictureRectangle);
                    e.Graphics.DrawString(texteModelInfo.Name, e.Font, fontBrush, textRectangle);
                }
                else if (e.Index > -1 && ((ModelInfoItem)_cbxModel.Items[e.Index]).ModelInfo == null)
                {
                    // The extra entry draws only its ToString text. At index -1, such as an empty
                    // edit area, only the background is painted.
                    e.Graphics.DrawString(_cbxModel.Items[e.Index].ToString(), e.Font, fontBrush, textRectangle);
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Log.Error("StencilsPickerControl._cbxMode_OnDrawItem() failed.", ex);
            }
        }

        // Метод, отвечающий за изменение комбобокса стран.
        private void _cbxModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The list is rebuilt on each model change, and the extra stencil entry always
                // goes last.
                _cbxStencil.Items.Clear();

                // The extra country entry has a null ModelInfo, so it gets only the extra stencil
                // entry.
                if (((ModelInfoItem)_cbxModel.SelectedItem).ModelInfo != null)
                {
                    foreach (var stencil in ((ModelInfoItem)_cbxModel.SelectedItem).ModelInfo.Stencils)
                    {
                        _cbxStencil.Items.Add(new StencilInfoItem(stencil));
                    }
                }                                

                //нужно для определения пустой эмблемы
                _cbxStencil.Items.Add(new StencilInfoItem(GetLocalizedString("AnotherStencil"), Algorithms.Preprocessing.Plate.Undefined.Stencil));
                // Index 0 is the model's first stencil, or the extra entry if the model has none.
                // This selection updates StencilId.
                _cbxStencil.SelectedIndex = 0;
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Log.Error("StencilsPickerControl._cbxModel_SelectedIndexChanged() failed.", ex);
            }
        }

        // Метод, отвечающий за отрисовку комбобокса выбора эмблемы.        
        private void _cbxStencil_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                using (SolidBrush FillModelSelectedBrush = new SolidBrush(Color.White))
                {
                    if (e.ForeColor != SystemColors.WindowText)
                    {
                        FillModelSelectedBrush.Color = SystemColors.MenuHighlight;
                    }
                    e.Graphics.FillRectangle(FillModelSelectedBrush, e.Bounds);
                }

                if (e.Index >= 0 && ((StencilInfoItem)_cbxStencil.Items[e.Index]).StencilInfo != null)
                {
                    Core.StencilInfo texteStencilInfo = ((StencilInfoItem)_cbxStencil.Items[e.Index]).StencilInfo;
                    // Inset by 1 px at the left and top and by 3 px in height. A 166 x 29 item at
                    // (0,0) paints the plate into (1,1) at 165 x 26.
                    Rectangle pictureRectangle = new Rectangle(e.Bounds.X + 1,
                        e.Bounds.Y + 1,
                        e.Bounds.Width - 1,
                        e.Bounds.Height - 3);

                    // A temporary PlateImage paints the stencil's sample number under the item's
                    // stencil id and is disposed right after.
                    using (PlateImage plate = new PlateImage
                    {
                        StencilId = texteStencilInfo.Id,
                        Number = texteStencilInfo.Description.Sample,
                        IsAutoResolveStencil = false
                    })
                    {
                        plate.Paint(e.Graphics, pictureRectangle);
                    }
                    // The tooltip with the stencil's description name appears at the item's
                    // bottom-right only for the highlighted item, and only while the mouse is over
                    // the combo.
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && _mouseOncbxStencil)
                    {
                        _toolTipStencil.Show(
                            ((StencilInfoItem)_cbxStencil.Items[e.Index]).StencilInfo.Description.Name,
                            _cbxStencil,
                            e.Bounds.Right,
                            e.Bounds.Bottom);
                    }
                }
                else if (e.Index >= 0 && ((StencilInfoItem)_cbxStencil.Items[e.Index]).StencilInfo == null)
                {
                    // The extra entry is drawn as text shifted 9 px right and a fifth of the
                    // height down. For a height of 29, that offset is 29 / 5 = 5 px in integer
                    // division.
                    Rectangle bounds = new Rectangle(
                        (e.Bounds.X + 9),
                        (e.Bounds.Y) + (e.Bounds.Height / 5),
                        (e.Bounds.Width - 9),
                        (e.Bounds.Height));

                    using (Font font = new Font("Microsoft Sans Serif", 9.25f))
                    {
                        e.Graphics.DrawString(_cbxStencil.Items[e.Index].ToString(), font, new SolidBrush(e.ForeColor), bounds);

                        // Drawing the extra entry also hides any stencil tooltip.
                        _toolTipStencil.Hide(_cbxStencil);
                    }
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Log.Error("StencilsPickerControl._cbxStencil_DrawItem() failed.", ex);
            }
        }

        /// <summary>
        /// Вспомогательный класс для работы с комбобоксом.
        /// </summary>
        private sealed class ModelInfoItem
        {
            /// <summary>
            /// Null for the extra entry built from text alone.
            /// </summary>
            public Core.ModelInfo ModelInfo { get; }

            public string Text { get; }

            public ModelInfoItem(Core.ModelInfo modelInfo)
            {
                ModelInfo = modelInfo;
                // Real models show their Id as ToString text.
                Text = modelInfo.Id;
            }

            public ModelInfoItem(string text)
            {
                Text = text;
            }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Вспомогательный класс для работы с комбобоксом.
        /// </summary>
        private sealed class StencilInfoItem
        {
            /// <summary>
            /// Null for the extra entry; the draw handler and SetStencil tell items apart by it.
            /// </summary>
            public Core.StencilInfo StencilInfo { get; }

            public string Id { get; }

            private string Text { get; }

            public StencilInfoItem(Core.StencilInfo stencilInfo)
            {
                StencilInfo = stencilInfo;
                Id = StencilInfo.Id;
                Text = Id;
            }

            /// <summary>
            /// Used for the extra entry: it shows the given text but carries a separate id.
            /// </summary>
            public StencilInfoItem(string text, string id)
            {
                Id = id;
                Text = text;
            }

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
