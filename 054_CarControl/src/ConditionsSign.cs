/*
 * Two ways of joining conditions: And or Or.
 */
namespace CarControl
{
	public enum ConditionsSign
	{
		And,
		Or
	}
}
