/*
 * Each test saves the three settings files beside the plug-in assembly and writes its own settings
 * into MINEVAN.config. It then builds the host from the sample data, hands it to FENDALIO.OnLoad,
 * logs on and shows the main window. From there it drives menus, buttons and dialogs through the
 * Ui helper and reflection, answering dialogs with handlers registered before the click that opens
 * them. A loopback HttpListener started by Serve plays the server, answering encoded parameter
 * tables, and X11 calls play a window manager under Xvfb. Dispose closes the windows, stops the
 * listener, writes the saved files back and clears the static fields the plug-in keeps, so each
 * test starts alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Act;
using Act.Framework.Contacts;
using Act.Framework.Histories;
using Act.UI;
using MINEVAN;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The plug-in as a user meets it in the host: the Tools-menu entries, the account setup, the
	/// Basic and Pro scores windows, the call list and its tag editing.
	/// </summary>
	public class PluginTests : IDisposable
	{
		/// <summary>
		/// Settings are comma-terminated Key=Value pairs; the two differ only in ProdLvl, which
		/// decides whether Scores opens the ScoresBasic or the ScoresForm window. Tests that serve
		/// replace 8401 with the listener's port.
		/// </summary>
		private const string Basic = "SPEServer=localhost:8401,Account=demo,UserID=demo,Extra=secret,ProdLvl=Basic,";
		private const string Pro = "SPEServer=localhost:8401,Account=demo,UserID=demo,Extra=secret,ProdLvl=Pro,";
		/// <summary>
		/// Used as campaign IDs in the served rows, the GSLIST answer and the expected history
		/// details.
		/// </summary>
		private const string Spring = "K7Q2M9X4D1P8A";
		private const string Summer = "P3W8N5C2R7T1B";

		private static readonly string Dir = Path.GetDirectoryName(typeof(FENDALIO).Assembly.Location);
		private readonly string configFile = Path.Combine(Dir, "MINEVAN.config");
		private readonly string tagsFile = Path.Combine(Dir, "SYRITROTags.config");
		private readonly string templateFile = Path.Combine(Dir, "Template.config");
		/// <summary>
		/// Contents of each file before the test, or null where the file did not exist; Restore
		/// puts each back.
		/// </summary>
		private readonly byte[] config;
		private readonly byte[] tags;
		private readonly byte[] templates;
		private ActApplication app;
		private HttpListener server;

		public PluginTests()
		{
			config = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
			tags = File.Exists(tagsFile) ? File.ReadAllBytes(tagsFile) : null;
			templates = File.Exists(templateFile) ? File.ReadAllBytes(templateFile) : null;
		}

		public void Dispose()
		{
			Ui.CloseAll();
			// Closing the listener makes the pending GetContext throw, which ends the serving
			// thread.
			if (server != null)
				server.Close();
			Restore(configFile, config);
			Restore(tagsFile, tags);
			Restore(templateFile, templates);
			FENDALIO.TheSPEForm = null;
			FENDALIO.Parms = null;
			SendForm.ActiveSendForm = null;
			// TagCopy keeps the search form it opened in this static field (the call list test
			// reads it back as a Form), so a later test must not find the previous test's form
			// there.
			typeof(TagCopy).GetField("id", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		private static void Restore(string file, byte[] content)
		{
			// A file that existed is rewritten byte for byte; one the test created is deleted.
			if (content != null)
				File.WriteAllBytes(file, content);
			else if (File.Exists(file))
				File.Delete(file);
		}

		/// <summary>Loads the sample data into the host, loads the plug-in, logs on and shows the main window.</summary>
		private void Start(string settings)
		{
			// The settings are in place before the host or the plug-in exists.
			File.WriteAllText(configFile, settings);
			string dir = Dir;
			while (!File.Exists(Path.Combine(dir, "Enterprise.sln")))
				dir = Path.GetDirectoryName(dir);
			app = new ActApplication(ActDataFile.Read(Path.Combine(dir, "examples", "ActHost", "sample.actdata")));
			// OnLoad comes before LogOn: the logon test expects the Tools entries and toolbar
			// buttons to appear at logon.
			new FENDALIO().OnLoad(app);
			app.LogOn();
			app.Show();
			Ui.Pump();
		}

		private ToolStripMenuItem ToolsMenu()
		{
			// The ampersand marks the menu mnemonic; Single throws unless exactly one top-level
			// item has this text.
			return app.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "&Tools");
		}

		private void Tools(string entry)
		{
			// PerformClick raises the item's Click as a user's click would, so its handler runs.
			ToolsMenu().DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == entry).PerformClick();
		}

		private static IEnumerable<Control> All(Control root)
		{
			// Depth-first, each control before its descendants, so toolbars nested in panels are
			// found too.
			foreach (Control c in root.Controls)
			{
				yield return c;
				foreach (Control inner in All(c))
					yield return inner;
			}
		}

		private string Setting(string key)
		{
			// The file is read again each time, so this shows what was last saved, e.g. CLHint.
			return (string)Decode(File.ReadAllText(configFile))[key];
		}

		private static Hashtable Decode(string parms)
		{
			return MITETO.MITETOHelper.DecodeParms(parms);
		}

		private Contact Contact(string name)
		{
			return app.ActFramework.Contacts.GetContacts(null).Single(c => c.Name == name);
		}

		/// <summary>The score part (up to the first comma) of the contact's DormeRel records.</summary>
		private string[] Scores(string name)
		{
			// Only records whose Regarding starts with DormeRel count, and their Details are cut
			// before the first comma. So "Score=004 ... Opens=04, " followed by the Spring ID
			// becomes "Score=004 ... Opens=04". Details with no comma would make IndexOf return -1
			// and Substring throw.
			return app.ActFramework.Histories.GetHistories(null, Contact(name)).Where(h => h.Regarding.StartsWith("DormeRel"))
				.Select(h => h.Details.Substring(0, h.Details.IndexOf(','))).ToArray();
		}

		private static string[] Items(ComboBox box)
		{
			// Items compare by their ToString text.
			return box.Items.Cast<object>().Select(o => o.ToString()).ToArray();
		}

		private static void Invoke(Control control, string method, EventArgs e)
		{
			// The method is looked up on Control itself. MethodInfo.Invoke still dispatches
			// virtually, so a form's override of OnMove or a list's override of OnDoubleClick
			// runs.
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		/// <summary>Answers the next message box with OK and records its text.</summary>
		private static List<string> AnswerMessage()
		{
			List<string> seen = new List<string>();
			// This only registers a handler: the list is empty on return and fills when the box
			// appears, so callers read it after the click that raises the box.
			Ui.When(Ui.IsMessageBox, f =>
			{
				seen.Add(Ui.MessageText(f));
				Ui.Click(f, "OK");
			});
			return seen;
		}

		/// <summary>Opens the Pro scores window and from it the call list, with these search tags saved.</summary>
		private TagCopy OpenCallList(params string[] searchTags)
		{
			// Search tags go one per line in UTF-16 before Start; with no arguments the file is
			// empty.
			File.WriteAllLines(tagsFile, searchTags, Encoding.Unicode);
			Start(Pro);
			Tools("DormeRel Scores");
			Assert.IsType<ScoresForm>(FENDALIO.TheSPEForm);
			// The Pro window's ViewTagsBtn opens the call list; Single fails unless exactly one
			// TagCopy is open.
			Ui.Click(FENDALIO.TheSPEForm, "ViewTagsBtn");
			return Ui.OpenForms().OfType<TagCopy>().Single();
		}

		[DllImport("libX11")]
		private static extern IntPtr XOpenDisplay(IntPtr name);

		[DllImport("libX11")]
		private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);

		[DllImport("libX11")]
		private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);

		[DllImport("libX11")]
		private static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, IntPtr[] data, int count);

		[DllImport("libX11")]
		private static extern int XCloseDisplay(IntPtr display);

		/// <summary>
		/// No window manager runs under Xvfb, so a window asked to minimize stays as it is. This
		/// stands in for one: it marks the window's frame hidden as a window manager does, then
		/// raises Move as Windows does on minimizing (Mono raises only Resize).
		/// </summary>
		private static void MinimizeAsWindowManager(Form form)
		{
			IntPtr display = XOpenDisplay(IntPtr.Zero), root, frame, children;
			int count;
			// The X parent of the form's window is taken as its frame; XOpenDisplay with a null
			// name uses the DISPLAY environment variable.
			XQueryTree(display, form.Handle, out root, out frame, out children, out count);
			// Sets the frame's _NET_WM_STATE to the single atom _NET_WM_STATE_HIDDEN; the wait
			// below gives Mono up to 5000 ms to report Minimized.
			XChangeProperty(display, frame, XInternAtom(display, "_NET_WM_STATE", false), (IntPtr)4, 32, 0,
				new[] { XInternAtom(display, "_NET_WM_STATE_HIDDEN", false) }, 1);
			XCloseDisplay(display);
			Ui.WaitFor(() => form.WindowState == FormWindowState.Minimized, 5000, "the call list to minimize");
			// OnMove is raised only after the state reads Minimized, so its handler sees the
			// minimized state.
			Invoke(form, "OnMove", EventArgs.Empty);
		}

		/// <summary>
		/// Makes the window the active one as a window manager does, through the root window's
		/// _NET_ACTIVE_WINDOW (a modal dialog stays active while a window it opens is shown).
		/// </summary>
		private static void ActivateAsWindowManager(Form form)
		{
			IntPtr display = XOpenDisplay(IntPtr.Zero), root, frame, children;
			int count;
			XQueryTree(display, form.Handle, out root, out frame, out children, out count);
			// The property is set on the root window, not the frame, and names the frame as the
			// active window.
			XChangeProperty(display, root, XInternAtom(display, "_NET_ACTIVE_WINDOW", false), (IntPtr)33, 32, 0, new[] { frame }, 1);
			XCloseDisplay(display);
			Ui.WaitFor(() => Form.ActiveForm == form, 5000, "the window to be active");
		}

		/// <summary>
		/// Answers GTEM with two templates, the server's choice first though it sorts last; GSLIST
		/// with the sample's two campaigns; SCORE with new scores for Ann's Spring record, Dan's
		/// zapped Spring record and Bob's Summer record (those of the asked campaigns). With an
		/// error, R1 is that error. Returns the port.
		/// </summary>
		private int Serve(string error)
		{
			// Listening on port 0 lets the system pick a free port; the probe is stopped so the
			// HttpListener can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// Columns follow the header built for SCORE answers: contact ID, campaign ID, score,
			// status, clicks, opens.
			string[][] rows =
			{
				new[] { Contact("Ann Baker").ID.ToString(), Spring, "7", "Opened Medium", "1", "2" },
				new[] { Contact("Dan Evans").ID.ToString(), Spring, "5", "Opened Medium", "1", "0" },
				new[] { Contact("Bob Chen").ID.ToString(), Summer, "2", "Opened Warm", "0", "2" },
			};
			HttpListener listener = server = new HttpListener();
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			// A background thread serves one request at a time and does not keep the test process
			// alive.
			new Thread(() =>
			{
				while (true)
				{
					HttpListenerContext c;
					try { c = listener.GetContext(); } catch { return; }
					// Requests and answers are parameter tables in MITETOHelper's encoding; S1
					// names the request.
					Hashtable req = Decode(new StreamReader(c.Request.InputStream).ReadToEnd());
					Hashtable ans = new Hashtable();
					ans["R1"] = error ?? "OK";
					// Row 0 of each table is its header.
					if ((string)req["S1"] == "GTEM")
						ans["R2_CSV"] = new[,] { { "Template", "Salutation", "Selected" }, { "Zeta Offer", "True", "True" }, { "alpha news", "False", "False" } };
					else if ((string)req["S1"] == "GSLIST")
						ans["R21_CSV"] = new[,] { { "CampaignID", "Name", "Updates" }, { Spring, "Spring garden sale", "2" }, { Summer, "Summer news", "1" } };
					else
					{
						string[,] wanted = (string[,])req["S21_CSV"];
						// Rows after the header of S21_CSV carry campaign IDs in column 0, and ALL
						// asks for every row. Asking for Summer only yields Bob's row; asking for
						// ALL yields all three.
						List<string> ids = Enumerable.Range(1, wanted.GetLength(0) - 1).Select(i => wanted[i, 0]).ToList();
						string[][] found = rows.Where(r => ids.Contains("ALL") || ids.Contains(r[1])).ToArray();
						string[,] csv = new string[found.Length + 1, 6];
						string[] head = { "ContactID", "CampaignID", "Score", "Status", "Clicks", "Opens" };
						// Row 0 takes the header and row i the found row i - 1.
						for (int i = 0; i <= found.Length; i++)
							for (int j = 0; j < 6; j++)
								csv[i, j] = i == 0 ? head[j] : found[i - 1][j];
						ans["R21_CSV"] = csv;
					}
					byte[] body = Encoding.ASCII.GetBytes(MITETO.MITETOHelper.EncodeParms(ans));
					c.Response.OutputStream.Write(body, 0, body.Length);
					// Closing the response sends it.
					c.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return port;
		}

		[Fact]
		public void LogonAddsToolsEntriesAndToolbarButtonsAndLogoffRemovesThem()
		{
			Start(Basic);
			string[] entries = { "DormeRel Email", "DormeRel Scores" };
			// MenuStrip derives from ToolStrip, so it is excluded; the host is expected to have
			// two toolbars.
			ToolStrip[] bars = All(app).OfType<ToolStrip>().Where(b => !(b is MenuStrip)).ToArray();
			Assert.Equal(2, bars.Length);
			Assert.Equal(entries, ToolsMenu().DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
			foreach (ToolStrip bar in bars)
				Assert.Equal(entries, bar.Items.Cast<ToolStripItem>().Select(i => i.Text));

			// The same toolbar instances are checked after logoff, so the entries must be removed
			// from them.
			app.LogOff();
			Assert.Empty(ToolsMenu().DropDownItems);
			foreach (ToolStrip bar in bars)
				Assert.Empty(bar.Items);
		}

		[Theory]
		[InlineData("CancelBtn", null)]
		[InlineData("CreateBtn", "http://localhost:8401/SpeBuildAccountV7.aspx?From=Act2005&Ver=7.0.0.0&SourceId=")]
		public void EmailWithoutAccountAsksForOneAndCreateOpensSignUpPage(string button, string page)
		{
			// Only a server is set, with no account, so the email entry has to ask for one.
			Start("SPEServer=localhost:8401,");
			Ui.RecordOpenedPages();
			bool asked = false;
			List<string> errors = new List<string>();
			Ui.WhenMessage("Could not connect", "OK", errors);
			Ui.When<AccountSetup>(f =>
			{
				asked = true;
				Ui.Click(f, button);
			});
			Tools("DormeRel Email");
			Ui.Pump(800);

			Assert.True(asked);
			Assert.Empty(errors);
			Assert.Null(FENDALIO.TheSPEForm);
			// Cancel opens no page; Create opens the sign-up page once.
			Assert.Equal(page == null ? new string[0] : new[] { page }, Ui.OpenedPages(page == null ? 0 : 1));
		}

		[Theory]
		[InlineData("Online Reports", "http://localhost:8401/SpeBasicV7.aspx?Acc=demo&Uid=demo&Code=877371867388&Action=Reports&Source=Act2005&Ver=7.0.0.0")]
		[InlineData("Learn about DormeRel Email Pro", "http://localhost:8401/editor/helpfiles/pluginhelp/LearnDormeRelPro.htm")]
		[InlineData("Help", "http://localhost:8401/editor/helpfiles/pluginhelp/ActReportHelpV7.htm")]
		public void ScoresOnBasicAccountShowsBasicWindowWhoseButtonsOpenTheirPages(string button, string page)
		{
			Start(Basic);
			Ui.RecordOpenedPages();
			Tools("DormeRel Scores");
			Form scores = FENDALIO.TheSPEForm;
			Assert.IsType<ScoresBasic>(scores);

			// Each button opens its page and closes the window, which also clears TheSPEForm.
			Ui.Click(scores, button);
			Assert.Equal(new[] { page }, Ui.OpenedPages(1));
			Assert.True(scores.IsDisposed);
			Assert.Null(FENDALIO.TheSPEForm);
		}

		[Theory]
		[InlineData("OK", "ScoreZAPPED=001 TagX=Spring StatusX=Opened Once ClicksX=00 OpensX=01", "ScoreZAPPED=006 TagX=Summer StatusX=Opened Medium ClicksX=01 OpensX=01")]
		[InlineData("Cancel", "Score=001 Tag=Spring Status=Opened Once Clicks=00 Opens=01", "Score=006 Tag=Summer Status=Opened Medium Clicks=01 Opens=01")]
		public void ZapRenamesScoreKeysOfCurrentContactsRecordsOnceConfirmed(string answer, string spring, string summer)
		{
			Start(Pro);
			Tools("DormeRel Scores");
			Form scores = FENDALIO.TheSPEForm;
			Assert.IsType<ScoresForm>(scores);
			// The label and the confirmation text both name the current contact, Ann Baker.
			Assert.Equal("Current contact: Ann Baker", Ui.Find(scores, "ZapLbl").Text);

			List<string> seen = new List<string>();
			Ui.WhenMessage("Are you sure you want to ZAP all score data for the current contact (Ann Baker)", answer, seen);
			Ui.Click(scores, "ZapBtn");
			Assert.Single(seen);
			// OK renames every key of both of Ann's records (Score to ScoreZAPPED, the others with
			// an X) and keeps the values. Cancel leaves them as they were. Bob's record is
			// untouched either way.
			Assert.Equal(new[] { spring, summer }, Scores("Ann Baker"));
			Assert.Equal(new[] { "Score=001 Tag=Summer Status=Opened Once Clicks=00 Opens=01" }, Scores("Bob Chen"));
		}

		[Theory]
		[InlineData("GetAllBtn", null, "2 history records were updated with new scores.")]
		[InlineData("ChooseBtn", null, "1 history records were updated with new scores.")]
		[InlineData("GetAllBtn", "Wrong account or password", "There was a problem retrieving scores.\r\n\r\nWrong account or password")]
		public void GetScoresRewritesUnzappedRecordsOfThatCampaignAndSaysHowMany(string button, string error, string message)
		{
			Start(Pro);
			// Start comes first because Serve looks contacts up in the running host; the settings
			// are then rewritten, so the next menu click meets the listener's port.
			File.WriteAllText(configFile, Pro.Replace("8401", Serve(error).ToString()));
			Tools("DormeRel Scores");
			string[] listed = null;
			if (button == "ChooseBtn")
			{
				// The choice dialog lists each campaign's name and update count; ticking the
				// second row, Summer, asks for that campaign only.
				Ui.When<UpdateSelect>(f =>
				{
					ListView campaigns = Ui.Field<ListView>(f, "UpdateSelectLstV");
					listed = campaigns.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + " " + i.SubItems[2].Text).ToArray();
					campaigns.Items[1].Checked = true;
					Ui.Click(f, "Submit");
				});
			}
			// Set before the click, since the result box opens during it.
			List<string> seen = AnswerMessage();
			Ui.Click(FENDALIO.TheSPEForm, button);

			Assert.Equal(message, seen.Single());
			if (button == "ChooseBtn")
				Assert.Equal(new[] { "Spring garden sale 2", "Summer news 1" }, listed);
			// Get All asks for ALL, so Ann's Spring record takes 007 and Bob's Summer record 002,
			// two updates. Dan's zapped record is skipped though a row is served for it. Choosing
			// Summer updates only Bob's record, and with an error nothing changes. Ann's Summer
			// record stays 006 since no row names it.
			bool all = button == "GetAllBtn" && error == null;
			Assert.Equal(new[] { all ? "Score=007 Tag=Spring Status=Opened Medium Clicks=01 Opens=02" : "Score=001 Tag=Spring Status=Opened Once Clicks=00 Opens=01",
				"Score=006 Tag=Summer Status=Opened Medium Clicks=01 Opens=01" }, Scores("Ann Baker"));
			Assert.Equal(new[] { "ScoreZAPPED=001 TagX=Spring StatusX=Opened Once ClicksX=00 OpensX=01" }, Scores("Dan Evans"));
			Assert.Equal(new[] { error == null ? "Score=002 Tag=Summer Status=Opened Warm Clicks=00 Opens=02" : "Score=001 Tag=Summer Status=Opened Once Clicks=00 Opens=01" },
				Scores("Bob Chen"));
			// Only the part before the first comma is replaced; the rest of Bob's first record,
			// including its page address with port 8401, is kept.
			Assert.EndsWith(", Template: Newsletter, Subject: Summer news, " + Summer + ", http://localhost:8401/SpeView.aspx?C=demo/" + Summer + "&Inx=1",
				app.ActFramework.Histories.GetHistories(null, Contact("Bob Chen")).First().Details);
		}

		[Theory]
		[InlineData("", "Zeta Offer")]
		[InlineData("HiTemplateName=alpha news,", "alpha news")]
		public void EmailWindowSelectsServersTemplateOrTheOneLastUsed(string lastUsed, string selected)
		{
			Start(Pro);
			// The optional HiTemplateName setting names the template used last; without it the
			// served Selected flag decides.
			File.WriteAllText(configFile, Pro.Replace("8401", Serve(null).ToString()) + lastUsed);
			Tools("DormeRel Email");
			Form send = FENDALIO.TheSPEForm;
			Assert.IsType<SendForm>(send);
			// Listed alphabetically regardless of case: an ordinal sort would put Zeta Offer
			// first, as upper-case Z sorts before lower-case a.
			Assert.Equal(new[] { "alpha news", "Zeta Offer" }, Items(Ui.Field<ComboBox>(send, "EmailTemplate")));
			Assert.Equal(selected, Ui.Field<ComboBox>(send, "EmailTemplate").Text);
			Assert.Equal("ann.baker@example.com", Ui.Find(send, "CurrentContact").Text);
		}

		[Fact]
		public void CallListFindsTaggedRecordsAndTagCopyMinZapsTheContactChosenThere()
		{
			TagCopy list = OpenCallList("Spring", "Summer");
			Ui.Field<ComboBox>(list, "TagSel").SelectedItem = "Spring";
			Ui.Field<ComboBox>(list, "FilterSel").SelectedItem = "Opened Hot";
			// The button builds Tag=<tag> Status=<filter>, puts it on the clipboard and opens
			// Keyword Search with it.
			Ui.Click(list, "CopyClipBtn");

			Form search = Ui.OpenForms().Single(f => f.Text == "Keyword Search");
			Assert.Equal("Tag=Spring Status=Opened Hot", Ui.Find(search, "SearchText").Text);
			Assert.Equal("Tag=Spring Status=Opened Hot", Clipboard.GetText());
			ListView results = (ListView)Ui.Find(search, "Results");
			Assert.Equal(new[] { "Carla Diaz" }, results.Items.Cast<ListViewItem>().Select(i => i.Text));
			results.Items[0].Selected = true;
			// Double-clicking Carla makes her the current contact, the one TagCopyMin then zaps.
			Invoke(results, "OnDoubleClick", EventArgs.Empty);

			// Minimizing the call list brings up TagCopyMin.
			MinimizeAsWindowManager(list);
			TagCopyMin zap = Ui.OpenForms().OfType<TagCopyMin>().Single();
			List<string> seen = new List<string>();
			Ui.WhenMessage("ZAP all score data for the current contact (Carla Diaz)", "OK", seen);
			Ui.Click(zap, "ZapCtBtn");
			Assert.Single(seen);
			Assert.Equal(new[] { "ScoreZAPPED=012 TagX=Spring StatusX=Opened Hot ClicksX=02 OpensX=02" }, Scores("Carla Diaz"));
			// Only Carla's record is zapped; Ann's Spring record keeps its plain keys.
			Assert.Equal("Score=001 Tag=Spring Status=Opened Once Clicks=00 Opens=01", Scores("Ann Baker")[0]);

			// Return to the call list, then a new call list brings the Zap window up again.
			Ui.Click(zap, "ReturnBtn");
			Ui.Field<ComboBox>(list, "FilterSel").SelectedItem = "Opened Once";
			Ui.Click(list, "CopyClipBtn");
			// The second search window is reached through TagCopy's static id field, the one
			// Dispose resets.
			search = (Form)typeof(TagCopy).GetField("id", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			results = (ListView)Ui.Find(search, "Results");
			// Picked by name, so the test does not depend on the order of the Opened Once results.
			results.Items.Cast<ListViewItem>().Single(i => i.Text == "Ann Baker").Selected = true;
			Invoke(results, "OnDoubleClick", EventArgs.Empty);
			MinimizeAsWindowManager(list);
			Ui.WhenMessage("(Ann Baker)", "OK", seen);
			Ui.Click(Ui.OpenForms().OfType<TagCopyMin>().Single(), "ZapCtBtn");
			Assert.Equal("ScoreZAPPED=001 TagX=Spring StatusX=Opened Once ClicksX=00 OpensX=01", Scores("Ann Baker")[0]);
		}

		[Fact]
		public void RepairTrimsDetailsOfTaggedRecordsToStartAtScore()
		{
			TagCopy list = OpenCallList("Spring");
			// Erin's new record is tagged Spring and has its Details wrapped in RTF.
			History edited = app.ActFramework.Histories.CreateHistory(Contact("Erin Fox"), Guid.Empty, new HistoryType(SystemHistoryType.eMail),
				false, DateTime.Now, DateTime.Now, "DormeRel email", "{\\rtf1\\ansi Score=004 Tag=Spring Status=Opened Warm Clicks=00 Opens=04, " + Spring + "\\par\r\n}");
			Ui.Click(list, "Repair");

			// Repair drops the RTF prefix and the trailing \par and brace, leaving the score part,
			// a comma and the campaign ID.
			Assert.Equal("Score=004 Tag=Spring Status=Opened Warm Clicks=00 Opens=04, " + Spring, edited.Details);
			// With tag None and no status word every record is repaired.
			edited.Details = "{\\rtf1\\ansi " + edited.Details;
			Ui.Field<ComboBox>(list, "TagSel").SelectedIndex = 0;
			Ui.Click(list, "Repair");
			Assert.Equal("Score=004 Tag=Spring Status=Opened Warm Clicks=00 Opens=04, " + Spring, edited.Details);
			Assert.StartsWith("Score=000 Tag=Spring Status=NoResult Clicks=00 Opens=00, Template: Spring Sale",
				app.ActFramework.Histories.GetHistories(null, Contact("Erin Fox")).First().Details);
			// The repair progress window has closed by the time Repair returns.
			Assert.Empty(Ui.OpenForms().OfType<RepairMsg>());
		}

		[Fact]
		public void HintOnOffIsRememberedInTheSettings()
		{
			TagCopy list = OpenCallList();
			// The button shows the action it will take, so Hint Off means the hint is on; clicking
			// it saves CLHint=Off.
			Assert.Equal("Hint Off", Ui.Field<Button>(list, "HintBtn").Text);
			Ui.Click(list, "HintBtn");
			Assert.Equal("Hint On", Ui.Field<Button>(list, "HintBtn").Text);
			Assert.Equal("Off", Setting("CLHint"));
			list.Close();

			// A new call list reads the saved setting back.
			Tools("DormeRel Scores");
			Ui.Click(FENDALIO.TheSPEForm, "ViewTagsBtn");
			list = Ui.OpenForms().OfType<TagCopy>().Single();
			Assert.Equal("Hint On", Ui.Field<Button>(list, "HintBtn").Text);
			Ui.Click(list, "HintBtn");
			Assert.Equal("On", Setting("CLHint"));
		}

		[Fact]
		public void EditTagsAddsScansMergesAndZapsTags()
		{
			TagCopy list = OpenCallList("Spring");
			ComboBox tagSel = Ui.Field<ComboBox>(list, "TagSel");

			Ui.When<AddTags>(f =>
			{
				Ui.Field<TextBox>(f, "NewTagText").Text = " Autumn ";
				Ui.Click(f, "AddTagBtn");
			});
			Ui.Click(list, "Edit Tags");
			// The text is trimmed, and the new tag goes right after None, ahead of the saved
			// Spring.
			Assert.Equal(new[] { "None", "Autumn", "Spring" }, Items(tagSel));

			string[] scanned = null;
			int scanProgressLeft = -1;
			Ui.When<AddTags>(f =>
			{
				// AddTags is made the active window before Scan opens TagScan from it.
				ActivateAsWindowManager(f);
				Ui.When<TagScan>(s =>
				{
					ListBox found = Ui.Field<ListBox>(s, "TagList");
					// The scan lists the tags found in the records: Spring and Summer.
					scanned = found.Items.Cast<string>().ToArray();
					found.SetSelected(found.Items.IndexOf("Summer"), true);
					Ui.Click(s, "Add Selected Tags");
				});
				Ui.Click(f, "Scan");
				// Counted after Scan returns; the scan progress window must be closed by then.
				scanProgressLeft = Ui.OpenForms().OfType<TagScanMsg>().Count();
			});
			Ui.Click(list, "Edit Tags");
			Assert.Equal(new[] { "Spring", "Summer" }, scanned);
			Assert.Equal(0, scanProgressLeft);
			// Summer, added last, also goes right after None.
			Assert.Equal(new[] { "None", "Summer", "Autumn", "Spring" }, Items(tagSel));

			string[] merged = null;
			int progressLeft = -1;
			List<string> seen = new List<string>();
			Ui.When<AddTags>(f =>
			{
				Ui.Field<ComboBox>(f, "MergeFromCbx").SelectedItem = "Summer";
				Ui.Field<ComboBox>(f, "MergeToCbx").SelectedItem = "Spring";
				ActivateAsWindowManager(f);
				Ui.Click(f, "Merge");
				// Read while the dialog is open: merging Summer into Spring retags Ann's Summer
				// record, which keeps its score.
				merged = Scores("Ann Baker");
				progressLeft = Ui.OpenForms().OfType<RepairMsg>().Count();
				Ui.Field<ComboBox>(f, "ZapTagCbx").SelectedItem = "Spring";
				Ui.WhenMessage("Are you sure you want to ZAP all score data with tag \"Spring\"", "OK", seen);
				// Zapping Spring zaps every Spring record, Ann's two and Frank's, after one
				// confirmation.
				Ui.Click(f, "Zap");
				// A tag merged into itself stays.
				Ui.Field<ComboBox>(f, "MergeFromCbx").SelectedItem = "Spring";
				Ui.Field<ComboBox>(f, "MergeToCbx").SelectedItem = "Spring";
				Ui.Click(f, "Merge");
				Ui.Click(f, "Close");
			});
			Ui.Click(list, "Edit Tags");
			Assert.Equal(new[] { "Score=001 Tag=Spring Status=Opened Once Clicks=00 Opens=01", "Score=006 Tag=Spring Status=Opened Medium Clicks=01 Opens=01" }, merged);
			Assert.Equal(0, progressLeft);
			Assert.Single(seen);
			Assert.Equal(new[] { "ScoreZAPPED=001 TagX=Spring StatusX=Opened Once ClicksX=00 OpensX=01", "ScoreZAPPED=006 TagX=Spring StatusX=Opened Medium ClicksX=01 OpensX=01" },
				Scores("Ann Baker"));
			Assert.Equal(new[] { "ScoreZAPPED=000 TagX=Spring StatusX=NoResult ClicksX=00 OpensX=00" }, Scores("Frank Green"));
			// Summer is gone after being merged away; Spring stays though zapped, and merging it
			// into itself did not drop it.
			Assert.Equal(new[] { "None", "Autumn", "Spring" }, Items(tagSel));
		}
	}
}
