using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Finds where the characters of a text box stand, for the as-you-type checker. It measures
	/// the text itself (line by line, with the box's word wrapping), as the box's own
	/// position methods cannot be relied on under every runtime. Scrolled boxes are not
	/// accounted for.
	/// </summary>
	public class TextBoxUtilityAdapter
	{
		/// <summary>
		/// Where the text starts in the box's client area.
		/// </summary>
		private const int Margin = 1;

		private TextBoxBase box;
		private Hashtable widths = new Hashtable();

		public TextBoxUtilityAdapter(TextBoxBase box)
		{
			this.box = box;
		}

		/// <summary>
		/// The text whose indexes are used here, as the checker reads it from the box.
		/// </summary>
		protected virtual string Text
		{
			get { return box.Text; }
		}

		public int LineHeight
		{
			get { return box.Font.Height; }
		}

		/// <summary>
		/// The top left corner of the character at the index, in the box's client area.
		/// </summary>
		public Point GetPosFromCharIndex(int index)
		{
			using (Graphics g = box.CreateGraphics())
			{
				string text = Text;
				ArrayList lines = Lines(g, text);
				int n = lines.Count - 1;
				while (n > 0 && ((int[])lines[n])[0] > index)
					n--;
				int[] line = (int[])lines[n];
				return new Point(Margin + (int)Width(g, text, line[0], Math.Min(index, line[1])), Margin + n * LineHeight);
			}
		}

		/// <summary>
		/// The index of the character at a point of the box's client area (the end of the line
		/// when the point is past it).
		/// </summary>
		public virtual int GetCharIndexFromPos(Point pos)
		{
			using (Graphics g = box.CreateGraphics())
			{
				string text = Text;
				ArrayList lines = Lines(g, text);
				int[] line = (int[])lines[Math.Max(0, Math.Min(lines.Count - 1, (pos.Y - Margin) / LineHeight))];
				float x = Margin;
				for (int i = line[0]; i < line[1]; i++)
				{
					x += Width(g, text, i, i + 1);
					if (x > pos.X)
						return i;
				}
				return line[1];
			}
		}

		/// <summary>
		/// The lines as shown: start and end index of each. A line ends at a line break ("\r\n",
		/// "\r" or "\n"), or, when the box wraps, after the last space that fits.
		/// </summary>
		private ArrayList Lines(Graphics g, string text)
		{
			bool wrap = box.Multiline && box.WordWrap;
			float room = box.ClientSize.Width - 2 * Margin;
			ArrayList lines = new ArrayList();
			int start = 0;
			float x = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\r' || text[i] == '\n')
				{
					lines.Add(new int[] { start, i });
					if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						i++;
					start = i + 1;
					x = 0;
					continue;
				}
				x += Width(g, text, i, i + 1);
				if (wrap && x > room && i > start)
				{
					int space = text.LastIndexOf(' ', i, i - start);
					int next = space >= start ? space + 1 : i;
					lines.Add(new int[] { start, next });
					start = next;
					x = Width(g, text, start, i + 1);
				}
			}
			lines.Add(new int[] { start, text.Length });
			return lines;
		}

		/// <summary>
		/// The width of the text from start to end, summed character by character as the box
		/// lays them out.
		/// </summary>
		private float Width(Graphics g, string text, int start, int end)
		{
			float w = 0;
			for (int i = start; i < end; i++)
			{
				object known = widths[text[i]];
				if (known == null)
				{
					StringFormat format = new StringFormat(StringFormat.GenericTypographic);
					format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
					widths[text[i]] = known = g.MeasureString(text[i].ToString(), box.Font, 10000, format).Width;
				}
				w += (float)known;
			}
			return w;
		}
	}

	/// <summary>
	/// The TX Text Control's version: its text counts a line break as one character, and the
	/// control finds the character at a point itself.
	/// </summary>
	public class TXTextBoxUtilityAdapter : TextBoxUtilityAdapter
	{
		private TXTextControlAdapter adapter;

		public TXTextBoxUtilityAdapter(TXTextControlAdapter adapter)
			: base(adapter.TextControl)
		{
			this.adapter = adapter;
		}

		protected override string Text
		{
			get { return adapter.Text; }
		}

		public override int GetCharIndexFromPos(Point pos)
		{
			return adapter.GetCharIndexFromPos(pos);
		}
	}
}
