/*
 * Checks TabControls by showing it on a form, rendering it to a bitmap and sampling pixels for
 * each tab style, and by sending a click onto a close button. Show gives every color a distinct
 * value so each sampled pixel tells which one was painted. xUnit makes a new instance per test, so
 * each test gets a fresh form, disposed afterwards.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using draroVel;
using Xunit;

// Mono's Windows Forms is not thread-safe.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TabControlsTests : IDisposable
{
  readonly Form form = new Form { Width = 400, Height = 200 };

  TabControls Show(TabControls.TabStyle style, int pages)
  {
    var tabs = new TabControls
    {
      Dock = DockStyle.Fill, zTabStyle = style,
      zActiveTabColor = Color.Red, zInactiveTabColor = Color.Lime,
      zMetroLineColor = Color.Blue, zMetroLineColor2 = Color.Magenta
    };
    for (int i = 0; i < pages; i++)
      tabs.TabPages.Add("Tab " + i);
    form.Controls.Add(tabs);
    form.Show();
    // Processes the pending messages of the newly shown form before tab rectangles are read or
    // rendered.
    Application.DoEvents();
    return tabs;
  }

  static Bitmap Render(TabControls tabs)
  {
    var bitmap = new Bitmap(tabs.Width, tabs.Height);
    tabs.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
    return bitmap;
  }

  // A point of the tab's fill that neither its text nor its close button covers.
  static Point Fill(Rectangle tab) => new Point(tab.Left + 4, tab.Top + tab.Height / 2);

  /// <summary>
  /// Compares ARGB values, since Color equality also compares names and known-color state.
  /// </summary>
  static void AssertColor(Color expected, Bitmap bitmap, Point p) =>
    Assert.Equal(expected.ToArgb(), bitmap.GetPixel(p.X, p.Y).ToArgb());

  [Fact]
  public void Metro_underlines_the_selected_tab_in_zMetroLineColor2_and_the_others_in_zMetroLineColor()
  {
    var tabs = Show(TabControls.TabStyle.Metro, 2);
    var bitmap = Render(tabs);
    Rectangle selected = tabs.GetTabRect(0), other = tabs.GetTabRect(1);
    // The pixel just below the middle of each tab is where its underline is expected.
    AssertColor(Color.Magenta, bitmap, new Point(selected.Left + selected.Width / 2, selected.Bottom + 1));
    AssertColor(Color.Blue, bitmap, new Point(other.Left + other.Width / 2, other.Bottom + 1));
  }

  [Fact]
  public void Office2013_fills_the_selected_tab_with_zActiveTabColor_and_the_others_with_ButtonHighlight()
  {
    var tabs = Show(TabControls.TabStyle.Office2013, 2);
    var bitmap = Render(tabs);
    AssertColor(Color.Red, bitmap, Fill(tabs.GetTabRect(0)));
    AssertColor(SystemColors.ButtonHighlight, bitmap, Fill(tabs.GetTabRect(1)));
  }

  [Fact]
  public void Office2016_fills_the_inactive_tabs_and_the_strip_after_them_with_zInactiveTabColor()
  {
    var tabs = Show(TabControls.TabStyle.Office2016, 2);
    var bitmap = Render(tabs);
    Rectangle last = tabs.GetTabRect(1);
    AssertColor(Color.Lime, bitmap, Fill(last));
    // Ten pixels past the last tab lies the strip after the tabs, not any tab.
    AssertColor(Color.Lime, bitmap, new Point(last.Right + 10, last.Top + last.Height / 2));
  }

  [Theory]
  [InlineData(TabControls.TabStyle.Metro)]
  [InlineData(TabControls.TabStyle.Office2013)]
  [InlineData(TabControls.TabStyle.Office2016)]
  public void A_control_without_tab_pages_paints(TabControls.TabStyle style)
  {
    var tabs = Show(style, 0);
    Assert.Null(Record.Exception(() => Render(tabs)));
  }

  /// <summary>
  /// With the button, Yes removes Tab 1 and raises TabClose once, while No asks but keeps every
  /// page; without the button nobody is asked.
  /// </summary>
  [Theory]
  [InlineData(true, DialogResult.Yes, 1, 1, new[] { "Tab 0", "Tab 2" })]
  [InlineData(true, DialogResult.No, 1, 0, new[] { "Tab 0", "Tab 1", "Tab 2" })]
  [InlineData(false, DialogResult.Yes, 0, 0, new[] { "Tab 0", "Tab 1", "Tab 2" })]
  public void A_click_on_a_close_button_asks_and_closes_the_tab_on_Yes(bool closeButton, DialogResult answer, int asked, int closed, string[] left)
  {
    var tabs = Show(TabControls.TabStyle.Office2013, 3);
    tabs.zAddCloseButton = closeButton;
    int questions = 0, raised = 0;
    tabs.TabClose += () => raised++;
    // The question is modal: a timer answers it from inside its message loop.
    var timer = new Timer { Interval = 100 };
    timer.Tick += (s, e) =>
    {
      // Any other open form is taken as the question box; until it appears, a tick does nothing.
      var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
      if (box == null) return;
      questions++;
      // Picks the button whose caption equals the enum name, Yes or No.
      box.Controls.OfType<Button>().First(b => b.Text == answer.ToString()).PerformClick();
    };
    timer.Start();
    Rectangle r = tabs.GetTabRect(1);
    var p = new Point(r.Right - 10, r.Top + 9);
    Cursor.Position = tabs.PointToScreen(p);
    // The lParam packs y in the high word and x in the low, so (30, 9) gives 0x9001E; wParam 1
    // marks the left button as down.
    var down = Message.Create(tabs.Handle, 0x201 /* WM_LBUTTONDOWN */, (IntPtr)1, (IntPtr)(p.Y << 16 | p.X));
    // Calling the window target directly handles the click synchronously, so the modal question
    // and its timed answer finish before the asserts.
    tabs.WindowTarget.OnMessage(ref down);
    timer.Dispose();
    Assert.Equal(asked, questions);
    Assert.Equal(closed, raised);
    Assert.Equal(left, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
  }

  public void Dispose() => form.Dispose();
}
