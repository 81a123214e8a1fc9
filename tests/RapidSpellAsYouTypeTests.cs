/*
 * Drives RapidSpellAsYouType against boxes shown in a real form. Each test builds an AYTTextBox or
 * a TXTextControlAdapter and attaches a checker whose user dictionary is a temp file unique to the
 * test instance. It then sets the text and waits until the flagged words match before acting.
 * Right clicks call the protected Control.OnMouseDown through reflection at a character's
 * position, and the test then reads or clicks the menu the box holds. Dispose calls Ui.CloseAll,
 * disposes the form and deletes the dictionary file, so words added in one test never carry into
 * the next.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TXTextControl;
using Xunit;
using Zallavio.RapidSpell;

namespace Enterprise.Tests
{
	/// <summary>
	/// Checking as the user types: the underlines, the right-click menu, the coupling with the
	/// dialog and the TX Text Control stand-in.
	/// </summary>
	public class RapidSpellAsYouTypeTests : IDisposable
	{
		/// <summary>
		/// The form is shown in the constructor so boxes added to it get handles and a place on
		/// screen, which RightClick and the underline screenshot both need.
		/// </summary>
		private readonly Form window = new Form();
		/// <summary>
		/// The Guid gives every test instance its own dictionary path; File.Delete in Dispose does
		/// not throw when no word was ever written there.
		/// </summary>
		private readonly string userDictionary = Path.Combine(Path.GetTempPath(), "rs-ayt-" + Guid.NewGuid() + ".txt");

		public RapidSpellAsYouTypeTests()
		{
			window.ClientSize = new Size(400, 200);
			window.Show();
		}

		public void Dispose()
		{
			Ui.CloseAll();
			window.Dispose();
			File.Delete(userDictionary);
		}

		/// <summary>
		/// Adding the box to the shown form gives it a window handle, so GetTBU positions and
		/// screen pixels are real.
		/// </summary>
		private AYTTextBox Box()
		{
			AYTTextBox box = new AYTTextBox();
			box.Width = 300;
			window.Controls.Add(box);
			return box;
		}

		/// <summary>
		/// The dictionary path and text component are set before the text, so the text is checked
		/// against this test's file; tests then use WaitFlagged instead of asserting at once.
		/// </summary>
		private RapidSpellAsYouType Checker(IAYTTextBox box, string text)
		{
			RapidSpellAsYouType checker = new RapidSpellAsYouType();
			checker.UserDictionaryFile = userDictionary;
			checker.TextComponent = box;
			box.Text = text;
			return checker;
		}

		/// <summary>
		/// Joins the Word of each entry in the ArrayList Ui.Field returns for "badWords" with
		/// single spaces, in list order; for "Recieve teh mail from Zorp." the tests expect
		/// "Recieve teh Zorp", and an empty list gives "".
		/// </summary>
		private static string Flagged(RapidSpellAsYouType checker)
		{
			return string.Join(" ", Ui.Field<ArrayList>(checker, "badWords").Cast<BadWord>().Select(b => b.Word));
		}

		private static void WaitFlagged(RapidSpellAsYouType checker, string words)
		{
			// The comparison is exact, so the order of the flagged words and their spacing both
			// count.
			Ui.WaitFor(() => Flagged(checker) == words, 10000, "flagged: " + words);
		}

		/// <summary>
		/// Right-clicks the box on the character at the index; gives the menu the box then shows.
		/// </summary>
		private static ContextMenu RightClick(IAYTTextBox box, int index)
		{
			// GetPosFromCharIndex gives the character's top-left corner in client coordinates; the
			// click below lands 2 pixels right and down from it so it falls inside that character.
			Point p = box.GetTBU().GetPosFromCharIndex(index);
			// OnMouseDown is protected, so it is invoked by reflection on the control behind the
			// handle; this runs the control's own mouse-down handling with the right button.
			typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Control.FromHandle(box.Handle),
				new object[] { new MouseEventArgs(MouseButtons.Right, 1, p.X + 2, p.Y + 2, 0) });
			// A null menu means none was set for that click, which the tests expect on a correctly
			// spelt word and when the suggestions menu is off.
			return box.ContextMenu;
		}

		private static string[] Items(ContextMenu menu)
		{
			return menu.MenuItems.Cast<MenuItem>().Select(i => i.Text).ToArray();
		}

		private static void ClickItem(ContextMenu menu, string text)
		{
			// First throws when no item has exactly this text, so a missing suggestion fails the
			// test there.
			menu.MenuItems.Cast<MenuItem>().First(i => i.Text == text).PerformClick();
		}

		/// <summary>
		/// Each style is expected to paint a fixed number of pixel rows in the underline colour
		/// under the bad word: 1 for Single, 2 for Double, 3 for Wavy.
		/// </summary>
		[Theory]
		[InlineData(UnderlineStyle.Single, 1)]
		[InlineData(UnderlineStyle.Double, 2)]
		[InlineData(UnderlineStyle.Wavy, 3)]
		public void MisspeltWordsAreUnderlinedInTheColourAndStyle(UnderlineStyle style, int rows)
		{
			AYTTextBox box = Box();
			RapidSpellAsYouType checker = Checker(box, "Recieve the mail.");
			// Magenta lets the pixel count below tell underline pixels apart from text and
			// background.
			checker.UnderlineColor = Color.Magenta;
			checker.UnderlineStyle = style;
			WaitFlagged(checker, "Recieve");
			// The repaint and the 300 ms pump come before the screen copy so the new colour and
			// style are on screen when it is taken.
			checker.RepaintUnderlines();
			Ui.Pump(300);

			TextBoxUtilityAdapter tbu = box.GetTBU();
			// The image is copied from the screen, not drawn by the control, so the box must be
			// visible and uncovered.
			using (Bitmap shot = new Bitmap(box.ClientSize.Width, box.ClientSize.Height))
			{
				using (Graphics g = Graphics.FromImage(shot))
					g.CopyFromScreen(box.PointToScreen(Point.Empty), Point.Empty, shot.Size);
				// Counts image rows in which any pixel between the x positions of characters from
				// and to is magenta; in "Recieve the mail." (0, 7) spans "Recieve" and (8, 16)
				// spans "the mail", which must show none.
				Func<int, int, int> underlinedRows = (from, to) => Enumerable.Range(0, shot.Height).Count(y =>
					Enumerable.Range(tbu.GetPosFromCharIndex(from).X, tbu.GetPosFromCharIndex(to).X - tbu.GetPosFromCharIndex(from).X)
						.Any(x => shot.GetPixel(x, y).ToArgb() == Color.Magenta.ToArgb()));
				Assert.Equal(rows, underlinedRows(0, 7));
				Assert.Equal(0, underlinedRows(8, 16));
			}
		}

		[Fact]
		public void RightClickMenuReplacesIgnoresAllAndAdds()
		{
			AYTTextBox box = Box();
			// Flagged words are Recieve (0-6), teh (8-10) and Zorp (22-25); the steps below use
			// indexes inside these.
			RapidSpellAsYouType checker = Checker(box, "Recieve teh mail from Zorp.");
			string events = "";
			checker.WordIgnored += (s, e) => events += "ignored " + e.BadWord.Word + " ";
			// The ignore handler appends a trailing space and the add handler none, so the final
			// string shows both the order and the word of each event.
			checker.WordAdded += (s, e) => events += "added " + e.BadWord.Word;
			WaitFlagged(checker, "Recieve teh Zorp");

			// Index 14 is inside "mail", which is spelt right, so no menu is set.
			Assert.Null(RightClick(box, 14));
			// Index 9 is in "teh"; picking "the" replaces the word in the box and teh then leaves
			// the flagged list.
			ClickItem(RightClick(box, 9), "the");
			Assert.Equal("Recieve the mail from Zorp.", box.Text);
			WaitFlagged(checker, "Recieve Zorp");
			// Index 1 is in "Recieve"; after Ignore All the flagged list is read at once, with no
			// wait.
			ClickItem(RightClick(box, 1), "Ignore All");
			Assert.Equal("Zorp", Flagged(checker));
			// Index 23 is in "Zorp"; Add clears the last flag, raises WordAdded and writes the
			// word into the user dictionary file.
			ClickItem(RightClick(box, 23), "Add");
			Assert.Equal("", Flagged(checker));
			Assert.Equal("ignored Recieve added Zorp", events);
			Assert.Contains("Zorp", File.ReadAllLines(userDictionary));

			// With Add hidden, a suggestion still comes first and Ignore All is the last item.
			checker.ShowAddMenuOption = false;
			box.Text = "teh";
			WaitFlagged(checker, "teh");
			string[] items = Items(RightClick(box, 1));
			Assert.Equal("the", items[0]);
			Assert.Equal("Ignore All", items.Last());
			// With the suggestions menu off, right clicking a flagged word leaves the box with no
			// menu.
			checker.ShowSuggestionsContextMenu = false;
			Assert.Null(RightClick(box, 1));
		}

		/// <summary>
		/// A coupler joins the checker to a dialog over another box; a word ignored in the
		/// as-you-type menu should be skipped by the dialog, and a word added in the dialog should
		/// lose its underline.
		/// </summary>
		[Fact]
		public void CoupledDialogAndAsYouTypeShareAddedAndIgnoredWords()
		{
			AYTTextBox box = Box();
			RapidSpellAsYouType checker = Checker(box, "Zorp and Blorf.");
			TextBox other = new TextBox();
			other.Text = "Blorf and Zorp.";
			window.Controls.Add(other);
			RapidSpellDialog dialog = new RapidSpellDialog();
			dialog.TextBoxBaseToCheck = other;
			RapidSpellAYTDialogCoupler coupler = new RapidSpellAYTDialogCoupler();
			coupler.RapidSpellDialog = dialog;
			coupler.RapidSpellAsYouType = checker;
			WaitFlagged(checker, "Zorp Blorf");

			// Index 10 is in "Blorf" of "Zorp and Blorf.".
			ClickItem(RightClick(box, 10), "Ignore All");
			dialog.Check();
			// Blorf comes first in the other box but was ignored, so the dialog is expected to
			// stop on Zorp.
			RapidSpellGUI gui = Ui.OpenForms().OfType<RapidSpellGUI>().Single();
			Assert.Equal("Zorp", Ui.Field<BadWord>(gui, "badWord").Word);
			Ui.Click(gui, "addButton");
			// Adding Zorp in the dialog clears it from the checker's flags without a wait.
			Assert.Equal("", Flagged(checker));
		}

		/// <summary>
		/// The same checker works on a TextControl through TXTextControlAdapter; the test checks a
		/// replacement with a CRLF line break kept, and that the adapter raises Disposed when the
		/// control is disposed.
		/// </summary>
		[Fact]
		public void TextControlIsCheckedAsYouTypeThroughTheAdapter()
		{
			TextControl control = new TextControl();
			control.Bounds = new Rectangle(0, 30, 300, 80);
			window.Controls.Add(control);
			TXTextControlAdapter adapter = new TXTextControlAdapter(control);
			RapidSpellAsYouType checker = Checker(adapter, "First line.\r\nSecnd line.");
			WaitFlagged(checker, "Secnd");

			// Index 13 is the first letter of "Secnd": "First line." has 11 characters and "\r\n"
			// takes two more.
			ClickItem(RightClick(adapter, 13), "Second");
			Assert.Equal("First line.\r\nSecond line.", control.Text);
			WaitFlagged(checker, "");

			// The flag is set by the handler on the adapter's IAYTTextBox.Disposed event and must
			// be true right after control.Dispose returns.
			bool disposed = false;
			((IAYTTextBox)adapter).Disposed += delegate { disposed = true; };
			control.Dispose();
			Assert.True(disposed);
		}
	}
}
