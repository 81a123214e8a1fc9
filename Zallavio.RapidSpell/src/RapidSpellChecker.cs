using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// The spell-check engine. Check stores a text, NextBadWord walks it word by word, and
	/// FindSuggestions ranks replacements for the current bad word. The main dictionary is a word
	/// list, one word a line: the stream given to SetDictFileStream, else the file at DictFilePath,
	/// else the system list /usr/share/dict/words.
	/// </summary>
	public class RapidSpellChecker : ICheckerEngine
	{
		private const string SystemWordList = "/usr/share/dict/words";

		/// <summary>
		/// Elided prefixes (with their apostrophe) that the FRENCH and ITALIAN parsers skip, so in
		/// "l'homme" only "homme" is checked.
		/// </summary>
		private static readonly HashSet<string> elisions = new HashSet<string>(new string[] {
			"c", "d", "j", "l", "m", "n", "s", "t", "qu", "jusqu", "lorsqu", "puisqu",
			"un", "all", "dall", "dell", "nell", "sull", "quest", "quell" });

		/// <summary>
		/// Word lists loaded from files, by path, shared by all checkers.
		/// </summary>
		private static readonly Dictionary<string, WordList> loaded = new Dictionary<string, WordList>();

		private string text = "";
		private int position;
		private BadWord currentBadWord;
		private string dictFilePath;
		private WordList streamWords;
		private UserDictionary userDict;
		private string userDictFile;
		private HashSet<string> memoryWords = new HashSet<string>();
		private HashSet<string> ignored = new HashSet<string>();
		private bool includeUserDictionaryInSuggestions = true;
		private bool ignoreCapitalizedWords;
		private bool separateHyphenWords;
		private int considerationRange = 80;
		private SuggestionsMethodType suggestionsMethod = SuggestionsMethodType.HashingSuggestions;

		public RapidSpellChecker()
		{
			LookIntoHyphenatedText = true;
			SuggestSplitWords = true;
			IgnoreWordsWithDigits = true;
		}

		/// <summary>
		/// A main dictionary: every entry as written, and each lower-case form mapped to its
		/// entry (the lower-case entry when there is one), which suggestions search.
		/// </summary>
		private class WordList
		{
			public HashSet<string> Exact = new HashSet<string>();
			public Dictionary<string, string> Lower = new Dictionary<string, string>();
			public string Alphabet;
			private Dictionary<string, List<string>> sounds;

			public WordList(TextReader reader)
			{
				HashSet<char> letters = new HashSet<char>();
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string w = line.Trim();
					if (w.Length == 0)
						continue;
					Exact.Add(w);
					string lower = w.ToLowerInvariant();
					if (lower == w || !Lower.ContainsKey(lower))
						Lower[lower] = w;
					foreach (char c in lower)
						letters.Add(c);
				}
				Alphabet = new string(new List<char>(letters).ToArray());
			}

			/// <summary>
			/// Lower-case forms by sound key, built on first use.
			/// </summary>
			public Dictionary<string, List<string>> Sounds()
			{
				lock (this)
				{
					if (sounds == null)
					{
						sounds = new Dictionary<string, List<string>>();
						foreach (string w in Lower.Keys)
						{
							string key = SoundKey(w);
							List<string> same;
							if (!sounds.TryGetValue(key, out same))
								sounds[key] = same = new List<string>();
							same.Add(w);
						}
					}
					return sounds;
				}
			}
		}

		/// <summary>
		/// The main dictionary in use, loaded on first use.
		/// </summary>
		private WordList Words()
		{
			if (streamWords != null)
				return streamWords;
			string path = string.IsNullOrEmpty(dictFilePath) ? SystemWordList : dictFilePath;
			lock (loaded)
			{
				WordList list;
				if (!loaded.TryGetValue(path, out list))
				{
					using (StreamReader reader = new StreamReader(path))
						list = new WordList(reader);
					loaded[path] = list;
				}
				return list;
			}
		}

		/// <summary>
		/// Stores the text to check and starts the walk at its beginning.
		/// </summary>
		public void Check(string text)
		{
			this.text = text ?? "";
			position = 0;
			currentBadWord = null;
		}

		/// <summary>
		/// Moves the walk to the given index of the checked text.
		/// </summary>
		public void SetPosition(int pos)
		{
			position = Math.Max(0, Math.Min(pos, text.Length));
		}

		/// <summary>
		/// The next bad word from the current position, or null at the end of the text. The walk
		/// goes on just after the returned word.
		/// </summary>
		public BadWord NextBadWord()
		{
			int start, end;
			while (NextToken(out start, out end))
			{
				BadWord bad = CheckToken(start, end);
				if (bad != null)
				{
					position = bad.EndIndex;
					currentBadWord = bad;
					return bad;
				}
			}
			currentBadWord = null;
			return null;
		}

		public BadWord CurrentBadWord
		{
			get { return currentBadWord; }
		}

		/// <summary>
		/// Finds the next word from the position and moves the position past it. A word is letters
		/// and digits joined by inner apostrophes, and by inner hyphens unless SeparateHyphenWords.
		/// </summary>
		private bool NextToken(out int start, out int end)
		{
			while (position < text.Length && !char.IsLetterOrDigit(text[position]))
			{
				int close;
				if (IgnoreXML && text[position] == '<' && (close = text.IndexOf('>', position)) > 0)
					position = close + 1;
				else
					position++;
			}
			start = position;
			while (position < text.Length)
			{
				char c = text[position];
				bool joiner = c == '\'' || c == '\u2019' || (c == '-' && !separateHyphenWords);
				if (!char.IsLetterOrDigit(c)
					&& !(joiner && position + 1 < text.Length && char.IsLetterOrDigit(text[position + 1])))
					break;
				position++;
			}
			end = position;
			return end > start;
		}

		/// <summary>
		/// Checks one word of the text: elided prefixes, hyphenated parts and duplicates.
		/// </summary>
		private BadWord CheckToken(int start, int end)
		{
			string word = text.Substring(start, end - start);
			if (LanguageParser == LanguageType.FRENCH || LanguageParser == LanguageType.ITALIAN)
			{
				int ap = word.IndexOfAny(new char[] { '\'', '\u2019' });
				if (ap > 0 && elisions.Contains(word.Substring(0, ap).ToLowerInvariant()))
				{
					start += ap + 1;
					word = word.Substring(ap + 1);
				}
			}
			if (!LookUp(word))
			{
				// With LookIntoHyphenatedText a hyphenated word passes when all its parts do;
				// otherwise its first bad part is the bad word.
				if (!LookIntoHyphenatedText || word.IndexOf('-') < 0)
					return new BadWord(word, start, end);
				int partStart = start;
				foreach (string part in word.Split('-'))
				{
					if (!LookUp(part))
						return new BadWord(part, partStart, partStart + part.Length);
					partStart += part.Length + 1;
				}
			}
			if (WarnDuplicates && string.Equals(PreviousWord(start), word, StringComparison.OrdinalIgnoreCase))
				return new BadWord(word, start, end);
			return null;
		}

		/// <summary>
		/// The word just before index, when only white space lies between; otherwise null.
		/// </summary>
		private string PreviousWord(int index)
		{
			int last = index - 1;
			while (last >= 0 && char.IsWhiteSpace(text[last]))
				last--;
			if (last == index - 1)
				return null;
			int first = last;
			while (first >= 0 && (char.IsLetterOrDigit(text[first]) || text[first] == '\''))
				first--;
			return text.Substring(first + 1, last - first);
		}

		/// <summary>
		/// Whether the word passes: it is in the main dictionary, the user dictionary or the
		/// ignore-all list, or one of the Ignore settings or CheckCompoundWords lets it pass.
		/// </summary>
		public bool LookUp(string word)
		{
			if (string.IsNullOrEmpty(word))
				return true;
			word = word.Replace('\u2019', '\'');
			bool digits = false, letters = false;
			foreach (char c in word)
			{
				digits |= char.IsDigit(c);
				letters |= char.IsLetter(c);
			}
			// Plain numbers always pass.
			if (digits && (IgnoreWordsWithDigits || !letters))
				return true;
			if (ignoreCapitalizedWords && char.IsUpper(word[0]))
				return true;
			if (Known(word))
				return true;
			if (word.Length > 2 && word.EndsWith("'s") && Known(word.Substring(0, word.Length - 2)))
				return true;
			return CheckCompoundWords && IsCompound(word.ToLowerInvariant());
		}

		/// <summary>
		/// Dictionary look-up with the case rules: an entry passes as written, a lower-case entry
		/// also capitalised or in capitals, and a capitalised entry such as "John" also in capitals.
		/// </summary>
		private bool Known(string word)
		{
			string lower = word.ToLowerInvariant();
			if (ignored.Contains(word) || ignored.Contains(lower))
				return true;
			UserDictionary ud = userDictionary;
			if (ud != null ? ud.LookUp(word) || ud.LookUp(lower) : memoryWords.Contains(word) || memoryWords.Contains(lower))
				return true;
			WordList list = Words();
			if (list.Exact.Contains(word))
				return true;
			bool capitals = word == word.ToUpperInvariant();
			if ((capitals || word == Capitalize(lower)) && list.Exact.Contains(lower))
				return true;
			return capitals && list.Exact.Contains(Capitalize(lower));
		}

		/// <summary>
		/// A compound passes when it splits into two known words of at least three letters.
		/// </summary>
		private bool IsCompound(string lower)
		{
			for (int i = 3; i <= lower.Length - 3; i++)
				if (Known(lower.Substring(0, i)) && Known(lower.Substring(i)))
					return true;
			return false;
		}

		private static string Capitalize(string word)
		{
			return word.Length == 0 ? word : char.ToUpperInvariant(word[0]) + word.Substring(1);
		}

		/// <summary>
		/// Suggestions for CurrentBadWord, best first; empty when there is none or it is only a
		/// duplicate. Both methods gather the dictionary words one edit away (a delete, transpose,
		/// replace or insert); hashing, when there are none, those two edits away; phonetic also
		/// the words with the same sound key. User dictionary words join when asked, and split
		/// words with SuggestSplitWords. The candidates are ranked by edit distance, then (phonetic)
		/// same sound key first, same letters first (a swap), single words without an added
		/// apostrophe, matching case, same first letter and shorter first; ConsiderationRange is
		/// the most candidates kept after ranking, so it caps the list returned.
		/// </summary>
		public ArrayList FindSuggestions()
		{
			ArrayList result = new ArrayList();
			if (currentBadWord == null || LookUp(currentBadWord.Word))
				return result;
			string bad = currentBadWord.Word.Replace('\u2019', '\'');
			string w = bad.ToLowerInvariant();
			WordList list = Words();
			bool phonetic = suggestionsMethod == SuggestionsMethodType.PhoneticSuggestions;
			string key = SoundKey(w);
			HashSet<string> found = new HashSet<string>();
			List<string> same;
			if (phonetic && list.Sounds().TryGetValue(key, out same))
				foreach (string c in same)
					found.Add(list.Lower[c]);
			string entry;
			foreach (string v in Edits(w, list.Alphabet))
				if (list.Lower.TryGetValue(v, out entry))
					found.Add(entry);
			if (!phonetic && found.Count == 0)
				foreach (KeyValuePair<string, string> e in list.Lower)
					if (Math.Abs(e.Key.Length - w.Length) <= 2 && Distance(w, e.Key) <= 2)
						found.Add(e.Value);
			if (includeUserDictionaryInSuggestions)
				foreach (string u in userDictionary != null ? (IEnumerable)userDictionary.Words : memoryWords)
					if (phonetic ? SoundKey(u.ToLowerInvariant()) == key : Distance(w, u.ToLowerInvariant()) <= 2)
						found.Add(u);
			if (SuggestSplitWords)
				for (int i = 2; i <= w.Length - 2; i++)
					if (Known(w.Substring(0, i)) && Known(w.Substring(i)))
						found.Add(w.Substring(0, i) + " " + w.Substring(i));

			List<string> ranked = new List<string>(found);
			Dictionary<string, int[]> rank = new Dictionary<string, int[]>();
			foreach (string c in ranked)
			{
				string lc = c.ToLowerInvariant();
				rank[c] = new int[] {
					Distance(w, lc),
					phonetic && SoundKey(lc) != key ? 1 : 0,
					SortedLetters(lc) == SortedLetters(w) ? 0 : 1,
					lc.IndexOf(' ') < 0 && (lc.IndexOf('\'') < 0 || w.IndexOf('\'') >= 0) ? 0 : 1,
					char.IsUpper(c[0]) && !char.IsUpper(bad[0]) ? 1 : 0,
					lc[0] == w[0] ? 0 : 1,
					lc.Length };
			}
			ranked.Sort(delegate(string a, string b)
			{
				for (int i = 0; i < rank[a].Length; i++)
					if (rank[a][i] != rank[b][i])
						return rank[a][i] - rank[b][i];
				return string.CompareOrdinal(a, b);
			});
			foreach (string c in ranked)
			{
				string s = c;
				if (bad.Length > 1 && bad == bad.ToUpperInvariant())
					s = c.ToUpperInvariant();
				else if (char.IsUpper(bad[0]))
					s = Capitalize(c);
				if (!result.Contains(s) && result.Count < considerationRange)
					result.Add(s);
			}
			return result;
		}

		/// <summary>
		/// All strings one delete, transpose, replace or insert away from the word.
		/// </summary>
		private static IEnumerable<string> Edits(string w, string alphabet)
		{
			for (int i = 0; i <= w.Length; i++)
			{
				string head = w.Substring(0, i), tail = w.Substring(i);
				if (tail.Length > 0)
					yield return head + tail.Substring(1);
				if (tail.Length > 1)
					yield return head + tail[1] + tail[0] + tail.Substring(2);
				foreach (char c in alphabet)
				{
					if (tail.Length > 0)
						yield return head + c + tail.Substring(1);
					yield return head + c + tail;
				}
			}
		}

		/// <summary>
		/// Edit distance counting deletes, inserts, replaces and swaps of neighbours.
		/// </summary>
		private static int Distance(string a, string b)
		{
			int[,] d = new int[a.Length + 1, b.Length + 1];
			for (int i = 0; i <= a.Length; i++)
				d[i, 0] = i;
			for (int j = 0; j <= b.Length; j++)
				d[0, j] = j;
			for (int i = 1; i <= a.Length; i++)
				for (int j = 1; j <= b.Length; j++)
				{
					int cost = a[i - 1] == b[j - 1] ? 0 : 1;
					d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
					if (i > 1 && j > 1 && a[i - 1] == b[j - 2] && a[i - 2] == b[j - 1])
						d[i, j] = Math.Min(d[i, j], d[i - 2, j - 2] + 1);
				}
			return d[a.Length, b.Length];
		}

		private static string SortedLetters(string w)
		{
			char[] c = w.ToCharArray();
			Array.Sort(c);
			return new string(c);
		}

		/// <summary>
		/// A rough sound key of a lower-case word: its consonants by sound (ph as f, c as s or k,
		/// g before e/i/y as j, q as k, x as ks, z as s), a sound repeated at once kept once;
		/// vowels, h and w are dropped after the first letter, and a first vowel is A.
		/// </summary>
		private static string SoundKey(string w)
		{
			StringBuilder key = new StringBuilder();
			char prev = ' ';
			string last = "";
			for (int i = 0; i < w.Length; i++)
			{
				char c = w[i], next = i + 1 < w.Length ? w[i + 1] : ' ';
				if (!char.IsLetter(c) || c == prev)
					continue;
				prev = c;
				string code;
				if ("aeiouyàâäéèêëîïôöùûüáíóú".IndexOf(c) >= 0)
					code = key.Length == 0 ? "A" : "";
				else if (c == 'h' || c == 'w')
					code = key.Length == 0 ? "H" : "";
				else if (c == 'p' && next == 'h')
					code = "F";
				else if (c == 'c')
					code = "eiy".IndexOf(next) >= 0 ? "S" : "K";
				else if (c == 'g')
					code = "eiy".IndexOf(next) >= 0 ? "J" : "G";
				else if (c == 'q' || c == 'k')
					code = "K";
				else if (c == 'x')
					code = "KS";
				else if (c == 'z')
					code = "S";
				else
					code = char.ToUpperInvariant(c).ToString();
				if (code != last)
					key.Append(code);
				last = code;
			}
			return key.ToString();
		}

		/// <summary>
		/// Replaces the current bad word in the checked text; the walk goes on right after the new
		/// word.
		/// </summary>
		public void ChangeBadWord(string newWord)
		{
			if (currentBadWord == null)
				return;
			newWord = newWord ?? "";
			text = text.Substring(0, currentBadWord.StartIndex) + newWord + text.Substring(currentBadWord.EndIndex);
			position = currentBadWord.StartIndex + newWord.Length;
		}

		/// <summary>
		/// The word passes from now on in this checker.
		/// </summary>
		public void IgnoreAll(string word)
		{
			if (!string.IsNullOrEmpty(word))
				ignored.Add(word.Replace('\u2019', '\''));
		}

		/// <summary>
		/// Adds the word to the user dictionary (kept in memory when no user dictionary is set).
		/// Gives true when it was added.
		/// </summary>
		public bool AddWord(string word)
		{
			UserDictionary ud = userDictionary;
			if (ud != null)
				return ud.AddWord(word);
			return !string.IsNullOrEmpty(word) && memoryWords.Add(word);
		}

		/// <summary>
		/// The user dictionary, created for the file set through SetUserDictionary(string) on
		/// first use; null when none is set.
		/// </summary>
		public UserDictionary userDictionary
		{
			get
			{
				if (userDict == null && !string.IsNullOrEmpty(userDictFile))
					userDict = new UserDictionary(userDictFile);
				return userDict;
			}
		}

		public void SetUserDictionary(UserDictionary userDictionary)
		{
			userDict = userDictionary;
			userDictFile = null;
		}

		public void SetUserDictionary(string userDictionary)
		{
			userDict = null;
			userDictFile = userDictionary;
		}

		/// <summary>
		/// Path of the main word list; null or empty for the system list.
		/// </summary>
		public string DictFilePath
		{
			get { return dictFilePath; }
			set { dictFilePath = value; }
		}

		/// <summary>
		/// Reads the main word list from the stream; it is used instead of DictFilePath. Null
		/// drops it.
		/// </summary>
		public void SetDictFileStream(Stream dictFileStream)
		{
			streamWords = null;
			if (dictFileStream != null)
				streamWords = new WordList(new StreamReader(dictFileStream));
		}

		/// <summary>
		/// 0 = phonetic, 1 = hashing (SuggestionsMethodType).
		/// </summary>
		public void SetSuggestionsMethod(int method)
		{
			suggestionsMethod = (SuggestionsMethodType)method;
		}

		public void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions)
		{
			this.includeUserDictionaryInSuggestions = includeUserDictionaryInSuggestions;
		}

		public bool GetIncludeUserDictionaryInSuggestions()
		{
			return includeUserDictionaryInSuggestions;
		}

		/// <summary>
		/// Words starting with a capital letter pass unchecked.
		/// </summary>
		public void SetIgnoreCapitalizedWords(bool ignore)
		{
			ignoreCapitalizedWords = ignore;
		}

		public bool GetIgnoreCapitalizedWords()
		{
			return ignoreCapitalizedWords;
		}

		public void SetConsiderationRange(int range)
		{
			considerationRange = range;
		}

		public int GetConsiderationRange()
		{
			return considerationRange;
		}

		/// <summary>
		/// Whether a hyphen separates words; otherwise a hyphenated word is one word.
		/// </summary>
		public void SetSeparateHyphenWords(bool separate)
		{
			separateHyphenWords = separate;
		}

		/// <summary>
		/// Skips tags, from a '&lt;' to the next '&gt;'.
		/// </summary>
		public bool IgnoreXML { get; set; }

		/// <summary>
		/// FRENCH and ITALIAN skip elided prefixes such as l' and d'; the others parse as ENGLISH.
		/// </summary>
		public LanguageType LanguageParser { get; set; }

		/// <summary>
		/// A hyphenated word that is not itself in the dictionary passes when all its parts do.
		/// </summary>
		public bool LookIntoHyphenatedText { get; set; }

		/// <summary>
		/// A word made of two dictionary words passes.
		/// </summary>
		public bool CheckCompoundWords { get; set; }

		/// <summary>
		/// Suggest a bad word split in two dictionary words ("myhouse" gives "my house").
		/// </summary>
		public bool SuggestSplitWords { get; set; }

		/// <summary>
		/// A word repeated right after itself ("is is") is a bad word at its second place.
		/// </summary>
		public bool WarnDuplicates { get; set; }

		/// <summary>
		/// Words holding digits pass unchecked; otherwise only plain numbers do.
		/// </summary>
		public bool IgnoreWordsWithDigits { get; set; }
	}
}
