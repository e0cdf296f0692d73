/*
 * Runs the prerequisite check's Main window until the user closes it.
 */
using System;
using System.Windows.Forms;

namespace PrerequisiteCheck
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new Main());
		}
	}
}
