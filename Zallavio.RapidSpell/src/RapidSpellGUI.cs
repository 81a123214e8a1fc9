using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// The spell check dialog: it shows each misspelt word of a text component in its context,
	/// with suggestions, and writes the user's changes back into the component.
	/// </summary>
	public class RapidSpellGUI : Form, IUserInterfaceForm
	{
		public const int PHONETIC_SUGGESTIONS = 0;
		public const int HASHING_SUGGESTIONS = 1;

		/// <summary>
		/// How many characters of text the dialog shows on each side of the misspelt word.
		/// </summary>
		private const int ContextLength = 40;

		public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);
		public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e);
		public delegate void WordChangedEventHandler(object sender, WordChangedEventArgs e);
		public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);

		public event SpellCheckEventHandler SpellCheckStarted;
		public event SpellCheckEventHandler SpellCheckFinished;
		public event WordIgnoredEventHandler WordIgnored;
		public event WordChangedEventHandler WordChanged;
		public event WordAddedEventHandler WordAdded;

		private ICheckerEngine checker;
		private ISpellCheckableTextComponent component;
		private bool componentHideSelection;
		private BadWord badWord;
		/// <summary>
		/// Words the user chose Change All for, with their new words.
		/// </summary>
		private Hashtable changeAllWords = new Hashtable();
		private bool checking;
		/// <summary>
		/// Set when the user clicks into the checked text while the dialog is open; Resume then
		/// goes on from the text as the user left it.
		/// </summary>
		private bool paused;
		private bool cancelled;
		private bool showFinishedMessageBox = true;
		private bool separateHyphenWords;
		private bool modalMode;
		private IWin32Window modalOwner;
		private bool disposeAtEnd = true;
		private bool queryTextBoxMultiline;
		private LanguageType guiLanguage;

		private Label notInDictionaryLabel;
		private RichTextBox contextBox;
		private Label suggestionsLabel;
		private TextBox changeToBox;
		private ListBox suggestionsList;
		private Button ignoreButton;
		private Button ignoreAllButton;
		private Button addButton;
		private Button changeButton;
		private Button changeAllButton;
		private Button cancelButton;

		public RapidSpellGUI()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(420, 250);

			notInDictionaryLabel = new Label();
			notInDictionaryLabel.Bounds = new Rectangle(8, 8, 300, 16);
			contextBox = new RichTextBox();
			contextBox.Name = "contextBox";
			contextBox.Bounds = new Rectangle(8, 26, 300, 60);
			contextBox.ReadOnly = true;
			contextBox.TabStop = false;
			contextBox.BackColor = SystemColors.Window;
			// The box's handle is made at once, as marking the word's colour needs it.
			IntPtr contextHandle = contextBox.Handle;
			suggestionsLabel = new Label();
			suggestionsLabel.Bounds = new Rectangle(8, 94, 300, 16);
			changeToBox = new TextBox();
			changeToBox.Name = "changeToBox";
			changeToBox.Bounds = new Rectangle(8, 112, 300, 20);
			suggestionsList = new ListBox();
			suggestionsList.Name = "suggestionsList";
			suggestionsList.Bounds = new Rectangle(8, 136, 300, 106);
			suggestionsList.BackColor = SystemColors.Window;
			suggestionsList.SelectedIndexChanged += new EventHandler(SuggestionSelected);
			suggestionsList.DoubleClick += new EventHandler(ChangeClick);
			Controls.AddRange(new Control[] { notInDictionaryLabel, contextBox, suggestionsLabel, changeToBox, suggestionsList });

			ignoreButton = AddButton("ignoreButton", 8, new EventHandler(IgnoreClick));
			ignoreAllButton = AddButton("ignoreAllButton", 36, new EventHandler(IgnoreAllClick));
			addButton = AddButton("addButton", 64, new EventHandler(AddClick));
			changeButton = AddButton("changeButton", 112, new EventHandler(ChangeClick));
			changeAllButton = AddButton("changeAllButton", 140, new EventHandler(ChangeAllClick));
			cancelButton = AddButton("cancelButton", 218, new EventHandler(CancelClick));
			AcceptButton = changeButton;
			CancelButton = cancelButton;

			new DialogTexts().ApplyToRSGUI(this);
		}

		private Button AddButton(string name, int y, EventHandler click)
		{
			Button button = new Button();
			button.Name = name;
			button.Bounds = new Rectangle(316, y, 96, 24);
			button.Click += click;
			Controls.Add(button);
			return button;
		}

		public ICheckerEngine CheckerEngine
		{
			get
			{
				if (checker == null)
					checker = new RapidSpellChecker();
				return checker;
			}
			set { checker = value; }
		}

		// The dialog's texts (see DialogTexts); shown in GUILanguage when they are built-in ones.
		public string IgnoreButtonText { get; set; }
		public string IgnoreAllButtonText { get; set; }
		public string ChangeButtonText { get; set; }
		public string ChangeAllButtonText { get; set; }
		public string AddButtonText { get; set; }
		public string CancelButtonText { get; set; }
		public string FindSuggestionsLabelText { get; set; }
		public string FindingSuggestionsLabelText { get; set; }
		public string RemoveDuplicateWordText { get; set; }
		public string NoSuggestionsText { get; set; }
		public string NotInDictionaryLabelText { get; set; }
		public string InDictionaryLabelText { get; set; }
		public string SuggestionsLabelText { get; set; }
		public string FinishedCheckingSelectionPopUpText { get; set; }
		public string FinishedCheckingSelectionPopUpTitle { get; set; }
		public string CheckCompletePopUpText { get; set; }
		public string CheckCompletePopUpTitle { get; set; }
		public string CheckingSpellingText { get; set; }
		public string ResumeButtonText { get; set; }
		public string DialogTitleText { get; set; }

		public LanguageType GUILanguage
		{
			get { return guiLanguage; }
			set { guiLanguage = value; }
		}

		// Settings of the checker engine.
		public void SetSuggestionsMethod(int method)
		{
			CheckerEngine.SetSuggestionsMethod(method);
		}

		public bool CheckCompoundWords
		{
			get { return CheckerEngine.CheckCompoundWords; }
			set { CheckerEngine.CheckCompoundWords = value; }
		}

		public bool IgnoreWordsWithDigits
		{
			get { return CheckerEngine.IgnoreWordsWithDigits; }
			set { CheckerEngine.IgnoreWordsWithDigits = value; }
		}

		public bool SuggestSplitWords
		{
			get { return CheckerEngine.SuggestSplitWords; }
			set { CheckerEngine.SuggestSplitWords = value; }
		}

		public bool WarnDuplicates
		{
			get { return CheckerEngine.WarnDuplicates; }
			set { CheckerEngine.WarnDuplicates = value; }
		}

		public string DictFilePath
		{
			get { return CheckerEngine.DictFilePath; }
			set { CheckerEngine.DictFilePath = value; }
		}

		public LanguageType LanguageParser
		{
			get { return CheckerEngine.LanguageParser; }
			set { CheckerEngine.LanguageParser = value; }
		}

		public bool LookIntoHyphenatedText
		{
			get { return CheckerEngine.LookIntoHyphenatedText; }
			set { CheckerEngine.LookIntoHyphenatedText = value; }
		}

		public bool IgnoreXML
		{
			get { return CheckerEngine.IgnoreXML; }
			set { CheckerEngine.IgnoreXML = value; }
		}

		public void SetSeparateHyphenWords(bool f)
		{
			separateHyphenWords = f;
			CheckerEngine.SetSeparateHyphenWords(f);
		}

		public bool GetSeparateHyphenWords()
		{
			return separateHyphenWords;
		}

		public void SetIncludeUserDictionaryInSuggestions(bool v)
		{
			CheckerEngine.SetIncludeUserDictionaryInSuggestions(v);
		}

		public bool GetIncludeUserDictionaryInSuggestions()
		{
			return CheckerEngine.GetIncludeUserDictionaryInSuggestions();
		}

		public void SetIgnoreCapitalizedWords(bool v)
		{
			CheckerEngine.SetIgnoreCapitalizedWords(v);
		}

		public bool GetIgnoreCapitalizedWords()
		{
			return CheckerEngine.GetIgnoreCapitalizedWords();
		}

		public void SetConsiderationRange(int w)
		{
			CheckerEngine.SetConsiderationRange(w);
		}

		public int GetConsiderationRange()
		{
			return CheckerEngine.GetConsiderationRange();
		}

		/// <summary>
		/// The user dictionary file that Add writes to; created when missing.
		/// </summary>
		public void SetUserDictionaryFile(string userDictionaryFile)
		{
			CheckerEngine.SetUserDictionary(userDictionaryFile);
		}

		public void SetUserDictionary(UserDictionary userDictionary)
		{
			CheckerEngine.SetUserDictionary(userDictionary);
		}

		// How the dialog runs.
		/// <summary>
		/// Whether Check shows the dialog modally (it returns when the check ends).
		/// </summary>
		public bool ModalMode
		{
			get { return modalMode; }
			set { modalMode = value; }
		}

		/// <summary>
		/// The owner of the dialog when it is shown modally.
		/// </summary>
		public IWin32Window ModalOwner
		{
			get { return modalOwner; }
			set { modalOwner = value; }
		}

		/// <summary>
		/// Whether the dialog disposes itself when a check ends; false keeps it for the next one.
		/// </summary>
		public bool DisposeAtEnd
		{
			get { return disposeAtEnd; }
			set { disposeAtEnd = value; }
		}

		/// <summary>
		/// Whether the user cancelled the last check.
		/// </summary>
		public bool Cancelled
		{
			get { return cancelled; }
		}

		/// <summary>
		/// Kept for callers that lay the dialog out in rows; the context box always wraps.
		/// </summary>
		public bool QueryTextBoxMultiline
		{
			get { return queryTextBoxMultiline; }
			set { queryTextBoxMultiline = value; }
		}

		public void SetShowFinishedMessageBox(bool b)
		{
			showFinishedMessageBox = b;
		}

		public bool IsShowFinishedMessageBox()
		{
			return showFinishedMessageBox;
		}

		public void SetTextComponentToCheck(TextBoxBase textComponent)
		{
			component = new TextComponentProxy(textComponent);
		}

		public void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent)
		{
			component = textComponent;
		}

		public void Check(TextBoxBase textComponent)
		{
			SetTextComponentToCheck(textComponent);
			Check();
		}

		public void Check(ISpellCheckableTextComponent textComponent)
		{
			SetTextComponentToCheck(textComponent);
			Check();
		}

		/// <summary>
		/// Checks the text component. The dialog shows only when there is a misspelt word; in
		/// ModalMode this returns when the check ends.
		/// </summary>
		public void Check()
		{
			checking = true;
			paused = false;
			cancelled = false;
			UpdateControls();
			componentHideSelection = component.HideSelection;
			component.HideSelection = false;
			component.GotFocus += new EventHandler(ComponentGotFocus);
			CheckerEngine.Check(component.Text);
			if (SpellCheckStarted != null)
				SpellCheckStarted(this, new SpellCheckEventArgs(false));
			if (!NextBadWord())
			{
				checking = false;
				End();
			}
			else if (modalMode)
			{
				ShowDialog(modalOwner);
				End();
			}
			else
				Show();
		}

		/// <summary>
		/// Hides and disposes the dialog.
		/// </summary>
		public void Remove()
		{
			Hide();
			Dispose();
		}

		/// <summary>
		/// Finds the next misspelt word and shows it; words chosen for Change All are changed on
		/// the way. Gives false at the end of the text.
		/// </summary>
		private bool NextBadWord()
		{
			BadWord bad;
			while ((bad = CheckerEngine.NextBadWord()) != null)
			{
				string newWord = (string)changeAllWords[bad.Word];
				if (newWord == null)
				{
					ShowBadWord(bad);
					return true;
				}
				Replace(bad, newWord);
				if (WordChanged != null)
					WordChanged(this, new WordChangedEventArgs(bad, newWord, true));
			}
			return false;
		}

		private void ShowBadWord(BadWord bad)
		{
			badWord = bad;
			component.SelectionStart = bad.StartIndex;
			component.SelectionLength = bad.EndIndex - bad.StartIndex;
			component.ScrollToCaret();

			string text = component.Text;
			int from = Math.Max(0, bad.StartIndex - ContextLength);
			int to = Math.Min(text.Length, bad.EndIndex + ContextLength);
			contextBox.Text = text.Substring(from, to - from).Replace('\r', ' ').Replace('\n', ' ');
			contextBox.SelectAll();
			contextBox.SelectionColor = contextBox.ForeColor;
			contextBox.Select(bad.StartIndex - from, bad.EndIndex - bad.StartIndex);
			contextBox.SelectionColor = Color.Red;
			contextBox.Select(0, 0);

			suggestionsLabel.Text = T(FindingSuggestionsLabelText);
			suggestionsLabel.Refresh();
			ArrayList suggestions = CheckerEngine.FindSuggestions();
			suggestionsLabel.Text = T(SuggestionsLabelText);
			suggestionsList.Items.Clear();
			suggestionsList.Enabled = suggestions.Count > 0;
			// A word that is in the dictionary was flagged as a repeat; Change removes it.
			if (CheckerEngine.LookUp(bad.Word))
			{
				suggestionsList.Items.Add(T(RemoveDuplicateWordText));
				changeToBox.Text = "";
			}
			else if (suggestions.Count == 0)
			{
				suggestionsList.Items.Add(T(NoSuggestionsText));
				changeToBox.Text = bad.Word;
			}
			else
			{
				suggestionsList.Items.AddRange(suggestions.ToArray());
				suggestionsList.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Writes the new word over the bad word in the component, and has the engine go on
		/// after it. An empty new word also removes the spaces before the bad word.
		/// </summary>
		private void Replace(BadWord bad, string newWord)
		{
			int start = bad.StartIndex;
			if (newWord.Length == 0)
				while (start > 0 && component.Text[start - 1] == ' ')
					start--;
			component.SelectionStart = start;
			component.SelectionLength = bad.EndIndex - start;
			component.SelectedText = newWord;
			CheckerEngine.Check(component.Text);
			CheckerEngine.SetPosition(start + newWord.Length);
		}

		/// <summary>
		/// Goes on to the next misspelt word, or ends the check.
		/// </summary>
		private void Next()
		{
			if (!NextBadWord())
				Finish(false);
		}

		/// <summary>
		/// Closes the dialog at the end of a check; End follows (in ModalMode once ShowDialog
		/// has returned).
		/// </summary>
		private void Finish(bool cancel)
		{
			checking = false;
			cancelled = cancel;
			if (modalMode)
				DialogResult = DialogResult.OK;
			else
			{
				Hide();
				End();
			}
		}

		/// <summary>
		/// Shows the finished box (unless cancelled), raises SpellCheckFinished and disposes the
		/// dialog when DisposeAtEnd or cancelled (a cancelled dialog is not reused). A listener
		/// may start the next check on this dialog.
		/// </summary>
		private void End()
		{
			component.GotFocus -= new EventHandler(ComponentGotFocus);
			component.HideSelection = componentHideSelection;
			if (showFinishedMessageBox && !cancelled)
				MessageBox.Show(T(CheckCompletePopUpText), T(CheckCompletePopUpTitle),
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			bool dispose = disposeAtEnd || cancelled;
			if (SpellCheckFinished != null)
				SpellCheckFinished(this, new SpellCheckEventArgs(cancelled));
			if (dispose)
				Dispose();
		}

		/// <summary>
		/// A built-in text in GUILanguage; a text the user set stays as it is.
		/// </summary>
		private string T(string text)
		{
			return CultureText.Get(text, guiLanguage);
		}

		private void UpdateControls()
		{
			Text = T(DialogTitleText);
			notInDictionaryLabel.Text = T(NotInDictionaryLabelText);
			suggestionsLabel.Text = T(SuggestionsLabelText);
			ignoreButton.Text = T(paused ? ResumeButtonText : IgnoreButtonText);
			ignoreAllButton.Text = T(IgnoreAllButtonText);
			addButton.Text = T(AddButtonText);
			changeButton.Text = T(ChangeButtonText);
			changeAllButton.Text = T(ChangeAllButtonText);
			cancelButton.Text = T(CancelButtonText);
			ignoreAllButton.Enabled = addButton.Enabled = changeButton.Enabled = changeAllButton.Enabled = !paused;
		}

		/// <summary>
		/// (-1,-1), the caller's "no position", centres the dialog.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (Location == new Point(-1, -1))
				CenterToScreen();
		}

		/// <summary>
		/// Closing the dialog during a check cancels it. A modal dialog closes and Check ends it;
		/// otherwise the dialog stays and the cancel runs after this message.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (!checking || e.Cancel)
				return;
			if (modalMode)
			{
				checking = false;
				cancelled = true;
			}
			else
			{
				e.Cancel = true;
				BeginInvoke(new EventHandler(CancelClick), this, EventArgs.Empty);
			}
		}

		private void ComponentGotFocus(object sender, EventArgs e)
		{
			if (checking && !modalMode)
			{
				paused = true;
				UpdateControls();
			}
		}

		private void SuggestionSelected(object sender, EventArgs e)
		{
			if (suggestionsList.Enabled && suggestionsList.SelectedItem != null)
				changeToBox.Text = (string)suggestionsList.SelectedItem;
		}

		/// <summary>
		/// Ignore, or Resume after the user worked in the text: the check goes on from the bad
		/// word's place in the text as it is now.
		/// </summary>
		private void IgnoreClick(object sender, EventArgs e)
		{
			if (paused)
			{
				paused = false;
				UpdateControls();
				CheckerEngine.Check(component.Text);
				CheckerEngine.SetPosition(badWord.StartIndex);
			}
			else if (WordIgnored != null)
				WordIgnored(this, new WordIgnoredEventArgs(badWord, false));
			Next();
		}

		private void IgnoreAllClick(object sender, EventArgs e)
		{
			CheckerEngine.IgnoreAll(badWord.Word);
			if (WordIgnored != null)
				WordIgnored(this, new WordIgnoredEventArgs(badWord, true));
			Next();
		}

		private void AddClick(object sender, EventArgs e)
		{
			CheckerEngine.AddWord(badWord.Word);
			if (WordAdded != null)
				WordAdded(this, new WordAddedEventArgs(badWord));
			Next();
		}

		private void ChangeClick(object sender, EventArgs e)
		{
			if (!changeButton.Enabled)
				return;
			string newWord = changeToBox.Text;
			Replace(badWord, newWord);
			if (WordChanged != null)
				WordChanged(this, new WordChangedEventArgs(badWord, newWord, false));
			Next();
		}

		private void ChangeAllClick(object sender, EventArgs e)
		{
			changeAllWords[badWord.Word] = changeToBox.Text;
			Replace(badWord, changeToBox.Text);
			if (WordChanged != null)
				WordChanged(this, new WordChangedEventArgs(badWord, changeToBox.Text, true));
			Next();
		}

		private void CancelClick(object sender, EventArgs e)
		{
			Finish(true);
		}
	}
}
