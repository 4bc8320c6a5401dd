// Stand-in for the chart control of the ChartSpace namespace: a Control given a title and a
// double[,] of rows (x, y) that it paints as one line with Graphics.
using System.Drawing;
using System.Windows.Forms;

namespace ChartSpace
{
	public class ChartControl : Control
	{
		private double[,] _data = new double[0, 2];

		public ChartControl()
		{
			BackColor = Color.White;
			ResizeRedraw = true;
		}

		public double[,] Data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value != null ? value : new double[0, 2];
				Invalidate();
			}
		}

		public string Title
		{
			get
			{
				return Text;
			}
			set
			{
				Text = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.DrawString(Text, Font, Brushes.Black, 4, 4);
			int rows = _data.GetLength(0);
			if (rows == 0)
			{
				return;
			}
			double minX = _data[0, 0], maxX = minX, minY = 0, maxY = _data[0, 1];
			for (int i = 0; i < rows; i++)
			{
				minX = System.Math.Min(minX, _data[i, 0]);
				maxX = System.Math.Max(maxX, _data[i, 0]);
				minY = System.Math.Min(minY, _data[i, 1]);
				maxY = System.Math.Max(maxY, _data[i, 1]);
			}
			Rectangle plot = new Rectangle(40, 24, Width - 56, Height - 48);
			g.DrawRectangle(Pens.Gray, plot);
			g.DrawString(maxY.ToString("G4"), Font, Brushes.Gray, 2, plot.Top);
			g.DrawString(minX.ToString("G4"), Font, Brushes.Gray, plot.Left, plot.Bottom + 2);
			g.DrawString(maxX.ToString("G4"), Font, Brushes.Gray, plot.Right - 30, plot.Bottom + 2);
			PointF[] points = new PointF[rows];
			for (int i = 0; i < rows; i++)
			{
				float x = (float)(plot.Left + (maxX > minX ? (_data[i, 0] - minX) / (maxX - minX) : 0.5) * plot.Width);
				float y = (float)(plot.Bottom - (maxY > minY ? (_data[i, 1] - minY) / (maxY - minY) : 0.5) * plot.Height);
				points[i] = new PointF(x, y);
			}
			if (rows > 1)
			{
				g.DrawLines(Pens.Blue, points);
			}
			foreach (PointF p in points)
			{
				g.FillEllipse(Brushes.Blue, p.X - 2, p.Y - 2, 4, 4);
			}
		}
	}
}
