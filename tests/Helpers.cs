using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mebatch.Tests
{
    // What the tests share: a fresh batch database, the program's own start, and timers that
    // answer a window the way a user would once it is up.
    static class Helpers
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        static readonly List<System.Windows.Forms.Timer> pending = new List<System.Windows.Forms.Timer>();

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mebatch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string NewDatabase(string dir)
        {
            string db = Path.Combine(dir, "mebatch.xml");
            File.WriteAllText(db, "<mebatch_db />");
            mglobal.ME_BATCH = db;
            return db;
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, Any).Invoke(o, args);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        // Runs the program's Main as `mebatch.exe args`; it returns when its window closes.
        public static void Start(params string[] args)
        {
            try { typeof(Program).GetMethod("Main", Any).Invoke(null, new object[] { args }); }
            finally { StopTimers(); }
        }

        public static void StopTimers()
        {
            foreach (System.Windows.Forms.Timer t in pending) t.Dispose();
            pending.Clear();
        }

        // Once a visible form that match accepts is open, runs act on it; after 20 seconds
        // without one it closes every open form, so a broken job fails instead of hanging.
        public static void OnForm(Func<Form, bool> match, Action<Form> act)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            DateTime deadline = DateTime.Now.AddSeconds(20);
            timer.Tick += (s, e) =>
            {
                Form found = null;
                foreach (Form f in Application.OpenForms)
                    if (f.Visible && match(f)) found = f;
                if (found == null && DateTime.Now < deadline) return;
                timer.Stop();
                if (found != null) act(found);
                else foreach (Form f in new ArrayList(Application.OpenForms)) f.Close();
            };
            pending.Add(timer);
            timer.Start();
        }

        public static void OnForm<T>(Action<T> act) where T : Form
        {
            OnForm(f => f is T, f => act((T)f));
        }

        public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = (c is T && match((T)c)) ? (T)c : Find(c, match);
                if (found != null) return found;
            }
            return null;
        }

        static Button DialogButton(Form f)
        {
            return Find<Button>(f, b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
        }

        // Answers the next file dialog: types name into its file name box and presses Save or Open.
        public static void AnswerFileDialog(string name)
        {
            OnForm(f => DialogButton(f) != null, f =>
            {
                Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = name;
                DialogButton(f).PerformClick();
            });
        }

        // Runs a call that shows a modal window, which the timers set up before answer.
        public static T Modal<T>(Func<T> call)
        {
            try { return call(); }
            finally { StopTimers(); }
        }

        // Runs a call while answering the message box it shows; returns its caption and text.
        public static string[] MessageBoxOf(Action call)
        {
            string[] shown = null;
            OnForm(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                shown = new string[] { f.Text, Field<string>(f, "msgbox_text") };
                f.Close();
            });
            Modal(() => { call(); return 0; });
            return shown;
        }

        // Puts a stand-in xdg-open first on PATH that writes the argument it gets to the file returned.
        public static string FakeOpener()
        {
            string dir = NewDir();
            string log = Path.Combine(dir, "opened.txt");
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\nprintf '%s' \"$1\" > '" + log + "'\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
            return log;
        }

        public static string WaitForFile(string path)
        {
            for (int i = 0; i < 100 && !File.Exists(path); i++) Thread.Sleep(100);
            Thread.Sleep(100);
            return File.ReadAllText(path);
        }

        // Writes config.xml where mglobal.XMLPath() reads it, in a user data folder of its own;
        // Dispose removes it again.
        public sealed class Config : IDisposable
        {
            static readonly string home = NewDir();

            public Config(string xml)
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
                Directory.CreateDirectory(Path.Combine(home, "marcedit", "configs"));
                File.WriteAllText(cglobal.mglobal.XMLPath(), xml);
            }

            public void Dispose()
            {
                File.Delete(cglobal.mglobal.XMLPath());
            }
        }
    }
}
