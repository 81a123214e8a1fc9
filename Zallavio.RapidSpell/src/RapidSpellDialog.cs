using System;
using System.Windows.Forms;
using System.Drawing;

using System.ComponentModel;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Spell checks one or more text components through a dialog.
	/// </summary>
	[
	ToolboxBitmap(typeof(System.Drawing.Bitmap)),
	ToolboxItem(true),
	DesignTimeVisible(true),
	Designer(typeof(System.ComponentModel.Design.ComponentDesigner))]
	public class RapidSpellDialog : System.ComponentModel.Component
	{
		private IUserInterfaceForm rs;
		private ICheckerEngine theSpellChecker;
		private LanguageType guiLanguage;
		private LanguageType languageParser;
		private System.Windows.Forms.TextBoxBase referenceTextBoxBase;
		private SuggestionsMethodType suggestionsMethod;
		private string userDictionaryFile;
		private string dictFilePath;
		private bool separateHyphenWords;
		private bool ignoreXML;
		private bool showFinishedBoxAtEnd;
		private bool includeUserDictionaryInSuggestions;
		private bool ignoreCapitalizedWords;
		private bool lookIntoHyphenatedText;
		private bool modal;
		private bool warnDuplicates;
		private bool minimizeBox;
		private bool topMost;
		private bool topLevel = true;
		private bool queryTextBoxMultiline;
		private System.Windows.Forms.Form mdiParent;
		private System.Drawing.Icon icon;
		private bool showInTaskBar;
		private Control parent;
		private int considerationRange = 20;
		/// <summary>
		/// Index into textComponents of the component being checked. It is 0 between runs.
		/// </summary>
		private int cptr = 0;
		private bool origShowMessage = false;
		/// <summary>
		/// (-1,-1) means no dialog position has been saved yet.
		/// </summary>
		private Point guiLoc = new Point(-1,-1);
		private TextBoxBase[] refComponentsToCheck;
		private ISpellCheckableTextComponent[] textComponents;
		private bool ignoreWordsWithDigits;
		private IWin32Window modalOwner;
		private bool checkCompoundWords;
		private bool suggestSplitWords;
		private bool alwaysShowDialog;
		private Point dialogLocation = new Point(-1,-1);
		private DialogTexts texts = new DialogTexts();
		private IUserInterfaceFormProvider userInterfaceFormProvider = new DefaultUserInterfaceFormProvider();
		private bool isChecking3rdParty = false;
		
		private class DefaultUserInterfaceFormProvider : IUserInterfaceFormProvider
		{
			public IUserInterfaceForm CreateUserInterfaceForm()
			{
				return new RapidSpellGUI();
			}
		}
		
		/// <summary>
		/// Gets or sets the user interface provider to use for getting instances of UI used
		/// in spell checking.
		/// </summary>
		[BrowsableAttribute(false)]
		public IUserInterfaceFormProvider UserInterfaceFormProvider
		{
			get
			{
				return userInterfaceFormProvider;
			}
			set
			{
				userInterfaceFormProvider = value;
			}
		}
		
		
		/// <summary>
		/// Whether to show duplicate words as errors (eg. 'this is is an error').
		/// </summary>
		
		[
		DescriptionAttribute("Whether to show duplicate words as errors (eg. 'this is is an error')."),
		CategoryAttribute("Behavior")
		] 
		public bool WarnDuplicates
		{
			get { return warnDuplicates; }
			set { warnDuplicates = value; }
		}
		
		/// <summary>
		/// Texts. 
		/// </summary>
		[
		DescriptionAttribute("The UI texts."),
		CategoryAttribute("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public DialogTexts Texts
		{
			get{ return texts; }
			set{ texts = value; }
		}
		
		/// <summary>
		/// Whether to ignore words with numbers in them (eg. A10 or 7-11)
		/// </summary>
		[
		DescriptionAttribute("Whether to ignore words with numbers in them (eg. A10 or 7-11)."),
		CategoryAttribute("Behavior")
		]
		public bool IgnoreWordsWithDigits
		{
			get { return ignoreWordsWithDigits; }
			set { ignoreWordsWithDigits = value; }
		}
		
		/// <summary>
		/// Whether to show dialog even when there are no errors in the text box.
		///If set to false causes a spell check before opening the dialog, 
		///if there are no errors  a message box appears instead of the dialog.
		/// </summary>
		[
		DescriptionAttribute("Whether to show dialog even when there are no errors in the text box. "+
		                     "If set to false causes a spell check before opening the dialog, "+
		                     "if there are no errors a message box appears instead of the dialog."),
		CategoryAttribute("Behavior")
		]
		public bool AlwaysShowDialog
		{
			get { return alwaysShowDialog; }
			set { alwaysShowDialog = value; }
		}
		
		/// <summary>
		/// Where to show the dialog, if it is shown
		/// </summary>
		
		[
		DescriptionAttribute("Where to position dialog the first time it is opened."),
		CategoryAttribute("Appearance")
		]
		public Point Location
		{
			get{ return dialogLocation; }
			set{ dialogLocation = value; }
		}
		
		
		/// <summary>
		/// Whether the last text box is multiline (if so displays "not in dictionary" and 
		/// suggestions in new rows instead of a new column)
		/// </summary>
		
		[
		DescriptionAttribute("Whether 'not in dictionary' text box is multiline or single line."),
		CategoryAttribute("Appearance")
		]
		public bool QueryTextBoxMultiline
		{
			get{ return queryTextBoxMultiline; }
			set{ queryTextBoxMultiline = value; }
		}
		
		
		
		
		/// <summary>
		/// Gets or sets the current multiple document interface (MDI) parent form of this form.
		/// </summary>
		
		[
		DescriptionAttribute("Gets or sets the current multiple document interface (MDI) parent form of this form."),
		CategoryAttribute("Appearance")
		]
		public System.Windows.Forms.Form MdiParent
		{
			get{ return mdiParent; }
			set{mdiParent = value;}
		}
       
		
		[
		BrowsableAttribute(false)
		]
		public System.Windows.Forms.Control Parent
		{
			get{ return parent;}
			set{parent = value;}
		}
		
		
		/// <summary>
		/// Gets or sets a value indicating whether the form is displayed in the Windows taskbar.		
		/// </summary>
		[
		DescriptionAttribute("Gets or sets a value indicating whether the form is displayed in the Windows taskbar."),
		CategoryAttribute("Appearance")
		]
		public bool ShowInTaskbar
		{
			get{ return showInTaskBar;}
			set{ showInTaskBar = value;}
		}
		
		/// <summary>
		/// Gets or sets the checker engine to be used for spell checking.
		/// </summary>
		
		public ICheckerEngine CheckerEngine
		{
			// The engine is created lazily. Because the setter ignores null, this getter never
			// returns null.
			get
			{
				if(theSpellChecker == null)
					theSpellChecker = new RapidSpellChecker();
				return theSpellChecker;
			}
			set
			{
				if(value != null)
					theSpellChecker = value;
			}
		}
		
		
		/// <summary>
		/// Whether the spell checker will run modally. (Modal operation blocks the parent form).
		/// </summary>
		[
		DescriptionAttribute("Whether the spell checker will run modally. (Modal operation blocks the parent form)."),
		CategoryAttribute("Behavior")
		]
		public bool Modal
		{
			get{ return modal; }
            set{ modal = value; }
		}
		
		
		[
		DescriptionAttribute("Whether the minimize button is displayed in the caption bar of the form."),
		CategoryAttribute("Appearance")
		]
		public bool MinimizeBox
		{
			get{ return minimizeBox; }
            set{ minimizeBox = value; }
		}
		
		[
		DescriptionAttribute("Whether the form is 'always on top'."),
		CategoryAttribute("Appearance")
		]
		public bool TopMost
		{
			get{ return topMost; }
            set{ topMost = value; }
		}
		

		
		[
		DescriptionAttribute("Whether to display the form as a top-level window."),
		CategoryAttribute("Appearance")
		]
		public bool TopLevel
		{
			get{ return topLevel; }
            set{ topLevel = value; }
		}
		
		/// <summary>
		/// Gets or sets the icon for the form.
		/// </summary>
		[
		DescriptionAttribute("Gets or sets the icon for the form."),
		CategoryAttribute("Appearance")
		]
		public System.Drawing.Icon Icon
		{
			get{ return icon; }
			set{icon = value;}
		}
        
		/// <summary>
		/// A text component to spell check.
		/// </summary>
		[
		DescriptionAttribute("A text component to spell check."),
		CategoryAttribute("Behavior")
		]
		public TextBoxBase TextBoxBaseToCheck
		{
			get { return referenceTextBoxBase; }
			set
            {
            	// A single text box is wrapped in a one-element array and routed through
            	// TextBoxBasesToCheck so it gets a proxy. This also leaves third-party mode, so
            	// ThirdPartyTextComponentToCheck returns null.
            	TextBoxBase[] tbbs = new TextBoxBase[1];
            	tbbs[0] = value;
            	
                referenceTextBoxBase = value;
                TextBoxBasesToCheck = tbbs;  
                isChecking3rdParty = false;
            }
		}
        
        
        /// <summary>
		/// Owner of the checker form when it is shown modally
		/// </summary>
		[
		DescriptionAttribute("Owner of the checker form when it is shown modally"),
		CategoryAttribute("Behavior")
		]
		public IWin32Window ModalOwner
		{
			get{ return modalOwner; }
            set{ modalOwner = value; }
		}
		
		[
		BrowsableAttribute(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public TextBoxBase[] TextBoxBasesToCheck{
			get
            {
                return refComponentsToCheck;
            }
            set
            {
                if (value != null)
                {
                    refComponentsToCheck = value;
                    // Each text box is wrapped in a TextComponentProxy, and null entries stay
                    // null. Index i in textComponents matches index i here.
                    textComponents = new ISpellCheckableTextComponent[value.Length];
                    for (int i = 0; i < value.Length; i++)
                        if (refComponentsToCheck[i] != null)
                            textComponents[i] = new TextComponentProxy(refComponentsToCheck[i]);
                        else
                            textComponents[i] = null;
                }
                else refComponentsToCheck = null;
            }
		}
		
		
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		BrowsableAttribute(false)
		]
		public ISpellCheckableTextComponent[] ThirdPartyTextComponentsToCheck
		{
			get{ return textComponents; }
			set{ 
				// Null is ignored. This does not switch on third-party mode, so
				// ThirdPartyTextComponentToCheck still returns null.
				if(value != null)
					textComponents = value; 
			}
		}
        
        /// <summary>
		/// Whether to check for compound words, setting this to true is essential for
        /// languages such as German which allow for compound words.
		/// </summary>
		[
		DescriptionAttribute("Whether to check for compound words, setting this to true is essential for "+
                             "languages such as German which allow for compound words."),
		CategoryAttribute("Behavior")
		]
		public bool CheckCompoundWords
		{
			get{ return checkCompoundWords; }
			set{ checkCompoundWords = value; }
		}
        
        /// <summary>
		/// Whether to look for connected words in suggestions. Eg.myhouse -> my house
		/// </summary>
		[
		DescriptionAttribute("Whether to look for connected words in suggestions. Eg.myhouse -> my house"),
		CategoryAttribute("Behavior")
		]
		public bool SuggestSplitWords
		{
			get{ return suggestSplitWords; }
			set{ suggestSplitWords = value; }
		}
		
		/// <summary>
		/// A 3rd Party Component that this GUI will spell check.
		/// </summary>
		[
		DescriptionAttribute("A 3rd Party Component that this GUI will spell check."),
		CategoryAttribute("Behavior")
		]
		public ISpellCheckableTextComponent ThirdPartyTextComponentToCheck
		{
			// The first component is returned only while a single third-party component is being
			// checked.
			get { if(isChecking3rdParty){return textComponents[0];} else {return null;} }
			set 
			{
				try
				{
					// Null is ignored, so the previously set components stay in place.
					if(value != null)
					{
						textComponents = new ISpellCheckableTextComponent[1];
						textComponents[0] = value;
						isChecking3rdParty = true;
					}
				}
				catch(Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.Message);
				}
			}
		}


		/// <summary>
		/// The suggestions algorithm to use.
		/// </summary>
		[
		DescriptionAttribute("The suggestions algorithm to use."),
		CategoryAttribute("Behavior")
		]
		public SuggestionsMethodType SuggestionsMethod
		{
			get{ return suggestionsMethod; }
			set{ suggestionsMethod = value; }
		}

		
		/// <summary>
		/// (Optional) The user dictionary file path, if this file doesn't exist
		/// it will be created.
		/// </summary>
		[
		DescriptionAttribute("(Optional) The user dictionary file path, if this file doesn't exist "+
		                     "it will be created."),
		CategoryAttribute("Behavior")
		]
		public string UserDictionaryFile
		{
			get{ return userDictionaryFile; }
			set{ userDictionaryFile = value; }
		}
		
		/// <summary>
		/// Whether to treat hyphenated (-) words as separate words.
		/// </summary>
		[
		DescriptionAttribute("Whether to treat hyphenated (-) words as separate words."),
		CategoryAttribute("Behavior")
		]
		public bool SeparateHyphenWords
		{
			get{ return separateHyphenWords; }
			set{ separateHyphenWords = value; }
		}
		
		/// <summary>
		/// (Optional) The file path to the main dictionary .dict file to use.  This should 
		/// be set if the dictionary DLL should not be used. 
		/// </summary>
		[
		DescriptionAttribute("(Optional) The file path to the main dictionary .dict file to use.  "+
		                     "This should be set if the dictionary DLL should not be used."),
		CategoryAttribute("Behavior")
		]
		public string DictFilePath
		{
			get{ return dictFilePath; }
			set{ dictFilePath = value; }
		}
		
		/// <summary>
		/// The type of language parsing to use. Eg. If the dictionary is set to French,
		/// you should use the French parser.
		/// </summary>
		[
		DescriptionAttribute("The type of language parsing to use. Eg. If the dictionary is set to French, "+
		                     "you should use the French parser."),
		CategoryAttribute("Behavior")
		]
		public LanguageType LanguageParser
		{
			get{ return languageParser; }
			set{ languageParser = value; }
		}
		
		
		/// <summary>
		/// The language to show the UI in.
		/// </summary>
		
		[
		RefreshProperties(RefreshProperties.All),
		NotifyParentPropertyAttribute(true),
		DescriptionAttribute("The language to show the UI in."),
		CategoryAttribute("Appearance")
		]
		public LanguageType GUILanguage
		{
			get{ return guiLanguage; }
			set { 
				// ApplyLanguage receives both the new and the previous language. It must run
				// before guiLanguage is overwritten, or the previous value is lost.
				Texts.ApplyLanguage(value,guiLanguage);
				guiLanguage = value;
			}
		}

		
		/// <summary>
		/// Whether to ignore XML/HTML tags.  
		/// </summary>
		[
		DescriptionAttribute("Whether to ignore XML/HTML tags.  "),
		CategoryAttribute("Behavior")
		]
		public bool IgnoreXML
		{
			get{ return ignoreXML; }
			set{ ignoreXML = value; }
		}
		
		
				
		/// <summary>
		/// Whether to show the spell check complete dialog box at the end.
		/// </summary>
		[
		DescriptionAttribute("Whether to show the spell check complete dialog box at the end."),
		CategoryAttribute("Behavior")
		]
		public bool ShowFinishedBoxAtEnd
		{
			get{ return showFinishedBoxAtEnd; }
			// origShowMessage keeps the user's choice, because Check overwrites
			// showFinishedBoxAtEnd for each component.
			set{ showFinishedBoxAtEnd = value; origShowMessage=value;}
		}
		
		/// <summary>
		/// Whether the user dictionary should be used in finding suggestions for misspelt words.
		/// </summary>
		[
		DescriptionAttribute("Whether the user dictionary should be used in finding suggestions for misspelt words."),
		CategoryAttribute("Behavior")
		]
		public bool IncludeUserDictionaryInSuggestions
		{
			get{ return includeUserDictionaryInSuggestions; }
			set{ includeUserDictionaryInSuggestions = value; }
		}
		
		/// <summary>
		/// Whether to ignore words with capital letters.
		/// </summary>
		[
		DescriptionAttribute("Whether to ignore words with capital letters."),
		CategoryAttribute("Behavior")
		]
		public bool IgnoreCapitalizedWords
		{
			get{ return ignoreCapitalizedWords; }
			set{ ignoreCapitalizedWords = value; }
		}
		
		[
		DescriptionAttribute("Sets the factor for words to consider for suggestions, lower values are faster but "+
                             "consider less words for suggestions. If this <= 1 this method won't do anything."),
		CategoryAttribute("Advanced")
		]
		public int ConsiderationRange
		{
			get{ return considerationRange; }
			set{ considerationRange = value; }
		}
		
		
		/// <summary>
		/// Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this
		/// is true,  the parts of the text around the hyphens will be checked individually.
		/// </summary>
		[
		DescriptionAttribute("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this "+
		                     "is true,  the parts of the text around the hyphens will be checked individually."),
		CategoryAttribute("Advanced")
		]
		public bool LookIntoHyphenatedText
		{
			get{ return lookIntoHyphenatedText; }
			set{ lookIntoHyphenatedText = value; }
		}
		
		public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);
		public delegate void TextBoxSpellCheckEventHandler(object sender, TextBoxSpellCheckEventArgs e);
		public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e);
		public delegate void WordChangedEventHandler(object sender, WordChangedEventArgs e);
		public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);
		
		/// <summary>
		/// Fired when spell checking starts.
		/// </summary>
    	[DescriptionAttribute("Fired when spell checking starts.")]
		public event SpellCheckEventHandler SpellCheckStarted;

		/// <summary>
		/// Fired when spell checking ends.
		/// </summary>
    	[DescriptionAttribute("Fired when spell checking ends.")]
    	public event SpellCheckEventHandler SpellCheckFinished;

		/// <summary>
		/// Fired when a word (or all instances of) is ignored.
		/// </summary>
    	[DescriptionAttribute("Fired when a word (or all instances of) is ignored.")]
    	public event WordIgnoredEventHandler WordIgnored;

		/// <summary>
		/// Fired when a word (or all instances of) is changed.
		/// </summary>
    	[DescriptionAttribute("Fired when a word (or all instances of) is changed.")]
    	public event WordChangedEventHandler WordChanged;
    	
		/// <summary>
		/// Fired when spell check starts on a text box (used in multiple text box checking situations).
		/// </summary>
    	[DescriptionAttribute("Fired when spell check starts on a text box (used in multiple text box checking situations).")]
		public event TextBoxSpellCheckEventHandler SpellCheckStartedTextBox;

		/// <summary>
		/// Fired when spell check finishes on a text box (used in multiple text box checking situations).
		/// </summary>
    	[DescriptionAttribute("Fired when spell check starts on a text box (used in multiple text box checking situations).")]
    	public event TextBoxSpellCheckEventHandler SpellCheckFinishedTextBox;
    	

		/// <summary>
		/// Fired when a word is added to user dictionary.
		/// </summary>
		[DescriptionAttribute("Fired when a word is added to user dictionary.")]
		public event WordAddedEventHandler WordAdded;
		
		public void Close()
		{
			// Only a live form is closed. Calling this with no form or a disposed one does
			// nothing.
			if(rs != null && rs.IsDisposed == false)
				rs.Close();
		}
		
		public void Check()
		{
			// The form is created and wired only when none exists or the last one was disposed, so
			// its handlers are attached once per instance. textComponents must be set, since its
			// Length and entries are read below.
			if(rs == null || rs.IsDisposed == true)
			{
				rs = userInterfaceFormProvider.CreateUserInterfaceForm();
				rs.CheckerEngine = CheckerEngine;     
				rs.Icon = Icon;
				rs.ShowInTaskbar = ShowInTaskbar;
				rs.SpellCheckStarted +=new RapidSpellGUI.SpellCheckEventHandler(RSListenerStart);
				rs.SpellCheckFinished +=new RapidSpellGUI.SpellCheckEventHandler(RSListenerEnd);
				rs.WordIgnored += new RapidSpellGUI.WordIgnoredEventHandler(RSListenerIgnored);
				rs.WordChanged+= new RapidSpellGUI.WordChangedEventHandler(RSListenerChanged);
				rs.WordAdded += new RapidSpellGUI.WordAddedEventHandler(RSListenerAdded);
			}
			
			if(suggestionsMethod != SuggestionsMethodType.HashingSuggestions)
				rs.SetSuggestionsMethod(RapidSpellGUI.PHONETIC_SUGGESTIONS);
            else
				rs.SetSuggestionsMethod(RapidSpellGUI.HASHING_SUGGESTIONS);
                
            rs.WarnDuplicates = WarnDuplicates;
			rs.MinimizeBox = MinimizeBox;
			rs.TopMost = TopMost;
			rs.TopLevel = TopLevel;
			rs.Parent = Parent;
				
			rs.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
			rs.SetConsiderationRange(considerationRange);
			rs.SetSeparateHyphenWords(separateHyphenWords);
			rs.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
            rs.LookIntoHyphenatedText = lookIntoHyphenatedText;
            rs.IgnoreXML = ignoreXML;

			// An empty path leaves the form's dictionary path as it was. Null clears it, and any
			// other value sets it.
			if(dictFilePath != null && dictFilePath.Equals("") == false)
				rs.DictFilePath = dictFilePath;
			else if (dictFilePath == null)
				rs.DictFilePath = null;
			rs.LanguageParser = languageParser;
			rs.GUILanguage = guiLanguage;
			
			// The finished box must only appear after the last component. With 3 components, cptr
			// 0 and 1 force it off and cptr 2 restores the user's setting from origShowMessage.
			if(cptr < textComponents.Length-1)
				showFinishedBoxAtEnd = false;
			else
				showFinishedBoxAtEnd = origShowMessage;
			
			rs.SetShowFinishedMessageBox(showFinishedBoxAtEnd);

			// A null or empty user dictionary path leaves the form's setting unchanged.
			if(userDictionaryFile != null && userDictionaryFile.Equals("") == false)
				rs.SetUserDictionaryFile(userDictionaryFile);

			rs.CheckCompoundWords = checkCompoundWords;
            rs.SuggestSplitWords = suggestSplitWords;
			rs.IgnoreWordsWithDigits = IgnoreWordsWithDigits;
			
			rs.ModalMode = Modal;
            rs.ModalOwner = modalOwner;
            
            rs.QueryTextBoxMultiline = QueryTextBoxMultiline;
            
            if(MdiParent != null)
            	rs.MdiParent = MdiParent;
            
            rs.Load -= new EventHandler(CheckerLoaded);
            rs.Load += new EventHandler(CheckerLoaded);

			Texts.ApplyToRSGUI(rs);
			
			// With several components the form is kept alive between them, so the next Check
			// reuses it instead of building a new one. Only the last component disposes it.
			if(textComponents.Length > 1 && cptr!=textComponents.Length-1){
				rs.DisposeAtEnd = false;
			}else{
				rs.DisposeAtEnd = true;
			}
			
			// This fires for every component with its index, including ones where no dialog is
			// shown because there are no errors.
			if(this.SpellCheckStartedTextBox != null)
				this.SpellCheckStartedTextBox(this,new TextBoxSpellCheckEventArgs(cptr));
			
			if(AlwaysShowDialog){
				rs.Check(textComponents[cptr]);      
			}else{
				// When the dialog is not always shown, the same engine pre-checks the text. If
				// there are no errors the dialog is skipped, and RSListenerEnd is called directly
				// so the chain still advances to the next component.
				if(errorsInTextBox(textComponents[cptr],rs.CheckerEngine)){
					rs.Check(textComponents[cptr]);      
				}else{
	                if (showFinishedBoxAtEnd)
	                    MessageBox.Show(CultureText.Get(Texts.CheckCompletePopUpText,guiLanguage),  
					        CultureText.Get(Texts.CheckCompletePopUpTitle,guiLanguage),
					        MessageBoxButtons.OK, MessageBoxIcon.Information);
					if(rs.DisposeAtEnd == true && rs.Visible == true)
						rs.Remove();
					// Passing false reports the check as not cancelled, matching a normal finish
					// of this component.
					RSListenerEnd(this,new SpellCheckEventArgs(false));
				}
			}
		}
		
		private bool errorsInTextBox(ISpellCheckableTextComponent textComponent, ICheckerEngine engine)
		{
			// The text is checked with the form's engine. A null first bad word means the text has
			// no errors.
			engine.Check(textComponent.Text);
			if(engine.NextBadWord()==null)
				return false;
			else
				return true;
		}

		private void CheckerLoaded(object sender, EventArgs e)
		{
			// (-1,-1) means nothing has been saved yet. In that case the configured Location is
			// used, and a saved position takes precedence once it exists.
			if(this.guiLoc.X != -1 && this.guiLoc.Y != -1)				
				rs.Location = this.guiLoc;
			else
				rs.Location = Location;
		}

		
		private void RSListenerStart(object sender, SpellCheckEventArgs e)
		{
			if (SpellCheckStarted != null)
				{SpellCheckStarted(this,e);}
		}
		
		private void RSListenerEnd(object sender, SpellCheckEventArgs e)
		{
			// The user's dialog position is saved so the next form, or the next component, opens
			// where the user left it.
			this.guiLoc = rs.Location;

			if(SpellCheckFinishedTextBox != null)
				SpellCheckFinishedTextBox(this,new TextBoxSpellCheckEventArgs(cptr));
			
			// Ending one component drives the next. cptr moves on and Check runs again until the
			// list ends or the user cancels. Then cptr returns to 0 so the next run starts at the
			// first component.
			cptr++;
			if(cptr < textComponents.Length && rs.Cancelled == false)
				this.Check();
			else
			{
                cptr = 0;
				if (SpellCheckFinished != null)
					{SpellCheckFinished(this,e);}
			}
		}
				
		private void RSListenerIgnored(object sender, WordIgnoredEventArgs e)
		{
			// The form's sender is forwarded as is, whereas the start and end events pass this
			// component as sender.
			if (WordIgnored != null)
				{WordIgnored(sender,e);}
		}
		private void RSListenerChanged(object sender, WordChangedEventArgs e)
		{
			if (WordChanged != null)
				{WordChanged(sender,e);}
		}
		
		private void RSListenerAdded(object sender, WordAddedEventArgs e)
		{
			if (WordAdded != null)
				WordAdded(sender,e);
		}
	}
}
