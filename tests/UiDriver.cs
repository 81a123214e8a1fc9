using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Enterprise.Tests
{
    /// <summary>
    /// Drives Windows Forms windows from a test as a user would: answers windows (modal ones too)
    /// when they appear, clicks buttons, reads message boxes, and records the pages the program
    /// asks the desktop to open.
    /// </summary>
    public static class Ui
    {
        /// <summary>Processes window messages for the given time.</summary>
        public static void Pump(int ms = 50)
        {
            Stopwatch sw = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            } while (sw.ElapsedMilliseconds < ms);
        }

        /// <summary>Pumps messages until the condition holds; fails after the timeout.</summary>
        public static void WaitFor(Func<bool> condition, int timeoutMs = 10000, string what = "condition")
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > timeoutMs)
                    throw new TimeoutException("Timed out waiting for " + what);
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public static List<Form> OpenForms()
        {
            List<Form> forms = new List<Form>();
            foreach (Form f in new ArrayList(Application.OpenForms))
                if (!f.IsDisposed && f.Visible)
                    forms.Add(f);
            return forms;
        }

        /// <summary>
        /// When a visible window that matches appears (also inside another window's modal loop),
        /// runs the action on it once. Returns at once; the action runs from a timer.
        /// </summary>
        public static void When(Func<Form, bool> match, Action<Form> action, int timeoutMs = 15000)
        {
            Timer t = new Timer();
            t.Interval = 50;
            Stopwatch sw = Stopwatch.StartNew();
            t.Tick += delegate
            {
                if (sw.ElapsedMilliseconds > timeoutMs)
                {
                    t.Stop();
                    t.Dispose();
                    return;
                }
                foreach (Form f in OpenForms())
                {
                    if (match(f))
                    {
                        t.Stop();
                        t.Dispose();
                        action(f);
                        return;
                    }
                }
            };
            t.Start();
        }

        public static void When<T>(Action<T> action) where T : Form
        {
            When(f => f is T, f => action((T)f));
        }

        /// <summary>Waits for a message box whose text contains the given part, records its text and presses the button.</summary>
        public static void WhenMessage(string textPart, string button, List<string> seen = null)
        {
            When(f => IsMessageBox(f) && MessageText(f).Contains(textPart), f =>
            {
                if (seen != null)
                    seen.Add(MessageText(f));
                Click(f, button);
            });
        }

        public static bool IsMessageBox(Form f)
        {
            return f.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm";
        }

        public static string MessageText(Form f)
        {
            FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return fi == null ? f.Text : (string)fi.GetValue(f);
        }

        /// <summary>Finds a control below root by its Name or its Text.</summary>
        public static Control Find(Control root, string nameOrText)
        {
            foreach (Control c in root.Controls)
            {
                if (c.Name == nameOrText || c.Text == nameOrText)
                    return c;
                Control inner = Find(c, nameOrText);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>Clicks the button (or other control) found by Name or Text.</summary>
        public static void Click(Control root, string nameOrText)
        {
            Control c = Find(root, nameOrText);
            if (c == null)
                throw new InvalidOperationException("No control '" + nameOrText + "' on " + root.Text);
            if (c is Button)
                ((Button)c).PerformClick();
            else if (c is RadioButton)
                ((RadioButton)c).PerformClick();
            else
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
        }

        /// <summary>Reads a private field, such as a designer-made control.</summary>
        public static T Field<T>(object owner, string name)
        {
            Type t = owner.GetType();
            while (t != null)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (fi != null)
                    return (T)fi.GetValue(owner);
                t = t.BaseType;
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>Closes every window a test left open.</summary>
        public static void CloseAll()
        {
            foreach (Form f in OpenForms())
            {
                try { f.Close(); } catch { }
            }
            Pump(20);
        }

        private static string urlLog;

        /// <summary>
        /// Puts a stand-in desktop opener first on PATH that records each page it is asked to open,
        /// and returns the file it writes to.
        /// </summary>
        public static string RecordOpenedPages()
        {
            if (urlLog == null)
            {
                string dir = Path.Combine(Path.GetTempPath(), "enterprise-tests-opener");
                Directory.CreateDirectory(dir);
                urlLog = Path.Combine(dir, "opened.txt");
                string script = Path.Combine(dir, "xdg-open");
                File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$1\" >> '" + urlLog + "'\n");
                Process.Start(new ProcessStartInfo("chmod", "+x '" + script + "'") { UseShellExecute = false }).WaitForExit();
                Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            }
            File.WriteAllText(urlLog, string.Empty);
            return urlLog;
        }

        /// <summary>The pages opened since RecordOpenedPages, waiting briefly for the opener to write.</summary>
        public static string[] OpenedPages(int expected = 1)
        {
            Stopwatch sw = Stopwatch.StartNew();
            string[] lines;
            do
            {
                Pump(20);
                lines = File.ReadAllLines(urlLog);
            } while (lines.Length < expected && sw.ElapsedMilliseconds < 5000);
            return lines;
        }
    }
}
