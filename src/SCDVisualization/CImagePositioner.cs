namespace SCDVisualization
{
	/// <summary>
	/// Summary description for CImagePositioner.
	/// </summary>
	public class CImagePositioner
	{
		/// <summary>
		/// Left position of first image
		/// </summary>
		private int pLeft;
		/// <summary>
		/// Top position of first image
		/// </summary>
		private int pTop;
		/// <summary>
		/// Computed vertical space between images
		/// </summary>
		private int vSpace;
		/// <summary>
		/// count of for image generation calls
		/// </summary>
		private int cnt;
		/// <summary>
		/// Current X position of next image
		/// </summary>
		private int curX;
		/// <summary>
		/// Current Y position of next image
		/// </summary>
		private int curY;
		/// <summary>
		/// Height of previous image
		/// </summary>
		private int curImageHeight;
		/// <summary>
		/// Ratio of space next image
		/// </summary>
		private double vRatio;
		public CImagePositioner()
		{
			Reset();
		}
		/// <summary>
		/// Reset necessary variable for next use
		/// </summary>
		public void Reset()
		{
			// Reset leaves vSpace and curImageHeight as they were, so the old spacing stays until
			// a new height is set.
			pLeft		= 0;
			pTop		= 0;
			curX		= pLeft;
			curY		= pTop;
			cnt			= 0;
			// A custom VRatio must be set again after every Reset.
			vRatio		= 0.75;
		}
		/// <summary>
		/// Left position of image
		/// </summary>
		public int PLeft{
			get{
				return pLeft;
			}
			set{
				pLeft = value;
				// Setting PLeft or PTop also moves the current position, which restarts the stack
				// from there.
				curX = value;
			}
		}
		/// <summary>
		/// Top position of image
		/// </summary>
		public int PTop{
			get{
				return pTop;
			}
			set{
				pTop = value;
				curY = value;
			}
		}
		/// <summary>
		/// Vertical space ratio between images
		/// </summary>
		public double VRatio{
			get{
				return vRatio;
			}
			set{
				vRatio = value;
			}
		}
		/// <summary>
		/// Current X position, where next image should be placed
		/// </summary>
		public int CurX{
			get{
				return curX;
			}
		}
		/// <summary>
		/// Current Y position, where next image should be placed
		/// </summary>
		public int CurY{
			get{
				return curY;
			}
		}
		/// <summary>
		/// Must set it every time we generates new image
		/// </summary>
		public int CurImageHeight{
			get{
				return curImageHeight;
			}
			set{
				curImageHeight = value;
				// The gap is worked out here, so VRatio must be set before the height. For
				// example, height 40 with ratio 0.75 gives 40*0.75+40 = 70, and the cast drops any
				// fraction.
				vSpace = (int)(curImageHeight*vRatio+curImageHeight);
			}
		}
		/// <summary>
		/// Increments values of current x and y
		/// </summary>
		public void IncrementPosition()
		{
			cnt++;
			// Only Y moves, so every image keeps the same X. If no height was set, vSpace is 0 and
			// the position does not move.
			curY += vSpace;
		}
	}
}
