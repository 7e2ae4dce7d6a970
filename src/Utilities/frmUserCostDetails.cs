/*
 * A dialog that lists a user's hourly cost rates from USER_COST_DETAILS, newest effective date
 * first, and adds new rates. The caller sets sUserId, sUserNameString and sCurrencySymbol after
 * construction and before the form is shown. The Load handler then reads them to set the title and
 * the currency label and to fill the grid. Adding a rate inserts the amount and the chosen date,
 * then rebuilds the grid. A failure in either step is shown as a warning and logged through
 * Tools.ErrorLog instead of being thrown.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// The cost per hour of a user over time (USER_COST_DETAILS of sUserId): lists the rates and adds a rate with
    /// the date it applies from.
    /// </summary>
    public class frmUserCostDetails : Form
    {
        private Tools oTools;
        private readonly Panel pnlGrid = new Panel { Dock = DockStyle.Fill };
        private readonly NumericUpDown nudCost = new NumericUpDown { Name = "nudCost", DecimalPlaces = 2, Maximum = 1000000, Width = 100 };
        private readonly DateTimePicker dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Short, Width = 110 };
        private readonly Label lblCurrency = new Label { AutoSize = true };

        /// <summary>
        /// These public fields are read only in the Load handler, so they must be assigned before
        /// Show or ShowDialog. If sUserId is left at 0, the grid lists only rows whose USER_ID is
        /// 0.
        /// </summary>
        public int sUserId = 0;
        public string sUserNameString = string.Empty;
        public string sCurrencySymbol = string.Empty;

        public frmUserCostDetails(ref Tools roTools)
        {
            oTools = roTools;
            DialogLayout.Setup(this, "Cost Details", 460, 360);
            Controls.Add(pnlGrid);
            Button btnAdd = DialogLayout.Button("btnAdd", "Add");
            btnAdd.Click += btnAdd_Click;
            DialogLayout.Buttons(this, DialogLayout.Button("btnClose", "Close", DialogResult.Cancel), btnAdd, dtpFrom, new Label { Text = "from", AutoSize = true }, nudCost, lblCurrency);
            // The fields are applied at Load rather than in the constructor because they are
            // assigned only after the constructor returns.
            Load += (s, e) =>
            {
                Text = "Cost Details - " + sUserNameString;
                lblCurrency.Text = sCurrencySymbol;
                ShowRates();
            };
        }

        private void ShowRates()
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT COST_PER_HR, WITH_EFFECT_FROM FROM USER_COST_DETAILS WHERE USER_ID = @p0 ORDER BY WITH_EFFECT_FROM DESC", sUserId);
                // The query runs before the Clear, so a failed query leaves the previous grid in
                // place. Clearing first makes each refresh replace the grid instead of stacking
                // another one in the fill panel.
                pnlGrid.Controls.Clear();
                pnlGrid.Controls.Add(DialogLayout.Grid("grdCost", oDt));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                oTools.ErrorLog(ex.ToString(), ex.Message, "ShowRates", Name, "Utilities");
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Value.Date drops the time of day, so the effective-from date is stored at
                // midnight. The cost comes from nudCost, which allows two decimals up to
                // 1,000,000.
                oTools.Execute("INSERT INTO USER_COST_DETAILS (USER_ID, COST_PER_HR, WITH_EFFECT_FROM) VALUES (@p0, @p1, @p2)",
                    sUserId, nudCost.Value, dtpFrom.Value.Date);
                // The reload shows the new row in its place in the date-descending order.
                ShowRates();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                oTools.ErrorLog(ex.ToString(), ex.Message, "btnAdd_Click", Name, "Utilities");
            }
        }
    }
}
