/*
 * Tests mglobal's shared helpers and the status, results and record windows that other code fills
 * in. Most tests write a config file with Helpers.Config, build and show a window, and call
 * Application.DoEvents so its Load handler applies the font settings before the asserts. Message
 * boxes and file dialogs are modal, so a Helpers timer that answers them is set up before the
 * call. cglobal.objDoc is shared, so a test that loads a dictionary restores an empty one
 * afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace mebatch.Tests
{
    // The windows that other code fills, and the shared helpers in mglobal.
    public class GlobalTests
    {
        /// <summary>
        /// settings/font_size and font_name make up the general font; the font section holds a
        /// separate size and name, which the record window's MARC text box takes.
        /// </summary>
        const string Fonts = "<config><settings><font_size>12</font_size><font_name>DejaVu Sans Mono</font_name></settings>" +
            "<font><size>11</size><name>DejaVu Serif</name></font></config>";

        [Fact]
        public void StatusWindowShowsTheCaptionOtherCodeSetAtTheSetFontSize()
        {
            using (new Helpers.Config(Fonts))
            using (frmStatus frm = new frmStatus())
            {
                frm.lbCaption.Text = "Searching 3 of 10";
                frm.Show();
                Application.DoEvents();
                Assert.Equal("Searching 3 of 10", frm.lbCaption.Text);
                // 12 comes from settings/font_size; the font section's 11 applies only to the MARC
                // text box.
                Assert.Equal(12f, frm.lbCaption.Font.Size);
            }
        }

        [Fact]
        public void ResultsWindowShowsTheTextOtherCodeSetAndCloses()
        {
            using (new Helpers.Config(Fonts))
            using (frmresults frm = new frmresults())
            {
                frm.txt_Result.Text = "2 records found";
                frm.Show();
                Application.DoEvents();
                Assert.Equal("2 records found", frm.txt_Result.Text);
                Assert.Equal(12f, frm.txt_Result.Font.Size);
                Helpers.Field<Button>(frm, "cmd_close").PerformClick();
                Assert.False(frm.Visible);
            }
        }

        [Fact]
        public void FontSettingsFromTheConfigAreAppliedToWindowsAndMenus()
        {
            using (new Helpers.Config(Fonts))
            using (frmRecord frm = new frmRecord())
            {
                frm.Show();
                Application.DoEvents();
                Assert.Equal(12f, frm.ck_Append.Font.Size);
                // txt_MARC takes its name and size from the font section (DejaVu Serif, 11), while
                // other controls take the size from settings (12).
                Assert.Equal("DejaVu Serif", frm.txt_MARC.Font.Name);
                Assert.Equal(11f, frm.txt_MARC.Font.Size);

                // SetFont and SetFontContext apply settings/font_name to a form's controls and to
                // a context menu.
                cglobal.mglobal.SetFont(frm);
                Assert.Equal("DejaVu Sans Mono", frm.ck_Append.Font.Name);
                ContextMenuStrip menu = new ContextMenuStrip();
                cglobal.mglobal.SetFontContext(menu);
                Assert.Equal("DejaVu Sans Mono", menu.Font.Name);

                // A label too narrow for its text is made as many rows high as it needs.
                Panel panel = new Panel();
                Label oneRow = new Label { Width = 300, Text = "Name" };
                Label rows = new Label { Width = 40, Text = "A caption much wider than its label" };
                panel.Controls.AddRange(new Control[] { oneRow, rows });
                cglobal.mglobal.SizeLabels(panel);
                // At 40 pixels wide, the 35-character caption needs many rows, so it must grow
                // taller than three rows of the one-row label.
                Assert.True(rows.Height > 3 * oneRow.Height);
            }
        }

        // A size of 9, or one that is no number, leaves a window as designed.
        [Theory]
        [InlineData("9")]
        [InlineData("big")]
        public void FontSizeOfNineOrNoNumberLeavesTheWindowAlone(string size)
        {
            using (new Helpers.Config("<config><settings><font_size>" + size + "</font_size></settings></config>"))
            using (frmStatus frm = new frmStatus())
            {
                cglobal.mglobal.SizeLabels(frm);
                Assert.Equal(9.75f, frm.lbCaption.Font.Size);
            }
        }

        [Fact]
        public void MessagesComeFromTheLoadedDictionaryOrTheCallersDefault()
        {
            try
            {
                // Messages are found under messages/general; {exception_message},
                // {exception_source} and {newline} in the template are replaced by the exception's
                // Message, its Source and Environment.NewLine.
                cglobal.objDoc.LoadXml("<language><messages><general><header>Kopf</header>" +
                    "<general_exception_error>Fehler: {exception_message}{newline}Quelle: {exception_source}</general_exception_error>" +
                    "</general></messages></language>");
                Assert.Equal(new[] { "Kopf", "Fehler: boom" + Environment.NewLine + "Quelle: here" },
                    Helpers.MessageBoxOf(() => cglobal.mglobal.RaiseError(new Exception("boom") { Source = "here" })));
            }
            finally
            {
                // Restores the empty dictionary even when an assert fails, so the next message
                // falls back to the caller's default caption and text.
                cglobal.objDoc = new XmlDocument();
            }
            Assert.Equal(new[] { "MarcEdit.NET", "Saved." }, Helpers.MessageBoxOf(() => cglobal.mglobal.RaiseMessage("Saved.")));
        }

        [Fact]
        public void FileDialogsReturnWhatTheUserChose()
        {
            string dir = Helpers.NewDir();
            string a = Path.Combine(dir, "a.mrc"), b = Path.Combine(dir, "b.mrc");
            File.WriteAllText(a, "");
            File.WriteAllText(b, "");
            // The answer is queued before the call, because the call blocks in the modal dialog
            // until the timer fills in the name and presses Open.
            Helpers.AnswerFileDialog(a);
            Assert.Equal(a, Helpers.Modal(() => cglobal.mglobal.OpenFile(dir, mglobal.D_FILTER, "mrc", "Open")));
            Helpers.AnswerFileDialog("\"a.mrc\" \"b.mrc\"");
            // With multiple selection, the quoted names are resolved against dir; OpenFile joins
            // the full paths with | while SaveFileEx returns them as an array.
            Assert.Equal(a + "|" + b, Helpers.Modal(() => cglobal.mglobal.OpenFile(dir, mglobal.D_FILTER, "mrc", "Open", true)));
            Helpers.AnswerFileDialog("\"a.mrc\" \"b.mrc\"");
            Assert.Equal(new[] { a, b }, Helpers.Modal(() => cglobal.mglobal.SaveFileEx(dir, mglobal.D_FILTER, "mrc", "Save")));
            Helpers.AnswerFileDialog(Path.Combine(dir, "new.mrc"));
            Assert.Equal(Path.Combine(dir, "new.mrc"), Helpers.Modal(() => cglobal.mglobal.SaveFile(dir, mglobal.D_FILTER, "mrc", "Save")));
        }

        [Fact]
        public void MarcDataIsToldFromTextAndNumbers()
        {
            string dir = Helpers.NewDir();
            string marc = Path.Combine(dir, "a.mrc"), text = Path.Combine(dir, "a.txt");
            // The first file begins as a leader does, with a five-digit record length; the second
            // is mnemonic text opening with =LDR.
            File.WriteAllText(marc, "00084nam  2200049 a 4500");
            File.WriteAllText(text, "=LDR  00000nam  2200000 a 4500");
            Assert.True(cglobal.mglobal.IsMARC(marc));
            Assert.False(cglobal.mglobal.IsMARC(text));
            Assert.True(cglobal.mglobal.IsMARCString("00084nam"));
            Assert.False(cglobal.mglobal.IsMARCString("0008a"));
            Assert.True(cglobal.mglobal.IsNumeric("210"));
            Assert.False(cglobal.mglobal.IsNumeric("21o"));
            Assert.False(cglobal.mglobal.IsNumeric(""));
        }

        [Fact]
        public void TagListHoldsTheLeaderAndTags001To999()
        {
            ListBox list = new ListBox();
            ComboBox combo = new ComboBox { Text = "old" };
            cglobal.mglobal.LoadList(list);
            cglobal.mglobal.LoadList(combo);
            // One LDR entry is followed by tags 001 to 999, each padded to three digits, so index
            // n holds tag n.
            Assert.Equal(1000, list.Items.Count);
            Assert.Equal(new object[] { "LDR", "001", "010", "099", "100", "999" },
                new[] { list.Items[0], list.Items[1], list.Items[10], list.Items[99], list.Items[100], list.Items[999] });
            Assert.Equal(1000, combo.Items.Count);
            Assert.Equal("", combo.Text);
        }

        [Fact]
        public void PathsTempFilesXmlEscapingAndExceptionText()
        {
            Assert.EndsWith("configs\\config.xml", cglobal.mglobal.XMLPath());
            Assert.Equal(cglobal.mglobal.UserDataPath() + "language\\en.xml", cglobal.mglobal.LangPath("en.xml"));
            Assert.EndsWith("\\", cglobal.mglobal.AppPath());
            string temp = "";
            // GenerateTempFile returns 1 and puts the new file's path in temp; FindFile then finds
            // that file on disk.
            Assert.Equal(1, cglobal.mglobal.GenerateTempFile(ref temp));
            Assert.True(cglobal.mglobal.FindFile(temp));
            Assert.Equal("a &lt;b&gt; &amp; &quot;c&quot;", cglobal.mglobal.NormalizeForXML("a <b> & \"c\""));
            // The message holds the outer exception's text and then an Inner Exception section
            // with the inner one's.
            string message = MyException.DisplayMessage(new Exception("outer", new InvalidOperationException("inner")));
            Assert.Contains("Message: outer", message);
            Assert.Contains("Inner Exception:", message);
            Assert.Contains("Message: inner", message);
        }

        [Fact]
        public void HelpOpensTheHelpPageBesideTheProgram()
        {
            // The fake xdg-open writes the path it is given to log; WaitForFile polls for up to
            // ten seconds, since the opener runs as a separate process.
            string log = Helpers.FakeOpener();
            cglobal.mglobal.OpenHelp("");
            string opened = Helpers.WaitForFile(log);
            Assert.Equal(cglobal.mglobal.AppPath().Replace('\\', '/') + "docs/index.html", opened);
            // CodeBase is a file URI, so LocalPath gives the folder of the built assembly, where
            // the docs page must sit beside the program.
            string beside = Path.GetDirectoryName(new Uri(typeof(mglobal).Assembly.CodeBase).LocalPath);
            Assert.Contains("mebatch.exe DATABASE", File.ReadAllText(Path.Combine(beside, "docs", "index.html")));
        }
    }
}
