/*
 * Looks up document associations and PDF conversion requests through oTools.GetData, and copies an
 * associated file out of storage to a local path. The SQL text is built by appending filter
 * clauses to fixed SELECTs. The Copy_ methods follow one path: read the DOC_INFO_ASSO row joined
 * to FILE_INDEX, check the user's rights on a linked document through CSecurity where asked, then
 * hand the FILE_ID and a target path to FileManager.Copy. The interactive copy methods ask for the
 * path with a SaveFileDialog, then act on the user's S_COPY_OPT setting by showing
 * frmCopyComplete, calling OpenFile or calling OpenFolder. Most methods return 1 on success and -1
 * on failure, put the message in a ref error string, and log exceptions through oTools.ErrorLog,
 * swallowing any error the logging itself raises.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.IO;
using WSecurity;
using WMsg;
using Shared;
using FileManager;


namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Timer handler that reloads the conversion request for the queue id in iQueId into
        /// oDsPdfDetails on each tick. GetPDFConversionDetails returns 1 when GetData returned 1, 0
        /// for any other non-negative result, and -1 on an exception. Only -1 reaches the throw
        /// below, so a 0 result leaves the timer running and the next tick queries again.
        /// </summary>
        void timerForPDF_Tick(object sender, EventArgs e)
        {
            int iRetVal = -1;
            try
            {
                // A fresh DataSet is created on each tick, so every call hands GetData an empty
                // set.
                oDsPdfDetails = new DataSet();
                iRetVal = GetPDFConversionDetails(ref oDsPdfDetails);
                // The bare exception carries no message; the real text was already logged inside
                // GetPDFConversionDetails, whose -1 result comes only from its own logging catch.
                if (iRetVal < 0) throw new Exception();
            }
            catch (Exception Ex)
            {
                // Any failure stops the polling before the error is logged.
                timerForPDF.Stop();
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "timerForPdf_Tick", "DocumentTools", "Utilities");
                }
                catch { }
            }
        }        

        /// <summary>
        ///  To create Document Conversion Queue
        /// </summary>
        /// <param name="oDsDocDetails"></param>
        /// <param name="oDtQueDetails"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int CreateDocumentQueue(ref System.Data.DataSet oDsDocDetails,ref DataTable oDtQueDetails,ref string sErr)
        {
            // Walks every row of the first table and calls Get_Published_ExternalLinks with that
            // row's IDOC_ID, DOC_REV_NO and VERSION_NO, passing the same three DataSets to each
            // call. The queue table is only created here, not filled. The method returns 1 on
            // every path, so failures show up only in the log.
            try
            {
                DataSet oDsErr = new DataSet();
                DataSet oDsTransDetails = new DataSet();
                DataSet oDsDetails = new DataSet();
                int iActObjID = -1;
                int iVerNo = -1;
                int iRevNo = -1;
                if (oDsDocDetails != null && oDsDocDetails.Tables.Count > 0 && oDsDocDetails.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow oDr in oDsDocDetails.Tables[0].Rows)
                    {
                        // Each value goes through ToString and then Convert.ToInt32. A DBNull
                        // column therefore gives an empty string and a FormatException, which ends
                        // the loop and is logged.
                        iActObjID = System.Convert.ToInt32(oDr["IDOC_ID"].ToString());
                        iRevNo = System.Convert.ToInt32(oDr["DOC_REV_NO"].ToString());
                        iVerNo = System.Convert.ToInt32(oDr["VERSION_NO"].ToString());
                        Get_Published_ExternalLinks(iActObjID, iRevNo, iVerNo, ref oDsDetails, ref oDsTransDetails, ref oDsErr, ref sErr);
                    }
                    // The queue table is created only when the caller passed null; an existing
                    // table is kept with all its rows.
                    if (oDtQueDetails == null) CreateQueueDataTable(ref oDtQueDetails, ref sErr);
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            return 1;
        } 

        /// <summary>
        /// Single-document form of the method above. It looks up the published external links for
        /// one id, revision and version, then makes sure the caller has a queue table. The
        /// LOGIN_NAME row below is appended only when the table already holds rows, so a table that
        /// CreateQueueDataTable has just built, with zero rows, comes back empty.
        /// </summary>
        public int CreateDocumentQueue(int iDocID, int iDocVer, int iDocRev, ref DataTable oDtQueDetails, ref string sErr)
        {
            try
            {
                DataSet oDsErr = new DataSet();
                DataSet oDsTransDetails = new DataSet();
                DataSet oDsDetails = new DataSet();
                // Arguments go in id, revision, version order, which differs from this method's
                // own id, version, revision parameter order.
                Get_Published_ExternalLinks(iDocID, iDocRev, iDocVer, ref oDsDetails, ref oDsTransDetails, ref oDsErr, ref sErr);
                if (oDtQueDetails == null) CreateQueueDataTable(ref oDtQueDetails, ref sErr);
                if (oDtQueDetails != null && oDtQueDetails.Rows.Count > 0)
                {
                    // Only LOGIN_NAME is set, and every other column of the new row stays DBNull.
                    // If a caller's table has no LOGIN_NAME column, the assignment throws into the
                    // catch below.
                    DataRow oDr = oDtQueDetails.NewRow();
                    oDr["LOGIN_NAME"] = oTools.LoginName;
                    oDtQueDetails.Rows.Add(oDr);
                    // AcceptChanges marks the new row Unchanged, so the table carries no pending
                    // Added state.
                    oDtQueDetails.AcceptChanges();
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            return 1;
        }

        /// <summary>
        /// Replaces oDt with a new, empty table of eight columns; the caller's previous table is
        /// discarded, not cleared. Columns.Add with only a name creates string columns, so values
        /// such as FILE_ID and IS_MAIN are held as text. Returns 1, or -1 with sErr set.
        /// </summary>
        public int CreateQueueDataTable(ref DataTable oDt, ref string sErr)
        {
            int iRetVal = -1;
            try
            {
                oDt = new DataTable();
                oDt.Columns.Add("QUEUE_ID");
                oDt.Columns.Add("FILE_ID");
                oDt.Columns.Add("IS_MAIN");
                oDt.Columns.Add("OUTPUT_FILE_PATH");
                oDt.Columns.Add("SERVER_ID");
                oDt.Columns.Add("LOGIN_NAME");
                oDt.Columns.Add("ORIGINAL_FILENAME");
                oDt.Columns.Add("STATUS");                
                oDt.AcceptChanges();
                iRetVal = 1;
            }
            catch (Exception Ex)
            {
                sErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            return iRetVal;
        }

        /// <summary>
        /// Reads the PDF_CONVERSION_REQUEST row for the queue id held in iQueId. The result i is 1
        /// only when GetData returns exactly 1, stays 0 for any other non-negative return, and
        /// becomes -1 when GetData returns a negative value or throws. For example, a GetData
        /// return of 0 yields 0, which timerForPDF_Tick does not treat as a failure.
        /// </summary>
        private int GetPDFConversionDetails(ref DataSet oDsQueDetails)
        {
            string[] saQuery = new string[1];
            int iRetVal = -1;
            string sQuery = string.Empty;
            int i = 0; 

            try
            {
                // Every query handed to GetData in this file is the single element of a one-item
                // string array and begins with "*," before the SELECT.
                saQuery[0] = "*,SELECT QUEUE_ID,PS_FILE_PATH,OUTPUT_PDF_PATH,STATUS,ERROR_MESSAGE,GENERIC_ERROR " +
                                " FROM PDF_CONVERSION_REQUEST WHERE QUEUE_ID ="+ iQueId.ToString();

                iRetVal = oTools.GetData(oTools.Native, saQuery, ref oDsQueDetails, ref sQuery);
                // On a negative result, sQuery holds whatever GetData wrote to its ref argument,
                // and that becomes the logged exception text.
                if (iRetVal < 0) throw new Exception(sQuery);
                if (iRetVal == 1)
                {
                    i = 1;

                }
            }
            catch (Exception Ex)
            {
                i = -1;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "GetPDFConversionDetails", "DocuemntTools", "Utilities");
                }
                catch { }
            }
            finally
            {
                saQuery = null;
            }
            return i;
        }

        #region " Get Associated Documents/" 

        /// <summary>
        /// Runs SELECT * on DOC_INFO_ASSO restricted to DOC_ID_ASSO = -999 and adds three
        /// empty-string columns, ORIGINAL_F_NAME, COUT_BY and COUT_ON, so roDs gets the association
        /// columns plus those three. The other lookups below exclude -999 with &lt;&gt; -999, so
        /// their rows never overlap with these. Returns 1 only when GetData returns exactly 1.
        /// </summary>
        public int Get_Associated(ref DataSet roDs, ref string rsErr)
        {
            int iRetVal = -1;
            int Return_Val = -1;

            string[] saQuery = new string[1];

            saQuery[0] = "*, Select *,''ORIGINAL_F_NAME,''COUT_BY,''COUT_ON From DOC_INFO_ASSO " +
                         "Where DOC_ID_ASSO = -999 ";            
            try
            {
                iRetVal = oTools.GetData(oTools.Native, saQuery, ref roDs, ref rsErr);
                if (iRetVal != 1)
                {
                    return Return_Val;
                }
            }
            catch (Exception e)
            {
                // An exception from GetData is logged and becomes -1, with the exception text in
                // rsErr.
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }

            Return_Val = 1;
            return Return_Val;
        }
        /// <summary>
        /// Builds a filtered query over associations joined to FILE_INDEX. Each argument has a
        /// value that means no filter: -999 for viAssociatedType, 100 for vsLinkObjectType, and -1
        /// for the id, revision and version. For example, (-999, 0, 42, -1, -1) yields "Where
        /// DI.DOC_ID_ASSO &lt;&gt; -999 And DI.LINK_OBJECT_TYPE = 0 And DI.LINK_OBJECT_ID = 42",
        /// which returns rows of every association type, revision and version for object 42.
        /// </summary>
        public int Get_Associated(int viAssociatedType, int vsLinkObjectType, int viLinkObjectID, int viLinkObjectRevNo, int viLinkObjectVerNo,
            ref DataSet roDs, ref string rsErr)
        {
            int iRetVal = -1;
            int Return_Val = -1;

            string[] saQuery = new string[1];
            // Each appended clause ends with a space so the next "And" stays separate; any new
            // filter added here needs the same trailing space.
            saQuery[0] = "*, Select * From DOC_INFO_ASSO DI " +
                         "INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID " +
                         "Where DI.DOC_ID_ASSO <> -999 ";

            if (viAssociatedType != -999)
            {
                saQuery[0] = saQuery[0] + "And DI.ASSOCIATION_TYPE = " + viAssociatedType.ToString() + " ";
            }
            // The link type uses 100 rather than -1 as its no-filter value, so passing -1 here
            // adds the clause LINK_OBJECT_TYPE = -1.
            if (vsLinkObjectType != 100)
            {
                saQuery[0] = saQuery[0] + "And DI.LINK_OBJECT_TYPE = " + vsLinkObjectType.ToString() + " ";
            }
            if (viLinkObjectID != -1)
            {
                saQuery[0] = saQuery[0] + "And DI.LINK_OBJECT_ID = " + viLinkObjectID.ToString() + " ";
            }
            if (viLinkObjectRevNo != -1)
            {
                saQuery[0] = saQuery[0] + "And DI.LINK_OBJECT_INT_REV_NO = " + viLinkObjectRevNo.ToString() + " ";
            }
            if (viLinkObjectVerNo != -1)
            {
                saQuery[0] = saQuery[0] + "And DI.LINK_OBJECT_VER_NO = " + viLinkObjectVerNo.ToString() + " ";
            }
            try
            {
                // Any GetData result other than exactly 1 returns -1, with rsErr holding whatever
                // GetData wrote.
                iRetVal = oTools.GetData(oTools.Native, saQuery, ref roDs, ref rsErr);
                if( iRetVal != 1)
                {
                    return Return_Val;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }

            Return_Val = 1;
            return Return_Val;
        }
        /// <summary>
        /// Looks up one association by its DOC_ID_ASSO, together with the file's original name and
        /// a document number. The two LEFT JOINs match the linked object on id and internal
        /// revision in DOC_INFO and in DOC_INFO_REV. ISNULL takes DOC_NO from DOC_INFO and falls
        /// back to DOC_INFO_REV's value when DOC_INFO has no match or a null number.
        /// </summary>
        public int Get_Assoicated(int viAssoicatedID, ref DataSet oDsAssoicatedDetails, ref string rsErr)
        {
            try
            {
                string[] saQuery = new string[1];
                saQuery[0] = "*, SELECT DOC_INFO_ASSO.*,ISNULL(DOC_INFO.DOC_NO,DOC_INFO_REV.DOC_NO ) AS DOC_NO,FILE_INDEX.ORIGINAL_F_NAME " +
                             "FROM DOC_INFO_ASSO " +
                             " INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID=DOC_INFO_ASSO.FILE_ID " +
                             " LEFT JOIN DOC_INFO ON DOC_INFO.IDOC_ID=DOC_INFO_ASSO.LINK_OBJECT_ID " +
                             "AND DOC_INFO.INT_REV_NO=DOC_INFO_ASSO.LINK_OBJECT_INT_REV_NO " +
                             "  LEFT JOIN DOC_INFO_REV ON DOC_INFO_REV.IDOC_ID=DOC_INFO_ASSO.LINK_OBJECT_ID " +
                             "AND DOC_INFO_REV.INT_REV_NO=DOC_INFO_ASSO.LINK_OBJECT_INT_REV_NO " +
                             "  WHERE DOC_ID_ASSO = " + viAssoicatedID.ToString();

                // Unlike Get_Associated, which needs exactly 1, any GetData result of 1 or more
                // counts as success here. A lower result is raised as an exception so it is logged
                // and -1 is returned with rsErr set.
                if (oTools.GetData(oTools.Native, saQuery, ref oDsAssoicatedDetails, ref rsErr) < 1) throw new Exception(rsErr);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return -1;

            }
        }

        /// <summary>
        /// Lists associations tied to a workflow step. It joins FILE_INDEX and left-joins DOC_INFO
        /// where DOC_INFO.ASSOCIATION_STATUS equals the association id. Each of viRunID,
        /// viRoutingID and viRoutingSubID adds an equality filter unless it is -1; passing -1 for
        /// all three returns every association except those with DOC_ID_ASSO = -999.
        /// </summary>
        public int Get_Assoicated_WF (int viRunID, int viRoutingID, int viRoutingSubID, ref DataSet roDs, ref string rsErr)
        {
            int iRetVal = -1;
            int Return_Val = -1;

            string[] saQuery = new string[1];
            // RUN_ID, ROUTING_ID and ROUTING_SUB_ID are appended without a table prefix, so each
            // must name a column in only one of the three joined tables, or the query fails as
            // ambiguous.
            saQuery[0] = "*, Select * From DOC_INFO_ASSO  " +
                         "left outer join DOC_INFO on DOC_INFO.ASSOCIATION_STATUS=DOC_INFO_ASSO.DOC_ID_ASSO " +
                         "inner join FILE_INDEX on DOC_INFO_ASSO.FILE_ID=FILE_INDEX.FILE_ID " +
                         " Where DOC_ID_ASSO <> -999 ";
            if (viRunID != -1)
            {
                saQuery[0] = saQuery[0] + "And RUN_ID = " + viRunID.ToString() + " ";
            }
            if (viRoutingID != -1)
            {
                saQuery[0] = saQuery[0] + "And ROUTING_ID = " + viRoutingID.ToString() + " ";
            }
            if (viRoutingSubID != -1)
            {
                // This last clause has no trailing space, so any filter appended after it must
                // begin with one.
                saQuery[0] = saQuery[0] + "And ROUTING_SUB_ID = " + viRoutingSubID.ToString();
            }
            try
            {
                iRetVal = oTools.GetData(oTools.Native, saQuery, ref roDs, ref rsErr);
                if (iRetVal != 1)
                {
                    return Return_Val;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }

            Return_Val = 1;
            return Return_Val;
        }
        #endregion
        /// <summary>
        /// Opens the folder that holds sTargetPath in a maximized shell window.
        /// Path.GetDirectoryName strips the file name, so "C:\Out\a.pdf" opens "C:\Out". Any
        /// exception, including one from a null path, is swallowed without a message.
        /// </summary>
        public void OpenFolder(string sTargetPath)
        {            
            try
            {                
                string SelectedPath = Path.GetDirectoryName(sTargetPath.Trim());
                System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
                processStartInfo.FileName = SelectedPath;
                processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
                System.Diagnostics.Process process = System.Diagnostics.Process.Start(processStartInfo);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the rows of oDsBulkCopy in a modal frmHelpGrid keyed on IDOC_ID, under a message
        /// listing documents that could not be copied. It first drops four internal columns and
        /// renames four others to readable headings. These edits act on the caller's own DataTable,
        /// so the caller sees the changed columns afterwards. A null or empty DataSet shows
        /// nothing, and exceptions are swallowed.
        /// </summary>
        public int CopyDetails(string sTargetPath,DataSet oDsBulkCopy)
        {
            int iRetVal = -1;
            string sOpenPath = string.Empty;
            string sTextMessage = string.Empty;
            try
            {
                if (oDsBulkCopy != null && oDsBulkCopy.Tables.Count > 0 && oDsBulkCopy.Tables[0].Rows.Count > 0)
                {
                    sTextMessage = "Some of selected documents cannot be copied.\r\nDetails of the documents, which are not copied is given below\r\nPlease have a note that permission is granted based on Document genealogy";
                    // Each Contains test is needed because Columns.Remove throws on a column name
                    // the table lacks, so a table can come through here more than once without
                    // failing.
                    if (oDsBulkCopy.Tables[0].Columns.Contains("GENO_KEY")) oDsBulkCopy.Tables[0].Columns.Remove("GENO_KEY");
                    if (oDsBulkCopy.Tables[0].Columns.Contains("FILE_TYPE")) oDsBulkCopy.Tables[0].Columns.Remove("FILE_TYPE");                    
                    if (oDsBulkCopy.Tables[0].Columns.Contains("USER_REV_NO1")) oDsBulkCopy.Tables[0].Columns.Remove("USER_REV_NO1");
                    if (oDsBulkCopy.Tables[0].Columns.Contains("ORDER_ID")) oDsBulkCopy.Tables[0].Columns.Remove("ORDER_ID");
                    // After renaming, the headings contain spaces, so any later lookup of these
                    // columns must use the new names.
                    if (oDsBulkCopy.Tables[0].Columns.Contains("DOC_NO")) oDsBulkCopy.Tables[0].Columns["DOC_NO"].ColumnName = "Document Number";
                    if (oDsBulkCopy.Tables[0].Columns.Contains("DOC_DESCRIPTION")) oDsBulkCopy.Tables[0].Columns["DOC_DESCRIPTION"].ColumnName = "Document Description";
                    if (oDsBulkCopy.Tables[0].Columns.Contains("REVISION_NO")) oDsBulkCopy.Tables[0].Columns["REVISION_NO"].ColumnName = "Internal Revision Number";
                    if (oDsBulkCopy.Tables[0].Columns.Contains("ASSOCIATION_PURPOSE")) oDsBulkCopy.Tables[0].Columns["ASSOCIATION_PURPOSE"].ColumnName = "Association Purpose";                    
                    // The message text and the number 713033 go to oTools.GetMessage, and the grid
                    // receives IDOC_ID by name; that column is not among those removed above.
                    frmHelpGrid oHelpGrid = new frmHelpGrid(oTools.GetMessage(sTextMessage, 713033, false), oDsBulkCopy, "IDOC_ID");                    
                    oHelpGrid.ShowDialog();
                }
            }
            catch (Exception)
            {
            }
            return iRetVal;
        }

        /// <summary>
        /// Starts sTargetPath with its associated program in a maximized window. If the start
        /// fails, rsErr receives a message and an information box shows it. The return value is -1
        /// either way, so callers learn of a failure only through rsErr or the message box.
        /// </summary>
        public int OpenFile(string sTargetPath, ref string rsErr)
        {
            int iRetVal = -1;
            string sOpenPath = string.Empty;
            string sTextMessage = string.Empty;
            try
            {

                try
                {

                    System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
                    processStartInfo.FileName = sTargetPath;
                    processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
                    System.Diagnostics.Process process = System.Diagnostics.Process.Start(processStartInfo);
                }
                catch
                {
                    // The message joins three pieces in order: the M_6233 text, the target path,
                    // then the note about the editor. The numbers 707007 and 707008 go to
                    // GetMessage with the first and last pieces.
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6233"), 707007, false) + sTargetPath + oTools.GetMessage(". But we are unable to open the file for you, may be the editor is not configured", 707008, false);
                    MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            catch (Exception e)
            {
                // Reached only when building or showing that failure message throws, since the
                // inner catch handles the failed start itself.
                MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return iRetVal;
            }
            return iRetVal;
        }

        #region " Copy Associated Documents/DocumentGrid/SourceDocument" 

        /// <summary>
        /// Interactive copy of one associated file. It reads the association row, checks whether
        /// the linked object's revision appears in DOC_INFO_REV to choose the rights level, and
        /// checks rights when asked. It then prompts for a target path, copies the file and follows
        /// the user's copy option. Returns -1 with rsErr set on failure, and 1 on success or when
        /// the user cancels the save dialog, since cancelling skips straight to the end.
        /// </summary>
        public int Copy_Associated(int viAssociatedDocumentID, int iCheckRight, ref string rsErr)
        {
            int iRetVal = -1;
            int Return_Val = -1;
            int iLinkObjectID = 0;

            string sTargetPath = "";
            string sOrginalFilename = "";
            string[] saQuery = new string[1];
            DataSet oDsAssociated = new DataSet();
            DataSet oDsDoc = new DataSet();
            bool bIsCC = false;

            // The INNER JOIN drops an association whose FILE_ID has no FILE_INDEX row, and that
            // case then arrives as zero rows and the M_6120 message.
            saQuery[0] = "*, Select ASSOCIATION_TYPE, LINK_OBJECT_ID, ISNULL(LINK_OBJECT_TYPE,0)AS LINK_OBJECT_TYPE " +
                        ", DOC_INFO_ASSO.FILE_ID, ORIGINAL_F_NAME " +
                         "From DOC_INFO_ASSO " +
                         " INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DOC_INFO_ASSO.FILE_ID " +
                         "Where DOC_ID_ASSO = " + viAssociatedDocumentID.ToString();
            try
            {
                iRetVal = oTools.GetData(oTools.Native, saQuery, ref oDsAssociated, ref rsErr);
                if (iRetVal != 1)
                {
                    return Return_Val;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }

            // A row from this second query means the linked object's revision exists in
            // DOC_INFO_REV; that sets bIsCC, which raises the required right from READ_WRITE to
            // EXECUTE below.
            saQuery[0] = "*,SELECT DR.IDOC_ID, DR.INT_REV_NO " +
                         "FROM DOC_INFO_REV DR INNER JOIN DOC_INFO_ASSO DA " +
                         " ON DR.IDOC_ID = DA.LINK_OBJECT_ID AND DA.LINK_OBJECT_INT_REV_NO = DR.INT_REV_NO " +
                         "WHERE DA.DOC_ID_ASSO = " + viAssociatedDocumentID.ToString();
            try
            {
                iRetVal = oTools.GetData(oTools.Native, saQuery, ref oDsDoc, ref rsErr);
                // If GetData returns anything but 1 for this lookup, the copy stops here with -1
                // before any rights check runs.
                if (iRetVal != 1)
                {
                    return Return_Val;
                }
                if (oDsDoc != null && oDsDoc.Tables.Count > 0 && oDsDoc.Tables[0].Rows.Count > 0)
                    bIsCC = true;
                else
                    bIsCC = false;
            }
            catch (Exception e)
            {
                iRetVal = -1;
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }

            try
            {
                // Zero association rows are treated as a missing association: rsErr gets the
                // M_6120 text and nothing is copied.
                if (oDsAssociated.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020087, true);
                    return Return_Val;
                }
                // The permission check runs only when iCheckRight is exactly 1 and the link type
                // is 0 (a document). Any other link type is copied without a rights check.
                if (iCheckRight == 1)
                {
                    // LINK_OBJECT_TYPE is ISNULL'd to 0 in the query, so a missing type reads as
                    // "0", a document.
                    if (oDsAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
                    {
                        // LINK_OBJECT_ID is the document whose rights are checked; the same
                        // variable is overwritten with FILE_ID before the copy.
                        iLinkObjectID = Convert.ToInt32(oDsAssociated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());
                        CSecurity oSec = new CSecurity(ref oTools);
                        bool bSecurity = false;
                        if (!bIsCC)
                        {
                            //If it is not CC document, then read / write permission is enough
                            bSecurity = oSec.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.DOCUMENT, iLinkObjectID, oTools.LoginName, CSecurity.SecurityAccess.READ_WRITE, ref rsErr);

                        }
                        else
                        {
                            //If it is CC document then only EXECUTE permission will work.
                            bSecurity = oSec.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.DOCUMENT, iLinkObjectID, oTools.LoginName, CSecurity.SecurityAccess.EXECUTE, ref rsErr);
                        }
                        // A failed check returns -1 with rsErr as SM_CheckSecurity left it; unlike
                        // the other two copy methods, no message is set here.
                        if (!bSecurity)
                        {
                            return Return_Val;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }
            // From here on iLinkObjectID holds FILE_ID, the key that FileManager.Copy takes, and
            // no longer the document id.
            iLinkObjectID = Convert.ToInt32(oDsAssociated.Tables[0].Rows[0]["FILE_ID"].ToString());
            sOrginalFilename = oDsAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.FileName = sOrginalFilename;
            saveFileDialog.AddExtension = true;



            // The filter is built from the stored name's extension: "plan.dwg" gives "All files
            // (.dwg)|*.dwg", and a name with no extension gives "All files ()|*".
            string ext = Path.GetExtension(saveFileDialog.FileName);
            saveFileDialog.Filter = "All files (" + ext + ")|*" + ext;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                sTargetPath = saveFileDialog.FileName;
                try
                {
                    FileManager.FileManager SourceFile;
                    SourceFile = new FileManager.FileManager(ref oTools);

                    // A Copy result below 1 is raised with rsErr as its text, so the catch below
                    // logs it and returns -1.
                    if (SourceFile.Copy(iLinkObjectID, sTargetPath, ref rsErr) < 1) throw new Exception(rsErr);

                    int iCopyOption = -1;
                    int iIndexID = 0;
                    // Single quotes in the login name are doubled before it goes into the N'...'
                    // literal, and a space sits before the closing quote.
                    saQuery[0] = "*,Select S_COPY_OPT from USER_MSTR where LOGIN_NAME = N'" + oTools.LoginName.Trim().Replace("'", "''") + " '";
                    iRetVal = oTools.GetData(oTools.Native, saQuery, ref oDsAssociated, ref rsErr);
                    // The file is already copied when this check runs, so a -1 here leaves the
                    // copied file in place.
                    if (iRetVal != 1)
                    {
                        return Return_Val;
                    }
                    
                    // If USER_MSTR has no row for the login, no follow-up action runs and the
                    // method still returns 1.
                    if (oDsAssociated != null && oDsAssociated.Tables.Count > 0 && oDsAssociated.Tables[0].Rows.Count > 0)
                    {
                        // An empty S_COPY_OPT keeps iCopyOption at -1, which falls to the default
                        // case. A non-numeric value makes Convert.ToInt32 throw, and the catch
                        // returns -1 after the file has already been copied.
                        if (oDsAssociated.Tables[0].Rows[0]["S_COPY_OPT"].ToString() != "")
                            iCopyOption = Convert.ToInt32(oDsAssociated.Tables[0].Rows[0]["S_COPY_OPT"].ToString());

                        // OpenFile and OpenFolder run on a new DocumentTools built from the same
                        // oTools, not on this instance.
                        DocumentTools oDocumentTools = new DocumentTools(ref oTools);
                        frmCopyComplete frm;
                        // Options 0 and -1, and any value not listed, show frmCopyComplete; 1
                        // opens the copied file, 2 opens its folder, and 3 does nothing. iIndexID
                        // is 0 whenever it reaches the form.
                        switch (iCopyOption)
                        {
                            case 0:
                                frm = new frmCopyComplete(ref oTools, iIndexID, sTargetPath);
                                frm.ShowDialog();
                                break;
                            case 1:
                                oDocumentTools.OpenFile(sTargetPath, ref rsErr);
                                break;
                            case 2:
                                oDocumentTools.OpenFolder(sTargetPath);
                                break;
                            case 3:
                                break;
                            default:
                                frm = new frmCopyComplete(ref oTools, iIndexID, sTargetPath);
                                frm.ShowDialog();
                                break;
                        }

                    }
                }
                catch (Exception e)
                {
                    rsErr = e.Message;
                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                    }
                    catch { }
                    return Return_Val;
                }
            }

            Return_Val = 1;
            return Return_Val;
        }
         
        /// <summary>
        /// Non-interactive copy to a path the caller supplies, with no save dialog and no follow-up
        /// action. If the link is a document, a denied check replaces rsErr with the M_7560 text.
        /// When the association row is missing, rsErr gets the M_6120 text and the method returns
        /// -1 without copying. It returns 1 only after FileManager.Copy succeeds.
        /// </summary>
        public int Copy_Associated(int viAssociatedDocumentID, string vsTargetFilePath ,ref string rsErr)
        {
            int iRetVal = -1;
            int Return_Val = -1;
            string sTargetPath = "";
            int iLinkObjectID = 0;
            string sOrginalFilename = "";
            string[] saQuery = new string[1];

            DataSet oDsAssociated = new DataSet();
            saQuery[0] = "*, Select ASSOCIATION_TYPE, LINK_OBJECT_ID,ISNULL(LINK_OBJECT_TYPE,0)AS LINK_OBJECT_TYPE " +
                         ",  DOC_INFO_ASSO.FILE_ID, ORIGINAL_F_NAME " +
                         "From DOC_INFO_ASSO " +
                         " INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DOC_INFO_ASSO.FILE_ID " +
                         "Where DOC_ID_ASSO = " + viAssociatedDocumentID.ToString();
            try
            {
                iRetVal = oTools.GetData(oTools.Native, saQuery, ref oDsAssociated, ref rsErr);
                if (iRetVal != 1)
                {
                    return Return_Val;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }

            // This if/else wraps the rest of the method. With zero rows only rsErr is set, and
            // control falls through to the return of -1.
            if (oDsAssociated.Tables[0].Rows.Count == 0)
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020089, true);
            else
            {

            
            try
            {
                if (oDsAssociated.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020090, true);
                    return Return_Val;
                }

                

                // This overload has no iCheckRight flag. A document link (type 0) is always checked for
                // READ_WRITE before the file is copied to the caller-supplied path.
                if (oDsAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
                {
                    iLinkObjectID = Convert.ToInt32(oDsAssociated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());
                    // oCsecurity and bSecurity are class members, not locals, so their values stay
                    // on the instance between calls and are shared with Copy_AssociatedCRCN. The
                    // security object is created only on first use.
                    if (oCsecurity == null) oCsecurity = new CSecurity(ref oTools);
                    bSecurity = false;
                    bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.DOCUMENT, iLinkObjectID, oTools.LoginName, CSecurity.SecurityAccess.READ_WRITE, ref rsErr);
                    if (!bSecurity)
                    {
                            rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7560"), 2020091, true);
                            return Return_Val;
                    }
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }
            // FILE_ID replaces the document id in iLinkObjectID for the copy. The target path,
            // including the file name, comes entirely from vsTargetFilePath.
            iLinkObjectID = Convert.ToInt32(oDsAssociated.Tables[0].Rows[0]["FILE_ID"].ToString());
            sOrginalFilename = oDsAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
            
                // The path is used exactly as passed. No overwrite prompt appears, so handling of
                // an existing file is left to FileManager.Copy.
                sTargetPath = vsTargetFilePath;
                try
                {
                    FileManager.FileManager SourceFile;
                    SourceFile = new FileManager.FileManager(ref oTools);

                    if (SourceFile.Copy(iLinkObjectID, sTargetPath, ref rsErr) < 1) throw new Exception(rsErr);

                }
                catch (Exception e)
                {
                    rsErr = e.Message;
                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                    }
                    catch { }
                    return Return_Val;
                }
            
            Return_Val = 1;
        }
       
            return Return_Val;
    }


        /// <summary>
        /// Follows the same flow as the interactive Copy_Associated, with three differences. When
        /// iCheckRight is 1, a document link needs only READ_WRITE, with no DOC_INFO_REV lookup to
        /// raise it to EXECUTE. A denial sets rsErr to the M_7560 text. The save dialog gets no
        /// extension filter. Cancelling the dialog still returns 1.
        /// </summary>
        public int Copy_AssociatedCRCN(int viAssociatedDocumentID, int iCheckRight, ref string rsErr)
        {
            int iRetVal = -1;
            int Return_Val = -1;
            int iLinkObjectID = 0;

            string sTargetPath = "";
            string sOrginalFilename = "";
            string[] saQuery = new string[1];

            DataSet oDsAssociated = new DataSet();

            int iCopyOption = -1;
            int iIndexID = 0;

            saQuery[0] = "*, Select ASSOCIATION_TYPE, LINK_OBJECT_ID,ISNULL(LINK_OBJECT_TYPE,0) AS LINK_OBJECT_TYPE" +
                            ", DOC_INFO_ASSO.FILE_ID, ORIGINAL_F_NAME " +
                             "From DOC_INFO_ASSO " +
                             " INNER JOIN FILE_INDEX ON FILE_INDEX.FILE_ID = DOC_INFO_ASSO.FILE_ID " +
                             "Where DOC_ID_ASSO = " + viAssociatedDocumentID.ToString();
            try
            {
                iRetVal = oTools.GetData(oTools.Native, saQuery, ref oDsAssociated, ref rsErr);
                if (iRetVal != 1)
                {
                    return Return_Val;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }

            try
            {
                // Zero rows returns -1 with the M_6120 text and nothing is copied.
                if (oDsAssociated.Tables[0].Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6120"), 2020087, true);
                    return Return_Val;
                }
                if (iCheckRight == 1)
                {
                    if (oDsAssociated.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
                    {
                        iLinkObjectID = Convert.ToInt32(oDsAssociated.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());
                        // Reuses the shared oCsecurity instance, creating it only on first use.
                        if (oCsecurity == null) oCsecurity = new CSecurity(ref oTools);
                        bSecurity = false;
                        bSecurity = oCsecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.DOCUMENT, iLinkObjectID, oTools.LoginName, CSecurity.SecurityAccess.READ_WRITE, ref rsErr);
                        if (!bSecurity)
                        {
                                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_7560"), 2020088, true);
                                return Return_Val;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                return Return_Val;
            }
            iLinkObjectID = Convert.ToInt32(oDsAssociated.Tables[0].Rows[0]["FILE_ID"].ToString());
            sOrginalFilename = oDsAssociated.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

            // No Filter is set here, so the dialog lists all files while still offering the stored
            // name.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.FileName = sOrginalFilename;
            saveFileDialog.AddExtension = true;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                sTargetPath = saveFileDialog.FileName;
                try
                {
                    FileManager.FileManager SourceFile;
                    SourceFile = new FileManager.FileManager(ref oTools);

                    // FileManager.Copy receives the FILE_ID read above; a result below 1 is logged
                    // and returns -1.
                    if (SourceFile.Copy(iLinkObjectID, sTargetPath, ref rsErr) < 1) throw new Exception(rsErr);

                    
                    saQuery[0] = "*,Select S_COPY_OPT from USER_MSTR where LOGIN_NAME = N'" + oTools.LoginName.Trim().Replace("'", "''") + " '";
                    iRetVal = oTools.GetData(oTools.Native, saQuery, ref oDsAssociated, ref rsErr);
                    if (iRetVal != 1)
                    {
                        return Return_Val;
                    }
                    if (oDsAssociated != null && oDsAssociated.Tables.Count > 0 && oDsAssociated.Tables[0].Rows.Count > 0)
                    {
                        // An empty value keeps -1 and falls to the default form; a non-numeric
                        // value throws after the file has already been copied.
                        if (oDsAssociated.Tables[0].Rows[0]["S_COPY_OPT"].ToString() != "") iCopyOption = Convert.ToInt32(oDsAssociated.Tables[0].Rows[0]["S_COPY_OPT"].ToString());

                        DocumentTools oDocumentTools = new DocumentTools(ref oTools);
                        frmCopyComplete frm;
                        // Option 3 skips every follow-up action; any value not listed shows
                        // frmCopyComplete, with iIndexID fixed at 0.
                        switch (iCopyOption)
                        {
                            case 0:
                                frm = new frmCopyComplete(ref oTools, iIndexID, sTargetPath);
                                frm.ShowDialog();
                                break;
                            case 1:
                                oDocumentTools.OpenFile(sTargetPath, ref rsErr);
                                break;
                            case 2:
                                oDocumentTools.OpenFolder(sTargetPath);
                                break;
                            case 3:
                                break;
                            default:
                                frm = new frmCopyComplete(ref oTools, iIndexID, sTargetPath);
                                frm.ShowDialog();
                                break;
                        }

                    }
                }
                catch (Exception e)
                {
                    rsErr = e.Message;
                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                    }
                    catch { }
                    return Return_Val;
                }
            }

            // Reached after a completed copy or after the user cancelled the dialog, so 1 alone
            // does not mean a file was written.
            Return_Val = 1;
            return Return_Val;
        }
        #endregion
    }
}
