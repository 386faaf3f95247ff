using System.Windows.Forms;

namespace BrasaTec.Common.Machine
{
	public static class Keyboard
	{
		/// <summary>True while Shift or Ctrl is held down.</summary>
		public static bool CheckModifierKeyDown =>
			(Control.ModifierKeys & (Keys.Shift | Keys.Control)) != Keys.None;
	}
}
