/*
 * Fills the service properties form through its controls, runs its save handler, and reads the
 * batch database's XML back to check how each field is stored and how it loads again. Each test
 * starts from a new database made by Helpers.NewDatabase. A form's _id picks the service element
 * that a save writes, and LoadRecord fills a form from a stored entry.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace mebatch.Tests
{
    public class PropertiesTests
    {
        /// <summary>
        /// Fetches a named control of the form through Helpers.Field, so the test can fill it as a
        /// user would.
        /// </summary>
        static T F<T>(frmProperties f, string name) { return Helpers.Field<T>(f, name); }

        /// <summary>
        /// Runs the Save button's click handler directly, with no sender.
        /// </summary>
        static void Save(frmProperties f) { Helpers.Call(f, "cmdSave_Click", null, EventArgs.Empty); }

        static XmlNode Service(string db, string id)
        {
            // The file is loaded afresh on each call so it shows the latest save; the id goes
            // straight into the XPath attribute test.
            XmlDocument doc = new XmlDocument();
            doc.Load(db);
            return doc.SelectSingleNode("mebatch_db/service[@id='" + id + "']");
        }

        [Fact]
        public void SavedServiceComesBackAndOtherServicesStayApart()
        {
            string db = Helpers.NewDatabase(Helpers.NewDir());
            frmProperties frm = new frmProperties { _id = "7" };
            F<TextBox>(frm, "txt_Name").Text = "Local";
            F<TextBox>(frm, "txt_Host").Text = "z.example.org";
            F<TextBox>(frm, "txt_Port").Text = "210";
            F<TextBox>(frm, "txt_Database").Text = "INNOPAC";
            F<ComboBox>(frm, "lstSyntax").Text = "USMARC";
            F<TextBox>(frm, "txt_Username").Text = "jdoe";
            F<TextBox>(frm, "txt_Password").Text = "pw";
            F<CheckBox>(frm, "ck_Show").Checked = true;
            F<CheckBox>(frm, "ck_Paused").Checked = true;
            F<ComboBox>(frm, "lstAuthor").Text = "Word";
            F<ComboBox>(frm, "lstTitle").Text = "Phrase";
            F<ComboBox>(frm, "lstSubject").SelectedIndex = 0;
            F<ComboBox>(frm, "lstISBN").Text = "Normalized";
            F<ComboBox>(frm, "cmbElement").Text = "Full";
            F<TextBox>(frm, "txt_timeout").Text = "30";
            Save(frm);

            // Type is expected as Z39.50 although no control sets it, and both check boxes as yes.
            // The structure joins the Author, Title, Subject and ISBN codes with bars: Word as 2,
            // Phrase as 1, the Subject list's first entry as blank, and Normalized as 101. Full is
            // saved as F.
            XmlNode s = Service(db, "7");
            Assert.Equal("Local|Z39.50|z.example.org|210|INNOPAC|USMARC|jdoe|pw|30|yes|yes|2|1||101|F",
                string.Join("|", new[] { "name", "type", "host", "port", "database", "syntax", "username", "password", "timeout", "show", "search_pause", "structure", "elementset" }
                    .Select(k => s[k].InnerText)));

            // A second service saved to the same file must stay as it was when service 7 is
            // reloaded, renamed and saved again.
            frmProperties other = new frmProperties { _id = "8" };
            F<TextBox>(other, "txt_Name").Text = "Other";
            Save(other);
            frmProperties again = new frmProperties { _id = "7" };
            again.LoadRecord("7");
            F<TextBox>(again, "txt_Name").Text = "Renamed";
            Save(again);
            Assert.Equal("Other", Service(db, "8")["name"].InnerText);
            // The root holds only the two service entries, so resaving 7 replaced its entry
            // instead of adding another.
            Assert.Equal(2, Service(db, "8").ParentNode.ChildNodes.Count);

            // A form with no _id can still load an entry by id. Check boxes read back as True, and
            // the Subject list's blank first entry reads back as empty text.
            frmProperties back = new frmProperties();
            back.LoadRecord("7");
            Assert.Equal("Renamed|z.example.org|210|INNOPAC|USMARC|jdoe|pw|30|True|True|Word|Phrase||Normalized|Full",
                string.Join("|", F<TextBox>(back, "txt_Name").Text, F<TextBox>(back, "txt_Host").Text, F<TextBox>(back, "txt_Port").Text,
                    F<TextBox>(back, "txt_Database").Text, F<ComboBox>(back, "lstSyntax").Text, F<TextBox>(back, "txt_Username").Text,
                    F<TextBox>(back, "txt_Password").Text, F<TextBox>(back, "txt_timeout").Text, F<CheckBox>(back, "ck_Show").Checked,
                    F<CheckBox>(back, "ck_Paused").Checked, F<ComboBox>(back, "lstAuthor").Text, F<ComboBox>(back, "lstTitle").Text,
                    F<ComboBox>(back, "lstSubject").Text, F<ComboBox>(back, "lstISBN").Text, F<ComboBox>(back, "cmbElement").Text));
        }

        // The element set is saved as F or B for Full or Brief, other text as it is, and blank when cleared.
        [Theory]
        [InlineData("Brief", "B", "Brief")]
        [InlineData("SomeSet", "SomeSet", "SomeSet")]
        [InlineData("", "", "")]
        public void ElementSetIsSavedAsALetterOrAsTyped(string typed, string saved, string loaded)
        {
            string db = Helpers.NewDatabase(Helpers.NewDir());
            frmProperties frm = new frmProperties { _id = "1" };
            F<ComboBox>(frm, "cmbElement").Text = typed;
            Save(frm);
            // The element must be written even when it holds an empty string.
            Assert.Equal(saved, Service(db, "1")["elementset"]?.InnerText);
            frmProperties back = new frmProperties();
            back.LoadRecord("1");
            Assert.Equal(loaded, F<ComboBox>(back, "cmbElement").Text);
        }

        // No attribute chosen saves a blank structure, which loads back as blank lists; once one
        // is chosen, lists never touched are saved as 101 and load back as Normalized. Author's
        // Ordered Word (its eighth entry) and Normalized (its ninth) each come back as chosen.
        [Fact]
        public void StructureIsBlankWithoutAttributesAndUntouchedListsBecome101()
        {
            string db = Helpers.NewDatabase(Helpers.NewDir());
            // No attribute list is touched, so reloading leaves Author on its first entry.
            Save(new frmProperties { _id = "1" });
            Assert.Equal("", Service(db, "1")["structure"].InnerText);
            frmProperties blank = new frmProperties();
            blank.LoadRecord("1");
            Assert.Equal(0, F<ComboBox>(blank, "lstAuthor").SelectedIndex);

            frmProperties frm = new frmProperties { _id = "2" };
            F<ComboBox>(frm, "lstTitle").Text = "Key";
            Save(frm);
            Assert.Equal("101|3|101|101", Service(db, "2")["structure"].InnerText);
            // This form keeps _id 2, so saving it after the change below rewrites the same
            // service.
            frmProperties back = new frmProperties { _id = "2" };
            back.LoadRecord("2");
            Assert.Equal("Normalized", F<ComboBox>(back, "lstAuthor").Text);
            Assert.Equal("Normalized", F<ComboBox>(back, "lstISBN").Text);

            F<ComboBox>(back, "lstAuthor").Text = "Ordered Word";
            Save(back);
            Assert.Equal("7|3|101|101", Service(db, "2")["structure"].InnerText);
            frmProperties ordered = new frmProperties();
            ordered.LoadRecord("2");
            Assert.Equal("Ordered Word", F<ComboBox>(ordered, "lstAuthor").Text);
        }

        [Fact]
        public void Bib1LinkGoesToTheDesktopUrlOpener()
        {
            string log = Helpers.FakeOpener();
            // The handler is called with no sender or arguments. The log file from
            // Helpers.FakeOpener gets the address that was passed to the opener, and WaitForFile
            // reads it back.
            Helpers.Call(new frmProperties(), "lnkftp_LinkClicked", null, null);
            Assert.Equal("http://www.loc.gov/z3950/agency/defns/bib1.html", Helpers.WaitForFile(log));
        }
    }
}
