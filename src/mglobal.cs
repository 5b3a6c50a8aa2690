/*
 * Shared helpers for a WinForms MARC tool: file-filter strings, open and save dialog wrappers,
 * user-data and config path resolution, simple MARC and number checks, font and label sizing,
 * localized message boxes, and a writer that adds XML records to a collection file or converts
 * them to MARC. The UI helpers read settings through cglobal.cxmlini from the file at XMLPath(),
 * and they reach the path helpers again through cglobal.mglobal. This means UserDataPath() decides
 * where every setting is looked up. MyException turns an exception, plus one inner exception, into
 * display text.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Text;

namespace mebatch
{
    /// <summary>
    /// Summary description for mglobal.
    /// </summary>
    public class mglobal
    {
        /* Globals */
        // File Filters

        public const string B_FILTER = ".mrc";
        
        /// <summary>
        /// Each filter is a sequence of description|pattern pairs. The FilterIndex passed to the
        /// dialog helpers is 1-based over these pairs, so index 2 of D_FILTER selects *.mrk.
        /// </summary>
        public const string D_FILTER = "MARC Files (*.mrc)|*.mrc|MARC Text Files (*.mrk)|*.mrk|All Files (*.*)|*.*";
        public const string T_FILTER = "Text File (*.txt)|*.txt|All Files (*.*)|*.*";
        /// <summary>
        /// M_FILTER and M8_FILTER list the same formats in a different order, so the default filter
        /// index 1 preselects .mrk in one and .mrk8 in the other.
        /// </summary>
        public const string M_FILTER = "MARC Text File (*.mrk)|*.mrk|MARC UTF-8 Text File (*.mrk8)|*.mrk8|Text Files (*.txt)|*.txt|MARC21XML, MODS (*.xml)|*.xml|All Files (*.*)|*.*";
        public const string M8_FILTER = "MARC UTF-8 Text File (*.mrk8)|*.mrk8|MARC Text File (*.mrk)|*.mrk|Text Files (*.txt)|*.txt|MARC21XML, MODS (*.xml)|*.xml|All Files (*.*)|*.*";
        public const string X_FILTER = "XML File (*.xml)|*.xml|Text File (*.txt)|*.txt|All Files (*.*)|*.*";
        public const string A_FILTER = "MARC Files (*.mrc)|*.mrc|MARC Text Files (*.mrk)|*.mrk|MARC UTF-8 Text File (*.mrk8)|*.mrk8|XML File (*.xml)|*.xml|Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
        
        public const int BUFFER_SIZE = 8256;
        
        /* MarcEditCommandLine Tasks */

        public static string gslash = "\\";
        public TempFileCollection fso = new TempFileCollection();
        public static string ME_BATCH = "";
        public static string ME_BATCHLIST = "";
        public static bool _ask = true;

        public mglobal()
        {
        }

        /// <summary>
        /// The ampersand is replaced first so the &amp; inside the entities added next is not
        /// escaped a second time, for example "a&lt;b&amp;c" becomes "a&amp;lt;b&amp;amp;c".
        /// Apostrophes are left as they are.
        /// </summary>
        public string NormalizeForXML(string s)
        {
            s = s.Replace("&", "&amp;");
            s = s.Replace("<", "&lt;");
            s = s.Replace(">", "&gt;");
            s = s.Replace("\"", "&quot;");

            return s;
        }

        /// <summary>
        /// Fills the list with "LDR" followed by the tags "001" to "999", each zero-padded to three
        /// digits, giving 1000 items in all.
        /// </summary>
        public void LoadList(ListBox l)
        {
            l.Items.Clear();
            l.Items.Add("LDR");
            for (int i = 1; i <= 999; i++)
            {
                if (i < 10)
                    l.Items.Add("00" + System.Convert.ToString(i));
                else if (i < 100)
                    l.Items.Add("0" + System.Convert.ToString(i));
                else
                    l.Items.Add(System.Convert.ToString(i));
                // Yields to the message loop after every tenth tag so the window keeps repainting
                // while the 999 items are added.
                if (i % 10 == 0)
                    Application.DoEvents();
            }
        }

        /// <summary>
        /// Builds the same 1000 items as the ListBox overload, but first clears any typed text and
        /// pumps messages once more after the loop.
        /// </summary>
        public void LoadList(ComboBox l)
        {
            l.Text = "";
            l.Items.Clear();
            l.Items.Add("LDR");
            for (int i = 1; i <= 999; i++)
            {
                if (i < 10)
                    l.Items.Add("00" + System.Convert.ToString(i));
                else if (i < 100)
                    l.Items.Add("0" + System.Convert.ToString(i));
                else
                    l.Items.Add(System.Convert.ToString(i));
                if (i % 10 == 0)
                    Application.DoEvents();
            }
            Application.DoEvents();
        }


        public void RaiseError(Exception e)
        {
            // The message box text is the string LoadDictionary returns for
            // "general/general_exception_error", called with the English text built here as its
            // last argument. The {exception_message}, {newline} and {exception_source}
            // placeholders in that string are then filled in. The caption comes from the
            // "general/header" entry.
            MessageBox.Show(cglobal.cxmlini.LoadDictionary(cglobal.objDoc,
                "messages", "general/general_exception_error",
                "Exception Message: " + e.Message + Environment.NewLine +
                "Exception Source: " + e.Source).Replace("{exception_message}", e.Message).Replace("{newline}", Environment.NewLine).Replace("{exception_source}", e.Source), cglobal.cxmlini.LoadDictionary(cglobal.objDoc, "messages", "general/header", "MarcEdit.NET"), MessageBoxButtons.OK);
        }

        public void RaiseError(CompilerError e)
        {
            // Same pattern as the exception overload, but for a compiler error: e.ToString() fills
            // {error_number}, ErrorText fills {error_message} and Line fills {line_number}.
            MessageBox.Show(cglobal.cxmlini.LoadDictionary(cglobal.objDoc,
                "messages", "general/general_error",
                "Error Number: " + e.ToString() + Environment.NewLine +
                "Error Message: " + e.ErrorText + Environment.NewLine +
                "Line Number: " + e.Line.ToString()).Replace("{error_number}", e.ToString()).Replace("{newline}", Environment.NewLine).Replace("{error_message}", e.ErrorText).Replace("{line_number}", e.Line.ToString()), cglobal.cxmlini.LoadDictionary(cglobal.objDoc, "messages", "general/header", "MarcEdit.NET"), MessageBoxButtons.OK);
        }

        /// <summary>
        /// Shows the same text as the overload above, with caller-chosen buttons.
        /// </summary>
        public int RaiseError(CompilerError e, MessageBoxButtons s)
        {
            MessageBox.Show(cglobal.cxmlini.LoadDictionary(cglobal.objDoc,
                "messages", "general/general_error",
                "Error Number: " + e.ToString() + Environment.NewLine +
                "Error Message: " + e.ErrorText + Environment.NewLine +
                "Line Number: " + e.Line.ToString()).Replace("{error_number}", e.ToString()).Replace("{newline}", Environment.NewLine).Replace("{error_message}", e.ErrorText).Replace("{line_number}", e.Line.ToString()), cglobal.cxmlini.LoadDictionary(cglobal.objDoc, "messages", "general/header", "MarcEdit.NET"), s);
            // The result of MessageBox.Show is discarded, so 1 comes back whichever button the
            // user pressed.
            return 1;
        }

        /// <summary>
        /// Shows s as given, with the localized header as the caption; always returns 1.
        /// </summary>
        public int RaiseError(string s, MessageBoxButtons style)
        {
            MessageBox.Show(s, cglobal.cxmlini.LoadDictionary(cglobal.objDoc, "messages", "general/header", "MarcEdit.NET"), style);
            return 1;
        }

        public void RaiseError(string s)
        {
            MessageBox.Show(s, cglobal.cxmlini.LoadDictionary(cglobal.objDoc, "messages", "general/header", "MarcEdit.NET"), MessageBoxButtons.OK);
        }

        public void RaiseMessage(string s)
        {
            MessageBox.Show(s, cglobal.cxmlini.LoadDictionary(cglobal.objDoc, "messages", "general/header", "MarcEdit.NET"), MessageBoxButtons.OK);
        }

        #region OpenFile Dialogs

        /// <summary>
        /// Single-file open with filter index 1, requiring the file to exist.
        /// </summary>
        public string OpenFile(string intDir, string sfilter, string sext, string sTitle)
        {
            return OpenFile(intDir, sfilter, sext, 1, sTitle);
        }

        public string OpenFile(string intDir, string sfilter, string sext, int filterindex, string sTitle)
        {
            return OpenFile(intDir, sfilter, sext, filterindex, sTitle, false, true);
        }

        /// <summary>
        /// Defaults to filter index 1 and requires the chosen files to exist.
        /// </summary>
        public string OpenFile(string intDir, string sfilter, string sext, string sTitle, bool bMultiSelect)
        {
            return OpenFile(intDir, sfilter, sext, 1, sTitle, bMultiSelect, true);
        }

        public string OpenFile(string intDir, string sfilter, string sext, string sTitle, bool bMultiSelect, bool bCheckFileExists)
        {
            return OpenFile(intDir, sfilter, sext, 1, sTitle, bMultiSelect, bCheckFileExists);
        }

        /// <summary>
        /// The result is read from FileName or FileNames after the dialog closes; the DialogResult
        /// returned by ShowDialog is not consulted.
        /// </summary>
        public string OpenFile(string intDir, string sfilter, string sext, int filterindex, string sTitle, bool bMultiSelect, bool bCheckFileExists)
        {
            OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
            OpenFileDialog1.CheckFileExists = bCheckFileExists;
            OpenFileDialog1.DefaultExt = sext;
            OpenFileDialog1.FilterIndex = filterindex;
            OpenFileDialog1.Filter = sfilter;
            OpenFileDialog1.InitialDirectory = intDir;
            OpenFileDialog1.Title = sTitle;
            OpenFileDialog1.Multiselect = bMultiSelect;

            OpenFileDialog1.ShowDialog();

            if (bMultiSelect == false)
                return OpenFileDialog1.FileName;
            else
            {
                // With multi-select, the chosen paths are joined with "|" and the trailing bar is
                // dropped. For example, a.mrc and b.mrc give "a.mrc|b.mrc", and an empty selection
                // gives "".
                string rval = "";
                foreach (string s in OpenFileDialog1.FileNames)
                    rval = rval + s + "|";
                if (rval.Length > 0)
                    rval = rval.Substring(0, rval.Length - 1);
                return rval;
            }

        }

        /// <summary>
        /// Starts the save dialog with filter index 1 and no preset file name.
        /// </summary>
        public string SaveFile(string intDir, string sfilter, string sext, string sTitle)
        {
            return SaveFile(intDir, sfilter, sext, 1, sTitle, "");
        }

        public string SaveFile(string intDir, string sfilter, string sext, int filterindex, string sTitle)
        {
            return SaveFile(intDir, sfilter, sext, filterindex, sTitle, "");
        }

        public string SaveFile(string intDir, string sfilter, string sext, string sTitle, string sFilename)
        {
            return SaveFile(intDir, sfilter, sext, 1, sTitle, sFilename);
        }

        /// <summary>
        /// The dialog opens showing sFilename, and the comparison below uses that same value.
        /// </summary>
        public string SaveFile(string intDir, string sfilter, string sext, int filterindex, string sTitle, string sFilename)
        {
            SaveFileDialog SaveFileDialog1 = new SaveFileDialog();
            SaveFileDialog1.DefaultExt = sext;
            SaveFileDialog1.FilterIndex = filterindex;
            SaveFileDialog1.Filter = sfilter;
            SaveFileDialog1.FileName = sFilename;
            SaveFileDialog1.InitialDirectory = intDir;
            SaveFileDialog1.Title = sTitle;

            SaveFileDialog1.ShowDialog();

            // Returns "" whenever the final name equals sFilename. With the default empty
            // sFilename this means no name was set; with a preset name, keeping that name
            // unchanged also yields "".
            if (SaveFileDialog1.FileName == sFilename)
                return "";
            else
                return SaveFileDialog1.FileName;
        }

        /// <summary>
        /// Shows an open-file dialog, not a save dialog, that allows several files, and returns its
        /// FileNames array without joining the paths.
        /// </summary>
        public string[] SaveFileEx(string intDir, string sfilter, string sext, string sTitle)
        {
            OpenFileDialog SaveFileDialog1 = new OpenFileDialog();
            SaveFileDialog1.DefaultExt = sext;
            SaveFileDialog1.FilterIndex = 1;
            SaveFileDialog1.Filter = sfilter;
            SaveFileDialog1.InitialDirectory = intDir;
            SaveFileDialog1.Title = sTitle;
            SaveFileDialog1.Multiselect = true;

            SaveFileDialog1.ShowDialog();
            return SaveFileDialog1.FileNames;
        }

        #endregion OpenFile Dialogs

        #region Utility classes
        public bool FindFile(string s)
        {
            return File.Exists(s);
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty, uniquely named file on disk and returns its path.
        /// The path is passed back through the ref argument, and the method returns 1.
        /// </summary>
        public int GenerateTempFile(ref string STR_TMPFILE)
        {
            STR_TMPFILE = Path.GetTempFileName();
            return 1;
        }

        public string LangPath(string sfile)
        {
        
            // With a user data path of C:\Data\marcedit\, a sfile of "en.xml" gives
            // C:\Data\marcedit\language\en.xml.
            return UserDataPath() + "language" + gslash + sfile;
        }

        public string XMLPath()
        {
            // This config.xml path is the file every settings read in this class goes through.
            return UserDataPath() + "configs" + gslash + "config.xml";
        }

        public string UserDataPath()
        {
            string udp = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            // "marcedit" is appended only while adding the missing separator. For example, C:\Data
            // becomes C:\Data\marcedit\.
            if (!udp.EndsWith(Path.DirectorySeparatorChar.ToString()))
                udp = udp + Path.DirectorySeparatorChar.ToString() + "marcedit" + Path.DirectorySeparatorChar.ToString();

            // If that folder does not exist, the "shadow" folder under the application directory
            // is used instead, for example C:\App\shadow\.
            if (!Directory.Exists(udp))
                udp = AppPath() + "shadow" + Path.DirectorySeparatorChar.ToString();
            return udp;
        }

        public string AppPath()
        {
            String sLoc = System.Windows.Forms.Application.StartupPath;
            // Guarantees a trailing backslash so callers can append file and folder names
            // directly.
            if (!sLoc.EndsWith(gslash))
                    sLoc += gslash;
            return sLoc;
        }

        /// <summary>
        /// char.IsNumber accepts any Unicode numeric character, not only 0 to 9, so "½" passes. An
        /// empty string gives false, and a null string throws.
        /// </summary>
        public bool IsNumeric(string s)
        {
            if (s.Length == 0) return false;
            for (int i = 0; i < s.Length; i++)
            {
                if (char.IsNumber(s[i]) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// In a MARC record, the first five leader positions hold the record length as digits, so
        /// "01234nam..." passes. Strings shorter than five characters fail.
        /// </summary>
        public bool IsMARCString(string sSource)
        {
            if (sSource.Length < 5) return false;
            for (int i = 0; i < 5; i++)
            {
                if (char.IsNumber(sSource[i]) != true)
                    return false;
            }
            return true;

        }

        public bool IsMARC(string sSource)
        {
            // Reads up to 1024 characters through code page 1252 and tests only the first five. A
            // file shorter than five characters leaves '\0' in the buffer, which is not numeric,
            // so the result is false.
            char[] marcFile = new char[1024];
            FileStream fDocBuffer = new FileStream(sSource, FileMode.Open, FileAccess.Read);

            StreamReader Reader = new System.IO.StreamReader(fDocBuffer, Encoding.GetEncoding(1252));
            Reader.Read(marcFile, 0, 1024);
            Reader.Close();
            fDocBuffer.Close();

            for (int i = 0; i < 5; i++)
            {
                if (char.IsNumber(marcFile[i]) != true)
                    return false;
            }
            return true;
        }

        #endregion utility classes
        #region UI Formatting

        /// <summary>
        /// Applies the configured font size to ctr and every descendant, and grows each Label's
        /// height to fit its wrapped text.
        /// </summary>
        public void SizeLabels(Control ctr)
        {
            string sfontSize = "";
            cglobal.cxmlini.GetSettings(cglobal.mglobal.XMLPath(), "settings", "font_size", "9", ref sfontSize);
            sfontSize = sfontSize.Trim();
            // "9" is the default size, and a setting of exactly "9" leaves the control untouched.
            // A value that cannot be parsed falls back to 9 but still reapplies fonts.
            if (sfontSize == "9")
                return;

            float FontSize;
            try
            {
                FontSize = (float)Convert.ToDouble(sfontSize);
            }
            catch
            {
                FontSize = 9;
            }

            ctr.Font = new System.Drawing.Font(ctr.Font.FontFamily, FontSize);
            foreach (Control c in ctr.Controls)
            {
                c.Font = ctr.Font;
                if (c.GetType() == typeof(Label))
                {
                    Graphics g = c.CreateGraphics();
                    SizeF s = g.MeasureString(c.Text, c.Font);
                    g.Dispose();
                    // The line height is the measured height plus a 25 % gap. For example, a
                    // measured height of 16 gives 4 + 16 = 20.
                    float fSpace = s.Height * 0.25f;
                    float fHeight = s.Height + fSpace;
                    int relwidth = 1;
                    // relwidth counts how many lines the text wraps to. For example, text 250 wide
                    // in a 100-wide label gives floor(2.5) = 2, and the 50 remainder makes it 3.
                    if ((s.Width - c.Width) > 0)
                    {
                        relwidth = Convert.ToInt32(Math.Floor(s.Width / c.Width));
                        if ((int)s.Width % c.Width > 0)
                            relwidth++;
                    }

                    // Continuing the example, the height becomes (20 + 3) * 3 = 69.
                    c.Height = ((int)fHeight + 3) * relwidth;
                }

                // Recurses so labels inside nested containers are resized too.
                if (c.Controls.Count > 0)
                    SizeLabels(c);
            }
        }

        /// <summary>
        /// Form-level version of the size logic: sets the form font, resizes MenuStrips and hands
        /// each child with its own controls to the Control overload.
        /// </summary>
        public void SizeLabels(Form fm)
        {
            try
            {
                string sfontSize = "";
                cglobal.cxmlini.GetSettings(cglobal.mglobal.XMLPath(), "settings", "font_size", "9", ref sfontSize);
                sfontSize = sfontSize.Trim();
                if (sfontSize == "9")
                    return;

                // Font scaling is active while the font changes, and the mode is switched back to
                // Dpi at the end.
                fm.AutoScaleMode = AutoScaleMode.Font;


                float FontSize;
                try
                {
                    FontSize = (float)Convert.ToDouble(sfontSize);
                }
                catch
                {
                    FontSize = 9;
                    // An unparsable size returns from inside the try, as the "9" case does, so the
                    // refresh steps after the catch are skipped.
                    return;
                }

                fm.Font = new System.Drawing.Font(fm.Font.FontFamily, FontSize);
                foreach (Control c in fm.Controls)
                {
                    if (c.GetType() == typeof(MenuStrip))
                    {
                        // A MenuStrip's height is set from its own text measured in the new form
                        // font, using the same 25 % gap plus 3 pixels that labels get.
                        Graphics menu_g = fm.CreateGraphics();
                        SizeF menu_s = menu_g.MeasureString(c.Text, fm.Font);
                        menu_g.Dispose();
                        float menu_Height = menu_s.Height + (menu_s.Height * 0.25f);
                        c.Height = (int)menu_Height + 3;
                    }
                    c.Font = fm.Font;
                    if (c.Controls.Count > 0)
                        SizeLabels(c);
                }
            }
            catch { };
            // Reached after the resize finishes or after any exception is swallowed. It restores
            // Dpi scaling and forces a repaint and layout pass.
            fm.AutoScaleMode = AutoScaleMode.Dpi;
            fm.Invalidate(true);
            fm.ResumeLayout(true);
            fm.Update();
            Application.DoEvents();
        }

        public void SetFont(Form objForm)
        {
            SetFont(objForm, null);
        }

        /// <summary>
        /// Replaces only the font family with the font_name setting, keeping the menu's size, style
        /// and unit.
        /// </summary>
        public void SetFontContext(ContextMenuStrip objMenu)
        {
            string F = "";
            cglobal.cxmlini.GetSettings(cglobal.mglobal.XMLPath(), "settings", "font_name", "Arial Unicode MS", ref F);


            Font MenuFont = new Font("Arial", 10);
            if (objMenu != null)
            {
                MenuFont = new Font(F, objMenu.Font.Size, objMenu.Font.Style, objMenu.Font.Unit);
                objMenu.Font = MenuFont;
            }
        }

        /// <summary>
        /// Applies the font_name setting to the form's direct children, keeping each control's
        /// size, style and unit. The children of a Panel or GroupBox get the font one level down
        /// instead of the container itself.
        /// </summary>
        public void SetFont(Form objForm, MenuStrip objMenu)
        {
            try
            {
                string F = "";
                cglobal.cxmlini.GetSettings(cglobal.mglobal.XMLPath(), "settings", "font_name", "Arial Unicode MS", ref F);

                Font newFont;
                Font MenuFont = new Font("Arial", 10);
                for (int i = 0; i < objForm.Controls.Count; i++)
                {
                    // The match is on the exact lower-cased type name, so a class derived from
                    // Panel or GroupBox falls to the last branch and only its own font changes.
                    if (objForm.Controls[i].GetType().ToString().ToLower() == "system.windows.forms.panel")
                    {
                        Panel objPanel = (Panel)objForm.Controls[i];
                        for (int j = 0; j < objPanel.Controls.Count; j++)
                        {
                            newFont = new Font(F, objPanel.Controls[j].Font.Size, objPanel.Controls[j].Font.Style, objPanel.Controls[j].Font.Unit);
                            objPanel.Controls[j].Font = newFont;
                        }
                    } //if
                    else if (objForm.Controls[i].GetType().ToString().ToLower() == "system.windows.forms.groupbox")
                    {
                        GroupBox objGroup = (GroupBox)objForm.Controls[i];
                        for (int k = 0; k < objGroup.Controls.Count; k++)
                        {

                            newFont = new Font(F, objGroup.Controls[k].Font.Size, objGroup.Controls[k].Font.Style, objGroup.Controls[k].Font.Unit);
                            objGroup.Controls[k].Font = newFont;
                        }
                    } //else
                    else
                    {
                        newFont = new Font(F, objForm.Controls[i].Font.Size, objForm.Controls[i].Font.Style, objForm.Controls[i].Font.Unit);
                        objForm.Controls[i].Font = newFont;
                    }
                }
                // The menu is optional, and any exception above silently stops the remaining
                // controls from being updated.
                if (objMenu != null) // this may be null
                {
                    MenuFont = new Font(F, objMenu.Font.Size, objMenu.Font.Style, objMenu.Font.Unit);
                    objMenu.Font = MenuFont;
                }
            }
            catch
            {
                //do nothing
            }
        }

        #endregion UI Formatting
        #region HelpFiles

        public void OpenHelp(string sfile)
        {
            System.Diagnostics.Process objhelp = new System.Diagnostics.Process();

            if (sfile != "")
                sfile = "?file=xml/unicode/index.xml";

            // sfile is appended after docs\index.html as a query string selecting the page to
            // open.
            objhelp.StartInfo.FileName = cglobal.mglobal.AppPath() + "docs\\index.html" + sfile;
            // Mono's shell execute opens no URL or document: the desktop's opener does it there.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // The Windows path is quoted and switched to forward slashes so xdg-open receives
                // a single usable argument.
                objhelp.StartInfo.Arguments = "\"" + objhelp.StartInfo.FileName.Replace('\\', '/') + "\"";
                objhelp.StartInfo.FileName = "xdg-open";
            }
            objhelp.Start();
        }
        #endregion HelpFiles

        #region Xml Convertor Handling
        /// <summary>
        /// none leaves the header and footer empty in the XML branch, so only sXML is written.
        /// </summary>
        public enum XMLTYPES {none, mods3, dc, marc21xml};
        /// <summary>
        /// Writes sXML as XML wrapped in a collection element for xtype. With bWriteAsMARC, it
        /// instead converts a MARCXML collection to MARC and writes that. Overwrite chooses between
        /// replacing the file and adding to it.
        /// </summary>
        public bool WriteXMLRecord(string sfilename, XMLTYPES xtype, string sXML, bool Overwrite, bool bWriteAsMARC = false)
        {
            string sHeader = "";
            string sFooter = "";

            if (bWriteAsMARC == false)
            {
                switch (xtype)
                {
                    case XMLTYPES.dc:
                        sHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\n<dc xmlns:dc=\"http://purl.org/dc/elements/1.1\">";
                        sFooter = "</dc>";
                        break;
                    case XMLTYPES.marc21xml:
                        sHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\n<marc:collection xmlns:marc=\"http://www.loc.gov/MARC21/slim\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.loc.gov/MARC21/slim http://www.loc.gov/standards/marcxml/schema/MARC21slim.xsd\">";
                        sFooter = "</marc:collection>";
                        break;
                    case XMLTYPES.mods3:

                        sHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<modsCollection xsi:schemaLocation=\"http://www.loc.gov/mods/v3 http://www.loc.gov/standards/mods/v3/mods-3-0.xsd\" xmlns=\"http://www.loc.gov/mods/v3\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">";
                        sFooter = "</modsCollection>";
                        break;
                }

                string sbuf = "";
                long intEnd = 0;
                StreamReader objFile;
                StreamWriter objWriter;

                // When appending, the new records must go before the existing closing element, so
                // the tail of the file is inspected first.
                if (Overwrite == false && File.Exists(sfilename))
                {
                    objFile = new StreamReader(sfilename, Encoding.UTF8);
                    // Only the last 30 bytes are read, which is enough to hold the longest closing
                    // tag, "</modsCollection>", plus trailing whitespace.
                    objFile.BaseStream.Seek(Math.Max(0, objFile.BaseStream.Length - 30), SeekOrigin.Begin);
                    sbuf = objFile.ReadToEnd();
                    objFile.Close();

                    // Closing tags are tried in the order MARCXML, MODS, Dublin Core. The first
                    // one found decides where writing resumes, whatever xtype is.
                    if (sbuf.IndexOf("</marc:collection>") > -1)
                        intEnd = sbuf.IndexOf("</marc:collection>");
                    else if (sbuf.IndexOf("</modsCollection>") > -1)
                        intEnd = sbuf.IndexOf("</modsCollection>");
                    else if (sbuf.IndexOf("</dc>") > -1)
                        intEnd = sbuf.IndexOf("</dc>");
                    else
                    {
                        MessageBox.Show("Source file doesn't appear to match data type...stopping");
                        return false;
                    }

                    FileStream fs = new FileStream(sfilename, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                    // Seeks back by the UTF-8 byte length of the text from the closing tag onward.
                    // For example, a tail of "</marc:collection>\n" is 19 bytes, so writing starts
                    // 19 bytes before the end and overwrites the old closing tag.
                    fs.Seek(fs.Length - Encoding.UTF8.GetByteCount(sbuf.Substring((int)intEnd)), SeekOrigin.Begin);

                    // The stream is past its start, so StreamWriter writes no byte order mark in
                    // the middle of the file.
                    objWriter = new StreamWriter(fs, Encoding.UTF8);
                    objWriter.Write(sXML + sFooter);
                    objWriter.Close();
                    fs.Close();
                }
                else
                {
                    // A new or replaced file gets the header, the records and the footer in one
                    // write.
                    objWriter = new StreamWriter(sfilename, false, Encoding.UTF8);
                    objWriter.Write(sHeader + sXML + sFooter);
                }
                objWriter.Close();
                return true;
            }
            else
            {

                //Let's try going back to MARC and then overwriting...
                //First-- we build the XML string
                sHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\n<marc:collection xmlns:marc=\"http://www.loc.gov/MARC21/slim\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.loc.gov/MARC21/slim http://www.loc.gov/standards/marcxml/schema/MARC21slim.xsd\">";
                // MARC output always goes through a MARCXML collection, whatever xtype is.
                sFooter = "</marc:collection>";
                // AppendOverwrite is the inverse of Overwrite: with Overwrite false, the converted
                // MARC is appended to sfilename.
                bool AppendOverwrite = false;
                if (Overwrite)
                    AppendOverwrite = false;
                else
                    AppendOverwrite = true;

                string TempMARCXML = System.IO.Path.GetTempFileName();
                string TempMARCFile = System.IO.Path.GetTempFileName();
                
                // The temporary XML file is written as UTF-8 without a byte order mark.
                System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding(false);
                StreamWriter sw = new StreamWriter(TempMARCXML, false, UTF8);
                sw.WriteLine(sHeader + sXML + sFooter);
                sw.Close();

                mengine60.mengine60 Bin = new mengine60.mengine60();

                int inttoss = 0;
                // A result above zero is treated as success. The temporary XML input is deleted in
                // both cases.
                int result = Bin.ReadMARCXMLtoMARC(ref TempMARCXML, ref TempMARCFile, out inttoss);
                File.Delete(TempMARCXML);
                if (result > 0)
                {
                    string tempString = "";
                    // The converted file is read and written back through the same code page 1252,
                    // so its bytes are copied into sfilename without re-encoding.
                    StreamReader sr = new StreamReader(TempMARCFile, Encoding.GetEncoding(1252));

                    tempString = sr.ReadToEnd();
                    sr.Close();
                    File.Delete(TempMARCFile);

                    StreamWriter sw2 = new StreamWriter(sfilename, AppendOverwrite, Encoding.GetEncoding(1252));
                    sw2.Write(tempString);
                    sw2.Close();
                    return true;
                }
                else
                {
                    // On failure only the temporary output file is removed, and sfilename is not
                    // touched.
                    File.Delete(TempMARCFile);
                    return false;
                }
            }
        }
        #endregion Xml Convertor Handling
        
    }

    public class MyException
    {
        public MyException(){}

        /// <summary>
        /// Builds a report with the message, source and stack trace, each followed by a blank line,
        /// for ex and at most one inner exception.
        /// </summary>
        public static string DisplayMessage(Exception ex)
        {
            System.Text.StringBuilder message = new System.Text.StringBuilder();
            string NewLine = Environment.NewLine + Environment.NewLine;
            message.Append(NewLine + "Exception Information:" + NewLine);
            message.Append("Message: " + ex.Message + NewLine);
            message.Append("Source: " + ex.Source + NewLine);
            message.Append("Stack Trace: " + ex.StackTrace + NewLine);
            // Only the first level of InnerException is included; deeper inner exceptions are not
            // listed.
            if (ex.InnerException != null)
            {
                message.Append(NewLine + "Inner Exception: " + NewLine);
                message.Append("Message: " + ex.InnerException.Message + NewLine);
                message.Append("Source: " + ex.InnerException.Source + NewLine);
                message.Append("Stack Trace: " + ex.InnerException.StackTrace + NewLine);
            }
            return message.ToString();
        }
    }
}
