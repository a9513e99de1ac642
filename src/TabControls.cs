/*
 * Owner-draws a WinForms tab strip in one of three looks and can add a round close button to each
 * tab. OnPaint first paints the parent's image behind the control, then PaintTab draws each tab's
 * shape, fill, border and text for the current style, and last a per-style pass draws the
 * underline under the tabs and other extras. Colors and options sit in fields that the constructor
 * fills and that the z-prefixed properties update. OnMouseDown hit-tests the same 12x12 rectangle
 * that PaintCloseButton draws, so the two must change together.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace draroVel
{
  public class TabControls : TabControl
  {
    /// <summary>
    /// Handlers get no tab index and run before the page is removed, so the clicked page is still
    /// in TabPages while they run.
    /// </summary>
    public delegate void TabCloseEventHandler();
    public event TabCloseEventHandler TabClose;

    private Color colorBottom;

    /// <summary>
    /// Every z-prefixed setter calls Invalidate, so a change shows on the next repaint without any
    /// other call.
    /// </summary>
    public Color zColorBottom
    {
      get { return colorBottom; }
      set { colorBottom = value; Invalidate(); }
    }

    /// <summary>
    /// Pen color for the 6-pixel Metro underline under the selected tab; metroLineColor is used
    /// under every other tab.
    /// </summary>
    private Color metroLineColor2;

    public Color zMetroLineColor2
    {
      get { return metroLineColor2; }
      set { metroLineColor2 = value; Invalidate(); }
    }

		/// <summary>
		/// Fill of the selected tab in both Office styles and the underline color for Office2013
		/// and Office2016.
		/// </summary>
		private Color activeTabColor;
		
    public Color zActiveTabColor {
      get { return activeTabColor; }
      set { activeTabColor = value; Invalidate(); }
		}

    private Color metroLineColor;

    public Color zMetroLineColor
    {
      get { return metroLineColor; }
      set { metroLineColor = value; Invalidate(); }
    }
    private Color activeTextColor;

    public Color zActiveTextColor
    {
      get { return activeTextColor; }
      set { activeTextColor = value; Invalidate(); }
    }
    /// <summary>
    /// Metro and Office2013 draw unselected tab text in this color; Office2016 draws it in white
    /// whatever this holds.
    /// </summary>
    private Color inactiveTextColor;

    public Color zInactiveTextColor
    {
      get { return inactiveTextColor; }
      set { inactiveTextColor = value; Invalidate(); }
    }
		/// <summary>
		/// Fill of unselected Office2016 tabs and of the strip to the right of the last tab.
		/// </summary>
		private Color inactiveTabColor;
		
    public Color zInactiveTabColor {
      get { return inactiveTabColor; }
      set { inactiveTabColor = value; Invalidate(); }
		}
		
		private TabStyle tabStyle;
		/// <summary>
		/// Chooses which path builder, background, text and underline routines PaintTab and OnPaint
		/// call.
		/// </summary>
		public enum TabStyle {
      Metro,
      Office2013,
      Office2016
		}
		
    public TabStyle zTabStyle
    {
      get { return tabStyle; }
      set { tabStyle = value; Invalidate(); }
		}

    /// <summary>
    /// Read both when painting and in OnMouseDown, so turning it off hides the buttons and also
    /// stops clicks on that spot from closing tabs.
    /// </summary>
    private bool addCloseButton;

    public bool zAddCloseButton
    {
      get { return addCloseButton; }
      set { addCloseButton = value; Invalidate(); }
    }

    public TabControls()
    {
      // UserPaint makes OnPaint responsible for all drawing of the control.
      SetStyle(ControlStyles.UserPaint, true);
      Padding = new Point(9, 0);
      // Tabs are 30 pixels tall, which leaves room for the 12-pixel close button placed 3 pixels
      // below each tab's top.
      ItemSize = new Size(0, 30);

			colorBottom = Color.White;
			metroLineColor2 = Color.Yellow;
			metroLineColor = Color.Gray;
			activeTabColor = SystemColors.ButtonHighlight;
			tabStyle = TabStyle.Office2013;
			addCloseButton = true;
			activeTextColor = SystemColors.ControlText;
			inactiveTextColor = SystemColors.ControlText;
			inactiveTabColor = SystemColors.HotTrack;
			
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      // Double buffering avoids flicker from the layered drawing, and resize redraw keeps the
      // strip filled to the current width.
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
      ResizeRedraw = true;
    }

    /// <summary>
    /// Order matters: the parent background goes first, tabs paint over it, and the style pass runs
    /// last so underlines lie on top of tab fills.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
      PaintTransparentBackground(e.Graphics, ClientRectangle);
      if (TabCount > 0)
        for (int i = 0; i <= TabCount - 1; i++)
          PaintTab(e, i);
      switch (tabStyle) {
        case TabStyle.Metro:
          OnPaintMetro(e);
          break;
        case TabStyle.Office2013:
          OnPaintOff13(e);
          break;
        case TabStyle.Office2016:
          OnPaintOff16(e);
          break;
      }
		}
		
		private void OnPaintMetro(PaintEventArgs e) {
			Pen aPen = new Pen(metroLineColor2, 6f);
			// SelectedIndex is -1 when there are no tabs, so nothing is drawn; index 0 and the
			// rest draw the same line.
			switch (SelectedIndex) {
				case 0:
					Rectangle s = GetTabRect(SelectedIndex);
					// The line sits at Bottom+1 with a 6-pixel pen centered on it, so it covers
					// about Bottom-2 to Bottom+4.
					e.Graphics.DrawLine(aPen, s.Left, s.Bottom + 1, s.Right, s.Bottom + 1);
					break;
				case -1: //No tabcontrols in tabcontrol
					break;
				default:
					Rectangle rect = GetTabRect(SelectedIndex);
					e.Graphics.DrawLine(aPen, rect.Left , rect.Bottom + 1, rect.Right, rect.Bottom + 1);
					break;
			}

			// Unselected tabs get the same line in metroLineColor; both pens are disposed at the
			// end.
			Pen lPen = new Pen(metroLineColor, 6f);
			if (TabCount > 0) {
				for (int i = 0; i <= TabCount - 1; i++) {
					if (SelectedIndex != i) {
						var rect = GetTabRect(i);
						e.Graphics.DrawLine(lPen, rect.Left, rect.Bottom + 1, rect.Right, rect.Bottom + 1);
					}
				}
			}
			aPen.Dispose();
			lPen.Dispose();
		}
		
		private void OnPaintOff13(PaintEventArgs e) {
			Pen cPen = new Pen(activeTabColor, 3f);
			Rectangle borderBounds;
			// The border wraps the page area: the first page's bounds, or the selected tab's when
			// one exists, grown 2 pixels per side. Bounds (4,34,192,162) become (2,32,196,166).
			if (TabCount > 0) {
				borderBounds = TabPages[0].Bounds;
				if (SelectedTab != null) {
					borderBounds = SelectedTab.Bounds;
				}
				borderBounds.Inflate(2, 2);
				ControlPaint.DrawBorder(e.Graphics, borderBounds, SystemColors.ControlDarkDark, ButtonBorderStyle.Solid);
			}
			// A 3-pixel underline in activeTabColor; tab 0 starts at Left, the others at Left+1.
			switch (SelectedIndex) {
				case 0:
					Rectangle s = GetTabRect(SelectedIndex);
					e.Graphics.DrawLine(cPen, s.Left, s.Bottom + 1, s.Right - 1, s.Bottom + 1);
					break;
				case -1: //No tabcontrols in tabcontrol
					break;
				default:
					Rectangle rect = GetTabRect(SelectedIndex);
					e.Graphics.DrawLine(cPen, rect.Left + 1, rect.Bottom + 1, rect.Right - 1, rect.Bottom + 1);
					break;
			}
			cPen.Dispose();
		}
		
		private void OnPaintOff16(PaintEventArgs e) {
			Pen cPen = new Pen(activeTabColor, 6f);
			// Same as Office2013 but with a 6-pixel pen, and tab 0's line starts 3 pixels in from
			// its left edge.
			switch (SelectedIndex) {
				case 0:
					Rectangle s = GetTabRect(SelectedIndex);
					e.Graphics.DrawLine(cPen, s.Left + 3, s.Bottom + 1, s.Right - 1, s.Bottom + 1);
					break;
				case -1: //No tabcontrols in tabcontrol
					break;
				default:
					Rectangle rect = GetTabRect(SelectedIndex);
					e.Graphics.DrawLine(cPen, rect.Left + 1, rect.Bottom + 1, rect.Right - 1, rect.Bottom + 1);
					break;
			}
			cPen.Dispose();
			// Returns once the pen is freed when there are no pages, since the strip below needs
			// the last tab's rectangle.
			if (TabPages.Count == 0) {
				return;
			}
			Rectangle lastTab = GetTabRect(TabPages.Count - 1);
			// The strip runs from the last tab's right edge to 5 pixels short of the control's
			// width and is 2 pixels taller than the tab. A last tab at X=100 with width 80 in a
			// 400-wide control gives a strip at 180 that is 400-5-180 = 215 wide.
			RectangleF lastTabStripRec = new RectangleF(lastTab.X + lastTab.Width, lastTab.Y, Width - 5 - (lastTab.X + lastTab.Width), lastTab.Height + 2);
			using (SolidBrush sBrush = new SolidBrush(inactiveTabColor))
				e.Graphics.FillRectangle(sBrush, lastTabStripRec);
		}

    /// <summary>
    /// With a parent, the clip rectangle moves into parent coordinates and the graphics are shifted
    /// by -Location, so the parent draws its own background and content under this control's area.
    /// </summary>
    protected void PaintTransparentBackground(Graphics g, Rectangle clipRect)
    {
      if ((Parent != null))
      {
        clipRect.Offset(Location);
        PaintEventArgs e = new PaintEventArgs(g, clipRect);
        // Save and Restore in the finally block undo the transform and smoothing change even if
        // the parent's painting throws.
        GraphicsState state = g.Save();
        g.SmoothingMode = SmoothingMode.HighSpeed;
        try
        {
          g.TranslateTransform(-Location.X, -Location.Y);
          InvokePaintBackground(Parent, e);
          InvokePaint(Parent, e);
        }
        finally
        {
          g.Restore(state);
          clipRect.Offset(-Location.X, -Location.Y);
        }
      }
      else
      { 
				// With no parent there is nothing to show through, so a vertical
				// yellow-to-ControlLight gradient fills the area instead.
				LinearGradientBrush gBrush = new LinearGradientBrush(clipRect, Color.Yellow, SystemColors.ControlLight, LinearGradientMode.Vertical);
        g.FillRectangle(gBrush, clipRect);
				gBrush.Dispose();

			}
    }

    /// <summary>
    /// GetPath builds a path for every style, but the Office styles dispose it and replace it with
    /// their own; the last Dispose frees whichever path is current. The close button is drawn last
    /// so it sits above the text.
    /// </summary>
    private void PaintTab(PaintEventArgs e, int index)
    {
      GraphicsPath path = GetPath(index);
			switch (tabStyle) {
				case TabStyle.Metro:
					PaintTabBackgroundMetro(e.Graphics, index, path);
					PaintTabTextMetro(e.Graphics, index);
					if (addCloseButton) {
						PaintCloseButton(e.Graphics, index);
					}
					break;
				case TabStyle.Office2013:
					path.Dispose();
					path = GetPathOff13(index);
					PaintTabBackgroundOff13(e.Graphics, index, path);
					PaintTabBorder(e.Graphics, index);
					PaintTabTextOff13(e.Graphics, index);
					if (addCloseButton) {
						PaintCloseButton(e.Graphics, index);
					}
					break;
				case TabStyle.Office2016:
					path.Dispose();
					path = GetPathOff16(index);
					PaintTabBackgroundOff16(e.Graphics, index, path);
					PaintTabTextOff16(e.Graphics, index);
					if (addCloseButton) {
						PaintCloseButton(e.Graphics, index);
					}
					break;
			}
			path.Dispose();
    }

    /// <summary>
    /// Draws top, right and bottom edges inset 1 pixel and reaching 1 below the rectangle; FillPath
    /// closes the open left side. Tab 0 and the others get the same shape.
    /// </summary>
    private GraphicsPath GetPath(int index)
    {
      GraphicsPath path = new GraphicsPath();
      path.Reset();
      Rectangle r = GetTabRect(index);
      if ((index == 0))
      {
        path.AddLine(r.Left + 1, r.Top, r.Right - 1, r.Top);
        path.AddLine(r.Right - 1, r.Top + 1, r.Right - 1, r.Bottom + 1);
        path.AddLine(r.Right - 1, r.Bottom + 1, r.Left + 1, r.Bottom + 1);
      }
      else
      {
        path.AddLine(r.Left + 1, r.Top, r.Right - 1, r.Top);
        path.AddLine(r.Right - 1, r.Top + 1, r.Right - 1, r.Bottom + 1);
        path.AddLine(r.Right - 1, r.Bottom + 1, r.Left + 1, r.Bottom + 1);
      }
      return path;
    }

    /// <summary>
    /// Tab 0 gets a closed outline starting 2 pixels in; other tabs reach 3 pixels below their
    /// rectangle at the bottom.
    /// </summary>
    private GraphicsPath GetPathOff13(int index)
    {
      GraphicsPath path = new GraphicsPath();
      path.Reset();
      Rectangle r = GetTabRect(index);
      if ((index == 0))
      {
        path.AddLine(r.Left + 2, r.Top, r.Right - 1, r.Top);
        path.AddLine(r.Right - 1, r.Top + 1, r.Right - 1, r.Bottom + 1);
        path.AddLine(r.Right - 1, r.Bottom + 1, r.Left + 1, r.Bottom + 1);
        path.AddLine(r.Left, r.Bottom - 2, r.Left, r.Top);
      }
      else
      {
        path.AddLine(r.Left + 1, r.Top, r.Right - 1, r.Top);
        path.AddLine(r.Right - 1, r.Top + 1, r.Right - 1, r.Bottom);
        path.AddLine(r.Right - 1, r.Bottom + 3, r.Left, r.Bottom + 3);
        path.AddLine(r.Left, r.Bottom, r.Left, r.Top);
      }
      return path;
    }

    private GraphicsPath GetPathOff16(int index)
    {
      GraphicsPath path = new GraphicsPath();
      path.Reset();
      Rectangle r = GetTabRect(index);
      if ((index == 0))
      {
        // Tab 0 has only its top and bottom edges; FillPath closes the figure into a shape from
        // Left+2 to Right+1, down to Bottom+2.
        path.AddLine(r.Left + 2, r.Top, r.Right + 1, r.Top);
        path.AddLine(r.Right + 1, r.Bottom + 2, r.Left + 2, r.Bottom + 2);
      }
      else
      {
        path.AddLine(r.Left - 1, r.Top, r.Right - 1, r.Top);
        path.AddLine(r.Right + 1, r.Top + 1, r.Right + 1, r.Bottom);
        path.AddLine(r.Right, r.Bottom + 3, r.Left, r.Bottom + 3);
        path.AddLine(r.Left, r.Bottom, r.Left, r.Top);
      }
      return path;
    }
    
    private void PaintTabBackgroundMetro(Graphics graph, int index, GraphicsPath path)
    {
      Rectangle r = GetTabRect(index);
			// Only tabs bigger than 1x1 pixel are filled, which skips collapsed tab rectangles.
			if ((r.Height > 1 & r.Width > 1))
			{
				Brush br = new SolidBrush(Color.Transparent);
				if ((index == SelectedIndex))
				{
					br.Dispose();
					br = new SolidBrush(Color.Transparent);
				}
				graph.FillPath(br, path);
				br.Dispose();
			}
    }

    private void PaintTabBackgroundOff13(Graphics graph, int index, GraphicsPath path)
    {
      Rectangle r = GetTabRect(index);
      if ((r.Height > 1 & r.Width > 1))
      {
        // Unselected tabs use ButtonHighlight, which is also activeTabColor's default, so by
        // default only the border and underline mark the selected tab.
        Brush br = new SolidBrush(SystemColors.ButtonHighlight);
        if ((index == SelectedIndex))
        {
          br.Dispose();
          br = new SolidBrush(activeTabColor);
        }
        graph.FillPath(br, path);
        br.Dispose();
      }
    }

    private void PaintTabBackgroundOff16(Graphics graph, int index, GraphicsPath path)
    {
      Rectangle r = GetTabRect(index);
      if ((r.Height > 1 & r.Width > 1))
      {
        // Unselected tabs take inactiveTabColor and the selected one activeTabColor.
        Brush br = new SolidBrush(inactiveTabColor);
        if ((index == SelectedIndex))
        {
          br.Dispose();
          br = new SolidBrush(activeTabColor);
        }
        graph.FillPath(br, path);
        br.Dispose();
      }
    }

    private void PaintTabBorder(Graphics graph, int index)
    {
      // Unselected tabs get a transparent pen, so only the selected tab shows a dark outline. The
      // bottom edge is left open so it joins the page border.
      Pen borderPen = new Pen(Color.Transparent);
      Rectangle r = GetTabRect(index);
      if ((index == SelectedIndex))
      {
        borderPen.Dispose();
        borderPen = new Pen(SystemColors.ControlDarkDark);
      }
      graph.DrawLine(borderPen, r.Left, r.Top, r.Right - 1, r.Top);
      graph.DrawLine(borderPen, r.Left, r.Top, r.Left, r.Bottom);
      graph.DrawLine(borderPen, r.Right - 1, r.Top, r.Right - 1, r.Bottom);
      borderPen.Dispose();
    }

		private void PaintCloseButton(Graphics graph, int index) {
			// This sets smoothing on the shared Graphics, so the setting stays for whatever is
			// drawn after it in the same paint.
			graph.SmoothingMode = SmoothingMode.HighQuality;
			Rectangle r = GetTabRect(index);
			StringFormat format = new StringFormat() { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center };
			// The circle's left edge is 16 pixels in from the tab's right edge and its top is 3
			// below the tab's top, so its center is (Right-10, Top+9). The "x" is centered near
			// that point at (Right-9, Top+8.5).
			graph.FillEllipse(SystemBrushes.ButtonFace, r.Right - 16, r.Top + 3, 12, 12);
			graph.DrawString("x", this.Font, Brushes.Black, r.Right - 9, r.Top + 8.5f, format);
			format.Dispose();
		}

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // The base call runs first, so the click has already selected the tab before the close check
      // and the dialog.
      base.OnMouseDown(e);
			if (!addCloseButton) {
				return;
			}
      for (int i = 0; i <= TabPages.Count - 1; i++)
      {
        Rectangle r = GetTabRect(i);
        Rectangle closeButton = new Rectangle(r.Right - 16, r.Top + 3, 12, 12);
        // The cursor position is read from MousePosition rather than from e; because of the && the
        // question is only asked when the point lies inside a button.
        Point p = PointToClient(MousePosition);
        if ((closeButton.Contains(p) && Interaction.MsgBox("Are you sure you want to close this tab?", MsgBoxStyle.YesNo) == MsgBoxResult.Yes))
        {
          if (TabClose != null)
            TabClose();
          // Breaks after the first removal, since removing a page shifts the indexes of all later
          // tabs.
          TabPages.RemoveAt(i);
          break;
        }
      }
    }
		
		private void PaintTabTextMetro(Graphics graph, int index) {
			Rectangle r = GetTabRect(index);
			Rectangle r2 = new Rectangle(r.Left + 8, r.Top + 1, r.Width - 6, r.Height);
			if ((index == 0)) {
				r2 = new Rectangle(r.Left + r.Height, r.Top + 1, r.Width - r.Height, r.Height);
			}
			
			string s = TabPages[index].Text;
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			
			Brush tbg = null;

			// The brush follows whether this tab is selected; the text is centered in the full tab
			// rectangle.
			switch (index != SelectedIndex) {
				case true:
					tbg = new SolidBrush(inactiveTextColor);
					break;
				default:
					tbg = new SolidBrush(activeTextColor);
					break;
			}

			graph.DrawString(s, this.Font, tbg, r, format);
			tbg.Dispose();
			format.Dispose();
		}

    private void PaintTabTextOff13(Graphics graph, int index)
    {
      Rectangle r = GetTabRect(index);
      Rectangle r2 = new Rectangle(r.Left + 8, r.Top + 1, r.Width - 6, r.Height);
      if ((index == 0))
      {
        r2 = new Rectangle(r.Left + r.Height, r.Top + 1, r.Width - r.Height, r.Height);
      }
      string s = TabPages[index].Text;
			StringFormat format = new StringFormat();
      format.Alignment = StringAlignment.Center;
      format.LineAlignment = StringAlignment.Center;
      // The selected tab's text uses activeTextColor and the other tabs use inactiveTextColor,
      // centered in the tab rectangle.
      if ((index == SelectedIndex))
      {
        using (Brush br = new SolidBrush(activeTextColor))
          graph.DrawString(s, this.Font, br, r, format);
      }
      else
      {
        using (Brush br = new SolidBrush(inactiveTextColor))
          graph.DrawString(s, this.Font, br, r, format);

      }
      format.Dispose();
    }

    private void PaintTabTextOff16(Graphics graph, int index)
    {
      Rectangle r = GetTabRect(index);
      Rectangle r2 = new Rectangle(r.Left + 8, r.Top + 1, r.Width - 6, r.Height);
      if ((index == 0))
      {
        r2 = new Rectangle(r.Left + r.Height, r.Top + 1, r.Width - r.Height, r.Height);
      }
      string s = TabPages[index].Text;
			StringFormat format = new StringFormat();
      format.Alignment = StringAlignment.Center;
      format.LineAlignment = StringAlignment.Center;
      // The selected tab's text uses activeTextColor; the others are drawn in white so they read
      // on the inactiveTabColor fill.
      if ((index == SelectedIndex))
      {
        using (Brush br = new SolidBrush(activeTextColor))
          graph.DrawString(s, this.Font, br, r, format);
      }
      else
      {
        using (Brush br = new SolidBrush(Color.White))
          graph.DrawString(s, this.Font, br, r, format);
      }
      format.Dispose();
    }
  }
}
