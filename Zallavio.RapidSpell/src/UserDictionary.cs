using System;
using System.Collections;
using System.IO;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// The user's own words, one a line in a text file. The file is created when it does not
	/// exist, and each added word is appended to it at once, so it survives a restart.
	/// </summary>
	public class UserDictionary
	{
		private string fileName;
		private Hashtable lookup = new Hashtable();
		private ArrayList words = new ArrayList();

		public UserDictionary(string fileName)
		{
			this.fileName = fileName;
			if (!File.Exists(fileName))
				File.WriteAllText(fileName, string.Empty);
			foreach (string line in File.ReadAllLines(fileName))
			{
				string w = line.Trim();
				if (w.Length > 0 && !lookup.ContainsKey(w))
				{
					lookup[w] = w;
					words.Add(w);
				}
			}
		}

		public string FileName
		{
			get { return fileName; }
		}

		/// <summary>
		/// The words in the order they were added.
		/// </summary>
		public ArrayList Words
		{
			get { return words; }
		}

		public bool LookUp(string word)
		{
			return lookup.ContainsKey(word);
		}

		/// <summary>
		/// Adds the word and appends it to the file. A word already there is not added again and
		/// gives false.
		/// </summary>
		public bool AddWord(string word)
		{
			if (word == null || word.Trim().Length == 0 || lookup.ContainsKey(word))
				return false;
			lookup[word] = word;
			words.Add(word);
			File.AppendAllText(fileName, word + Environment.NewLine);
			return true;
		}
	}
}
