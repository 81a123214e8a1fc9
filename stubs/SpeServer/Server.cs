// Stand-in for the DormeRel Email server: answers the plug-in's requests (POST .../dispatch.dll and
// the template import) and the pages it opens, keeps its state in memory for the run, and writes each
// "sent" message to an outbox folder instead of mailing it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using MITETO;

namespace SpeServer {
    /// <summary>
    /// The server. Accounts come from accounts.csv (Account,UserID,Password,Email) in the data folder and
    /// every account starts with the data folder's templates (*.htm, *.html; the name is the file name
    /// without extension). Requests are answered one at a time.
    /// </summary>
    public class Server {
        private class Recipient {
            public string ContactID;
            public string Email;
            public Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // "Invalid" or "Duplicate", decided when the campaign is made; such recipients get no message.
            public string Fixed;
            public int Opens;
            public int Clicks;
            // The score changed since SCORE last fetched it.
            public bool Changed;
        }

        private class Campaign {
            public string ID;
            public string Subject;
            public string Template;
            public string Html;
            public string Message;
            public string Host;
            public DateTime Time;
            public bool Sent;
            // The account holder's address when "Copy To Yourself" (S7) was ticked, else null.
            public string CopyTo;
            public List<Recipient> Recipients = new List<Recipient>();
        }

        private class Account {
            public string Name;
            public string UserID;
            public string Password;
            public string Email;
            public string Level = "Basic";
            public string Salutation = string.Empty;
            public string LastTemplate;
            public List<string> Fields = new List<string>();
            public SortedDictionary<string, string> Templates;
            public Campaign Pending;
            public List<Campaign> Campaigns = new List<Campaign>();
        }

        private class Survey {
            public string Name;
            public List<string> Questions = new List<string>();
            public List<NameValueCollection> Responses = new List<NameValueCollection>();
        }

        private static readonly Regex FieldPattern = new Regex(@"\[([A-Za-z][\w ]*)\]");
        private static readonly Regex LinkPattern = new Regex(@"(href\s*=\s*)([""'])(https?://.*?)\2", RegexOptions.IgnoreCase);
        private static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");
        private static readonly string BadLogin = "ERROR Invalid account, user ID or password.";

        private readonly int Port;
        private readonly string Outbox;
        private readonly object Gate = new object();
        private readonly List<Account> Accounts = new List<Account>();
        // The survey page's query names no account, so responses are kept for the whole server.
        private readonly List<Survey> Surveys = new List<Survey>();
        private HttpListener Listener;
        private Timer Clock;

        /// <summary>
        /// Reads the accounts and templates from DataFolder; SEND writes its messages to OutboxFolder.
        /// </summary>
        public Server(int Port, string OutboxFolder, string DataFolder) {
            this.Port = Port;
            Outbox = OutboxFolder;
            SortedDictionary<string, string> Templates = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string F in Directory.GetFiles(DataFolder)) {
                if (F.EndsWith(".htm", StringComparison.OrdinalIgnoreCase) || F.EndsWith(".html", StringComparison.OrdinalIgnoreCase)) {
                    Templates[Path.GetFileNameWithoutExtension(F)] = File.ReadAllText(F);
                }
            }
            string[] Lines = File.ReadAllLines(Path.Combine(DataFolder, "accounts.csv"));
            for (int I = 1; I < Lines.Length; I++) {
                string[] Cols = Lines[I].Split(',');
                if (Cols.Length >= 3) {
                    Account A = new Account();
                    A.Name = Cols[0].Trim();
                    A.UserID = Cols[1].Trim();
                    A.Password = Cols[2].Trim();
                    A.Email = Cols.Length > 3 ? Cols[3].Trim() : null;
                    A.Templates = new SortedDictionary<string, string>(Templates, StringComparer.OrdinalIgnoreCase);
                    Accounts.Add(A);
                }
            }
        }

        /// <summary>
        /// Starts listening on http://127.0.0.1:Port/ and http://localhost:Port/, and starts the
        /// clock that sends scheduled campaigns when their time comes.
        /// </summary>
        public void Start() {
            Listener = new HttpListener();
            Listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            Listener.Prefixes.Add("http://localhost:" + Port + "/");
            Listener.Start();
            Thread Worker = new Thread(Listen);
            Worker.IsBackground = true;
            Worker.Start();
            Clock = new Timer(delegate { SendDue(DateTime.Now); }, null, 15000, 15000);
        }

        /// <summary>
        /// Stops listening and the scheduling clock.
        /// </summary>
        public void Stop() {
            Clock.Dispose();
            Listener.Close();
        }

        /// <summary>
        /// Sets the product level ("Basic" or "Pro") of every user of the account. Only a caller of
        /// this class can do this; no request can.
        /// </summary>
        public void SetProductLevel(string AccountName, string Level) {
            lock (Gate) {
                foreach (Account A in Accounts) {
                    if (A.Name.Equals(AccountName, StringComparison.OrdinalIgnoreCase)) {
                        A.Level = Level;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the messages of every scheduled campaign whose time is at or before Now.
        /// </summary>
        public void SendDue(DateTime Now) {
            lock (Gate) {
                foreach (Account A in Accounts) {
                    foreach (Campaign C in A.Campaigns) {
                        if (!C.Sent && C.Time <= Now) {
                            Deliver(C);
                        }
                    }
                }
            }
        }

        private void Listen() {
            while (true) {
                HttpListenerContext Ctx;
                try {
                    Ctx = Listener.GetContext();
                } catch {
                    return;
                }
                try {
                    lock (Gate) {
                        Answer(Ctx);
                    }
                } catch (Exception E) {
                    Console.Error.WriteLine(E.Message);
                    try {
                        Ctx.Response.Abort();
                    } catch {
                    }
                }
            }
        }

        private void Answer(HttpListenerContext Ctx) {
            string Raw = Ctx.Request.RawUrl;
            int Q = Raw.IndexOf('?');
            string PathPart = Q < 0 ? Raw : Raw.Substring(0, Q);
            string Page = PathPart.Substring(PathPart.LastIndexOf('/') + 1);
            NameValueCollection Query = HttpUtility.ParseQueryString(Q < 0 ? string.Empty : Raw.Substring(Q + 1));
            string Host = Ctx.Request.Headers["Host"];
            HttpListenerResponse Resp = Ctx.Response;
            // The plug-in never closes its responses. A reply that ends when its connection closes (no
            // keep-alive, no length) still frees that connection on Mono, so the next request need not wait.
            Resp.KeepAlive = false;

            if (Ctx.Request.HttpMethod == "POST" && (Page.EndsWith("dispatch.dll", StringComparison.OrdinalIgnoreCase)
                || Page.Equals("SpeAutoImportTemplateV7.aspx", StringComparison.OrdinalIgnoreCase))) {
                string Body = new StreamReader(Ctx.Request.InputStream).ReadToEnd();
                Hashtable Ans = Dispatch(MITETOHelper.DecodeParms(Body), Host);
                Reply(Resp, 200, "text/plain", Encoding.UTF8.GetBytes(MITETOHelper.EncodeParms(Ans)));
                return;
            }
            Account A = null;
            if (Query["Code"] != null) {
                A = Find(Query["Acc"], Query["Uid"]);
                if (A == null || MITETOHelper.EncryptPassword(A.Password) != Query["Code"]) {
                    ReplyPage(Resp, 403, Page, "<p>" + BadLogin.Substring(6) + "</p>");
                    return;
                }
            }
            switch (Page.ToLowerInvariant()) {
                case "spetrack.aspx":
                    Track(Resp, Query);
                    break;
                case "spesurvey.aspx":
                    AddSurveyResponse(Query);
                    ReplyPage(Resp, 200, "Thank you", "<p>Thank you, your answers have been recorded.</p>");
                    break;
                case "speemailtemplateviewerv7.aspx":
                    Account Owner = Find(Query["PageName"], Query["SpeUserID"]);
                    string Html = null;
                    if (Owner != null && Owner.Templates.TryGetValue(Query["TemplateName"] ?? string.Empty, out Html)) {
                        Reply(Resp, 200, "text/html", Encoding.UTF8.GetBytes(Merge(Html, Query["Sal"] == "Yes" ? Owner.Salutation : null, null)));
                    } else {
                        ReplyPage(Resp, 404, Page, "<p>No such template.</p>");
                    }
                    break;
                case "spebasicv7.aspx" when A != null && Query["Action"] == "Reports":
                    ReplyPage(Resp, 200, "Reports for " + A.Name, Reports(A));
                    break;
                default:
                    StringBuilder Sb = new StringBuilder("<p>The DormeRel Email server stand-in shows this page for:</p><ul>");
                    foreach (string K in Query.AllKeys) {
                        Sb.Append("<li>" + Enc(K) + " = " + Enc(Query[K]) + "</li>");
                    }
                    Sb.Append("</ul>");
                    if (A != null && A.Fields.Count > 0) {
                        Sb.Append("<p>Merge fields: " + Enc("[" + string.Join("] [", A.Fields) + "]") + "</p>");
                    }
                    ReplyPage(Resp, 200, Page, Sb.ToString());
                    break;
            }
        }

        private Hashtable Dispatch(Hashtable Req, string Host) {
            Hashtable Ans = new Hashtable();
            Account A = Find((string)Req["S2"], (string)Req["S10"]);
            if (A == null || A.Password != (string)Req["S3"]) {
                Ans["R1"] = BadLogin;
                return Ans;
            }
            Ans["R1"] = "OK";
            string Command = (string)Req["S1"];
            switch (Command) {
                case "GTEM":
                    List<string[]> Rows = new List<string[]>();
                    bool Known = A.LastTemplate != null && A.Templates.ContainsKey(A.LastTemplate);
                    foreach (KeyValuePair<string, string> T in A.Templates) {
                        bool Sel = Known ? T.Key.Equals(A.LastTemplate, StringComparison.OrdinalIgnoreCase) : Rows.Count == 0;
                        Rows.Add(new string[] { T.Key, HasSalutation(T.Value).ToString(), Sel.ToString() });
                    }
                    Ans["R2_CSV"] = Table(new string[] { "Template", "Salutation", "Selected" }, Rows);
                    Ans["R3"] = "SpeServerMessage," + (A.Level == "Pro" ? string.Empty : "SpePurchase,")
                        + "Welcome to DormeRel Email, " + A.UserID + ".<br>Product level: " + A.Level + ".";
                    Ans["R4"] = "SPE HIE";
                    Ans["R5"] = string.Empty;
                    Ans["R7"] = A.Level;
                    int Updated = 0;
                    foreach (Campaign C in A.Campaigns) {
                        if (Updates(C) > 0) {
                            Updated++;
                        }
                    }
                    Ans["R18"] = Updated.ToString();
                    break;
                case "SSAL":
                    A.Salutation = (string)Req["S11"] ?? string.Empty;
                    break;
                case "SDBF":
                    string[,] Names = (string[,])Req["S15_CSV"];
                    A.Fields.Clear();
                    for (int I = 1; Names != null && I < Names.GetLength(0); I++) {
                        A.Fields.Add(Names[I, 0]);
                    }
                    break;
                case "CEATEDB":
                    string Html;
                    if (!A.Templates.TryGetValue((string)Req["S5"] ?? string.Empty, out Html)) {
                        Ans["R1"] = "ERROR There is no template named " + Req["S5"] + ".";
                        break;
                    }
                    List<string> Cols = new List<string> { "ContactID", "Email" };
                    foreach (Match M in FieldPattern.Matches(Html)) {
                        string Name = M.Groups[1].Value;
                        if (!Name.Equals("Salutation", StringComparison.OrdinalIgnoreCase) && !Cols.Exists(N => N.Equals(Name, StringComparison.OrdinalIgnoreCase))) {
                            Cols.Add(Name);
                        }
                    }
                    A.Pending = new Campaign();
                    A.Pending.Subject = (string)Req["S4"] ?? string.Empty;
                    A.Pending.Template = (string)Req["S5"];
                    A.Pending.Html = Html;
                    A.Pending.Message = (string)Req["S11"] ?? string.Empty;
                    // S9 ("SwiftNotify") is taken and not used.
                    A.Pending.CopyTo = (string)Req["S7"] == "isChecked" ? A.Email : null;
                    Ans["R2_CSV"] = Table(Cols.ToArray(), new List<string[]>());
                    break;
                case "ADD2DB":
                    string[,] Add = (string[,])Req["S14_CSV"];
                    if (A.Pending == null || Add == null) {
                        Ans["R1"] = "ERROR No send is open: CEATEDB comes first.";
                        break;
                    }
                    // Recipients are indexed in the order received; the plug-in sends its chunks in order.
                    for (int R = 1; R < Add.GetLength(0); R++) {
                        Recipient Rc = new Recipient();
                        Rc.ContactID = Add[R, 0];
                        Rc.Email = (Add[R, 1] ?? string.Empty).Trim();
                        for (int F = 2; F < Add.GetLength(1); F++) {
                            Rc.Values[Add[0, F]] = Add[R, F];
                        }
                        A.Pending.Recipients.Add(Rc);
                    }
                    break;
                case "SEND":
                case "SCHEDULE":
                    DateTime Due = DateTime.Now;
                    if (A.Pending == null) {
                        Ans["R1"] = "ERROR No send is open: CEATEDB comes first.";
                        break;
                    }
                    if (Command == "SCHEDULE" && !DateTime.TryParseExact(Req["S32"] + " " + Req["S33"], "MM/dd/yyyy hh:mmtt",
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out Due)) {
                        Ans["R1"] = "ERROR The schedule time " + Req["S32"] + " " + Req["S33"] + " is not valid.";
                        break;
                    }
                    Campaign New = A.Pending;
                    A.Pending = null;
                    New.ID = "C" + Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
                    New.Host = Host;
                    New.Time = Due;
                    HashSet<string> Seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (Recipient Rc in New.Recipients) {
                        if (Rc.Email.IndexOf('@') < 0) {
                            Rc.Fixed = "Invalid";
                        } else if (!Seen.Add(Rc.Email)) {
                            Rc.Fixed = "Duplicate";
                        }
                        Rc.Changed = Rc.Fixed != null;
                    }
                    A.Campaigns.Add(New);
                    A.LastTemplate = New.Template;
                    if (Command == "SEND") {
                        Deliver(New);
                        Ans["R1"] = "OK Your DormeRel Email has been sent to " + Seen.Count + " address(es).";
                    } else {
                        Ans["R1"] = "OK Your DormeRel Email will be sent to " + Seen.Count + " address(es) on "
                            + Due.ToString("MM/dd/yyyy hh:mmtt", CultureInfo.InvariantCulture) + ".";
                    }
                    Ans["R3"] = "http://" + Host + "/SpeView.aspx?C=" + A.UserID + "/" + New.ID;
                    break;
                case "GSLIST":
                    List<string[]> Listed = new List<string[]>();
                    foreach (Campaign C in A.Campaigns) {
                        Listed.Add(new string[] { C.ID, C.Time.ToString("MM/dd/yyyy hh:mmtt", CultureInfo.InvariantCulture) + " " + C.Subject, Updates(C).ToString() });
                    }
                    Ans["R21_CSV"] = Table(new string[] { "CampaignID", "Name", "Updates" }, Listed);
                    break;
                case "SCORE":
                    // One row per recipient whose score changed since it was last fetched.
                    string[,] Wanted = (string[,])Req["S21_CSV"];
                    List<string> IDs = new List<string>();
                    for (int I = 1; Wanted != null && I < Wanted.GetLength(0); I++) {
                        IDs.Add(Wanted[I, 0]);
                    }
                    List<string[]> Scores = new List<string[]>();
                    foreach (Campaign C in A.Campaigns) {
                        if (IDs.Contains("ALL") || IDs.Contains(C.ID)) {
                            foreach (Recipient Rc in C.Recipients) {
                                if (Rc.Changed) {
                                    Scores.Add(new string[] { Rc.ContactID, C.ID, (Rc.Opens + 5 * Rc.Clicks).ToString(), Status(Rc), Rc.Clicks.ToString(), Rc.Opens.ToString() });
                                    Rc.Changed = false;
                                }
                            }
                        }
                    }
                    Ans["R21_CSV"] = Table(new string[] { "ContactID", "CampaignID", "Score", "Status", "Clicks", "Opens" }, Scores);
                    break;
                case "GSURVEYLIST":
                    List<string[]> Counts = new List<string[]>();
                    foreach (Survey S in Surveys) {
                        Counts.Add(new string[] { S.Name, S.Responses.Count.ToString() });
                    }
                    Ans["R24_CSV"] = Table(new string[] { "Survey", "Responses" }, Counts);
                    break;
                case "SURVEY":
                    string[,] Which = (string[,])Req["S24_CSV"];
                    string SurveyName = Which != null && Which.GetLength(0) > 1 ? Which[1, 0] : string.Empty;
                    Survey Found = Surveys.Find(S => S.Name == SurveyName);
                    if (Found == null) {
                        Ans["R1"] = "ERROR There is no survey named " + SurveyName + ".";
                        break;
                    }
                    List<string> Head = new List<string> { "Email" };
                    Head.AddRange(Found.Questions);
                    List<string[]> Answers = new List<string[]>();
                    foreach (NameValueCollection Response in Found.Responses) {
                        Answers.Add(Head.ConvertAll(H => Response[H] ?? string.Empty).ToArray());
                    }
                    Ans["R24_CSV"] = Table(Head.ToArray(), Answers);
                    break;
                case "StartHIE":
                    string Imported = (string)Req["S20"] ?? string.Empty;
                    Imported = Path.GetFileNameWithoutExtension(Imported.Substring(Imported.LastIndexOfAny(new char[] { '\\', '/' }) + 1));
                    if (Imported.Length == 0) {
                        Ans["R1"] = "ERROR No template file name was given.";
                        break;
                    }
                    string Source = (string)Req["S21"] ?? string.Empty;
                    A.Templates[Imported] = Source;
                    Ans["R1"] = "OK The template " + Imported + " has been imported.";
                    Ans["R2"] = Imported;
                    Ans["R3"] = HasSalutation(Source).ToString();
                    break;
                default:
                    Ans["R1"] = "ERROR Unknown command: " + Command;
                    break;
            }
            return Ans;
        }

        private Account Find(string Name, string UserID) {
            return Accounts.Find(A => A.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)
                && A.UserID.Equals(UserID, StringComparison.OrdinalIgnoreCase));
        }

        private static bool HasSalutation(string Html) {
            return Html.IndexOf("[Salutation]", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static int Updates(Campaign C) {
            return C.Recipients.FindAll(R => R.Changed).Count;
        }

        private static string Status(Recipient R) {
            if (R.Fixed != null) return R.Fixed;
            if (R.Clicks >= 2) return "Opened Hot";
            if (R.Clicks == 1 || R.Opens >= 4) return "Opened Medium";
            if (R.Opens >= 2) return "Opened Warm";
            if (R.Opens == 1) return "Opened Once";
            return "NoResult";
        }

        private static string[,] Table(string[] Header, List<string[]> Rows) {
            string[,] T = new string[Rows.Count + 1, Header.Length];
            for (int C = 0; C < Header.Length; C++) {
                T[0, C] = Header[C];
                for (int R = 0; R < Rows.Count; R++) {
                    T[R + 1, C] = Rows[R][C];
                }
            }
            return T;
        }

        private static string Enc(string Text) {
            return HttpUtility.HtmlEncode(Text ?? string.Empty).Replace("\r\n", "<br>").Replace("\n", "<br>");
        }

        /// <summary>
        /// Puts Message (when given) in place of [Salutation] and each value in place of its
        /// [display name]; placeholders with nothing to put stay as they are.
        /// </summary>
        private static string Merge(string Html, string Message, Dictionary<string, string> Values) {
            return FieldPattern.Replace(Html, delegate (Match M) {
                string Name = M.Groups[1].Value;
                string Value = null;
                if (Name.Equals("Salutation", StringComparison.OrdinalIgnoreCase)) {
                    Value = Message;
                } else if (Values != null) {
                    Values.TryGetValue(Name, out Value);
                }
                return Value == null ? M.Value : Enc(Value);
            });
        }

        private void Deliver(Campaign C) {
            Directory.CreateDirectory(Outbox);
            string Copy = null;
            for (int N = 0; N < C.Recipients.Count; N++) {
                Recipient R = C.Recipients[N];
                if (R.Fixed != null) continue;
                string Track = "http://" + C.Host + "/SpeTrack.aspx?C=" + C.ID + "&Inx=" + N;
                string Merged = Merge(C.Html, C.Message, R.Values);
                Copy = Copy ?? Merged;
                string Html = LinkPattern.Replace(Merged, M => M.Groups[1].Value + M.Groups[2].Value
                    + Track + "&E=click&U=" + Uri.EscapeDataString(HttpUtility.HtmlDecode(M.Groups[3].Value)) + M.Groups[2].Value);
                string Img = "<img src=\"" + Track + "&E=open\" width=\"1\" height=\"1\" alt=\"\">";
                int Body = Html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
                Html = Body < 0 ? Html + Img : Html.Insert(Body, Img);
                File.WriteAllText(Path.Combine(Outbox, C.ID + "-" + N + ".htm"),
                    "To: " + R.Email + "\r\nSubject: " + C.Subject + "\r\n\r\n" + Html);
            }
            // The copy is the first recipient's message, untracked so that it counts for no one.
            if (C.CopyTo != null && Copy != null) {
                File.WriteAllText(Path.Combine(Outbox, C.ID + "-copy.htm"),
                    "To: " + C.CopyTo + "\r\nSubject: " + C.Subject + "\r\n\r\n" + Copy);
            }
            C.Sent = true;
        }

        private void Track(HttpListenerResponse Resp, NameValueCollection Query) {
            int N;
            foreach (Account A in Accounts) {
                Campaign C = A.Campaigns.Find(X => X.ID == Query["C"]);
                if (C != null && C.Sent && int.TryParse(Query["Inx"], out N) && N >= 0 && N < C.Recipients.Count
                    && C.Recipients[N].Fixed == null && (Query["E"] == "open" || Query["E"] == "click")) {
                    if (Query["E"] == "open") {
                        C.Recipients[N].Opens++;
                    } else {
                        C.Recipients[N].Clicks++;
                    }
                    C.Recipients[N].Changed = true;
                }
            }
            if (Query["E"] == "open") {
                Reply(Resp, 200, "image/gif", Gif);
            } else if (Query["U"] != null) {
                Resp.Redirect(Query["U"]);
                Resp.Close();
            } else {
                ReplyPage(Resp, 200, "DormeRel Email", "<p>Your click has been recorded.</p>");
            }
        }

        private void AddSurveyResponse(NameValueCollection Query) {
            string Name = Query["Survey"] ?? string.Empty;
            Survey S = Surveys.Find(X => X.Name == Name);
            if (S == null) {
                S = new Survey();
                S.Name = Name;
                Surveys.Add(S);
            }
            foreach (string K in Query.AllKeys) {
                if (K != null && K != "Survey" && K != "Email" && !S.Questions.Contains(K)) {
                    S.Questions.Add(K);
                }
            }
            S.Responses.Add(Query);
        }

        private static string Reports(Account A) {
            StringBuilder Sb = new StringBuilder("<table border=\"1\"><tr><th>Campaign</th><th>Sent</th><th>Subject</th>"
                + "<th>Template</th><th>Messages</th><th>Opens</th><th>Clicks</th></tr>");
            foreach (Campaign C in A.Campaigns) {
                int Sent = 0, Opens = 0, Clicks = 0;
                foreach (Recipient R in C.Recipients) {
                    if (C.Sent && R.Fixed == null) Sent++;
                    Opens += R.Opens;
                    Clicks += R.Clicks;
                }
                Sb.Append("<tr><td>" + C.ID + "</td><td>" + (C.Sent ? string.Empty : "Scheduled ")
                    + C.Time.ToString("MM/dd/yyyy hh:mmtt", CultureInfo.InvariantCulture) + "</td><td>" + Enc(C.Subject)
                    + "</td><td>" + Enc(C.Template) + "</td><td>" + Sent + "</td><td>" + Opens + "</td><td>" + Clicks + "</td></tr>");
            }
            return Sb.Append("</table>").ToString();
        }

        private static void ReplyPage(HttpListenerResponse Resp, int Status, string Title, string Body) {
            Reply(Resp, Status, "text/html", Encoding.UTF8.GetBytes("<html><head><title>" + Enc(Title) + "</title></head><body><h2>"
                + Enc(Title) + "</h2>" + Body + "</body></html>"));
        }

        private static void Reply(HttpListenerResponse Resp, int Status, string Type, byte[] Body) {
            Resp.StatusCode = Status;
            Resp.ContentType = Type;
            Resp.OutputStream.Write(Body, 0, Body.Length);
            Resp.Close();
        }
    }
}
