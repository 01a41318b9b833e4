namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// группа действий, в которые действия подразделяются для
    /// удобного отображения в диалоговом окне с настройками резервных действий
    /// </summary>
    public enum ActionGroup
    {
        NoGroup,
        Led,
        Recognition,
        SendTo,
        SetValue,
        SystemActions,
        WriteTo
    }
}
