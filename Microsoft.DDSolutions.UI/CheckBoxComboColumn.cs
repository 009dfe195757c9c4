/*
 * Provides a DataGridView column whose cells are edited through a checked list box, and which
 * tracks the named items a user checks or unchecks and reports each change through an event. The
 * column owns the item list and one state per item. The cell resets those states when it is
 * entered. The editing control then loads the cell's semicolon-separated value as checked items,
 * adds the remaining items unchecked, and moves the states as boxes are toggled. When the cell is
 * left, each item marked Added or Deleted raises AddedOrDeletedRole and is then settled; the row
 * grows while editing and returns to 22 pixels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Principal;

namespace Microsoft.DDSolutions.UI
{
    /// <summary>
    /// Implementation of a custom column type for TFS Permissions
    /// </summary>
    public class CheckBoxComboColumn : DataGridViewColumn
    {
        /// <summary>
        /// Returns a read-only wrapper over the item list. Callers can read items in their added
        /// order, which is also the index into the state array, but cannot change them.
        /// </summary>
        public ReadOnlyCollection<string> AllItems
        {
            get
            {
                return new ReadOnlyCollection<string>(this.mAllItems);
            }
        }

        /// <summary>
        /// Records the state of a named item at its position in the item list; a name not in the
        /// list is ignored. The state array is created on first use, sized to the item count at
        /// that moment, with every entry Uninitialized, the enum's zero value.
        /// </summary>
        public void SetItemState(ItemState stateValue, string item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            if (string.IsNullOrEmpty(item))
                throw new ArgumentException("item");

            // IndexOf compares by string equality, so names are case-sensitive, and a duplicated
            // name always resolves to its first position.
            int index = mAllItems.IndexOf(item);

            if (index >= 0)
            {
                if (ItemStates == null)
                    ItemStates = new ItemState[mAllItems.Count];
                this.ItemStates[index] = stateValue;
            }
        }

        /// <summary>
        /// Until a state has been set, every index reads as Uninitialized; after that, the index
        /// must lie within the state array.
        /// </summary>
        public ItemState GetItemState(int index)
        {
            if (this.ItemStates == null)
                return ItemState.Uninitialized;
            return this.ItemStates[index];
        }

        /// <summary>
        /// Looks an item up by name; a name not in the list reads as Uninitialized instead of
        /// throwing, matching SetItemState.
        /// </summary>
        public ItemState GetItemState(string item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            if (string.IsNullOrEmpty(item))
                throw new ArgumentException("item");

            int index = mAllItems.IndexOf(item);
            if (index >= 0)
            {
                return GetItemState(index);
            }
            else
            {
                return ItemState.Uninitialized;
            }
        }
 
        /// <summary>
        /// States during one cell edit: Uninitialized before loading, Initial for items checked in
        /// the stored value, Unselected for the rest, Added when an unselected item is checked, and
        /// Deleted when an initial one is unchecked; unchecking Added or re-checking Deleted undoes
        /// the change.
        /// </summary>
        public enum ItemState { Uninitialized, Initial, Deleted, Unselected, Added }

        /// <summary>
        /// Raised by the cell when it is left, once for each item whose state is Added or Deleted.
        /// </summary>
        public event EventHandler<AddedOrDeletedRoleEventArgs> AddedOrDeletedRole;
        /// <summary>
        /// Handlers run synchronously, before the cell settles the reported item's state.
        /// </summary>
        public virtual void OnAddedOrDeletedRole(AddedOrDeletedRoleEventArgs e)
        {
            if (AddedOrDeletedRole != null)
                AddedOrDeletedRole(this, e);

        }

        /// <summary>
        /// One state per entry of mAllItems, at the same index; null until SetItemState first finds
        /// a listed item.
        /// </summary>
        private ItemState[] ItemStates = null;
        /// <summary>
        /// Item names in insertion order; only AddItem adds to it.
        /// </summary>
        private Collection<string> mAllItems;

        /// <summary>
        /// The CheckBoxComboCell passed to the base becomes the template for new cells of this
        /// column.
        /// </summary>
        public CheckBoxComboColumn()
            : base(new CheckBoxComboCell())
        {
            this.mAllItems = new Collection<string>();
        }

        /// <summary>
        /// Appends a name; null or empty names are refused, and duplicates are accepted.
        /// </summary>
        public void AddItem(string item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            if (string.IsNullOrEmpty(item))
                throw new ArgumentException("item");

            this.mAllItems.Add(item);
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Accepts null, or a cell whose type is CheckBoxComboCell or one of its base
                // types, since the check asks whether a CheckBoxComboCell could be assigned to
                // that type; any other type throws InvalidCastException with a localized resource
                // message.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(CheckBoxComboCell)))
                {
                    string errorMessage =
                        Microsoft.DDSolutions.UI.Properties.Resources.ResourceManager.GetString(
                            "ComboCellInvalidCast",
                            System.Globalization.CultureInfo.CurrentUICulture);
                    throw new InvalidCastException(errorMessage);
                }
                base.CellTemplate = value;
            }
        }
    }

    /// <summary>
    /// Carries one item change to AddedOrDeletedRole handlers: the edited cell's row and column,
    /// the row's User text, the item name as Role, its Added or Deleted state, and the tier.
    /// </summary>
    public class AddedOrDeletedRoleEventArgs : EventArgs
    {
        /// <summary>
        /// Client is the zero value, so Tier holds it whenever the sender assigns no other tier.
        /// </summary>
        public enum SystemTier { Client, SharePoint, ReportServer }
        private int row;
        private int col;
        private CheckBoxComboColumn.ItemState state;
        private string user;
        private string role;

        SystemTier tier;
        public SystemTier Tier
        {
            get { return tier; }
            set { tier = value; }
      }

        public int CurrentRow
        {
            get { return row; }
            set { row = value; }
        }

        public int CurrentCol
        {
            get { return col; }
            set { col = value; }
        }

        public CheckBoxComboColumn.ItemState ItemState
        {
            get { return state; }
            set { state = value; }
        }

        public string User
        {
            get { return user; }
            set { user = value; }
        }

        public string Role
        {
            get { return role; }
            set { role = value; }
        }
    }

    /// <summary>
    /// Implementation of a custom cell type for TFS Permissions
    /// </summary>
    public class CheckBoxComboCell : DataGridViewTextBoxCell
    {
        public CheckBoxComboCell()
        {
        }

        protected override void OnEnter(int rowIndex, bool throughMouseClick)
        {
            base.OnEnter(rowIndex, throughMouseClick);
            // The item states are the column's: each cell starts from none, so that its edit takes
            // them from its own value and not from another row's.
            CheckBoxComboColumn column = (CheckBoxComboColumn)this.OwningColumn;
            foreach (string item in column.AllItems)
                column.SetItemState(CheckBoxComboColumn.ItemState.Uninitialized, item);
        }

        /// <summary>
        /// Shrinks the row back to 22 pixels, then reports each pending change. The column, and the
        /// row and column placed in the arguments, come from the grid's current cell.
        /// </summary>
        protected override void OnLeave(int rowIndex, bool throughMouseClick)
        {
            this.DataGridView.Rows[rowIndex].Height = cRowHeight;
            CheckBoxComboColumn column = (CheckBoxComboColumn)this.DataGridView.Columns[this.DataGridView.CurrentCell.ColumnIndex];

            for (int index = 0; index < column.AllItems.Count; index++)
            {
                //check if an item got checked or unchecked. If so, raise AddedOrDeletedRole with the details
                if (column.GetItemState(index) == CheckBoxComboColumn.ItemState.Added
                    || column.GetItemState(index) == CheckBoxComboColumn.ItemState.Deleted)
                {
                    AddedOrDeletedRoleEventArgs args = new AddedOrDeletedRoleEventArgs();
                    args.CurrentRow = this.DataGridView.CurrentCell.RowIndex;
                    args.CurrentCol = this.DataGridView.CurrentCell.ColumnIndex;

                    // A change is reported only when the row's User cell is found; its Value is
                    // turned into text with ToString, so it needs a value.
                    if (this.DataGridView.Rows[args.CurrentRow].Cells["User"] != null)
                    {
                        args.User = this.DataGridView.Rows[args.CurrentRow].Cells["User"].Value.ToString();
                        args.Role = column.AllItems[index];
                        args.ItemState = column.GetItemState(index);
                        // Column index 3 maps to SharePoint and 4 to ReportServer; any other
                        // column keeps Client. For example, leaving column 4 with "Browser" newly
                        // checked sends Role "Browser", ItemState Added, Tier ReportServer.
                        if (this.DataGridView.CurrentCell.ColumnIndex == 3)
                            args.Tier = AddedOrDeletedRoleEventArgs.SystemTier.SharePoint;
                        else if (this.DataGridView.CurrentCell.ColumnIndex == 4)
                            args.Tier = AddedOrDeletedRoleEventArgs.SystemTier.ReportServer;


                        column.OnAddedOrDeletedRole(args);

                        //after the handlers ran, the pending state is settled accordingly
                        if (column.GetItemState(index) == CheckBoxComboColumn.ItemState.Deleted)
                            column.SetItemState(CheckBoxComboColumn.ItemState.Unselected, column.AllItems[index]);
                        else if (column.GetItemState(index) == CheckBoxComboColumn.ItemState.Added)
                            column.SetItemState(CheckBoxComboColumn.ItemState.Initial, column.AllItems[index]);
                    }
                }
            }
        }

        /// <summary>
        /// A null formatted value becomes empty, and the grid's editing control is taken as this
        /// editor. It is loaded from Value with PreserveItemStates cleared, so the load is not
        /// skipped; items loaded as checked pass through OnItemCheck and turn from Uninitialized,
        /// as OnEnter left them, to Initial.
        /// </summary>
        public override void InitializeEditingControl(
            int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            if (initialFormattedValue == null)
                initialFormattedValue = string.Empty;

            // On .NET Framework the base call places the editor in the grid's editing panel. Mono's
            // grid places it itself, and there the base call would put the grid's shared text box in
            // its place.
            if (Type.GetType("Mono.Runtime") == null)
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            CheckBoxComboEditingControl editor =
                (CheckBoxComboEditingControl)this.DataGridView.EditingControl;
            editor.Height = 200;

            // The editor is loaded from the raw cell Value, not from the formatted value passed
            // in. Mono hands the editor its grid only after this method, and loading checks items.
            editor.EditingControlDataGridView = this.DataGridView;
            editor.PreserveItemStates = false;
            editor.EditingControlFormattedValue =
                this.Value;

            this.DataGridView.Rows[rowIndex].Height = cRowHeight;
            // Remembers the edited row, whose height EditType and ValueType also reset.
            lRowIndex = rowIndex;

        }
        /// <summary>
        /// Height in pixels of a row that is not being edited; the editing control keeps its own
        /// copy for sizing the expanded row.
        /// </summary>
        const int cRowHeight = 22;

        /// <summary>
        /// Besides naming the editor type, this resets the remembered row to 22 pixels; before the
        /// first edit lRowIndex is 0, so row 0 is the one touched.
        /// </summary>
        public override Type EditType
        {
            get
            {
                this.DataGridView.Rows[lRowIndex].Height = cRowHeight;
                return typeof(CheckBoxComboEditingControl);
            }
        }

        /// <summary>
        /// A value is a semicolon-separated string of checked item names; the getter resets the row
        /// height in the same way as EditType.
        /// </summary>
        public override Type ValueType
        {
            get
            {
                this.DataGridView.Rows[lRowIndex].Height = cRowHeight;
                return typeof(string);
            }
        }

        /// <summary>
        /// New rows start with no items checked.
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                return string.Empty;
            }
        }

        private int lRowIndex;

    }

    /// <summary>
    /// A custom WinForms control for Permissions editing combo box
    /// </summary>
    class CheckBoxComboEditingControl : CheckedListBox, IDataGridViewEditingControl
    {
        /// <summary>
        /// While true, assignments to EditingControlFormattedValue are ignored;
        /// PrepareEditingControlForEdit sets it, and InitializeEditingControl clears it before
        /// loading.
        /// </summary>
        private bool preserveStates;

        public bool PreserveItemStates
        {
            get { return preserveStates; }
            set { preserveStates = value; }
        }

        public CheckBoxComboEditingControl()
        {
            this.Visible = true;
            // A single click toggles an item's box instead of only selecting the item first.
            CheckOnClick = true;
        }
        public object EditingControlFormattedValue
        {
            get
            {
                // Joins the checked items with semicolons and drops the trailing one. With
                // "Reader" and "Admin" checked, "Reader;Admin;" has its last ';' at index 12,
                // which equals Length - 1, so "Reader;Admin" is returned; with nothing checked the
                // result is empty.
                StringBuilder sb = new StringBuilder();
                foreach (object item in this.CheckedItems)
                {
                    sb.Append(item.ToString());
                    sb.Append(";");
                }
                string formattedValue = sb.ToString();
                int index = formattedValue.LastIndexOf(';');
                if (index > 0 && index == formattedValue.Length - 1)
                    formattedValue = formattedValue.Remove(index, 1);
                return formattedValue;
            }
            set
            {
                // Mono's grid assigns the edited value again right after PrepareEditingControlForEdit;
                // the list it prepared, unchecked items included, is kept until the next edit.
                if (preserveStates)
                    return;
                // A value that is not a string, or is empty, leaves the list empty. Otherwise each
                // part becomes a checked item, so "Reader;Admin" gives two checked items, and
                // PrepareEditingControlForEdit later adds the unchecked rest.
                string values = value as string;
                if (!string.IsNullOrEmpty(values))
                {
                    string[] checkedValues = values.Split(";".ToCharArray());

                    this.Items.Clear();
                    foreach (string checkValue in checkedValues)
                    {
                        this.Items.Add(checkValue, true);
                    }
                }
                else
                    this.Items.Clear();
            }
        }

        /// <summary>
        /// The context is ignored; the value is the same at every stage.
        /// </summary>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        /// <summary>
        /// Throws on a null style. Otherwise it sets the font and multiplies the row's current
        /// height by the item count, so 22 pixels with 4 items gives 88.
        /// </summary>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            if (dataGridViewCellStyle == null)
                throw new ArgumentNullException("dataGridViewCellStyle");

            this.Font = dataGridViewCellStyle.Font;
            dataGridView.Rows[lRowIndex].Height = Items.Count * dataGridView.Rows[lRowIndex].Height;

        }

        /// <summary>
        /// Row being edited; the grid assigns it through EditingControlRowIndex.
        /// </summary>
        private int lRowIndex;

        public int EditingControlRowIndex
        {
            get
            {
                return lRowIndex;
            }
            set
            {
                lRowIndex = value;
            }
        }

        public bool EditingControlWantsInputKey(
            Keys key, bool dataGridViewWantsInputKey)
        {
            // The mask drops modifier bits, so Shift+Down counts as Down. Page, Home/End and arrow
            // keys stay in the list to move between items, and every other key goes to the grid.
            switch (key & Keys.KeyCode)
            {
                case Keys.Prior:
                case Keys.Next:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Adds, unchecked, each column item not already loaded, and marks any still Uninitialized
        /// as Unselected, while loaded items keep Initial. The row then fits the list, so 5 items
        /// give 110 pixels. Setting PreserveItemStates last stops a later value assignment from
        /// rebuilding the list and dropping those unchecked items.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
            CheckBoxComboColumn column = (CheckBoxComboColumn)this.dataGridView.Columns[this.dataGridView.CurrentCell.ColumnIndex];
            foreach (string item in column.AllItems)
            {
                if (!this.Items.Contains(item))
                {
                    this.Items.Add(item, false);
                    if (column.GetItemState(item) == CheckBoxComboColumn.ItemState.Uninitialized)
                        column.SetItemState(CheckBoxComboColumn.ItemState.Unselected, item);
                }
            }
            dataGridView.Rows[lRowIndex].Height = this.Items.Count * cRowHeight;
            PreserveItemStates = true;
        }

        /// <summary>
        /// The grid leaves the editor in place when its value changes.
        /// </summary>
        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Grid assigned by the cell in InitializeEditingControl; OnItemCheck and the height
        /// changes read it.
        /// </summary>
        DataGridView dataGridView;
        public DataGridView EditingControlDataGridView
        {
            get
            {
                return this.dataGridView;
            }
            set
            {
                this.dataGridView = value;
            }
        }

        private bool valueChanged;
        public bool EditingControlValueChanged
        {
            get
            {
                // Reading this also shrinks the edited row back to 22 pixels.
                dataGridView.Rows[lRowIndex].Height = cRowHeight;

                return valueChanged;
            }
            set
            {
                valueChanged = value;
            }
        }

        public Cursor EditingPanelCursor
        {
            get
            {
                // The editing panel shows the list's own cursor.
                return this.Cursor;
            }
        }
        const int cRowHeight = 22;

        /// <summary>
        /// ItemCheck fires before the box changes, so CurrentValue is the old state and NewValue
        /// the new one. A real change moves the column state, marks the value changed, and tells
        /// the grid the cell is dirty so the new text is committed. A change to Indeterminate moves
        /// no state.
        /// </summary>
        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            CheckBoxComboColumn column = (CheckBoxComboColumn)dataGridView.Columns[this.dataGridView.CurrentCell.ColumnIndex];
            string itemValue = this.Items[ice.Index].ToString();

            if (ice.NewValue != ice.CurrentValue)
            {
                if (ice.NewValue == CheckState.Checked)
                {
                    if (column.GetItemState(itemValue) == CheckBoxComboColumn.ItemState.Uninitialized)
                        column.SetItemState(CheckBoxComboColumn.ItemState.Initial, itemValue);
                    else
                        if (column.GetItemState(itemValue) == CheckBoxComboColumn.ItemState.Unselected)
                            column.SetItemState(CheckBoxComboColumn.ItemState.Added, itemValue);
                        else
                            if (column.GetItemState(itemValue) == CheckBoxComboColumn.ItemState.Deleted)
                                column.SetItemState(CheckBoxComboColumn.ItemState.Initial, itemValue);
                }
                else
                    if (ice.NewValue == CheckState.Unchecked)
                    {
                        // Unchecking an item that is Unselected or Uninitialized leaves its state
                        // as it is.
                        if (column.GetItemState(itemValue) == CheckBoxComboColumn.ItemState.Initial)
                            column.SetItemState(CheckBoxComboColumn.ItemState.Deleted, itemValue);
                        else
                            if (column.GetItemState(itemValue) == CheckBoxComboColumn.ItemState.Added)
                                column.SetItemState(CheckBoxComboColumn.ItemState.Unselected, itemValue);

                    }

                valueChanged = true;
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }
    }
}
