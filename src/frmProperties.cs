/*
 * Edits one Z39.50 service entry in the batch settings XML. LoadRecord reads the service element
 * whose id attribute matches its argument and fills both tabs, and the Save button writes each
 * field back through cglobal.cxmlini.SaveSettings under the element named by _id. BuildStructure
 * packs the four attribute-structure combo boxes into one pipe-separated string on save, and
 * SetStructure unpacks it on load, so the two must agree on each code. Show and pause flags are
 * stored as yes/no text, and the element set as F, B or free text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace mebatch
{
	public class frmProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabProp;
		private System.Windows.Forms.TabPage tabDBProps;
		private System.Windows.Forms.TabPage tabDBAdvanced;
		private System.Windows.Forms.Label lbname;
		private System.Windows.Forms.Label lbHost;
		private System.Windows.Forms.Label lbPort;
		private System.Windows.Forms.Label lbSyntax;
		private System.Windows.Forms.Label lbUsername;
		private System.Windows.Forms.Label lbPassword;
		private System.Windows.Forms.CheckBox ck_Show;
		private System.Windows.Forms.TextBox txt_Name;
		private System.Windows.Forms.TextBox txt_Host;
		private System.Windows.Forms.TextBox txt_Port;
		private System.Windows.Forms.ComboBox lstSyntax;
		private System.Windows.Forms.TextBox txt_Username;
		private System.Windows.Forms.TextBox txt_Password;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdClose;
		private System.Windows.Forms.Label lbadvTitle;
		private System.Windows.Forms.Label lbAuthor;
		private System.Windows.Forms.Label lbTitle;
		private System.Windows.Forms.Label lbSubject;
		private System.Windows.Forms.Label lbISBN;
		private System.Windows.Forms.Label lbInfo;
		private System.Windows.Forms.LinkLabel lnkftp;
		private System.Windows.Forms.ComboBox lstAuthor;
		private System.Windows.Forms.ComboBox lstTitle;
		private System.Windows.Forms.ComboBox lstSubject;
		private System.Windows.Forms.ComboBox lstISBN;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox txt_Database;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox ck_Paused;
		private System.Windows.Forms.ComboBox cmbElement;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txt_timeout;
		/// <summary>
		/// Names the service element that Save writes to. It is separate from the id passed to
		/// LoadRecord, so when an existing entry is edited both must hold the same value, or the
		/// loaded values are saved under another element.
		/// </summary>
		public string _id="0";
		public frmProperties()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer's component container only when called from code, then lets the
		/// base Form release its controls.
		/// </summary>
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

		private void InitializeComponent()
		{
			this.tabProp = new System.Windows.Forms.TabControl();
			this.tabDBProps = new System.Windows.Forms.TabPage();
			this.ck_Paused = new System.Windows.Forms.CheckBox();
			this.txt_Database = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txt_Password = new System.Windows.Forms.TextBox();
			this.txt_Username = new System.Windows.Forms.TextBox();
			this.lstSyntax = new System.Windows.Forms.ComboBox();
			this.txt_Port = new System.Windows.Forms.TextBox();
			this.txt_Host = new System.Windows.Forms.TextBox();
			this.txt_Name = new System.Windows.Forms.TextBox();
			this.ck_Show = new System.Windows.Forms.CheckBox();
			this.lbPassword = new System.Windows.Forms.Label();
			this.lbUsername = new System.Windows.Forms.Label();
			this.lbSyntax = new System.Windows.Forms.Label();
			this.lbPort = new System.Windows.Forms.Label();
			this.lbHost = new System.Windows.Forms.Label();
			this.lbname = new System.Windows.Forms.Label();
			this.tabDBAdvanced = new System.Windows.Forms.TabPage();
			this.txt_timeout = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cmbElement = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lstISBN = new System.Windows.Forms.ComboBox();
			this.lstSubject = new System.Windows.Forms.ComboBox();
			this.lstTitle = new System.Windows.Forms.ComboBox();
			this.lstAuthor = new System.Windows.Forms.ComboBox();
			this.lnkftp = new System.Windows.Forms.LinkLabel();
			this.lbInfo = new System.Windows.Forms.Label();
			this.lbISBN = new System.Windows.Forms.Label();
			this.lbSubject = new System.Windows.Forms.Label();
			this.lbTitle = new System.Windows.Forms.Label();
			this.lbAuthor = new System.Windows.Forms.Label();
			this.lbadvTitle = new System.Windows.Forms.Label();
			this.cmdSave = new System.Windows.Forms.Button();
			this.cmdClose = new System.Windows.Forms.Button();
			this.tabProp.SuspendLayout();
			this.tabDBProps.SuspendLayout();
			this.tabDBAdvanced.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabProp
			// 
			this.tabProp.Controls.Add(this.tabDBProps);
			this.tabProp.Controls.Add(this.tabDBAdvanced);
			this.tabProp.Location = new System.Drawing.Point(8, 16);
			this.tabProp.Name = "tabProp";
			this.tabProp.SelectedIndex = 0;
			this.tabProp.Size = new System.Drawing.Size(304, 392);
			this.tabProp.TabIndex = 0;
			// 
			// tabDBProps
			// 
			this.tabDBProps.Controls.Add(this.ck_Paused);
			this.tabDBProps.Controls.Add(this.txt_Database);
			this.tabDBProps.Controls.Add(this.label1);
			this.tabDBProps.Controls.Add(this.txt_Password);
			this.tabDBProps.Controls.Add(this.txt_Username);
			this.tabDBProps.Controls.Add(this.lstSyntax);
			this.tabDBProps.Controls.Add(this.txt_Port);
			this.tabDBProps.Controls.Add(this.txt_Host);
			this.tabDBProps.Controls.Add(this.txt_Name);
			this.tabDBProps.Controls.Add(this.ck_Show);
			this.tabDBProps.Controls.Add(this.lbPassword);
			this.tabDBProps.Controls.Add(this.lbUsername);
			this.tabDBProps.Controls.Add(this.lbSyntax);
			this.tabDBProps.Controls.Add(this.lbPort);
			this.tabDBProps.Controls.Add(this.lbHost);
			this.tabDBProps.Controls.Add(this.lbname);
			this.tabDBProps.Location = new System.Drawing.Point(4, 27);
			this.tabDBProps.Name = "tabDBProps";
			this.tabDBProps.Size = new System.Drawing.Size(296, 361);
			this.tabDBProps.TabIndex = 0;
			this.tabDBProps.Text = "Database Properties";
			// 
			// ck_Paused
			// 
			this.ck_Paused.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ck_Paused.Location = new System.Drawing.Point(16, 304);
			this.ck_Paused.Name = "ck_Paused";
			this.ck_Paused.Size = new System.Drawing.Size(232, 24);
			this.ck_Paused.TabIndex = 15;
			this.ck_Paused.Text = "Override pause (6 secs.)";
			// 
			// txt_Database
			// 
			this.txt_Database.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txt_Database.Location = new System.Drawing.Point(16, 120);
			this.txt_Database.Name = "txt_Database";
			this.txt_Database.Size = new System.Drawing.Size(248, 25);
			this.txt_Database.TabIndex = 10;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 104);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(67, 18);
			this.label1.TabIndex = 14;
			this.label1.Text = "Database:";
			// 
			// txt_Password
			// 
			this.txt_Password.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txt_Password.Font = new System.Drawing.Font("Wingdings", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
			this.txt_Password.Location = new System.Drawing.Point(16, 272);
			this.txt_Password.Name = "txt_Password";
			this.txt_Password.PasswordChar = '§';
			this.txt_Password.Size = new System.Drawing.Size(248, 22);
			this.txt_Password.TabIndex = 13;
			// 
			// txt_Username
			// 
			this.txt_Username.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txt_Username.Location = new System.Drawing.Point(16, 224);
			this.txt_Username.Name = "txt_Username";
			this.txt_Username.Size = new System.Drawing.Size(248, 25);
			this.txt_Username.TabIndex = 12;
			// 
			// lstSyntax
			// 
			this.lstSyntax.Items.AddRange(new object[] {
														   "MARC21",
														   "USMARC",
														   "UNIMARC",
														   "XML"});
			this.lstSyntax.Location = new System.Drawing.Point(160, 168);
			this.lstSyntax.Name = "lstSyntax";
			this.lstSyntax.Size = new System.Drawing.Size(96, 26);
			this.lstSyntax.TabIndex = 11;
			// 
			// txt_Port
			// 
			this.txt_Port.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txt_Port.Location = new System.Drawing.Point(16, 168);
			this.txt_Port.Name = "txt_Port";
			this.txt_Port.Size = new System.Drawing.Size(64, 25);
			this.txt_Port.TabIndex = 10;
			// 
			// txt_Host
			// 
			this.txt_Host.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txt_Host.Location = new System.Drawing.Point(16, 72);
			this.txt_Host.Name = "txt_Host";
			this.txt_Host.Size = new System.Drawing.Size(248, 25);
			this.txt_Host.TabIndex = 9;
			// 
			// txt_Name
			// 
			this.txt_Name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txt_Name.Location = new System.Drawing.Point(16, 24);
			this.txt_Name.Name = "txt_Name";
			this.txt_Name.Size = new System.Drawing.Size(248, 25);
			this.txt_Name.TabIndex = 8;
			// 
			// ck_Show
			// 
			this.ck_Show.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ck_Show.Location = new System.Drawing.Point(16, 336);
			this.ck_Show.Name = "ck_Show";
			this.ck_Show.Size = new System.Drawing.Size(248, 16);
			this.ck_Show.TabIndex = 7;
			this.ck_Show.Text = "Show Database";
			// 
			// lbPassword
			// 
			this.lbPassword.AutoSize = true;
			this.lbPassword.Location = new System.Drawing.Point(16, 256);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Size = new System.Drawing.Size(69, 18);
			this.lbPassword.TabIndex = 5;
			this.lbPassword.Text = "Password:";
			// 
			// lbUsername
			// 
			this.lbUsername.AutoSize = true;
			this.lbUsername.Location = new System.Drawing.Point(16, 208);
			this.lbUsername.Name = "lbUsername";
			this.lbUsername.Size = new System.Drawing.Size(71, 18);
			this.lbUsername.TabIndex = 4;
			this.lbUsername.Text = "Username:";
			// 
			// lbSyntax
			// 
			this.lbSyntax.AutoSize = true;
			this.lbSyntax.Location = new System.Drawing.Point(160, 152);
			this.lbSyntax.Name = "lbSyntax";
			this.lbSyntax.Size = new System.Drawing.Size(53, 18);
			this.lbSyntax.TabIndex = 3;
			this.lbSyntax.Text = "Syntax:";
			// 
			// lbPort
			// 
			this.lbPort.AutoSize = true;
			this.lbPort.Location = new System.Drawing.Point(16, 152);
			this.lbPort.Name = "lbPort";
			this.lbPort.Size = new System.Drawing.Size(36, 18);
			this.lbPort.TabIndex = 2;
			this.lbPort.Text = "Port:";
			// 
			// lbHost
			// 
			this.lbHost.AutoSize = true;
			this.lbHost.Location = new System.Drawing.Point(16, 56);
			this.lbHost.Name = "lbHost";
			this.lbHost.Size = new System.Drawing.Size(39, 18);
			this.lbHost.TabIndex = 1;
			this.lbHost.Text = "Host:";
			// 
			// lbname
			// 
			this.lbname.AutoSize = true;
			this.lbname.Location = new System.Drawing.Point(16, 8);
			this.lbname.Name = "lbname";
			this.lbname.Size = new System.Drawing.Size(46, 18);
			this.lbname.TabIndex = 0;
			this.lbname.Text = "Name:";
			// 
			// tabDBAdvanced
			// 
			this.tabDBAdvanced.AutoScroll = true;
			this.tabDBAdvanced.Controls.Add(this.txt_timeout);
			this.tabDBAdvanced.Controls.Add(this.label4);
			this.tabDBAdvanced.Controls.Add(this.cmbElement);
			this.tabDBAdvanced.Controls.Add(this.label2);
			this.tabDBAdvanced.Controls.Add(this.label3);
			this.tabDBAdvanced.Controls.Add(this.lstISBN);
			this.tabDBAdvanced.Controls.Add(this.lstSubject);
			this.tabDBAdvanced.Controls.Add(this.lstTitle);
			this.tabDBAdvanced.Controls.Add(this.lstAuthor);
			this.tabDBAdvanced.Controls.Add(this.lnkftp);
			this.tabDBAdvanced.Controls.Add(this.lbInfo);
			this.tabDBAdvanced.Controls.Add(this.lbISBN);
			this.tabDBAdvanced.Controls.Add(this.lbSubject);
			this.tabDBAdvanced.Controls.Add(this.lbTitle);
			this.tabDBAdvanced.Controls.Add(this.lbAuthor);
			this.tabDBAdvanced.Controls.Add(this.lbadvTitle);
			this.tabDBAdvanced.Location = new System.Drawing.Point(4, 27);
			this.tabDBAdvanced.Name = "tabDBAdvanced";
			this.tabDBAdvanced.Size = new System.Drawing.Size(296, 361);
			this.tabDBAdvanced.TabIndex = 1;
			this.tabDBAdvanced.Text = "Advanced Properties";
			// 
			// txt_timeout
			// 
			this.txt_timeout.Location = new System.Drawing.Point(40, 392);
			this.txt_timeout.Name = "txt_timeout";
			this.txt_timeout.Size = new System.Drawing.Size(184, 25);
			this.txt_timeout.TabIndex = 15;
			this.txt_timeout.Text = "15";
			this.txt_timeout.Visible = false;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(40, 376);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(134, 18);
			this.label4.TabIndex = 14;
			this.label4.Text = "Timeout (in seconds):";
			this.label4.Visible = false;
			// 
			// cmbElement
			// 
			this.cmbElement.Items.AddRange(new object[] {
															"",
															"Full",
															"Brief"});
			this.cmbElement.Location = new System.Drawing.Point(40, 336);
			this.cmbElement.Name = "cmbElement";
			this.cmbElement.Size = new System.Drawing.Size(184, 26);
			this.cmbElement.TabIndex = 13;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(40, 320);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(84, 18);
			this.label2.TabIndex = 12;
			this.label2.Text = "Element Set:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Arial Unicode MS", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(16, 288);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(107, 18);
			this.label3.TabIndex = 11;
			this.label3.Text = "Other Options:";
			// 
			// lstISBN
			// 
			this.lstISBN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstISBN.Items.AddRange(new object[] {
														 "",
														 "Phrase",
														 "Word",
														 "Key",
														 "Year",
														 "Date",
														 "Word List",
														 "Normalized"});
			this.lstISBN.Location = new System.Drawing.Point(40, 232);
			this.lstISBN.Name = "lstISBN";
			this.lstISBN.Size = new System.Drawing.Size(184, 26);
			this.lstISBN.TabIndex = 10;
			// 
			// lstSubject
			// 
			this.lstSubject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstSubject.Items.AddRange(new object[] {
															"",
															"Phrase",
															"Word",
															"Key",
															"Year",
															"Date",
															"Word List",
															"Normalized"});
			this.lstSubject.Location = new System.Drawing.Point(40, 175);
			this.lstSubject.Name = "lstSubject";
			this.lstSubject.Size = new System.Drawing.Size(184, 26);
			this.lstSubject.TabIndex = 9;
			// 
			// lstTitle
			// 
			this.lstTitle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstTitle.Items.AddRange(new object[] {
														  "",
														  "Phrase",
														  "Word",
														  "Key",
														  "Year",
														  "Date",
														  "Word List",
														  "Normalized"});
			this.lstTitle.Location = new System.Drawing.Point(40, 120);
			this.lstTitle.Name = "lstTitle";
			this.lstTitle.Size = new System.Drawing.Size(184, 26);
			this.lstTitle.TabIndex = 8;
			// 
			// lstAuthor
			// 
			this.lstAuthor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstAuthor.Items.AddRange(new object[] {
														   "",
														   "Phrase",
														   "Word",
														   "Key",
														   "Year",
														   "Date",
														   "Word List",
														   "Ordered Word",
														   "Normalized"});
			this.lstAuthor.Location = new System.Drawing.Point(40, 64);
			this.lstAuthor.Name = "lstAuthor";
			this.lstAuthor.Size = new System.Drawing.Size(184, 26);
			this.lstAuthor.TabIndex = 7;
			// 
			// lnkftp
			// 
			this.lnkftp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lnkftp.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkftp.LinkColor = System.Drawing.Color.Navy;
			this.lnkftp.Location = new System.Drawing.Point(16, 456);
			this.lnkftp.Name = "lnkftp";
			this.lnkftp.Size = new System.Drawing.Size(208, 40);
			this.lnkftp.TabIndex = 6;
			this.lnkftp.TabStop = true;
			this.lnkftp.Text = "http://www.loc.gov/z3950/agency/defns/bib1.html";
			this.lnkftp.VisitedLinkColor = System.Drawing.Color.Navy;
			this.lnkftp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkftp_LinkClicked);
			// 
			// lbInfo
			// 
			this.lbInfo.AutoSize = true;
			this.lbInfo.Font = new System.Drawing.Font("Arial Unicode MS", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lbInfo.Location = new System.Drawing.Point(16, 440);
			this.lbInfo.Name = "lbInfo";
			this.lbInfo.Size = new System.Drawing.Size(126, 18);
			this.lbInfo.TabIndex = 5;
			this.lbInfo.Text = "More information:";
			// 
			// lbISBN
			// 
			this.lbISBN.AutoSize = true;
			this.lbISBN.Location = new System.Drawing.Point(40, 216);
			this.lbISBN.Name = "lbISBN";
			this.lbISBN.Size = new System.Drawing.Size(76, 18);
			this.lbISBN.TabIndex = 4;
			this.lbISBN.Text = "ISBN/ISSN:";
			// 
			// lbSubject
			// 
			this.lbSubject.AutoSize = true;
			this.lbSubject.Location = new System.Drawing.Point(40, 160);
			this.lbSubject.Name = "lbSubject";
			this.lbSubject.Size = new System.Drawing.Size(56, 18);
			this.lbSubject.TabIndex = 3;
			this.lbSubject.Text = "Subject:";
			// 
			// lbTitle
			// 
			this.lbTitle.AutoSize = true;
			this.lbTitle.Location = new System.Drawing.Point(40, 104);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(37, 18);
			this.lbTitle.TabIndex = 2;
			this.lbTitle.Text = "Title:";
			// 
			// lbAuthor
			// 
			this.lbAuthor.AutoSize = true;
			this.lbAuthor.Location = new System.Drawing.Point(40, 48);
			this.lbAuthor.Name = "lbAuthor";
			this.lbAuthor.Size = new System.Drawing.Size(50, 18);
			this.lbAuthor.TabIndex = 1;
			this.lbAuthor.Text = "Author:";
			// 
			// lbadvTitle
			// 
			this.lbadvTitle.AutoSize = true;
			this.lbadvTitle.Font = new System.Drawing.Font("Arial Unicode MS", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lbadvTitle.Location = new System.Drawing.Point(16, 8);
			this.lbadvTitle.Name = "lbadvTitle";
			this.lbadvTitle.Size = new System.Drawing.Size(202, 18);
			this.lbadvTitle.TabIndex = 0;
			this.lbadvTitle.Text = "Z39.50 Attribute 4: Structure";
			// 
			// cmdSave
			// 
			this.cmdSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdSave.Location = new System.Drawing.Point(53, 432);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.Size = new System.Drawing.Size(88, 24);
			this.cmdSave.TabIndex = 1;
			this.cmdSave.Text = "Save";
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			// 
			// cmdClose
			// 
			this.cmdClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdClose.Location = new System.Drawing.Point(181, 432);
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.Size = new System.Drawing.Size(88, 24);
			this.cmdClose.TabIndex = 2;
			this.cmdClose.Text = "Close";
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			// 
			// frmProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(322, 464);
			this.Controls.Add(this.cmdClose);
			this.Controls.Add(this.cmdSave);
			this.Controls.Add(this.tabProp);
			this.Font = new System.Drawing.Font("Arial Unicode MS", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Database Properties";
			this.Load += new System.EventHandler(this.frmProperties_Load);
			this.tabProp.ResumeLayout(false);
			this.tabDBProps.ResumeLayout(false);
			this.tabDBProps.PerformLayout();
			this.tabDBAdvanced.ResumeLayout(false);
			this.tabDBAdvanced.PerformLayout();
			this.ResumeLayout(false);

		}
		#region Button Save and Cancel
		private void cmdClose_Click(object sender, System.EventArgs e)
		{
			Close();	
		}
		//Load record for editing
		public void LoadRecord(string id)
		{
			string strOutput="";
			XmlDocument xmlDoc=new XmlDocument();
			xmlDoc.Load(mglobal.ME_BATCH);
			// The id is placed as text inside the XPath predicate and matched against the id
			// attribute of service elements directly under the mebatch_db root.
			XmlNode objNode=xmlDoc.SelectSingleNode("mebatch_db/service[@id='"+id+"']");
			if (objNode==null)
			{
				MessageBox.Show("Database could not be found.");
				return;
			}
			txt_Name.Text=GetXMLValue(objNode,"name");
			txt_Host.Text=GetXMLValue(objNode,"host");
			txt_Port.Text=GetXMLValue(objNode,"port");
			txt_Database.Text=GetXMLValue(objNode,"database");
			lstSyntax.Text=GetXMLValue(objNode,"syntax");
			txt_Username.Text=GetXMLValue(objNode,"username");
			txt_Password.Text=GetXMLValue(objNode,"password");
			strOutput=GetXMLValue(objNode,"show");
			// Any value other than yes, in any case, unchecks the box. A missing element comes
			// back as an empty string and also unchecks it.
			if (strOutput.ToLower()=="yes")
			{
				ck_Show.Checked=true;
			}
			else
			{
				ck_Show.Checked=false;
			}
			strOutput=GetXMLValue(objNode,"search_pause");
			if (strOutput.ToLower()=="yes")
			{
				ck_Paused.Checked=true;
			}
			else
			{
				ck_Paused.Checked=false;
			}
			//Attribute structures
			strOutput=GetXMLValue(objNode,"structure");
			// The stored value holds four pipe-separated codes in Author, Title, Subject, ISBN
			// order, matching the array built in cmdSave_Click. For example, "2||101|3" selects
			// Word, blank, Normalized and Key.
			if (strOutput!="")
			{
				string[] structValues=strOutput.Split("|".ToCharArray());
				this.SetStructure(lstAuthor,structValues[0]);
				this.SetStructure(lstTitle,structValues[1]);
				this.SetStructure(lstSubject,structValues[2]);
				this.SetStructure(lstISBN,structValues[3]);
			}
			else //Get default settings if unavailable
			{
				// Code "0" selects index 0, the blank entry, which is also what Save treats as no
				// structure.
				this.SetStructure(lstAuthor,"0");
				this.SetStructure(lstTitle,"0");
				this.SetStructure(lstSubject,"0");
				this.SetStructure(lstISBN,"0");			
			}
			//Get element set value
			strOutput=GetXMLValue(objNode,"elementset");
			// F and B, in any case, map back to the Full and Brief entries, and any other stored
			// text is shown as typed. With no element, the box keeps whatever text it already has.
			if (strOutput!="")
			{
				if (strOutput.ToLower()=="f")
				{
					cmbElement.Text="Full";
				}
				else if(strOutput.ToLower()=="b")
				{
					cmbElement.Text="Brief";
				}
				else
				{
					cmbElement.Text=strOutput;
				}
			}

			strOutput=GetXMLValue(objNode,"timeout");
			// When absent, the hidden timeout box keeps its designer default of 15.
			if (strOutput!="")
			{
				txt_timeout.Text=strOutput;
			}

		}
		//General function to return the text value of an XML Node  - advancing to next child node
		string GetXMLValue(XmlNode objNode,string s)
		{
			// The path is relative to the service node. A missing child gives an empty string
			// rather than null, so callers can compare to "" and call ToLower without a null
			// check.
			XmlNode child=objNode.SelectSingleNode(s);
			if(child==null){return "";}
			return child.InnerText;
		}
		//This function that accepts an array of comboBoxes
		//builds the structure value -- default values are set to 101
		string BuildStructure(ComboBox[] stcSelector)
		{
			string output="";
			foreach (ComboBox selector in stcSelector)
			{
				// A box showing Normalized is coded 101 whatever its index, because Normalized is
				// at index 7 in three lists but at 8 in the Author list, where index 7 is Ordered
				// Word. Index 0 (blank) writes an empty segment, indexes 1 to 7 write the index,
				// and anything else, such as -1 with nothing selected, falls to 101.
				switch(selector.Text=="Normalized" ? 101 : selector.SelectedIndex)
				{
					case 0:
						output+="|";
						break;
					case 1:case 2:case 3:case 4:case 5:case 6:case 7:
						output+=selector.SelectedIndex.ToString()+"|";
						break;
					case 101:
						output+="101"+"|";
						break;
					default:
						output+="101"+"|";
						break;
				}
			}
			// Every branch appends a trailing pipe, and this drops the last one. Word, blank,
			// Normalized, Key add "2|", "|", "101|", "3|", which gives "2||101|3".
			return output.Substring(0,output.Length-1);
		}
		//This function sets the value of a combo box based on current value
		//It assigns default value 101 for "Normalized" if not specified
		void SetStructure(ComboBox l,string s)
		{
			// Reverses BuildStructure. An empty segment or "0" selects the blank entry, "1" to "7"
			// select that index, and "101" or any other text selects Normalized by looking it up,
			// which handles the Author list's extra entry. In lists without Ordered Word, "7" is
			// also Normalized.
			switch(s)
			{
				case "":
					l.SelectedIndex=0;
					break;
				case "0":case "1":case "2":case "3":case "4":case "5":case "6":case "7":
					l.SelectedIndex=Convert.ToInt32(s);
					break;
				case "101":
					l.SelectedIndex=l.Items.IndexOf("Normalized");
					break;
				default:
					l.SelectedIndex=l.Items.IndexOf("Normalized");
					break;
			}
		}
		//Launch the browser for information on BIB1 access points
		private void lnkftp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process proc=new System.Diagnostics.Process();
			// On platforms other than Unix, the link text itself is passed as the file name to
			// start.
			proc.StartInfo.FileName=lnkftp.Text;
			// Mono's shell execute opens no URL: the desktop's opener does it there.
			if (Environment.OSVersion.Platform==PlatformID.Unix)
				{proc.StartInfo.FileName="xdg-open"; proc.StartInfo.Arguments="\""+lnkftp.Text+"\"";}
			proc.Start();
			// This frees only the Process object; the program it launched keeps running.
			proc.Dispose();
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			//Save new record
			cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","name",txt_Name.Text);
			// Each field is written by its own call under the same service path. The type is
			// always stored as Z39.50, whatever the form shows.
			cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","type","Z39.50");
			cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","host",txt_Host.Text);
			cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","port",txt_Port.Text);
			cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","database",txt_Database.Text);
			cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","syntax",lstSyntax.Text);
			cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","username",txt_Username.Text);
			cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","password",txt_Password.Text);
			// The timeout box is hidden but still saved, so its value, 15 unless one was loaded,
			// is written every time.
			cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","timeout",txt_timeout.Text);
			if (ck_Show.Checked)
				{cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","show","yes");}
			else
				{cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","show","no");}
			if (ck_Paused.Checked)
				{cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","search_pause","yes");}
			else
				{cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","search_pause","no");}
			//Only save if one or more attribute options are entered
			if (lstAuthor.SelectedIndex>0 || lstTitle.SelectedIndex>0 || lstSubject.SelectedIndex>0 || lstISBN.SelectedIndex>0)
			{
				// If all four boxes are blank, an empty structure is stored, which LoadRecord
				// reads back as four blanks. Otherwise all four are packed, with blanks as empty
				// segments.
				ComboBox[] structLists=new ComboBox[4];
				structLists[0]=this.lstAuthor;
				structLists[1]=this.lstTitle;
				structLists[2]=this.lstSubject;
				structLists[3]=this.lstISBN;
				string strStruct=BuildStructure(structLists);
				cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","structure",strStruct);
			}
			else
			{
				cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","structure","");
			}
			// Full and Brief, in any case, are stored as the letters F and B, which LoadRecord
			// expands again. Other typed text is stored as is, and an empty box stores an empty
			// value.
			if (cmbElement.Text.Length!=0)
			{
				if (cmbElement.Text.ToLower()=="full")
				{
					cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","elementset","F");
				}
				else if (cmbElement.Text.ToLower()=="brief")
				{
					cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","elementset","B");
				}
				else
				{
					cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","elementset",cmbElement.Text);
				}
			}
			else
			{
				cglobal.cxmlini.SaveSettings(mglobal.ME_BATCH,"service[@id='"+this._id+"']","elementset","");
			}
			// Close runs only after every SaveSettings call has returned.
			Close();
		}
		#endregion

		private void frmProperties_Load(object sender, System.EventArgs e)
		{
			cglobal.mglobal.SizeLabels(this);
		}
	}
}
