using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// A text box that RapidSpellAsYouType can check as the user types.
	/// </summary>
	public class AYTTextBox : TextBox, IAYTTextBox
	{
		private const int WM_CONTEXTMENU = 0x007B;

		private bool showCutCopyPasteContextMenu = true;

		/// <summary>
		/// Whether a right-click shows the cut, copy and paste menu (when no other menu is set).
		/// </summary>
		[
		DescriptionAttribute("Whether a right-click shows the cut, copy and paste menu."),
		CategoryAttribute("Behavior")
		]
		public bool ShowCutCopyPasteContextMenu
		{
			get { return showCutCopyPasteContextMenu; }
			set { showCutCopyPasteContextMenu = value; }
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_CONTEXTMENU && ContextMenu == null && !showCutCopyPasteContextMenu)
				return;
			base.WndProc(ref m);
		}

		// Events of IAYTTextBox that a plain text box does not raise.
		public event EventHandler VScrolled;
		public event EventHandler VScrollEnd;
		public event EventHandler HScrolled;
		public event EventHandler ControlPaint;
		public event EventHandler FormatChanged;
		public event EventHandler ScrollCaret;

		/// <summary>
		/// The offset from the top of a line to below its text.
		/// </summary>
		public int GetBaselineOffsetAtCharIndex(int index)
		{
			return Font.Height;
		}

		public int GetCharIndexFromPos(Point pos)
		{
			return GetTBU().GetCharIndexFromPos(pos);
		}

		public Point GetPosFromCharIndex(int index)
		{
			return GetTBU().GetPosFromCharIndex(index);
		}

		public TextBoxUtilityAdapter GetTBU()
		{
			return new TextBoxUtilityAdapter(this);
		}

		/// <summary>
		/// The menu a right-click shows away from a misspelt word: none of its own, so the
		/// cut, copy and paste menu shows when ShowCutCopyPasteContextMenu is set.
		/// </summary>
		[Browsable(false)]
		public ContextMenu DefaultContextMenu
		{
			get { return null; }
		}

		public int GetFirstVisibleCharIndex()
		{
			return GetCharIndexFromPosition(new Point(1, 1));
		}
	}
}
