using System;
using System.Globalization;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// Picks a calendar date, starting from DateString where it is one. On OK SelectedDate is the date and
    /// DateString "None" (a calendar date, no other choice); on Cancel DateString stays as handed in.
    /// </summary>
    public class frmSelectDate : Form
    {
        private Tools oTools;
        private readonly MonthCalendar calDate = new MonthCalendar { Name = "calDate", MaxSelectionCount = 1 };

        public string DateString = string.Empty;
        public DateTime SelectedDate = DateTime.Today;

        public frmSelectDate(Tools roTools, int iMode, int iObject)
        {
            oTools = roTools;
            DialogLayout.Setup(this, "Select Date", 280, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            calDate.Dock = DockStyle.Fill;
            Controls.Add(calDate);
            Button btnOK = DialogLayout.Button("btnOK", "OK", DialogResult.OK);
            btnOK.Click += (s, e) =>
            {
                SelectedDate = calDate.SelectionStart.Date;
                DateString = "None";
            };
            DialogLayout.Buttons(this, DialogLayout.Button("btnCancel", "Cancel", DialogResult.Cancel), btnOK);
            Load += (s, e) =>
            {
                DateTime dtStart;
                if (DateTime.TryParseExact(DateString, oTools.sLocalDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtStart)
                    || DateTime.TryParse(DateString, out dtStart))
                    calDate.SetDate(dtStart);
            };
        }
    }
}
