/*
 * Provides a column sorter for list views and a plain results window. ListViewColumnSorter
 * compares two ListViewItem rows by the text in one column using StringLogicalComparer, with
 * SortColumn and Order set by the caller and read on every comparison. frmresults is a fixed
 * window whose multiline text box is filled by other code and closed with its button.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
namespace mebatch
{
    /// <summary>
    /// Works as a ListView item sorter; since Compare reads SortColumn and Order on every call,
    /// changing them and sorting again re-orders the rows, for instance switching Order to
    /// Descending reverses the list.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {

        /// <summary>
        /// Zero-based index into each item's SubItems; index 0 is the item's own text.
        /// </summary>
        private int ColumnToSort;
        /// <summary>
        /// Starts as None, which makes Compare return 0 for every pair.
        /// </summary>
        private SortOrder OrderOfSort;
        private CaseInsensitiveComparer ObjectCompare;

        /// <summary>
        /// Class constructor.  Initializes various elements
        /// </summary>
        public ListViewColumnSorter()
        {
            // Initialize the column to '0'
            ColumnToSort = 0;

            // Initialize the sort order to 'none'
            OrderOfSort = SortOrder.None;

            // Initialize the CaseInsensitiveComparer object
            ObjectCompare = new CaseInsensitiveComparer();
        }

        /// <summary>
        /// This method is inherited from the IComparer interface.  It compares the two objects passed using a natural (logical) comparison.
        /// </summary>
        /// <param name="x">First object to be compared</param>
        /// <param name="y">Second object to be compared</param>
        /// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
        public int Compare(object x, object y)
        {
            // Descending negates the result, so a pair that compares as -1 ascending gives 1; None
            // gives 0 whatever the text.
            int compareResult;
            ListViewItem listviewX, listviewY;
            
            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            // Both arguments must be ListViewItem or the cast throws InvalidCastException, and a
            // SortColumn past an item's subitem count throws ArgumentOutOfRangeException.
            listviewY = (ListViewItem)y;

            // Natural/Logical comparer
            compareResult = StringLogicalComparer.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

            // Calculate correct return value based on object comparison
            return (OrderOfSort == SortOrder.Ascending) ? compareResult : 
                        (OrderOfSort == SortOrder.Descending) ? (-compareResult) : 0;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the number of the column to which to apply the sorting operation.
        /// </summary>
        public int SortColumn
        {
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }

        /// <summary>
        /// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
        /// </summary>
        public SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }
        #endregion
    }
    /// <summary>
    /// Summary description for frmresults.
    /// </summary>
    public class frmresults : System.Windows.Forms.Form
    {
        /// <summary>
        /// Internal so other code in the assembly can write the results text before the window is
        /// shown.
        /// </summary>
        internal System.Windows.Forms.TextBox txt_Result;
        private System.Windows.Forms.Button cmd_close;

        public frmresults()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region Variables and Constructors
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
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
            this.txt_Result = new System.Windows.Forms.TextBox();
            this.cmd_close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txt_Result
            // 
            this.txt_Result.Location = new System.Drawing.Point(8, 8);
            this.txt_Result.Multiline = true;
            this.txt_Result.Name = "txt_Result";
            this.txt_Result.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt_Result.Size = new System.Drawing.Size(408, 376);
            this.txt_Result.TabIndex = 0;
            // 
            // cmd_close
            // 
            this.cmd_close.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmd_close.Location = new System.Drawing.Point(160, 400);
            this.cmd_close.Name = "cmd_close";
            this.cmd_close.Size = new System.Drawing.Size(96, 32);
            this.cmd_close.TabIndex = 1;
            this.cmd_close.Text = "Close";
            this.cmd_close.Click += new System.EventHandler(this.cmd_close_Click);
            // 
            // frmresults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(432, 440);
            this.Controls.Add(this.cmd_close);
            this.Controls.Add(this.txt_Result);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmresults";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmresults_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void cmd_close_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void frmresults_Load(object sender, System.EventArgs e)
        {
            // Passes the form to the shared SizeLabels helper on load, as the other windows do.
            cglobal.mglobal.SizeLabels(this);	
        }

    }
}
