/*
 * Runs a FormGridTrackBar window as the main form, on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace Dialogs
{
	public class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new FormGridTrackBar());
		}
	}
}
