/*
 * Shows a form filled by a TabControls with four pages, styled by the optional first argument, and
 * prints each TabClose event.
 */
using System;
using System.Windows.Forms;
using draroVel;

static class Program
{
  // Usage: Example.exe [Metro|Office2013|Office2016]
  static void Main(string[] args)
  {
    var tabs = new TabControls { Dock = DockStyle.Fill };
    // Enum.Parse is case-sensitive and throws on unknown names.
    if (args.Length > 0)
      tabs.zTabStyle = (TabControls.TabStyle)Enum.Parse(typeof(TabControls.TabStyle), args[0]);
    foreach (var name in new[] { "Home", "Insert", "Design", "View" })
      tabs.TabPages.Add(name);
    tabs.TabClose += () => Console.WriteLine("TabClose");
    var form = new Form { Text = "TabControls: " + tabs.zTabStyle, Width = 480, Height = 240 };
    form.Controls.Add(tabs);
    Application.Run(form);
  }
}
