/*
 * Hosts an editor for 8x8 tiles stored at two bits per pixel in a byte array, which is either the
 * ROM's own data or a file's bytes read by LoadFile. PatternDisplay sits on the left beside a
 * vertical scroll bar. It draws the data as rows of 16 tiles, 256 bytes per row, starting at
 * NetOffset, and it handles selection and pasted tiles that float until committed. Clicking a tile
 * opens a PatternBox to the right, placed by PatternPositioner. Edits pass Data to
 * Pattern.SetPixel or Pattern.FlipTile, then repaint the display row and every open box covering
 * those bytes. The four palette buttons' colours are the current palette, which PalMenuManager
 * keeps in a recent-palettes menu. Zoom, offset, grid, palettes and open boxes are serialized into
 * a config object and reapplied during OnInitialize.
 */
using Romulus;
using Romulus.Nes;
using Romulus.Plugin;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SolteLio
{
	[EditorPlugin("Pattern Editor"), FileEditorPlugin("Pattern Editor", "GFX"),
	EditorProxy(typeof(IPatternEditor))]
	internal class PatternEditor : RomEditorPluginControl, IPluginClipboardEvents, IPluginConfig, IPatternEditor, IFileEditorComponent, IEditorComponent
	{
		/// <summary>
		/// An 8x8 tile at two bits per pixel takes 16 bytes. The same constant also serves as the
		/// number of tiles in a display row, so one row spans 16 × 16 = 256 bytes, which is
		/// bytesPerRow.
		/// </summary>
		private const int bytesPerPattern = 8 * 2;
		private const int patternWidth = 8;
		private const int patternHeight = 8;

		public byte[] Data { get; private set; }

		/// <summary>
		/// The numeric values matter: NextGridSetting cycles through 1 to 4, and the config stores
		/// the setting as an int, with 0 (Invalid) meaning no usable value.
		/// </summary>
		public enum GridSetting
		{
			Invalid,
			White,
			Light,
			Black,
			Hidden
		}

		private PatternEditorConfig ConfigObject { get; set; }
        /// <summary>
        /// Written whole with SerializeBinary and read back with DeserializeBinary, which is why it
        /// and editorBox carry [Serializable].
        /// </summary>
        [Serializable]
		private class PatternEditorConfig
		{
			public int RomScale;
			public int EditBoxScale;
			public int CurrentOffset;
			public Color pal0;
			public Color pal1;
			public Color pal2;
			public Color pal3;
			public int ByteAdjust;
			public int gridSettingValue;

			/// <summary>
			/// One entry per open PatternBox, holding its data offset and screen location; rebuilt
			/// on every save.
			/// </summary>
			public List<editorBox> EditorBoxes = new List<editorBox>();
			
			/// <summary>
			/// Contents of the recent-palettes menu, top item first, each a four-colour array.
			/// </summary>
			public List<Color[]> PaletteEntries = new List<Color[]>();

            [Serializable]
            public struct editorBox
            {
                public int offset;
                public Point location;
            }
		}

		/// <summary>
		/// Every PatternBox opened and not yet closed. PatternPositioner scans it for free space,
		/// and InvalidatePatternBoxes scans it for boxes to reload.
		/// </summary>
		private List<PatternBox> openPatterns = new List<PatternBox>();
		private PatternEditorScroll scroll;
		/// <summary>
		/// Byte offset of the first displayed row, before the ByteAdjust shift is added.
		/// </summary>
		private int displayOffset;
		private readonly int bytesPerRow = 256;
		/// <summary>
		/// Tile-box zoom; a box is 8 × _tileScale pixels square.
		/// </summary>
		private int _tileScale = 8;
		/// <summary>
		/// Display zoom; each tile in the display is 8 × _RomScale pixels.
		/// </summary>
		private int _RomScale = 2;
		/// <summary>
		/// Extra shift of 0 to 15 bytes added to displayOffset, so tile data that does not start on
		/// a 16-byte boundary lines up.
		/// </summary>
		private int _byteAdjust;

		private PatternDisplay display;
		private PatternPositioner positioner;
		private PalMenuManager palMenuManager;
		/// <summary>
		/// Set by OnLoadConfig so that OnInitialize applies the loaded config instead of the
		/// defaults.
		/// </summary>
		private bool willInitFormConfig;

		/// <summary>
		/// Picks a screen spot for a newly opened tile box. It tries a spot next to an open box
		/// holding a neighbouring tile, then the first free grid cell, then a cascade from the edit
		/// area's top-left corner.
		/// </summary>
		private class PatternPositioner
		{
			private enum adjacency
			{
				none,
				top,
				bottom,
				left,
				right
			}

			private const int startX = 1;
			private const int startY = 1;

			public PatternEditor Editor { get; private set; }

			public PatternPositioner(PatternEditor editor)
			{
				this.Editor = editor;
			}

			/// <summary>
			/// The three strategies run in order. An open box whose tile is one tile left or right,
			/// or one row up or down, in the data gets the new box beside it on that side, if that
			/// cell is free and inside the edit area. Otherwise a scan over box-sized cells,
			/// starting one cell in from the area's top-left corner, returns the first cell no box
			/// overlaps. Example: a box for offset 0x100 at (400, 64) with 64-px boxes suggests
			/// (464, 64) for offset 0x110.
			/// </summary>
			public Point GetSuggestedPosition(int patternOffset)
			{
				Rectangle bounds = Editor.GetPatternEditAreaBounds();
				Size currentBoxSize = Editor.currentEditBoxSize;
				// Counts only whole boxes that fit across and down; a partial cell at the right or
				// bottom edge is not tried.
				int columns = bounds.Width / currentBoxSize.Width;
				int rows = bounds.Height / currentBoxSize.Height;

				// look at edit boxes in reverse in the hopes that more recently
				// updated boxes are closer to the front
				for (int i = Editor.openPatterns.Count - 1; i >= 0; i--)
				{
					adjacency adjacency = this.GetAdjacency(Editor.openPatterns[i].Offset, patternOffset);
					if (adjacency != adjacency.none)
					{
						Point point = GetAdjacentPosition(Editor.openPatterns[i].Location, adjacency);

						Rectangle adjacentRect = new Rectangle(point, currentBoxSize);

						if (IsRectEmpty(adjacentRect) && IsRectVisible(adjacentRect))
						{
							return point;
						}
					}
				}

				for (int row = 1; row < rows; row++)
				{
					for (int column = 1; column < columns; column++)
					{
						Rectangle testRect = new Rectangle(
							bounds.X + column * currentBoxSize.Width,
							bounds.Y + row * currentBoxSize.Height,
							currentBoxSize.Width,
							currentBoxSize.Height);

						bool isEmpty = IsRectEmpty(testRect);
						if (isEmpty)
						{
							return testRect.Location;
						}
					}
				}

				return this.GetNextStackLocation();
			}

			private bool IsRectVisible(Rectangle bounds)
			{
				return Editor.GetPatternEditAreaBounds().IntersectsWith(bounds);
			}

			/// <summary>
			/// Starts at the edit area's top-left corner and steps down by 2 × TileScale pixels, a
			/// quarter of a box height, until no box sits exactly at that point, so stacked boxes
			/// cascade. Only an exact location match stops the walk, not an overlap.
			/// </summary>
			private Point GetNextStackLocation()
			{
				Point stackLocation = Editor.GetPatternEditAreaBounds().Location;
				while (HasBoxAt(stackLocation))
				{
					stackLocation.Y += Editor.TileScale * 2;
				}

				return stackLocation;
			}

			/// <summary>
			/// Offsets the point by one box size. adjacency.none has no position and throws;
			/// GetSuggestedPosition checks for none before calling.
			/// </summary>
			private Point GetAdjacentPosition(Point p, adjacency position)
			{
				Size boxSize = Editor.currentEditBoxSize;
				switch (position)
				{
					case adjacency.top:
						return new Point(p.X, p.Y - boxSize.Height);
					case adjacency.bottom:
						return new Point(p.X, p.Y + boxSize.Height);
					case adjacency.left:
						return new Point(p.X - boxSize.Width, p.Y);
					case adjacency.right:
						return new Point(p.X + boxSize.Width, p.Y);
					default:
						throw new ArgumentException("Invalid value for 'position");
				}
			}

			/// <summary>
			/// Classifies adjacentToOffset against offset by exact byte difference: +16 is the next
			/// tile (right), −16 the previous tile (left), +256 the tile one display row down
			/// (bottom), −256 one row up (top). Any other difference gives none.
			/// </summary>
			private adjacency GetAdjacency(int offset, int adjacentToOffset)
			{
				int bytesPerRow = Editor.bytesPerRow;
				int difference = adjacentToOffset - offset;
				if (difference == bytesPerPattern)
				{
					return adjacency.right;
				}
				else if (difference == -bytesPerPattern)
				{
					return adjacency.left;
				}
				else if (difference == bytesPerRow)
				{
					return adjacency.bottom;
				}
				else if (difference == -bytesPerRow)
				{
					return adjacency.top;
				}
				else
				{
					return adjacency.none;
				}
			}

			/// <summary>
			/// True when no open box's bounds intersect rect. Rectangle.IntersectsWith requires
			/// real overlap, so a box sharing only an edge does not block a cell; this is what lets
			/// adjacent placement succeed.
			/// </summary>
			private bool IsRectEmpty(Rectangle rect)
			{
				// use local var to prevent evaluating the property every iteration
				var patternBoxes = Editor.openPatterns;

				foreach (PatternBox patternBox in patternBoxes)
				{
					if (patternBox.Bounds.IntersectsWith(rect))
					{
						return false;
					}
				}

				return true;
			}

			/// <summary>
			/// Matches an exact top-left point only; used by the cascade in GetNextStackLocation.
			/// </summary>
			private bool HasBoxAt(Point p)
			{
				// use local var to prevent evaluating the property every iteration
				var patternBoxes = Editor.openPatterns;

				foreach (PatternBox patternBox in patternBoxes)
				{
					if (patternBox.Location == p)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// The scrolling tile grid. It draws 16 tiles per row from owner.Data at owner.NetOffset,
		/// adds a grid overlay and a highlighted selection, and can carry a block of pasted tiles
		/// that follows the mouse or arrow keys until committed or discarded.
		/// </summary>
		private class PatternDisplay : Control
		{
			/// <summary>
			/// Selection state in tile cells, counted from the top displayed row.
			/// </summary>
			public Selection Selection { get; private set; }

			private PatternEditorLayout layout;
			private PatternEditor owner;
			private PatternLoader loader;

			public int PatternWidth
			{
				get
				{
					return layout.PatternWidth;
				}
			}

			public int PatternHeight
			{
				get
				{
					return layout.PatternHeight;
				}
			}

			public PatternDisplay(PatternEditor owner)
			{
				this.owner = owner;
				this.Selection = new Selection(owner);
				this.layout = new PatternEditorLayout(this);
				// PatternLoader fills one bitmap (loader.Patterns) with decoded tiles. Row
				// painting and floating-tile painting both reuse it, so each paint step reloads
				// what it is about to draw.
				this.loader = new PatternLoader(owner);
				// Double buffering with all painting done in WM_PAINT avoids flicker while rows
				// and overlays are drawn in layers.
				this.SetStyle(ControlStyles.AllPaintingInWmPaint
									| ControlStyles.OptimizedDoubleBuffer
									| ControlStyles.UserPaint
									,true);
			}

			public Rom Rom { get; set; }

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				int firstRow, lastRow, rowCount;

				// Rows touched by the clip rectangle, one tile high each. Example: with 16-px
				// tiles, a clip from y 40 to y 72 gives firstRow 2 and lastRow (72 − 1) / 16 = 4.
				firstRow = e.ClipRectangle.Top / layout.PatternHeight;

				// -1 to bottom in case it lands on the line above it
				lastRow = (e.ClipRectangle.Bottom - 1) / layout.PatternHeight;

				rowCount = lastRow + firstRow + 1;
				if (rowCount > 0)
				{
					// Layer order matters: tiles first, floating tiles over them, then the
					// selection highlight, and grid lines last on top.
					this.PaintRows(e.Graphics, firstRow, rowCount);
					this.PaintFloatingTiles(e.Graphics, firstRow, rowCount);
					this.PaintSelection(e.Graphics, firstRow, rowCount);
				}

				this.PaintGrid(firstRow, rowCount, e.Graphics, e.ClipRectangle);
			}

			private Pen linePen;
			/// <summary>
			/// The setting linePen was last built for. It starts as Invalid, so while the owner's
			/// setting is still Invalid no pen is built and no grid is drawn; the first real
			/// setting forces a build.
			/// </summary>
			private GridSetting currentGridPen;
			private void PaintGrid(int firstRow, int rowCount, Graphics graphics, Rectangle clip)
			{
				// Each display caches its own pen, rebuilt only when the display's grid setting
				// differs from the setting it was last built for.
				if (currentGridPen != owner._CurrentGridSetting)
				{
					if (linePen != null)
						linePen.Dispose();
					// White and Black lines are mostly opaque (alpha 196) and Light is white at
					// alpha 64. Hidden leaves linePen null, so the null check below skips all grid
					// drawing. Invalid throws.
					switch (owner._CurrentGridSetting)
					{
						case GridSetting.White:
							linePen = new Pen(Color.FromArgb(196, Color.White));
							break;
						case GridSetting.Black:
							linePen = new Pen(Color.FromArgb(196, Color.Black));
							break;
						case GridSetting.Light:
							linePen = new Pen(Color.FromArgb(64, Color.White));
							break;
						case GridSetting.Hidden:
							linePen = null;
							break;
						default:
							throw new InvalidOperationException("PatternDisplay.owner._CurrentGridSetting returned an invalid value of " + owner._CurrentGridSetting);
					}
					currentGridPen = owner._CurrentGridSetting;
				}

				if (linePen != null)
				{
					this.PaintColumnLines(graphics, clip);
					this.PaintRowLines(graphics, firstRow, rowCount);
				}
			}

			/// <summary>
			/// Draws a pasted block at floatingTilesLocation (in tile cells), tinted with the
			/// highlight brush so it reads as uncommitted. Tiles go into the loader bitmap in
			/// passes of up to 16 groups, each group of GroupWidth tiles starting a new 16-tile
			/// bitmap row. Example: 40 tiles, 16 wide, gives 2 full groups at bitmap tiles 0 and 16
			/// and 8 leftover tiles at tile 32. It then draws a 16×2 block and an 8×1 block two
			/// rows below, and tiles reaches 0.
			/// </summary>
			private void PaintFloatingTiles(Graphics graphics, int firstRow, int rowCount)
			{
				if (floatingTiles == null)
				{
					return;
				}

				SolidBrush fill = GetHighlightBrush();
				PatternData data = this.floatingTiles;
				Point tilesLocation = this.floatingTilesLocation;
				int tilesWide = data.GroupWidth;
				int tiles = data.NesTileCount;

				int sourceByteOffset = 0;
				while (tiles > 0)
				{
					int fullGroups = tiles / tilesWide;
					fullGroups = fullGroups.ClampTop(bytesPerPattern);
					int partialRowTiles = 0;
					// A partial group occurs only when fewer than 16 whole groups remain, so it
					// always ends the last pass and sourceByteOffset never needs to advance past
					// it.
					if (fullGroups < bytesPerPattern)
					{
						partialRowTiles = (tiles - (fullGroups * tilesWide));
					}

					int destTileIndex = 0;
					for (int i = 0; i < fullGroups; i++)
					{
						this.loader.LoadTilesFrom(data.Data, sourceByteOffset, tilesWide, destTileIndex);
						sourceByteOffset += tilesWide * bytesPerPattern;
						destTileIndex += bytesPerPattern;
					}
					if (partialRowTiles > 0)
					{
						this.loader.LoadTilesFrom(data.Data, sourceByteOffset, partialRowTiles, destTileIndex);
					}

					DrawPatternsOut(graphics,
						new Rectangle(0, 0, tilesWide, fullGroups),
						tilesLocation,
						fill);

					// After a pass of 16 full groups, the next pass continues from
					// sourceByteOffset and draws 16 rows lower, because tilesLocation.Y advances
					// by fullGroups.
					tiles -= fullGroups * tilesWide + partialRowTiles;

					if (partialRowTiles > 0)
					{
						Rectangle lastGroupSource = new Rectangle(0, fullGroups, partialRowTiles, 1);
						Point lastGroupDest = new Point(tilesLocation.X, tilesLocation.Y + fullGroups);

						DrawPatternsOut(graphics, lastGroupSource, lastGroupDest, fill);
					}

					tilesLocation.Y += fullGroups;
				}
				fill.Dispose();
			}

			/// <summary>
			/// Draws a block of loaded tiles at a display cell and wraps columns that would pass
			/// column 15 onto the next display row at column 0. Example: an 8-wide block at X 12
			/// has overflow 4, so source columns 0–3 draw at column 12 and columns 4–7 at column 0
			/// one row down. A wrapped block therefore covers one row more than its height.
			/// </summary>
			private void DrawPatternsOut(Graphics g, Rectangle patterns, Point outputLocation, Brush fill)
			{
				int overflow = patterns.Width + outputLocation.X - bytesPerPattern;
				bool overflows = overflow > 0;
				Rectangle patternsWithoutOverflow = patterns;
				if (overflows)
				{
					patternsWithoutOverflow.Width -= overflow;
				}

				this.DrawPatternsOutUnwrapped(g, fill, patternsWithoutOverflow, outputLocation);

				if (overflows)
				{
					Rectangle overflowTiles = new Rectangle(patterns.Right - overflow, patterns.Top, overflow, patterns.Height);
					Point overflowOutput = new Point(0, outputLocation.Y + 1);
					this.DrawPatternsOutUnwrapped(g, fill, overflowTiles, overflowOutput);
				}
			}

			/// <summary>
			/// Converts tile units to pixels twice: the source in bitmap pixels (8 per tile) and
			/// the destination in display pixels (layout.PatternWidth per tile), so DrawImage
			/// scales by the display zoom. A non-null fill is painted over the drawn tiles.
			/// </summary>
			private void DrawPatternsOutUnwrapped(Graphics g, Brush fill, Rectangle PatternSourceRect, Point PatternDestLocation)
			{
				Rectangle PixelSourceRect = new Rectangle(
					PatternSourceRect.X * patternWidth,
					PatternSourceRect.Y * patternHeight,
					PatternSourceRect.Width * patternWidth,
					PatternSourceRect.Height * patternHeight);

				Rectangle destRect = new Rectangle(
					PatternDestLocation.X * layout.PatternWidth,
					PatternDestLocation.Y * layout.PatternHeight,
					PatternSourceRect.Width * layout.PatternWidth,
					PatternSourceRect.Height * layout.PatternHeight);

				g.DrawImage(this.loader.Patterns, destRect, PixelSourceRect, GraphicsUnit.Pixel);
				if (fill != null)
				{
					g.FillRectangle(fill, destRect);
				}
			}

			private void PaintColumnLines(Graphics g, Rectangle invalid)
			{
				// Snaps to the column boundary at or left of the clip's left edge, so lines stay
				// on tile edges when only part of the control repaints. Example: with 16-px tiles,
				// clip X 37 starts at 32.
				int leftColumn = invalid.X - invalid.X % layout.PatternWidth;
				while (leftColumn < invalid.Right)
				{
					g.DrawLine(linePen, new Point(leftColumn, invalid.Y), new Point(leftColumn, invalid.Bottom));
					leftColumn += layout.PatternWidth;
				}
			}

			/// <summary>
			/// Draws rows straight from Data in passes of up to 16 rows, the loader's limit. The
			/// four current colours are written to the loader bitmap's palette first, then their
			/// RGB inverses with pal.Length as the extra argument. GetCurrentPal returns a fresh
			/// array, so inverting it in place leaves the buttons untouched.
			/// </summary>
			private void PaintRows(Graphics g, int relativeIndex, int rowCount)
			{
				Color[] pal = owner.GetCurrentPal();
				pal.ApplyToBitmap(this.loader.Patterns);
				this.InvertPalette(pal);
				pal.ApplyToBitmap(this.loader.Patterns, pal.Length);

				int rowsToPaintOver = rowCount;

				int line = relativeIndex;
				while (rowsToPaintOver > 0)
				{
					int currentOffset = line * owner.bytesPerRow + owner.NetOffset;
					int rowsCurrentPass = Math.Min(rowCount, bytesPerPattern);

					Rectangle source = new Rectangle(0, 0, this.loader.Patterns.Width, patternHeight * rowsCurrentPass);
					Rectangle dest = new Rectangle(0, line * layout.PatternHeight, layout.RowWidth, layout.PatternHeight * rowsCurrentPass);
					// A row that starts past the end of Data is filled with the workspace colour
					// instead of tiles.
					if (currentOffset < owner.Data.Length)
					{
						this.loader.LoadTileRows(currentOffset, rowsCurrentPass);

						// Nearest-neighbour keeps enlarged tile pixels hard-edged, and half-pixel
						// offset keeps GDI+ from shifting the scaled image by half a source pixel.
						g.InterpolationMode = InterpolationMode.NearestNeighbor;
						g.PixelOffsetMode = PixelOffsetMode.Half;
						g.DrawImage(this.loader.Patterns, dest, source, GraphicsUnit.Pixel);

						// If fewer tiles loaded than the pass asked for, Data ends inside this
						// pass. The loader has already cleared its bitmap, and the cells with no
						// data are now covered in the workspace colour.
						bool isEdgeOfFile = this.loader.LoadedTileCount != rowsCurrentPass * bytesPerPattern;
						if (isEdgeOfFile)
						{
                            using (SolidBrush fill = new SolidBrush(SystemColors.AppWorkspace))
                            {
                                // Example: a 4-row pass (64 tiles) that loads 37 gives fullRows 2
                                // and nullTiles 16 − 5 = 11. Columns 5–15 of the third row are
                                // filled, then the rows after it.
                                int fullRows = this.loader.LoadedTileCount / bytesPerPattern;
                                int nullTiles = bytesPerPattern - (this.loader.LoadedTileCount % bytesPerPattern);
                                if (nullTiles > 0)
                                {
                                    // row with some data left off
                                    if (nullTiles > 0)
                                    {
                                        Rectangle nullRowFill = new Rectangle(
                                                dest.Left + (bytesPerPattern - nullTiles) * layout.PatternWidth,
                                                dest.Top + fullRows * layout.PatternHeight,
                                                nullTiles * layout.PatternWidth,
                                                layout.PatternHeight);

                                        g.FillRectangle(fill, nullRowFill);

                                        fullRows++;
                                    }
                                    int emptyRows = rowCount - fullRows;
                                    if (emptyRows > 0)
                                    {
                                        Rectangle nullRows = new Rectangle(
                                            dest.Left,
                                            dest.Top + fullRows * layout.PatternHeight,
                                            dest.Width,
                                            emptyRows * layout.PatternHeight);

                                        g.FillRectangle(fill, nullRows);
                                    }
                                }
							}
						}
					}
					else
					{
                        using (SolidBrush nothingPatternfill = new SolidBrush(SystemColors.AppWorkspace))
                        {
                            g.FillRectangle(nothingPatternfill, dest);
                        }
					}

					line += rowsCurrentPass;
					rowsToPaintOver -= rowsCurrentPass;
				}
			}

			/// <summary>
			/// Draws a line at the bottom edge of each repainted row, across the whole control
			/// width.
			/// </summary>
			private void PaintRowLines(Graphics g, int relativeIndex, int rowCount)
			{
				for (int i = 0; i < rowCount; i++)
				{
					int line = i + relativeIndex;
					int y = layout.PatternHeight * line + layout.PatternHeight;
					g.DrawLine(linePen, new System.Drawing.Point(0, y), new System.Drawing.Point(Width, y));
				}
			}

			/// <summary>
			/// Paints the highlight only when the selected lines overlap the repainted lines, and
			/// only over the overlapping lines (see FillTiles).
			/// </summary>
			private void PaintSelection(Graphics g, int relativeIndex, int rowCount)
			{
				int firstInvalidLine = relativeIndex;
				int lastInvalidLine = (relativeIndex + rowCount) - 1;
				Point highlightStart, highlightEnd;
				bool rectangularArea;

				highlightStart = Selection.FirstSelectionPoint;
				highlightEnd = Selection.LastSelectionPoint;
				rectangularArea = Selection.RectangularSelection;

				// True when the selection's first line is at or above the last repainted line, and
				// its last line is at or below the first repainted line.
				bool firstSelectedRowInvalidated = (highlightStart.Y <= lastInvalidLine)
												&& !(highlightEnd.Y < relativeIndex);

				if (Selection.HasSelection)
				{
					if (firstSelectedRowInvalidated)
					{
						using (SolidBrush brush = GetHighlightBrush())
						{
							this.FillTiles(g, firstInvalidLine, lastInvalidLine, highlightStart, highlightEnd, rectangularArea, brush);
						}
					}
				}
			}

			private static SolidBrush GetHighlightBrush()
			{
				return new SolidBrush(Color.FromArgb(196, SystemColors.Highlight));
			}

			/// <summary>
			/// Clips the selection to the repainted lines. A rectangular selection fills one block.
			/// A linear one runs in reading order: first line from its start column to 15, middle
			/// lines whole, last line from 0 to its end column. Example: start (5,2), end (3,4)
			/// fills row 2 columns 5–15, row 3 columns 0–15 and row 4 columns 0–3.
			/// </summary>
			private void FillTiles(Graphics g, int firstInvalidLine, int lastInvalidLine, Point highlightStart, Point highlightEnd, bool rectangularArea, SolidBrush brush)
			{
				int firstFilledLine = Math.Max(highlightStart.Y, firstInvalidLine);
				int lastFilledLine = Math.Min(lastInvalidLine, highlightEnd.Y);
				if (rectangularArea)
				{
					highlightStart.Y = firstFilledLine;
					highlightEnd.Y = lastFilledLine;
					FillTilesRectangular(g, highlightStart, highlightEnd, brush);
					return;
				}

				for (int i = firstFilledLine; i <= lastFilledLine; i++)
				{
					int firstHighlightedTile = 0;
					int lastHighlightedTile = 15;

					if (i == highlightStart.Y)
					{
						firstHighlightedTile = highlightStart.X;
					}
					if (i == highlightEnd.Y)
					{
						lastHighlightedTile = highlightEnd.X;
					}
					Rectangle highlightRect = new Rectangle(
						firstHighlightedTile * layout.PatternWidth, i * layout.PatternHeight,
						(lastHighlightedTile - firstHighlightedTile + 1) * layout.PatternWidth, layout.PatternHeight);

					g.FillRectangle(brush, highlightRect);
				}
			}

			private void FillTilesRectangular(Graphics g, Point highlightStart, Point highlightEnd, SolidBrush brush)
			{
				Rectangle selectionArea = new Rectangle(
						highlightStart.X * layout.PatternWidth, highlightStart.Y * layout.PatternHeight,
						(highlightEnd.X - highlightStart.X + 1) * layout.PatternWidth, (highlightEnd.Y - highlightStart.Y + 1) * layout.PatternHeight);
				g.FillRectangle(brush, selectionArea);
			}

			/// <summary>
			/// Replaces each entry with its RGB complement, e.g. (128,128,255) becomes (127,127,0).
			/// The three-argument FromArgb makes every result opaque.
			/// </summary>
			private void InvertPalette(Color[] pal)
			{
				for (int i = 0; i < pal.Length; i++)
				{
					Color c = pal[i];
					pal[i] = Color.FromArgb(255 - c.R, 255 - c.G, 255 - c.B);
				}
			}
			/// <summary>
			/// A click while tiles float only commits them (left button) or discards them (any
			/// other button). Otherwise a left click opens the tile under the cursor in a new box.
			/// A right click clears any selection and starts a new one, rectangular when Shift is
			/// held and linear otherwise.
			/// </summary>
			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);

				if (this.floatingTiles != null)
				{
					if (e.Button == MouseButtons.Left)
					{
						this.PasteFloatingTiles();
					}
					else
					{
						this.CancelFloatingTiles();
					}
					return;
				}

				if (e.Button == MouseButtons.Left)
				{
					int x = (e.X / layout.PatternWidth).Clamp(0, bytesPerPattern);
					int y = (e.Y / layout.PatternHeight).Clamp(0, (this.Height / layout.PatternHeight));
					owner.OpenPatternForEdit(x, y);
				}
				else if (e.Button == MouseButtons.Right)
				{
					if (Selection.HasSelection)
					{
						Selection.CancelSelection();
						Invalidate();
					}
					bool shiftDown = ((ModifierKeys & Keys.Shift) == Keys.Shift);

					int x = (e.X / layout.PatternWidth).Clamp(0, bytesPerPattern);
					int y = (e.Y / layout.PatternHeight).Clamp(0, (this.Height / layout.PatternHeight));
					this.StartSelection(new Point(x, y), shiftDown);
				}
			}

			/// <summary>
			/// Turns a tile cell into a data offset: (x + y × 16) × 16 equals x × 16 + y × 256.
			/// Example: cell (3, 2) at NetOffset 0 is 0x230.
			/// </summary>
			private int TileLocationToOffset(int screenTileX, int screenTileY)
			{
				int byteIndex = (screenTileX + (screenTileY * bytesPerPattern)) * bytesPerPattern;
				return byteIndex + owner.NetOffset;
			}

			/// <summary>
			/// Moving floating tiles repaints the rows they leave and the rows they enter. During a
			/// right-drag the selection grows and the status bar shows its tile count; otherwise
			/// the status bar shows the hex offset under the cursor.
			/// </summary>
			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);

				if (this.floatingTiles != null)
				{
					InvalidateFloaters();
					floatingTilesLocation = new Point(e.X / layout.PatternWidth, e.Y / layout.PatternHeight);
					InvalidateFloaters();

					return;
				}

				if (this.draggingSelection)
				{
					int x = (e.X / layout.PatternWidth).Clamp(0, bytesPerPattern);
					int y = (e.Y / layout.PatternHeight).Clamp(0, (this.Height / layout.PatternHeight));

					SelectTo(x, y);
					owner.Host.UI.SetStatusText("Select tiles: " + Selection.TileCount);
				}
				else
				{
					int x = (e.X / layout.PatternWidth).Clamp(0, bytesPerPattern);
					int y = (e.Y / layout.PatternHeight).Clamp(0, (this.Height / layout.PatternHeight));
					owner.Host.UI.SetStatusText("Offset: " + TileLocationToOffset(x, y).ToString("x"));
				}
			}

			private void InvalidateFloaters()
			{
				// Includes one extra row because DrawPatternsOut can wrap a block onto the row
				// below it.
				this.InvalidateLines(this.floatingTilesLocation.Y, this.floatingTiles.TotalRows + 1);
			}

			/// <summary>
			/// Repaints the old span before changing the end and the new span after, so shrinking a
			/// selection also clears the lines it leaves.
			/// </summary>
			private void SelectTo(int x, int y)
			{
				InvalidateSelection();
				Selection.SelectTo(new Point(x, y));
				InvalidateSelection();
			}

			private void InvalidateSelection()
			{
				int firstLine, lastLine;
				Point p = Selection.FirstSelectionPoint;
				firstLine = p.Y;
				lastLine = Selection.LastSelectionPoint.Y;

				InvalidateLines(firstLine, lastLine - firstLine + 1);
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);

				if (this.draggingSelection)
				{
					this.EndSelection();
				}
			}

			private void EndSelection()
			{
				this.draggingSelection = false;
			}

			/// <summary>
			/// The owner also calls this when the offset or byte adjust changes, because selection
			/// cells are relative to the view and would then point at different bytes.
			/// </summary>
			internal void CancelSelection()
			{
				this.draggingSelection = false;
				this.Selection.CancelSelection();
				this.owner.Host.UI.CanCopy = false;
			}

			private bool draggingSelection;
			/// <summary>
			/// Setting CanCopy tells the host that copy is available. Only CancelSelection switches
			/// it off again.
			/// </summary>
			private void StartSelection(Point selectionStart, bool rectangularSelection)
			{
				draggingSelection = true;
				Selection.StartSelection(selectionStart, rectangularSelection);
				InvalidateTiles(selectionStart.X, selectionStart.Y, 1, 1);
				owner.Host.UI.CanCopy = true;
			}

			private void InvalidateLines(int y, int count)
			{
				InvalidateTiles(0, y, bytesPerPattern, count);
			}

			private void InvalidateTiles(int x, int y, int width, int height)
			{
				this.Invalidate(
					new System.Drawing.Rectangle(
						x * layout.PatternWidth,
						y * layout.PatternHeight,
						width * layout.PatternWidth,
						height * layout.PatternHeight)
					);
			}

			/// <summary>
			/// Sizing the control to 16 scaled tiles keeps it exactly one row wide. SetRomScale
			/// reads the width before and after this call to shift the open boxes.
			/// </summary>
			internal void SetScale(int scale)
			{
				layout.SetScale(scale);
				this.Width = layout.PatternWidth * bytesPerPattern;

				this.Invalidate();
			}

			/// <summary>
			/// Pasted tiles start floating at cell (3, 3), and any selection is dropped. The
			/// display takes focus so arrow keys reach ProcessCmdKey, and so losing focus commits
			/// the paste through OnLostFocus.
			/// </summary>
			internal void Paste(PatternData tiles)
			{
				floatingTiles = tiles;
				floatingTilesLocation = new Point(3, 3);
				Selection.CancelSelection();
				if (!this.Focused)
				{
					this.Focus();
				}
				this.Invalidate();
			}

			private PatternData floatingTiles;
			private Point floatingTilesLocation;

			/// <summary>
			/// Leaving the display commits floating tiles rather than discarding them.
			/// </summary>
			protected override void OnLostFocus(System.EventArgs e)
			{
				base.OnLostFocus(e);

				if (this.floatingTiles != null)
				{
					PasteFloatingTiles();
				}
			}

			/// <summary>
			/// Writes the tiles into Data at the cell's offset. Example: cell (3, 3) with NetOffset
			/// 0 writes from 3 × 16 + 3 × 256 = 0x330.
			/// </summary>
			private void PasteFloatingTiles()
			{
				floatingTiles.CopyToRom(owner.Data, GetFloatingTilesOffset());
				floatingTiles = null;
				this.Invalidate();
			}

			private int GetFloatingTilesOffset()
			{
				return floatingTilesLocation.X * bytesPerPattern + floatingTilesLocation.Y * owner.bytesPerRow + owner.NetOffset;
			}

			/// <summary>
			/// Repaints first, while floatingTiles is still set, because InvalidateFloaters reads
			/// its TotalRows.
			/// </summary>
			private void CancelFloatingTiles()
			{
				InvalidateFloaters();
				floatingTiles = null;
			}

			public bool HasFloatingTiles
			{
				get
				{
					return floatingTiles != null;
				}
			}

			protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
			{
				bool eatKey = ProcessArrowKeys(ref msg, keyData);
				if (eatKey)
				{
					return true;
				}
				return base.ProcessCmdKey(ref msg, keyData);
			}

			/// <summary>
			/// While tiles float, arrow keys move them one tile at a time and Enter pastes them, and
			/// these keys are consumed. Any other command key discards the float and passes on.
			/// </summary>
			private bool ProcessArrowKeys(ref Message msg, Keys keyData)
			{
				if (this.HasFloatingTiles)
				{
					bool handled = true;
					if (keyData == Keys.Up)
					{
						OffsetFloaters(0, -1);
					}
					else if (keyData == Keys.Down)
					{
						OffsetFloaters(0, 1);
					}
					else if (keyData == Keys.Left)
					{
						OffsetFloaters(-1, 0);
					}
					else if (keyData == Keys.Right)
					{
						OffsetFloaters(1, 0);
					}
					else if (keyData == Keys.Enter)
					{
						PasteFloatingTiles();
					}
					else
					{
						CancelFloatingTiles();
						handled = false;
					}

					return handled;
				}
				return false;
			}

			/// <summary>
			/// Steps the block one cell and wraps across rows. Moving left from column 0 lands on
			/// column 15 one row up; moving right from column 15 lands on column 0 one row down. Y
			/// has no limit.
			/// </summary>
			private void OffsetFloaters(int dx, int dy)
			{
				InvalidateFloaters();
				floatingTilesLocation.Offset(dx, dy);
				while (floatingTilesLocation.X < 0)
				{
					floatingTilesLocation.X += bytesPerPattern;
					floatingTilesLocation.Y -= 1;
				}
				while (floatingTilesLocation.X >= bytesPerPattern)
				{
					floatingTilesLocation.X -= bytesPerPattern;
					floatingTilesLocation.Y += 1;
				}
				InvalidateFloaters();
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown(e);

				if (this.HasFloatingTiles)
				{
					if (e.KeyCode == Keys.Enter)
					{
						PasteFloatingTiles();
					}
				}
			}
		}

		/// <summary>
		/// Display-pixel sizes of one tile and one row at the current display zoom.
		/// </summary>
		private class PatternEditorLayout
		{
			public const int PatternsPerRow = 16;
			private PatternDisplay display;

			public int VisibleRowCount
			{
				get
				{
					return this.display.Height / this.PatternHeight;
				}
			}
			public int RowWidth { get; private set; }
			public int PatternWidth = 16;
			public int PatternHeight = 16;

			public PatternEditorLayout(PatternDisplay editor)
			{
				this.display = editor;
				// The display starts at zoom 2, with 16 × 16-pixel tiles and a 256-pixel row,
				// matching the initial _RomScale.
				SetScale(2);
			}

			internal void SetScale(int scale)
			{
				this.PatternWidth = patternWidth * scale;
				this.PatternHeight = patternHeight * scale;

				this.RowWidth = PatternWidth * PatternsPerRow;
			}
		}

		/// <summary>
		/// Tracks a tile selection as start and end cells, plus the sorted endpoints, tile count,
		/// width and offset that OnCopy reads. Cells count from the top displayed row, not from the
		/// start of Data.
		/// </summary>
		private class Selection
		{
			private PatternEditor owner;
			private bool rectangularSelection;
			private bool hasSelection;
			private Point selectionStart, selectionEnd;
			/// <summary>
			/// Sorted endpoints, first above or left of last. PaintSelection and
			/// InvalidateSelection read these rather than the raw start and end.
			/// </summary>
			private Point _FirstSelectionEndpoint, _LastSelectionEndpoint;
			private int _SelectedTileCount;
			private int _SelectionWidth;
			private int _SelectionRelativeOffset;

			public Selection(PatternEditor owner)
			{
				this.owner = owner;
			}

			public Point FirstSelectionPoint
			{
				get
				{
					return _FirstSelectionEndpoint;
				}
			}
			public Point LastSelectionPoint
			{
				get
				{
					return _LastSelectionEndpoint;
				}
			}

			public bool HasSelection
			{
				get
				{
					return hasSelection;
				}
			}

			public bool RectangularSelection
			{
				get
				{
					return rectangularSelection;
				}
			}

			public int RelativeOffset
			{
				get
				{
					return _SelectionRelativeOffset;
				}
			}

			public int WidthInTiles
			{
				get
				{
					return _SelectionWidth;
				}
			}

			public int TileCount
			{
				get
				{
					return _SelectedTileCount;
				}
			}

			/// <summary>
			/// A new selection covers just the clicked cell.
			/// </summary>
			public void StartSelection(Point selectionStart, bool rectangular)
			{
				this.hasSelection = true;
				this.rectangularSelection = rectangular;
				this.selectionStart = this.selectionEnd = selectionStart;
				this._FirstSelectionEndpoint = this._LastSelectionEndpoint = selectionStart;

				_SelectedTileCount = 1;
				_SelectionWidth = 1;

				this.CalculateCachedValues();
			}

			public void SelectTo(Point location)
			{
				selectionEnd = location;

				this.CalculateCachedValues();
			}

			/// <summary>
			/// Clears only the flags; the endpoints remain, but with HasSelection false nothing is
			/// painted or copied.
			/// </summary>
			public void CancelSelection()
			{
				this.rectangularSelection = this.hasSelection = false;
			}

			/// <summary>
			/// A linear selection counts full 16-tile lines between the endpoints plus the column
			/// span. Example: first (5,2), last (3,4) gives 2 × 16 + (3 − 5) + 1 = 31, matching 11
			/// + 16 + 4 tiles. A rectangular selection from (3,1) to (5,2) gives width 3 and 6
			/// tiles. RelativeOffset is first.Y × 256 + first.X × 16; OnCopy adds NetOffset to it.
			/// </summary>
			private void CalculateCachedValues()
			{
				CalculateSelectionEndpoints();
				if (this.rectangularSelection)
				{
					_SelectionWidth = _LastSelectionEndpoint.X - _FirstSelectionEndpoint.X + 1;
					int height = _LastSelectionEndpoint.Y - _FirstSelectionEndpoint.Y + 1;

					_SelectedTileCount = _SelectionWidth * height;
				}
				else
				{
					_SelectionWidth = bytesPerPattern;
					int lines = _LastSelectionEndpoint.Y - _FirstSelectionEndpoint.Y;

					_SelectedTileCount = lines * _SelectionWidth + (_LastSelectionEndpoint.X - _FirstSelectionEndpoint.X) + 1;
				}

				_SelectionRelativeOffset = _FirstSelectionEndpoint.Y * owner.bytesPerRow + _FirstSelectionEndpoint.X * bytesPerPattern;
			}

			/// <summary>
			/// Rectangular selections take the min and max of each axis separately, so dragging
			/// from (5,4) to (2,1) gives (2,1) to (5,4). Linear selections keep the two points but
			/// put them in reading order, comparing rows first, then columns.
			/// </summary>
			private void CalculateSelectionEndpoints()
			{
				if (this.rectangularSelection)
				{
					_FirstSelectionEndpoint = new Point(Math.Min(selectionStart.X, selectionEnd.X), Math.Min(selectionStart.Y, selectionEnd.Y));
					_LastSelectionEndpoint = new Point(Math.Max(selectionStart.X, selectionEnd.X), Math.Max(selectionStart.Y, selectionEnd.Y));
				}
				else
				{
					if (selectionEnd.Y > selectionStart.Y || (selectionEnd.Y == selectionStart.Y && selectionEnd.X > selectionStart.X))
					{
						_FirstSelectionEndpoint = selectionStart;
						_LastSelectionEndpoint = selectionEnd;
					}
					else
					{
						_FirstSelectionEndpoint = selectionEnd;
						_LastSelectionEndpoint = selectionStart;
					}
				}
			}
		}

		/// <summary>
		/// Vertical scroll bar whose value is the top display row; each row is 256 bytes.
		/// </summary>
		private class PatternEditorScroll : VScrollBar
		{
			public PatternEditorScroll()
				: base()
			{
				this.Dock = DockStyle.Left;
				this.Minimum = 0;
				this.SmallChange = 1;
				// One arrow step is one row; a page is 16 rows, 4096 bytes.
				this.LargeChange = 16;
			}

			private int maxLines = 1;
			public int MaxLines
			{
				get { return maxLines; }
				set
				{
					maxLines = value;
					this.Maximum = value;
				}
			}

			/// <summary>
			/// One scroll line per full 256-byte row. Example: 0x2000 bytes gives MaxLines 32.
			/// </summary>
			public void SetLineCountForRom(byte[] data)
			{
				MaxLines = data.Length / 256;
			}
		}

		public PatternEditor()
		{
			this.InitializeComponent();

			// The menu strip is handed to the host as the plugin menu in OnInitialize, not shown
			// inside this control.
			this.Controls.Remove(PluginMenu);

			Text = "Pattern Editor";

			BackColor = SystemColors.AppWorkspace;

			positioner = new PatternPositioner(this);
			scroll = new PatternEditorScroll();
			scroll.ValueChanged += new EventHandler(OnScrollChanged);
			this.Controls.Add(scroll);

			display = new PatternDisplay(this);
			display.Dock = DockStyle.Left;
			this.Controls.Add(display);

			// Each palette button's BackColor holds one of the four current colours, which
			// GetCurrentPal reads back in button order.
			SetUpPalButton(btnPal1);
			SetUpPalButton(btnPal2);
			SetUpPalButton(btnPal3);
			SetUpPalButton(btnPal4);

			palMenuManager = new PalMenuManager(this);

			btnRomZoom.DropDownOpening += new EventHandler(btnSelectorZoom_DropDownOpening);
			btnRomZoom.ButtonClick += new EventHandler(btnSelectorZoom_Click);
			btnTileZoom.DropDownOpening += new EventHandler(btnTileZoom_DropDownOpening);
			btnTileZoom.ButtonClick += new EventHandler(btnTileZoom_Click);

			btnZoomTile4.Click += delegate(object a, EventArgs b)
			{
				this.SetTileScale(4);
			};
			btnZoomTile8.Click += delegate(object a, EventArgs b)
			{
				this.SetTileScale(8);
			};
			btnZoomTile16.Click += delegate(object a, EventArgs b)
			{
				this.SetTileScale(16);
			};
			btnZoomRom1.Click += delegate(object a, EventArgs b)
			{
				this.SetRomScale(1);
			};
			btnZoomRom2.Click += delegate(object a, EventArgs b)
			{
				this.SetRomScale(2);
			};
			btnZoomRom3.Click += delegate(object a, EventArgs b)
			{
				this.SetRomScale(3);
			};
			btnZoomRom4.Click += delegate(object a, EventArgs b)
			{
				this.SetRomScale(4);
			};
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Left or right mouse-down picks the primary or secondary drawing colour, and a
		/// double-click edits the colour. A ToolStripButton raises DoubleClick only when
		/// DoubleClickEnabled is set.
		/// </summary>
		private void SetUpPalButton(ToolStripButton palButton)
		{
			palButton.Click += new EventHandler(palButtonClick);
			palButton.MouseDown += new MouseEventHandler(palMouseDown);
			palButton.DoubleClickEnabled = true;
			palButton.DoubleClick += new EventHandler(palDoubleClick);
		}

		/// <summary>
		/// Cycles the tile zoom 4 → 8 → 16 → 4 by doubling and wrapping at 32.
		/// </summary>
		private void btnTileZoom_Click(object sender, EventArgs e)
		{
			int tileScale = this.TileScale * 2;
			if (tileScale == 32)
			{
				tileScale = 4;
			}
			this.SetTileScale(tileScale);
		}

		/// <summary>
		/// Cycles the display zoom 1 → 2 → 3 → 4 → 1.
		/// </summary>
		private void btnSelectorZoom_Click(object sender, EventArgs e)
		{
			int romScale = this.RomScale + 1;
			if (romScale == 5)
			{
				romScale = 1;
			}
			this.SetRomScale(romScale);
		}

		/// <summary>
		/// Rescales open boxes by the ratio between the old and new scale before _tileScale is
		/// updated. Example: 8 → 4 shrinks positions and sizes by 2, and 4 → 16 grows them by 4.
		/// </summary>
		public void SetTileScale(int scale)
		{
			if (scale < 1)
			{
				throw new ArgumentException("Invalid tile scale specified.");
			}
			if (scale == this.TileScale)
			{
				return;
			}

			bool shrink = scale < this.TileScale;
			int diff;
			if (shrink)
			{
				diff = this.TileScale / scale;
			}
			else
			{
				diff = scale / this.TileScale;
			}
			AdjustEditorsScale(diff, shrink);

			SetTileScaleIcon(scale);
			this._tileScale = scale;
		}

		/// <summary>
		/// Shifts every open box by the change in display width so the boxes keep their place
		/// beside it. Example: zoom 2 → 3 changes the width from 256 to 384 and moves the boxes 128
		/// px right.
		/// </summary>
		public void SetRomScale(int scale)
		{
			if (scale < 1)
			{
				throw new ArgumentException("Invalid selector scale specified.");
			}
			if (scale == this.RomScale)
			{
				return;
			}

			this.SuspendLayout();
			int oldWidth = display.Width;
			display.SetScale(scale);
			int newWidth = display.Width;

			this.MoveEditors(newWidth - oldWidth, 0);
			this.ResumeLayout();

			this.SetRomScaleImage(scale);

			this._RomScale = scale;
		}

		/// <summary>
		/// Only scales 1–4 have an icon; any other scale leaves the image unchanged.
		/// </summary>
		private void SetRomScaleImage(int scale)
		{
			if (scale == 1) this.btnRomZoom.Image = btnZoomRom1.Image;
			if (scale == 2) this.btnRomZoom.Image = btnZoomRom2.Image;
			if (scale == 3) this.btnRomZoom.Image = btnZoomRom3.Image;
			if (scale == 4) this.btnRomZoom.Image = btnZoomRom4.Image;
		}

		/// <summary>
		/// Offsets every open box by (dx, dy) inside one layout suspension.
		/// </summary>
		private void MoveEditors(int dx, int dy)
		{
			this.SuspendLayout();
			foreach (var p in openPatterns)
			{
				Point location = p.Location;
				location.Offset(dx, dy);
				p.Location = location;
			}
			this.ResumeLayout();
		}

		private void SetTileScaleIcon(int scale)
		{
			if (scale == 4) this.btnTileZoom.Image = btnZoomTile4.Image;
			if (scale == 8) this.btnTileZoom.Image = btnZoomTile8.Image;
			if (scale == 16) this.btnTileZoom.Image = btnZoomTile16.Image;
		}

		/// <summary>
		/// Scales each box's position relative to the edit area's top-left corner, not the
		/// control's, so the arrangement inside the area is kept. Example: shrinking by 2 moves a
		/// 64-px box at origin + (128, 64) to origin + (64, 32) and sizes it 32.
		/// </summary>
		private void AdjustEditorsScale(int scaleDiff, bool shrink)
		{
			this.SuspendLayout();
			Point origin = GetPatternEditAreaBounds().Location;
			foreach (var p in openPatterns)
			{
				Point point = p.Location;
				point.Offset(-origin.X, -origin.Y);

				if (shrink)
				{
					point.X /= scaleDiff;
					point.Y /= scaleDiff;
				}
				else
				{
					point.X *= scaleDiff;
					point.Y *= scaleDiff;
				}

				point.Offset(origin);

				Size size = p.Size;

				if (shrink)
				{
					size.Width /= scaleDiff;
					size.Height /= scaleDiff;
				}
				else
				{
					size.Width *= scaleDiff;
					size.Height *= scaleDiff;
				}

				p.Bounds = new Rectangle(point, size);
				p.Invalidate();
			}
			this.ResumeLayout();
		}

		/// <summary>
		/// Checks the item for the current scale; a scale other than 4, 8 or 16 leaves all items
		/// unchecked.
		/// </summary>
		private void btnTileZoom_DropDownOpening(object sender, EventArgs e)
		{
			foreach (ToolStripMenuItem sub in this.btnTileZoom.DropDownItems)
			{
				sub.Checked = false;
			}
			switch (TileScale)
			{
				case 4:
					this.btnZoomTile4.Checked = true;
					break;
				case 8:
					this.btnZoomTile8.Checked = true;
					break;
				case 16:
					this.btnZoomTile16.Checked = true;
					break;
				default:
					break;
			}
		}

		private void btnSelectorZoom_DropDownOpening(object sender, EventArgs e)
		{
			foreach (ToolStripMenuItem sub in this.btnRomZoom.DropDownItems)
			{
				sub.Checked = false;
			}

			switch (RomScale)
			{
				case 1:
					this.btnZoomRom1.Checked = true;
					break;
				case 2:
					this.btnZoomRom2.Checked = true;
					break;
				case 3:
					this.btnZoomRom3.Checked = true;
					break;
				case 4:
					this.btnZoomRom4.Checked = true;
					break;
			}
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);
		}

		private static Image[] ZoomIcons = new Image[]{
			SolteLio.ZoomIcons.Zoom1,
			SolteLio.ZoomIcons.Zoom2,
			SolteLio.ZoomIcons.Zoom3,
			SolteLio.ZoomIcons.Zoom4,
			SolteLio.ZoomIcons.Zoom8,
			SolteLio.ZoomIcons.Zoom16
		};

		/// <summary>
		/// Palette index 0–3 used by the UpdatePixel overload without a value; set by left-clicking
		/// a palette button or by GrabColor. SelectedAltColorIndex is set by right-click.
		/// </summary>
		public int SelectedColorIndex { get; set; }
		public int SelectedAltColorIndex { get; set; }

		/// <summary>
		/// The display fills the height below the toolbar and is exactly 16 tiles wide at its zoom.
		/// The null check covers the resize raised inside InitializeComponent, before display
		/// exists.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			if (display == null || toolbar == null) { return; }

			display.Bounds = new Rectangle(0, toolbar.Bottom, bytesPerPattern * display.PatternWidth, Height - toolbar.Bottom);
		}

		private void RefreshOpenPatterns()
		{
			for (int i = 0; i < openPatterns.Count; i++)
			{
				openPatterns[i].ReloadTile();
			}
		}

		private void palButtonClick(object sender, EventArgs e) { }

		/// <summary>
		/// On OK the clicked button takes the chosen colour, and the display and every box repaint
		/// with it.
		/// </summary>
		private void palDoubleClick(object sender, EventArgs e)
		{
			Color c;
			ToolStripButton button = sender as ToolStripButton;
			if (PaletteDialog.GetColor(out c, this.FindForm()) == DialogResult.OK)
			{
				button.BackColor = c;
				RefreshDisplay();
				RefreshOpenPatterns();
			}
		}

		private void SetPalButtonColor(int index, Color color)
		{
			GetPalButton(index).BackColor = color;
			RefreshDisplay();
			RefreshOpenPatterns();
		}

		/// <summary>
		/// Maps 0–3 to the four palette buttons; other indexes return null.
		/// </summary>
		private ToolStripButton GetPalButton(int index)
		{
			switch (index)
			{
				case 0:
					return btnPal1;
				case 1:
					return btnPal2;
				case 2:
					return btnPal3;
				case 3:
					return btnPal4;
				default:
					return null;
			}
		}

		/// <summary>
		/// The left button sets the primary index and the right button the secondary index, to the
		/// button's position 0–3.
		/// </summary>
		private void palMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (sender == btnPal1)
				{
					SelectedColorIndex = 0;
				}
				if (sender == btnPal2)
				{
					SelectedColorIndex = 1;
				}
				if (sender == btnPal3)
				{
					SelectedColorIndex = 2;
				}
				if (sender == btnPal4)
				{
					SelectedColorIndex = 3;
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				if (sender == btnPal1)
				{
					SelectedAltColorIndex = 0;
				}
				if (sender == btnPal2)
				{
					SelectedAltColorIndex = 1;
				}
				if (sender == btnPal3)
				{
					SelectedAltColorIndex = 2;
				}
				if (sender == btnPal4)
				{
					SelectedAltColorIndex = 3;
				}
			}
		}

		/// <summary>
		/// Byte offset of the top display row. The setter moves the scroll bar to value / 256. When
		/// that changes the row, ValueChanged re-enters this setter through OnScrollChanged with
		/// the row start, so 0x1234 ends as 0x1200. If the bar was already on row 0x12, the value
		/// stays 0x1234. Either way the selection is dropped and the display repaints.
		/// </summary>
		public int Offset
		{
			get
			{
				return displayOffset;
			}
			set
			{
				displayOffset = value;
				scroll.Value = value / this.bytesPerRow;
				display.CancelSelection();
				this.RefreshDisplay();
			}
		}

		public int ByteAdjust
		{
			get
			{
				return _byteAdjust;
			}
		}

		/// <summary>
		/// Offset of the first displayed byte. Example: row 0x12 with adjust 5 gives 0x1205. Every
		/// display-to-data conversion adds this value.
		/// </summary>
		public int NetOffset
		{
			get { return displayOffset + _byteAdjust; }
		}

		/// <summary>
		/// Accepts only 0–15 and throws otherwise. The selection is dropped because its offsets
		/// depend on the shift.
		/// </summary>
		private void SetByteAdjust(int amount)
		{
			if (amount != amount.Clamp(0, 15))
			{
				throw new ArgumentException("Invalid value for _byteAdjust", "amount");
			}

			_byteAdjust = amount;
			display.CancelSelection();

			RefreshDisplay();
		}

		/// <summary>
		/// Nothing is drawn until Data has been set by OnCreateRom or LoadFile.
		/// </summary>
		private void RefreshDisplay()
		{
			if (Data == null)
			{
				return;
			}
			display.Invalidate();
		}
		/// <summary>
		/// Each scroll step is one 256-byte row. The Offset setter then finds the bar already on
		/// that row, so no further event is raised.
		/// </summary>
		private void OnScrollChanged(object sender, EventArgs e)
		{
			this.Offset = scroll.Value * bytesPerRow;
		}

		/// <summary>
		/// Returns a new four-element array in button order on each call, so callers may change it
		/// freely.
		/// </summary>
		public Color[] GetCurrentPal()
		{
			return new Color[]{
						btnPal1.BackColor,
						btnPal2.BackColor,
						btnPal3.BackColor,
						btnPal4.BackColor
					};
		}

		/// <summary>
		/// Requires exactly four colours, which go to the buttons in order.
		/// </summary>
		internal void SetCurrentPal(Color[] color)
		{
			if (color.Length != 4)
			{
				throw new ArgumentException("SetCurrentPal requires a Color[4].");
			}

			btnPal1.BackColor = color[0];
			btnPal2.BackColor = color[1];
			btnPal3.BackColor = color[2];
			btnPal4.BackColor = color[3];

			RefreshDisplay();
			RefreshOpenPatterns();
		}

		/// <summary>
		/// The palette in use is added to the recent-palettes menu first, even when the read below
		/// is refused. Four bytes from offset are then read from Data, each an index into
		/// NesPalette.NesColors. A range that starts below 0 or runs past the end leaves the
		/// palette unchanged.
		/// </summary>
		public void LoadPaletteFrom(pHRom offset)
		{
			palMenuManager.EnsureItemExistsForPal(GetCurrentPal());

			Color[] color = new Color[4];
			if (offset.Offset < 0 || offset.Offset + color.Length > Data.Length)
			{
				return;
			}
			for (int i = 0; i < color.Length; i++)
			{
				byte value = Data[(int)offset + i];
				color[i] = NesPalette.NesColors[value];
			}
			SetCurrentPal(color);
		}

		/// <summary>
		/// Writes one pixel into Data, then repaints the display row and any box showing that tile.
		/// </summary>
		public void UpdatePixel(int PatternOffset, int x, int y, int value)
		{
			Pattern.SetPixel(this.Data, PatternOffset, x, y, value);
			InvalidatePattern(PatternOffset);
		}

		/// <summary>
		/// Eyedropper: stores the pixel's palette index as the primary or secondary drawing colour.
		/// </summary>
		public void GrabColor(int patternOffset, int patternX, int patternY, bool secondaryColor)
		{
			if (secondaryColor)
			{
				SelectedAltColorIndex = Pattern.GetPixel(Data, patternOffset, patternX, patternY);
			}
			else
			{
				SelectedColorIndex = Pattern.GetPixel(Data, patternOffset, patternX, patternY);
			}
		}

		private void InvalidatePattern(int PatternOffset)
		{
			InvalidateRow(GetRowForOffset(PatternOffset));
			InvalidatePatternBoxes(PatternOffset, bytesPerPattern);
		}

		/// <summary>
		/// Reloads each box whose 16-byte tile overlaps [affectedOffset, affectedOffset + count).
		/// Example: a box at 0x100 covers 0x100–0x10F, so a change at 0x108 reloads it and a change
		/// at 0x110 does not. Boxes that overlap only partly, such as one at 0x105, reload too.
		/// </summary>
		private void InvalidatePatternBoxes(int affectedOffset, int affectedByteCount)
		{
			int affectedOffsetEnd = affectedOffset + affectedByteCount;
			for (int i = 0; i < openPatterns.Count; i++)
			{
				PatternBox patternBox = openPatterns[i];
				int patternOffset = patternBox.Offset;
				int patternEndOffset = patternBox.Offset + bytesPerPattern;

				if (patternEndOffset > affectedOffset && patternOffset < affectedOffsetEnd)
				{
					patternBox.ReloadTile();
				}
			}
		}

		/// <summary>
		/// Repaints one row-high strip across the full display width.
		/// </summary>
		private void InvalidateRow(int relativeIndex)
		{
			this.display.Invalidate(new Rectangle(0, relativeIndex * display.PatternHeight, display.Width, display.PatternHeight));
		}

		/// <summary>
		/// Gives the row within the current view. Integer division truncates toward zero, so an
		/// offset up to 255 bytes above NetOffset maps to row 0.
		/// </summary>
		private int GetRowForOffset(int PatternOffset)
		{
			int lineOffset = PatternOffset - NetOffset;
			return lineOffset / bytesPerRow;
		}

		public void UpdatePixel(int PatternOffset, int x, int y)
		{
			UpdatePixel(PatternOffset, x, y, SelectedColorIndex);
		}

		private System.Windows.Forms.ToolStrip toolbar;
		private System.Windows.Forms.ToolStripButton btnPal1;
		private System.Windows.Forms.ToolStripButton btnPal2;
		private System.Windows.Forms.ToolStripButton btnPal3;
		private System.Windows.Forms.ToolStripButton btnPal4;
		private System.Windows.Forms.ColorDialog ColorPicker;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton btnMinus;
		private System.Windows.Forms.ToolStripButton btnPlus;
		private System.Windows.Forms.MenuStrip PluginMenu;
		private System.Windows.Forms.ToolStripMenuItem mnuPatterns;
		private System.Windows.Forms.ToolStripMenuItem btnStragglers;
		private System.Windows.Forms.ToolStripSplitButton btnRomZoom;
		private System.Windows.Forms.ToolStripMenuItem btnZoomRom1;
		private System.Windows.Forms.ToolStripMenuItem btnZoomRom2;
		private System.Windows.Forms.ToolStripMenuItem btnZoomRom3;
		private System.Windows.Forms.ToolStripMenuItem btnZoomRom4;
		private System.Windows.Forms.ToolStripSplitButton btnTileZoom;
		private System.Windows.Forms.ToolStripMenuItem btnZoomTile4;
		private System.Windows.Forms.ToolStripMenuItem btnZoomTile8;
		private System.Windows.Forms.ToolStripMenuItem btnZoomTile16;
		private System.Windows.Forms.ToolStripDropDownButton PalList;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton btnFlipH;
		private System.Windows.Forms.ToolStripButton btnFlipV;
		private System.Windows.Forms.ToolStripButton btnClosePattern;
		private System.Windows.Forms.ToolStripButton btnInfo;
		private System.Windows.Forms.ToolStripMenuItem mnuGrid;
		private System.Windows.Forms.ToolStripMenuItem mnuGridWhite;
		private System.Windows.Forms.ToolStripMenuItem mnuGridBlack;
		private System.Windows.Forms.ToolStripMenuItem mnuGridLight;
		private System.Windows.Forms.ToolStripMenuItem mnuGridHidden;
		private System.Windows.Forms.ToolStripSeparator sepAddRemoveTiles;
		private System.Windows.Forms.ToolStripButton btnAddRemoveTiles;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator sepAddRemoveTilesMenu;
		private System.Windows.Forms.ToolStripMenuItem mnuResize;

		/// <summary>
		/// Builds the toolbar and plugin menu. Flip and close start disabled until a box takes
		/// focus. The resize button, the resize menu item and their separators start hidden until
		/// LoadFile shows them.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatternEditor));
			this.toolbar = new System.Windows.Forms.ToolStrip();
			this.btnPal1 = new System.Windows.Forms.ToolStripButton();
			this.btnPal2 = new System.Windows.Forms.ToolStripButton();
			this.btnPal3 = new System.Windows.Forms.ToolStripButton();
			this.btnPal4 = new System.Windows.Forms.ToolStripButton();
			this.PalList = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnMinus = new System.Windows.Forms.ToolStripButton();
			this.btnPlus = new System.Windows.Forms.ToolStripButton();
			this.btnRomZoom = new System.Windows.Forms.ToolStripSplitButton();
			this.btnZoomRom1 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnZoomRom2 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnZoomRom3 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnZoomRom4 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnTileZoom = new System.Windows.Forms.ToolStripSplitButton();
			this.btnZoomTile4 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnZoomTile8 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnZoomTile16 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnFlipH = new System.Windows.Forms.ToolStripButton();
			this.btnFlipV = new System.Windows.Forms.ToolStripButton();
			this.btnClosePattern = new System.Windows.Forms.ToolStripButton();
			this.btnInfo = new System.Windows.Forms.ToolStripButton();
			this.sepAddRemoveTiles = new System.Windows.Forms.ToolStripSeparator();
			this.btnAddRemoveTiles = new System.Windows.Forms.ToolStripButton();
			this.ColorPicker = new System.Windows.Forms.ColorDialog();
			this.PluginMenu = new System.Windows.Forms.MenuStrip();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sepAddRemoveTilesMenu = new System.Windows.Forms.ToolStripSeparator();
			this.mnuResize = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuPatterns = new System.Windows.Forms.ToolStripMenuItem();
			this.btnStragglers = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuGrid = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuGridWhite = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuGridLight = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuGridBlack = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuGridHidden = new System.Windows.Forms.ToolStripMenuItem();
			this.toolbar.SuspendLayout();
			this.PluginMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolbar
			// 
			this.toolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.btnPal1,
				this.btnPal2,
				this.btnPal3,
				this.btnPal4,
				this.PalList,
				this.toolStripSeparator1,
				this.btnMinus,
				this.btnPlus,
				this.btnRomZoom,
				this.btnTileZoom,
				this.toolStripSeparator2,
				this.btnFlipH,
				this.btnFlipV,
				this.btnClosePattern,
				this.btnInfo,
				this.sepAddRemoveTiles,
				this.btnAddRemoveTiles});
			this.toolbar.Location = new System.Drawing.Point(0, 24);
			this.toolbar.Name = "toolbar";
			this.toolbar.Size = new System.Drawing.Size(519, 25);
			this.toolbar.Stretch = true;
			this.toolbar.TabIndex = 0;
			this.toolbar.Text = "toolStrip1";
			this.toolbar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolbar_ItemClicked);
			// 
			// btnPal1
			// 
			this.btnPal1.BackColor = System.Drawing.Color.Black;
			this.btnPal1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnPal1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnPal1.Name = "btnPal1";
			this.btnPal1.Size = new System.Drawing.Size(23, 22);
			this.btnPal1.Text = "toolStripButton1";
			// 
			// btnPal2
			// 
			this.btnPal2.BackColor = System.Drawing.Color.White;
			this.btnPal2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnPal2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnPal2.Name = "btnPal2";
			this.btnPal2.Size = new System.Drawing.Size(23, 22);
			this.btnPal2.Text = "toolStripButton2";
			// 
			// btnPal3
			// 
			this.btnPal3.BackColor = System.Drawing.Color.FromArgb(128, 128, 255);
			this.btnPal3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnPal3.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnPal3.Name = "btnPal3";
			this.btnPal3.Size = new System.Drawing.Size(23, 22);
			this.btnPal3.Text = "toolStripButton3";
			// 
			// btnPal4
			// 
			this.btnPal4.BackColor = System.Drawing.Color.Purple;
			this.btnPal4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnPal4.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnPal4.Name = "btnPal4";
			this.btnPal4.Size = new System.Drawing.Size(23, 22);
			this.btnPal4.Text = "toolStripButton4";
			// 
			// PalList
			// 
			this.PalList.AutoToolTip = false;
			this.PalList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.PalList.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.PalList.Name = "PalList";
			this.PalList.Size = new System.Drawing.Size(59, 22);
			this.PalList.Text = "Palettes";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// btnMinus
			// 
			this.btnMinus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnMinus.Image = ((System.Drawing.Image)(resources.GetObject("btnMinus.Image")));
			this.btnMinus.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnMinus.Name = "btnMinus";
			this.btnMinus.Size = new System.Drawing.Size(23, 22);
			this.btnMinus.Text = "Decrement Offset";
			// 
			// btnPlus
			// 
			this.btnPlus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnPlus.Image = ((System.Drawing.Image)(resources.GetObject("btnPlus.Image")));
			this.btnPlus.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnPlus.Name = "btnPlus";
			this.btnPlus.Size = new System.Drawing.Size(23, 22);
			this.btnPlus.Text = "Increment Offset";
			// 
			// btnRomZoom
			// 
			this.btnRomZoom.AutoToolTip = false;
			this.btnRomZoom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.btnZoomRom1,
				this.btnZoomRom2,
				this.btnZoomRom3,
				this.btnZoomRom4});
			this.btnRomZoom.Image = SolteLio.ZoomIcons.Zoom2;
			this.btnRomZoom.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnRomZoom.Name = "btnRomZoom";
			this.btnRomZoom.Size = new System.Drawing.Size(85, 22);
			this.btnRomZoom.Text = "Left Pane";
			// 
			// btnZoomRom1
			// 
			this.btnZoomRom1.Image = SolteLio.ZoomIcons.Zoom1;
			this.btnZoomRom1.Name = "btnZoomRom1";
			this.btnZoomRom1.Size = new System.Drawing.Size(114, 22);
			this.btnZoomRom1.Text = "100%";
			// 
			// btnZoomRom2
			// 
			this.btnZoomRom2.Image = SolteLio.ZoomIcons.Zoom2;
			this.btnZoomRom2.Name = "btnZoomRom2";
			this.btnZoomRom2.Size = new System.Drawing.Size(114, 22);
			this.btnZoomRom2.Text = "200%";
			// 
			// btnZoomRom3
			// 
			this.btnZoomRom3.Image = SolteLio.ZoomIcons.Zoom3;
			this.btnZoomRom3.Name = "btnZoomRom3";
			this.btnZoomRom3.Size = new System.Drawing.Size(114, 22);
			this.btnZoomRom3.Text = "300%";
			// 
			// btnZoomRom4
			// 
			this.btnZoomRom4.Image = SolteLio.ZoomIcons.Zoom4;
			this.btnZoomRom4.Name = "btnZoomRom4";
			this.btnZoomRom4.Size = new System.Drawing.Size(114, 22);
			this.btnZoomRom4.Text = "400%";
			// 
			// btnTileZoom
			// 
			this.btnTileZoom.AutoToolTip = false;
			this.btnTileZoom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.btnZoomTile4,
				this.btnZoomTile8,
				this.btnZoomTile16});
			this.btnTileZoom.Image = SolteLio.ZoomIcons.Zoom8;
			this.btnTileZoom.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnTileZoom.Name = "btnTileZoom";
			this.btnTileZoom.Size = new System.Drawing.Size(60, 22);
			this.btnTileZoom.Text = "Tiles";
			// 
			// btnZoomTile4
			// 
			this.btnZoomTile4.Image = SolteLio.ZoomIcons.Zoom4;
			this.btnZoomTile4.Name = "btnZoomTile4";
			this.btnZoomTile4.Size = new System.Drawing.Size(120, 22);
			this.btnZoomTile4.Text = "400%";
			// 
			// btnZoomTile8
			// 
			this.btnZoomTile8.Image = SolteLio.ZoomIcons.Zoom8;
			this.btnZoomTile8.Name = "btnZoomTile8";
			this.btnZoomTile8.Size = new System.Drawing.Size(120, 22);
			this.btnZoomTile8.Text = "800%";
			// 
			// btnZoomTile16
			// 
			this.btnZoomTile16.Image = SolteLio.ZoomIcons.Zoom16;
			this.btnZoomTile16.Name = "btnZoomTile16";
			this.btnZoomTile16.Size = new System.Drawing.Size(120, 22);
			this.btnZoomTile16.Text = "1600%";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// btnFlipH
			// 
			this.btnFlipH.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnFlipH.Enabled = false;
			this.btnFlipH.Image = ((System.Drawing.Image)(resources.GetObject("btnFlipH.Image")));
			this.btnFlipH.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnFlipH.Name = "btnFlipH";
			this.btnFlipH.Size = new System.Drawing.Size(23, 22);
			this.btnFlipH.Text = "Flip Horizontal";
			this.btnFlipH.Click += new System.EventHandler(this.btnFlipH_Click);
			// 
			// btnFlipV
			// 
			this.btnFlipV.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnFlipV.Enabled = false;
			this.btnFlipV.Image = ((System.Drawing.Image)(resources.GetObject("btnFlipV.Image")));
			this.btnFlipV.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnFlipV.Name = "btnFlipV";
			this.btnFlipV.Size = new System.Drawing.Size(23, 22);
			this.btnFlipV.Text = "Flip Vertical";
			this.btnFlipV.Click += new System.EventHandler(this.btnFlipV_Click);
			// 
			// btnClosePattern
			// 
			this.btnClosePattern.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnClosePattern.Enabled = false;
			this.btnClosePattern.Image = ((System.Drawing.Image)(resources.GetObject("btnClosePattern.Image")));
			this.btnClosePattern.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnClosePattern.Name = "btnClosePattern";
			this.btnClosePattern.Size = new System.Drawing.Size(23, 22);
			this.btnClosePattern.Text = "Close Pattern (Alt + Click)";
			this.btnClosePattern.Click += new System.EventHandler(this.btnClosePattern_Click);
			// 
			// btnInfo
			// 
			this.btnInfo.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.btnInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnInfo.Image = ((System.Drawing.Image)(resources.GetObject("btnInfo.Image")));
			this.btnInfo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnInfo.Name = "btnInfo";
			this.btnInfo.Size = new System.Drawing.Size(23, 22);
			this.btnInfo.Text = "toolStripButton1";
			this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
			// 
			// sepAddRemoveTiles
			// 
			this.sepAddRemoveTiles.Name = "sepAddRemoveTiles";
			this.sepAddRemoveTiles.Size = new System.Drawing.Size(6, 25);
			this.sepAddRemoveTiles.Visible = false;
			// 
			// btnAddRemoveTiles
			// 
			this.btnAddRemoveTiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnAddRemoveTiles.Image = ((System.Drawing.Image)(resources.GetObject("btnAddRemoveTiles.Image")));
			this.btnAddRemoveTiles.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnAddRemoveTiles.Name = "btnAddRemoveTiles";
			this.btnAddRemoveTiles.Size = new System.Drawing.Size(23, 22);
			this.btnAddRemoveTiles.Text = "Resize File";
			this.btnAddRemoveTiles.Visible = false;
			this.btnAddRemoveTiles.Click += new System.EventHandler(this.btnAddRemoveTiles_Click);
			// 
			// PluginMenu
			// 
			this.PluginMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.editToolStripMenuItem,
				this.mnuPatterns});
			this.PluginMenu.Location = new System.Drawing.Point(0, 0);
			this.PluginMenu.Name = "PluginMenu";
			this.PluginMenu.Size = new System.Drawing.Size(519, 24);
			this.PluginMenu.TabIndex = 0;
			this.PluginMenu.Text = "menuStrip1";
			// 
			// editToolStripMenuItem
			// 
			this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.sepAddRemoveTilesMenu,
				this.mnuResize});
			this.editToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			this.editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.editToolStripMenuItem.Text = "&Edit";
			// 
			// sepAddRemoveTilesMenu
			// 
			this.sepAddRemoveTilesMenu.Name = "sepAddRemoveTilesMenu";
			this.sepAddRemoveTilesMenu.Size = new System.Drawing.Size(144, 6);
			this.sepAddRemoveTilesMenu.Visible = false;
			// 
			// mnuResize
			// 
			this.mnuResize.Name = "mnuResize";
			this.mnuResize.Size = new System.Drawing.Size(147, 22);
			this.mnuResize.Text = "Resize File...";
			this.mnuResize.Visible = false;
			this.mnuResize.Click += new System.EventHandler(this.mnuResize_Click);
			// 
			// mnuPatterns
			// 
			this.mnuPatterns.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.btnStragglers,
				this.mnuGrid});
			this.mnuPatterns.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
			this.mnuPatterns.Name = "mnuPatterns";
			this.mnuPatterns.Size = new System.Drawing.Size(41, 20);
			this.mnuPatterns.Tag = "";
			this.mnuPatterns.Text = "&View";
			// 
			// btnStragglers
			// 
			this.btnStragglers.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.btnStragglers.MergeIndex = 0;
			this.btnStragglers.Name = "btnStragglers";
			this.btnStragglers.Size = new System.Drawing.Size(166, 22);
			this.btnStragglers.Text = "Corral Stragglers";
			this.btnStragglers.Click += new System.EventHandler(this.btnStragglers_Click);
			// 
			// mnuGrid
			// 
			this.mnuGrid.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.mnuGridWhite,
				this.mnuGridLight,
				this.mnuGridBlack,
				this.mnuGridHidden});
			this.mnuGrid.Name = "mnuGrid";
			this.mnuGrid.ShortcutKeyDisplayString = "Ctrl+G";
			this.mnuGrid.Size = new System.Drawing.Size(166, 22);
			this.mnuGrid.Text = "Grid";
			// 
			// mnuGridWhite
			// 
			this.mnuGridWhite.Name = "mnuGridWhite";
			this.mnuGridWhite.Size = new System.Drawing.Size(118, 22);
			this.mnuGridWhite.Text = "White";
			this.mnuGridWhite.Click += new System.EventHandler(this.mnuGridWhite_Click);
			// 
			// mnuGridLight
			// 
			this.mnuGridLight.Name = "mnuGridLight";
			this.mnuGridLight.Size = new System.Drawing.Size(118, 22);
			this.mnuGridLight.Text = "Light";
			this.mnuGridLight.Click += new System.EventHandler(this.mnuGridLight_Click);
			// 
			// mnuGridBlack
			// 
			this.mnuGridBlack.Name = "mnuGridBlack";
			this.mnuGridBlack.Size = new System.Drawing.Size(118, 22);
			this.mnuGridBlack.Text = "Black";
			this.mnuGridBlack.Click += new System.EventHandler(this.mnuGridBlack_Click);
			// 
			// mnuGridHidden
			// 
			this.mnuGridHidden.Name = "mnuGridHidden";
			this.mnuGridHidden.Size = new System.Drawing.Size(118, 22);
			this.mnuGridHidden.Text = "Hidden";
			this.mnuGridHidden.Click += new System.EventHandler(this.mnuGridHidden_Click);
			// 
			// PatternEditor
			// 
			this.Controls.Add(this.toolbar);
			this.Controls.Add(this.PluginMenu);
			this.Name = "PatternEditor";
			this.Size = new System.Drawing.Size(519, 150);
			this.toolbar.ResumeLayout(false);
			this.toolbar.PerformLayout();
			this.PluginMenu.ResumeLayout(false);
			this.PluginMenu.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Converts a display cell to a data offset. Example: cell (3, 2) at NetOffset 0x1000 opens
		/// 0x1000 + 48 + 512 = 0x1230.
		/// </summary>
		internal void OpenPatternForEdit(int x, int y)
		{
			int offset = NetOffset + x * bytesPerPattern + y * bytesPerRow;
			OpenPatternForEdit(offset);
		}

		internal void OpenPatternForEdit(int offset)
		{
			Point location = positioner.GetSuggestedPosition(offset);
			OpenPatternForEdit(offset, location);
		}

		/// <summary>
		/// Refuses a tile whose last byte would lie past the end of Data, e.g. offset 0x1FF8 in a
		/// 0x2000-byte file. Events are wired before Focus, so the box's GotFocus reaches
		/// OnPatternGetFocus and enables the flip and close buttons. Opening the same offset twice
		/// gives two separate boxes.
		/// </summary>
		private void OpenPatternForEdit(int offset, Point location)
		{
			if (offset + bytesPerPattern - 1 >= Data.Length)
			{
				return;
			}

			PatternBox newPattern = new PatternBox(this);
			newPattern.LoadTile(Data, offset);
			newPattern.Location = location;
			WirePatternBox(newPattern);
			this.Controls.Add(newPattern);
			openPatterns.Add(newPattern);
			newPattern.Focus();
		}

		/// <summary>
		/// Hooks the owner's handlers for dragging, focus tracking and disposal.
		/// </summary>
		private void WirePatternBox(PatternBox box)
		{
			box.MouseDown += new MouseEventHandler(OnPatternMouseDown);
			box.MouseMove += new MouseEventHandler(OnPatternMouseMove);
			box.MouseUp += new MouseEventHandler(OnPatternMouseUp);
			box.GotFocus += new EventHandler(OnPatternGetFocus);
			box.LostFocus += new EventHandler(OnPatternLostFocus);
			box.Disposed += new EventHandler(theBox_Disposed);
		}

		private void UnwirePatternBox(PatternBox box)
		{
			box.MouseDown -= new MouseEventHandler(OnPatternMouseDown);
			box.MouseMove -= new MouseEventHandler(OnPatternMouseMove);
			box.MouseUp -= new MouseEventHandler(OnPatternMouseUp);
			box.GotFocus -= new EventHandler(OnPatternGetFocus);
			box.LostFocus -= new EventHandler(OnPatternLostFocus);
			box.Disposed -= new EventHandler(theBox_Disposed);
		}

		/// <summary>
		/// If the disposed box is the focused one, focus is cleared so the flip and close buttons
		/// stop acting on it.
		/// </summary>
		private void theBox_Disposed(object sender, EventArgs e)
		{
			UnwirePatternBox((PatternBox)sender);
			if (_focusedPattern == (PatternBox)sender)
			{
				SetFocusedPattern(null);
			}
		}

		/// <summary>
		/// The flip and close buttons are enabled exactly while a box is focused.
		/// </summary>
		private void SetFocusedPattern(PatternBox box)
		{
			_focusedPattern = box;
			btnFlipH.Enabled = btnFlipV.Enabled = btnClosePattern.Enabled = (box != null);
		}

		/// <summary>
		/// Clears only when the box losing focus is the recorded one, so a LostFocus from an older
		/// box cannot undo a newer GotFocus.
		/// </summary>
		private void OnPatternLostFocus(object sender, EventArgs e)
		{
			if (_focusedPattern == sender)
			{
				SetFocusedPattern(null);
			}
		}

		private void OnPatternGetFocus(object sender, EventArgs e)
		{
			SetFocusedPattern((PatternBox)sender);
		}

		PatternBox _focusedPattern;

		/// <summary>
		/// The box being dragged, and the mouse point in box coordinates where the drag began.
		/// </summary>
		PatternBox dragBox;
		Point dragStart;

		private void OnPatternMouseUp(object sender, MouseEventArgs e)
		{
			dragBox = null;
		}

		/// <summary>
		/// Moves the box by the mouse travel plus half a box, then snaps to the edit area's grid,
		/// which rounds to the nearest cell. Example: 64-px boxes, area X 300, box X 364, drag
		/// start X 10. Mouse X 30 gives 416, which snaps back to 364; mouse X 50 gives 436, which
		/// snaps to 428, one cell right. Width serves both axes because boxes are square.
		/// </summary>
		private void OnPatternMouseMove(object sender, MouseEventArgs e)
		{
			if (dragBox != null)
			{
				int dragBoxSize = dragBox.Width;
				int dx = e.X - dragStart.X + (dragBoxSize) / 2;
				int dy = e.Y - dragStart.Y + (dragBoxSize) / 2;
				// The move is skipped only when neither axis changes, so a purely horizontal or
				// purely vertical drag still moves the box.
				if (dx == 0 && dy == 0)
				{
					return;
				}

				Rectangle displayRect = GetPatternEditAreaBounds();

				Point newLocation = dragBox.Location;
				newLocation.Offset(dx, dy);
				// adjust for alignment
				newLocation.X -= (newLocation.X - displayRect.X) % dragBoxSize;
				newLocation.Y -= (newLocation.Y - displayRect.Y) % dragBoxSize;

				if (newLocation != dragBox.Location)
				{
					dragBox.Location = newLocation;
				}
			}
		}

		/// <summary>
		/// Raises the clicked box above the others. The middle button, or left with Ctrl, starts a
		/// drag unless one is already running; any mouse-up on a box ends it.
		/// </summary>
		private void OnPatternMouseDown(object sender, MouseEventArgs e)
		{
			((PatternBox)sender).BringToFront();

			bool startDrag = e.Button == MouseButtons.Middle;
			startDrag |= (e.Button == MouseButtons.Left) && ((ModifierKeys & Keys.Control) == Keys.Control);
			if (dragBox != null)
			{
				startDrag = false;
			}

			if (startDrag)
			{
				dragBox = sender as PatternBox;
				dragStart = new Point(e.X, e.Y);
			}
		}

		/// <summary>
		/// The clamp keeps each step within 0–15, so SetByteAdjust never throws from these buttons.
		/// </summary>
		private void toolbar_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem == btnMinus)
			{
				SetByteAdjust((ByteAdjust - 1).Clamp(0, 15));
			}
			else if (e.ClickedItem == btnPlus)
			{
				SetByteAdjust((ByteAdjust + 1).Clamp(0, 15));
			}
		}

		/// <summary>
		/// Mouse handlers are removed here. Dispose then raises Disposed, whose handler unhooks the
		/// rest.
		/// </summary>
		internal void ClosePattern(PatternBox patternBox)
		{
			patternBox.Hide();
			patternBox.MouseDown -= new MouseEventHandler(OnPatternMouseDown);
			patternBox.MouseMove -= new MouseEventHandler(OnPatternMouseMove);
			patternBox.MouseUp -= new MouseEventHandler(OnPatternMouseUp);
			patternBox.Dispose();
			openPatterns.Remove(patternBox);
		}

		/// <summary>
		/// The area to the right of the display and the scroll bar, over the full control height,
		/// where boxes are placed.
		/// </summary>
		private Rectangle GetPatternEditAreaBounds()
		{
			Point p = new Point(display.Width + scroll.Width, 0);
			return new Rectangle(p, new Size(Width - p.X, Height - p.Y));
		}

		/// <summary>
		/// Pixel size of a tile box at the current tile zoom, e.g. 64 × 64 at zoom 8.
		/// </summary>
		private Size currentEditBoxSize
		{
			get
			{
				return new Size(patternWidth * this.TileScale, patternHeight * this.TileScale);
			}
		}

		public int TileScale
		{
			get
			{
				return _tileScale;
			}
		}

		public int RomScale
		{
			get
			{
				return _RomScale;
			}
		}

		/// <summary>
		/// Shows or hides the resize toolbar button and menu item together with their separators.
		/// </summary>
		public bool ShowAddRemoveButton
		{
			get
			{
				return this.btnAddRemoveTiles.Visible;
			}
			set
			{
				this.btnAddRemoveTiles.Visible = this.sepAddRemoveTiles.Visible = value;
				this.mnuResize.Visible = this.sepAddRemoveTilesMenu.Visible = value;
			}
		}

		/// <summary>
		/// Data refers to the ROM's own array, so edits and pastes change the ROM directly.
		/// </summary>
		protected override Rom OnCreateRom()
		{
			Rom rom = base.OnCreateRom();
			this.Data = rom.data;
			return rom;
		}

		/// <summary>
		/// After the ROM changes, the display and every box reread their bytes.
		/// </summary>
		protected override void OnRomChanged()
		{
			base.OnRomChanged();

			display.Invalidate();
			for (int i = 0; i < openPatterns.Count; i++)
			{
				openPatterns[i].ReloadTile();
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			Host.UI.AddToolbar(toolbar, false);
			Host.UI.Menu = this.PluginMenu;

			// The line count is taken from the data here and again when a file is resized.
			scroll.SetLineCountForRom(Data);

			// Restored settings replace the defaults. Without a config, the current palette
			// becomes the first recent-palette entry and the grid starts White.
			if (willInitFormConfig)
			{
				InitFromConfig();
				willInitFormConfig = false;
				return;
			}
			else
			{
				palMenuManager.CreateNewItem();
				SetGridSetting(GridSetting.White);
			}
		}

		/// <summary>
		/// Only IPatternEditor is served, and this control itself serves it.
		/// </summary>
		protected override object OnGetProxy(Type proxyType)
		{
			if (proxyType == typeof(IPatternEditor))
			{
				return this;
			}

			return null;
		}

		void IPluginClipboardEvents.OnCut()
		{
		}

		/// <summary>
		/// Copies the selected tiles from Data, at the selection's view offset plus NetOffset, and
		/// attaches the current palette, all inside one clipboard write.
		/// </summary>
		void IPluginClipboardEvents.OnCopy()
		{
			if (display.Selection.HasSelection)
			{
				int offset = display.Selection.RelativeOffset + NetOffset;
				PatternData tiles = PatternData.FromRom(this.Data, offset, display.Selection.WidthInTiles, display.Selection.TileCount);
				tiles.Palette = this.GetCurrentPal();

				Host.Clipboard.BeginWrite();
				Host.Clipboard.SetPatterns(tiles);
				Host.Clipboard.EndWrite();
			}
		}

		/// <summary>
		/// Pasted tiles float on the display until a click, Enter or loss of focus commits them.
		/// </summary>
		void IPluginClipboardEvents.OnPaste()
		{
			if (Host.Clipboard.HasPatterns)
			{
				PatternData tiles = Host.Clipboard.GetPatterns();
				this.display.Paste(tiles);
			}
		}

		/// <summary>
		/// Paste is offered only while the clipboard holds patterns.
		/// </summary>
		void IPluginClipboardEvents.OnClipboardChanged()
		{
			Host.UI.CanPaste = Host.Clipboard.HasPatterns;
		}

		private static bool IsRectangular(PatternData data)
		{
			return data.GroupWidth == bytesPerPattern;
		}

		protected override void OnCreateConfig()
		{
			ConfigObject = new PatternEditorConfig();
		}

		/// <summary>
		/// A config of any other type throws ConfigLoadException. The settings themselves are
		/// applied later in OnInitialize, through the willInitFormConfig flag.
		/// </summary>
		protected override void OnLoadConfig(LoadConfigEventArgs args)
		{
			ConfigObject = args.DeserializeBinary() as PatternEditorConfig;

			if (ConfigObject == null)
			{
				throw new ConfigLoadException("PatternEditor failed to load config because the config object was not a PatternEditorConfig.");
			}

			willInitFormConfig = true;
			base.OnLoadConfig(args);
		}

		/// <summary>
		/// Copies the view offset, both zooms, palette, byte adjust, grid setting and each open box
		/// into the config object, then serializes it. editorBox is a struct, so each Add stores a
		/// copy and one reused variable still gives separate entries.
		/// </summary>
		protected override void OnSaveConfig(SaveConfigEventArgs e)
		{
			ConfigObject.CurrentOffset = Offset;
			ConfigObject.RomScale = RomScale;
			ConfigObject.EditBoxScale = TileScale;
			Color[] pal = GetCurrentPal();
			ConfigObject.pal0 = pal[0];
			ConfigObject.pal1 = pal[1];
			ConfigObject.pal2 = pal[2];
			ConfigObject.pal3 = pal[3];
			ConfigObject.ByteAdjust = ByteAdjust;
			ConfigObject.gridSettingValue = (int)_CurrentGridSetting;

			ConfigObject.EditorBoxes.Clear();
			PatternEditorConfig.editorBox box;
			foreach (PatternBox p in openPatterns)
			{
				box.offset = p.Offset;
				box.location = p.Location;
				ConfigObject.EditorBoxes.Add(box);
			}

			ConfigObject.PaletteEntries = this.palMenuManager.GetMenuConfig();

			e.SerializeBinary(ConfigObject);

			base.OnSaveConfig(e);
		}

		/// <summary>
		/// Scales and byte adjust are applied before the saved boxes reopen. MoveEditors and
		/// AdjustEditorsScale act only on boxes already open, so the saved locations are used as
		/// stored. An out-of-range saved scale or byte adjust throws, as the setters do.
		/// </summary>
		private void InitFromConfig()
		{
			Offset = ConfigObject.CurrentOffset;
			SetRomScale(ConfigObject.RomScale);
			SetTileScale(ConfigObject.EditBoxScale);
			SetByteAdjust(ConfigObject.ByteAdjust);
			SetPalButtonColor(0, ConfigObject.pal0);
			SetPalButtonColor(1, ConfigObject.pal1);
			SetPalButtonColor(2, ConfigObject.pal2);
			SetPalButtonColor(3, ConfigObject.pal3);

			// If there's a problem in the config data for the grid setting, use the default
			GridSetting gridSetting = (GridSetting)ConfigObject.gridSettingValue;
			if (gridSetting == GridSetting.Invalid || !Enum.IsDefined(typeof(GridSetting), gridSetting))
			{
				SetGridSetting(GridSetting.White);
			}
			else
			{
				SetGridSetting(gridSetting);
			}

			if (ConfigObject.EditorBoxes != null)
			{
				foreach (PatternEditorConfig.editorBox box in ConfigObject.EditorBoxes)
				{
					OpenPatternForEdit(box.offset, box.location);
				}
			}

			if (this.ConfigObject.PaletteEntries != null)
			{
				this.palMenuManager.InitFromMenuConfig(ConfigObject.PaletteEntries);
			}
		}

		/// <summary>
		/// Boxes lying wholly outside the edit area get a fresh suggested position and come to the
		/// front; boxes even partly inside stay where they are.
		/// </summary>
		private void btnStragglers_Click(object sender, EventArgs e)
		{
			Rectangle patternArea = GetPatternEditAreaBounds();
			this.SuspendLayout();
			for (int i = 0; i < openPatterns.Count; i++)
			{
				PatternBox pat = openPatterns[i];
				if (pat.Right <= patternArea.Left ||
					pat.Left >= patternArea.Right ||
					pat.Top >= patternArea.Bottom ||
					pat.Bottom <= patternArea.Top)
				{
					pat.Location = positioner.GetSuggestedPosition(pat.Offset);
					pat.BringToFront();
				}
			}
			this.ResumeLayout();
		}

		/// <summary>
		/// Flips the focused box's tile in Data and repaints every view of it.
		/// </summary>
		private void btnFlipH_Click(object sender, EventArgs e)
		{
			if (this._focusedPattern != null)
			{
				int offset = this._focusedPattern.Offset;
				Pattern.FlipTile(this.Data, offset, global::Romulus.Nes.Flip.Horizontal);
				this.InvalidatePattern(offset);
			}
		}

		private void btnFlipV_Click(object sender, EventArgs e)
		{
			if (this._focusedPattern != null)
			{
				int offset = this._focusedPattern.Offset;
				Pattern.FlipTile(this.Data, offset, global::Romulus.Nes.Flip.Vertical);
				this.InvalidatePattern(offset);
			}
		}

		/// <summary>
		/// Focus is cleared before closing, so the buttons are disabled before the box is disposed.
		/// </summary>
		private void btnClosePattern_Click(object sender, EventArgs e)
		{
			if (this._focusedPattern != null)
			{
				PatternBox pattern = this._focusedPattern;
				this.SetFocusedPattern(null);
				this.ClosePattern(pattern);
			}
		}

		private void btnInfo_Click(object sender, EventArgs e)
		{
			Program.ShowRtfInfo("Pattern Editor", SolteLio.Properties.Resources.PatternHelp);
		}

		public static string GetHelpRtf()
		{
			return SolteLio.Properties.Resources.PatternHelp;
		}

		GridSetting _CurrentGridSetting;
		/// <summary>
		/// Unchecks every grid item, then checks the matching one. The display rebuilds its cached
		/// pen on its next paint.
		/// </summary>
		private void SetGridSetting(GridSetting setting)
		{
			foreach (var item in this.mnuGrid.DropDownItems)
			{
				if (item is ToolStripMenuItem)
				{
					((ToolStripMenuItem)item).Checked = false;
				}
			}

			this.mnuGridWhite.Checked = (setting == GridSetting.White);
			this.mnuGridBlack.Checked = (setting == GridSetting.Black);
			this.mnuGridLight.Checked = (setting == GridSetting.Light);
			this.mnuGridHidden.Checked = (setting == GridSetting.Hidden);

			_CurrentGridSetting = setting;
			RefreshDisplay();
		}

		private void mnuGridWhite_Click(object sender, EventArgs e)
		{
			SetGridSetting(GridSetting.White);
		}

		private void mnuGridLight_Click(object sender, EventArgs e)
		{
			SetGridSetting(GridSetting.Light);
		}

		private void mnuGridBlack_Click(object sender, EventArgs e)
		{
			SetGridSetting(GridSetting.Black);
		}

		private void mnuGridHidden_Click(object sender, EventArgs e)
		{
			SetGridSetting(GridSetting.Hidden);
		}

		/// <summary>
		/// Ctrl+G cycles the grid, and the key still goes on to the base handler.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.Control | Keys.G))	// hotkey needs to be consistent with the one shown in mnuGrid
			{
				NextGridSetting();
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Example: Hidden (4) + 1 = 5 wraps to White (1), so the cycle runs White, Light, Black,
		/// Hidden.
		/// </summary>
		private void NextGridSetting()
		{
			int newSettingValue = (int)_CurrentGridSetting + 1;

			if (newSettingValue == 5)
			{
				newSettingValue = 1;
			}

			SetGridSetting((GridSetting)(newSettingValue));
		}

		/// <summary>
		/// File mode: Data holds a file's bytes instead of a ROM's, and the resize controls become
		/// visible.
		/// </summary>
		public void LoadFile(string filename)
		{
			Data = System.IO.File.ReadAllBytes(filename);
			UpdateFilename(filename);
			ShowAddRemoveButton = true;
		}

		public void FilenameChanged(string newFilename)
		{
			UpdateFilename(newFilename);
		}

		private void UpdateFilename(string filename)
		{
			Filename = filename;
			this.Text = System.IO.Path.GetFileName(Filename);
		}

		public string Filename { get; set; }

		/// <summary>
		/// Writes Data back to the file; with no filename it does nothing.
		/// </summary>
		public void Save()
		{
			if (Filename == null)
			{
				return;
			}
			System.IO.File.WriteAllBytes(Filename, this.Data);
		}

		private void btnAddRemoveTiles_Click(object sender, EventArgs e)
		{
			this.ShowFileSizeDialog();
		}

		/// <summary>
		/// Replaces Data with an array of the chosen size: growing pads with zero bytes and
		/// shrinking cuts off the tail. Example: 0x2000 → 0x1000 keeps the first 4096 bytes. The
		/// scroll range is then recalculated.
		/// </summary>
		private void ShowFileSizeDialog()
		{
			using (var w = new frmGfxSize())
			{
				w.ByteCount = Data.Length;
				if (w.ShowDialog() == DialogResult.OK)
				{
					byte[] data = new byte[w.ByteCount];
					Array.Copy(this.Data, data, Math.Min(this.Data.Length, data.Length));
					this.Data = data;
					scroll.SetLineCountForRom(this.Data);
					this.display.Invalidate();
				}
			}
		}

		private void mnuResize_Click(object sender, EventArgs e)
		{
			this.ShowFileSizeDialog();
		}

		private void btnPlus_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Decodes tiles from a byte array into one shared PatternTable bitmap for drawing, and
		/// records how many tiles were actually available.
		/// </summary>
		private class PatternLoader
		{
			private readonly PatternEditor owner;
			private PatternTable patternTable;

			public PatternLoader(PatternEditor owner)
			{
				this.owner = owner;
				patternTable = new PatternTable(false);
			}

			public int LoadedTileCount { get; private set; }

			public void LoadTileRows(int offset, int rows)
			{
				LoadTileRowsFrom(owner.Data, offset, rows);
			}
			/// <summary>
			/// Loads up to rows × 16 tiles into the bitmap from tile 0, stopping where Data ends.
			/// Example: Data 0x2000 long, offset 0x1F40, 2 rows gives 0xC0 / 16 = 12 of 32 tiles,
			/// so LoadedTileCount is 12. The bitmap is cleared first only when the data runs out,
			/// so old tiles do not show past the end.
			/// </summary>
			public void LoadTileRowsFrom(byte[] source, int offset, int rows)
			{
				if (rows > bytesPerPattern)
				{
					throw new ArgumentException("rows can not be more than 16.");
				}

				int tilesInFile = (owner.Data.Length - offset) / bytesPerPattern;
				int tilesInRow = rows * bytesPerPattern;
				int tilesToDraw = Math.Min(tilesInFile, tilesInRow);

				bool sourceRunsOut = tilesToDraw < tilesInRow;
				this.LoadedTileCount = tilesToDraw;

				patternTable.BeginWrite();
				if (sourceRunsOut)
				{
					patternTable.Clear();
				}

				patternTable.LoadTiles(source, offset, 0, tilesToDraw);

				patternTable.EndWrite();
			}

			public void LoadTiles(int offset, int count, int dest)
			{
				LoadTilesFrom(owner.Data, offset, count, dest);
			}

			/// <summary>
			/// Like LoadTileRowsFrom, but writes count tiles starting at bitmap tile dest; used to
			/// place floating-tile groups on their own bitmap rows.
			/// </summary>
			public void LoadTilesFrom(byte[] source, int offset, int count, int dest)
			{
				if (count > 256)
				{
					throw new ArgumentException("rows can not be more than 16.");
				}

				int tilesInFile = (owner.Data.Length - offset) / bytesPerPattern;
				int tilesToLoad = count;
				int tilesToDraw = Math.Min(tilesInFile, tilesToLoad);

				bool sourceRunsOut = tilesToDraw < tilesToLoad;
				this.LoadedTileCount = tilesToDraw;

				patternTable.BeginWrite();
				if (sourceRunsOut)
				{
					patternTable.Clear();
				}

				patternTable.LoadTiles(source, offset, dest, tilesToDraw);

				patternTable.EndWrite();
			}

			public Bitmap Patterns
			{
				get
				{
					return this.patternTable.PatternImage;
				}
			}

			internal void ClearPatterns()
			{
				this.patternTable.Clear();
			}
		}

		/// <summary>
		/// Keeps a most-recently-used list of up to 10 palettes in the Palettes drop-down; picking
		/// one makes it the current palette.
		/// </summary>
		private class PalMenuManager
		{
			private const int MaxItemCount = 10;
			private PatternEditor owner;
			private ToolStripDropDownButton menu;
			public PalMenuManager(PatternEditor owner)
			{
				this.owner = owner;
				this.menu = owner.PalList;
				this.menu.DropDownOpening += new EventHandler(menu_DropDownOpening);
			}

            /// <summary>
            /// Each time the list opens, the current palette is recorded or moved to the top. The
            /// drop-down is kept at least as wide as its first item plus 4 px.
            /// </summary>
            private void menu_DropDownOpening(object sender, EventArgs e)
            {
                Color[] palette = owner.GetCurrentPal();
                EnsureItemExistsForPal(palette);

                if (this.menu.DropDownItems.Count > 0)
                {
                    this.menu.DropDown.MinimumSize = new Size(this.menu.DropDownItems[0].Width + 4,
                                                              this.menu.DropDown.MinimumSize.Height);
                }
            }

			/// <summary>
			/// A matching item moves to the top. With no match, a new item for the owner's current
			/// palette goes on top, and items beyond 10 are removed from the bottom.
			/// </summary>
			internal void EnsureItemExistsForPal(Color[] palette)
			{
				for (int i = 0; i < menu.DropDownItems.Count; i++)
				{
					ToolStripItem ddItem = menu.DropDownItems[i];
					if (TestForMatch(palette, (PalMenuItem)ddItem))
					{
						menu.DropDownItems.RemoveAt(i);
						menu.DropDownItems.Insert(0, ddItem);
						return;
					}
				}

				// no match
				CreateNewItem();
				CropExcessItems();
			}

			/// <summary>
			/// Removes items from index 10 onward, the least recently used, unhooking and disposing
			/// each one.
			/// </summary>
			private void CropExcessItems()
			{
				while ((menu.DropDownItems.Count > MaxItemCount))
				{
					ToolStripItem item = menu.DropDownItems[MaxItemCount];
					UnwireMenuItem(item);
					menu.DropDownItems.RemoveAt(MaxItemCount);
					item.Dispose();
				}
			}

			/// <summary>
			/// An item matches only if all four colours compare equal, in order.
			/// </summary>
			private bool TestForMatch(Color[] currentPal, PalMenuItem item)
			{
				for (int i = 0; i < currentPal.Length; i++)
				{
					if (item.GetColor(i) != currentPal[i])
					{
						return false;
					}
				}
				return true;
			}

			public void CreateNewItem()
			{
				Color[] pal = owner.GetCurrentPal();
				CreateNewItem(pal);
			}

			/// <summary>
			/// A new item always goes to the top of the list.
			/// </summary>
			public void CreateNewItem(Color[] pal)
			{
				PalMenuItem newItem = new PalMenuItem();
				for (int i = 0; i < pal.Length; i++)
				{
					newItem.SetColor(i, pal[i]);
				}
				WireMenuItem(newItem);
				menu.DropDownItems.Insert(0, newItem);
			}

			private void WireMenuItem(PalMenuItem item)
			{
				item.Click += new EventHandler(palMenuItem_Click);
			}

			private void UnwireMenuItem(ToolStripItem item)
			{
				item.Click -= new EventHandler(palMenuItem_Click);
			}

			/// <summary>
			/// Applies the item's colours; SetCurrentPal copies them onto the buttons.
			/// </summary>
			private void palMenuItem_Click(object sender, EventArgs e)
			{
				PalMenuItem item = sender as PalMenuItem;
				if (item != null)
				{
					owner.SetCurrentPal(item.GetColors());
				}
			}

            /// <summary>
            /// Returns each item's colour array, top item first.
            /// </summary>
            internal List<Color[]> GetMenuConfig()
            {
                List<Color[]> list = new List<Color[]>();

                for (int i = 0; i < menu.DropDownItems.Count; i++)
                {
                    list.Add(((PalMenuItem)menu.DropDownItems[i]).GetColors());
                }

                return list;
            }

            /// <summary>
            /// Skips entries that are null or not exactly four colours long.
            /// </summary>
            internal void InitFromMenuConfig(IList<Color[]> list)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Color[] palette = list[i];
                    if (palette != null && palette.Length == 4)
                    {
                        CreateNewItem(palette);
                    }
                }
            }
		}

		/// <summary>
		/// A menu item fixed at 104 × 16 pixels that paints four colour swatches.
		/// </summary>
		private class PalMenuItem : ToolStripMenuItem
		{
			private static Size defaultSize = new Size(104, 16);
			private const int colorCount = 4;
			private const int colorSquareWidth = 16;
			private Color[] colors = new Color[colorCount];

			public PalMenuItem()
			{
				AutoSize = false;
				Size = defaultSize;
			}

			public override Size GetPreferredSize(Size constrainingSize)
			{
				return defaultSize;
			}

			protected override void OnVisibleChanged(EventArgs e)
			{
				base.OnVisibleChanged(e);
				Size = defaultSize;
			}

			protected override Size DefaultSize
			{
				get
				{
					return defaultSize;
				}
			}

			/// <summary>
			/// Swatches are 16 px wide starting at x 33, so the fourth ends at x 97; Inflate trims
			/// 2 px from the top and bottom. Size is reset to defaultSize on every paint and
			/// visibility change.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

				Size = defaultSize;

				for (int i = 0; i < colors.Length; i++)
				{
					using (SolidBrush brush = new SolidBrush(colors[i]))
					{
						Rectangle rect = new Rectangle((i * colorSquareWidth) + 1, 0, colorSquareWidth, Height);
						rect.Offset(32, 0);
						rect.Inflate(0, -2);
						e.Graphics.FillRectangle(brush, rect);
						e.Graphics.DrawRectangle(Pens.Black, rect);
					}
				}
			}

			public Color GetColor(int i)
			{
				return colors[i];
			}

			/// <summary>
			/// Returns the item's own array, not a copy.
			/// </summary>
			public Color[] GetColors()
			{
				return colors;
			}

			public void SetColor(int i, Color color)
			{
				colors[i] = color;
			}
		}
	}
}
