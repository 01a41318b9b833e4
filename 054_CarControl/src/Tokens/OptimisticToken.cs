/*
 * Immutable value that pairs a token name with its TokenType.
 */
namespace CarControl.Tokens
{
    public struct OptimisticToken
    {
        public string Name { get; }
        public TokenType Type { get; }

        public OptimisticToken(string name, TokenType type)
        {
            Name = name;
            Type = type;
        }
    }
}
