// Stand-in for the TX Text Control word-processing control: a plain multi-line text box with the
// members the spell checker's adapter calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TXTextControl
{
	/// <summary>
	/// An editable text control. As in the real control, a text position (Selection.Start) counts a
	/// line break as one character, while Text holds "\r\n" line breaks.
	/// </summary>
	public class TextControl : TextBox
	{
		private Point scrollLocation;

		public TextControl()
		{
			Multiline = true;
			AcceptsReturn = true;
			ScrollBars = ScrollBars.Vertical;
			Selection = new Selection(this);
			InputPosition = new InputPosition(this);
		}

		/// <summary>
		/// Raised when the text changes.
		/// </summary>
		public event EventHandler Changed;

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (Changed != null)
				Changed(this, e);
		}

		/// <summary>
		/// A line break typed with Enter is stored as "\r\n" too.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.KeyChar == '\r' && !e.Handled && !ReadOnly)
			{
				SelectedText = "\r\n";
				e.Handled = true;
			}
		}

		/// <summary>
		/// The current selection.
		/// </summary>
		public Selection Selection { get; private set; }

		/// <summary>
		/// The caret.
		/// </summary>
		public InputPosition InputPosition { get; private set; }

		/// <summary>
		/// The scroll position. Setting it scrolls the caret into view.
		/// </summary>
		public Point ScrollLocation
		{
			get { return scrollLocation; }
			set
			{
				scrollLocation = value;
				ScrollToCaret();
			}
		}

		/// <summary>
		/// The text box index of a text position: the "\n" of each line break is skipped.
		/// </summary>
		internal int ToBoxIndex(int position)
		{
			string text = base.Text;
			int index = 0;
			for (int p = 0; index < text.Length; index++)
				if (text[index] != '\n' && p++ == position)
					break;
			return index;
		}

		internal int ToPosition(int boxIndex)
		{
			return boxIndex - base.Text.Substring(0, Math.Min(boxIndex, base.Text.Length)).Split('\n').Length + 1;
		}
	}

	/// <summary>
	/// The selection of a TextControl, in text positions.
	/// </summary>
	public class Selection
	{
		private TextControl owner;

		internal Selection(TextControl owner)
		{
			this.owner = owner;
		}

		public int Start
		{
			get { return owner.ToPosition(owner.SelectionStart); }
			set { owner.Select(owner.ToBoxIndex(value), owner.SelectionLength); }
		}

		public int Length
		{
			get { return owner.ToPosition(owner.SelectionStart + owner.SelectionLength) - Start; }
			set { owner.SelectionLength = owner.ToBoxIndex(Start + value) - owner.SelectionStart; }
		}

		/// <summary>
		/// The selected text; setting it replaces the selection.
		/// </summary>
		public string Text
		{
			get { return owner.SelectedText; }
			set { owner.SelectedText = value; }
		}
	}

	/// <summary>
	/// The caret of a TextControl.
	/// </summary>
	public class InputPosition
	{
		private TextControl owner;

		internal InputPosition(TextControl owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// The caret's point in the control.
		/// </summary>
		public Point Location
		{
			get { return owner.GetPositionFromCharIndex(owner.SelectionStart); }
		}
	}
}
