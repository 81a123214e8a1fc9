/*
 * Wraps a TX Text Control TextControl in a designer-visible component so that spell-check code
 * written against IAYTTextBox and ISpellCheckableTextComponent can drive it. Attaching a control
 * through the constructor or the TextControl property hooks its change, key, mouse, focus and
 * dispose events. The private handlers re-raise each of these events from the adapter, so
 * subscribers see the adapter as sender rather than the control. Properties and methods read and
 * write the wrapped control, so TextControl has to be set before they are used. The file also
 * declares the engine, dialog and provider interfaces, shared enums, and Win32-shaped structs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Design;

using TXTextControl;
using System.Drawing.Text;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Because of DefaultProperty, TextControl is the property selected first in the grid, and
    /// ToolboxItem lets the component be dropped from the toolbox. Every member works on whatever
    /// txc refers to at the time of the call.
    /// </summary>
    [DefaultProperty("TextControl")]
    [ToolboxItem(true)]
    [DesignTimeVisible(true)]
    [Designer(typeof(ComponentDesigner))]
    public class TXTextControlAdapter : Component, IAYTTextBox, ISpellCheckableTextComponent
    {
        private TextControl txc;
        /// <summary>
        /// Copy of the context menu found on the first attached control that had one. It stays null
        /// until then and is not replaced when a later control is attached.
        /// </summary>
        private ContextMenu defaultContextMenu = null;

        public TXTextControlAdapter()
            : base()
        {
        }

        /// <summary>
        /// A null argument leaves the adapter without a control, the same state the parameterless
        /// constructor gives.
        /// </summary>
        public TXTextControlAdapter(TextControl txc)
            : base()
        {
            if (txc != null)
                setTextControl(txc);
        }
        
        /// <summary>
        /// This runs when the TextControl is disposed, and from setTextControl for the control set
        /// before. It unhooks every handler added in setTextControl, including this one, so the
        /// adapter no longer receives events from that control. Only a disposed control raises the
        /// adapter's Disposed; the txc field still refers to it.
        /// </summary>
        private void OnTBDisposed(object s, EventArgs e)
        {
            txc.Changed -= OnTextChanged;

            // General events
            txc.KeyDown -= OnKeyDown;

            txc.KeyUp -= OnKeyUp;

            txc.MouseDown -= OnMousePressed;

            txc.MouseUp -= OnMouseReleased;

            txc.GotFocus -= OnEnter;

            txc.Disposed -= OnTBDisposed;

            if (s == txc && Disposed != null)
                Disposed(this, e);
        }

        /// <summary>
        /// Attaches a control. The previous one is unhooked first, then seven handlers are
        /// subscribed: Changed, KeyDown, KeyUp, MouseDown, MouseUp, GotFocus and Disposed. This
        /// list must match the one OnTBDisposed removes.
        /// </summary>
        private void setTextControl(TextControl txc)
        {
            // The unhook must run before the field is overwritten, because OnTBDisposed works on
            // this.txc. Passing the adapter as sender keeps the adapter's Disposed event from
            // firing for a mere switch of control.
            if (this.txc != null)
                OnTBDisposed(this, EventArgs.Empty);
            this.txc = txc;
            txc.Changed += OnTextChanged;

            // General events
            txc.KeyDown += OnKeyDown;

            txc.KeyUp += OnKeyUp;

            txc.MouseDown += OnMousePressed;

            txc.MouseUp += OnMouseReleased;

            txc.GotFocus += OnEnter;

            // Hooking Disposed lets OnTBDisposed unhook everything and report the disposal when
            // the control itself goes away.
            txc.Disposed += OnTBDisposed;

            // The menu is copied only once. If a copy already exists, a later control's menu is
            // ignored. A control without a menu leaves the field null, so the next attach can
            // still fill it.
            if (defaultContextMenu == null && txc.ContextMenu != null)
            {
                defaultContextMenu = new ContextMenu();

                // Each item is cloned with CloneMenu, so the copy's items are separate objects
                // from the control's own menu, which can itself be replaced through the
                // ContextMenu property.
                for (int i = 0; i < txc.ContextMenu.MenuItems.Count; i++)
                    defaultContextMenu.MenuItems.Add(txc.ContextMenu.MenuItems[i].CloneMenu());
            }
        }

        /// <summary>
        /// Indicates the TextControl to perform a spell-check on.
        /// </summary>
        [CategoryAttribute("Behavior"), DescriptionAttribute("The TXTextControl to be spell checked.")]
        public TextControl TextControl
        {
            get
            {
                return txc;
            }
            set
            {
                // Assigning null is ignored and keeps the current control attached. Assigning the
                // same control again unhooks and rehooks it, so its handlers are not doubled.
                if (value != null)
                    setTextControl(value); 
            }
        }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool HideSelection 
		{
			get
			{
				// Both accessors check for a missing control and throw InvalidOperationException
				// with a message telling the caller to set TextControl first.
				if(txc==null)
					throw new InvalidOperationException("TextControl property not set to (non-null) instance (set TextControl property before starting spell check).");
				return txc.HideSelection;
			}
			set
			{
				if(txc==null)
					throw new InvalidOperationException("TextControl property not set to (non-null) instance (set TextControl property before starting spell check).");
				txc.HideSelection = value;
			}
		}

        [Browsable(false)]
        public void ScrollToCaret() 
		{
			// Scrolls by making the location of the current input position the new ScrollLocation,
			// with X and Y copied into a fresh Point. For example, an input position at (0, 480)
			// sets the scroll location to (0, 480).
			Point pntScrollTo = new Point();
			pntScrollTo.X = txc.InputPosition.Location.X;
			pntScrollTo.Y = txc.InputPosition.Location.Y;
            txc.ScrollLocation = pntScrollTo;
		}

        /// <summary>
        /// Removes the handlers from the text control when the component is garbage collected.
        /// </summary>
        ~TXTextControlAdapter()
        {
            if (txc == null)
                return;

            txc.Changed -= OnTextChanged;

            // General events
            txc.KeyDown -= OnKeyDown;

            txc.KeyUp -= OnKeyUp;

            txc.MouseDown -= OnMousePressed;

            txc.MouseUp -= OnMouseReleased;

        }




        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.ContextMenu DefaultContextMenu
        {
            get { return defaultContextMenu; }
        }

        // Scroll events
        public event EventHandler VScrolled;
        public event EventHandler VScrollEnd;
        public event EventHandler HScrolled;

        // Paint events
        public event EventHandler ControlPaint;

        // Text events
        private void OnTextChanged(object sender, EventArgs e)
        {
            // The control's Changed event is raised as the adapter's TextChanged with the same
            // EventArgs. The null check skips raising when nobody has subscribed.
            if (TextChanged != null)
                TextChanged(this, e);
        }
        public event EventHandler TextChanged;

        // General events
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Key events are forwarded the same way. The KeyEventArgs object is passed on
            // unchanged, so a subscriber that sets Handled sets it on the very object the control
            // raised.
            if (KeyDown != null)
                KeyDown(this, e);
        }

        public event KeyEventHandler KeyUp;

        public event KeyEventHandler KeyDown;

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUp != null)
                KeyUp(this, e);
        }

        private void OnMousePressed(object sender, MouseEventArgs e)
        {
            // The control's MouseDown is raised as the adapter's MouseDown, passing on the
            // original MouseEventArgs so coordinates stay relative to the control.
            if (MouseDown != null)
                MouseDown(this, e);
        }
        public event MouseEventHandler MouseDown;

        public event EventHandler Enter;

        private void OnMouseReleased(object sender, MouseEventArgs e)
        {
            if (MouseUp != null)
                MouseUp(this, e);
        }
        public event MouseEventHandler MouseUp;

        private void OnEnter(object sender, EventArgs e)
        {
            // One GotFocus from the control raises two adapter events with the same args, Enter
            // first and then GotFocus. IAYTTextBox declares Enter, and
            // ISpellCheckableTextComponent declares GotFocus.
            if (Enter != null)
                Enter(this, e);
            if (GotFocus != null)
                GotFocus(this, e);
        }

        public event MouseEventHandler MouseWheel;

        public event EventHandler ScrollCaret;

        public event EventHandler GotFocus;

        /// <summary>
        /// Raised from OnTBDisposed when the wrapped control is disposed, with the adapter as
        /// sender and the EventArgs the control supplied.
        /// </summary>
        public event EventHandler Disposed;

        public event EventHandler FormatChanged;

        public event EventHandler Resize;

        public int GetLineFromCharIndex(int index) {
            return 0;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int SelectionStart { 
            get
            {
                return txc.Selection.Start;
            }
            set
            {
                // The setter does nothing when the control reports no Selection object, leaving
                // the selection as it was.
                if (txc.Selection!=null)
                    txc.Selection.Start = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int SelectionLength { 
            get
            {
                return txc.Selection.Length;
            }
            set
            {
                if (txc.Selection!=null)
                    txc.Selection.Length = value;
            }
        }

        public int GetBaselineOffsetAtCharIndex(int index) 
        {
            return 0;
        }

        public int GetCharIndexFromPos(Point pos) 
        {
            // Passes the control's window handle and the point's X and Y to
            // TXAPI.InputPosFromPoint, then returns that result as the character index.
            return TXAPI.InputPosFromPoint(txc.Handle, pos.X , pos.Y);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText {
            get
            {
                return txc.Selection.Text;
            }
            set
            {
                txc.Selection.Text = value;
            }
        }

        public Point GetPosFromCharIndex(int index) 
        {
            return new Point(0,0);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Text { 
            get
            {
                // Every "\n" is removed on read, so "ab\r\ncd" comes back as "ab\rcd", one
                // character shorter. The setter writes the value unchanged, so reading back after
                // a write can return a different string from the one written.
                return txc.Text.Replace("\n",string.Empty);
            }
            set
            {
                txc.Text = value;
            }
        }

        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ContextMenu ContextMenu { 
            get
            {
                return txc.ContextMenu;
            }
            set
            {
                // Replaces the control's live menu. DefaultContextMenu still holds the copy taken
                // when a control was first attached, so the original items remain available from
                // it.
                txc.ContextMenu = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
        public IntPtr Handle {
            get
            {
                // The control's window handle, the same one GetCharIndexFromPos passes to TXAPI.
                return txc.Handle;
            }
        }
        
        /// <summary>
        /// This and the size, font, width and height members below read and write the wrapped
        /// control directly, so changes take effect on the control itself.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ClientSize { 
            get
            {
                return txc.ClientSize;
            }
            set
            {
                txc.ClientSize = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Font Font {
            get
            {
                return txc.Font;
            }
            set
            {
                txc.Font = value;
            }
        }

        public void Refresh() 
        {
            
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int Width { 
            get
            {
                return txc.Width;
            }
            set
            {
                txc.Width = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Height { 
            get
            {
                return txc.Height;
            }
            set
            {
                txc.Height = value;
            }
        }

        public void SuspendLayout() 
        {
            txc.SuspendLayout();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposed {
            get
            {
                // Reports whether the wrapped control has been disposed, not whether this
                // component has.
                return txc.IsDisposed;
            }
        }

        public TextBoxUtilityAdapter GetTBU()
        {
            // Each call returns a new TXTextBoxUtilityAdapter wrapping this adapter; no instance
            // is kept between calls.
            return new TXTextBoxUtilityAdapter(this);
        }

        public int GetFirstVisibleCharIndex()
        {
            return 0;
        }
    }

    /// <summary>
    /// Contract for a text host: events, selection and text, position-to-index conversion, size and
    /// font, and the saved context menu. TXTextControlAdapter fulfils it by delegating to its
    /// TextControl.
    /// </summary>
    public interface IAYTTextBox
    {
        // Scroll events
        event EventHandler VScrolled;
        event EventHandler VScrollEnd;
        event EventHandler HScrolled;
        
        // Paint events
        event EventHandler ControlPaint;

        // Text events
        event EventHandler TextChanged;

        // General events
        event KeyEventHandler KeyUp;
        event KeyEventHandler KeyDown;
        event MouseEventHandler MouseDown;
        event EventHandler Enter;
        event EventHandler Disposed;
        
        event EventHandler FormatChanged;
        event MouseEventHandler MouseUp;
        event MouseEventHandler MouseWheel;
        event EventHandler ScrollCaret;
        event EventHandler Resize;

        int GetLineFromCharIndex(int index);

        int SelectionStart { get; set; }

        int SelectionLength { get; set; }

        int GetBaselineOffsetAtCharIndex(int index);

        int GetCharIndexFromPos(Point pos);

        string SelectedText { get; set; }

        string Text { get; set; }

        ContextMenu ContextMenu { get; set; }

        IntPtr Handle { get; }

        Size ClientSize { get; set; }

        Font Font { get; set; }

        void Refresh();
        Point GetPosFromCharIndex(int index);

        int Width { get; set; }

        int Height { get; set; }

        void SuspendLayout();

        TextBoxUtilityAdapter GetTBU();
        ContextMenu DefaultContextMenu {
            get;
        }

        bool IsDisposed { get; }

        int GetFirstVisibleCharIndex();
    }


    /// <summary>
    /// Contract for the checking engine. It groups checking a text, looking up and adding words,
    /// retrieving bad words and suggestions, and dictionary, parser and matching settings.
    /// </summary>
    public interface ICheckerEngine
    {
        void Check(String text);
        bool LookUp(String word);
        BadWord NextBadWord();
        ArrayList FindSuggestions();
        void SetIncludeUserDictionaryInSuggestions(Boolean includeUserDictionaryInSuggestions);
        void SetUserDictionary(UserDictionary userDictionary);
        void SetUserDictionary(String userDictionary);
        bool AddWord(String word);
        void SetSuggestionsMethod(int method);
        void SetIgnoreCapitalizedWords(bool ignore);
        bool IgnoreXML { get; set; }
        void SetConsiderationRange(int range);
        void SetSeparateHyphenWords(bool separate);
        UserDictionary userDictionary{ get;}
        String DictFilePath { get; set; }

        LanguageType LanguageParser { get; set; }

        void SetPosition(int pos);
        bool GetIncludeUserDictionaryInSuggestions();
        bool GetIgnoreCapitalizedWords();
        int GetConsiderationRange();
        void ChangeBadWord(String newWord);
        void IgnoreAll(String word);
        bool LookIntoHyphenatedText { get; set; }
        bool CheckCompoundWords { get; set; }
        bool SuggestSplitWords { get; set; }
        void SetDictFileStream(System.IO.Stream dictFileStream);
        bool WarnDuplicates { get; set; }
        bool IgnoreWordsWithDigits { get; set; }
        BadWord CurrentBadWord { get; }
    }


    /// <summary>
    /// Surface a spell-checkable editor offers: whole text, selection range and selected text,
    /// caret scrolling, and focus. Because the adapter implements it, the adapter can be passed to
    /// the IUserInterfaceForm overloads that take this type.
    /// </summary>
    public interface ISpellCheckableTextComponent
    {
        bool HideSelection {get; set;}
        
        string Text {get; set;}

        int SelectionStart {get; set;}

        int SelectionLength {get; set;}

        string SelectedText {get; set;}

        void ScrollToCaret();
        event EventHandler GotFocus;
    }

    /// <summary>
    /// Contract for the spell-check dialog. Check and SetTextComponentToCheck accept either a
    /// TextBoxBase or an ISpellCheckableTextComponent. The string properties hold button, label and
    /// pop-up texts, and members such as TopMost, Parent and Location share Form's names.
    /// </summary>
    public interface IUserInterfaceForm
    {

        bool IsDisposed { get;}

        ICheckerEngine CheckerEngine
        {
            get;
            set;
        }



        System.Drawing.Icon Icon
        {
            get;
            set;
        }


        bool ShowInTaskbar
        {
            get;
            set;
        }

        // Events
        event Zallavio.RapidSpell.RapidSpellGUI.SpellCheckEventHandler SpellCheckStarted;

        event Zallavio.RapidSpell.RapidSpellGUI.SpellCheckEventHandler SpellCheckFinished;

        event Zallavio.RapidSpell.RapidSpellGUI.WordIgnoredEventHandler WordIgnored;

        event Zallavio.RapidSpell.RapidSpellGUI.WordChangedEventHandler WordChanged;

        event Zallavio.RapidSpell.RapidSpellGUI.WordAddedEventHandler WordAdded;

        void SetSuggestionsMethod(int method);
        bool CheckCompoundWords { get; set; }
        bool IgnoreWordsWithDigits { get; set; }

        string IgnoreButtonText{ get; set; }

        string IgnoreAllButtonText{ get; set; }

        string ChangeButtonText{ get; set; }

        string ChangeAllButtonText{ get; set; }

        string AddButtonText{ get; set; }

        string CancelButtonText{ get; set; }

        string FindSuggestionsLabelText{ get; set; }

        string FindingSuggestionsLabelText{ get; set; }

        string RemoveDuplicateWordText{ get; set; }

        string NoSuggestionsText{ get; set; }

        string NotInDictionaryLabelText{ get; set; }

        string InDictionaryLabelText{ get; set; }

        string SuggestionsLabelText{ get; set; }

        string FinishedCheckingSelectionPopUpText{ get; set; }

        string FinishedCheckingSelectionPopUpTitle{ get; set; }

        string CheckCompletePopUpText{ get; set; }

        string CheckCompletePopUpTitle{ get; set; }

        string CheckingSpellingText{ get; set; }

        string ResumeButtonText{ get; set; }

        string DialogTitleText{ get; set; }

        bool SuggestSplitWords { get; set; }
        bool WarnDuplicates { get; set; }

        bool ModalMode { get; set; }

        void SetSeparateHyphenWords(bool f);

        bool GetSeparateHyphenWords();
        void Check();
        System.Windows.Forms.IWin32Window ModalOwner { get; set; }
        void Check(System.Windows.Forms.TextBoxBase textComponent);
        void Check(ISpellCheckableTextComponent textComponent);
        bool QueryTextBoxMultiline { get; set;}
        String DictFilePath { get; set; }

        LanguageType LanguageParser { 
            get;
            set;
        }

        bool LookIntoHyphenatedText { get; set; }

        LanguageType GUILanguage
        {
            get;
            set;
        }

        bool IgnoreXML { get; set; }

        void SetShowFinishedMessageBox(Boolean b);

        bool IsShowFinishedMessageBox();

        void SetTextComponentToCheck(System.Windows.Forms.TextBoxBase textComponent);
        void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent);
        void SetUserDictionaryFile(String userDictionaryFile);
        void SetUserDictionary(UserDictionary userDictionary);
        void Remove();
        void SetIncludeUserDictionaryInSuggestions(bool v);
        bool GetIncludeUserDictionaryInSuggestions();
        void SetIgnoreCapitalizedWords(bool v);
        bool GetIgnoreCapitalizedWords();
        void SetConsiderationRange(int w);
        int GetConsiderationRange();
        Boolean MinimizeBox {
		    	get;
			    set;    
	    }
        bool TopMost { 
            get; 
            set;
        }

        bool TopLevel
        {
            get;
            set;
        }

        Control Parent {
            get;
            set;
        }

        Form MdiParent
        {
            get;
            set;
        }

        event EventHandler Load;
        bool DisposeAtEnd { get;set;}
        bool Cancelled { get; }
        System.Drawing.Point Location
        {
            get;
            set;
        }
        bool Visible { get; set; }
        void Close();
    }
    /// <summary>
    /// Factory through which a caller obtains an IUserInterfaceForm without naming its concrete
    /// type.
    /// </summary>
    public interface IUserInterfaceFormProvider
    {
        IUserInterfaceForm CreateUserInterfaceForm();
    }

    /// <summary>
    /// The values are explicit, so casting a member to int gives 0 or 1 for an int parameter such
    /// as that of SetSuggestionsMethod.
    /// </summary>
    public enum SuggestionsMethodType : int
    {
        PhoneticSuggestions = 0,
        HashingSuggestions = 1
    }

    /// <summary>
    /// Explicit values 0 to 6 keep each language's number fixed even if the members are reordered.
    /// </summary>
    public enum LanguageType : int
    {
        ENGLISH = 0,
        DUTCH = 1,
        FRENCH = 2,
        GERMAN = 3,
        ITALIAN = 4,
        PORTUGUESE = 5,
        SPANISH = 6
    }

    /// <summary>
    /// No explicit values are given, so members count from 0 in declaration order, Single = 0
    /// through ThinBar = 7. Inserting or reordering members changes the numbers of every member
    /// after the change.
    /// </summary>
    public enum UnderlineStyle : int
    {
        Single,
        Double,
        Wavy,
        ThinWavy,
        Wavy2,
        Wavy3,
        Bar,
        ThinBar
    }
}

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    /// <summary>
    /// C# structs use sequential layout by default, so these are four 32-bit ints laid out in the
    /// edge order of the Win32 RECT.
    /// </summary>
    struct RECT
    {
        internal int left, top, right, bottom;

    }
	
    /// <summary>
    /// Character range as two ints, in the field order of the Win32 CHARRANGE.
    /// </summary>
    struct CHARRANGE
    {
        internal int cpMin;
        internal int cpMax;
    }
	
    /// <summary>
    /// Nests RECT and CHARRANGE by value, so the layout is two handles followed by the two
    /// rectangles and the range, as in the Win32 FORMATRANGE.
    /// </summary>
    struct FORMATRANGE
    {
        internal IntPtr hdc;
        internal IntPtr hdcTarget;
        internal RECT rc;
        internal RECT rcPage;
        internal CHARRANGE chrg;
    }

    /// <summary>
    /// Each bool field marshals as a 4-byte Win32 BOOL by default, and rgbReserved marshals as a
    /// 32-byte inline array. This matches the field layout of the Win32 PAINTSTRUCT.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential)]
    struct PAINTSTRUCT
    {
        public IntPtr hdc;
        public bool fErase;
        public RECT rcPaint;
        public bool fRestore;
        public bool fIncUpdate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] rgbReserved;
    }
}
