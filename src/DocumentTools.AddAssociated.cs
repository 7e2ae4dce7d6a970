/*
 * Records an association between a file and another object as one row in DOC_INFO_ASSO, then
 * writes the generated ids and audit values back into the caller's DataSet. One Add_Associated
 * overload takes a file that is already stored under a FileID. The other takes a path, or asks the
 * user for one, checks the extension and size, and stores the file through FileManager before
 * inserting. After a successful insert it also writes an audit log entry and raises a replication
 * request. Both overloads validate row 0 of table 0 in the same order, fetch the server date,
 * reserve a new id through Get_NextDocumentObjectID, insert, request a PDF, update and accept the
 * row, and recalculate status for four association types when LINK_OBJECT_TYPE is 0. The path
 * overload shares the class fields sFileText and oFileStreams with CopyFiletoTemp, so sFileText
 * must be set before that helper runs.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Data;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraGrid.Views.Tile;
using Shared;
using System.Globalization;
using FileManager;

namespace Utilities
{
	public partial class DocumentTools 
	{
        /// <summary>
        /// Inserts an association row for a file already stored under FileID. Only row 0 of table 0
        /// in roDs is read; its columns supply the link details, and on success the same row
        /// receives the new DOC_ID_ASSO, FILE_ID and audit values. sOriginalFileName is used only
        /// when that row's ORIGINAL_F_NAME is DBNull. Returns 1 on success and -1 otherwise, with
        /// the message in rsErr.
        /// </summary>
        public int Add_Associated(int FileID, string sOriginalFileName, ref DataSet roDs, ref string rsErr)
        {
            // iRet holds each helper's status. iReturn is the method's result and becomes 1 only
            // after every step has passed, so any jump to TheExit returns -1.
            int iRet = -1;
            int iReturn = -1;
            // Filled by Get_NextDocumentObjectID. The same value goes into the insert as
            // DOC_ID_ASSO and is written back into the caller's row.
            int iAssociativeId = 0;
            int iInceteadOf;

            // These -1 defaults are all overwritten before the insert is built. Optional columns
            // that hold DBNull become 0 rather than -1.
            int lAssociationType = -1;
            int lVersionNo = -1;
            int lLinkObjectId = -1;
            int lLinkObjectInternalRevNo = -1;
            int lLinkObjectVersionNo = -1;
            int lRunId = -1;
            int lRoutingId = -1;
            int lRoutingSubId = -1;
            string sAssoPurpose = string.Empty;

            string sDate = "";
            // ExecuteSQL takes arrays of statements and errors, so a one-element batch carries the
            // single insert.
            string[] asSql = new string[1];
            string[] asErr = new string[1];

            // Validation chain: each check runs only when the ones before it passed. The first
            // failure sets rsErr and leaves iReturn at -1. Each failure pairs a message key with
            // its own numeric code for GetMessage.
            if (roDs == null)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020101, true);
            }
            else if (roDs.Tables.Count == 0)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020102, true);
            }
            else if (roDs.Tables[0].Rows.Count == 0)
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020103, true);
            }
            else if (roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString().Equals(""))
            {
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5393"), 2020104, true);
            }
            else
            {
                // This conversion sits outside any try block, so a non-numeric ASSOCIATION_TYPE
                // throws FormatException straight to the caller instead of producing an rsErr
                // message.
                iInceteadOf = Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
                if (roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6372"), 2020105, true);
                }
                else if (Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString()) == 0)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6373"), 2020106, true);
                }
                else if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Equals(""))
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6375"), 2020107, true);
                }
                else
                {
                        // GetDate fills sDate with the server time as text. On failure the
                        // helper's message is replaced by M_6009, and control falls through to
                        // TheExit with iReturn still -1.
                        iRet = oTools.GetDate(ref sDate, ref rsErr);
                        if (!(iRet == 1))
                        {
                            rsErr = WMsg.MsgManager.GetMessage("M_6009");
                        }
                        else
                        {
                        // Parses the server text with the current culture, then reformats it to
                        // minutes. Seconds are dropped, so 14:07:33 is stored as 14:07. The en-US
                        // culture makes the '/' date separator in the pattern come out as '/'.
                        sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", (IFormatProvider)CultureInfo.CreateSpecificCulture("en-US"));
                        try
                        {
                            // The new id is reserved before anything is inserted. A non-1 status
                            // exits with whatever message Get_NextDocumentObjectID put in rsErr.
                            iRet = Get_NextDocumentObjectID(ref iAssociativeId, ref rsErr);
                            if (!(iRet == 1))
                            {
                                goto TheExit;
                            }
                        }
                        catch (Exception exc)
                        {
                            // The exception message becomes rsErr. Logging is wrapped in an empty
                            // catch so that a failing ErrorLog cannot replace that message or
                            // escape the method.
                            rsErr = exc.Message;
                            try
                            {
                                oTools.ErrorLog(exc.ToString(), exc.Message, "", "DocumentTools", "Utilities");
                            }
                            catch { }
                            goto TheExit;
                        }
                        // Everything from here through the status recalculation shares one catch.
                        // Any exception, including a bad Int32 conversion, is logged and the
                        // method returns -1.
                        try
                        {
                            // Based on Association Type.
                            lAssociationType = System.Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
                            // Pattern for the optional numeric columns: DBNull becomes 0, and any
                            // other value must parse as Int32 or the catch below runs.
                            lVersionNo = roDs.Tables[0].Rows[0]["ASSO_VER_NO"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSO_VER_NO"].ToString());
                            lLinkObjectId = System.Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());
                            lLinkObjectInternalRevNo = roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"].ToString());
                            sAssoPurpose = (roDs.Tables[0].Rows[0]["ASSOC_PURPOSE"] == (object)string.Empty ? sAssoPurpose : roDs.Tables[0].Rows[0]["ASSOC_PURPOSE"].ToString());
                            lLinkObjectVersionNo = roDs.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"].ToString());
                            lRunId = roDs.Tables[0].Rows[0]["RUN_ID"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["RUN_ID"].ToString());
                            lRoutingId = roDs.Tables[0].Rows[0]["ROUTING_ID"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["ROUTING_ID"].ToString());
                            lRoutingSubId = roDs.Tables[0].Rows[0]["ROUTING_SUB_ID"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["ROUTING_SUB_ID"].ToString());
                            // The DataSet's file name takes priority over the parameter. The
                            // chosen value is written back into the row after the insert succeeds.
                            sOriginalFileName = roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"] == System.DBNull.Value ? sOriginalFileName : roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                            // Seventeen columns are matched by position to seventeen values, so
                            // both lists must change together. Text values go inside N'...'
                            // literals after passing through CompileSQL. LINK_OBJECT_TYPE is
                            // converted to int and then inserted as quoted text. CREATED_ON and
                            // LAST_EDITED_ON receive the same minute-precision sDate string.
                            asSql[0] =
								"Insert into DOC_INFO_ASSO " +
                                "(DOC_ID_ASSO, ASSOCIATION_TYPE,   ASSO_VER_NO, LINK_OBJECT_ID, LINK_OBJECT_TYPE, LINK_OBJECT_INT_REV_NO, LINK_OBJECT_VER_NO, RUN_ID, ROUTING_ID, ROUTING_SUB_ID, DESCRIPTION,   FILE_ID,   CREATED_BY, CREATED_ON, LAST_EDITED_BY, LAST_EDITED_ON,ASSOC_PURPOSE) " +
                                "Values" +
                                "(" + iAssociativeId.ToString() + ", " + lAssociationType.ToString() + ", " + lVersionNo.ToString() + ", " +
                                      lLinkObjectId.ToString() + ", N'" +
                                      Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString()).ToString() + "', " +
                                      lLinkObjectInternalRevNo.ToString() + ", " + lLinkObjectVersionNo.ToString() + ", " +
                                      lRunId.ToString() + ", " + lRoutingId.ToString() + ", " + lRoutingSubId.ToString() + ", N'" +
                                      oTools.CompileSQL(roDs.Tables[0].Rows[0]["DESCRIPTION"].ToString()) + "', " +
                                      FileID.ToString() + ", N'" +
                                      oTools.CompileSQL(oTools.LoginName) + "',  N'" +
                                      sDate + "', N'" +
                                      oTools.CompileSQL(oTools.LoginName) + "',  N'" +
									  sDate + "',N'" + oTools.CompileSQL(sAssoPurpose) + "')";


                            // Runs the batch against oTools.Native. On a non-1 status the method
                            // exits before touching the DataSet, so the local row changes only
                            // after the insert has succeeded.
                            iRet = oTools.ExecuteSQL(oTools.Native, asSql, ref asErr, ref rsErr);
                            if (!(iRet == 1))
                            {
                                goto TheExit;
                            }
                            else
                            {
                                // A PDF is requested for FileID only after the insert has
                                // succeeded. Its status is not examined, so it does not change the
                                // method's result.
                                oTools.CreatePDFRequest(FileID, 1, ref rsErr);
                            }
                            // We populate the details that we sucessfully saved the Document. The Associate ID needs
                            // to be populated so that the external application can clearly identify the saved Assoc and
                            // then attach that with external application Routings Etc.


                            // Now the Save is successful....
                            // There are some system ficats that must be inserted back into the dataset. These fields will help the user
                            // to manipulate his data locally and continue working with internal details without having a refresh.

                            // From this onwards we do a local update...
                            roDs.Tables[0].Rows[0]["DOC_ID_ASSO"] = iAssociativeId;
                            // These values copy the stored record into the caller's row. The two
                            // date columns get the minute-truncated server time, parsed back into
                            // a DateTime.
                            roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"] = sOriginalFileName;
                                roDs.Tables[0].Rows[0]["FILE_ID"] = FileID;
                                roDs.Tables[0].Rows[0]["CREATED_BY"] = oTools.LoginName;
                                roDs.Tables[0].Rows[0]["CREATED_ON"] = Convert.ToDateTime(sDate);
                                roDs.Tables[0].Rows[0]["LAST_EDITED_BY"] = oTools.LoginName;
                                roDs.Tables[0].Rows[0]["LAST_EDITED_ON"] = Convert.ToDateTime(sDate);
                            // AcceptChanges marks the written-back values as original, so later
                            // DataSet operations on this row do not treat them as pending edits.
                            roDs.AcceptChanges();

                            // Recalculation only happens when LINK_OBJECT_TYPE is 0 (a document) and the
                            // type is one of the four content associations. Any other type leaves
                            // the status unchanged.
                            if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
                            {
                                //Recalculate the association status.
                                switch (lAssociationType)
                                {
                                    // All four case labels share one body. Any other association
                                    // type reaches the default and leaves the status alone.
                                    case ((int)NucleusEnumerators.Document.Association.Attachment):
                                    case ((int)NucleusEnumerators.Document.Association.Specter):
                                    case ((int)NucleusEnumerators.Document.Association.Comment):
                                    case ((int)NucleusEnumerators.Document.Association.Markup):
                                        // The link object's id and internal revision number select
                                        // the record whose status is recalculated. Its return
                                        // value is not checked.
                                        ReCalulateAssociationStatus(lLinkObjectId, lLinkObjectInternalRevNo, ref rsErr);
                                        break;
                                    default:
                                        break;
                                }
                            }

                        }
                        catch (Exception exc)
                        {
                            rsErr = exc.Message;
                            try
                            {
                                oTools.ErrorLog(exc.ToString(), exc.Message, "", "DocumentTools", "Utilities");
                            }
                            catch { }
                            goto TheExit;
                        }
                        // Reached only when no earlier step jumped to TheExit, so this is the only
                        // place where success is recorded.
                        iReturn = 1;
                        }
                    }
                }
            

        // Every early exit lands here. The method returns 1 only if the success assignment above
        // has run; otherwise it returns -1.
        TheExit:



            return (iReturn);
        }

        #region Document Storage System related Functions
        /// <summary>
        /// Works on the class field sFileText rather than on a parameter. When oTools.CanWrite says
        /// the path is not writable, the file is copied to the system temp folder; bCopiedToTemp
        /// becomes true and sCopiedOutPath points at the copy. An empty sFileText leaves everything
        /// untouched and still returns 1. Any exception returns -1, and rsErr is not written here.
        /// </summary>
        private int CopyFiletoTemp(ref bool bCopiedToTemp, ref string sCopiedOutPath, ref string rsErr)
        {
            string sFileName = string.Empty;
            string sFilePath = string.Empty;
            System.IO.FileStream oFileStreams = null;

            try
            {
                // sCopiedOutPath is overwritten only when sFileText has content. Otherwise the
                // caller's value decides whether the block below runs at all.
                if (sFileText.Length > 0)
                {
                    sCopiedOutPath = sFileText.Trim();
                    sFileName = Path.GetFileName(sFileText.ToString());
                }
                if (sCopiedOutPath.Length > 0)
                {
                    // CanWrite also fills sFilePath. When the copy helper returns -1, the text in
                    // sFilePath becomes the exception message, and the catch turns it into -1.
                    if (!oTools.CanWrite(sCopiedOutPath, ref sFilePath))
                    {
                        // The copy helper updates sCopiedOutPath by ref, so the OpenRead that
                        // follows opens the temp copy and not the original.
                        if (oTools.CopyFileToSystemTempFolder(ref sCopiedOutPath, sFileName, ref sFilePath) == -1)
                            throw new Exception(sFilePath);
                        oFileStreams = File.OpenRead(sCopiedOutPath);
                        bCopiedToTemp = true;
                    }
                    else
                        oFileStreams = File.OpenRead(sFileText);

                    // Opening and measuring the stream proves the file is readable and not empty.
                    // A zero-length file throws with M_4562 and ends in -1, and the stream is
                    // closed straight after the check.
                    if (oFileStreams.Length == 0)
                        throw new Exception(WMsg.MsgManager.GetMessage("M_4562"));
                    if (oFileStreams != null)
                    {
                        oFileStreams.Close();
                        oFileStreams.Dispose();
                        oFileStreams = null;
                    }

                }
                return 1;
            }
            catch (Exception Ex)
            { return -1; }
            finally
            {
            }
        }

        #endregion Document Storage System related Functions
		/// <summary>
		/// Adds an association for a file on disk. An empty vsAssociatedFilePath opens a file
		/// dialog instead. The file is stored through FileManager, and the new FileID goes into
		/// both the insert and the row. bForCN makes the file be stored as CatalogueDocument.
		/// Otherwise Comment and Markup associations map to their own document types, and any other
		/// association type leaves iDocumentTypeID at -1, which is passed as that enum value.
		/// Returns 1 on success and -1 otherwise.
		/// </summary>
		public int Add_Associated(string vsAssociatedFilePath, ref DataSet roDs, bool bForCN, ref string rsErr)
		{
			bool blnCopiedFile = false;
			string sCopiedFilePath = string.Empty;
			string sCopyErr = string.Empty;
			string sDate = "";
			int iCopyRet = -1;
			int iRet = -1;
			int iReturn = -1;
			int iAssociativeId = 0;
			int iInceteadOf;
			string FileNameGrid;
			string[] asSql = new string[1];
			string[] asErr = new string[1];
			// sFileText is set before anything else so that CopyFiletoTemp, called later, reads
			// this path.
			sFileText=vsAssociatedFilePath;
			int lAssociationType = -1;
			int lVersionNo = -1;
			int lLinkObjectId = -1;
			int lLinkObjectType = -1;
			int lLinkObjectInternalRevNo = -1;
			int lLinkObjectVersionNo = -1;
			int lRunId = -1;
			int lRoutingId = -1;
			int lRoutingSubId = -1;
			string sAssoPurpose = string.Empty;
			// Same validation chain, messages and codes as the FileID overload. Each check runs
			// only if the ones before it passed.
			if (roDs == null)
			{
				rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020101, true);
			}
			else if (roDs.Tables.Count == 0)
			{
				rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020102, true);
			}
			else if (roDs.Tables[0].Rows.Count == 0)
			{
				rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020103, true);
			}
			else if (roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString().Equals(""))
			{
				rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5393"), 2020104, true);
			}
			else
			{
				iInceteadOf = Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());

				if (roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString().Equals(""))
				{
					rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6372"), 2020105, true);
				}
				else if (Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString()) == 0)
				{
					rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6373"), 2020106, true);
				}
				else if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Equals(""))
				{
					rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6375"), 2020107, true);
				}
				else
				{
					// A path that is empty after trimming opens a single-select dialog that
					// requires the file to exist. Cancel sets M_2313 and exits with -1.
					if(vsAssociatedFilePath.Trim().Equals(""))
					{
						OpenFileDialog openFileDialog = new OpenFileDialog();
						openFileDialog.RestoreDirectory =true;
						openFileDialog.CheckFileExists = true;
						openFileDialog.Multiselect = false;
						if(openFileDialog.ShowDialog()==DialogResult.Cancel)
						{
							rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2313"), 2020105, true);
							iReturn=-1;
							goto TheExit;

						}
						// From here on the chosen file replaces the parameter for the existence
						// check, storage, the insert and replication.
						vsAssociatedFilePath=openFileDialog.FileName;
                        #region Start - Validate file extension against RestrictedFileTypes
                        // Builds a one-row FILE_TYPES table holding the path and its upper-cased
                        // extension. Path.GetExtension keeps the dot, so "report.pdf" gives
                        // ".PDF". ERROR and ERROR_INDEX are not set here. A result of -1 from
                        // GetRestrictedFileTypes exits without setting rsErr.
                        int iFileTypeValidationStatus = -1;
                        DataRow dr = null;
                        string sErrorMessage = string.Empty;
                        DataSet ds = new DataSet();
                        ds.Tables.Add("FILE_TYPES");
                        ds.Tables[0].Columns.Add(new DataColumn("PATH", typeof(string)));
                        ds.Tables[0].Columns.Add(new DataColumn("FILE_TYPE", typeof(string)));
                        ds.Tables[0].Columns.Add(new DataColumn("ERROR", typeof(string)));
                        ds.Tables[0].Columns.Add(new DataColumn("ERROR_INDEX", typeof(int)));
                        ds.AcceptChanges();
                        dr = null;
                        dr = ds.Tables[0].NewRow();
                        dr["PATH"] = openFileDialog.FileName;
                        dr["FILE_TYPE"] = Path.GetExtension(openFileDialog.FileName).ToUpper();
                        ds.Tables["FILE_TYPES"].Rows.Add(dr);
                        ds.Tables["FILE_TYPES"].AcceptChanges();
                        iFileTypeValidationStatus = oTools.GetRestrictedFileTypes(ds, ref sErrorMessage, false);
                        if (iFileTypeValidationStatus == -1)
                        {
                            iReturn = -1;
                            goto TheExit;
                        }
                        #endregion End - Validate file extension against RestrictedFileTypes

                        #region Start - Validate file size

                        string sFileSizeValidateError = string.Empty;
                        // FileInfo.Length is the size in bytes. Any status other than 1 is shown
                        // to the user in a message box instead of being put in rsErr, and the
                        // method returns -1.
                        FileInfo finfo = new System.IO.FileInfo(openFileDialog.FileName);
                        long fileSize = finfo.Length;

                        int iFileSizeValidationStatus = oTools.CheckFileSizeExceedsAllowedSize(fileSize, false, ref sFileSizeValidateError);
                        if (iFileSizeValidationStatus != 1)
                        {
                            System.Windows.Forms.MessageBox.Show(sFileSizeValidateError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            iReturn = -1;
                            goto TheExit;
                        }

                        #endregion End - Validate file size 


						// sFileText is replaced only when it is empty. A whitespace-only parameter
						// already gave it a length of at least 1, so it keeps that value.
						if (sFileText.Length<1) sFileText=vsAssociatedFilePath;
					}

					// This check applies both to a path passed in and to one picked in the dialog.
					// A missing file sets M_6996 and returns -1.
					if(!File.Exists(vsAssociatedFilePath))
					{
						rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6996"), 2020108, true);
					}
					else
					{
						FileNameGrid = Path.GetFileName(vsAssociatedFilePath);
						// Only the file name part, without folders, is measured. More than 200
						// characters is rejected with M_3832 before the file is opened.
						if (FileNameGrid.Length>200)
						{
							rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3832"), 702023, true);
						}
						else
						{
							try
							{
								// If the file cannot be opened, the user is asked whether to go
								// on. No exits with -1. Yes continues with oFileStreams left null,
								// which skips the empty-file check below.
								try
								{
									oFileStreams = null;
									oFileStreams = File.OpenRead(vsAssociatedFilePath);
								}
								catch (Exception Exc)
								{
									if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3821"), 706005, true), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
									{
										goto TheExit;
									}
								}
								iCopyRet = CopyFiletoTemp(ref blnCopiedFile, ref sCopiedFilePath, ref sCopyErr);
							}
							catch (Exception Exc)
							{
								// The outer catch covers the open prompt and CopyFiletoTemp. It
								// sets M_5845, logs the exception, and exits with -1.
								rsErr = WMsg.MsgManager.GetMessage("M_5845");
								try
								{
									oTools.ErrorLog(Exc.ToString(), Exc.Message, "DocumentTools ", "", "Document");
								}
								catch { }
								goto TheExit;
							}

							// Zero-length files are refused. oFileStreams is a class field; it is
							// cleared before the open above, so it is null when that open
							// failed.
							if (oFileStreams != null && oFileStreams.Length == 0)
							{
								rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4562"), 702023, true);
								oFileStreams.Close();
							}
							else
							{
								// The stream is closed here, before the server date, storage and
								// database steps, so the file is not held open while they run.
								if (oFileStreams != null)
								{ oFileStreams.Close(); }

								//Get host server time
								iRet = oTools.GetDate(ref sDate, ref rsErr);
								// A GetDate failure sets rsErr and stops the method before the
								// conversion that follows.
								if (!(iRet == 1))
								{
									rsErr = WMsg.MsgManager.GetMessage("M_6009");
									goto TheExit;
								}

								// Same minute-precision, en-US formatting as in the FileID
								// overload. Seconds are dropped before the value reaches both date
								// columns.
								sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", (IFormatProvider)CultureInfo.CreateSpecificCulture("en-US"));

								try
								{
									// Reserves the DOC_ID_ASSO value before the file is stored. A
									// failure exits with -1 and the callee's message.
									iRet = Get_NextDocumentObjectID(ref iAssociativeId, ref rsErr);
									if (!(iRet == 1))
									{
										goto TheExit;
									}
								}
								catch (Exception exc)
								{
									rsErr = exc.Message;
									try
									{
										oTools.ErrorLog(exc.ToString(), exc.Message, "", "DocumentTools", "Utilities");
									}
									catch { }
									goto TheExit;
								}

								try
								{
									int iDocumentTypeID=-1;
									// The document type only affects how FileManager stores the
									// file. The association type itself is read again below for
									// the insert.
									if(!bForCN)
									{
										// Based on Association Type.
										lAssociationType = Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
                                        switch (lAssociationType)
										{
											case (int)NucleusEnumerators.Document.Association.Comment:
												iDocumentTypeID = (int)NucleusEnumerators.Document.DocumentType.CommentDocument;
												break;
											case (int)NucleusEnumerators.Document.Association.Markup:
												iDocumentTypeID = (int)NucleusEnumerators.Document.DocumentType.MarkupDocument;
												break;

										}
									}
									else
									{
										iDocumentTypeID = (int)NucleusEnumerators.Document.DocumentType.CatalogueDocument;
									}
                                    int lFileID = -1;
                                    #region Start - DMS related code
                                    #region STORE FILE FIRST IN SERVER
                                    // FileManager is built over the shared oTools and reused later
                                    // for replication. Save fills lFileID. A result below 1 throws
                                    // with Save's message, the catch below handles it, and no
                                    // DOC_INFO_ASSO row is written.
                                    FileManager.FileManager oFileMgr = new FileManager.FileManager(ref oTools);

                                    if (oFileMgr.Save(ref lFileID, vsAssociatedFilePath, ref rsErr, false, (NucleusEnumerators.Document.DocumentType)iDocumentTypeID) < 1)
                                    {
                                        throw new Exception(rsErr);
                                    } 
                                    #endregion
                                    int iTempDocDurableId = 0;
                                    // Fills iTempDocDurableId from the NEXT_ASSO_ID counter in
                                    // CONFIG_DOC. That value becomes the ASSO_ID column, which
                                    // only this overload inserts.
                                    oTools.GetNextID("NEXT_ASSO_ID", "CONFIG_DOC", ref iTempDocDurableId, ref rsErr);

                                    // Read again because the bForCN branch above skipped reading
                                    // it, and the insert, logging and recalculation all need it.
                                    lAssociationType = Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
                                    lVersionNo = roDs.Tables[0].Rows[0]["ASSO_VER_NO"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSO_VER_NO"].ToString());
                                    lLinkObjectId = System.Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());
                                    // This overload parses LINK_OBJECT_TYPE once and inserts it as
                                    // an unquoted integer, unlike the quoted text used in the
                                    // FileID overload.
                                    lLinkObjectType = System.Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString());
                                    lLinkObjectInternalRevNo = roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"].ToString());
                                    sAssoPurpose = (roDs.Tables[0].Rows[0]["ASSOC_PURPOSE"] == (object)string.Empty ? sAssoPurpose : roDs.Tables[0].Rows[0]["ASSOC_PURPOSE"].ToString());
                                    lLinkObjectVersionNo = roDs.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"].ToString());
                                    lRunId = roDs.Tables[0].Rows[0]["RUN_ID"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["RUN_ID"].ToString());
                                    lRoutingId = roDs.Tables[0].Rows[0]["ROUTING_ID"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["ROUTING_ID"].ToString());
                                    lRoutingSubId = roDs.Tables[0].Rows[0]["ROUTING_SUB_ID"] == System.DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["ROUTING_SUB_ID"].ToString());
                                    // The DataSet's file name takes priority. The name taken from
                                    // the path is kept only when ORIGINAL_F_NAME is DBNull.
                                    FileNameGrid = roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"] == System.DBNull.Value ? FileNameGrid : roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

                                    // Eighteen columns are matched by position to eighteen values,
                                    // with ASSO_ID first. FILE_ID comes from the file just stored,
                                    // not from a parameter.
                                    asSql[0] =
                                        "Insert into DOC_INFO_ASSO " +
                                    "(ASSO_ID,DOC_ID_ASSO, ASSOCIATION_TYPE, ASSO_VER_NO, LINK_OBJECT_ID, LINK_OBJECT_TYPE, LINK_OBJECT_INT_REV_NO, LINK_OBJECT_VER_NO, RUN_ID, ROUTING_ID, ROUTING_SUB_ID, DESCRIPTION, FILE_ID, CREATED_BY, CREATED_ON, LAST_EDITED_BY, LAST_EDITED_ON,ASSOC_PURPOSE) " +
                                        "Values" +
                                        "(" + iTempDocDurableId.ToString() + "," + iAssociativeId.ToString() + ", " + lAssociationType.ToString() + ", " + lVersionNo.ToString() + ", " +
                                              lLinkObjectId.ToString() + ", " + lLinkObjectType.ToString() + ", " +
                                              lLinkObjectInternalRevNo.ToString() + ", " + lLinkObjectVersionNo.ToString() + ", " +
                                              lRunId.ToString() + ", " + lRoutingId.ToString() + ", " + lRoutingSubId.ToString() + ", N'" +
                                              oTools.CompileSQL(roDs.Tables[0].Rows[0]["DESCRIPTION"].ToString()) + "'," +
                                              lFileID.ToString() + ", N'" +
                                              oTools.CompileSQL(oTools.LoginName) + "', N'" +
                                              sDate + "', N'" +
                                              oTools.CompileSQL(oTools.LoginName) + "',  N'" +
                                              sDate + "',N'" + oTools.CompileSQL(sAssoPurpose) + "')";
                                    #endregion

									// On a non-1 status the method exits with -1 before any
									// logging, PDF request or DataSet update.
									iRet = oTools.ExecuteSQL(oTools.Native, asSql, ref asErr, ref rsErr);
									if (!(iRet == 1))
									{
										goto TheExit;
									}
									else
									{
                                        // Audit logging sits in its own empty catch, so a logging
                                        // failure never stops the PDF request, the row update or
                                        // replication.
                                        try
                                        {
                                            string sTemp = string.Empty;
                                            // Each of the four association types writes its own
                                            // LogOperations value, with the new DOC_ID_ASSO as the
                                            // reference. Other types write no log entry.
                                            if (lAssociationType == (int)NucleusEnumerators.Document.Association.Attachment)
                                            {
                                                oTools.WriteLog(Enumerators.LogOperations.AttachmentCreation,
                                                                Shared.Enumerators.Objects.None,
                                                                lLinkObjectId,
                                                                lLinkObjectInternalRevNo,
                                                                lLinkObjectVersionNo,
                                                                iAssociativeId,
                                                                "Attachment for Document", "Attachment attached", ref sTemp);
                                            }
                                            else if (lAssociationType == (int)NucleusEnumerators.Document.Association.Comment)
                                            {
                                                oTools.WriteLog(Enumerators.LogOperations.CommentCreation,
                                                                Shared.Enumerators.Objects.None,
                                                                lLinkObjectId,
                                                                lLinkObjectInternalRevNo,
                                                                lLinkObjectVersionNo,
                                                                iAssociativeId,
                                                                "Comment for Document", "Comment attached", ref sTemp);
                                            }
                                                //For Speciter
                                            else if (lAssociationType == (int)NucleusEnumerators.Document.Association.Specter)
                                            {
                                                oTools.WriteLog(Enumerators.LogOperations.SpecterCreation,
                                                                Shared.Enumerators.Objects.None,
                                                                lLinkObjectId,
                                                                lLinkObjectInternalRevNo,
                                                                lLinkObjectVersionNo,
                                                                iAssociativeId,
                                                                "Specter for Document", "Specter attached", ref sTemp);
                                            }
                                            else if (lAssociationType == (int)NucleusEnumerators.Document.Association.Markup)
                                            {
                                                oTools.WriteLog(Enumerators.LogOperations.MarkupCreation,
                                                                Shared.Enumerators.Objects.None,
                                                                lLinkObjectId,
                                                                lLinkObjectInternalRevNo,
                                                                lLinkObjectVersionNo,
                                                                iAssociativeId,
                                                                "Markup for Document", "Markup attached", ref sTemp);
                                            }
                                            sTemp = null;
                                        }
                                        catch { }
                                        

                                        // The PDF request targets the newly stored lFileID. Its
                                        // status is not checked.
                                        oTools.CreatePDFRequest(lFileID, 1, ref rsErr);
										// We populate the details that we sucessfully saved the Document. The Associate ID needs
										// to be populated so that the external application can clearly identify the saved Assoc and
										// then attach that with external application Routings Etc.


										// Now the Save is successful....
										// There are some system ficats that must be inserted back into the dataset. These fields will help the user
										// to manipulate his data locally and continue working with internal details without having a refresh.

										// From this onwards we do a local update...
										roDs.Tables[0].Rows[0]["DOC_ID_ASSO"] = iAssociativeId;
                                        // The row's ORIGINAL_F_NAME is set from FileNameGrid, the
                                        // DataSet value if it had one, otherwise the file name
                                        // from the path.
                                        roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"] = FileNameGrid;
										roDs.Tables[0].Rows[0]["FILE_ID"] = lFileID;
										roDs.Tables[0].Rows[0]["CREATED_BY"] = oTools.LoginName;
                                        roDs.Tables[0].Rows[0]["CREATED_ON"] = Convert.ToDateTime(sDate);
										roDs.Tables[0].Rows[0]["LAST_EDITED_BY"] = oTools.LoginName;
                                        roDs.Tables[0].Rows[0]["LAST_EDITED_ON"] = Convert.ToDateTime(sDate);
                                        // Makes the written-back values the row's original state,
                                        // as in the FileID overload.
                                        roDs.AcceptChanges();

										// Same rule as the FileID overload: recalculation runs
										// only when LINK_OBJECT_TYPE is 0 and the type is one of
										// the four content associations.
										if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("0"))
										{
											//Recalculate the association status.
                                            switch (lAssociationType)
											{
												case ((int)NucleusEnumerators.Document.Association.Attachment):
												case ((int)NucleusEnumerators.Document.Association.Specter):
												case ((int)NucleusEnumerators.Document.Association.Comment):
												case ((int)NucleusEnumerators.Document.Association.Markup):
													ReCalulateAssociationStatus(lLinkObjectId, lLinkObjectInternalRevNo, ref rsErr);
													break;
												default:
													break;
											}
										}
                                        // Replication errors go into sRepReqErr and do not
                                        // overwrite rsErr.
                                        string sMsg = string.Empty;
                                        string sRepReqErr = string.Empty;
                                        // Workflow links (type 12) replicate without a project reference. Every
                                        // other link type goes through
                                        // CheckAndRaiseReplicationRequest keyed on the linked
                                        // object.
                                        if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("12"))
                                        {
                                            iRet = oFileMgr.RaiseReplicationRequestWithoutProjectRef(lFileID, vsAssociatedFilePath, ref sRepReqErr);
                                        }
                                        else
                                        {
                                            // The linked object's id, the stored file id and the
                                            // file path are passed. True, false and -1 are passed
                                            // unchanged as fixed values.
                                            iRet = oFileMgr.CheckAndRaiseReplicationRequest(lLinkObjectId, lFileID, true, false, vsAssociatedFilePath, -1, ref sRepReqErr);

										}
                                        // Only -1 counts as failure here. Because the row is
                                        // already inserted and accepted locally, a -1 returns -1
                                        // with the DataSet already updated.
                                        if (iRet == -1)
                                        {
                                            goto TheExit;
                                        }


									}
								}
								catch (Exception exc)
								{
									// Also catches the exception thrown after a failed Save. Its
									// message, already in rsErr, is assigned again, logged, and
									// the method returns -1.
									rsErr = exc.Message;
									try
									{
										oTools.ErrorLog(exc.ToString(), exc.Message, "", "DocumentTools", "Utilities");
									}
									catch { }
									goto TheExit;
								}
                                // Reached only when storage, the insert and replication all passed
                                // without a jump to TheExit.
                                iReturn = 1;
							}
						}
					}
				}
			}
            

        #region End - DMS
// Every exit path of this overload ends here and returns iReturn, which is 1 only when the success
// assignment has run.
TheExit:
            return (iReturn);
		}
	}
    #endregion End - DMS

}
