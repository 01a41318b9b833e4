/*
 * Four show and hide choices: system default, fade, horizontal or vertical slide.
 */
namespace Dalledor.Diagnostics.Logs;

public enum ShowHideMethod
{
	SystemDefault,
	Fade,
	HorisontalSlide,
	VerticalSlide
}
