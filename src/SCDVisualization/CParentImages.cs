/*
 * Draws a column outline with a vertical stack of boxes inside it, one per registered product cut,
 * each box with a coloured, labelled arrow line leaving to the right, plus an overhead line from
 * the top box and a feed line entering the bottom box. CColumnImage holds the panel size and the
 * names, pens and brushes registered through its Add methods. Its Draw derives the column and box
 * sizes from the panel height, copies them into one shared CProductCutImage, and picks that
 * object's draw method for each box from the box's place in the stack. CProductCutImage computes
 * every line from a box's top-left corner and those copied sizes. CurrentPanelHeight has to be set
 * before Draw, which draws nothing while the derived column size is zero.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace SCDVisualization {
    // image of a column with feed and product cut lines
    public class CColumnImage {
		/// <summary>
		/// Upper limit on box width as a fraction of column width; Draw shrinks wider boxes so a
		/// gap is left between each box and both column walls.
		/// </summary>
		const double columnToProductBoxWidthRatio = 0.8;
		const int penWidth = 2;
        int currentPanelHeight, currentPanelWidth;
        int columnWidth, columnHeight;
        double columnHeightRatio;
        /// <summary>
        /// Gap between two stacked boxes as a fraction of box height. CProductCutImage derives its
        /// line lengths from its own SpaceRatio, which defaults to the same 0.75, so the two values
        /// need to change together.
        /// </summary>
        double imageSpaceRatio;
        int columnHWRatio;
		Pen blackPen;
        Pen feedPen=null;
        Brush feedBrush=null; 
        Pen overHeadPen=null;
        Brush overHeadBrush=null;
		/// <summary>
		/// These three lists are parallel: AddProductCut appends to all of them and
		/// ClearProductCuts empties all of them, so index i in each belongs to the same product
		/// cut.
		/// </summary>
		ArrayList productCutPens = new ArrayList();
		ArrayList productCutBrushes = new ArrayList();
		ArrayList productCutNames = new ArrayList();
        string overHeadName = null;
        string feedName = null;
        /// <summary>
        /// Supplies the top-left corner of each box in turn; Draw resets it for every draw and
        /// moves it on after each box.
        /// </summary>
        CImagePositioner productCutImagePos = new CImagePositioner();
        // One box image, with its pen, brush and font, serves every draw.
        CProductCutImage productCutImage = new CProductCutImage();
        public CColumnImage() {
			columnHeightRatio = 0.5;
			columnHWRatio = 4;
			imageSpaceRatio = 0.75;
            blackPen = new Pen(Color.Black);
        }

        //----------- CurrentPanelHeight ------------
        public int CurrentPanelHeight {
			get {
				return currentPanelHeight;
			}
			set {
				currentPanelHeight = value ;
				// Column size follows from panel height alone: a panel 400 high gives a column 200
				// high and 200/4 = 50 wide. A panel under 8 high gives a width of 0, and Draw then
				// returns without drawing.
				columnHeight = (int)(currentPanelHeight*columnHeightRatio);
				columnWidth = columnHeight/columnHWRatio;
			}
        }

        //----------- CurrentPanelWidth ------------
        public int CurrentPanelWidth {
			get {
				return currentPanelWidth;
			}
			set {
				// Panel width only feeds the left margin in Draw; it never changes the column
				// size.
				currentPanelWidth = value ;
			}
        }

        //----------- FeedName ------------
        public string FeedName {
			get {
				return feedName;
                }

			set {
				feedName = value ;
                }
        }

        //----------- AddFeedName ------------
        public void AddFeedName( string feedName, Color feedColor ) {			
			this.feedName = feedName;
			
			// The brush is created as a SolidBrush, which the casts in Draw rely on. A later call
			// replaces the feed name, pen and brush, as only one feed is drawn.
			feedPen = new Pen( feedColor, penWidth );
			feedBrush = new SolidBrush( feedColor );  
        }

        //----------- AddProductCut ------------
        public void AddProductCut( string productCutName, Color lineColor ) {
			// Call order sets the stacking order: the first cut added goes in the top box and the
			// last in the bottom box.
			productCutNames.Add(productCutName);
			productCutBrushes.Add(new SolidBrush(lineColor) );
			productCutPens.Add( new Pen( lineColor, penWidth ) );
		}

        //----------- AddOverHead ------------
        public void AddOverHead( string productCutName, Color lineColor ) {
			// Only one overhead is kept, and a later call replaces it. It is drawn only from the
			// top box, or from the single box.
			overHeadName = productCutName;
			overHeadPen = new Pen( lineColor, penWidth);
			overHeadBrush = new SolidBrush( lineColor );  
        }

        //----------- ProductCutCount ------------
        public int ProductCutCount() {
			return productCutNames.Count;
		}

        //----------- ClearProductCuts ------------
        public void ClearProductCuts() {
			// Feed and overhead are reset too, so AddFeedName and AddOverHead have to be called
			// again before the next Draw; until then their pens and brushes are null.
			productCutNames.Clear();
			productCutBrushes.Clear();
			productCutPens.Clear();		
			overHeadName = null;
			overHeadPen = null;
			overHeadBrush = null;
			feedName = null;
			feedPen = null;
			feedBrush = null;		
		}


        //----------- Draw ------------
        public void Draw( Graphics g, int x, int y ) {
			int productCutCount;
			// A zero size means CurrentPanelHeight was never set or was too small. With no cuts
			// registered, nothing is drawn either, not even the column outline.
			if (columnWidth == 0 || columnHeight == 0) {
				return;
			}

			productCutCount = productCutNames.Count;

			if (productCutCount > 0 ) {

				// let space between 2 image be 0.75*
				int imageHeight = (int) ((int)(currentPanelHeight*columnHeightRatio)/(productCutCount + (productCutCount -1)*imageSpaceRatio));
				int imageWidth = imageHeight;
				double dwRatio = Convert.ToDouble(imageWidth)/Convert.ToDouble(columnWidth);
				// In the same example 44/50 = 0.88 exceeds 0.8, so the boxes become (int)(50*0.8)
				// = 40 square.
				if ( dwRatio > columnToProductBoxWidthRatio) {
					imageHeight = imageWidth = (int) (columnWidth*columnToProductBoxWidthRatio);
				}

				// Shrinks the column to fit the boxes exactly, for example 3*40 + 2*30 = 180. The
				// boxes above are sized from the panel height, so the next draw starts afresh.
				columnHeight = (int) (productCutCount*imageHeight + ( (productCutCount -1)*(imageSpaceRatio*imageHeight)));

				// The column sits a quarter of the spare width in from the left and a quarter of
				// the panel height down; boxLeft centres a box between the walls, (50-40)/2 = 5
				// pixels in.
				int leftMargin = (int) ((currentPanelWidth - columnWidth)*0.25);
				int topMargin = (int) ((currentPanelHeight)*0.25);
				int boxLeft = leftMargin + (columnWidth - imageWidth)/2;
				int boxTop = topMargin;
				
				//drawing the column
				int bottomEllypseHeight = (int) ((currentPanelHeight)*0.1);
				// The caps are a tenth of the panel height, and overHeadHeight is half of that, so
				// each arc is centred on the end of the walls. For a panel 400 high, the top arc's
				// bounding box starts at 60+20 = 80 and is 40 high, centred on topMargin 100.
				int overHeadHeight = (int)(bottomEllypseHeight*0.5);
                
				g.DrawLine( blackPen, leftMargin, topMargin, leftMargin, topMargin + columnHeight );
				g.DrawLine( blackPen, leftMargin + columnWidth, topMargin, leftMargin + columnWidth, topMargin + columnHeight );

				// top and bottom ellypsis
				g.DrawArc( blackPen, leftMargin, (int) ( (currentPanelHeight)*0.15) + overHeadHeight, 
                    columnWidth, bottomEllypseHeight, 0, -180 )	;
				// Sweep 180 from angle 0 draws the lower half of the ellipse; the top arc's sweep
				// of -180 draws the upper half.
				g.DrawArc( blackPen, leftMargin, topMargin + columnHeight - overHeadHeight, columnWidth, bottomEllypseHeight, 0, 180 )	;

				// draw images
				productCutImage.ImageHeight = imageHeight;
				productCutImage.ImageWidth = imageWidth;
				productCutImage.ColumnWidth = columnWidth;
				// The box drawer gets the unshrunk column height and turns a tenth of it into its
				// overhead, bottom and feed offsets: 20 for a 200 column, equal to overHeadHeight
				// here, the half-height of the cap arcs.
				productCutImage.ColumnHeight = (int) (currentPanelHeight*columnHeightRatio);

				// CurX and CurY are read from the positioner for each box, and IncrementPosition
				// moves it to the next box.
				productCutImagePos.Reset();
				productCutImagePos.CurImageHeight = imageHeight;
				productCutImagePos.PLeft = boxLeft;
				productCutImagePos.PTop = topMargin;

				// only 1 image
				if (productCutCount == 1) { 
					productCutImage.drawBox( g, productCutImagePos.CurX, productCutImagePos.CurY );
					productCutImage.drawOverHead( g, productCutImagePos.CurX, productCutImagePos.CurY, overHeadName,
						overHeadPen, overHeadBrush );
					productCutImage.drawBottomLine( g, productCutImagePos.CurX, productCutImagePos.CurY, (string) productCutNames[0],
						(Pen) productCutPens[0], (Brush) productCutBrushes[0] );
					productCutImage.drawFeedLine( g, productCutImagePos.CurX, productCutImagePos.CurY, feedName, feedPen, (SolidBrush) feedBrush);
				} 
				else if (productCutCount == 2) { // top & bottom
					// With two boxes, the top one carries the overhead, and the bottom one carries
					// the feed and a connector up to the top box.
					productCutImage.drawTop( g, productCutImagePos.CurX, productCutImagePos.CurY, (string) productCutNames[0],
						(Pen) productCutPens[0], (Brush) productCutBrushes[0],
						overHeadName, overHeadPen, overHeadBrush );
					productCutImagePos.IncrementPosition();
					productCutImage.drawBottom(g, productCutImagePos.CurX, productCutImagePos.CurY, (string) productCutNames[1],
						(Pen) productCutPens[1], (Brush) productCutBrushes[1], feedName, feedPen, (SolidBrush) feedBrush);
				} 
				else {
					// With three or more boxes, index 0 is the top box and n-1 the bottom; every
					// box between them is a middle box that draws only its cut line and a
					// connector to the box above.
					int topProductIndex = 0;
					int bottomProductIndex = productCutCount - 1;
					for (int i=0; i<productCutCount; i++) {
						if (i == topProductIndex) {
							productCutImage.drawTop( g, productCutImagePos.CurX, productCutImagePos.CurY, (string) productCutNames[i],
								(Pen) productCutPens[i], (Brush) productCutBrushes[i],
								overHeadName, overHeadPen, overHeadBrush );
						} 
						else if (i == bottomProductIndex) {
							productCutImage.drawBottom(g, productCutImagePos.CurX, productCutImagePos.CurY, (string) productCutNames[i],
								(Pen) productCutPens[i], (Brush) productCutBrushes[i], feedName, feedPen, (SolidBrush) feedBrush);
						} 
						else {
							productCutImage.drawMiddleBox(g, productCutImagePos.CurX, productCutImagePos.CurY, (string) productCutNames[i],
								(Pen) productCutPens[i], (Brush) productCutBrushes[i]);
						}

						productCutImagePos.IncrementPosition();

					}
				}                   
			}
		}		
	}

	// image of one product
	public class CProductCutImage {
        // constants
		const int penWidth = 2;

		// the width of the image excluding connecting line
		int imageWidth;
		
		// the height of the image 
		int imageHeight;

		// the width of the column this is to be fit into
		int columnWidth;

		// the height of the column this is to be fit into
		int columnHeight;

		// the spacing ration of the images excluding connecting line
		double spaceRatio;

        // resources
        Pen blackPen;
		SolidBrush blackBrush;
        /// <summary>
        /// Label font; its Height decides how far each label sits above its line.
        /// </summary>
        Font fnt;

		
		public int ImageWidth {
			set {
				imageWidth = value;
			}
			get {
				return imageWidth;
			}
		}

		public int ImageHeight {
			set {
				imageHeight = value;
			}
			get {
				return imageHeight;
			}
		}

		public int ColumnWidth {
			set {
				columnWidth = value;
			}
			get {
				return columnWidth;
			}
		}


		public int ColumnHeight {
			set {
				columnHeight = value;
			}
			get {
				return columnHeight;
			}
		}

		/// <summary>
		/// CColumnImage never assigns this, so the constructor's 0.75 is what keeps it equal to
		/// that class's imageSpaceRatio.
		/// </summary>
		public double SpaceRatio {
			set {
				spaceRatio = value;
			}
			get {
				return spaceRatio;
			}
		}
        // constructor
		public CProductCutImage() {			
            // blackPen is shared by the box outline, the partition lines and the connector lines.
            blackPen = new Pen(Color.Black);
			blackBrush = new SolidBrush(Color.Black);
			fnt = new Font("Arial", 10 );
			spaceRatio = 0.75;

            
		}


        //----------- drawBox -----------
        public void drawBox( Graphics g, int x, int y) {
			// Every draw method returns at once while either box size is zero, which is the state
			// before CColumnImage assigns sizes.
			if (imageWidth == 0 || imageHeight == 0) {
				return;
			}

			// compute sizes
			int half_width = (int)(imageWidth*0.5);
			int half_height = (int)(imageHeight*0.5);
			// Two dash-dot lines split the box into thirds; a box 40 high gets them 13 and 26
			// below its top.
			int sectionHeight = imageHeight/3;

			// draw the box
			g.DrawRectangle( blackPen, x, y, imageWidth, imageHeight );

			// draw the partition line
			DashStyle savedDashStyle = blackPen.DashStyle;
			blackPen.DashStyle = DashStyle.DashDot;
			g.DrawLine( blackPen, x, y+sectionHeight, x+imageWidth, y + sectionHeight);
			g.DrawLine( blackPen, x, y+2*sectionHeight, x+imageWidth, y + 2*sectionHeight);
			blackPen.DashStyle = savedDashStyle;

		}


        //----------- drawProductLine -----------
        public void drawProductLine( Graphics g, int x, int y , string productCut, Pen colorPen, Brush colorBrush) {
			if (imageWidth == 0 || imageHeight == 0) {
				return;
			}

			// compute sizes
			int half_width = (int)(imageWidth*0.5);
			int half_height = (int)(imageHeight*0.5);
			// A short drop of a quarter of the gap: for a box 40 high, 0.75*40*0.25 = 7.
			int down_height = (int) (spaceRatio*imageHeight*0.25);
			// Space between a box side and the column wall, (50-40)/2 = 5 in the running example.
			int left_width = (int)((columnWidth - imageWidth)*0.5);

			// compute coordinates
			int x1 = x + half_width;
			int y1 = y + imageHeight;
			int x2 = x1;
			int y2 = y1 + down_height;
			int x3 = x + half_width;
			int y3 = y1 + down_height;
			int x4 = x +half_width + columnWidth;
			int y4 = y3;
			int x5 = x4 - left_width/2;
			// The label starts half a wall gap left of the arrow tip, and its bottom is level with
			// the box bottom, just above the line.
			int y5 = y + imageHeight - fnt.Height;

			// draw the box
			g.DrawLine( colorPen, x1, y1, x2, y2 );
			g.DrawLine( colorPen, x3, y3, x4, y4);
			DrawArrow( g, colorPen, x4, y4, 6 );
			

			g.DrawString( productCut, fnt, colorBrush, x5, y5);
			return;
        }


        
		// ------------ drawConnectorLine ------------
		public void drawConnectorLine( Graphics g , int x, int y) {
			if (imageWidth == 0 || imageHeight == 0) {
				return;
			}

			// compute sizes
			int half_width = (int)(imageWidth*0.5);
			int half_height = (int)(imageHeight*0.5);
			int down_height = (int) (spaceRatio*imageHeight*0.25);
			int left_width = (int)((columnWidth - imageWidth)*0.5);

			// compute coordinates
			int x1 = x + half_width;
			int y1 = y;
			int x2 = x1;
			int y2 = y1 - down_height;
			int x3 = x2;
			int y3 = y2;
			// x4 works out to x - left_width/2, halfway between box and wall, and x8 comes back to
			// x, the box's left edge.
			int x4 = x3 - half_width - (int) (left_width*0.5 );
			int y4 = y3;
			int x5 = x4;
			int y5 = y3;
			int x6 = x5;
			// The rise totals 4*down_height + half_height, about one gap plus half a box: for a
			// box 40 high, 28 + 20 = 48. With boxes spaced 0.75 of their height apart, the black
			// line therefore ends near the middle of the left side of the box above.
			int y6 = y5 - down_height*3 - half_height;
			int x7 = x5;
			int y7 = y6;
			int x8 = x7 + (int)(left_width*0.5);
			int y8 = y7;

			// draw the line
			g.DrawLine( blackPen, x1, y1, x2, y2 );
			g.DrawLine( blackPen, x3, y3, x4, y4 );
			g.DrawLine( blackPen, x5, y5, x6, y6 );
			g.DrawLine( blackPen, x7, y7, x8, y8 );
			return;
		}
        
		// ------------ drawOverHead ------------
		public void drawOverHead( Graphics g, int x, int y, string overHeadName, Pen colorPen, Brush colorBrush) {
			if (imageWidth == 0 || imageHeight == 0) {
				return;
			}

			// compute sizes
			int half_width = (int)(imageWidth*0.5);
			int half_height = (int)(imageHeight*0.5);
			int down_height = (int) (spaceRatio*imageHeight*0.25);
			int left_width = (int)((columnWidth - imageWidth)*0.5);
			// The offset is a tenth of ColumnHeight, which matches the cap arcs' half-height when
			// ColumnHeight is half the panel height.
			int overHeadHeight = (int)(columnHeight*2*0.1);
			int halfOverHeadHeight = (int)(overHeadHeight*0.5);
		
			// compute coordinates
			int x1 = x + half_width;
			int y1 = y;
			int x2 = x1;
			int y2 = y1 - down_height - halfOverHeadHeight;
			int x3 = x2;
			int y3 = y2;
			int x4 = x3 + columnWidth;
			int y4 = y2;
			int x5 = x4 - left_width/2;
			int y5 = y2 - down_height - fnt.Height;

			// draw the box
			g.DrawLine( colorPen, x1, y1, x2, y2 );
			g.DrawLine( colorPen, x3, y3, x4, y4 );
			DrawArrow( g, colorPen, x4, y4, 6 );


			g.DrawString( overHeadName, fnt, colorBrush, x5, y5);
			return;
		}

		// ------------ drawFeedLine ------------
        public void drawFeedLine( Graphics g, int x, int y, string feedName, Pen feedPen, SolidBrush feedBrush) {
			if (imageWidth == 0 || imageHeight == 0) {
				return;
			}

			// compute sizes
			int half_width = (int)(imageWidth*0.5);
			int half_height = (int)(imageHeight*0.5);
			int down_height = (int) (spaceRatio*imageHeight*0.25);
			int left_width = (int)((columnWidth - imageWidth)*0.5);
			int overHeadHeight = (int)(columnHeight*2*0.1);
			int halfOverHeadHeight = (int)(overHeadHeight*0.5);
		
			// compute coordinates
			int x1 = x - left_width - down_height;
			int y1 = y + half_height;
			int x2 = x;
			int y2 = y1;
			int x3 = x1;
			int y3 = y2;
			int x4 = x3;
			// The vertical run goes down from mid-box by a box height plus the full offset, toward
			// the bottom cap; the label starts down_height further left and lower than its end.
			int y4 = y1 + imageHeight +2*halfOverHeadHeight;
			int x5 = x3 - down_height;
			int y5 = y4 + down_height;

			// draw the box
			g.DrawLine( feedPen, x1, y1, x2, y2 );
			DrawArrow( g, feedPen, x2, y2, 6 );
			g.DrawLine( feedPen, x3, y3, x4, y4 );
			g.DrawString( feedName, fnt, feedBrush, x5, y5);
			return;
        }



		// ------------ drawBottomLine ------------
		public void drawBottomLine( Graphics g, int x, int y, string productCut, Pen colorPen, Brush colorBrush) {
			if (imageWidth == 0 || imageHeight == 0) {
				return;
			}

			// compute sizes
			int half_width = (int)(imageWidth*0.5);
			int half_height = (int)(imageHeight*0.5);
			int down_height = (int) (spaceRatio*imageHeight*0.25);
			int left_width = (int)((columnWidth - imageWidth)*0.5);
			int overHeadHeight = (int)(columnHeight*2*0.1);
			int halfOverHeadHeight = (int)(overHeadHeight*0.5);
		
			// compute coordinates
			int x1 = x + half_width;
			int y1 = y + imageHeight;
			int x2 = x1;
			// This is drawProductLine's path with a longer drop, which adds the half offset toward
			// the bottom cap; the label is lowered by the same amount.
			int y2 = y1 + down_height +halfOverHeadHeight;
			int x3 = x2;
			int y3 = y2;
			int x4 = x3 + columnWidth;
			int y4 = y3;
			int x5 = x4 - left_width/2;
			int y5 = y + imageHeight + halfOverHeadHeight - fnt.Height;

			// draw the box
			g.DrawLine( colorPen, x1, y1, x2, y2 );
			g.DrawLine( colorPen, x3, y3, x4, y4 );
			DrawArrow( g, colorPen, x4, y4, 6 );

			g.DrawString( productCut, fnt, colorBrush, x5, y5);
			return;
		}


		// ------------ drawMiddleBox ------------
		public void drawMiddleBox( Graphics g, int x, int y, string productCut, Pen colorPen, Brush colorBrush) {
			if (imageWidth == 0 || imageHeight == 0) {
				return;
			}

			// Middle boxes get no overhead or feed, only their cut line and a connector to the box
			// above.
			drawBox(g, x, y);
			drawProductLine( g, x, y, productCut, colorPen, colorBrush );
			drawConnectorLine( g, x, y );
			return;
		}

		// ------------ drawTop ------------
		public void drawTop( Graphics g, int x, int y, string productCut, Pen colorPen, Brush colorBrush,
			string overHeadName, Pen overHeadPen, Brush overHeadBrush) {
			if (imageWidth == 0 || imageHeight == 0) {
				return;
			}

			// The top box draws no connector because nothing is above it.
			drawBox(g, x, y);
			drawProductLine( g, x, y, productCut, colorPen, colorBrush );
			drawOverHead( g, x, y, overHeadName, overHeadPen, overHeadBrush );
			return;
		}

		// ------------ drawBottom ------------
		public void drawBottom( Graphics g, int x, int y, string productCut, Pen colorPen, Brush colorBrush,
			string feedName, Pen feedPen, SolidBrush feedBrush) {
			if (imageWidth == 0 || imageHeight == 0) {
				return;
			}

			// The bottom box uses drawBottomLine's longer drop in place of drawProductLine, and it
			// adds the connector and the feed.
			drawBox(g, x, y);
			drawBottomLine( g, x, y, productCut, colorPen, colorBrush );
			drawConnectorLine( g, x, y);
			drawFeedLine( g, x, y, feedName, feedPen, feedBrush );
			return;
		}


		// draw arrow head with pen arrowPen at point x2,y2 with arm length armLength.
		private void DrawArrow(Graphics g, Pen arrowPen, int x2, int y2, int armLength) {
			// Both arms run back to the left of the tip, so every arrow points right: the feed
			// arrow points into its box, and the others point away from the column.
			g.DrawLine( arrowPen, x2, y2, x2-armLength, y2-armLength );
			g.DrawLine( arrowPen, x2, y2, x2-armLength, y2+armLength);
		}
	}
}
