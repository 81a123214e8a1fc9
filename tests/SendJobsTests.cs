/*
 * Runs the plug-in's send, score, survey and account features end to end against a host built from
 * a sample data file. A server from the SpeServer assembly runs in this process on a free loopback
 * port and writes messages to an outbox folder. The constructor finds the solution root, saves
 * three config files beside the assembly and starts the server; Dispose stops it, restores or
 * deletes those files, clears static state on FENDALIO and SendForm, and deletes the temp folder.
 * Each test calls Start, opens a window from the Tools menu and answers the dialogs through
 * handlers set up beforehand. It then checks outbox files, history records or stored settings.
 */
extern alias SpeServerExe;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Act;
using Act.Framework.Contacts;
using Act.Framework.Histories;
using Act.UI;
using Microsoft.Win32;
using MINEVAN;
using Xunit;
using Zallavio.RapidSpell;

namespace Enterprise.Tests
{
	/// <summary>
	/// Every job of the plug-in that runs through the DormeRel Email server, end to end: the host
	/// stand-in loaded from the sample, the plug-in's Tools-menu entries clicked, and the server
	/// stand-in running in this process on a free port, writing its messages to an outbox folder.
	/// </summary>
	public class SendJobsTests : IDisposable
	{
		/// <summary>
		/// Settings Start appends after the server entry; its Extra value is read back as the
		/// stored password in the account tests.
		/// </summary>
		private const string Account = "Account=demo,UserID=demo,Extra=demo123,";
		/// <summary>
		/// Part of the query string expected in the page addresses opened by the window buttons.
		/// </summary>
		private const string Code = "Code=72738183212223";
		/// <summary>
		/// Created under LocalMachine by the HighImpacteMail test and removed with its parent key
		/// afterwards.
		/// </summary>
		private const string HieKey = @"SOFTWARE\KMT Software\High Impact eMail 3.0";

		/// <summary>
		/// Folder of the assembly holding FENDALIO; MINEVAN.config and the other config files are
		/// written and read here.
		/// </summary>
		private static readonly string Dir = Path.GetDirectoryName(typeof(FENDALIO).Assembly.Location);
		private static readonly string HieFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\High Impact eMail 3.0\My High Impact eMails";
		/// <summary>
		/// Starts at Dir; the constructor moves it up to the folder holding Enterprise.sln, where
		/// the stubs and examples folders are found.
		/// </summary>
		private readonly string root = Dir;
		private readonly string temp = Path.Combine(Path.GetTempPath(), "sendjobs" + Guid.NewGuid().ToString("N"));
		private readonly string outbox;
		private readonly string host;
		/// <summary>
		/// Each config file's bytes before the test, or null where the file didn't exist, so
		/// Dispose can put it back or remove it.
		/// </summary>
		private readonly Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();
		/// <summary>
		/// Reached through the extern alias SpeServerExe, which keeps that assembly's types apart
		/// from those of the other references.
		/// </summary>
		private readonly SpeServerExe::SpeServer.Server server;
		/// <summary>
		/// Saved so Dispose can undo the culture change made by one schedule test.
		/// </summary>
		private readonly CultureInfo culture = CultureInfo.CurrentCulture;
		/// <summary>
		/// Set by Start; tests that use app call Start first.
		/// </summary>
		private ActApplication app;

		public SendJobsTests()
		{
			// Walks up one folder at a time until the folder holding Enterprise.sln is reached.
			while (!File.Exists(Path.Combine(root, "Enterprise.sln")))
				root = Path.GetDirectoryName(root);
			foreach (string name in new[] { "MINEVAN.config", "SYRITROTags.config", "Template.config" })
			{
				string file = Path.Combine(Dir, name);
				// null marks a file that didn't exist, so Dispose deletes it instead of writing it
				// back.
				saved[file] = File.Exists(file) ? File.ReadAllBytes(file) : null;
			}
			outbox = Path.Combine(temp, "outbox");
			Directory.CreateDirectory(temp);
			// Binding to port 0 lets the system pick a free port, and the listener is stopped at
			// once so the server can bind the same port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			host = "localhost:" + port;
			// The server gets the port, the outbox folder that Message and OutboxCount read, and
			// the stubs/SpeServer/data folder under the solution root.
			server = new SpeServerExe::SpeServer.Server(port, outbox, Path.Combine(root, "stubs", "SpeServer", "data"));
			server.Start();
		}

		public void Dispose()
		{
			Ui.CloseAll();
			CultureInfo.CurrentCulture = culture;
			server.Stop();
			// Files that existed get their saved bytes back; files a test created are deleted.
			foreach (KeyValuePair<string, byte[]> file in saved)
			{
				if (file.Value != null)
					File.WriteAllBytes(file.Key, file.Value);
				else if (File.Exists(file.Key))
					File.Delete(file.Key);
			}
			// These statics outlive the test instance, so they are cleared here; otherwise the
			// next test would start with this test's window, settings and support flag.
			FENDALIO.TheSPEForm = null;
			FENDALIO.Parms = null;
			FENDALIO.HighImpacteMailSupported = false;
			SendForm.ActiveSendForm = null;
			// The recursive delete also removes the outbox and the copied data file.
			Directory.Delete(temp, true);
		}

		/// <summary>
		/// Writes the settings (the server, then the given ones), loads the sample data with the
		/// given extra lines into the host, loads the plug-in, logs on and shows the main window.
		/// </summary>
		private void Start(string settings, params string[] extraData)
		{
			// The server entry comes first, e.g. "SPEServer=localhost:PORT,Account=demo,..."; with
			// an empty settings string only the server is stored and the plug-in asks for the
			// account on first use.
			File.WriteAllText(Path.Combine(Dir, "MINEVAN.config"), "SPEServer=" + host + "," + settings);
			string data = Path.Combine(temp, "data.actdata");
			// The extra lines are appended to a copy of the sample data in temp, so the sample
			// file itself stays unchanged.
			File.WriteAllLines(data, File.ReadAllLines(Path.Combine(root, "examples", "ActHost", "sample.actdata")).Concat(extraData));
			app = new ActApplication(ActDataFile.Read(data));
			new FENDALIO().OnLoad(app);
			app.LogOn();
			app.Show();
			Ui.Pump();
		}

		private void Tools(string entry)
		{
			// Single throws if the Tools menu or the entry is missing or duplicated, which fails
			// the test.
			app.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "&Tools")
				.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == entry).PerformClick();
		}

		/// <summary>Opens the e-mail window and picks the template.</summary>
		private SendForm OpenEmail(string template = null)
		{
			Tools("DormeRel Email");
			// Clicking the entry is expected to store the new SendForm in FENDALIO.TheSPEForm.
			SendForm send = Assert.IsType<SendForm>(FENDALIO.TheSPEForm);
			if (template != null)
				Box<ComboBox>(send, "EmailTemplate").SelectedIndex = Box<ComboBox>(send, "EmailTemplate").FindStringExact(template);
			return send;
		}

		private static T Box<T>(Control form, string name) where T : Control
		{
			return (T)Ui.Find(form, name);
		}

		private string Setting(string key)
		{
			// Reads MINEVAN.config back, decodes it with MITETO.MITETOHelper.DecodeParms and takes
			// one key, so tests see what the plug-in stored.
			return (string)MITETO.MITETOHelper.DecodeParms(File.ReadAllText(Path.Combine(Dir, "MINEVAN.config")))[key];
		}

		private Contact Contact(string name)
		{
			return app.ActFramework.Contacts.GetContacts(null).Single(c => c.Name == name);
		}

		/// <summary>The contact's newest history record.</summary>
		private History Last(Contact contact)
		{
			return app.ActFramework.Histories.GetHistories(null, contact).Last();
		}

		/// <summary>The campaign ID in a record's details.</summary>
		private static string Campaign(History record)
		{
			// A campaign ID is 13 capitals or digits, standing alone, whose first character is not
			// I; the first such match is taken, or "" when there is none.
			return Regex.Match(record.Details, @"\b[A-HJ-Z0-9][A-Z0-9]{12}\b").Value;
		}

		private static string Get(string url)
		{
			// The client is disposed after one download; a failed request throws and fails the
			// test.
			using (WebClient client = new WebClient())
				return client.DownloadString(url);
		}

		/// <summary>
		/// Answers Mono's own file dialog as a user: picks the Personal folder (the dialog may open
		/// on a desktop folder that this machine lacks), types the path and presses Save or Open.
		/// </summary>
		private static void WhenFileDialog(string path)
		{
			// The form is matched by its type's full name, a nested type of CommonDialog that test
			// code can't name directly.
			Ui.When(f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm", f =>
			{
				// The FileDialog comes from the form's "owner" field, and its file name box and
				// Save/Open button from fields of that dialog.
				FileDialog dialog = Ui.Field<FileDialog>(f, "owner");
				Ui.Click(f, "Personal");
				Ui.Field<ComboBox>(dialog, "fileNameComboBox").Text = path;
				Ui.Field<Button>(dialog, "openSaveButton").PerformClick();
			});
		}

		/// <summary>
		/// Presses the button (Send Now or Schedule Send) with this subject; answers the
		/// confirmation with Yes (recording what it lists) and the result window after the change.
		/// </summary>
		private string Send(SendForm send, string subject, Action<Form> result, string button = "SendBtn")
		{
			// Stays null if no confirmation window appears.
			string listed = null;
			Box<TextBox>(send, "EmailSubject").Text = subject;
			// The result handler is set inside the confirmation handler, before Yes is clicked,
			// since Yes leads on to the result window.
			Ui.When(f => f is SendOneConf || f is SendConf || f is SendManyConf, f =>
			{
				Control list = Ui.Find(f, "SendToList");
				// One recipient gives the To label and the send-when text joined by a space, such
				// as "address Now"; many give the list's items joined by "|", or the address count
				// where there is no list, as with 208 recipients.
				listed = f is SendOneConf ? Ui.Find(f, "ToLbl").Text + " " + Ui.Find(f, "SendWhenDisplay").Text
					: list != null ? string.Join("|", ((ListBox)list).Items.Cast<string>()) : Ui.Find(f, "AddressCount").Text;
				Ui.When(r => r is SendResult || r is SendResultBasic, r =>
				{
					result(r);
					Ui.Click(r, "ResultOK");
				});
				Ui.Click(f, "YesSend");
			});
			// The click runs the whole sequence; by the time it returns the send window must be
			// disposed.
			Ui.Click(send, button);
			Assert.True(send.IsDisposed);
			return listed;
		}

		/// <summary>Sets the history parts a result window records.</summary>
		private static Action<Form> Parts(bool subject, bool template, bool link)
		{
			// The result window's boxes decide which parts the history record's Details get, as
			// the send tests compare.
			return f =>
			{
				Box<CheckBox>(f, "SubjectChk").Checked = subject;
				Box<CheckBox>(f, "TemplateNameChk").Checked = template;
				Box<CheckBox>(f, "LinkChk").Checked = link;
			};
		}

		/// <summary>The outbox message of the campaign to that recipient index.</summary>
		private string Message(string campaign, int index)
		{
			// Files are named "campaign-index.htm", index being the recipient's place in the send
			// from 0; a copy to the sender is "campaign-copy.htm".
			return File.ReadAllText(Path.Combine(outbox, campaign + "-" + index + ".htm"));
		}

		private int OutboxCount()
		{
			// 0 when the server hasn't made the folder.
			return Directory.Exists(outbox) ? Directory.GetFiles(outbox).Length : 0;
		}

		[Fact]
		public void FirstUseAsksForTheAccountAgainAfterAWrongPasswordThenListsTheServersTemplates()
		{
			// An empty settings string stores no account, so opening the window asks for one.
			Start("");
			List<string> errors = new List<string>();
			string[] second = null;
			// The first account window gets a wrong password; an error and then a second account
			// window holding the typed values are expected, and the right password is entered
			// there.
			Ui.When<AccountSetup>(first =>
			{
				Box<TextBox>(first, "AccountText").Text = "demo";
				Box<TextBox>(first, "UserIDText").Text = "demo";
				Box<TextBox>(first, "PasswordText").Text = "wrong";
				Ui.WhenMessage("There was an error retrieving account information", "OK", errors);
				// The second handler is set before OK is clicked on the first window and excludes
				// that window itself.
				Ui.When(f => f is AccountSetup && f != first, f =>
				{
					second = new[] { "AccountText", "UserIDText", "PasswordText" }.Select(n => Ui.Find(f, n).Text).ToArray();
					Box<TextBox>(f, "PasswordText").Text = "demo123";
					Ui.Click(f, "OKBtn");
				});
				Ui.Click(first, "OKBtn");
			});
			SendForm send = OpenEmail();

			// The message ends with the server's error text after a blank line.
			Assert.EndsWith("\n\nERROR Invalid account, user ID or password.", errors.Single());
			Assert.Equal(new[] { "demo", "demo", "wrong" }, second);
			Assert.Equal("demo123", Setting("Extra"));
			ComboBox templates = Box<ComboBox>(send, "EmailTemplate");
			Assert.Equal(new[] { "Announcement", "Newsletter" }, templates.Items.Cast<object>().Select(o => o.ToString()));
			Assert.Equal("Announcement", templates.Text);
			// The salutation box is disabled for the first template, Announcement, and enabled for
			// Newsletter.
			Assert.False(Box<TextBox>(send, "SalutationSC").Enabled);
			templates.SelectedIndex = 1;
			Assert.True(Box<TextBox>(send, "SalutationSC").Enabled);
			Assert.Equal("Welcome to DormeRel Email, demo.\nProduct level: Basic.", Box<Label>(send, "ServerMsg").Text);
			Assert.True(Box<Button>(send, "PurchaseBtn").Visible);
			Assert.True(Box<Button>(send, "HighImpacteMailBtn").Visible);
			Assert.Equal("Import", Box<Button>(send, "HighImpacteMailBtn").Text);
			// At the Basic level the purchase and import buttons show and Schedule Send is hidden;
			// the Pro tests raise the level on the server first.
			Assert.False(Box<Button>(send, "ScheduleSendBtn").Visible);
		}

		[Theory]
		[InlineData(false, false, false, false)]
		[InlineData(true, true, true, true)]
		public void SendToCurrentContactWritesTheMessageAndAHistoryRecordWithTheCheckedParts(bool subject, bool template, bool link, bool copy)
		{
			Start(Account);
			SendForm send = OpenEmail("Newsletter");
			// The é is expected in the message as the numeric entity &#233;.
			Box<TextBox>(send, "SalutationSC").Text = "See you at the caf\u00e9.";
			Box<CheckBox>(send, "CopyToYourself").Checked = copy;
			string confirmed = Send(send, "Spring offer", Parts(subject, template, link));

			// One recipient, so the confirmation shows the address and "Now".
			Assert.Equal("ann.baker@example.com Now", confirmed);
			History record = Last(Contact("Ann Baker"));
			string id = Campaign(record);
			string message = Message(id, 0);
			Assert.StartsWith("To: ann.baker@example.com\r\nSubject: Spring offer\r\n", message);
			Assert.Contains("<p>Dear Ann,</p>\n<p>See you at the caf&#233;.</p>", message);
			// Copy to yourself adds a second outbox file, the copy.
			Assert.Equal(copy ? 2 : 1, OutboxCount());
			if (copy)
				Assert.StartsWith("To: demo@example.com\r\nSubject: Spring offer\r\n", File.ReadAllText(Path.Combine(outbox, id + "-copy.htm")));
			Assert.Equal("DormeRel email", record.Regarding);
			List<string> parts = new List<string>();
			if (template)
				parts.Add("Template: Newsletter");
			if (subject)
				parts.Add("Subject: Spring offer");
			// Details lists the template, the subject, the campaign ID and the view link with the
			// recipient index, joined by ", "; with every box unchecked it is the ID alone.
			parts.Add(id);
			if (link)
				parts.Add("http://" + host + "/SpeView.aspx?C=demo/" + id + "&Inx=0");
			Assert.Equal(string.Join(", ", parts), record.Details);
		}

		[Theory]
		[InlineData("Ann Baker", "", "ann.baker@example.com", "Please enter a subject.")]
		[InlineData("Ivy Jones", "Hello", "ask at the desk", "No Email addresses have been selected.")]
		public void SendToCurrentContactNeedsASubjectAndAnAddress(string contact, string subject, string shown, string error)
		{
			// The extra contact's e-mail fields hold text that is not an address; the window shows
			// it but sending is refused.
			Start(Account, "contact | ivy | FIRSTNAME=Ivy | LASTNAME=Jones | BUSINESS_EMAIL=ask at the desk | PERSONAL_EMAIL=ask at the desk");
			app.UIContactManager.ShowAllContacts();
			((ListView)Ui.Find(app, "ContactList")).Items.Cast<ListViewItem>().Single(i => i.Text == contact).Selected = true;
			SendForm send = OpenEmail();
			// The window shows the selected contact's e-mail field as it is stored.
			Assert.Equal(shown, Ui.Find(send, "CurrentContact").Text);
			Box<TextBox>(send, "EmailSubject").Text = subject;
			List<string> seen = new List<string>();
			Ui.WhenMessage(error, "OK", seen);
			Ui.Click(send, "SendBtn");

			// The error is shown once, the window stays open and nothing reaches the outbox.
			Assert.Single(seen);
			Assert.False(send.IsDisposed);
			Assert.Equal(0, OutboxCount());
		}

		[Theory]
		[InlineData("SendLookup", "Contoso Garden Supply", 0, "carla.diaz@example.com, Carla|dan.evans@example.org, Dan|gina.hall@example.com, Gina")]
		[InlineData("SendAll", null, 0, "ann.baker@example.com, Ann|bob.chen@example.com, Bob|carla.diaz@example.com, Carla|dan.evans@example.org, Dan|"
			+ "erin.fox@example.com, Erin|frank.green@example.com, Frank|gina.hall@example.com, Gina|, Hank")]
		[InlineData("SendGroup", "Spring Fair", 0, "carla.diaz@example.com, Carla|erin.fox@example.com, Erin")]
		[InlineData("SendCompany", "Northwind Traders", 0, "ann.baker@example.com, Ann|bob.chen@example.com, Bob|frank.green@example.com, Frank")]
		[InlineData("SendAll", null, 200, "208")]
		public void SendToManyConfirmsTheAddressesThenSendsEveryRecipientAndRecordsIt(string option, string choice, int extra, string listed)
		{
			// extra adds that many contacts with addresses; with 200 added the confirmation gives
			// a count of 208, since the sample holds 8.
			Start(Account, Enumerable.Range(1, extra).Select(i => "contact | x" + i + " | FIRSTNAME=Extra" + i + " | BUSINESS_EMAIL=x" + i + "@example.net").ToArray());
			// Lookup sends to the host's current lookup, so the company is looked up before the
			// window opens; Group and Company pick from a combo box after the option is clicked.
			if (option == "SendLookup")
				app.UILookupManager.LookupCompany(app.ActFramework.Companies.GetCompanies(null).Single(c => c.Name == choice));
			SendForm send = OpenEmail("Newsletter");
			Ui.Click(send, option);
			if (option != "SendLookup" && choice != null)
			{
				ComboBox select = Box<ComboBox>(send, option == "SendGroup" ? "GroupSel" : "CompanySel");
				select.SelectedIndex = select.FindStringExact(choice);
			}
			// Each listed recipient is "address, first name", joined by "|"; a contact with no
			// address shows an empty address.
			Assert.Equal(listed, Send(send, "Fair news", Parts(true, false, true)));

			// The sent contacts are read in send order, so index i matches the outbox file and the
			// Inx in the link.
			ContactList sent = app.ApplicationState.CurrentContactList;
			string id = Campaign(Last(sent[0]));
			for (int i = 0; i < sent.Count; i++)
			{
				Assert.Equal("Subject: Fair news, " + id + ", http://" + host + "/SpeView.aspx?C=demo/" + id + "&Inx=" + i, Last(sent[i]).Details);
				// The business e-mail is used, or the personal one when that is null; a contact
				// with neither has no message to check.
				string email = (string)(app.ActFramework.Contacts.GetContactFieldDescriptor("TBL_CONTACT.BUSINESS_EMAIL", false).GetValue(sent[i])
					?? app.ActFramework.Contacts.GetContactFieldDescriptor("TBL_CONTACT.PERSONAL_EMAIL", false).GetValue(sent[i]));
				if (email != null)
					Assert.StartsWith("To: " + email + "\r\n", Message(id, i));
			}
			// Every recipient except the one contact without an address gets an outbox file.
			Assert.Equal(sent.Count(c => c.Name != "Hank Irwin"), OutboxCount());
		}

		[Theory]
		[InlineData("SearchTagRdo", "Autumn fair", "Autumn fair|Spring|Summer", null)]
		[InlineData("ExistSearchTagRdo", "Summer", "Summer|Spring", null)]
		[InlineData("SubjectRdo", "Fair news", "Fair news|Spring|Summer", "de-DE")]
		public void ProScheduleSendSendsAtTheChosenTimeAndRecordsTheSearchTag(string choice, string tag, string tags, string cultureName)
		{
			// The expected texts below are formatted with the current culture too, so this case
			// checks that the windows follow a non-default culture.
			if (cultureName != null)
				CultureInfo.CurrentCulture = new CultureInfo(cultureName);
			// Two existing tags are written as UTF-16; after the send a new tag is expected in
			// front of them, and a chosen existing one moved to the front.
			File.WriteAllLines(Path.Combine(Dir, "SYRITROTags.config"), new[] { "Spring", "Summer" }, Encoding.Unicode);
			// The level is raised on the server before Start so the plug-in stores ProdLvl as Pro.
			server.SetProductLevel("demo", "Pro");
			Start(Account);
			SendForm send = OpenEmail();
			Assert.Equal("Pro", Setting("ProdLvl"));
			// Two days ahead at 10:30, so nothing reaches the outbox until the server's SendDue is
			// called with this time.
			DateTime at = DateTime.Today.AddDays(2).AddHours(10).AddMinutes(30);
			Ui.When<ScheduleSend>(f =>
			{
				Box<DateTimePicker>(f, "DatePick").Value = at;
				Box<DateTimePicker>(f, "TimePick").Value = at;
				Ui.Click(f, "OKBtn");
			});
			List<string> errors = new List<string>();
			// Any send error is collected here and none may appear.
			Ui.WhenMessage("There was a problem sending", "OK", errors);
			string confirmed = Send(send, "Fair news", f =>
			{
				Ui.Click(f, choice);
				if (choice == "SearchTagRdo")
					Box<TextBox>(f, "TagText").Text = tag;
				else if (choice == "ExistSearchTagRdo")
					Box<ComboBox>(f, "ExistingTagCbo").SelectedItem = tag;
			}, "ScheduleSendBtn");

			Assert.Empty(errors);
			// The confirmation shows the address and the time in the pattern "M/d/yyyy, hh:mmtt"
			// of the current culture.
			Assert.Equal("ann.baker@example.com " + at.ToString("M/d/yyyy, hh:mmtt"), confirmed);
			History record = Last(Contact("Ann Baker"));
			Assert.Equal("DormeRel email Scheduled For " + at.ToString("htt MMM d, yyyy"), record.Regarding);
			// A scheduled record starts with a zero score, the tag, Status=NoResult and zero
			// clicks and opens, then the subject and campaign ID.
			Assert.Equal("Score=000 Tag=" + tag + " Status=NoResult Clicks=00 Opens=00, Subject: Fair news, " + Campaign(record), record.Details);
			Assert.Equal(tags, string.Join("|", SendResult.LoadTagsFile().Cast<string>()));
			Assert.Equal(0, OutboxCount());
			// SendDue at the scheduled time makes the server write the message.
			server.SendDue(at);
			Assert.StartsWith("To: ann.baker@example.com\r\nSubject: Fair news", Message(Campaign(record), 0));
		}

		[Theory]
		[InlineData("GetAllBtn")]
		[InlineData("ChooseBtn")]
		public void ScoresFromTrackedOpensAndClicksRewriteTheUnzappedRecords(string button)
		{
			server.SetProductLevel("demo", "Pro");
			Start(Account);
			app.UILookupManager.LookupCompany(app.ActFramework.Companies.GetCompanies(null).Single(c => c.Name == "Northwind Traders"));
			SendForm send = OpenEmail("Newsletter");
			Ui.Click(send, "SendLookup");
			// SubjectRdo makes the subject the search tag, as the Tag=Fair news entries checked
			// below show.
			Send(send, "Fair news", f => Ui.Click(f, "SubjectRdo"));
			History ann = Last(Contact("Ann Baker")), bob = Last(Contact("Bob Chen")), frank = Last(Contact("Frank Green"));
			string id = Campaign(ann);
			// Renaming the Score and Tag keys marks the first record as zapped; the score update
			// must leave it exactly as it is.
			ann.Details = ann.Details.Replace("Score=", "ScoreZAPPED=").Replace("Tag=", "TagX=");
			// In the loop below, each fetch of the E=open image address in a message is expected
			// to count one open for that recipient.
			string zapped = ann.Details;
			// Ann opens once, Bob twice, Frank follows the link.
			foreach (int i in new[] { 0, 1, 1 })
				Get(Regex.Match(Message(id, i), "src=\"([^\"]*E=open)\"").Groups[1].Value);
			HttpWebRequest click = (HttpWebRequest)WebRequest.Create(Regex.Match(Message(id, 2), "href=\"([^\"]*E=click[^\"]*)\"").Groups[1].Value);
			// With redirects off, the response to the click address itself is taken and closed,
			// and no further page is fetched.
			click.AllowAutoRedirect = false;
			click.GetResponse().Close();

			Tools("DormeRel Scores");
			string[] campaigns = null;
			// The Choose list shows each campaign as date and time, subject and the recipient
			// count in brackets; the first is checked and submitted.
			if (button == "ChooseBtn")
			{
				Ui.When<UpdateSelect>(f =>
				{
					ListView list = Box<ListView>(f, "UpdateSelectLstV");
					campaigns = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + " (" + i.SubItems[2].Text + ")").ToArray();
					list.Items[0].Checked = true;
					Ui.Click(f, "Submit");
				});
			}
			List<string> seen = new List<string>();
			Ui.WhenMessage("history records were updated", "OK", seen);
			ScoresForm scores = Assert.IsType<ScoresForm>(FENDALIO.TheSPEForm);
			Ui.Click(scores, button);

			// Two of the three records were updated, since the zapped one is skipped.
			Assert.Equal("2 history records were updated with new scores.", seen.Single());
			if (button == "ChooseBtn")
				Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d[AP]M Fair news \(3\)$", campaigns.Single());
			Assert.Equal(zapped, ann.Details);
			// Two opens and no click give 002; one click and no open gives 005.
			Assert.StartsWith("Score=002 Tag=Fair news Status=Opened Warm Clicks=00 Opens=02, Subject: Fair news, " + id, bob.Details);
			Assert.StartsWith("Score=005 Tag=Fair news Status=Opened Medium Clicks=01 Opens=00, Subject: Fair news, " + id, frank.Details);
			Ui.RecordOpenedPages();
			Ui.Click(scores, "OnlineReportsBtn");
			// The report row holds the ID, a date, subject and template, then 3, 3 and 1, the same
			// as three recipients, three opens and one click.
			Assert.Matches("<td>" + id + "</td><td>[^<]*</td><td>Fair news</td><td>Newsletter</td><td>3</td><td>3</td><td>1</td>", Get(Ui.OpenedPages(1).Single()));
		}

		[Theory]
		[InlineData("ACTFormatRdo", "Garden.txt")]
		[InlineData("ExcelFormatRdo", "Garden.csv")]
		public void SurveyResponsesAreSavedAsActTextWithTheImportWizardOrAsCsv(string format, string name)
		{
			server.SetProductLevel("demo", "Pro");
			Start(Account);
			// Two answers are posted before Start: the first has a comma in its Likes value and
			// the second has no Likes at all.
			Get("http://" + host + "/SpeSurvey.aspx?Survey=Garden&Email=ann.baker@example.com&Likes=Roses,+tulips&Again=Yes");
			Get("http://" + host + "/SpeSurvey.aspx?Survey=Garden&Email=bob.chen@example.com&Again=No");
			OpenEmail();
			Tools("DormeRel Scores");
			string file = Path.Combine(temp, name);
			string[] surveys = null;
			List<string> seen = new List<string>();
			Ui.When<SurveySelect>(f =>
			{
				ListView list = Box<ListView>(f, "SurveysLst");
				surveys = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + " " + i.SubItems[1].Text).ToArray();
				// Only the first survey is selected; the saved file must quote the value with a
				// comma and leave the missing one empty.
				list.Items[0].Selected = true;
				Ui.Click(f, format);
				WhenFileDialog(file);
				if (format == "ACTFormatRdo")
					Ui.WhenMessage("Do you want to launch ACT!'s Import feature?", "OK", seen);
				Ui.Click(f, "SaveSurveyBtn");
				// If saving left the window open, Exit closes it.
				if (f.DialogResult == DialogResult.None)
					Ui.Click(f, "ExitBtn");
			});
			Ui.Click(FENDALIO.TheSPEForm, "GetSurveysBtn");

			Assert.Equal(new[] { "Garden 2" }, surveys);
			Assert.Equal(new[] { "Email,Likes,Again", "ann.baker@example.com,\"Roses, tulips\",Yes", "bob.chen@example.com,,No" }, File.ReadAllLines(file));
			bool act = format == "ACTFormatRdo";
			Assert.Equal(act ? 1 : 0, seen.Count);
			// Only the ACT format asks to launch the import wizard, so only then is its window
			// awaited.
			if (act)
				Ui.WaitFor(() => Ui.OpenForms().Any(f => f.Text == "Import Wizard"), 5000, "the import wizard");
			else
				Assert.DoesNotContain(Ui.OpenForms(), f => f.Text == "Import Wizard");
		}

		[Theory]
		[InlineData("HelpBtn", "/editor/helpfiles/pluginhelp/ActHelpV7.htm", "<h2>ActHelpV7.htm</h2>")]
		[InlineData("PurchaseBtn", "/SpeActPurchaseV7.aspx?Acc=demo&Uid=demo&" + Code + "&", "<h2>SpeActPurchaseV7.aspx</h2>")]
		[InlineData("HighImpacteMailBtn", "/SpeImportTemplateV7.aspx?Acc=demo&Uid=demo&" + Code + "&AType=Open&", "<h2>SpeImportTemplateV7.aspx</h2>")]
		[InlineData("EditTemplate", "/SpeBasicV7.aspx?Acc=demo&Uid=demo&" + Code + "&Temp=Newsletter&Action=Edit&",
			"Merge fields: [Contact] [First Name] [Last Name] [Company] [Title] [Phone] [City] [E-mail] [Personal E-mail]")]
		[InlineData("PreviewTemplate", "/SpeEmailTemplateViewerV7.aspx?PageName=demo&SpeUserID=demo&TemplateName=Newsletter&Sal=Yes&",
			"<p>Dear [First Name],</p>\n<p>See you at the fair.</p>")]
		public void WindowButtonsOpenTheirPagesWithWhatTheyStored(string button, string page, string shows)
		{
			Start(Account);
			SendForm send = OpenEmail("Newsletter");
			Box<TextBox>(send, "SalutationSC").Text = "See you at the fair.";
			// Each button is expected to open one page on the local server whose address carries
			// the account and the window's stored values; the page is then fetched to check its
			// content.
			Ui.RecordOpenedPages();
			Ui.Click(send, button);

			string opened = Ui.OpenedPages(1).Single();
			Assert.StartsWith("http://" + host + page, opened);
			Assert.Contains(shows, Get(opened));
		}

		[Fact]
		public void ClearEmptiesTheBoxesAndAccountChangesTheStoredAccount()
		{
			Start(Account);
			SendForm send = OpenEmail("Newsletter");
			Box<TextBox>(send, "EmailSubject").Text = "Fair news";
			Box<TextBox>(send, "SalutationSC").Text = "See you at the fair.";
			Ui.Click(send, "NewBtn");
			Assert.Equal("", Box<TextBox>(send, "EmailSubject").Text);
			Assert.Equal("", Box<TextBox>(send, "SalutationSC").Text);

			string[] shown = null;
			// The account window shows the stored account, user ID and password; the new values
			// replace them in MINEVAN.config and the send window closes.
			Ui.When<AccountInfo>(f =>
			{
				shown = new[] { "AccountText", "UserIDText", "PasswordText" }.Select(n => Ui.Find(f, n).Text).ToArray();
				Box<TextBox>(f, "AccountText").Text = "acme";
				Box<TextBox>(f, "UserIDText").Text = "sam";
				Box<TextBox>(f, "PasswordText").Text = "s3cret";
				Ui.Click(f, "OKBtn");
			});
			Ui.Click(send, "AccountBtn");

			Assert.Equal(new[] { "demo", "demo", "demo123" }, shown);
			Assert.True(send.IsDisposed);
			Assert.Equal(new[] { "acme", "sam", "s3cret" }, new[] { "Account", "UserID", "Extra" }.Select(Setting));
		}

		[Fact]
		public void HighImpactEmailUploadsTheChosenFileAndSelectsItAsTemplate()
		{
			// The key and the folder are created for the test and removed in finally, the key
			// together with its parent.
			Registry.LocalMachine.CreateSubKey(HieKey).Close();
			Directory.CreateDirectory(HieFolder);
			try
			{
				// The static flag is set before Start; Dispose resets it.
				FENDALIO.HighImpacteMailSupported = true;
				string file = Path.Combine(temp, "Promo.htm");
				File.WriteAllText(file, "<p>[Salutation]</p><p>Hi [First Name]</p>");
				Start(Account);
				// A version notice window is expected and closed with OK.
				Ui.When<HIEVerNotify>(f => Ui.Click(f, "OKBtn"));
				SendForm send = OpenEmail();
				// With support on, the button text is no longer "Import".
				Assert.Equal("High Impact eMail", Box<Button>(send, "HighImpacteMailBtn").Text);
				List<string> seen = new List<string>();
				WhenFileDialog(file);
				Ui.WhenMessage("has been imported", "OK", seen);
				Ui.Click(send, "HighImpacteMailBtn");

				// The file name without its extension becomes the template name and is selected;
				// the file holds [Salutation], and the salutation box is enabled as for
				// Newsletter.
				Assert.Equal("The template Promo has been imported.", seen.Single());
				Assert.Equal("Promo", Box<ComboBox>(send, "EmailTemplate").Text);
				Assert.True(Box<TextBox>(send, "SalutationSC").Enabled);
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\KMT Software");
				Directory.Delete(HieFolder);
			}
		}

		[Fact]
		public void SubjectAndPersonalMessageUnderlineMisspeltWordsAsTheUserTypes()
		{
			Start(Account);
			SendForm send = OpenEmail("Newsletter");
			Box<TextBox>(send, "EmailSubject").Text = "Spring sael";
			Box<TextBox>(send, "SalutationSC").Text = "See you at the fiar.";
			// Each pair names a checker field on the send window and the one word it should flag:
			// the second checker watches the subject, the first the salutation.
			foreach (string[] box in new[] { new[] { "rapidSpellAsYouType2", "sael" }, new[] { "rapidSpellAsYouType1", "fiar" } })
			{
				RapidSpellAsYouType checker = Ui.Field<RapidSpellAsYouType>(send, box[0]);
				Ui.WaitFor(() => string.Join(" ", Ui.Field<System.Collections.ArrayList>(checker, "badWords").Cast<BadWord>().Select(b => b.Word)) == box[1],
					10000, box[1] + " underlined");
			}
		}
	}
}
