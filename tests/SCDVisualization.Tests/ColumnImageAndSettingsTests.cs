/*
 * Checks two parts of the program. CColumnImage is drawn onto a white bitmap, and the test looks
 * for each part's colour and checks that adding cuts after a first drawing gives the same picture
 * as building the column with all its cuts. CSCDAppSettings is checked for its four-entry
 * recent-file list and for a save and load round trip of its XML.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace SCDVisualization.Tests
{
	public class ColumnImageAndSettingsTests
	{
		/// <summary>
		/// Colours are compared by ToArgb because Color equality also compares whether a colour is
		/// named, and a colour read back with GetPixel never equals Color.Orange by name; the scan
		/// stops at the first match.
		/// </summary>
		private static bool HasColor(Bitmap image, Color color)
		{
			for (int x = 0; x < image.Width; x++)
			{
				for (int y = 0; y < image.Height; y++)
				{
					if (image.GetPixel(x, y).ToArgb() == color.ToArgb())
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The panel size is set to the same 300 by 400 as the bitmap Draw makes.
		/// </summary>
		private static CColumnImage NewColumn()
		{
			CColumnImage column = new CColumnImage();
			column.CurrentPanelHeight = 400;
			column.CurrentPanelWidth = 300;
			column.AddFeedName("ARAB", Color.Orange);
			column.AddOverHead("Overhead", Color.Lime);
			column.AddProductCut("NAPHTHA", Color.Blue);
			return column;
		}

		private static Bitmap Draw(CColumnImage column)
		{
			Bitmap image = new Bitmap(300, 400);
			using (Graphics g = Graphics.FromImage(image))
			{
				// The white background means any black pixel found later was drawn by the column
				// image itself.
				g.Clear(Color.White);
				column.Draw(g, 0, 0);
			}
			return image;
		}

		[Fact]
		public void ColumnImageDrawsFeedOverheadAndCuts()
		{
			CColumnImage column = NewColumn();
			column.AddProductCut("KERO", Color.Red);
			column.AddProductCut("RESID", Color.Magenta);

			using (Bitmap image = Draw(column))
			{
				// No part is given Black, so the test expects the image to draw something black of
				// its own, besides each part's colour.
				foreach (Color color in new Color[] { Color.Black, Color.Orange, Color.Lime, Color.Blue, Color.Red, Color.Magenta })
				{
					Assert.True(HasColor(image, color), color.Name);
				}

				// A column drawn with one cut and then given two more draws as a new one does.
				CColumnImage grown = NewColumn();
				// Drawing first, before the two cuts are added, checks that a later drawing takes
				// the new cuts into account.
				Draw(grown).Dispose();
				grown.AddProductCut("KERO", Color.Red);
				grown.AddProductCut("RESID", Color.Magenta);
				using (Bitmap regrown = Draw(grown))
				{
					for (int x = 0; x < image.Width; x++)
					{
						for (int y = 0; y < image.Height; y++)
						{
							// Both bitmaps are read with GetPixel, so their colours compare equal
							// by value, pixel by pixel.
							Assert.Equal(image.GetPixel(x, y), regrown.GetPixel(x, y));
						}
					}
				}
			}
		}

		[Fact]
		public void RecentFilesKeepTheNewestFourWithoutDuplicates()
		{
			CSCDAppSettings settings = new CSCDAppSettings();
			string dir = Path.Combine(Path.GetTempPath(), "models");
			// Trace: a, b, c and d fill the list; the second b moves b to the newest end, giving
			// a, c, d, b; then e pushes out a, leaving c, d, b, e, oldest first.
			foreach (string name in new string[] { "a", "b", "c", "d", "b", "e" })
			{
				settings.AddFile(Path.Combine(dir, name + ".scd"));
			}
			string[] files = new string[settings.RecentScdFiles.Count];
			for (int i = 0; i < files.Length; i++)
			{
				files[i] = settings.RecentScdFiles[i].ScdFile;
				// Each entry keeps its folder and its file name apart, and ScdFile holds the name
				// with its extension.
				Assert.Equal(dir, settings.RecentScdFiles[i].ScdDir);
			}
			Assert.Equal(new string[] { "c", "d", "b", "e" }, System.Array.ConvertAll(files, Path.GetFileNameWithoutExtension));

			// The settings file is put in the folder of a copied model, not in the shared temp
			// folder.
			string xml = Path.Combine(Path.GetDirectoryName(TestFiles.CopyModelFile()), "settings.xml");
			settings.AppSize = new Size(800, 600);
			settings.Save(xml);
			CSCDAppSettings loaded = new CSCDAppSettings();
			loaded.Load(xml);
			Assert.Equal(new Size(800, 600), loaded.AppSize);
			// Index 3 is the newest entry, and it survives the save and load.
			Assert.Equal("e.scd", loaded.RecentScdFiles[3].ScdFile);
		}
	}
}
