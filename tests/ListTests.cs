/*
 * Checks the list view column sorter and the natural string comparison it relies on: items sort by
 * the chosen column and order, digit runs compare as numbers, and letter case is ignored.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace mebatch.Tests
{
    public class ListTests
    {
        [Fact]
        public void ColumnSorterSortsAListViewInNaturalOrder()
        {
            ListView view = new ListView { View = View.Details };
            view.Columns.Add("Title");
            view.Columns.Add("Year");
            view.Items.Add(new ListViewItem(new[] { "Title 10", "1999" }));
            view.Items.Add(new ListViewItem(new[] { "title 2", "2001" }));
            view.Items.Add(new ListViewItem(new[] { "Title 1", "1987" }));
            // Showing the form gives the list view a live window before the sorts run.
            Form form = new Form();
            form.Controls.Add(view);
            form.Show();
            ListViewColumnSorter sorter = new ListViewColumnSorter();
            view.ListViewItemSorter = sorter;
            System.Func<string> order = () => string.Join(",", view.Items.Cast<ListViewItem>().Select(i => i.Text));

            // The sorter as constructed keeps the items in the order they were added. Ascending
            // then gives 1, 2, 10 whatever the case, and Descending reverses that.
            view.Sort();
            Assert.Equal("Title 10,title 2,Title 1", order());
            sorter.Order = SortOrder.Ascending;
            view.Sort();
            Assert.Equal("Title 1,title 2,Title 10", order());
            sorter.Order = SortOrder.Descending;
            view.Sort();
            Assert.Equal("Title 10,title 2,Title 1", order());
            // The Year column sorts as 1987, 1999, 2001, so the titles come out as 1, 10, 2.
            sorter.SortColumn = 1;
            sorter.Order = SortOrder.Ascending;
            view.Sort();
            Assert.Equal("Title 1,Title 10,title 2", order());
            form.Close();
        }

        [Fact]
        public void NaturalComparisonRules()
        {
            Assert.True(StringLogicalComparer.Compare("item2", "item10") < 0);
            Assert.True(StringLogicalComparer.Compare("10", "9") > 0);
            // Leading zeros don't count, so 007 is taken as 7, which is below 8.
            Assert.True(StringLogicalComparer.Compare("v007", "v8") < 0);
            Assert.Equal(0, StringLogicalComparer.Compare("Title", "tITLE"));
            Assert.True(StringLogicalComparer.Compare("1 a", "a") < 0);
            Assert.True(StringLogicalComparer.Compare("abc", "abc1") < 0);
            Assert.Equal(0, StringLogicalComparer.Compare("", ""));
            Assert.True(StringLogicalComparer.Compare("", "a") < 0);
            // These 20-digit runs are too long for a 64-bit integer and differ only in their last
            // digit.
            Assert.True(StringLogicalComparer.Compare("98765432109876543210", "98765432109876543211") < 0);
        }
    }
}
