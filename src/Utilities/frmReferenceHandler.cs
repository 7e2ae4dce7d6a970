/*
 * Shows a document's referenced files in a tickable pick list. On OK each ticked file is either
 * copied to its target or queued for the download manager. Load binds a copy of oDtLinkDetails, so
 * the listed rows and the caller's rows share their order but not their values. OK pairs them by
 * index and writes copy-failure reasons back into the caller's table. The caller must set
 * oDtLinkDetails, and oDsDownload when queuing, before the form loads.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Search;
using Shared;

namespace Utilities
{
    /// <summary>
    /// Lists the referenced files of a document (oDtLinkDetails: FILE_ID, ORIGINAL_F_NAME, TARGET_LOCATION and the
    /// overwrite flags and reasons) with the ones due for download ticked: missing at the target, or needing an
    /// overwrite that is allowed. OK copies the ticked files from the vault to their TARGET_LOCATION, or, with
    /// bCheckout_Through_DownloadManager, adds them to oDsDownload as copy-only rows. iReturn: 1 done, 0 cancelled,
    /// -1 when a copy failed.
    /// </summary>
    public class frmReferenceHandler : Form
    {
        private Tools oTools;
        private readonly PickList oList;
        private readonly DocumentTools.CopyPurpose eCopyPurpose;

        public DataTable oDtLinkDetails = null;
        public DataSet oDsDownload = null;
        public bool bCheckout_Through_DownloadManager = false;
        public int iReturn = 0;

        public frmReferenceHandler(ref Tools roTools, int iDocID, int iRevisionNo, string sSelectedPath, DocumentTools.CopyPurpose eCopyPurpose,
            Enumerators.DocumentActions eAction)
        {
            oTools = roTools;
            this.eCopyPurpose = eCopyPurpose;
            oList = new PickList(this, "Reference Files - " + eAction);
            Load += frmReferenceHandler_Load;
            oList.btnOK.Click += btnOK_Click;
        }

        /// <summary>
        /// Reads an integer flag, falling back to iDefault when the column is absent or holds
        /// DBNull; for example, a table with no CAN_OVER_WRITE column gives 1, so overwriting
        /// counts as allowed.
        /// </summary>
        private static int Flag(DataRow oRow, string sColumn, int iDefault)
        {
            return !oRow.Table.Columns.Contains(sColumn) || oRow[sColumn] == DBNull.Value ? iDefault : Convert.ToInt32(oRow[sColumn]);
        }

        private void frmReferenceHandler_Load(object sender, EventArgs e)
        {
            if (oDtLinkDetails == null) return;
            DataTable oDt = oDtLinkDetails.Copy();
            string[] saShown = { "ORIGINAL_F_NAME", "TARGET_LOCATION", "OVER_WRITE_REASON", "OVER_WRITE_FAILURE_REASON" };
            oList.Bind(oDt, true, "DOWNLOAD", null, null, oDt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(s => !saShown.Contains(s)).ToArray());
            foreach (DataRow oRow in oDt.Rows)
            {
                // A file is due when it is not marked as existing at the target or when it needs
                // an overwrite, and it is ticked only if CAN_OVER_WRITE is not 0. For example, an
                // existing file with NEEDS_OVER_WRITE 1 and CAN_OVER_WRITE 0 gives 0, and so does
                // a missing file with CAN_OVER_WRITE 0.
                bool bDue = Flag(oRow, "TARGET_FILE_EXISTS", 0) != 1 || Flag(oRow, "NEEDS_OVER_WRITE", 0) == 1;
                oRow["DOWNLOAD"] = bDue && Flag(oRow, "CAN_OVER_WRITE", 1) != 0 ? 1 : 0;
            }
            // A view copy keeps the target column out of sight.
            if (eCopyPurpose == DocumentTools.CopyPurpose.View && oList.grdList.Columns.Contains("TARGET_LOCATION"))
                oList.grdList.Columns["TARGET_LOCATION"].Visible = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (oList.oDtList == null) return;
            oList.Picked();
            string sErr = string.Empty;
            // iReturn starts at 1 and turns -1 on a failed copy; later files are still tried.
            iReturn = 1;
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            for (int i = 0; i < oDtLinkDetails.Rows.Count; i++)
            {
                // The tick is compared as text, so a 1 stored in any numeric type matches.
                if (Convert.ToString(oList.oDtList.Rows[i]["DOWNLOAD"]) != "1") continue;
                DataRow oRow = oDtLinkDetails.Rows[i];
                // Queuing needs a first table in oDsDownload; without one, the ticked file is
                // copied directly instead.
                if (bCheckout_Through_DownloadManager && oDsDownload != null && oDsDownload.Tables.Count > 0)
                {
                    DataTable oDtDownload = oDsDownload.Tables[0];
                    DataRow oNew = oDtDownload.NewRow();
                    foreach (string sColumn in new[] { "IDOC_ID", "FILE_ID", "VERSION_NO", "ORIGINAL_F_NAME" })
                        if (oDtDownload.Columns.Contains(sColumn) && oDtLinkDetails.Columns.Contains(sColumn)) oNew[sColumn] = oRow[sColumn];
                    if (oDtDownload.Columns.Contains("INT_REV_NO") && oDtLinkDetails.Columns.Contains("REVISION_NO")) oNew["INT_REV_NO"] = oRow["REVISION_NO"];
                    if (oDtDownload.Columns.Contains("FILE_COMPOSITION")) oNew["FILE_COMPOSITION"] = 0;
                    // Each column is filled only if the download table has it, so a narrower table
                    // still takes the row.
                    if (oDtDownload.Columns.Contains("FILE_OPERATION_TYPE")) oNew["FILE_OPERATION_TYPE"] = 5;
                    if (oDtDownload.Columns.Contains("CLIENT_FILE_PATH")) oNew["CLIENT_FILE_PATH"] = oRow["TARGET_LOCATION"];
                    if (oDtDownload.Columns.Contains("OPEN_AFTER_COPY")) oNew["OPEN_AFTER_COPY"] = 0;
                    oDtDownload.Rows.Add(oNew);
                }
                else if (oFileManager.Copy(oTools.ConvertToInt(oRow["FILE_ID"]), Convert.ToString(oRow["TARGET_LOCATION"]), ref sErr, 0) < 1)
                {
                    if (oDtLinkDetails.Columns.Contains("OVER_WRITE_FAILURE_REASON")) oRow["OVER_WRITE_FAILURE_REASON"] = sErr;
                    iReturn = -1;
                }
            }
        }
    }
}
