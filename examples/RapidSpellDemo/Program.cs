/*
 * Shows a window with two texts that have misspellings, a plain text box and a TX Text Control.
 * Each text gets its own as-you-type checker and a coupler that pairs that checker with the one
 * shared dialog. The Check button runs that dialog over both components. The dialog and both
 * checkers are given the same user dictionary file name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TXTextControl;
using Zallavio.RapidSpell;

namespace RapidSpellDemo
{
	/// <summary>
	/// A short window that uses the spell-check library: a text box and a TX Text Control, each
	/// checked as you type, and both checked through the dialog by the Check button.
	/// </summary>
	public class DemoForm : Form
	{
		private AYTTextBox textBox = new AYTTextBox();
		private TextControl textControl = new TextControl();
		private TXTextControlAdapter adapter;
		private RapidSpellDialog dialog = new RapidSpellDialog();

		public DemoForm()
		{
			Text = "Spell check demo";
			ClientSize = new Size(460, 300);

			textBox.Multiline = true;
			textBox.AcceptsReturn = true;
			textBox.Bounds = new Rectangle(10, 10, 440, 110);
			textBox.Text = "Thiss is is a tset.\r\nRecieve teh mail.";
			textControl.Bounds = new Rectangle(10, 130, 440, 110);
			textControl.Text = "A TX controll checked as yuo type.";
			Button check = new Button();
			check.Text = "Check";
			check.Bounds = new Rectangle(10, 260, 90, 26);
			// The dialog checks the components listed in ThirdPartyTextComponentsToCheck further
			// down.
			check.Click += delegate { dialog.Check(); };
			Controls.AddRange(new Control[] { textBox, textControl, check });
			ActiveControl = check;
			// The adapter wraps textControl and serves both roles below: it is checked by the
			// dialog and used as an as-you-type text box.
			adapter = new TXTextControlAdapter(textControl);

			string userDictionary = "demo-userdict.txt";
			dialog.WarnDuplicates = true;
			dialog.ShowFinishedBoxAtEnd = true;
			dialog.UserDictionaryFile = userDictionary;
			// The text box goes in through a TextComponentProxy, while the adapter goes in as it
			// is.
			dialog.ThirdPartyTextComponentsToCheck = new ISpellCheckableTextComponent[] {
				new TextComponentProxy(textBox), adapter };
			// Creates one checker and one coupler for each of the two components.
			foreach (IAYTTextBox box in new IAYTTextBox[] { textBox, adapter })
			{
				RapidSpellAsYouType asYouType = new RapidSpellAsYouType();
				asYouType.UserDictionaryFile = userDictionary;
				asYouType.TextComponent = box;
				RapidSpellAYTDialogCoupler coupler = new RapidSpellAYTDialogCoupler();
				coupler.RapidSpellDialog = dialog;
				coupler.RapidSpellAsYouType = asYouType;
			}
		}

		[STAThread]
		public static void Main()
		{
			Application.Run(new DemoForm());
		}
	}
}
