/*
 * Small fixed status window with one caption label, set by other code through the internal
 * lbCaption and sized on load by the shared SizeLabels helper.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mebatch
{
	/// <summary>
	/// Summary description for frmStatus.
	/// </summary>
	public class frmStatus : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shows the designer text "label1" until other code assigns the status message.
		/// </summary>
		internal System.Windows.Forms.Label lbCaption;

		public frmStatus()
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

		private void InitializeComponent()
		{
            this.lbCaption = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbCaption
            // 
            this.lbCaption.Location = new System.Drawing.Point(16, 16);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(328, 32);
            this.lbCaption.TabIndex = 0;
            this.lbCaption.Text = "label1";
            // 
            // frmStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(360, 62);
            this.Controls.Add(this.lbCaption);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmStatus";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Status";
            this.Load += new System.EventHandler(this.frmStatus_Load);
            this.ResumeLayout(false);

		}
		#endregion

		private void frmStatus_Load(object sender, System.EventArgs e)
		{
			cglobal.mglobal.SizeLabels(this);
		}
	}
}
