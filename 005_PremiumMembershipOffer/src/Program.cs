/*
 * Runs the offer's Main window on a single-threaded message loop.
 */
using System;
using System.Windows.Forms;

namespace PremiumMembershipOffer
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
