using System;
using System.Data;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// A customer's changes to the suite's screens: GUI_CUSTOMISATION rows (ASSEMBLY_NAME, FORM_NAME, CONTROL_NAME,
    /// CAPTION, IS_VISIBLE) give a control another caption or hide it.
    /// </summary>
    public class CGuiApi
    {
        /// <summary>Applies the rows for the form of the assembly. Returns 1, or -1 with rsErr set.</summary>
        public int CustomiseUI(string sAssemblyName, ref Form roForm, ref string rsErr)
        {
            try
            {
                Tools oTools = new Tools();
                DataTable oDt = oTools.Query("SELECT CONTROL_NAME, CAPTION, IS_VISIBLE FROM GUI_CUSTOMISATION WHERE ASSEMBLY_NAME = @p0 AND FORM_NAME = @p1",
                    sAssemblyName, roForm.Name);
                foreach (DataRow r in oDt.Rows)
                    foreach (Control c in roForm.Controls.Find(Convert.ToString(r["CONTROL_NAME"]), true))
                    {
                        if (r["CAPTION"] != DBNull.Value) c.Text = Convert.ToString(r["CAPTION"]);
                        if (r["IS_VISIBLE"] != DBNull.Value) c.Visible = Convert.ToInt32(r["IS_VISIBLE"]) == 1;
                    }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}
