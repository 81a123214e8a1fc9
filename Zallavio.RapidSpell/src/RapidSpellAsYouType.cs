using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Checks a text box as the user types: each misspelt word is underlined, and a right-click
	/// on one offers its suggestions, Ignore All and Add.
	/// </summary>
	[
	ToolboxBitmap(typeof(System.Drawing.Bitmap)),
	ToolboxItem(true),
	DesignTimeVisible(true),
	Designer(typeof(System.ComponentModel.Design.ComponentDesigner))]
	public class RapidSpellAsYouType : System.ComponentModel.Component
	{
		private const int WM_PAINT = 0x000F;
		private const int WM_DESTROY = 0x0002;
		/// <summary>
		/// The most suggestions the right-click menu lists.
		/// </summary>
		private const int MenuSuggestions = 8;

		private ICheckerEngine checker = new RapidSpellChecker();
		private IAYTTextBox textComponent;
		private TextBoxUtilityAdapter tbu;
		private Painter painter;
		private Timer checkTimer = new Timer();
		/// <summary>
		/// The misspelt words of the text as last checked; emptied when the text changes.
		/// </summary>
		private ArrayList badWords = new ArrayList();
		private bool checkAsYouType = true;
		private bool separateHyphenWords;
		private SuggestionsMethodType suggestionsMethod = SuggestionsMethodType.HashingSuggestions;
		private string userDictionaryFile;
		private LanguageType guiLanguage;
		private string ignoreAllMenuText = "Ignore All";
		private string addMenuText = "Add";
		private bool showAddMenuOption = true;
		private bool showSuggestionsContextMenu = true;
		private Color underlineColor = Color.Red;
		private UnderlineStyle underlineStyle = UnderlineStyle.Wavy;

		public RapidSpellAsYouType()
		{
			painter = new Painter(this);
			checkTimer.Interval = 300;
			checkTimer.Tick += new EventHandler(CheckTimerTick);
		}

		public RapidSpellAsYouType(IContainer container)
			: this()
		{
			container.Add(this);
		}

		public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e);
		public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);

		/// <summary>
		/// Fired when the user ignores all instances of a word.
		/// </summary>
		[DescriptionAttribute("Fired when the user ignores all instances of a word.")]
		public event WordIgnoredEventHandler WordIgnored;

		/// <summary>
		/// Fired when the user adds a word to the user dictionary.
		/// </summary>
		[DescriptionAttribute("Fired when the user adds a word to the user dictionary.")]
		public event WordAddedEventHandler WordAdded;

		/// <summary>
		/// The checker engine this component uses.
		/// </summary>
		[BrowsableAttribute(false)]
		public ICheckerEngine RapidSpellChecker
		{
			get { return checker; }
		}

		/// <summary>
		/// The text box to check.
		/// </summary>
		[
		DescriptionAttribute("The text box to check."),
		CategoryAttribute("Behavior")
		]
		public IAYTTextBox TextComponent
		{
			get { return textComponent; }
			set
			{
				if (textComponent != null)
				{
					textComponent.TextChanged -= new EventHandler(TextComponentChanged);
					textComponent.MouseDown -= new MouseEventHandler(TextComponentMouseDown);
				}
				textComponent = value;
				tbu = null;
				if (value != null)
				{
					value.TextChanged += new EventHandler(TextComponentChanged);
					value.MouseDown += new MouseEventHandler(TextComponentMouseDown);
					TextComponentChanged(value, EventArgs.Empty);
				}
			}
		}

		[
		DescriptionAttribute("Whether to check the text while the user types."),
		CategoryAttribute("Behavior")
		]
		public bool CheckAsYouType
		{
			get { return checkAsYouType; }
			set { checkAsYouType = value; }
		}

		[CategoryAttribute("Behavior")]
		public bool CheckCompoundWords
		{
			get { return checker.CheckCompoundWords; }
			set { checker.CheckCompoundWords = value; }
		}

		[CategoryAttribute("Advanced")]
		public int ConsiderationRange
		{
			get { return checker.GetConsiderationRange(); }
			set { checker.SetConsiderationRange(value); }
		}

		[CategoryAttribute("Behavior")]
		public string DictFilePath
		{
			get { return checker.DictFilePath; }
			set { checker.DictFilePath = value; }
		}

		/// <summary>
		/// The language of the menu texts that are left at their built-in English values.
		/// </summary>
		[CategoryAttribute("Appearance")]
		public LanguageType GUILanguage
		{
			get { return guiLanguage; }
			set { guiLanguage = value; }
		}

		[CategoryAttribute("Behavior")]
		public bool IgnoreCapitalizedWords
		{
			get { return checker.GetIgnoreCapitalizedWords(); }
			set { checker.SetIgnoreCapitalizedWords(value); }
		}

		[CategoryAttribute("Behavior")]
		public bool IgnoreWordsWithDigits
		{
			get { return checker.IgnoreWordsWithDigits; }
			set { checker.IgnoreWordsWithDigits = value; }
		}

		[CategoryAttribute("Behavior")]
		public bool IncludeUserDictionaryInSuggestions
		{
			get { return checker.GetIncludeUserDictionaryInSuggestions(); }
			set { checker.SetIncludeUserDictionaryInSuggestions(value); }
		}

		[CategoryAttribute("Behavior")]
		public LanguageType LanguageParser
		{
			get { return checker.LanguageParser; }
			set { checker.LanguageParser = value; }
		}

		[CategoryAttribute("Advanced")]
		public bool LookIntoHyphenatedText
		{
			get { return checker.LookIntoHyphenatedText; }
			set { checker.LookIntoHyphenatedText = value; }
		}

		[CategoryAttribute("Behavior")]
		public bool SeparateHyphenWords
		{
			get { return separateHyphenWords; }
			set
			{
				separateHyphenWords = value;
				checker.SetSeparateHyphenWords(value);
			}
		}

		[CategoryAttribute("Behavior")]
		public SuggestionsMethodType SuggestionsMethod
		{
			get { return suggestionsMethod; }
			set
			{
				suggestionsMethod = value;
				checker.SetSuggestionsMethod((int)value);
			}
		}

		[CategoryAttribute("Behavior")]
		public bool SuggestSplitWords
		{
			get { return checker.SuggestSplitWords; }
			set { checker.SuggestSplitWords = value; }
		}

		/// <summary>
		/// (Optional) The user dictionary file path that Add writes to; created when missing.
		/// </summary>
		[CategoryAttribute("Behavior")]
		public string UserDictionaryFile
		{
			get { return userDictionaryFile; }
			set
			{
				userDictionaryFile = value;
				checker.SetUserDictionary(value);
			}
		}

		[CategoryAttribute("Appearance")]
		public string IgnoreAllMenuText
		{
			get { return ignoreAllMenuText; }
			set { ignoreAllMenuText = value; }
		}

		[CategoryAttribute("Appearance")]
		public string AddMenuText
		{
			get { return addMenuText; }
			set { addMenuText = value; }
		}

		[
		DescriptionAttribute("Whether the right-click menu offers to add the word to the user dictionary."),
		CategoryAttribute("Behavior")
		]
		public bool ShowAddMenuOption
		{
			get { return showAddMenuOption; }
			set { showAddMenuOption = value; }
		}

		[
		DescriptionAttribute("Whether a right-click on a misspelt word shows the suggestions menu."),
		CategoryAttribute("Behavior")
		]
		public bool ShowSuggestionsContextMenu
		{
			get { return showSuggestionsContextMenu; }
			set { showSuggestionsContextMenu = value; }
		}

		[CategoryAttribute("Appearance")]
		public Color UnderlineColor
		{
			get { return underlineColor; }
			set { underlineColor = value; }
		}

		[CategoryAttribute("Appearance")]
		public UnderlineStyle UnderlineStyle
		{
			get { return underlineStyle; }
			set { underlineStyle = value; }
		}

		/// <summary>
		/// Checks the whole text now and redraws the underlines.
		/// </summary>
		public void ForceCheckAll()
		{
			checkTimer.Stop();
			badWords.Clear();
			if (textComponent == null || textComponent.IsDisposed)
				return;
			checker.Check(textComponent.Text);
			BadWord bad;
			while ((bad = checker.NextBadWord()) != null)
				badWords.Add(bad);
			RepaintUnderlines();
		}

		/// <summary>
		/// Has the text box repaint, with the underlines drawn over it. It may be called from any
		/// thread.
		/// </summary>
		public void RepaintUnderlines()
		{
			if (textComponent == null || textComponent.IsDisposed)
				return;
			Control box = Control.FromHandle(textComponent.Handle);
			if (box.InvokeRequired)
			{
				box.BeginInvoke(new MethodInvoker(RepaintUnderlines));
				return;
			}
			if (painter.Handle != textComponent.Handle)
			{
				painter.ReleaseHandle();
				painter.AssignHandle(textComponent.Handle);
			}
			box.Invalidate();
		}

		private void CheckTimerTick(object sender, EventArgs e)
		{
			ForceCheckAll();
		}

		private void TextComponentChanged(object sender, EventArgs e)
		{
			badWords.Clear();
			checkTimer.Stop();
			if (checkAsYouType)
				checkTimer.Start();
		}

		private TextBoxUtilityAdapter Tbu
		{
			get
			{
				if (tbu == null)
					tbu = textComponent.GetTBU();
				return tbu;
			}
		}

		/// <summary>
		/// A right-click on a misspelt word puts the suggestions menu (when shown at all) on the
		/// text box, which shows it; elsewhere the box's default menu is put back.
		/// </summary>
		private void TextComponentMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			int index = Tbu.GetCharIndexFromPos(e.Location);
			foreach (BadWord bad in badWords)
			{
				if (showSuggestionsContextMenu && index >= bad.StartIndex && index < bad.EndIndex)
				{
					textComponent.ContextMenu = SuggestionsMenu(bad);
					return;
				}
			}
			textComponent.ContextMenu = textComponent.DefaultContextMenu;
		}

		private ContextMenu SuggestionsMenu(BadWord bad)
		{
			ContextMenu menu = new ContextMenu();
			checker.Check(bad.Word);
			checker.NextBadWord();
			ArrayList suggestions = checker.FindSuggestions();
			for (int i = 0; i < suggestions.Count && i < MenuSuggestions; i++)
			{
				string suggestion = (string)suggestions[i];
				menu.MenuItems.Add(suggestion, delegate { ReplaceWord(bad, suggestion); });
			}
			if (suggestions.Count == 0)
				menu.MenuItems.Add(CultureText.Get("No Suggestions.", guiLanguage)).Enabled = false;
			menu.MenuItems.Add("-");
			menu.MenuItems.Add(CultureText.Get(ignoreAllMenuText, guiLanguage), delegate
			{
				checker.IgnoreAll(bad.Word);
				if (WordIgnored != null)
					WordIgnored(this, new WordIgnoredEventArgs(bad, true));
				ForceCheckAll();
			});
			if (showAddMenuOption)
				menu.MenuItems.Add(CultureText.Get(addMenuText, guiLanguage), delegate
				{
					checker.AddWord(bad.Word);
					if (WordAdded != null)
						WordAdded(this, new WordAddedEventArgs(bad));
					ForceCheckAll();
				});
			return menu;
		}

		private void ReplaceWord(BadWord bad, string newWord)
		{
			textComponent.SelectionStart = bad.StartIndex;
			textComponent.SelectionLength = bad.EndIndex - bad.StartIndex;
			textComponent.SelectedText = newWord;
		}

		/// <summary>
		/// Draws the underlines straight onto the text box, after it has painted itself.
		/// </summary>
		private void DrawUnderlines()
		{
			if (badWords.Count == 0 || textComponent == null || textComponent.IsDisposed)
				return;
			using (Graphics g = Graphics.FromHwnd(textComponent.Handle))
			using (Pen pen = new Pen(underlineColor))
			{
				foreach (BadWord bad in badWords)
				{
					Point from = Tbu.GetPosFromCharIndex(bad.StartIndex);
					Point to = Tbu.GetPosFromCharIndex(bad.EndIndex);
					if (to.Y == from.Y)
						DrawUnderline(g, pen, from.X, to.X, from.Y + Tbu.LineHeight + 1);
				}
			}
		}

		/// <summary>
		/// Single and ThinBar draw one line, Double two, Bar a thick one; the wavy styles draw a
		/// zigzag (ThinWavy a flat one).
		/// </summary>
		private void DrawUnderline(Graphics g, Pen pen, int x1, int x2, int y)
		{
			switch (underlineStyle)
			{
				case UnderlineStyle.Single:
				case UnderlineStyle.ThinBar:
					g.DrawLine(pen, x1, y, x2, y);
					break;
				case UnderlineStyle.Double:
					g.DrawLine(pen, x1, y, x2, y);
					g.DrawLine(pen, x1, y - 2, x2, y - 2);
					break;
				case UnderlineStyle.Bar:
					using (Brush brush = new SolidBrush(pen.Color))
						g.FillRectangle(brush, x1, y - 1, x2 - x1, 2);
					break;
				default:
					int height = underlineStyle == UnderlineStyle.ThinWavy ? 1 : 2;
					ArrayList points = new ArrayList();
					for (int x = x1; x <= x2; x += 2)
						points.Add(new Point(x, (x - x1) % 4 == 0 ? y : y - height));
					if (points.Count > 1)
						g.DrawLines(pen, (Point[])points.ToArray(typeof(Point)));
					break;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				checkTimer.Dispose();
				painter.ReleaseHandle();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Receives the text box's messages, to draw the underlines after each paint.
		/// </summary>
		private class Painter : NativeWindow
		{
			private RapidSpellAsYouType owner;

			public Painter(RapidSpellAsYouType owner)
			{
				this.owner = owner;
			}

			protected override void WndProc(ref Message m)
			{
				base.WndProc(ref m);
				if (m.Msg == WM_PAINT)
					owner.DrawUnderlines();
				else if (m.Msg == WM_DESTROY)
					ReleaseHandle();
			}
		}
	}
}
