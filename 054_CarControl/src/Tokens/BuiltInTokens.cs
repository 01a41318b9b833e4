/*
 * Declares nine fixed optimistic tokens, each pairing a name string with a TokenType, and gathers
 * them into KnownTokens.
 */
using System.Collections.Generic;

namespace CarControl.Tokens
{
    public static class BuiltInTokens
    {
        public static OptimisticToken LogSchema { get; } = new OptimisticToken("LogSchema", TokenType.RegistrationLog);
        public static OptimisticToken VideoChannels { get; } = new OptimisticToken("VideoChannels", TokenType.VideoChannels);
        public static OptimisticToken SchemaOfUserLists { get; } = new OptimisticToken("SchemaOfUserLists", TokenType.UserLists);
        public static OptimisticToken DataOfUserLists { get; } = new OptimisticToken("DataOfUserLists", TokenType.DataOfUserLists);
        public static OptimisticToken LogDataChanged { get; } = new OptimisticToken("LogDataChanged", TokenType.RegistrationLogData);
        public static OptimisticToken ExtraFields { get; } = new OptimisticToken("ExtraFields", TokenType.ExtraFields);
        /// <summary>
        /// The name string differs from the property name here, as it also does for Drivers and
        /// RemoteToken.
        /// </summary>
        public static OptimisticToken Territories { get; } = new OptimisticToken("TerritoriesChanged", TokenType.Territories);
        public static OptimisticToken Drivers { get; } = new OptimisticToken("DriversChanged", TokenType.Drivers);
        public static OptimisticToken RemoteToken { get; } = new OptimisticToken("RemoteDataChanged", TokenType.Remote);

        /// <summary>
        /// Static initializers run in text order, so the properties above are set before this list
        /// is built; placed above them, it would hold nine default tokens with null names. The
        /// struct entries are copies.
        /// </summary>
        public static readonly IReadOnlyList<OptimisticToken> KnownTokens = new List<OptimisticToken>
        {
            LogSchema,
            VideoChannels,
            SchemaOfUserLists,
            DataOfUserLists,
            LogDataChanged,
            ExtraFields,
            Territories,
            Drivers,
            RemoteToken
        };
    }
}
