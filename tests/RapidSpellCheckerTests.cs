/*
 * Tests RapidSpellChecker with no window. A text goes to Check, then NextBadWord is called until
 * it returns null, each call giving the next bad word with its start and end index. BadWords turns
 * that walk into one string such as "tset@14-18", so a whole result can be compared at once.
 * SmallDictionary swaps the main dictionary for a few words read from memory. The tests cover
 * duplicate warnings, suggestion ranking, ignore and add with a user file, replacing during a
 * walk, and the settings that let words pass.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using Zallavio.RapidSpell;

namespace Enterprise.Tests
{
    public class RapidSpellCheckerTests
    {
        /// <summary>Walks the text and lists its bad words as "word@start-end".</summary>
        private static string BadWords(RapidSpellChecker checker, string text)
        {
            // Check comes first and NextBadWord then walks that text from its start; EndIndex is
            // one past the last letter, as "Thiss@0-5" shows for five letters from index 0.
            checker.Check(text);
            StringBuilder found = new StringBuilder();
            BadWord bad;
            while ((bad = checker.NextBadWord()) != null)
                found.Append(bad.Word + "@" + bad.StartIndex + "-" + bad.EndIndex + " ");
            // Each entry adds a trailing space that Trim removes; a text with no bad words gives
            // "".
            return found.ToString().Trim();
        }

        private static RapidSpellChecker SmallDictionary(params string[] words)
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            // The words are joined with "\n" and UTF-8 encoded into a memory stream used as the
            // dictionary, so only they are known.
            checker.SetDictFileStream(new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", words))));
            return checker;
        }

        [Fact]
        public void FindsBadWordsAndDuplicatesWithTheirPlaces()
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            // With WarnDuplicates on, the second "is" of "Thiss is is a tset." is reported as a
            // bad word at 9-11, between Thiss and tset.
            checker.WarnDuplicates = true;
            Assert.Equal("Thiss@0-5 is@9-11 tset@14-18", BadWords(checker, "Thiss is is a tset."));
            // Once NextBadWord has returned null, CurrentBadWord is null too.
            Assert.Null(checker.CurrentBadWord);

            checker.WarnDuplicates = false;
            Assert.Equal("Thiss@0-5 tset@14-18", BadWords(checker, "Thiss is is a tset."));
            // Possessives, punctuation, all capitals, a capitalized name and a hyphenated word all
            // pass the default dictionary.
            Assert.Equal("", BadWords(checker, "This house's door, TEXAS and Texas; it is well-known."));
            // Lower-case "texas" is flagged though "Texas" passed above, so case counts for this
            // word.
            Assert.Equal("texas@0-5", BadWords(checker, "texas"));
        }

        [Theory]
        [InlineData(SuggestionsMethodType.HashingSuggestions)]
        [InlineData(SuggestionsMethodType.PhoneticSuggestions)]
        public void SuggestsTheRightWordAmongTheFirstThree(SuggestionsMethodType method)
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            // The enum is passed as its int value.
            checker.SetSuggestionsMethod((int)method);
            checker.SuggestSplitWords = true;
            // SetConsiderationRange(20) matches the limit asserted below, where no suggestion list
            // may hold more than 20 words; SuggestSplitWords is what lets "myhouse" get "my
            // house".
            checker.SetConsiderationRange(20);
            // Each entry is "typo:right"; the extra pairs added below are only checked with
            // phonetic suggestions.
            string[] pairs = { "Thiss:This", "tset:test", "Recieve:Receive", "teh:the", "myhouse:my house",
                "goverment:government", "neccessary:necessary", "mornin:morning", "recieve:receive",
                "definately:definitely", "tomorow:tomorrow", "seperate:separate", "occured:occurred",
                "untill:until", "becuase:because", "thier:their", "freind:friend" };
            // Phonetic ranks the words that sound alike first at the same distance.
            if (method == SuggestionsMethodType.PhoneticSuggestions)
                pairs = pairs.Concat(new[] { "Secnd:Second", "Ths:This", "flowr:flower" }).ToArray();
            foreach (string pair in pairs)
            {
                // The typo is put in "A typo." so it is the first bad word found.
                string typo = pair.Split(':')[0], right = pair.Split(':')[1];
                checker.Check("A " + typo + ".");
                Assert.Equal(typo, checker.NextBadWord().Word);

                ArrayList suggestions = checker.FindSuggestions();
                int place = suggestions.IndexOf(right);
                // The right word must be among the first three suggestions, or be first for
                // "Secnd"; on failure the message shows the typo and all suggestions.
                Assert.True(place >= 0 && place < (typo == "Secnd" ? 1 : 3), typo + ": " + string.Join(",", suggestions.ToArray()));
                Assert.True(suggestions.Count <= 20);
            }
        }

        [Fact]
        public void IgnoreAllAndAddWordMakeAWordPass()
        {
            // GetTempFileName creates an empty file that serves as the user dictionary and is
            // deleted in finally.
            string file = Path.GetTempFileName();
            try
            {
                RapidSpellChecker checker = new RapidSpellChecker();
                checker.SetUserDictionary(file);
                Assert.Equal("Zallavio@0-8 Dormerel@9-17", BadWords(checker, "Zallavio Dormerel"));

                checker.IgnoreAll("Zallavio");
                Assert.True(checker.AddWord("Dormerel"));
                // AddWord returns true for a new word and false when the word is already there.
                Assert.False(checker.AddWord("Dormerel"));
                Assert.Equal("", BadWords(checker, "Zallavio Dormerel"));

                // The added word is kept in the user file; the ignored one only in that checker.
                RapidSpellChecker next = new RapidSpellChecker();
                next.SetUserDictionary(file);
                Assert.Equal("Zallavio@0-8", BadWords(next, "Zallavio Dormerel"));

                // With the user dictionary in suggestions, an added word is offered.
                next.SetIncludeUserDictionaryInSuggestions(true);
                next.Check("Dormerl");
                next.NextBadWord();
                Assert.Contains("Dormerel", next.FindSuggestions().ToArray());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ChangeBadWordReplacesItAndTheWalkGoesOn()
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            // In "a tsett somewhere tsett" the two bad words start at 2 and 18.
            checker.Check("a tsett somewhere tsett");
            Assert.Equal(2, checker.NextBadWord().StartIndex);
            checker.ChangeBadWord("to");
            BadWord next = checker.NextBadWord();
            Assert.Equal("tsett", next.Word);
            // The second "tsett" started at 18; replacing the five-letter word at 2 with the
            // two-letter "to" moves it back by 3 to 15.
            Assert.Equal(15, next.StartIndex);
            Assert.Null(checker.NextBadWord());

            // SetPosition(0) restarts the walk on the changed text, whose first bad word is now
            // the later "tsett".
            checker.SetPosition(0);
            Assert.Equal("tsett", checker.NextBadWord().Word);
        }

        [Theory]
        [InlineData("IgnoreXML", "<tagg>word</tagg>", "tagg@1-5 tagg@12-16")]
        [InlineData("IgnoreWordsWithDigits", "abc123 and 2024", "abc123@0-6")]
        [InlineData("IgnoreCapitalizedWords", "Xyzzyq said", "Xyzzyq@0-6")]
        [InlineData("SeparateHyphenWords", "well-knwon", "knwon@5-10")]
        public void SettingsLetWordsPass(string setting, string text, string badWithout)
        {
            RapidSpellChecker checker = new RapidSpellChecker();
            // Digit and hyphen checking are both turned off first, so the baseline run flags the
            // words each setting should then pass.
            checker.IgnoreWordsWithDigits = false;
            checker.LookIntoHyphenatedText = false;
            string without = BadWords(checker, text);
            switch (setting)
            {
                case "IgnoreXML": checker.IgnoreXML = true; break;
                case "IgnoreWordsWithDigits": checker.IgnoreWordsWithDigits = true; break;
                case "IgnoreCapitalizedWords": checker.SetIgnoreCapitalizedWords(true); break;
                case "SeparateHyphenWords":
                    // A hyphenated word is whole until its parts are looked into or separated.
                    Assert.Equal("well-knwon@0-10", without);
                    // Looking into the parts leaves only "knwon" at 5-10 bad;
                    // SetSeparateHyphenWords is then expected to give the same result with that
                    // option off again.
                    checker.LookIntoHyphenatedText = true;
                    Assert.Equal(badWithout, BadWords(checker, text));
                    checker.LookIntoHyphenatedText = false;
                    checker.SetSeparateHyphenWords(true);
                    Assert.Equal(badWithout, BadWords(checker, text));
                    // return skips the final asserts, which expect the setting to clear every
                    // word.
                    return;
            }
            Assert.Equal(badWithout, without);
            // With the setting on, the same text has no bad words.
            Assert.Equal("", BadWords(checker, text));
        }

        [Theory]
        [InlineData("football", false, LanguageType.ENGLISH, "football@0-8")]
        [InlineData("football footbal", true, LanguageType.ENGLISH, "footbal@9-16")]
        [InlineData("l'homme d'ami", false, LanguageType.ENGLISH, "l'homme@0-7 d'ami@8-13")]
        [InlineData("l'homme d'ami", false, LanguageType.FRENCH, "")]
        [InlineData("L'homme l'hoome", false, LanguageType.FRENCH, "hoome@10-15")]
        [InlineData("l'homme", false, LanguageType.ITALIAN, "")]
        public void CompoundWordsAndElidedPrefixes(string text, bool compound, LanguageType language, string bad)
        {
            // Only foot, ball, homme and ami are known, so "football" passes only with
            // CheckCompoundWords. The FRENCH and ITALIAN parsers let "l'" and "d'" prefixes pass,
            // and in "L'homme l'hoome" the bad part is reported after the prefix, at 10-15.
            RapidSpellChecker checker = SmallDictionary("foot", "ball", "homme", "ami");
            checker.CheckCompoundWords = compound;
            checker.LanguageParser = language;
            Assert.Equal(bad, BadWords(checker, text));
        }
    }
}
