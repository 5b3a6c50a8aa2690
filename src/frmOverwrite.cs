/*
 * Asks what to do with a save file that already exists. Each button closes the window with the
 * DialogResult that frmRecord's download gives a meaning: Overwrite returns OK, Append returns
 * Abort and Cancel returns Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mebatch
{
	/// <summary>
	/// Overwrite prompt for an existing save file.
	/// </summary>
	public class frmOverwrite : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbCaption;
		private System.Windows.Forms.Button cmdOverwrite;
		private System.Windows.Forms.Button cmdAppend;
		private System.Windows.Forms.Button cmdCancel;

		public frmOverwrite()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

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

		/// <summary>
		/// Each button's DialogResult closes the modal window by itself, so no click handlers are
		/// needed; Enter picks Overwrite and Escape picks Cancel through AcceptButton and
		/// CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
            this.lbCaption = new System.Windows.Forms.Label();
            this.cmdOverwrite = new System.Windows.Forms.Button();
            this.cmdAppend = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbCaption
            // 
            this.lbCaption.Location = new System.Drawing.Point(16, 16);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(328, 40);
            this.lbCaption.TabIndex = 0;
            this.lbCaption.Text = "The save file already exists. Overwrite it, append the record to it, or cancel?";
            // 
            // cmdOverwrite
            // 
            this.cmdOverwrite.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOverwrite.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdOverwrite.Location = new System.Drawing.Point(16, 64);
            this.cmdOverwrite.Name = "cmdOverwrite";
            this.cmdOverwrite.Size = new System.Drawing.Size(96, 28);
            this.cmdOverwrite.TabIndex = 1;
            this.cmdOverwrite.Text = "Overwrite";
            // 
            // cmdAppend
            // 
            this.cmdAppend.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.cmdAppend.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdAppend.Location = new System.Drawing.Point(132, 64);
            this.cmdAppend.Name = "cmdAppend";
            this.cmdAppend.Size = new System.Drawing.Size(96, 28);
            this.cmdAppend.TabIndex = 2;
            this.cmdAppend.Text = "Append";
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(248, 64);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(96, 28);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Cancel";
            // 
            // frmOverwrite
            // 
            this.AcceptButton = this.cmdOverwrite;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(360, 106);
            this.Controls.Add(this.lbCaption);
            this.Controls.Add(this.cmdOverwrite);
            this.Controls.Add(this.cmdAppend);
            this.Controls.Add(this.cmdCancel);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmOverwrite";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "File Exists";
            this.Load += new System.EventHandler(this.frmOverwrite_Load);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// SizeLabels applies the configured font size and, as GlobalTests checks, makes a label
		/// that is too narrow for its text tall enough for all its rows; it runs on Load, after the
		/// designer layout.
		/// </summary>
		private void frmOverwrite_Load(object sender, System.EventArgs e)
		{
			cglobal.mglobal.SizeLabels(this);
		}
	}
}
