using System;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// A word the checker did not accept, with its place in the checked text.
	/// </summary>
	public class BadWord
	{
		private string word;
		private int startIndex;
		private int endIndex;

		public BadWord(string word, int startIndex, int endIndex)
		{
			this.word = word;
			this.startIndex = startIndex;
			this.endIndex = endIndex;
		}

		/// <summary>
		/// The word as it stands in the text.
		/// </summary>
		public string Word
		{
			get { return word; }
		}

		/// <summary>
		/// Index of the word's first character in the checked text.
		/// </summary>
		public int StartIndex
		{
			get { return startIndex; }
		}

		/// <summary>
		/// Index just past the word's last character, so EndIndex - StartIndex is its length.
		/// </summary>
		public int EndIndex
		{
			get { return endIndex; }
		}
	}
}
