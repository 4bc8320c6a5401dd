/*
 * Starts the application by running the main window's message loop.
 */
using System;
using System.Windows.Forms;

namespace SCDVisualization
{
	public class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new FormSCDVisualization());
		}
	}
}
