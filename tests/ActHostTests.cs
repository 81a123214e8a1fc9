/*
 * Each test builds a fresh ActApplication from the sample data file and shows it. The file is
 * found by walking up from the test assembly's folder to the one holding Enterprise.sln. The tests
 * then drive the host's windows through the Ui helper and through reflection calls to protected
 * event methods. They read the outcome back from the lists and from ApplicationState. xUnit
 * creates a new instance per test and calls Dispose after it, so no host state carries over
 * between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Act;
using Act.UI;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The host jobs the plug-in rests on: the keyword search of history records that the call list
	/// opens, and the group and company lookups that a send to a group or company makes.
	/// </summary>
	public class ActHostTests : IDisposable
	{
		private readonly ActApplication app;

		public ActHostTests()
		{
			string dir = Path.GetDirectoryName(typeof(ActHostTests).Assembly.Location);
			// If no parent folder holds Enterprise.sln, GetDirectoryName eventually returns null
			// and Path.Combine throws.
			while (!File.Exists(Path.Combine(dir, "Enterprise.sln")))
				dir = Path.GetDirectoryName(dir);
			app = new ActApplication(ActDataFile.Read(Path.Combine(dir, "examples", "ActHost", "sample.actdata")));
			app.Show();
		}

		public void Dispose()
		{
			Ui.CloseAll();
		}

		/// <summary>
		/// Item texts are joined with "|" in display order, so an assertion checks order as well as
		/// membership, e.g. "Ann Baker|Carla Diaz|Gina Hall".
		/// </summary>
		private static string Names(ListView list)
		{
			return string.Join("|", list.Items.Cast<ListViewItem>().Select(i => i.Text));
		}

		private static void Invoke(Control control, string method, EventArgs e)
		{
			// The method is looked up on the control's runtime type, and protected members such as
			// OnDoubleClick inherited from Control are found too. Calling one raises the event as
			// a user action would.
			control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		[Fact]
		public void KeywordSearchFindsTaggedRecordsAndDoubleClickMakesContactCurrent()
		{
			Form search = (Form)app.UILookupManager.ShowKeywordSearch("Tag=Spring Status=Opened", false);
			ListView results = (ListView)Ui.Find(search, "Results");
			// Erin's record has Status=NoResult and Dan's is zapped (TagX=, StatusX=).
			Assert.Equal("Ann Baker|Carla Diaz|Gina Hall", Names(results));

			// Index 1 is Carla Diaz in the order just asserted; the double-click makes her the
			// current contact and selects her in the main ContactList.
			results.Items[1].Selected = true;
			Invoke(results, "OnDoubleClick", EventArgs.Empty);
			Assert.Equal("Carla Diaz", app.ApplicationState.CurrentContact.Name);
			ListView contacts = (ListView)Ui.Find(app, "ContactList");
			Assert.Equal("Carla Diaz", contacts.SelectedItems[0].Text);

			((TextBox)Ui.Find(search, "SearchText")).Text = "tag=summer";
			// Rerunning in the same window with a lowercase key still finds the Summer records, so
			// the key match must ignore case.
			Ui.Click(search, "Find Now");
			Assert.Equal("Ann Baker|Bob Chen|Frank Green", Names(results));
		}

		[Fact]
		public void ColumnClickSortsResultsAndASecondClickReverses()
		{
			Form search = (Form)app.UILookupManager.ShowKeywordSearch("Tag=Spring Status=Opened", false);
			ListView results = (ListView)Ui.Find(search, "Results");
			// The Data column starts with the score: Ann 001, Gina 003, Carla 012.
			Invoke(results, "OnColumnClick", new ColumnClickEventArgs(2));
			// Sorting column 2 as text gives numeric order because the scores are zero-padded, so
			// 003 sorts before 012; a second click on the same column reverses it.
			Assert.Equal("Ann Baker|Gina Hall|Carla Diaz", Names(results));
			Invoke(results, "OnColumnClick", new ColumnClickEventArgs(2));
			Assert.Equal("Carla Diaz|Gina Hall|Ann Baker", Names(results));
		}

		[Theory]
		[InlineData("Group", "Spring Fair", "Carla Diaz|Erin Fox", "Carla Diaz")]
		[InlineData("Group", "Customers", "Ann Baker|Carla Diaz|Dan Evans|Erin Fox|Gina Hall|Hank Irwin", "Ann Baker|Carla Diaz|Gina Hall")]
		[InlineData("Company", "Northwind Traders", "Ann Baker|Bob Chen|Frank Green", "Ann Baker")]
		public void LookupChangesCurrentLookupAndScopesKeywordSearch(string kind, string name, string lookup, string found)
		{
			if (kind == "Group")
				app.UILookupManager.LookupGroup(app.ActFramework.Groups.GetGroups(null).Single(g => g.Name == name));
			else
				app.UILookupManager.LookupCompany(app.ActFramework.Companies.GetCompanies(null).Single(c => c.Name == name));

			// A lookup replaces the current contact list and refills ContactList in the same
			// order. It makes the first contact current and sets only the matching one of
			// CurrentGroup and CurrentCompany.
			Assert.Equal(lookup, string.Join("|", app.ApplicationState.CurrentContactList.Select(c => c.Name)));
			Assert.Equal(lookup, Names((ListView)Ui.Find(app, "ContactList")));
			Assert.Equal(lookup.Split('|')[0], app.ApplicationState.CurrentContact.Name);
			Assert.Equal(kind == "Group" ? name : null, app.ApplicationState.CurrentGroup?.Name);
			Assert.Equal(kind == "Company" ? name : null, app.ApplicationState.CurrentCompany?.Name);

			// With true the search is limited to the lookup: Spring Fair holds Carla and Erin, and
			// Erin's Status=NoResult record fails the query, leaving Carla.
			Form search = (Form)app.UILookupManager.ShowKeywordSearch("Tag=Spring Status=Opened", true);
			Assert.Equal(found, Names((ListView)Ui.Find(search, "Results")));

			app.UIContactManager.ShowAllContacts();
			// ShowAllContacts brings back all eight sample contacts, undoing the lookup.
			Assert.Equal(8, app.ApplicationState.CurrentContactList.Count);
		}

		[Fact]
		public void DataFileErrorNamesTheLine()
		{
			string file = Path.GetTempFileName();
			File.WriteAllLines(file, new[] { "# contacts", "contact | al | FIRSTNAME=Al", "group | Friends | al | bo" });
			FormatException e = Assert.Throws<FormatException>(() => ActDataFile.Read(file));
			Assert.Contains("line 3: unknown contact 'bo'", e.Message);
			File.Delete(file);
		}
	}
}
