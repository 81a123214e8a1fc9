/*
 * Starts the server in this process on a free loopback port, with its own temporary data and
 * outbox folders, and checks its replies to the plug-in's commands and tracking pages. Each test
 * gets a new instance, so a new server, and Dispose stops it and deletes the folders. Commands go
 * through Post and Call as hashtables of S fields, and the R fields of the reply are read back.
 * Send chains the database, import and send commands that most tests need before they can track,
 * score or view a campaign.
 */
extern alias SpeServerExe;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The server stand-in's rules that the plug-in's jobs rest on, through HTTP and the plug-in's
    /// own wire encoding, against a server running in this process.
    /// </summary>
    public class SpeServerTests : IDisposable
    {

        /// <summary>
        /// A GUID in "N" format makes the folder name unique, so concurrent instances never share
        /// data or outbox files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "spe" + Guid.NewGuid().ToString("N"));
        readonly string outbox;
        readonly string url;
        readonly SpeServerExe::SpeServer.Server server;

        public SpeServerTests()
        {
            outbox = Path.Combine(dir, "out");
            Directory.CreateDirectory(Path.Combine(dir, "data"));
            // The demo row matches the default S2, S10 and S3 values that Post sends, so requests
            // pass the login check unless a test overrides them.
            File.WriteAllText(Path.Combine(dir, "data", "accounts.csv"), "Account,UserID,Password\ndemo,demo,demo123\n");
            // The tests check that [Salutation] and [First Name] are replaced, and that the single
            // link is rewritten into a tracked click URL.
            File.WriteAllText(Path.Combine(dir, "data", "News.htm"),
                "<html><body><p>[Salutation]</p><p>Hi [First Name]</p><a href=\"http://example.com/a?b=1\">a</a></body></html>");
            File.WriteAllText(Path.Combine(dir, "data", "Plain.htm"), "<p>No personal message</p>");
            // Port 0 lets the OS pick an unused port, which is read back and released so the
            // server can bind it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = new SpeServerExe::SpeServer.Server(port, outbox, Path.Combine(dir, "data"));
            server.Start();
            url = "http://localhost:" + port;
        }

        public void Dispose()
        {
            server.Stop();
            // The server is stopped first, so its files are released before the recursive delete.
            Directory.Delete(dir, true);
        }

        Hashtable Post(string path, string command, params object[] fields)
        {
            // A key passed in fields replaces the default with the same key through the indexer.
            // For example, Call("GTEM", "S3", "wrong") sends the wrong password.
            Hashtable h = new Hashtable { { "S1", command }, { "S2", "demo" }, { "S10", "demo" }, { "S3", "demo123" }, { "S12", "7.0" } };
            // Fields are read as key and value pairs, so an odd count throws on the last key.
            for (int i = 0; i < fields.Length; i += 2)
                h[fields[i]] = fields[i + 1];
            return MITETO.MITETOHelper.DoHttpPOST(url + path, h);
        }

        Hashtable Call(string command, params object[] fields)
        {
            return Post("//dormerel/dispatch.dll", command, fields);
        }

        string Get(string path)
        {
            using (WebClient wc = new WebClient())
                return wc.DownloadString(url + path);
        }

        static string[,] Csv(params string[] rows)
        {
            // The column count comes from the first row. Split keeps trailing empty parts, so
            // "Fall," fills two cells with "Fall" and "".
            string[,] t = new string[rows.Length, rows[0].Split(',').Length];
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < t.GetLength(1); c++)
                    t[r, c] = rows[r].Split(',')[c];
            return t;
        }

        static string[] Row(object table, int r)
        {
            string[,] t = (string[,])table;
            return Enumerable.Range(0, t.GetLength(1)).Select(c => t[r, c]).ToArray();
        }

        /// <summary>CEATEDB, ADD2DB in chunks of two, then SEND (or SCHEDULE when at is given); returns the campaign ID.</summary>
        string Send(DateTime? at, params string[] emails)
        {
            // S13 carries the total number of contacts. The reply's header row is checked before
            // anything is added.
            Hashtable r = Call("CEATEDB", "S4", "Hello", "S5", "News", "S11", "Dear friend", "S13", emails.Length.ToString());
            Assert.Equal(new[] { "ContactID", "Email", "First Name" }, Row(r["R2_CSV"], 0));
            // Contacts go in chunks of at most two, with S13 giving the first row's offset. Three
            // emails give chunk 0 (c0, c1) and chunk 2 (c2).
            for (int first = 0; first < emails.Length; first += 2)
            {
                List<string> rows = new List<string> { "ContactID,Email,First Name" };
                for (int i = first; i < emails.Length && i < first + 2; i++)
                    rows.Add("c" + i + "," + emails[i] + ",Name" + i);
                Assert.Equal("OK", Call("ADD2DB", "S5", "News", "S13", first.ToString(), "S14_CSV", Csv(rows.ToArray()))["R1"]);
            }
            r = at == null ? Call("SEND", "S4", "Hello", "S5", "News")
                : Call("SCHEDULE", "S4", "Hello", "S5", "News", "S32", at.Value.ToString("MM/dd/yyyy"), "S33", at.Value.ToString("hh:mmtt"));
            Assert.StartsWith("OK ", (string)r["R1"]);
            string link = (string)r["R3"];
            Assert.StartsWith(url + "/SpeView.aspx?C=demo/", link);
            // The campaign ID is whatever follows "demo/" in the view link in R3.
            return link.Substring(link.IndexOf("demo/") + 5);
        }

        [Theory]
        [InlineData("wrong", "GTEM", "ERROR Invalid account, user ID or password.")]
        [InlineData("demo123", "NOPE", "ERROR Unknown command: NOPE")]
        public void Request_WithWrongPasswordOrCommand_AnswersError(string password, string command, string error)
        {
            Assert.Equal(error, Call(command, "S3", password)["R1"]);
        }

        [Fact]
        public void Gtem_ListsTemplatesLevelAndMessage()
        {
            Hashtable r = Call("GTEM");
            Assert.Equal("OK", r["R1"]);
            Assert.Equal(new[] { "Template", "Salutation", "Selected" }, Row(r["R2_CSV"], 0));
            Assert.Equal(new[] { "News", "True", "True" }, Row(r["R2_CSV"], 1));
            Assert.Equal(new[] { "Plain", "False", "False" }, Row(r["R2_CSV"], 2));
            Assert.StartsWith("SpeServerMessage,SpePurchase,", (string)r["R3"]);
            Assert.Equal("SPE HIE", r["R4"]);
            Assert.Equal("Basic", r["R7"]);
            // Raising the account to Pro changes R7 and drops SpePurchase from the R3 list.
            server.SetProductLevel("demo", "Pro");
            r = Call("GTEM");
            Assert.Equal("Pro", r["R7"]);
            Assert.DoesNotContain("SpePurchase", (string)r["R3"]);
        }

        [Fact]
        public void Send_WritesRenderedMessagesWithTrackedLinks()
        {
            // Only the two real addresses produce files. Each file is named by the recipient's
            // index, so bob at index 1 is "-1.htm".
            string id = Send(null, "ann@x.test", "bob@x.test", "nobody");
            Assert.Equal(13, id.Length);
            Assert.NotEqual('I', id[0]);
            Assert.Equal(2, Directory.GetFiles(outbox).Length);
            string msg = File.ReadAllText(Path.Combine(outbox, id + "-1.htm"));
            Assert.Contains("To: bob@x.test", msg);
            Assert.Contains("Subject: Hello", msg);
            Assert.Contains("<p>Dear friend</p><p>Hi Name1</p>", msg);
            Assert.Contains("<img src=\"" + url + "/SpeTrack.aspx?C=" + id + "&Inx=1&E=open\"", msg);
            string click = Regex.Match(msg, "href=\"([^\"]*)\"").Groups[1].Value;
            Assert.StartsWith(url + "/SpeTrack.aspx?C=" + id + "&Inx=1&E=click&U=", click);
            // Auto-redirect is off, so the Location header of the click URL can be compared with
            // the link from the template.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(click);
            req.AllowAutoRedirect = false;
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                Assert.Equal("http://example.com/a?b=1", resp.Headers["Location"]);
        }

        [Theory]
        [InlineData("b@x.test", 0, 0, null, 0)]
        [InlineData("b@x.test", 1, 0, "Opened Once", 1)]
        [InlineData("b@x.test", 3, 0, "Opened Warm", 3)]
        [InlineData("b@x.test", 4, 0, "Opened Medium", 4)]
        [InlineData("b@x.test", 0, 1, "Opened Medium", 5)]
        [InlineData("b@x.test", 1, 2, "Opened Hot", 11)]
        [InlineData("nobody", 0, 0, "Invalid", 0)]
        [InlineData("A@x.test", 0, 0, "Duplicate", 0)]
        public void Score_FollowsOpensAndClicks_AndIsFetchedOnce(string email, int opens, int clicks, string status, int score)
        {
            string id = Send(null, "a@x.test", email);
            for (int i = 0; i < opens; i++)
                Get("/SpeTrack.aspx?C=" + id + "&Inx=1&E=open");
            for (int i = 0; i < clicks; i++)
                Get("/SpeTrack.aspx?C=" + id + "&Inx=1&E=click");
            // R18 is "1" only when a scored row is waiting to be fetched.
            Assert.Equal(status == null ? "0" : "1", Call("GTEM")["R18"]);
            string[,] t = (string[,])Call("SCORE", "S21", "0", "S21_CSV", Csv("Campaigns", "ALL"))["R21_CSV"];
            Assert.Equal(new[] { "ContactID", "CampaignID", "Score", "Status", "Clicks", "Opens" }, Row(t, 0));
            Assert.Equal(status == null ? 1 : 2, t.GetLength(0));
            if (status != null)
                Assert.Equal(new[] { "c1", id, score.ToString(), status, clicks.ToString(), opens.ToString() }, Row(t, 1));
            // Column 1 is skipped, and the campaign ID and "0" are compared across the other two
            // columns.
            Assert.Equal(new[] { id, "0" }, Row(Call("GSLIST")["R21_CSV"], 1).Where((v, c) => c != 1));
        }

        [Fact]
        public void SurveyResponses_RoundTrip()
        {
            // The two responses answer different questions. The table then has one column for each
            // of Q1 to Q3, and a question a respondent skipped reads as "".
            Get("/SpeSurvey.aspx?Survey=Fall&Email=a@x.test&Q1=Yes&Q2=No");
            Get("/SpeSurvey.aspx?Survey=Fall&Email=b@x.test&Q3=Maybe&Q1=No");
            Assert.Equal(new[] { "Fall", "2" }, Row(Call("GSURVEYLIST")["R24_CSV"], 1));
            object t = Call("SURVEY", "S24", "0", "S24_CSV", Csv("SurveyName,Dummy", "Fall,"))["R24_CSV"];
            Assert.Equal(new[] { "Email", "Q1", "Q2", "Q3" }, Row(t, 0));
            Assert.Equal(new[] { "a@x.test", "Yes", "No", "" }, Row(t, 1));
            Assert.Equal(new[] { "b@x.test", "No", "", "Maybe" }, Row(t, 2));
        }

        [Fact]
        public void Schedule_WritesMessagesWhenTheTimeComes()
        {
            // The campaign is scheduled one minute ahead. SendDue(now) must write nothing, and
            // SendDue a minute after the set time writes the only recipient's "-0.htm" file.
            DateTime at = DateTime.Now.AddMinutes(1);
            string file = Path.Combine(outbox, Send(at, "a@x.test") + "-0.htm");
            server.SendDue(DateTime.Now);
            Assert.False(File.Exists(file));
            server.SendDue(at.AddMinutes(1));
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void StartHie_AddsTheTemplate()
        {
            // The template name comes from the file name in S20 without folder or extension. It is
            // added after News and Plain, with Salutation True and not selected.
            Hashtable r = Post("/SpeAutoImportTemplateV7.aspx", "StartHIE", "S6", "ACT", "S20", @"C:\Mail\Promo.htm", "S21", "<p>[Salutation], [First Name]</p>");
            Assert.StartsWith("OK ", (string)r["R1"]);
            Assert.Equal("Promo", r["R2"]);
            Assert.Equal("True", r["R3"]);
            Assert.Equal(new[] { "Promo", "True", "False" }, Row(Call("GTEM")["R2_CSV"], 3));
        }

        [Theory]
        [InlineData("72738183212223", "<td>Hello</td>")]
        [InlineData("72738183", "Invalid account")]
        public void ReportsPage_ChecksTheCode(string code, string shows)
        {
            Send(null, "a@x.test");
            string page;
            // An error status makes DownloadString throw, so the page body is read from the
            // exception's response instead.
            try
            {
                page = Get("/SpeBasicV7.aspx?Acc=demo&Uid=demo&Code=" + code + "&Action=Reports");
            }
            catch (WebException e)
            {
                page = new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
            }
            Assert.Contains(shows, page);
        }
    }
}
