/*
 * Shows the current login's per-application open settings from the USER_CACHE table as a checklist
 * and writes them back. On load, LoadData runs one SQL batch through oTools that unpivots the
 * login's eight OPEN_* columns into rows of APPLICATIONS and CHECK_STATE, or eight zero rows when
 * the login has no cache row, and binds the result to the grid. The grid's check editor and the
 * Select All box both edit oDsLoad in place, and Save hands that same dataset to SaveData, which
 * reads each application's flag and updates or inserts the login's row. Save and Cancel both
 * dispose the form, and errors from load or save are caught without being shown.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Data;
using Shared;

namespace Utilities
{
    public partial class frmCheckoutOpen : Form
    {
        /// <summary>
        /// Supplies the connection, the login name and the SQL helpers. It stays null with the
        /// parameterless constructor, and LoadData then fails on first use, which leaves the grid
        /// empty and SaveData with nothing to write.
        /// </summary>
        private Tools oTools = null;
        /// <summary>
        /// Shared state of the form: LoadData fills it, the grid and chkSelectAll edit it, and
        /// SaveData reads it. Its first table holds one row per application.
        /// </summary>
        DataSet oDsLoad = new DataSet();
        
        public frmCheckoutOpen()
        {
            InitializeComponent();
        }

        public frmCheckoutOpen(ref Tools roTools)
        {
            InitializeComponent();

            this.oTools = roTools;            
        }

        /// <summary>
        /// LoadData reports failure through sErr rather than throwing. Turning sErr into an
        /// exception sends it to the empty catch, so the form opens with an empty grid and no
        /// message.
        /// </summary>
        private void frmCheckoutOpen_Load(object sender, EventArgs e)
        {
            string sErr = string.Empty;

            try
            {
                LoadData(ref sErr);
                if (sErr.Length > 0)
                    throw new Exception(sErr);
            }
            catch (Exception)
            {}
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;

            try
            {
                SaveData(ref sErr);
                if (sErr.Length > 0)
                    throw new Exception(sErr);
            }
            catch (Exception)
            {}

            // The form is disposed whether or not SaveData succeeded, so a failed save closes the
            // dialog just as a successful one does.
            this.Dispose();
        }

       

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }

        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Skips a load that produced no table or no rows. Otherwise every row gets 1 or 0,
                // the same values rpiCheck uses for checked and unchecked.
                if (oDsLoad != null && oDsLoad.Tables.Count > 0 && oDsLoad.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < oDsLoad.Tables[0].Rows.Count; i++)
                        oDsLoad.Tables[0].Rows[i]["CHECK_STATE"] = chkSelectAll.Checked ? 1 : 0;

                    // Rebinding and refreshing makes the grid show values that were written
                    // straight into the table.
                    grdFilesToOpen.DataSource = oDsLoad.Tables[0].DefaultView;
                    grdFilesToOpen.RefreshDataSource();
                }

            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Builds one T-SQL batch and runs it through oTools.GetData into oDsLoad. Failures go to
        /// sErr instead of escaping the method.
        /// </summary>
        private void LoadData(ref string sErr)
        {
            string[] arrSQL = new string[1];
            StringBuilder oSQL = new StringBuilder();

            try
            {
                // The login name passes through CompileSQL before it is placed inside the N'...'
                // literal, and the same name is used again in the inner WHERE.
                oSQL.Append("*,IF EXISTS(SELECT LOGIN_NAME FROM USER_CACHE WHERE LOGIN_NAME LIKE N'" + oTools.CompileSQL(oTools.LoginName) + "')");
                oSQL.Append(" BEGIN ");
                oSQL.Append("SELECT ");
                oSQL.Append("USER_CACHE AS APPLICATIONS, CHECK_STATE ");
                oSQL.Append("FROM ");
                oSQL.Append("(SELECT  ");
                oSQL.Append("OPEN_AUTOCAD Autocad, ");
                oSQL.Append("OPEN_EXCEL Excel, ");
                oSQL.Append("OPEN_MICROSTATION Microstation, ");
                oSQL.Append("OPEN_PPT Powerpoint, ");
                oSQL.Append("OPEN_SOLIDWORKS Solidworks, ");
                oSQL.Append("OPEN_VISIO Visio, ");
                oSQL.Append("OPEN_WORD Word, ");
                oSQL.Append("OPEN_OTHERAPPS Others ");
                oSQL.Append("FROM USER_CACHE WHERE LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "' ");
                oSQL.Append(") AS OPEN_APPLICATIONS ");
                // UNPIVOT turns the single cache row into eight rows, each holding an application
                // name in APPLICATIONS and its flag in CHECK_STATE. A column holding NULL yields
                // no row, and SaveData then treats that application as 0.
                oSQL.Append("UNPIVOT ");
                oSQL.Append("( CHECK_STATE FOR USER_CACHE IN ( ");
                oSQL.Append("Autocad, ");
                oSQL.Append("Excel, ");
                oSQL.Append("Microstation, ");
                oSQL.Append("Powerpoint, ");
                oSQL.Append("Solidworks, ");
                oSQL.Append("Visio, ");
                oSQL.Append("Word, ");
                oSQL.Append("Others) ");
                oSQL.Append(") AS OA ");
                oSQL.Append("END ");
                // When the login has no cache row, a constant row of zeros is unpivoted the same
                // way, so the grid still lists eight unchecked applications.
                oSQL.Append("ELSE ");
                oSQL.Append("BEGIN ");
                oSQL.Append("SELECT USER_CACHE AS APPLICATIONS,  ");
                oSQL.Append("CHECK_STATE  ");
                oSQL.Append("FROM   (SELECT 0 AS AUTOCAD,  ");
                oSQL.Append("0 AS EXCEL,  ");
                oSQL.Append("0 AS MICROSTATION,  ");
                oSQL.Append("0 AS POWERPOINT,  ");
                oSQL.Append("0 AS SOLIDWORKS,  ");
                oSQL.Append("0 AS VISIO,  ");
                oSQL.Append("0 AS WORD,  ");
                oSQL.Append("0 AS OTHERS  ");
                oSQL.Append(") AS OPEN_APPLICATIONS  ");
                oSQL.Append("UNPIVOT ( CHECK_STATE  ");
                oSQL.Append("FOR USER_CACHE IN ( AUTOCAD,  ");
                oSQL.Append("EXCEL,  ");
                oSQL.Append("MICROSTATION,  ");
                oSQL.Append("POWERPOINT,  ");
                oSQL.Append("SOLIDWORKS,  ");
                oSQL.Append("VISIO,  ");
                oSQL.Append("WORD,  ");
                oSQL.Append("OTHERS) ) AS OA  ");
                oSQL.Append("END ");
                
                arrSQL[0] = oSQL.ToString();

                // The grid is bound only when GetData returns 1. On any other result sErr carries
                // the reason and the grid keeps its earlier source.
                if (oTools.GetData(oTools.Native, arrSQL, ref oDsLoad, ref sErr) == 1)
                {
                    grdFilesToOpen.DataSource = oDsLoad.Tables[0].DefaultView;
                    grdFilesToOpen.RefreshDataSource();
                }
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
            }
        }

        /// <summary>
        /// Reads each application's flag out of oDsLoad and updates or inserts the login's
        /// USER_CACHE row in one batch. It does nothing when the table is missing or empty.
        /// </summary>
        private void SaveData(ref string sErr)
        {
            string[] arrSQL = new string[1];
            StringBuilder oSQL = new StringBuilder();
            string[] arrData = new string[1];
            // Each flag defaults to 0, and that value is kept when the application's row is absent
            // or its value does not parse.
            int iAutocad = 0, iExcel = 0, iMicroStation = 0, iPowerPoint = 0, iSolidWorks = 0, iVisio = 0, iWord = 0, iOthers = 0;

            try
            {
                if (oDsLoad != null && oDsLoad.Tables.Count > 0 && oDsLoad.Tables[0].Rows.Count > 0)
                {
                    // Only the first matching row is read. Example: a CHECK_STATE of DBNull
                    // converts to an empty string, TryParse fails, and iAutocad stays 0.
                    if (oDsLoad.Tables[0].Select("APPLICATIONS = 'Autocad'").Length > 0)
                        int.TryParse(Convert.ToString(oDsLoad.Tables[0].Select("APPLICATIONS = 'Autocad'")[0]["CHECK_STATE"]), out iAutocad);

                    if (oDsLoad.Tables[0].Select("APPLICATIONS = 'Excel'").Length > 0)
                        int.TryParse(Convert.ToString(oDsLoad.Tables[0].Select("APPLICATIONS = 'Excel'")[0]["CHECK_STATE"]), out iExcel);

                    if (oDsLoad.Tables[0].Select("APPLICATIONS = 'Microstation'").Length > 0)
                        int.TryParse(Convert.ToString(oDsLoad.Tables[0].Select("APPLICATIONS = 'Microstation'")[0]["CHECK_STATE"]), out iMicroStation);

                    if (oDsLoad.Tables[0].Select("APPLICATIONS = 'Powerpoint'").Length > 0)
                        int.TryParse(Convert.ToString(oDsLoad.Tables[0].Select("APPLICATIONS = 'Powerpoint'")[0]["CHECK_STATE"]), out iPowerPoint);

                    if (oDsLoad.Tables[0].Select("APPLICATIONS = 'Solidworks'").Length > 0)
                        int.TryParse(Convert.ToString(oDsLoad.Tables[0].Select("APPLICATIONS = 'Solidworks'")[0]["CHECK_STATE"]), out iSolidWorks);

                    if (oDsLoad.Tables[0].Select("APPLICATIONS = 'Visio'").Length > 0)
                        int.TryParse(Convert.ToString(oDsLoad.Tables[0].Select("APPLICATIONS = 'Visio'")[0]["CHECK_STATE"]), out iVisio);

                    if (oDsLoad.Tables[0].Select("APPLICATIONS = 'Word'").Length > 0)
                        int.TryParse(Convert.ToString(oDsLoad.Tables[0].Select("APPLICATIONS = 'Word'")[0]["CHECK_STATE"]), out iWord);

                    if (oDsLoad.Tables[0].Select("APPLICATIONS = 'Others'").Length > 0)
                        int.TryParse(Convert.ToString(oDsLoad.Tables[0].Select("APPLICATIONS = 'Others'")[0]["CHECK_STATE"]), out iOthers);

                    // IF EXISTS picks UPDATE for a login that already has a row and INSERT
                    // otherwise, so the first save creates the row that LoadData reads the next
                    // time.
                    oSQL.Append("IF EXISTS(SELECT * FROM USER_CACHE WHERE LOGIN_NAME LIKE N'" + oTools.CompileSQL(oTools.LoginName) + "') ");
                    oSQL.Append("BEGIN ");
                    oSQL.Append("UPDATE USER_CACHE SET  ");
                    oSQL.Append("OPEN_AUTOCAD = ");
                    oSQL.Append(iAutocad);
                    oSQL.Append(", ");
                    oSQL.Append("OPEN_EXCEL  = ");
                    oSQL.Append(iExcel);
                    oSQL.Append(", ");
                    oSQL.Append("OPEN_MICROSTATION = ");
                    oSQL.Append(iMicroStation);
                    oSQL.Append(", ");
                    oSQL.Append("OPEN_OTHERAPPS = ");
                    oSQL.Append(iOthers);
                    oSQL.Append(", ");
                    oSQL.Append("OPEN_PPT = ");
                    oSQL.Append(iPowerPoint);
                    oSQL.Append(", ");
                    oSQL.Append("OPEN_SOLIDWORKS = ");
                    oSQL.Append(iSolidWorks);
                    oSQL.Append(", ");
                    oSQL.Append("OPEN_VISIO = ");
                    oSQL.Append(iVisio);
                    oSQL.Append(", ");
                    oSQL.Append("OPEN_WORD = ");
                    oSQL.Append(iWord);
                    oSQL.Append(" ");
                    oSQL.Append("WHERE LOGIN_NAME = N'");
                    oSQL.Append(oTools.CompileSQL(oTools.LoginName));
                    oSQL.Append("' ");
                    oSQL.Append("END ");
                    oSQL.Append("ELSE ");
                    oSQL.Append("BEGIN ");
                    // The VALUES list must follow this column order, in which OPEN_OTHERAPPS comes
                    // fourth, before OPEN_PPT.
                    oSQL.Append("INSERT INTO USER_CACHE  ");
                    oSQL.Append("(LOGIN_NAME, ");
                    oSQL.Append("OPEN_AUTOCAD, ");
                    oSQL.Append("OPEN_EXCEL, ");
                    oSQL.Append("OPEN_MICROSTATION, ");
                    oSQL.Append("OPEN_OTHERAPPS, ");
                    oSQL.Append("OPEN_PPT, ");
                    oSQL.Append("OPEN_SOLIDWORKS, ");
                    oSQL.Append("OPEN_VISIO, ");
                    oSQL.Append("OPEN_WORD  ");
                    oSQL.Append(")VALUES ");
                    oSQL.Append("(N'");
                    oSQL.Append(oTools.CompileSQL(oTools.LoginName));
                    oSQL.Append("',");
                    oSQL.Append(iAutocad);
                    oSQL.Append(",");
                    oSQL.Append(iExcel);
                    oSQL.Append(",");
                    oSQL.Append(iMicroStation);
                    oSQL.Append(",");
                    oSQL.Append(iOthers);
                    oSQL.Append(",");
                    oSQL.Append(iPowerPoint);
                    oSQL.Append(",");
                    oSQL.Append(iSolidWorks);
                    oSQL.Append(",");
                    oSQL.Append(iVisio);
                    oSQL.Append(",");
                    oSQL.Append(iWord);
                    oSQL.Append(") ");
                    oSQL.Append("END ");
                   
                    arrSQL[0] = oSQL.ToString();
                    // A result other than 1 is raised and caught just below, so its message ends
                    // up in sErr.
                    if (oTools.ExecuteSQL(oTools.Native, arrSQL, ref arrData, ref sErr) != 1)
                    {
                        throw (new Exception(sErr));
                    }
                }
            }
            catch (Exception exc)
            {
                sErr = exc.Message;
            }
        }
    }
}
