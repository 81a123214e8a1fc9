/*
 * Drives RapidSpellDialog end to end through its RapidSpellGUI window. Dialog builds a checker
 * over the given boxes with duplicate warnings, a finished box at the end and a user dictionary
 * unique to the test instance. Check opens the window, and Answer verifies the shown word and its
 * suggestions before clicking a named button. Handlers for message boxes are set up with
 * Ui.WhenMessage before the step that should show one, and their texts are collected so tests can
 * count them. Dispose closes what is open, disposes the form and deletes the dictionary file.
 */
using System;
using System.Collections.Generic;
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
	/// The spell check dialog, driven by clicks as a user would.
	/// </summary>
	public class RapidSpellDialogTests : IDisposable
	{
		private readonly Form window = new Form();
		private readonly string userDictionary = Path.Combine(Path.GetTempPath(), "rs-dialog-" + Guid.NewGuid() + ".txt");
		/// <summary>
		/// Filled with the texts of message boxes passed to Ui.WhenMessage; tests assert how many
		/// appeared and what they said.
		/// </summary>
		private readonly List<string> messages = new List<string>();

		public RapidSpellDialogTests()
		{
			window.Show();
		}

		public void Dispose()
		{
			Ui.CloseAll();
			window.Dispose();
			File.Delete(userDictionary);
		}

		private TextBox Box(string text)
		{
			TextBox box = new TextBox();
			box.Text = text;
			window.Controls.Add(box);
			return box;
		}

		private RapidSpellDialog Dialog(params TextBoxBase[] boxes)
		{
			RapidSpellDialog dialog = new RapidSpellDialog();
			dialog.WarnDuplicates = true;
			dialog.ShowFinishedBoxAtEnd = true;
			dialog.UserDictionaryFile = userDictionary;
			// The boxes are checked one after another in this order, as the two-box test shows.
			dialog.TextBoxBasesToCheck = boxes;
			return dialog;
		}

		private static RapidSpellGUI Gui()
		{
			// SingleOrDefault gives null once the window has closed, which tests assert at the end
			// of a check.
			return Ui.OpenForms().OfType<RapidSpellGUI>().SingleOrDefault();
		}

		/// <summary>
		/// Checks that the dialog shows the word, alone in red, with the right word among the first
		/// suggestions (picked), then clicks the button.
		/// </summary>
		private static void Answer(string word, string right, string button)
		{
			RapidSpellGUI gui = Gui();
			Assert.NotNull(gui);
			// The box's text with the word in red (colour 1), and no other red.
			string rtf = ((RichTextBox)Ui.Find(gui, "contextBox")).Rtf;
			// Each \par is first turned into \cf0, so a red word followed by a paragraph mark
			// still matches "\cf1 word\cf0".
			Assert.Contains("\\cf1 " + word + "\\cf0", rtf.Replace("\\par", "\\cf0"));
			// The first and last \cf1 share one index, so the text holds exactly one red run.
			Assert.Equal(rtf.IndexOf("\\cf1"), rtf.LastIndexOf("\\cf1"));
			Assert.Equal(word, Ui.Field<BadWord>(gui, "badWord").Word);
			ListBox list = (ListBox)Ui.Find(gui, "suggestionsList");
			// right is null where any suggestion will do, such as for a duplicate or a word that
			// is added, ignored or cancelled.
			if (right != null)
			{
				Assert.Contains(right, list.Items.Cast<string>().Take(3));
				// Selecting the word makes Change and Change All use it.
				list.SelectedItem = right;
			}
			Ui.Click(gui, button);
		}

		[Fact]
		public void DialogChecksTwoBoxesAndWritesTheChangesBack()
		{
			TextBox first = Box("Thiss is is a tset.");
			TextBox second = Box("Recieve teh mail.");
			RapidSpellDialog dialog = Dialog(first, second);
			dialog.Check();

			Answer("Thiss", "This", "changeButton");
			Assert.Equal("This is is a tset.", first.Text);
			// After Thiss is changed, the duplicate "is" comes next and its first suggestion
			// offers to remove it; Change then deletes it.
			Assert.Equal("Remove duplicate word", ((ListBox)Ui.Find(Gui(), "suggestionsList")).Items[0]);
			Answer("is", null, "changeButton");
			Assert.Equal("This is a tset.", first.Text);
			// Add puts tset in the user dictionary, so the first box keeps "tset".
			Answer("tset", "test", "addButton");
			// No message has come yet, so the finished box waits for the end of the last box.
			Assert.Empty(messages);
			// The handler for the finished box is set before the last answer, since that answer
			// ends the check.
			Answer("Recieve", "Receive", "changeAllButton");
			Ui.WhenMessage("complete", "OK", messages);
			Answer("teh", "the", "ignoreAllButton");

			Assert.Equal(new[] { "The spelling check is complete." }, messages);
			Assert.Null(Gui());
			Assert.Equal("This is a tset.", first.Text);
			// Only changed words are written back; tset was added and teh ignored, so both stay as
			// typed.
			Assert.Equal("Receive teh mail.", second.Text);

			// The added word is in the user dictionary file, so a new dialog passes it.
			Assert.Contains("tset", File.ReadAllLines(userDictionary));
			// A new dialog over "A tset." finds nothing, since tset is in the file, and shows only
			// the finished box, the second message.
			Ui.WhenMessage("complete", "OK", messages);
			Dialog(Box("A tset.")).Check();
			Assert.Equal(2, messages.Count);
		}

		[Fact]
		public void WithoutAlwaysShowDialogCorrectTextShowsOnlyTheFinishedBox()
		{
			RapidSpellDialog dialog = Dialog(Box("This is fine."));
			// With AlwaysShowDialog off, a text with no bad words opens no RapidSpellGUI and shows
			// only the finished box.
			dialog.AlwaysShowDialog = false;
			bool dialogShown = false;
			Ui.When(f => f is RapidSpellGUI, f => dialogShown = true);
			Ui.WhenMessage("complete", "OK", messages);
			dialog.Check();
			// The pause before the asserts lets a window that would open show up.
			Ui.Pump(200);
			Assert.Single(messages);
			Assert.False(dialogShown);
		}

		[Fact]
		public void OnlyTheCurrentBadWordIsRedInTheSameContext()
		{
			// gardin is added first; beutiful must then be the only red word in the same sentence,
			// and Cancel ends the check.
			Dialog(Box("the gardin is beutiful")).Check();
			Answer("gardin", null, "addButton");
			Answer("beutiful", "beautiful", "cancelButton");
		}

		[Fact]
		public void ChangeAllChangesLaterWordsIgnoreSkipsOneAndCancelStops()
		{
			TextBox first = Box("teh cat and yuo and teh dog and yuo.");
			TextBox second = Box("Thiss stays.");
			RapidSpellDialog dialog = Dialog(first, second);
			bool? cancelled = null;
			// cancelled stays null if SpellCheckFinished never fires, so the Assert.True below
			// also proves it fired.
			dialog.SpellCheckFinished += (s, e) => cancelled = e.Cancelled;
			dialog.Check();

			// Change All fixes both "teh", so the next stop is the first "yuo"; Ignore skips only
			// that one, so the second still comes up.
			Answer("teh", "the", "changeAllButton");
			Answer("yuo", "you", "ignoreButton");
			Answer("yuo", null, "ignoreButton");
			Assert.Equal("the cat and yuo and the dog and yuo.", first.Text);
			// Cancel on the second box stops the check: no finished box is shown and the second
			// box keeps its text.
			Answer("Thiss", null, "cancelButton");

			Assert.Null(Gui());
			Assert.True(cancelled);
			Assert.Empty(messages);
			Assert.Equal("Thiss stays.", second.Text);
		}

		[Fact]
		public void ACheckAfterACancelChecksTheNextBoxInANewDialog()
		{
			TextBox first = Box("the flowr is nice");
			TextBox second = Box("a beutiful day");
			RapidSpellDialog dialog = Dialog(first, second);
			dialog.AlwaysShowDialog = false;
			// The dialog still opens, since "flowr" is bad.
			dialog.Check();
			Answer("flowr", null, "cancelButton");

			// The first box is now correct, so the next Check is expected to open a new window on
			// the second box's "beutiful".
			first.Text = "the flower is nice";
			dialog.Check();
			Ui.WhenMessage("complete", "OK", messages);
			Answer("beutiful", "beautiful", "changeButton");
			Assert.Null(Gui());
			Assert.Single(messages);
			Assert.Equal("a beautiful day", second.Text);
		}

		[Fact]
		public void GermanDialogShowsGermanTextsButKeepsCustomOnes()
		{
			RapidSpellDialog dialog = Dialog(Box("A tset."));
			// A text set before the language change is kept: the cancel button reads "Stop" while
			// the other texts become German.
			dialog.Texts.CancelButtonText = "Stop";
			dialog.GUILanguage = LanguageType.GERMAN;
			// The answers are set up with Ui.When before Check, and the texts are read and Ignore
			// clicked while the window is shown.
			dialog.Modal = true;
			string[] texts = null;
			Ui.When<RapidSpellGUI>(gui =>
			{
				texts = new[] { gui.Text, Ui.Find(gui, "ignoreButton").Text, Ui.Find(gui, "changeAllButton").Text, Ui.Find(gui, "cancelButton").Text };
				Ui.Click(gui, "ignoreButton");
			});
			// The finished message is matched by its German text.
			Ui.WhenMessage("abgeschlossen", "OK", messages);
			dialog.Check();

			Assert.Equal(new[] { "Rechtschreibung prüfen", "Ignorieren", "Alle ändern", "Stop" }, texts);
			Assert.Equal(new[] { "Die Rechtschreibprüfung ist abgeschlossen." }, messages);
		}

		[Fact]
		public void TextControlIsCheckedThroughTheAdapter()
		{
			TextControl control = new TextControl();
			window.Controls.Add(control);
			control.Focus();
			// Typed as key presses, each line ended with Enter.
			Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
			MethodInfo post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage",
				BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
			// Each '\r' posts a key down for Enter and every other character a character message.
			foreach (char c in "Frist line.\rSecnd line,\rteh end.")
			{
				// Enter is a key down, which the message loop turns into a '\r' character.
				if (c == '\r')
					post.Invoke(null, new object[] { control.Handle, Enum.ToObject(msg, 0x100), (IntPtr)(int)Keys.Enter, IntPtr.Zero });
				else
					post.Invoke(null, new object[] { control.Handle, Enum.ToObject(msg, 0x102), (IntPtr)c, IntPtr.Zero });
				// Pumping after each post lets the control take the message before the next one is
				// posted.
				Ui.Pump(10);
			}
			// Each Enter became "\r\n" in the control's text.
			Assert.Equal("Frist line.\r\nSecnd line,\r\nteh end.", control.Text);
			RapidSpellDialog dialog = Dialog();
			// Dialog() was given no boxes; the adapter is the only text to check.
			dialog.ThirdPartyTextComponentToCheck = new TXTextControlAdapter(control);
			dialog.Check();

			Answer("Frist", "First", "changeButton");
			Answer("Secnd", "Second", "changeButton");
			Ui.WhenMessage("complete", "OK", messages);
			Answer("teh", "the", "changeButton");
			// The three changes are written back through the adapter with both line breaks kept.
			Assert.Equal("First line.\r\nSecond line,\r\nthe end.", control.Text);
			Assert.Single(messages);
		}

		[Fact]
		public void WorkingInTheTextPausesTheCheckUntilResume()
		{
			TextBox box = Box("Thiss is a tset.");
			Dialog(box).Check();
			// OnGotFocus is protected, so it is invoked by reflection as if the user had moved
			// into the box; the dialog then pauses, showing Resume on the ignore button and
			// disabling Change.
			typeof(Control).GetMethod("OnGotFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
			Assert.Equal("Resume", Ui.Find(Gui(), "ignoreButton").Text);
			Assert.False(Ui.Find(Gui(), "changeButton").Enabled);

			// The text is edited during the pause; Resume goes on with the new text, so the next
			// stop is "tsett" and Thiss is no longer flagged.
			box.Text = "This is a tsett.";
			Ui.Click(Gui(), "ignoreButton");
			Ui.WhenMessage("complete", "OK", messages);
			Answer("tsett", null, "ignoreButton");
			Assert.Single(messages);
		}

		[Theory]
		[InlineData(SuggestionsMethodType.PhoneticSuggestions)]
		[InlineData(SuggestionsMethodType.HashingSuggestions)]
		public void DialogAsksTheEngineForTheChosenSuggestions(SuggestionsMethodType method)
		{
			RapidSpellDialog dialog = Dialog(Box("A tset."));
			dialog.SuggestionsMethod = method;
			dialog.Check();
			// The value Ui.Field gives for the engine's "suggestionsMethod" must equal the method
			// chosen on the dialog.
			Assert.Equal(method, Ui.Field<SuggestionsMethodType>(dialog.CheckerEngine, "suggestionsMethod"));
		}
	}
}
