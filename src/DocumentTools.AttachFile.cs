/*
 * Attaches a file to a linked object as an associated document, and separately counts transmittal
 * links for a set of document ids. Add_Associated reads the association settings from the first
 * row of the caller's DataSet, checks them, and picks or checks the file. It then copies the file
 * to a temp location, uploads it, and fills the gateway's association schema for AddAssoDocument.
 * Finally it writes the new ids and audit fields back into the caller's row and raises a
 * replication request. CheckDocumetInTransmittal turns the IDOC_ID column into a comma-separated
 * id list and runs one grouped query over the transmittal tables.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Graphics;

using System.IO;
using System.Data;
using Shared;

using Nucleus_GateWay;
using FileManager;
using RevisionManagement;
using CustomProperties; 



namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Returns 1 on success or when the user cancels the file dialog, and -1 on any failure,
        /// usually with rsErr set. roDs must hold the association row in Tables[0].Rows[0], and may
        /// hold comment rows in Tables[1]. On success that same row is updated in place with the
        /// new ids.
        /// </summary>
        public int Add_Associated(string vsAssociatedFilePath, ref DataSet roDs, ref string rsErr)
        {
            bool lbReturn = false;
            string lsIfileLocAbsolute = string.Empty;
            string lsTempFolderAbsolute = string.Empty;

            int liRetVal = -1;
            int liRetValue = -1;
            int liRetValDig = -1;
            int liDocId = 0;
            int liAssoId = 0;
            int liVolID =0;
            string liINTRevNo = "0";
            int liVerNo = 0;
            int liObjId = 0;
            int liRevId = 0;
            string lsAssoPurpose = string.Empty;
            int liRevisionNo = 0;
            int liRunId = 0;
            int liRoutingId = 0;
            int liRoutingSubId = 0;
            int liAutoAttach = -1;
            int liFolderType = -1;
            int LiVolFolderId = 0;
            string lsDescription;
            string lsCurrentDate = "";
            string lsFileName = "";
            string lsSourceFileName = string.Empty;
            string lsNativeFileURL = "";
            string lsFileURL = string.Empty;
            string lsRefNo = string.Empty;
            string lsFileType = string.Empty;
            string[] strArr = new string[1];
            string[] strArrFiles = new string[1];
            FileStream fs = null;
            Nucleus_GateWay.cDocument oNucAddDoc;
            Nucleus_GateWay.cFileManager oCFM;
            string lsErrMsg = string.Empty;
            string lsFilePath = string.Empty;
            DataSet lDsAssoDoc = null;
            DataRow lDrAssoDoc = null;

            // sFileText keeps the path exactly as the caller passed it, before any dialog replaces
            // it.
            sFileText = vsAssociatedFilePath;

            // These checks run in order and stop at the first failure, each with its own message
            // code. This is why the later code can index Tables[0].Rows[0] and its columns
            // directly.
            if (roDs == null)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020101, true);
                goto EndProc;
            }
            else if (roDs.Tables.Count == 0)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020102, true);
                goto EndProc;
            }
            else if (roDs.Tables[0].Rows.Count == 0)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020103, true);
                goto EndProc;
            }
            else if (roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString().Equals(""))
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5393"), 2020104, true);
                goto EndProc;
            }
            
            // This parse and the one in the LINK_OBJECT_ID check sit outside any try block, so a
            // non-numeric ASSOCIATION_TYPE or LINK_OBJECT_ID throws out to the caller instead of
            // setting rsErr.
            liFolderType = System.Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());

            if (roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString().Equals(""))
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6372"), 2020105, true);
                goto EndProc;
            }
            else if (System.Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString()) == 0)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6373"), 2020106, true);
                goto EndProc;
            }
            else if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Equals(""))
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6375"), 2020107, true);
                goto EndProc;
            }

            // A blank or whitespace-only path makes the user pick a single existing file.
            // Cancelling returns 1 without setting rsErr.
            if (vsAssociatedFilePath.Trim().Equals(""))
            {
                OpenFileDialog lOfOpenDlg = new OpenFileDialog();
                lOfOpenDlg.RestoreDirectory = true;
                lOfOpenDlg.CheckFileExists = true;
                lOfOpenDlg.Multiselect = false;
                if (lOfOpenDlg.ShowDialog() == DialogResult.Cancel) { liRetVal = 1; goto EndProc; }
                vsAssociatedFilePath = lOfOpenDlg.FileName;
                // sFileText takes the chosen path only when the caller passed an empty string. A
                // whitespace-only argument leaves sFileText as that whitespace.
                if (sFileText.Length < 1) sFileText = vsAssociatedFilePath;
            }
            
            if (!File.Exists(vsAssociatedFilePath))
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6996"), 2020108, true);
                goto EndProc;
            }
            lsFileName = Path.GetFileName(vsAssociatedFilePath);
            // File names longer than 200 characters, counting the extension, are rejected before
            // any copying or upload.
            if (lsFileName.Length > 200)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3832"), 702023, true);
                goto EndProc;
            }

            try
            {
                FileStream lFS = null;
                // Opening the file for reading checks that it can be read and that it is not
                // empty. A zero-length file ends the method with an error.
                lFS = File.OpenRead(vsAssociatedFilePath);
                if (lFS != null)
                {
                    if (lFS.Length == 0)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4562"), 702023, true);
                        lFS.Close();
                        goto EndProc;
                    }
                }
                if (lFS != null)
                {
                    lFS.Close();
                    lFS.Dispose();
                    lFS = null;
                }


            }
            catch (System.Exception Ex)
            {
                // If the file cannot be opened, the user chooses: No ends the method with -1, and
                // Yes carries on with the copy and upload anyway.
                if (System.Windows.Forms.MessageBox.Show(
                       oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3821"), 706005, true),
                       oTools.ApplicationName, MessageBoxButtons.YesNo,
                       MessageBoxIcon.Exclamation)
                       == System.Windows.Forms.DialogResult.No)
                {
                    goto EndProc;
                }
            }


            try
            {
                // CopyFiletoTemp fills lsIfileLocAbsolute, the temp copy that UploadFile sends on.
                // An exception here logs the error and ends the method.
                liRetValue = CopyFiletoTemp(ref lbReturn,ref lsIfileLocAbsolute,ref lsTempFolderAbsolute );
            }
            catch (Exception Ex)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_5845");
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "DocumentTools ", "", "Document");
                }
                catch
                {

                }
                goto EndProc;
            }

            // Get Server Date
            liRetValue = oTools.GetDate(ref lsCurrentDate, ref rsErr);
            // A failed date lookup sets rsErr and ends the method before the conversion on the
            // next line.
            if (liRetValue != 1)
            {
                rsErr = WMsg.MsgManager.GetMessage("M_6009");
                goto EndProc;
            }
            // The server date is turned into a fixed en-US "yyyy/MM/dd HH:mm" string, so seconds
            // are dropped: 14:07:33 becomes 14:07. That string is parsed back later for CREATED_ON
            // and LAST_EDITED_ON.
            lsCurrentDate = System.Convert.ToDateTime(lsCurrentDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));



            try
            {
                int liFileID = -1;
                FileManager.FileManager lofm = new FileManager.FileManager(ref oTools);
                oCFM = new Nucleus_GateWay.cFileManager(ref oTools);

                // The upload returns the URL of the stored copy, which is sent as TEMP_FILE_URL. A
                // non-1 result is raised as an exception and handled by the catch below.
                if (oCFM.UploadFile(lsIfileLocAbsolute, ref lsNativeFileURL, ref LiVolFolderId, ref rsErr) != 1)
                    throw new Exception(rsErr);

                #region " Binding Input DataSet to Gateway Schema"

                // liDocId holds the association type for now. It is used as ASSO_TYPE and for the
                // share type, then replaced by the new DOC_ID_ASSO after AddAssoDocument.
                liDocId = System.Convert.ToInt32((roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"]).ToString());                
                // The internal revision column is read twice: as the string liINTRevNo, and as the
                // integer liRevId that becomes MAIN_DOC_REV_NO. A DBNull value gives "0" and 0.
                liINTRevNo = roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"] == DBNull.Value ? "0" : (roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"]).ToString();
                liVerNo = roDs.Tables[0].Rows[0]["ASSO_VER_NO"] == DBNull.Value ? 0 : System.Convert.ToInt32((roDs.Tables[0].Rows[0]["ASSO_VER_NO"]).ToString());
                liObjId = System.Convert.ToInt32((roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"]).ToString());
                liRevId = roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"] == DBNull.Value ? 0 : System.Convert.ToInt32((roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"]).ToString());
                lsAssoPurpose = roDs.Tables[0].Rows[0]["ASSOC_PURPOSE"] == string.Empty ? lsAssoPurpose : (roDs.Tables[0].Rows[0]["ASSOC_PURPOSE"]).ToString();
                liRevisionNo = roDs.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"] == DBNull.Value ? 0 : System.Convert.ToInt32((roDs.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"]).ToString());
                liRunId = roDs.Tables[0].Rows[0]["RUN_ID"] == DBNull.Value ? 0 : System.Convert.ToInt32((roDs.Tables[0].Rows[0]["RUN_ID"]).ToString());
                liRoutingId = roDs.Tables[0].Rows[0]["ROUTING_ID"] == DBNull.Value ? 0 : System.Convert.ToInt32((roDs.Tables[0].Rows[0]["ROUTING_ID"]).ToString());
                liRoutingSubId = roDs.Tables[0].Rows[0]["ROUTING_SUB_ID"] == DBNull.Value ? 0 : System.Convert.ToInt32((roDs.Tables[0].Rows[0]["ROUTING_SUB_ID"]).ToString());
                liAutoAttach = roDs.Tables[0].Rows[0]["AUTO_ATTACH"] == DBNull.Value ? 0 : System.Convert.ToInt32((roDs.Tables[0].Rows[0]["AUTO_ATTACH"]).ToString());

                lsDescription = roDs.Tables[0].Rows[0]["DESCRIPTION"] == string.Empty ? lsAssoPurpose : (roDs.Tables[0].Rows[0]["DESCRIPTION"]).ToString();
                
                oNucAddDoc = new cDocument(ref oTools);

                if (oNucAddDoc.GetSchemaAddAssoDocument(ref lDsAssoDoc, ref lsErrMsg) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(lsErrMsg);
                }

                // The INPUT_MAIN row names the document being attached to and its revision. Every
                // row built here uses PROCESS_ID 1 in all three tables.
                lDrAssoDoc = lDsAssoDoc.Tables["INPUT_MAIN"].NewRow();

                lDrAssoDoc["PROCESS_ID"] = 1;
                lDrAssoDoc["MAIN_DOC_ID"] = liObjId;
                lDrAssoDoc["MAIN_DOC_REV_NO"] = liRevId;

                lDsAssoDoc.Tables["INPUT_MAIN"].Rows.Add(lDrAssoDoc);
                lDsAssoDoc.AcceptChanges();

                lDrAssoDoc = lDsAssoDoc.Tables["INPUT_DOC_ATTACHMENTS"].NewRow();

                lDrAssoDoc["PROCESS_ID"] = 1;
                lDrAssoDoc["ASSO_TYPE"] = liDocId;
                // The share type is looked up from the association type, because liDocId still
                // holds ASSOCIATION_TYPE at this point.
                lDrAssoDoc["SHARE_TYPE"] = oTools.GetDefaultCommentShareType(liDocId);
                lDrAssoDoc["FILE_NAME"] = lsFileName;
                if (lsFileName.Length > 0)
                {
                    string lsOriginalFileName = string.Empty;
                    string lsFileExt = string.Empty;
                    // Only the file type output is used. The original name and extension from
                    // GetOriginalFileName are discarded.
                    GetOriginalFileName(lsFileName, out lsOriginalFileName, out lsFileType, out lsFileExt);
                }
                lDrAssoDoc["FILE_TYPE"] = lsFileType;
                // FILE_ID goes in as -1. The real file id is read back from this same row after
                // AddAssoDocument runs.
                lDrAssoDoc["FILE_ID"] = liFileID;
                lDrAssoDoc["TEMP_FILE_URL"] = lsNativeFileURL;
                lDrAssoDoc["SOURCE_LOCATION"] = vsAssociatedFilePath;
                // DESCRIPTION is copied straight from the caller's row as text, not from
                // lsDescription.
                lDrAssoDoc["DESCRIPTION"] = roDs.Tables[0].Rows[0]["DESCRIPTION"].ToString();
               
                lDrAssoDoc["ASSO_PURPOSE"] = lsAssoPurpose;
                lDrAssoDoc["RUN_ID"] = liRunId;
                lDrAssoDoc["ROUTING_ID"] = liRoutingId;
                lDrAssoDoc["ROUTING_SUB_ID"] = liRoutingSubId;
                lDrAssoDoc["AUTO_ATTACH"] = liAutoAttach;      

                lDsAssoDoc.Tables["INPUT_DOC_ATTACHMENTS"].Rows.Add(lDrAssoDoc);
                lDsAssoDoc.AcceptChanges();

                // Binding Comments to INPUT_DOC_ANNOT_COMMENTS

                if (roDs != null)
                {
                    if (roDs.Tables.Count > 1)
                    {
                        if (roDs.Tables[1].Rows.Count > 0)
                        {
                            // Each row of the caller's second table becomes one comment row,
                            // carrying only COMMENT_TEXT and TITLE. Without a second table, or
                            // with an empty one, no comments are sent.
                            for (int lix = 0; lix < roDs.Tables[1].Rows.Count; lix++)
                            {
                                lDrAssoDoc = lDsAssoDoc.Tables["INPUT_DOC_ANNOT_COMMENTS"].NewRow();                                
                                lDrAssoDoc["PROCESS_ID"] = 1;
                                lDrAssoDoc["COMMENT_TEXT"] = roDs.Tables[1].Rows[lix]["COMMENT_TEXT"].ToString();
                                lDrAssoDoc["TITLE"] = roDs.Tables[1].Rows[lix]["TITLE"].ToString();
                                lDsAssoDoc.Tables["INPUT_DOC_ANNOT_COMMENTS"].Rows.Add(lDrAssoDoc);
                                lDsAssoDoc.AcceptChanges();
                            }
                        }
                    }
                }


                #endregion

                // AddAssoDocument takes the schema DataSet by ref. The ids it assigns are then
                // read from the first INPUT_DOC_ATTACHMENTS row.
                if (oNucAddDoc.AddAssoDocument(ref lDsAssoDoc, ref lsErrMsg) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(lsErrMsg);
                }                
                
                // TryParse leaves 0 when a value is not a number: a DBNull DOC_ID_ASSO gives ""
                // and so liDocId becomes 0. That 0 is then written back to the caller.
                int.TryParse(lDsAssoDoc.Tables["INPUT_DOC_ATTACHMENTS"].Rows[0]["DOC_ID_ASSO"].ToString(), out liDocId);
                int.TryParse(lDsAssoDoc.Tables["INPUT_DOC_ATTACHMENTS"].Rows[0]["FILE_ID"].ToString(), out liFileID);
                int.TryParse(lDsAssoDoc.Tables["INPUT_DOC_ATTACHMENTS"].Rows[0]["ASSO_ID"].ToString(), out liAssoId);
                // The new ids, the file name, and the login and server time as creator and last
                // editor are stored into the caller's row. AcceptChanges then clears its modified
                // state.
                roDs.Tables[0].Rows[0]["DOC_ID_ASSO"] = liDocId;
                roDs.Tables[0].Rows[0]["ASSO_ID"] = liAssoId;
                roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"] = lsFileName;
                roDs.Tables[0].Rows[0]["FILE_ID"] = liFileID;
                roDs.Tables[0].Rows[0]["CREATED_BY"] = oTools.LoginName;
                roDs.Tables[0].Rows[0]["CREATED_ON"] = System.Convert.ToDateTime(lsCurrentDate);
                roDs.Tables[0].Rows[0]["LAST_EDITED_BY"] = oTools.LoginName;
                roDs.Tables[0].Rows[0]["LAST_EDITED_ON"] = System.Convert.ToDateTime(lsCurrentDate);
                roDs.AcceptChanges();

                lsTempFolderAbsolute = string.Empty;
                lsIfileLocAbsolute = string.Empty;
                lsRefNo = string.Empty;
                lsFileURL = string.Empty;
        
                // A LINK_OBJECT_TYPE of "12" raises replication by file id alone. Every other type
                // passes the linked object id to CheckAndRaiseReplicationRequest.
                if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("12"))
                {
                    liRetValDig = lofm.RaiseReplicationRequestWithoutProjectRef(liFileID, vsAssociatedFilePath, ref lsRefNo);
                }
                else
                {
                    liRetValDig = lofm.CheckAndRaiseReplicationRequest(liObjId, liFileID, true, false, vsAssociatedFilePath, -1, ref lsRefNo);
                }

                // A -1 here ends with a -1 return and no new rsErr, even though the association is
                // already stored and roDs already updated.
                if (liRetValDig == -1)
                {
                    goto EndProc;
                }
           }
            catch (Exception Ex)
            {
                // Any upload, schema or gateway failure lands here. Its message becomes rsErr and
                // it is logged, and a failure in the logging itself is ignored.
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {

                }
                goto EndProc;
            }


            // Reached only when every step above succeeded.
            liRetVal = 1;
            
        // The single exit point for all the checks and failures above. liRetVal stays -1 unless it
        // was set to 1 for a cancel or a success.
        EndProc:
            return liRetVal;
        }
        /// <summary>
        /// Returns GetData's result, or -1 if an exception is caught. On success oDsTransLinkedDocs
        /// holds one row per IDOC_ID with its count in IS_TRANSMITTALS.
        /// </summary>
        public int CheckDocumetInTransmittal(DataSet oDsiDocIds, ref DataSet oDsTransLinkedDocs,ref string rsErr)
        {
            int liRetVal = -1;
            string [] lsSql = new string[1];
            string lsDocIds = string.Empty;
            StringBuilder lsSb = new StringBuilder();
            try
            {
               
                if (oDsiDocIds != null && oDsiDocIds.Tables.Count > 0)
                {
                    if (oDsiDocIds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in oDsiDocIds.Tables[0].Rows)
                        {
                            long liIdocId;
                            // Rows whose IDOC_ID is not a whole number are skipped. Invariant
                            // formatting keeps each id as plain digits, with no group separators.
                            if (long.TryParse(dr["IDOC_ID"].ToString(), out liIdocId))
                                lsSb.Append(liIdocId.ToString(CultureInfo.InvariantCulture) + ",");
                            
                        }
                        if (lsSb.Length > 0)
                            lsDocIds = lsSb.ToString().Substring(0, lsSb.Length - 1);
                    }
                }
                // The ids are placed in the IN list, and the count covers only transmittals whose
                // TRANS_STATUS is 0. The filter on B.IDOC_ID in the WHERE clause keeps only rows
                // that matched in TRANS_DOC_DET.
                lsSql[0] = @"*,  SELECT  COUNT(A.TRANS_ID) IS_TRANSMITTALS, B.IDOC_ID   from TRANSMITTAL_MST A LEFT JOIN TRANS_DOC_DET B ON A.TRANS_ID=B.TRANS_ID WHERE A.TRANS_STATUS=0 AND B.IDOC_ID IN ( " + lsDocIds + " )  group BY   IDOC_ID ";
                liRetVal = oTools.GetData(oTools.Native, lsSql, ref oDsTransLinkedDocs, ref rsErr);
                if (liRetVal == 1)
                {
                    // If GetData succeeds but returns no tables, rsErr is set while liRetVal stays
                    // 1.
                    if (oDsTransLinkedDocs != null && oDsTransLinkedDocs.Tables.Count > 0)
                    {
                        liRetVal = 1;
                    }
                    else
                        rsErr = WMsg.MsgManager.GetMessage("M_7238");
                }
            }
            catch (Exception Ex)
            {
                // Exceptions are not rethrown. rsErr gets the message, logging is tried, and -1 is
                // returned.
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, " ", "DocumentTools", " Document");
                }
                catch
                {

                }
            }
            return liRetVal;
        }
    }
}
