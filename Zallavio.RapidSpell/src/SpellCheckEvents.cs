using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Raised when a spell check starts or ends; Cancelled tells whether the user stopped it.
	/// </summary>
	public class SpellCheckEventArgs : EventArgs
	{
		private bool cancelled;

		public SpellCheckEventArgs(bool cancelled)
		{
			this.cancelled = cancelled;
		}

		public bool Cancelled
		{
			get { return cancelled; }
		}
	}

	/// <summary>
	/// Raised when the check of one of several text boxes starts or ends.
	/// </summary>
	public class TextBoxSpellCheckEventArgs : EventArgs
	{
		private int textBoxIndex;

		public TextBoxSpellCheckEventArgs(int textBoxIndex)
		{
			this.textBoxIndex = textBoxIndex;
		}

		/// <summary>
		/// Index of the text box in the list being checked.
		/// </summary>
		public int TextBoxIndex
		{
			get { return textBoxIndex; }
		}
	}

	/// <summary>
	/// Raised when a word is ignored once, or every time (All).
	/// </summary>
	public class WordIgnoredEventArgs : EventArgs
	{
		private BadWord badWord;
		private bool all;

		public WordIgnoredEventArgs(BadWord badWord, bool all)
		{
			this.badWord = badWord;
			this.all = all;
		}

		public BadWord BadWord
		{
			get { return badWord; }
		}

		public bool All
		{
			get { return all; }
		}
	}

	/// <summary>
	/// Raised when a word is changed once, or every time (All), to NewWord.
	/// </summary>
	public class WordChangedEventArgs : EventArgs
	{
		private BadWord badWord;
		private string newWord;
		private bool all;

		public WordChangedEventArgs(BadWord badWord, string newWord, bool all)
		{
			this.badWord = badWord;
			this.newWord = newWord;
			this.all = all;
		}

		public BadWord BadWord
		{
			get { return badWord; }
		}

		public string NewWord
		{
			get { return newWord; }
		}

		public bool All
		{
			get { return all; }
		}
	}

	/// <summary>
	/// Raised when a word is added to the user dictionary.
	/// </summary>
	public class WordAddedEventArgs : EventArgs
	{
		private BadWord badWord;

		public WordAddedEventArgs(BadWord badWord)
		{
			this.badWord = badWord;
		}

		public BadWord BadWord
		{
			get { return badWord; }
		}
	}
}
