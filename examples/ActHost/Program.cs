using System;
using System.IO;
using System.Windows.Forms;
using Act;
using Act.UI;

namespace ActHost
{
	/// <summary>
	/// The host's part: reads the data file, opens the host's main window, loads the DormeRel
	/// Email plug-in into it and logs on.
	/// </summary>
	public static class Program
	{
		/// <param name="args">The data file; default sample.actdata beside the program.</param>
		[STAThread]
		public static void Main(string[] args)
		{
			string dataFile = args.Length > 0 ? args[0]
				: Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.actdata");
			Application.EnableVisualStyles();
			ActApplication app = new ActApplication(ActDataFile.Read(dataFile));
			new MINEVAN.FENDALIO().OnLoad(app);
			app.LogOn();
			Application.Run(app);
		}
	}
}
