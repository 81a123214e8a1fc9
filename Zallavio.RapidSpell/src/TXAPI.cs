using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	/// <summary>
	/// Calls into the TX Text Control that the adapter cannot make through its public members.
	/// </summary>
	public class TXAPI
	{
		/// <summary>
		/// The input position (a line break counting as one character) of the TextControl whose
		/// window handle is given, at a point of its client area.
		/// </summary>
		public static int InputPosFromPoint(IntPtr handle, int x, int y)
		{
			TextBoxBase box = (TextBoxBase)Control.FromHandle(handle);
			int index = new TextBoxUtilityAdapter(box).GetCharIndexFromPos(new Point(x, y));
			return index - box.Text.Substring(0, index).Split('\n').Length + 1;
		}
	}
}
