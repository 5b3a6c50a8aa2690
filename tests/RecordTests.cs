/*
 * Starts the program on a record file, drives the record form as a user would, and checks what
 * gets written. The cases are ISO 2709 records, MARCXML, MODS and Dublin Core collections,
 * appending to or overwriting existing files, the save dialog, and printing. Each test has its own
 * directory and batch database.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace mebatch.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// Mnemonic record text with a leader, a control field and a 245 field. The {dollar} in it
        /// comes out as a literal $, which is what the XML form below holds.
        /// </summary>
        const string Mrk = "=LDR  00000nam  2200000 a 4500\n=001  123\n=245  10$aA title /$cby someone {dollar}5.\n";
        const string MarcXml = "<marc:record xmlns:marc=\"http://www.loc.gov/MARC21/slim\"><marc:leader>00000nam  2200000 a 4500</marc:leader>" +
            "<marc:controlfield tag=\"001\">123</marc:controlfield><marc:datafield tag=\"245\" ind1=\"1\" ind2=\"0\">" +
            "<marc:subfield code=\"a\">A title /</marc:subfield><marc:subfield code=\"c\">by someone $5.</marc:subfield></marc:datafield></marc:record>";

        /// <summary>
        /// xUnit builds a new instance for every test, so no two tests share a directory or
        /// database.
        /// </summary>
        readonly string dir = Helpers.NewDir();
        readonly string db;

        public RecordTests() { db = Helpers.NewDatabase(dir); }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        // Starts the program on a record file, then sets the save name, Append and the text as a
        // user would and presses Download Record.
        void Download(string record, string save, bool append = false, string edit = null)
        {
            // The callback is registered before Start, so it is in place when the program opens
            // the record form.
            Helpers.OnForm<frmRecord>(f =>
            {
                f.txt_Save.Text = save;
                f.ck_Append.Checked = append;
                if (edit != null) f.txt_MARC.Text = edit;
                Helpers.Call(f, "lnkDownload_LinkClicked", null, null);
            });
            Helpers.Start(db, record);
        }

        /// <summary>
        /// Code page 1252 maps each byte to one character, so the delimiters 0x1D, 0x1E and 0x1F
        /// can be matched as characters.
        /// </summary>
        static string Latin(string path) { return File.ReadAllText(path, Encoding.GetEncoding(1252)); }

        [Fact]
        public void DownloadWritesOneIso2709RecordToANewFile()
        {
            string save = Path.Combine(dir, "out.mrc");
            Download(Write("rec.mrk", Mrk), save);
            byte[] bytes = File.ReadAllBytes(save);
            // The first five bytes of the leader give the record length in ASCII digits. For a
            // lone record this must equal the file size, and exactly one 0x1D ends it.
            Assert.Equal(bytes.Length, int.Parse(Encoding.ASCII.GetString(bytes, 0, 5)));
            Assert.Equal(1, bytes.Count(b => b == 0x1D));
            // Indicators 1 and 0 come before the 0x1F subfield delimiters, and 0x1E ends the
            // field.
            Assert.Contains("10\x1F" + "aA title /\x1F" + "cby someone $5.\x1E", Latin(save));
        }

        // An existing file: Overwrite replaces it, Append adds the record, Cancel leaves it as it
        // was; with Append ticked no prompt appears and the record is added.
        [Theory]
        [InlineData("cmdOverwrite", false, false, 1)]
        [InlineData("cmdAppend", false, true, 1)]
        [InlineData("cmdCancel", false, true, 0)]
        [InlineData(null, true, true, 1)]
        public void ExistingFileIsOverwrittenAppendedOrLeftAsTheUserAnswers(string button, bool append, bool keepsOld, int added)
        {
            string save = Path.Combine(dir, "out.mrc");
            // The file starts as one short record of its own, so whether it is kept shows up in
            // the terminator count.
            File.WriteAllText(save, "old\x1D");
            bool prompted = false;
            // If no button is named the answer is Cancel, but in that case no prompt is expected
            // at all.
            Helpers.OnForm<frmOverwrite>(o => { prompted = true; Helpers.Field<Button>(o, button ?? "cmdCancel").PerformClick(); });
            Download(Write("rec.mrk", Mrk), save, append);
            string text = Latin(save);
            Assert.Equal(button != null, prompted);
            Assert.Equal(keepsOld, text.StartsWith("old\x1D"));
            Assert.Equal(added, text.Split(new[] { "A title" }, StringSplitOptions.None).Length - 1);
            // For example, Append keeps the old record and adds one, giving two terminators, while
            // Cancel leaves only the old one.
            Assert.Equal(added + (keepsOld ? 1 : 0), text.Count(c => c == '\x1D'));
        }

        [Fact]
        public void EditedTextIsWhatLandsInTheFile()
        {
            string save = Path.Combine(dir, "out.mrc");
            // The form's text is replaced before the download, so the file must carry the edited
            // title rather than the one read from rec.mrk.
            Download(Write("rec.mrk", Mrk), save, false, Mrk.Replace("A title", "Another title"));
            Assert.Contains("aAnother title /", Latin(save));
        }

        [Fact]
        public void XmlRecordMakesACollectionAppendsToItAndConvertsToMarc()
        {
            string record = Write("rec.xml", "<?xml version=\"1.0\"?>\n" + MarcXml);
            string save = Path.Combine(dir, "x.xml");
            Download(record, save);
            Download(record, save, true);
            XmlDocument doc = new XmlDocument();
            doc.Load(save);
            Assert.Equal("marc:collection", doc.DocumentElement.Name);
            Assert.Equal(2, doc.DocumentElement.ChildNodes.Count);

            string marc = Path.Combine(dir, "y.mrc");
            // Temporary files are counted before the XML is converted to a .mrc file, and the
            // count must be the same afterwards.
            int temps = Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp").Length;
            Download(record, marc);
            Assert.Contains("aA title /\x1F" + "cby someone $5.\x1E\x1D", Latin(marc));
            Assert.Equal(temps, Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp").Length);
        }

        [Theory]
        [InlineData("<mods xmlns=\"http://www.loc.gov/mods/v3\"><titleInfo><title>T</title></titleInfo></mods>", "modsCollection")]
        [InlineData("<dc xmlns:dc=\"http://purl.org/dc/elements/1.1/\"><dc:title>T</dc:title></dc>", "dc")]
        public void ModsAndDublinCoreRecordsGetTheirOwnCollection(string xml, string root)
        {
            string save = Path.Combine(dir, "x.xml");
            Download(Write("rec.xml", xml), save);
            XmlDocument doc = new XmlDocument();
            doc.Load(save);
            Assert.Equal(root, doc.DocumentElement.Name);
            Assert.Equal("T", doc.DocumentElement.FirstChild.InnerText);
        }

        // A blank save name, and the picture button, open the save dialog; the chosen path is
        // written under config/save in the batch database.
        [Fact]
        public void SaveDialogChoosesTheFileAndRemembersIt()
        {
            string chosen = Path.Combine(dir, "chosen.mrc");
            // The path set here is what the dialog returns, and the record must land there.
            Helpers.AnswerFileDialog(chosen);
            Download(Write("rec.mrk", Mrk), "");
            Assert.True(File.Exists(chosen));
            XmlDocument doc = new XmlDocument();
            doc.Load(db);
            Assert.Equal(chosen, doc.SelectSingleNode("mebatch_db/config/save").InnerText);

            string picked = Path.Combine(dir, "picked.mrc");
            frmRecord frm = new frmRecord();
            Helpers.AnswerFileDialog(picked);
            // The picked path must also fill the form's save box.
            Helpers.Modal(() => Helpers.Call(frm, "pictureBox2_Click", null, EventArgs.Empty));
            Assert.Equal(picked, frm.txt_Save.Text);
            doc.Load(db);
            Assert.Equal(picked, doc.SelectSingleNode("mebatch_db/config/save").InnerText);
        }

        // 80 lines take two pages; CRs are stripped; a Selection range prints only the selection.
        [Fact]
        public void PrintingPagesThroughTheTextAndPrintsTheSelection()
        {
            frmRecord frm = new frmRecord();
            frm.txt_MARC.Text = string.Join("\r\n", Enumerable.Range(1, 80).Select(i => "=500  \\\\$aLine " + i));
            Helpers.Call(frm, "OnBeginPrint", null, new PrintEventArgs());
            string[] lines = Helpers.Field<string[]>(frm, "lines");
            Assert.Equal(80, lines.Length);
            Assert.DoesNotContain(lines, l => l.Contains("\r"));

            int pages = 0;
            using (Bitmap page = new Bitmap(850, 1100))
            using (Graphics g = Graphics.FromImage(page))
            {
                PrintPageEventArgs e;
                do
                {
                    // Each page gets fresh event args with a 650 by 900 margin area on an 850 by
                    // 1100 page. The five-page cap ends the loop even if HasMorePages never
                    // clears.
                    e = new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
                    Helpers.Call(frm, "OnPrintPage", null, e);
                    pages++;
                } while (e.HasMorePages && pages < 5);
            }
            Assert.Equal(2, pages);
            // After the last page linesPrinted is back at zero, so a later print starts from the
            // first line.
            Assert.Equal(0, Helpers.Field<int>(frm, "linesPrinted"));

            Helpers.Field<PrintDialog>(frm, "printDialog").PrinterSettings.PrintRange = PrintRange.Selection;
            int start = frm.txt_MARC.Text.IndexOf("=500  \\\\$aLine 3");
            frm.txt_MARC.Select(start, frm.txt_MARC.Text.IndexOf("Line 4") + 6 - start);
            Helpers.Call(frm, "OnBeginPrint", null, new PrintEventArgs());
            Assert.Equal(new[] { "=500  \\\\$aLine 3", "=500  \\\\$aLine 4" }, Helpers.Field<string[]>(frm, "lines"));
        }
    }
}
