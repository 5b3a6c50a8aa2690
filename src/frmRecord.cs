/*
 * Shows one fetched catalogue record in an editable rich text box and writes it to a chosen file.
 * Editing sets a flag, and on download the edited text goes through the mengine60 engine by way of
 * two temporary files to rebuild _record before saving. The save path comes from the text box or a
 * save dialog and is stored in settings. An existing file, unless Append is ticked, brings up an
 * overwrite prompt whose answer picks appending or replacing. Records whose _recordType is
 * "z39.50" are written as they are in code page 1252, others through WriteXMLRecord with _xmlType,
 * and printing splits the text in OnBeginPrint and pages through it in OnPrintPage.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace mebatch
{
	/// <summary>
	/// Summary description for frmRecord.
	/// </summary>
	public class frmRecord : System.Windows.Forms.Form
	{

		public frmRecord()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Record text that download writes; the form itself replaces it only after edited text has
		/// been rebuilt by the engine.
		/// </summary>
		public string _record = "";

		public enum _type
		{
			z3950,
			sru
		}
		/// <summary>
		/// Compared as an exact string with "z39.50" in download: that value writes _record
		/// directly, any other value sends it through WriteXMLRecord.
		/// </summary>
		public string _recordType = "z39.50";
		
		private System.Windows.Forms.LinkLabel lnkDownload;
		private System.Windows.Forms.LinkLabel lnkClose;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>

		#region Variables and Constructors
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lbSave;
		internal System.Windows.Forms.TextBox txt_Save;
		private System.Windows.Forms.PictureBox pictureBox2;
		internal System.Windows.Forms.CheckBox ck_Append;
		internal System.Windows.Forms.RichTextBox txt_MARC;
        private System.Windows.Forms.PictureBox cmd_Print;
        private System.Drawing.Printing.PrintDocument printDocument;
        private PrintDialog printDialog;
        /// <summary>
        /// Format handed to WriteXMLRecord on the non-z39.50 path; marc21xml together with a save
        /// name ending in .mrc selects the five-argument call.
        /// </summary>
        public mglobal.XMLTYPES _xmlType = mglobal.XMLTYPES.none;

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRecord));
            this.lnkDownload = new System.Windows.Forms.LinkLabel();
            this.lnkClose = new System.Windows.Forms.LinkLabel();
            this.lbSave = new System.Windows.Forms.Label();
            this.txt_Save = new System.Windows.Forms.TextBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.ck_Append = new System.Windows.Forms.CheckBox();
            this.txt_MARC = new System.Windows.Forms.RichTextBox();
            this.cmd_Print = new System.Windows.Forms.PictureBox();
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmd_Print)).BeginInit();
            this.SuspendLayout();
            // 
            // lnkDownload
            // 
            this.lnkDownload.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkDownload.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkDownload.Location = new System.Drawing.Point(16, 8);
            this.lnkDownload.Name = "lnkDownload";
            this.lnkDownload.Size = new System.Drawing.Size(352, 21);
            this.lnkDownload.TabIndex = 0;
            this.lnkDownload.TabStop = true;
            this.lnkDownload.Text = "Download Record";
            this.lnkDownload.VisitedLinkColor = System.Drawing.Color.Navy;
            this.lnkDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDownload_LinkClicked);
            // 
            // lnkClose
            // 
            this.lnkClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkClose.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkClose.Location = new System.Drawing.Point(16, 24);
            this.lnkClose.Name = "lnkClose";
            this.lnkClose.Size = new System.Drawing.Size(352, 21);
            this.lnkClose.TabIndex = 2;
            this.lnkClose.TabStop = true;
            this.lnkClose.Text = "Close";
            this.lnkClose.VisitedLinkColor = System.Drawing.Color.Navy;
            this.lnkClose.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkClose_LinkClicked);
            // 
            // lbSave
            // 
            this.lbSave.AutoSize = true;
            this.lbSave.Location = new System.Drawing.Point(16, 56);
            this.lbSave.Name = "lbSave";
            this.lbSave.Size = new System.Drawing.Size(67, 18);
            this.lbSave.TabIndex = 3;
            this.lbSave.Text = "Save File:";
            // 
            // txt_Save
            // 
            this.txt_Save.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txt_Save.Location = new System.Drawing.Point(88, 56);
            this.txt_Save.Name = "txt_Save";
            this.txt_Save.Size = new System.Drawing.Size(248, 18);
            this.txt_Save.TabIndex = 4;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(352, 56);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 13;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // ck_Append
            // 
            this.ck_Append.Location = new System.Drawing.Point(400, 53);
            this.ck_Append.Name = "ck_Append";
            this.ck_Append.Size = new System.Drawing.Size(120, 26);
            this.ck_Append.TabIndex = 14;
            this.ck_Append.Text = "Append";
            this.ck_Append.CheckedChanged += new System.EventHandler(this.ck_Append_CheckedChanged);
            // 
            // txt_MARC
            // 
            this.txt_MARC.AcceptsTab = true;
            this.txt_MARC.DetectUrls = false;
            this.txt_MARC.Location = new System.Drawing.Point(8, 80);
            this.txt_MARC.Name = "txt_MARC";
            this.txt_MARC.Size = new System.Drawing.Size(536, 344);
            this.txt_MARC.TabIndex = 15;
            this.txt_MARC.Text = "";
            this.txt_MARC.TextChanged += new System.EventHandler(this.txt_MARC_TextChanged);
            // 
            // cmd_Print
            // 
            this.cmd_Print.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cmd_Print.Image = ((System.Drawing.Image)(resources.GetObject("cmd_Print.Image")));
            this.cmd_Print.Location = new System.Drawing.Point(504, 0);
            this.cmd_Print.Name = "cmd_Print";
            this.cmd_Print.Size = new System.Drawing.Size(32, 32);
            this.cmd_Print.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.cmd_Print.TabIndex = 16;
            this.cmd_Print.TabStop = false;
            this.cmd_Print.Click += new System.EventHandler(this.cmd_Print_Click);
            // 
            // printDocument
            // 
            this.printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.OnBeginPrint);
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
            // 
            // printDialog
            // 
            this.printDialog.Document = this.printDocument;
            // 
            // frmRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(552, 430);
            this.Controls.Add(this.cmd_Print);
            this.Controls.Add(this.txt_MARC);
            this.Controls.Add(this.ck_Append);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.txt_Save);
            this.Controls.Add(this.lbSave);
            this.Controls.Add(this.lnkClose);
            this.Controls.Add(this.lnkDownload);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "frmRecord";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "View MARC Record";
            this.Load += new System.EventHandler(this.frmRecord_Load);
            this.Resize += new System.EventHandler(this.frmRecord_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmd_Print)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Set by the TextChanged handler of txt_MARC and read by download to decide whether
        /// _record must be rebuilt from the box; nothing here resets it.
        /// </summary>
        internal bool text_changed
        {
            set { ptext_changed = value; }
            get { return ptext_changed; }
        }

        /// <summary>
        /// Index of the next line to print; it lasts between PrintPage calls so each page resumes
        /// where the last one stopped.
        /// </summary>
        private int linesPrinted;
        /// <summary>
        /// Lines of the text being printed, filled by OnBeginPrint before any page is drawn.
        /// </summary>
        private string[] lines;
        private bool ptext_changed = false;

		private void frmRecord_Load(object sender, System.EventArgs e)
		{
			cglobal.mglobal.SizeLabels(this);
			string font_size = "";
			string font_name = "";

			// Font size and name come from the settings file, falling back to "10" and "Arial";
			// the size must parse as a whole number for Convert.ToInt32.
			cglobal.cxmlini.GetAppSettings(cglobal.mglobal.XMLPath(),"font","size","10", ref font_size);
			cglobal.cxmlini.GetAppSettings(cglobal.mglobal.XMLPath(),"font","name","Arial", ref font_name);
			txt_MARC.Font = new Font(font_name, Convert.ToInt32(font_size));
			// Same sizing as the Resize handler, so the box fits the form before the first resize.
			txt_MARC.Width = this.Width - 25;
			txt_MARC.Height = this.Height - txt_MARC.Top - 50;
		}

		private void lnkClose_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            Close();
		}

		private void lnkDownload_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string save = txt_Save.Text;
			int pvReturn = 0;

            // Only an edited record is rebuilt: the box text goes to a temp file as UTF-8 without
            // a byte order mark, the engine writes to a second temp file, and _record is replaced
            // only when ReadMnemonic returns a positive value; otherwise the record as given is
            // saved.
            if (this.text_changed)
            {
                string txtFile = Path.GetTempFileName();
                string outFile = Path.GetTempFileName();
                UTF8Encoding utf8WithoutBom = new UTF8Encoding(false);
                System.IO.StreamWriter sw = new System.IO.StreamWriter(txtFile, false, utf8WithoutBom);
                sw.WriteLine(txt_MARC.Text);
                sw.Close();

                mengine60.mengine60 engine = new mengine60.mengine60();
                if (engine.ReadMnemonic(ref txtFile, ref outFile, out pvReturn) > 0)
                {
                    string buffer = "";
                    System.IO.StreamReader sr;
                    // Read back as code page 1252, the same encoding the z39.50 writers below use.
                    sr = new System.IO.StreamReader(outFile, Encoding.GetEncoding(1252));
                    buffer = sr.ReadToEnd();
                    sr.Close();
                    this._record = buffer;
                }

                // Temp files are removed as far as possible; a failed delete is ignored so the
                // save still goes ahead.
                try
                {
                    if (System.IO.File.Exists(txtFile))
                        System.IO.File.Delete(txtFile);
                    if (System.IO.File.Exists(outFile))
                        System.IO.File.Delete(outFile);
                }
                catch { ;}
            }
            
			// A blank entry, or a path with no file name part such as one ending in a separator,
			// opens the save dialog; the chosen path is stored in settings, and cancelling it
			// returns without closing the form.
			if (save.Length == 0 | Path.GetFileName(save) == "")
			{
				save = cglobal.mglobal.SaveFile(cglobal.mglobal.UserDataPath(),mglobal.D_FILTER,"mrc","Save File");
				if (save.Length == 0)
				{
					MessageBox.Show("MarcEdit will be unable to download this file until the save file has been set.","MarcEdit 6.2");
					return;
				}
				cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH, "config", "save", save);
			}
            
			// The overwrite prompt appears only when the file exists and Append is unticked;
			// otherwise the record is appended, and the z39.50 branch's StreamWriter creates a
			// missing file.
			if (System.IO.File.Exists(save) & ck_Append.Checked==false)
			{
				frmOverwrite frmOW = new frmOverwrite();
				switch(frmOW.ShowDialog())
				{
					// Cancel writes nothing, yet Close below still runs, so the form closes
					// without saving.
					case DialogResult.Cancel:
						break;
					// Abort and any unlisted result append; only OK opens the writer with append
					// false and passes true to WriteXMLRecord. Every path but Cancel clears
					// mglobal._ask.
					case DialogResult.Abort:
						mglobal._ask=false;
						if (_recordType == "z39.50") 
						{
							System.IO.StreamWriter sw;
							sw = new System.IO.StreamWriter(save, true, System.Text.Encoding.GetEncoding(1252));
							sw.Write(this._record);
							sw.Close();
						}
						else
						{
                            // marc21xml records saved under a .mrc name use the five-argument
                            // WriteXMLRecord call; every other pairing uses four arguments.
                            if (save.ToLower().EndsWith(".mrc") && _xmlType == mglobal.XMLTYPES.marc21xml)
                                cglobal.mglobal.WriteXMLRecord(save, _xmlType, this._record, false, true);
                            else
							    cglobal.mglobal.WriteXMLRecord(save, _xmlType, this._record, false);
						}
						break;
					case DialogResult.OK:
                        mglobal._ask = false;
                        if (_recordType == "z39.50")
                        {
							System.IO.StreamWriter sw;
							sw = new System.IO.StreamWriter(save, false, System.Text.Encoding.GetEncoding(1252));
							sw.Write(this._record);
							sw.Close();
                        }
                        else
                        {
                            if (save.ToLower().EndsWith(".mrc") && _xmlType == mglobal.XMLTYPES.marc21xml)
                                cglobal.mglobal.WriteXMLRecord(save, _xmlType, this._record, true, true);
                            else
                                cglobal.mglobal.WriteXMLRecord(save, _xmlType, this._record, true);
                        }
                        break;
					default:
						mglobal._ask=false;
						if (_recordType == "z39.50") 
						{
							System.IO.StreamWriter sw;
							sw = new System.IO.StreamWriter(save, true, System.Text.Encoding.GetEncoding(1252));
							sw.Write(this._record);
							sw.Close();
						}
						else
						{
                            if (save.ToLower().EndsWith(".mrc") && _xmlType == mglobal.XMLTYPES.marc21xml)
                                cglobal.mglobal.WriteXMLRecord(save, _xmlType, this._record, false, true);
                            else
                                cglobal.mglobal.WriteXMLRecord(save, _xmlType, this._record, false);
						}
						break;
				}
			}
			else
			{
				if (_recordType == "z39.50")
				{
					System.IO.StreamWriter sw;
					sw = new System.IO.StreamWriter(save, true, System.Text.Encoding.GetEncoding(1252));
					sw.Write(this._record);
					sw.Close();
				}
				else
				{
                    if (save.ToLower().EndsWith(".mrc") && _xmlType == mglobal.XMLTYPES.marc21xml)
                        cglobal.mglobal.WriteXMLRecord(save, _xmlType, this._record, false, true);
                    else
				        cglobal.mglobal.WriteXMLRecord(save, _xmlType, this._record, false);
				}
			}
			Close();
		}

		private void pictureBox2_Click(object sender, System.EventArgs e)
		{
			string save ="";

			// The picked path always replaces the text box, even when empty, but is stored in
			// settings only when non-empty.
			save = cglobal.mglobal.SaveFile("",mglobal.D_FILTER,".mrc","Save File:");
			txt_Save.Text = save;
			if (save.Length > 0) 
			{
				cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"config","save",save);
			}
		}

		private void cmd_Print_Click(object sender, System.EventArgs e)
		{
			
            // Prints without showing printDialog; printDocument raises BeginPrint once, then
            // PrintPage for each page.
            this.printDocument.Print();
		}

        private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            int x = e.MarginBounds.Left;
            int y = e.MarginBounds.Top;
            RectangleF newRectangle;
            SizeF size;
            Brush printBrush = new SolidBrush(txt_MARC.ForeColor);
            // Each line is wrapped to the margin width and y moves down by its measured height;
            // with a top of 100, a bottom of 1000 and 20-unit lines, y reaches 1000 after the 45th
            // line and the page ends there.
            while (linesPrinted < lines.Length)
            {
                newRectangle = new RectangleF(x, y, e.MarginBounds.Width, e.MarginBounds.Height);
                size = e.Graphics.MeasureString(lines[linesPrinted], txt_MARC.Font, new SizeF(e.MarginBounds.Width, e.MarginBounds.Height));
                e.Graphics.DrawString(lines[linesPrinted++], txt_MARC.Font, printBrush, newRectangle);
                y += Convert.ToInt32(size.Height);
                if (y >= e.MarginBounds.Bottom)
                {
                    printBrush.Dispose();
                    e.HasMorePages = true;
                    return;
                }
            }
            // Reset after the last page so a later print job starts again from the first line.
            linesPrinted = 0;
            printBrush.Dispose();
            e.HasMorePages = false;
        }

        private void OnBeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            char[] param = { '\n' };
            // With a Selection range only the selected text is printed, otherwise the whole box.
            if (printDialog.PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.Selection)
                lines = txt_MARC.SelectedText.Split(param);
            else
                lines = txt_MARC.Text.Split(param);
            
            // Text is split on LF and each trailing CR removed, so "a\r\nb" becomes "a" and "b"
            // and no CR reaches DrawString.
            int i = 0; char[] trimParam = { '\r' };
            foreach (string s in lines)
            {
                lines[i++] = s.TrimEnd(trimParam);
            }
        }

		private void txt_MARC_TextChanged(object sender, System.EventArgs e)
		{
            text_changed = true;
		}

		private void frmRecord_Resize(object sender, System.EventArgs e)
		{
			// Keeps the box 25 narrower than the form and ending 50 above its bottom edge.
			txt_MARC.Width = this.Width - 25;
			txt_MARC.Height = this.Height - txt_MARC.Top - 50;		
		}

        private void ck_Append_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
