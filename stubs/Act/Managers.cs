// Stand-in for the host program's UI services that plug-ins use: the application state, the
// contact, lookup and import managers, and the dialog interface.
using System.Windows.Forms;
using Act.Framework.Companies;
using Act.Framework.Contacts;
using Act.Framework.Groups;

namespace Act.UI
{
	/// <summary>How a command is registered; the stand-in runs one host, so both act alike.</summary>
	public enum RegisterType
	{
		SharedOnly,
		Local
	}

	/// <summary>A window the host opens for a plug-in (the dialog is also a Form).</summary>
	public interface IDialog
	{
		void Show();

		void Close();
	}

	/// <summary>What the user is looking at in the main window (ActApplication.ApplicationState).</summary>
	public class ApplicationState
	{
		internal ApplicationState()
		{
		}

		public Contact CurrentContact { get; internal set; }

		/// <summary>The contacts of the current lookup.</summary>
		public ContactList CurrentContactList { get; internal set; }

		/// <summary>The group last looked up, or null.</summary>
		public Group CurrentGroup { get; internal set; }

		/// <summary>The company last looked up, or null.</summary>
		public Company CurrentCompany { get; internal set; }
	}

	public class UIContactManager
	{
		private readonly ActApplication app;

		internal UIContactManager(ActApplication app)
		{
			this.app = app;
		}

		/// <summary>Makes all contacts the current lookup.</summary>
		public void ShowAllContacts()
		{
			app.ShowLookup("All Contacts", app.ActFramework.Contacts.GetContacts(null), null, null);
		}

		/// <summary>Moves the focus to the current contact's detail (its history list).</summary>
		public void ShowDetailView()
		{
			app.ShowDetailView();
		}
	}

	public class UILookupManager
	{
		private readonly ActApplication app;

		internal UILookupManager(ActApplication app)
		{
			this.app = app;
		}

		/// <summary>Makes the group's contacts the current lookup.</summary>
		public void LookupGroup(Group group)
		{
			app.ShowLookup("Group " + group.Name, new ContactList(group.Members, null), group, null);
		}

		/// <summary>Makes the company's contacts the current lookup.</summary>
		public void LookupCompany(Company company)
		{
			app.ShowLookup("Company " + company.Name, new ContactList(company.Members, null), null, company);
		}

		/// <summary>
		/// Opens the keyword search window (not modal) with the text filled in and its results
		/// found, over all contacts or the current lookup only.
		/// </summary>
		public IDialog ShowKeywordSearch(string searchText, bool currentLookupOnly)
		{
			KeywordSearchForm search = new KeywordSearchForm(app, searchText, currentLookupOnly);
			search.Show(app);
			return search;
		}
	}

	public class UIImportExportManager
	{
		private readonly ActApplication app;

		internal UIImportExportManager(ActApplication app)
		{
			this.app = app;
		}

		/// <summary>Opens the import wizard, here a plain window saying so.</summary>
		public void ShowImportWizard(string fileName)
		{
			Form wizard = new Form();
			wizard.Text = "Import Wizard";
			wizard.Size = new System.Drawing.Size(360, 140);
			wizard.StartPosition = FormStartPosition.CenterParent;
			Label text = new Label();
			text.Dock = DockStyle.Fill;
			text.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			text.Text = "The import wizard opened." + (string.IsNullOrEmpty(fileName) ? "" : "\nFile: " + fileName);
			wizard.Controls.Add(text);
			wizard.Show(app);
		}
	}
}
