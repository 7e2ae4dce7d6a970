// Stands in for the DevExpress.XtraEditors editors BaseEdit, TextEdit, ButtonEdit, ComboBoxEdit,
// ImageComboBoxEdit, CheckEdit and RadioGroup, as the first commit's files meet them: as the in-place editor a
// grid or tree list opens in a cell (the sender of a repository item's events, the view's ActiveEditor).
// Each is a Windows Forms control around a TextBox, ComboBox, CheckBox or radio buttons.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class BaseEdit : Control
    {
        private object oEditValue;
        private bool bSilent;

        /// <summary>
        /// The constructor is internal in this stub, whereas the DevExpress editors have public
        /// constructors, so only code in this assembly can make an editor here.
        /// </summary>
        internal BaseEdit()
        {
            Enter += delegate { Item.RaiseEnter(this); };
            Leave += delegate { Item.RaiseLeave(this); };
        }

        /// <summary>The repository item the editor was made from.</summary>
        internal RepositoryItem Item { get; private set; }

        /// <summary>True once the user (or code through Text) changed the value since it was loaded.</summary>
        internal bool Modified { get; set; }

        /// <summary>Raised after each change the user makes (not when the owner loads a value).</summary>
        internal event EventHandler UserChanged;

        /// <summary>
        /// EditValue has only a getter in this stub and changes only through Load or the inner
        /// control, while the DevExpress BaseEdit.EditValue can also be assigned.
        /// </summary>
        public object EditValue
        {
            get { return oEditValue; }
        }

        /// <summary>Shows a cell's value in the editor without raising events.</summary>
        internal void Load(RepositoryItem oItem, object value, bool bReadOnly)
        {
            Item = oItem;
            oEditValue = value;
            bSilent = true;
            try { Build(bReadOnly); ShowValue(value); }
            finally { bSilent = false; }
            Modified = false;
        }

        protected virtual void Build(bool bReadOnly) { }
        protected virtual void ShowValue(object value) { }

        /// <summary>Called by the inner control when its value changed; ignored while loading.</summary>
        protected bool Change(object value)
        {
            if (bSilent) return false;
            oEditValue = value;
            Modified = true;
            return true;
        }

        protected void Changed()
        {
            if (UserChanged != null) UserChanged(this, EventArgs.Empty);
        }

        protected void Host(Control oInner)
        {
            oInner.Dock = DockStyle.Fill;
            oInner.Click += delegate { Item.RaiseClick(this); };
            Controls.Add(oInner);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (Controls.Count > 0) Controls[0].Focus();
        }
    }

    /// <summary>
    /// TextEdit is internal here, unlike the public DevExpress TextEdit, so other assemblies cannot
    /// name the type.
    /// </summary>
    internal class TextEdit : BaseEdit
    {
        protected readonly TextBox txtInner = new TextBox();

        internal TextEdit()
        {
            txtInner.BorderStyle = BorderStyle.None;
            Host(txtInner);
            txtInner.TextChanged += delegate { if (Change(txtInner.Text)) Changed(); };
        }

        public override string Text
        {
            get { return txtInner.Text; }
            set { txtInner.Text = value; }
        }

        protected override void Build(bool bReadOnly)
        {
            txtInner.ReadOnly = bReadOnly;
            RepositoryItemTextEdit oItem = Item as RepositoryItemTextEdit;
            if (oItem != null && oItem.MaxLength > 0) txtInner.MaxLength = oItem.MaxLength;
        }

        protected override void ShowValue(object value)
        {
            txtInner.Text = RepositoryItem.IsNull(value) ? string.Empty : Convert.ToString(value);
        }
    }

    internal class ButtonEdit : TextEdit
    {
        internal ButtonEdit() { }

        protected override void Build(bool bReadOnly)
        {
            base.Build(bReadOnly);
            RepositoryItemButtonEdit oItem = (RepositoryItemButtonEdit)Item;
            if (oItem.TextEditStyle == TextEditStyles.HideTextEditor) txtInner.ReadOnly = true;
            foreach (EditorButton oButton in oItem.Buttons)
            {
                if (!oButton.Visible) continue;
                EditorButton oPressed = oButton;
                Button btn = new Button();
                btn.Dock = DockStyle.Right;
                btn.Width = 20;
                btn.Text = oButton.Kind == ButtonPredefines.Combo ? "v" : oButton.Kind == ButtonPredefines.Delete ? "X" : "...";
                btn.Click += delegate { oItem.RaiseButtonClick(this, oPressed); };
                Controls.Add(btn);
            }
        }
    }

    public class ComboBoxEdit : BaseEdit
    {
        protected readonly ComboBox cboInner = new ComboBox();

        internal ComboBoxEdit()
        {
            cboInner.FlatStyle = FlatStyle.Flat;
            Host(cboInner);
            cboInner.SelectedIndexChanged += delegate
            {
                if (cboInner.SelectedIndex < 0 || !Change(Combo.ValueOf(cboInner.SelectedItem))) return;
                Combo.RaiseSelectedIndexChanged(this);
                Changed();
            };
            cboInner.TextUpdate += delegate { if (Change(cboInner.Text)) Changed(); };
        }

        private RepositoryItemComboBox Combo { get { return (RepositoryItemComboBox)Item; } }

        /// <summary>
        /// SelectedItem can only be read in this stub; the DevExpress ComboBoxEdit.SelectedItem can
        /// also be set.
        /// </summary>
        public object SelectedItem
        {
            get { return cboInner.SelectedItem; }
        }

        public override string Text
        {
            get { return cboInner.Text; }
            set { cboInner.Text = value; if (Change(value)) Changed(); }
        }

        protected override void Build(bool bReadOnly)
        {
            cboInner.DropDownStyle = Combo.TextEditStyle == TextEditStyles.HideTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            foreach (object oItem in Combo.ListItems) cboInner.Items.Add(oItem);
            cboInner.Enabled = !bReadOnly;
        }

        protected override void ShowValue(object value)
        {
            for (int i = 0; i < cboInner.Items.Count; i++)
            {
                if (RepositoryItem.SameValue(Combo.ValueOf(cboInner.Items[i]), value))
                {
                    cboInner.SelectedIndex = i;
                    return;
                }
            }
            if (cboInner.DropDownStyle == ComboBoxStyle.DropDown) cboInner.Text = RepositoryItem.IsNull(value) ? string.Empty : Convert.ToString(value);
        }
    }

    public class ImageComboBoxEdit : ComboBoxEdit
    {
        internal ImageComboBoxEdit() { }
    }

    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox chkInner = new CheckBox();

        internal CheckEdit()
        {
            chkInner.CheckAlign = ContentAlignment.MiddleCenter;
            Host(chkInner);
            chkInner.CheckedChanged += delegate
            {
                RepositoryItemCheckEdit oItem = (RepositoryItemCheckEdit)Item;
                if (!Change(chkInner.Checked ? oItem.ValueChecked : oItem.ValueUnchecked)) return;
                oItem.RaiseCheckedChanged(this);
                Changed();
            };
        }

        /// <summary>
        /// Checked can only be read in this stub; the DevExpress CheckEdit.Checked can also be set.
        /// </summary>
        public bool Checked
        {
            get { return chkInner.Checked; }
        }

        /// <summary>A click on the cell ticks or clears the box, as a click on the box does.</summary>
        internal void Toggle()
        {
            if (chkInner.AutoCheck) chkInner.Checked = !chkInner.Checked;
        }

        protected override void Build(bool bReadOnly)
        {
            chkInner.AutoCheck = !bReadOnly;
        }

        protected override void ShowValue(object value)
        {
            chkInner.Checked = ((RepositoryItemCheckEdit)Item).IsChecked(value);
        }
    }

    /// <summary>Radio buttons, one per item; picking one takes its value.</summary>
    internal class RadioGroup : BaseEdit
    {
        private readonly FlowLayoutPanel pnlInner = new FlowLayoutPanel();

        internal RadioGroup()
        {
            Host(pnlInner);
        }

        protected override void Build(bool bReadOnly)
        {
            foreach (RadioGroupItem oItem in ((RepositoryItemRadioGroup)Item).Items)
            {
                RadioGroupItem oPicked = oItem;
                RadioButton rb = new RadioButton();
                rb.Text = oItem.Description;
                rb.Tag = oItem;
                rb.AutoSize = true;
                rb.AutoCheck = !bReadOnly;
                rb.CheckedChanged += delegate { if (rb.Checked && Change(oPicked.Value)) Changed(); };
                pnlInner.Controls.Add(rb);
            }
        }

        protected override void ShowValue(object value)
        {
            foreach (RadioButton rb in pnlInner.Controls)
                rb.Checked = RepositoryItem.SameValue(((RadioGroupItem)rb.Tag).Value, value);
        }
    }
}
