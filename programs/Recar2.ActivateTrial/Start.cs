using System;
using System.Reflection;

namespace Recar2.ActivateTrial.Start
{
	/// <summary>
	/// Starts the program whose entry point part 022_Recar2 holds (Recar2.ActivateTrial.Program.Main),
	/// compiled into the one assembly of all parts, where it is private.
	/// </summary>
	static class Start
	{
		[STAThread]
		static void Main()
		{
			var program = Type.GetType("Recar2.ActivateTrial.Program, Recar2.Parts", throwOnError: true);
			program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		}
	}
}
