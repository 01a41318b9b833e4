/*
 * Kinds of tracked tokens, numbered from 0 in declaration order.
 */
namespace CarControl.Tokens
{
    public enum TokenType : int
    {
        /// <summary>
        /// RegistrationLog is 0 and Remote is 8.
        /// </summary>
        RegistrationLog,
        VideoChannels,
        UserLists,
        DataOfUserLists,
        RegistrationLogData,
        ExtraFields,
        Territories,
        Drivers,
        Remote
    }
}
