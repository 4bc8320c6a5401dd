using System;
using System.IO;
using SCDVisualization.SCDModel;

// The windows and the shared settings singleton are used from one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SCDVisualization.Tests
{
	/// <summary>
	/// A fresh copy of Data/crude.scd in a folder of its own, and the model opened on it.
	/// </summary>
	public static class TestFiles
	{
		public static string CopyModelFile()
		{
			string dir = Path.Combine(Path.GetTempPath(), "scdtest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "crude.scd");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "crude.scd"), file);
			return file;
		}

		public static CSCDModel OpenModel()
		{
			CSCDModel model = new CSCDModel();
			Xunit.Assert.Equal(0, model.OpenFile(CopyModelFile()));
			return model;
		}
	}
}
