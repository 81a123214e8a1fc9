using System;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Lets the dialog check a Windows Forms text box (TextBoxBase) as an
	/// ISpellCheckableTextComponent.
	/// </summary>
	public class TextComponentProxy : ISpellCheckableTextComponent
	{
		private TextBoxBase textBox;

		public TextComponentProxy(TextBoxBase textBox)
		{
			this.textBox = textBox;
		}

		public bool HideSelection
		{
			get { return textBox.HideSelection; }
			set { textBox.HideSelection = value; }
		}

		public string Text
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		public int SelectionStart
		{
			get { return textBox.SelectionStart; }
			set { textBox.SelectionStart = value; }
		}

		public int SelectionLength
		{
			get { return textBox.SelectionLength; }
			set { textBox.SelectionLength = value; }
		}

		public string SelectedText
		{
			get { return textBox.SelectedText; }
			set { textBox.SelectedText = value; }
		}

		public void ScrollToCaret()
		{
			textBox.ScrollToCaret();
		}

		/// <summary>
		/// Raised when the text box gets the focus.
		/// </summary>
		public event EventHandler GotFocus
		{
			add { textBox.GotFocus += value; }
			remove { textBox.GotFocus -= value; }
		}
	}
}
