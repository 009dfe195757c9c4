/*
 * Drives CheckBoxComboColumn through a real, shown DataGridView. Each test begins an edit on a
 * role cell, toggles items in the CheckedListBox editor, and moves the current cell away to
 * commit. It then checks the cell value, the item states and the AddedOrDeletedRole events
 * collected in roleChanges. xUnit builds a fresh instance per test, so every test starts from the
 * same two rows and an empty roleChanges. Dispose closes the form afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DDSolutions.UI;
using Xunit;

namespace Microsoft.DDSolutions.Tests
{
    public class CheckBoxComboColumnTests : IDisposable
    {
        readonly Form form = new Form();
        readonly DataGridView grid = new DataGridView();
        /// <summary>
        /// Each reported change is stored as "user role state tier", so a whole sequence of changes
        /// can be compared in one assertion.
        /// </summary>
        readonly List<string> roleChanges = new List<string>();

        /// <summary>
        /// A shown grid of two users with role columns at 3 (SharePoint), 4 (ReportServer) and 5,
        /// each offering Admin, Reader and Contributor: alice holds "Admin;Reader" in each, bob
        /// "Contributor".
        /// </summary>
        public CheckBoxComboColumnTests()
        {
            grid.Dock = DockStyle.Fill;
            // Without the placeholder row, row index 1 is always the second user and no extra row
            // can enter an edit.
            grid.AllowUserToAddRows = false;
            grid.Columns.Add("User", "User");
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Domain", "Domain");
            for (int index = 3; index <= 5; index++)
            {
                CheckBoxComboColumn column = new CheckBoxComboColumn();
                column.AddItem("Admin");
                column.AddItem("Reader");
                column.AddItem("Contributor");
                column.AddedOrDeletedRole += delegate(object sender, AddedOrDeletedRoleEventArgs e)
                {
                    roleChanges.Add(e.User + " " + e.Role + " " + e.ItemState + " " + e.Tier);
                };
                grid.Columns.Add(column);
            }
            grid.Rows.Add("alice", "Alice Smith", "CONTOSO", "Admin;Reader", "Admin;Reader", "Admin;Reader");
            grid.Rows.Add("bob", "Bob Jones", "CONTOSO", "Contributor", "Contributor", "Contributor");
            form.Controls.Add(grid);
            // Showing the form creates the grid's handle before any test moves the current cell or
            // begins an edit.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Setting CurrentCell first also ends and commits any edit still open in another cell. The
        /// assertion fails the test if no edit started. The cast expects the column's editor to be
        /// a CheckedListBox.
        /// </summary>
        CheckedListBox BeginEdit(int columnIndex, int rowIndex = 0)
        {
            grid.CurrentCell = grid[columnIndex, rowIndex];
            Assert.True(grid.BeginEdit(true));
            return (CheckedListBox)grid.EditingControl;
        }

        CheckBoxComboColumn Column(int columnIndex)
        {
            return (CheckBoxComboColumn)grid.Columns[columnIndex];
        }

        [Fact]
        public void EditingARoleCell_ChangesTheValueAndReportsEachChangeOnce()
        {
            // The first row's SharePoint cell holds "Admin;Reader", so those two are checked and
            // Contributor is offered unchecked.
            CheckedListBox editor = BeginEdit(3);
            Assert.Equal(new[] { "Admin", "Reader", "Contributor" }, editor.Items.Cast<string>());
            Assert.Equal(new[] { "Admin", "Reader" }, editor.CheckedItems.Cast<string>());

            // Unchecking Admin (index 0) and checking Contributor (index 2), then leaving the
            // cell, commits the value as the remaining checked names in list order,
            // "Reader;Contributor". One Deleted and one Added event follow, in that order.
            editor.SetItemChecked(0, false);
            editor.SetItemChecked(2, true);
            grid.CurrentCell = grid[0, 0];

            Assert.Equal("Reader;Contributor", grid[3, 0].Value);
            Assert.Equal(new[] { "alice Admin Deleted SharePoint", "alice Contributor Added SharePoint" }, roleChanges);

            // A second edit left without changes must leave the value alone and report nothing, so
            // the count stays at 2.
            BeginEdit(3);
            grid.CurrentCell = grid[0, 0];
            Assert.Equal("Reader;Contributor", grid[3, 0].Value);
            Assert.Equal(2, roleChanges.Count);
        }

        [Fact]
        public void EditingAnotherUsersCell_ReportsThatUsersOwnChanges()
        {
            // The first row's cell is opened and left unchanged first, so this test expects none
            // of that row's items to be reported with the second user's change.
            BeginEdit(3);
            grid.CurrentCell = grid[0, 0];

            CheckedListBox editor = BeginEdit(3, 1);
            // The second user holds only Contributor, and the test expects it listed first, then
            // the unchecked Admin and Reader. Index 1 is therefore Admin here, which commits as
            // "Contributor;Admin".
            Assert.Equal(new[] { "Contributor", "Admin", "Reader" }, editor.Items.Cast<string>());
            editor.SetItemChecked(1, true);
            grid.CurrentCell = grid[0, 1];

            Assert.Equal("Contributor;Admin", grid[3, 1].Value);
            Assert.Equal(new[] { "bob Admin Added SharePoint" }, roleChanges);
        }

        [Fact]
        public void RoleChanges_TakeTheTierOfTheirColumn()
        {
            // Opening column 5 moves the current cell and commits column 4's edit. The
            // ReportServer event is therefore reported before the Client one from column 5.
            BeginEdit(4).SetItemChecked(0, false);
            BeginEdit(5).SetItemChecked(0, false);
            grid.CurrentCell = grid[0, 0];

            Assert.Equal(new[] { "alice Admin Deleted ReportServer", "alice Admin Deleted Client" }, roleChanges);
        }

        [Fact]
        public void CheckingAndUnchecking_MovesTheItemStates()
        {
            CheckBoxComboColumn column = Column(3);
            // Before any edit the column has no states for its items.
            Assert.Equal(CheckBoxComboColumn.ItemState.Uninitialized, column.GetItemState("Admin"));

            // Beginning an edit marks items checked in the cell as Initial and the rest as
            // Unselected. Toggling then moves Initial to Deleted and back, and Unselected to Added
            // and back.
            CheckedListBox editor = BeginEdit(3);
            Assert.Equal(CheckBoxComboColumn.ItemState.Initial, column.GetItemState("Admin"));
            Assert.Equal(CheckBoxComboColumn.ItemState.Unselected, column.GetItemState("Contributor"));

            editor.SetItemChecked(0, false);
            Assert.Equal(CheckBoxComboColumn.ItemState.Deleted, column.GetItemState("Admin"));
            editor.SetItemChecked(0, true);
            Assert.Equal(CheckBoxComboColumn.ItemState.Initial, column.GetItemState("Admin"));

            editor.SetItemChecked(2, true);
            Assert.Equal(CheckBoxComboColumn.ItemState.Added, column.GetItemState("Contributor"));
            editor.SetItemChecked(2, false);
            Assert.Equal(CheckBoxComboColumn.ItemState.Unselected, column.GetItemState("Contributor"));
        }

        [Fact]
        public void ItemsAndStates_RefuseNullAndEmptyNamesAndPassOverUnknownOnes()
        {
            CheckBoxComboColumn column = Column(3);
            Assert.Throws<ArgumentNullException>(() => column.AddItem(null));
            Assert.Throws<ArgumentException>(() => column.AddItem(""));
            Assert.Throws<ArgumentNullException>(() => column.SetItemState(CheckBoxComboColumn.ItemState.Added, null));
            Assert.Throws<ArgumentException>(() => column.SetItemState(CheckBoxComboColumn.ItemState.Added, ""));
            Assert.Throws<ArgumentNullException>(() => column.GetItemState(null));
            Assert.Throws<ArgumentException>(() => column.GetItemState(""));

            // Owner is not one of the column's items, so setting its state is passed over silently
            // and it stays Uninitialized.
            column.SetItemState(CheckBoxComboColumn.ItemState.Added, "Owner");
            Assert.Equal(CheckBoxComboColumn.ItemState.Uninitialized, column.GetItemState("Owner"));
            column.SetItemState(CheckBoxComboColumn.ItemState.Added, "Reader");
            Assert.Equal(CheckBoxComboColumn.ItemState.Added, column.GetItemState("Reader"));
            // Index 1 reads the same state as the name, because Reader is the second item added.
            Assert.Equal(CheckBoxComboColumn.ItemState.Added, column.GetItemState(1));

            // The list fetched before AddItem already shows Owner afterwards, so AllItems is
            // expected to be live rather than a snapshot.
            IList<string> items = column.AllItems;
            column.AddItem("Owner");
            Assert.Equal(new[] { "Admin", "Reader", "Contributor", "Owner" }, items);
        }

        [Fact]
        public void TheEditor_KeepsPagingAndArrowKeysAndHandsOnTheRest()
        {
            IDataGridViewEditingControl editor = (IDataGridViewEditingControl)BeginEdit(3);
            // Paging and arrow keys must stay with the list for moving between items.
            foreach (Keys key in new[] { Keys.Prior, Keys.Next, Keys.End, Keys.Home, Keys.Left, Keys.Up, Keys.Right, Keys.Down })
                Assert.True(editor.EditingControlWantsInputKey(key, false), key.ToString());
            // Tab and Enter go back to the grid even when the grid says it wants the key.
            Assert.False(editor.EditingControlWantsInputKey(Keys.Tab, true));
            Assert.False(editor.EditingControlWantsInputKey(Keys.Enter, true));
        }

        [Fact]
        public void CellTemplate_RefusesAnotherCellType()
        {
            InvalidCastException error = Assert.Throws<InvalidCastException>(() => Column(3).CellTemplate = new DataGridViewCheckBoxCell());
            // The test pins the exact message text, so changing that text breaks it.
            Assert.Equal("The EditingControlFormattedValue dependency property must be set by the parent control.", error.Message);
        }
    }
}
