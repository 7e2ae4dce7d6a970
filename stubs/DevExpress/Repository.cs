// Stands in for DevExpress.XtraEditors.Repository (RepositoryItem and the RepositoryItemTextEdit, ButtonEdit,
// ComboBox, ImageComboBox, CheckEdit, MemoExEdit, SpinEdit, DateEdit, RadioGroup and ProgressBar items) as the
// first commit's files use it. A repository item holds an editor's settings and events; a grid or tree list
// creates the in-place editor from it (CreateEditor), and the editor raises the item's events with itself as
// the sender.
using System;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        private readonly FormatInfo oDisplayFormat = new FormatInfo();
        private readonly FormatInfo oEditFormat = new FormatInfo();

        public string Name { get; set; }
        public bool AutoHeight { get; set; }
        public bool ReadOnly { get; set; }
        public FormatInfo DisplayFormat { get { return oDisplayFormat; } }
        public FormatInfo EditFormat { get { return oEditFormat; } }

        public event EventHandler Click;
        public event EventHandler Enter;
        public event EventHandler Leave;

        public void BeginInit() { }
        public void EndInit() { }

        internal virtual BaseEdit CreateEditor() { return new TextEdit(); }

        /// <summary>The text a cell holding the value shows.</summary>
        internal virtual string GetDisplayText(object value)
        {
            return IsNull(value) ? string.Empty : Convert.ToString(value);
        }

        internal void RaiseClick(BaseEdit editor) { if (Click != null) Click(editor, EventArgs.Empty); }
        internal void RaiseEnter(BaseEdit editor) { if (Enter != null) Enter(editor, EventArgs.Empty); }
        internal void RaiseLeave(BaseEdit editor) { if (Leave != null) Leave(editor, EventArgs.Empty); }

        internal static bool IsNull(object value) { return value == null || value is DBNull; }

        /// <summary>Orders values for sorting: nulls first, then by value (as text when the types differ).</summary>
        internal static int CompareValues(object a, object b)
        {
            bool bNullA = IsNull(a), bNullB = IsNull(b);
            if (bNullA || bNullB) return bNullA == bNullB ? 0 : bNullA ? -1 : 1;
            if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>Values compare equal across numeric types (a cell's 1L and an editor's 1) and as text.</summary>
        internal static bool SameValue(object a, object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            if (a.Equals(b)) return true;
            if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
            {
                try { return Convert.ToDecimal(a) == Convert.ToDecimal(b); }
                catch (Exception) { }
            }
            return string.Equals(Convert.ToString(a), Convert.ToString(b));
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public int MaxLength { get; set; }
        public bool HideSelection { get; set; }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private readonly EditorButtonCollection oButtons = new EditorButtonCollection();

        public EditorButtonCollection Buttons { get { return oButtons; } }
        public TextEditStyles TextEditStyle { get; set; }

        public event ButtonPressedEventHandler ButtonClick;

        internal override BaseEdit CreateEditor() { return new ButtonEdit(); }

        internal void RaiseButtonClick(BaseEdit editor, EditorButton button)
        {
            if (ButtonClick != null) ButtonClick(editor, new ButtonPressedEventArgs(button));
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        private readonly ComboBoxItemCollection oItems = new ComboBoxItemCollection();

        public ComboBoxItemCollection Items { get { return oItems; } }

        public event EventHandler SelectedIndexChanged;

        internal override BaseEdit CreateEditor() { return new ComboBoxEdit(); }

        /// <summary>The list the drop-down shows.</summary>
        internal virtual System.Collections.IList ListItems { get { return oItems; } }

        /// <summary>The value an editor takes when the list item is picked.</summary>
        internal virtual object ValueOf(object item)
        {
            ComboBoxItem oItem = item as ComboBoxItem;
            return oItem != null ? oItem.Value : item;
        }

        internal virtual void RaiseSelectedIndexChanged(BaseEdit editor)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(editor, EventArgs.Empty);
        }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        private readonly ImageComboBoxItemCollection oItems = new ImageComboBoxItemCollection();

        public new ImageComboBoxItemCollection Items { get { return oItems; } }
        public object SmallImages { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public BorderStyles ButtonsStyle { get; set; }
        public ShowDropDown ShowDropDown { get; set; }

        public event EventHandler SelectedValueChanged;

        internal override BaseEdit CreateEditor() { return new ImageComboBoxEdit(); }

        internal override System.Collections.IList ListItems { get { return oItems; } }

        internal override object ValueOf(object item)
        {
            ImageComboBoxItem oItem = item as ImageComboBoxItem;
            return oItem != null ? oItem.Value : null;
        }

        internal override string GetDisplayText(object value)
        {
            foreach (ImageComboBoxItem oItem in oItems)
                if (SameValue(oItem.Value, value)) return oItem.Description;
            return base.GetDisplayText(value);
        }

        internal override void RaiseSelectedIndexChanged(BaseEdit editor)
        {
            base.RaiseSelectedIndexChanged(editor);
            if (SelectedValueChanged != null) SelectedValueChanged(editor, EventArgs.Empty);
        }
    }

    public class RepositoryItemMemoExEdit : RepositoryItemButtonEdit
    {
        public bool ShowIcon { get; set; }

        /// <summary>
        /// This stub opens a plain TextEdit, unlike DevExpress, whose RepositoryItemMemoExEdit
        /// opens a MemoExEdit with a drop-down memo window, so the cell is edited as a single line
        /// here.
        /// </summary>
        internal override BaseEdit CreateEditor() { return new TextEdit(); }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        /// <summary>
        /// This stub opens a plain TextEdit, unlike DevExpress, which opens a SpinEdit with up and
        /// down buttons, so no spin buttons appear and typed text is converted only when it is
        /// posted.
        /// </summary>
        internal override BaseEdit CreateEditor() { return new TextEdit(); }
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        private readonly RepositoryItemButtonEdit oVistaTimeProperties = new RepositoryItemButtonEdit();

        public RepositoryItemButtonEdit VistaTimeProperties { get { return oVistaTimeProperties; } }

        /// <summary>
        /// This stub opens a plain TextEdit, unlike DevExpress, which opens a DateEdit with a
        /// calendar drop-down, so dates are typed as text here.
        /// </summary>
        internal override BaseEdit CreateEditor() { return new TextEdit(); }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public RepositoryItemCheckEdit()
        {
            ValueChecked = true;
            ValueUnchecked = false;
        }

        public object ValueChecked { get; set; }
        public object ValueUnchecked { get; set; }
        public string Caption { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public StyleIndeterminate NullStyle { get; set; }
        public int RadioGroupIndex { get; set; }

        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;

        internal override BaseEdit CreateEditor() { return new CheckEdit(); }

        internal bool IsChecked(object value) { return SameValue(value, ValueChecked); }

        internal override string GetDisplayText(object value)
        {
            return IsChecked(value) ? "Checked" : "Unchecked";
        }

        internal void RaiseCheckedChanged(BaseEdit editor)
        {
            if (CheckedChanged != null) CheckedChanged(editor, EventArgs.Empty);
            if (CheckStateChanged != null) CheckStateChanged(editor, EventArgs.Empty);
        }

        public CheckEditViewInfo CreateViewInfo() { return new CheckEditViewInfo(this); }
        public CheckEditPainter CreatePainter() { return new CheckEditPainter(); }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        private readonly RadioGroupItemCollection oItems = new RadioGroupItemCollection();

        public RadioGroupItemCollection Items { get { return oItems; } }

        internal override BaseEdit CreateEditor() { return new RadioGroup(); }

        /// <summary>
        /// The text carries an "(o) " or "( ) " mark, and a value matching no item shows the first
        /// item marked "( ) "; DevExpress shows only the matching item's description.
        /// </summary>
        internal override string GetDisplayText(object value)
        {
            foreach (RadioGroupItem oItem in oItems)
                if (SameValue(oItem.Value, value)) return "(o) " + oItem.Description;
            return oItems.Count > 0 ? "( ) " + oItems[0].Description : string.Empty;
        }
    }

    /// <summary>
    /// No CreateEditor override here, so the cell opens the base TextEdit and shows the value as
    /// text, unlike DevExpress, which shows a ProgressBarControl.
    /// </summary>
    public class RepositoryItemProgressBar : RepositoryItem
    {
        public bool ShowTitle { get; set; }
    }
}
