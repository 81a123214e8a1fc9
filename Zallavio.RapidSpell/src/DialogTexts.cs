/*
 * Keeps the twenty texts of the spell check dialog as string properties, switches them between
 * languages and copies them onto a dialog, all by reflection over the property list. ApplyLanguage
 * takes each property's English default from a fresh instance. It looks up that text in
 * CultureText for the old and new languages and replaces only values still equal to the old
 * translation. ApplyToRSGUI then copies every property onto the IUserInterfaceForm property of the
 * same name. CultureText.Get finds a row by its English text and picks the column by the
 * language's integer value, returning unknown texts unchanged.
 */
using System;
using System.Reflection;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// The texts of the spell check dialog, English by default.
	/// </summary>
	public class DialogTexts
	{
		/// <summary>
		/// Each property here must be a string with a same-named property on IUserInterfaceForm.
		/// ApplyLanguage casts every value to string, and ApplyToRSGUI gets null from GetProperty
		/// for a missing name, so its SetValue call throws NullReferenceException. A default that
		/// is not the first entry of some CultureText row never changes language.
		/// </summary>
		public string IgnoreButtonText { get; set; } = "Ignore";
		public string IgnoreAllButtonText { get; set; } = "Ignore All";
		public string ChangeButtonText { get; set; } = "Change";
		public string ChangeAllButtonText { get; set; } = "Change All";
		public string AddButtonText { get; set; } = "Add";
		public string CancelButtonText { get; set; } = "Cancel";
		public string FindSuggestionsLabelText { get; set; } = "Find Suggestions";
		public string FindingSuggestionsLabelText { get; set; } = "Finding Suggestions...";
		public string RemoveDuplicateWordText { get; set; } = "Remove duplicate word";
		public string NoSuggestionsText { get; set; } = "No Suggestions.";
		public string NotInDictionaryLabelText { get; set; } = "Not In Dictionary:";
		public string InDictionaryLabelText { get; set; } = "In Dictionary:";
		public string SuggestionsLabelText { get; set; } = "Suggestions:";
		public string FinishedCheckingSelectionPopUpText { get; set; } = "Finished checking the selection.";
		public string FinishedCheckingSelectionPopUpTitle { get; set; } = "Selection Checked";
		public string CheckCompletePopUpText { get; set; } = "The spelling check is complete.";
		public string CheckCompletePopUpTitle { get; set; } = "Spelling Check Complete";
		public string CheckingSpellingText { get; set; } = "Checking spelling...";
		public string ResumeButtonText { get; set; } = "Resume";
		public string DialogTitleText { get; set; } = "Check Spelling";

		/// <summary>
		/// Switches the texts from oldLanguage to newLanguage. A text that no longer holds
		/// oldLanguage's built-in text was set by the user and stays as it is.
		/// </summary>
		public void ApplyLanguage(LanguageType newLanguage, LanguageType oldLanguage)
		{
			// A fresh instance gives the English defaults whatever this instance holds, since this
			// instance may already be translated or edited.
			DialogTexts english = new DialogTexts();
			foreach (PropertyInfo p in GetType().GetProperties())
			{
				string builtIn = (string)p.GetValue(english, null);
				// For example, going from French to German, an IgnoreButtonText of "Ignorer"
				// equals the French built-in, so it becomes "Ignorieren"; a user text such as
				// "Skip" fails the test and stays. A user text that happens to equal the old
				// built-in is replaced too.
				if ((string)p.GetValue(this, null) == CultureText.Get(builtIn, oldLanguage))
					p.SetValue(this, CultureText.Get(builtIn, newLanguage), null);
			}
		}

		/// <summary>
		/// Sets each text on the form's property of the same name.
		/// </summary>
		public void ApplyToRSGUI(IUserInterfaceForm form)
		{
			// Looking the property up on the interface type rather than on the form's own class
			// lets any implementing form take the texts.
			foreach (PropertyInfo p in GetType().GetProperties())
				typeof(IUserInterfaceForm).GetProperty(p.Name).SetValue(form, p.GetValue(this, null), null);
		}
	}

	/// <summary>
	/// The built-in texts in each LanguageType.
	/// </summary>
	public class CultureText
	{
		/// <summary>
		/// Each row: the English text, then Dutch, French, German, Italian, Portuguese, Spanish
		/// (the LanguageType order).
		/// </summary>
		private static readonly string[][] texts = new string[][] {
			new string[] { "Ignore", "Negeren", "Ignorer", "Ignorieren", "Ignora", "Ignorar", "Omitir" },
			new string[] { "Ignore All", "Alles negeren", "Ignorer tout", "Alle ignorieren", "Ignora tutto", "Ignorar tudo", "Omitir todo" },
			new string[] { "Change", "Wijzigen", "Remplacer", "Ändern", "Cambia", "Alterar", "Cambiar" },
			new string[] { "Change All", "Alles wijzigen", "Remplacer tout", "Alle ändern", "Cambia tutto", "Alterar tudo", "Cambiar todo" },
			new string[] { "Add", "Toevoegen", "Ajouter", "Hinzufügen", "Aggiungi", "Adicionar", "Agregar" },
			new string[] { "Cancel", "Annuleren", "Annuler", "Abbrechen", "Annulla", "Cancelar", "Cancelar" },
			new string[] { "Find Suggestions", "Suggesties zoeken", "Chercher des suggestions", "Vorschläge suchen", "Trova suggerimenti", "Procurar sugestões", "Buscar sugerencias" },
			new string[] { "Finding Suggestions...", "Bezig met zoeken...", "Recherche de suggestions...", "Vorschläge werden gesucht...", "Ricerca suggerimenti...", "Procurando sugestões...", "Buscando sugerencias..." },
			new string[] { "Remove duplicate word", "Dubbel woord verwijderen", "Supprimer le mot répété", "Doppeltes Wort entfernen", "Rimuovi parola ripetuta", "Remover palavra repetida", "Quitar palabra repetida" },
			new string[] { "No Suggestions.", "Geen suggesties.", "Aucune suggestion.", "Keine Vorschläge.", "Nessun suggerimento.", "Sem sugestões.", "Sin sugerencias." },
			new string[] { "Not In Dictionary:", "Niet in woordenboek:", "Absent du dictionnaire :", "Nicht im Wörterbuch:", "Non nel dizionario:", "Não está no dicionário:", "No está en el diccionario:" },
			new string[] { "In Dictionary:", "In woordenboek:", "Dans le dictionnaire :", "Im Wörterbuch:", "Nel dizionario:", "No dicionário:", "En el diccionario:" },
			new string[] { "Suggestions:", "Suggesties:", "Suggestions :", "Vorschläge:", "Suggerimenti:", "Sugestões:", "Sugerencias:" },
			new string[] { "Finished checking the selection.", "De selectie is gecontroleerd.", "La sélection a été vérifiée.", "Die Auswahl wurde geprüft.", "La selezione è stata controllata.", "A seleção foi verificada.", "Se ha revisado la selección." },
			new string[] { "Selection Checked", "Selectie gecontroleerd", "Sélection vérifiée", "Auswahl geprüft", "Selezione controllata", "Seleção verificada", "Selección revisada" },
			new string[] { "The spelling check is complete.", "De spellingcontrole is voltooid.", "La vérification orthographique est terminée.", "Die Rechtschreibprüfung ist abgeschlossen.", "Il controllo ortografico è completato.", "A verificação ortográfica está concluída.", "La revisión ortográfica ha terminado." },
			new string[] { "Spelling Check Complete", "Spellingcontrole voltooid", "Vérification terminée", "Rechtschreibprüfung abgeschlossen", "Controllo completato", "Verificação concluída", "Revisión terminada" },
			new string[] { "Checking spelling...", "Spelling wordt gecontroleerd...", "Vérification en cours...", "Rechtschreibung wird geprüft...", "Controllo in corso...", "Verificando ortografia...", "Revisando ortografía..." },
			new string[] { "Resume", "Hervatten", "Reprendre", "Fortsetzen", "Riprendi", "Retomar", "Reanudar" },
			new string[] { "Check Spelling", "Spelling controleren", "Vérifier l'orthographe", "Rechtschreibung prüfen", "Controllo ortografia", "Verificar ortografia", "Revisar ortografía" }
		};

		/// <summary>
		/// The built-in text in the language for a built-in English text; any other text is
		/// returned as it is.
		/// </summary>
		public static string Get(string text, LanguageType lang)
		{
			// The twenty rows are scanned in order with ordinal, case-sensitive string comparison,
			// so "ignore" finds no row. A language whose integer value is 7 or more runs past the
			// seven columns and throws IndexOutOfRangeException.
			foreach (string[] row in texts)
				if (row[0] == text)
					return row[(int)lang];
			// Text not in the table, including null, comes back unchanged, so such a default would
			// be compared and set as itself in every language.
			return text;
		}
	}
}
