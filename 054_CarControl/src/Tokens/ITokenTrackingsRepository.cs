/*
 * Gets a typed token by TokenType; the result may be null.
 */
using Dalledor;

namespace CarControl.Tokens
{
	public interface ITokenTrackingsRepository
    {        
        [CanBeNull]
        T GetToken<T>(TokenType type);
    }
}
