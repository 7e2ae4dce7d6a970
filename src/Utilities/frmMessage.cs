using System;
using System.Linq;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// Asks what a double-click on a document does: one button per DocumentDoubleClickSettings choice (the Specter
    /// one only with ShowSpecterButton), and "Remember my choice" (isShowMessage). DialogResult is the value chosen,
    /// 0 (None) when closed.
    /// </summary>
    public class frmMessage : Form
    {
        private readonly FlowLayoutPanel pnlChoices;
        private readonly CheckBox chkRemember = new CheckBox { Name = "chkRemember", Text = "Remember my choice", AutoSize = true };

        public bool ShowSpecterButton = true;
        public bool isShowMessage = false;
        public new int DialogResult = 0;

        public frmMessage(ref Tools roTools)
        {
            DialogLayout.Setup(this, roTools.ApplicationName, 460, 170);
            pnlChoices = ChoiceDialog.Build(this, chkRemember);
            Load += (s, e) => ChoiceDialog.Fill(pnlChoices, typeof(NucleusEnumerators.Utilities.DocumentDoubleClickSettings),
                sName => ShowSpecterButton || sName.IndexOf("SPECTER", StringComparison.OrdinalIgnoreCase) < 0,
                iValue => { DialogResult = iValue; isShowMessage = chkRemember.Checked; });
        }
    }

    /// <summary>
    /// Asks what a double-click on a task does: one button per TaskDoubleClickSettings choice and "Remember my
    /// choice" (isShowMessage). DialogResult is the value chosen, 0 when closed.
    /// </summary>
    public class frmMessageForTaskCache : Form
    {
        private readonly FlowLayoutPanel pnlChoices;
        private readonly CheckBox chkRemember = new CheckBox { Name = "chkRemember", Text = "Remember my choice", AutoSize = true };

        public bool isShowMessage = false;
        public new int DialogResult = 0;

        public frmMessageForTaskCache(ref Tools roTools)
        {
            DialogLayout.Setup(this, roTools.ApplicationName, 460, 170);
            pnlChoices = ChoiceDialog.Build(this, chkRemember);
            Load += (s, e) => ChoiceDialog.Fill(pnlChoices, typeof(NucleusEnumerators.Utilities.TaskDoubleClickSettings), sName => true,
                iValue => { DialogResult = iValue; isShowMessage = chkRemember.Checked; });
        }
    }

    /// <summary>The body of the choice dialogs: a button per member of a settings enum (0, none, left out).</summary>
    internal static class ChoiceDialog
    {
        public static FlowLayoutPanel Build(Form oForm, CheckBox chkRemember)
        {
            oForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            oForm.MaximizeBox = false;
            FlowLayoutPanel pnlChoices = new FlowLayoutPanel { Name = "pnlChoices", Dock = DockStyle.Fill, Padding = new Padding(8) };
            oForm.Controls.Add(pnlChoices);
            Button btnCancel = DialogLayout.Button("btnCancel", "Cancel", DialogResult.Cancel);
            DialogLayout.Buttons(oForm, btnCancel, chkRemember);
            oForm.CancelButton = btnCancel;
            return pnlChoices;
        }

        public static void Fill(FlowLayoutPanel pnlChoices, Type tSettings, Func<string, bool> fShown, Action<int> fChosen)
        {
            foreach (string sName in Enum.GetNames(tSettings).Where(fShown))
            {
                int iValue = (int)Enum.Parse(tSettings, sName);
                if (iValue == 0 || pnlChoices.Controls.Cast<Control>().Any(c => (int)c.Tag == iValue)) continue;
                Button oButton = DialogLayout.Button("btn" + sName, sName.Replace('_', ' '), DialogResult.OK);
                oButton.Tag = iValue;
                oButton.Click += (s, e) => fChosen(iValue);
                pnlChoices.Controls.Add(oButton);
            }
        }
    }
}
