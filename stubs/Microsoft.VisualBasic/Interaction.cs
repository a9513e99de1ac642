// Stand-in for the .NET Framework's Microsoft.VisualBasic runtime, which Mono here lacks:
// only what src/TabControls.cs calls. MsgBox asks through a Windows Forms MessageBox.
using System;
using System.Windows.Forms;

namespace Microsoft.VisualBasic
{
  public enum MsgBoxStyle
  {
    YesNo = 4
  }

  public enum MsgBoxResult
  {
    Yes = 6,
    No = 7
  }

  public static class Interaction
  {
    // The .NET Framework's values above are those of MessageBoxButtons and DialogResult too.
    public static MsgBoxResult MsgBox(object Prompt, MsgBoxStyle Buttons, object Title = null)
    {
      // Null Title gives no caption; real MsgBox shows the application name.
      return (MsgBoxResult)MessageBox.Show(Convert.ToString(Prompt), Convert.ToString(Title), (MessageBoxButtons)Buttons);
    }
  }
}
