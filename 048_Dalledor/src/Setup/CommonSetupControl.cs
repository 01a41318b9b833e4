using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dalledor.Setup;

/// <summary>
/// Базовый класс пользовательского элемента управления, 
/// поддерживающего установку параметров.
/// </summary>
[DesignerCategory("")]
public class CommonSetupControl:UserControl, ISetupControl
{
    /// <summary>
    /// Вызывается при изменении какого-либо параметра.
    /// </summary>
    public event EventHandler<ValueModifiedEventArg>? Modified;

    /// <summary>
    /// Текст, связанный с данным элементом управления.
    /// </summary>
    [Browsable(true)]
    [Category("Appearance")]
    [SettingsBindable(true)]
    public override string Text
    {
        // The override only adds designer and settings-binding attributes. Behaviour stays that of
        // the base control.
        get => base.Text;
        set => base.Text = value;
    }


    /// <summary>
    /// Информирует, что один из параметров изменен.
    /// </summary>
    public void Modify()
    {
        // While suspended, Modify neither sets IsModify nor raises Modified. Value changes made by
        // the setup hooks therefore are not counted as user edits.
        if (IsModifySuspended) return;

        IsModify = true;
        OnModify();
    }

    #region Modification state

    /// <summary>
    /// Указывает, изменялся ли элемент управления после установки параметров
    /// или перед сохранением параметров.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(
        DesignerSerializationVisibility.Hidden)]
    public bool IsModify { get; private set; }

    #endregion


    #region ISetupControl Members

    /// <summary>
    /// Вызывается перед установкой значений параметров.
    /// </summary>
    public void BeforeSetup()
    {
        // The finally block restores the counter even when the hook throws. Without it Modify
        // would stay silenced for the life of the control.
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
    /// Вызывается при отображении элемента управления.
    /// </summary>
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
    /// Вызывается при сокрытии элемента управления.
    /// </summary>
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
    /// Вызывается после установки значений параметров.
    /// </summary>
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
    /// Обновляет состояние элемента управления.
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
            // Runs after ResumeModify and even on an exception, so after a refresh the control
            // always counts as unchanged.
            ResetModify();
        }
    }


    /// <summary>
    /// Применяет установленные значения.
    /// </summary>
    /// <returns>
    /// <see langword="true"/>, если значения успешно сохранены;
    /// иначе - <see langword="false"/>.
    /// </returns>
    public bool Apply()
    {
        // IsModify is cleared only on success. When InternalApply returns false, the
        // unsaved-changes mark is kept.
        if (InternalApply())
        {
            ResetModify();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Информирует, поддерживается ли установка значений параметров по умолчанию.
    /// </summary>
    public virtual bool SupportsSetDefaults => false;

    /// <summary>
    /// Устанавливает значения параметров по умолчанию.
    /// </summary>
    public void SetDefaults()
    {
        // Valid only when a subclass overrides SupportsSetDefaults to return true. The call is not
        // suspended, so changes made by InternalSetDefaults can call Modify and mark the control
        // modified.
        Verify.State.IsTrue(SupportsSetDefaults,
            "Контрол не поддерживает установку значений параметров по умолчанию");

        InternalSetDefaults();
    }

    /// <summary>
    /// Вызывается перед установкой значений параметров.
    /// </summary>
    protected virtual void InternalBeforeSetup() { }

    /// <summary>
    /// Обновляет состояние элемента управления.
    /// </summary>
    protected virtual void InternalUpdateControl() { }

    /// <summary>
    /// Вызывается при отображении элемента управления
    /// </summary>
    protected virtual void InternalControlShow() { }

    /// <summary>
    /// Вызывается при сокрытии элемента управления
    /// </summary>
    protected virtual void InternalControlHide() { }

    /// <summary>
    /// Вызывается для применения установленных значений.
    /// </summary>
    /// <returns>
    /// <see langword="true"/>, если значения успешно сохранены;
    /// иначе - <see langword="false"/>.
    /// </returns>
    protected virtual bool InternalApply() { return true; }

    /// <summary>
    /// Вызывается после установки значений параметров.
    /// </summary>
    protected virtual void InternalAfterSetup() { }

    /// <summary>
    /// Устанавливает значения параметров по умолчанию.
    /// </summary>
    protected virtual void InternalSetDefaults() { }


    #endregion

    /// <summary>
    /// Вызывается при изменении значения параметра.
    /// Генерирует событие <see cref="Modified"/>.
    /// </summary>
    protected virtual void OnModify()
    {
        Modified?.Invoke(this, new ValueModifiedEventArg());
    }

    #region Modify management 

    /// <summary>
    /// This is a counter, not a flag, so suspensions nest. For example, SuspendModify inside
    /// InternalBeforeSetup raises it to 2, and Modify works again only back at 0. Calls must be
    /// paired: an extra ResumeModify gives -1, which is also non-zero.
    /// </summary>
    int _suspendedModify;

    /// <summary>
    /// Приостанавливает выполнение логики, выполняемой при вызове метода
    /// <see cref="Modify"/>.
    /// </summary>
    protected void SuspendModify()
    {
        _suspendedModify++;
    }

    /// <summary>
    /// Восстанавливает выполнение логики, выполняемой при вызове метода
    /// <see cref="Modify"/>, отложенное методом <see cref="SuspendModify"/>.
    /// </summary>
    protected void ResumeModify()
    {
        _suspendedModify--;
    }

    /// <summary>
    /// Сбрасывает признак существования изменений.
    /// </summary>
    private void ResetModify()
    {
        IsModify = false;
    }

    /// <summary>
    /// Указывает, приостановлено ли выполнение логики метода <see cref="Modify"/>
    /// методом <see cref="SuspendModify"/>.
    /// </summary>
    bool IsModifySuspended => _suspendedModify != 0;

    #endregion
}
