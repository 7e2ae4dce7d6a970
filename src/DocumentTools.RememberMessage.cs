/*
 * Answers yes/no style prompts by first looking up a remembered answer and only showing the
 * frmMappMessage dialog when none is stored, then saving the answer back when the dialog reports
 * it should be remembered; it also copies a referenced document's file to a folder, checks whether
 * PDF generation is switched on for an instance, and fetches personal-folder criteria through the
 * web API. Every method goes through the shared oTools object for database access, the login name,
 * the session token and error logging. The transmittal prompt keeps its answer in MESSAGE_SETTING
 * through SQL, while the two ShowRememberMessageNucleus overloads keep theirs through the
 * Nucleus_GateWay cache and also write the dialog's cancel state into the class field
 * iEnableCancel. Most methods report 1 for success and -1 for failure, with most errors caught and
 * logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MsgMgr = WMsg.MsgManager;

namespace Utilities
{
	public partial class DocumentTools
	{
		/// <summary>
		/// Returns 1 when the local copy should be deleted and 0 when it should be kept. It uses
		/// the stored TRANS_CHECK_IN_DELETE_FILES value for the current login if there is one, and
		/// otherwise asks the user. A stored value is returned as parsed, so a stored "1" gives 1,
		/// and text that does not parse gives 0 because int.TryParse sets its out value to 0 on
		/// failure. A failed query (GetData returning -1) skips the prompt and gives 0. An
		/// exception gives -1, unless the save had already run, in which case its ExecuteSQL result
		/// is returned.
		/// </summary>
		public int DeleteLocalCopyTransmittalReport(string sMessage)
		{
			// This is the value the catch returns; it stays -1 unless ExecuteSQL has run.
			int iRetValue = -1;
			int iRetVal = -1;
			int iDeleteFilesFromLocal = -1;
			string[] sSQL = new string[1];
			string[] a = new string[1];
			string sErr = string.Empty;
			DataSet dsNative = new DataSet();
			try
			{
				///Read Select Option from DB.
				sSQL[0] = "*, SELECT TRANS_CHECK_IN_DELETE_FILES FROM MESSAGE_SETTING WHERE LOGIN_NAME LIKE " +
							" N'" + oTools.CompileSQL(oTools.LoginName) + "'";

				iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsNative, ref sErr);


				if (iRetVal != -1)
				{
					// With no row for this login, the prompt is shown.
					if (dsNative != null && dsNative.Tables.Count > 0)
					{
						// A missing row and a DBNull column both fall through to the prompt below.
						if (dsNative.Tables[0].Rows.Count > 0 && dsNative.Tables[0].Rows[0]["TRANS_CHECK_IN_DELETE_FILES"] != System.DBNull.Value)
						{
							int.TryParse(dsNative.Tables[0].Rows[0]["TRANS_CHECK_IN_DELETE_FILES"].ToString(), out iDeleteFilesFromLocal);
							return iDeleteFilesFromLocal;
						}
						// ShowDialog blocks until the dialog closes, so miMapp and Remember are
						// read only after the user has answered.
						frmMappMessage frm = new frmMappMessage(false, sMessage);
						frm.IsFromPrompt = true;
						frm.ShowDialog();
						if (frm.Remember)
						{
							// Dialog choices 1 and 3 are saved as 1 (delete) and choices 2 and 4
							// as 0 (keep), the same mapping used for the return value below.
							int io = -1;
							iRetValue = -1;
							sErr = string.Empty;
							///Option 1 is for delete local copy
							///Option 2 is to leave local copy
							if (frm.miMapp == 1 || frm.miMapp == 3)
								io = 1;
							else if (frm.miMapp == 2 || frm.miMapp == 4)
								io = 0;

							// Upserts the choice: it updates the login's MESSAGE_SETTING row if
							// one matches and otherwise inserts one, so a later call finds the row
							// and returns the stored value without prompting.
							sSQL[0] = "IF EXISTS(SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME " +
							" LIKE " +
								 " N'" + oTools.CompileSQL(oTools.LoginName) + "') " +
							" BEGIN " +
							" UPDATE MESSAGE_SETTING SET TRANS_CHECK_IN_DELETE_FILES = " +
							" N'" + io.ToString() + "'" +
							" WHERE LOGIN_NAME LIKE " +
							" N'" + oTools.CompileSQL(oTools.LoginName) + "'" +
							" END " +
							" ELSE " +
							" BEGIN " +
							" INSERT INTO MESSAGE_SETTING(LOGIN_NAME, TRANS_CHECK_IN_DELETE_FILES)" +
							" VALUES (" +
							" N'" + oTools.CompileSQL(oTools.LoginName) + "'," +
							" N'" + io.ToString() + "') " +
							" END ";
							// The save result is not checked; the dialog's answer is returned
							// whether or not it was stored.
							iRetValue = oTools.ExecuteSQL(oTools.Native, sSQL, ref a, ref sErr);
						}
						// A choice outside 1 to 4 falls through to the default 0 below.
						if (frm.miMapp == 1 || frm.miMapp == 3)
							return 1; ///Delete Local Copy
						else if (frm.miMapp == 2 || frm.miMapp == 4)
							return 0;///Do not Delete Local Copy
					}
				}
				return 0;///Do Not Delete Local Copy (DEFAULT)
			}
			catch (Exception e)
			{
				try
				{

					// Logging has its own try so that a logging failure cannot replace the return
					// value.
					oTools.ErrorLog(e.ToString(), e.Message, "CheckInDifferentTransmittalReport", "frmTransmittalFunctions", "Transmittal");
				}
				catch { }
				return iRetValue;
			}
		}

		/// <summary>
		/// Copies the file of the document that viRefIdoc_id at revision viRefInt_rev_no references
		/// as viAssociatedDocumentID into sTargetPath. Returns 1 on success, or -1 with the reason
		/// in rsErr. orgFile receives the stored original file name before any cleaning. When
		/// iCheckRight is 1, the current login must also pass an access check on the referenced
		/// document.
		/// </summary>
		public int Copy_Reference_Bulk(int viAssociatedDocumentID, int viRefIdoc_id, int viRefInt_rev_no,
			int viRefVersion_no, int iCheckRight, string sTargetPath, ref string orgFile, ref string rsErr)
		{

			int retval = -1;
			int iRetVal = -1;
			int iObjectType = 0;
			string sOriginalFileName = "";
			string[] sSQL;
			DataSet dsreference = new DataSet();
			DataSet dsNative = new DataSet();
			// bcheckin is not changed in this method, so the Open-access branch below is the one
			// that runs.
			bool bcheckin = false;
			sSQL = new string[1];

			// Finds the referenced document's file across current, revision and version rows,
			// which are unioned as doc. The OUTER APPLY picks the single DOC_REF_DOC row for this
			// referencing document and revision that points at viAssociatedDocumentID, taking the
			// highest ref_version_no. The ISNULL comparison treats a null version on one side as a
			// match: a doc version NULL against a ref version 3 turns both sides into 3. When both
			// versions are set they must be equal. When both are null the comparison is NULL and
			// the row is dropped.
			sSQL[0] = $@"*, select  13 ASSOCIATION_TYPE,
		                                    doc.idoc_id LINK_OBJECT_ID,
		                                    0 AS LINK_OBJECT_TYPE,
		                                    doc.FILE_ID,fi.ORIGINAL_F_NAME
                                     from  (
									 
									 select  DI.file_id,DI.IDOC_ID,DI.INT_REV_NO,DI.VERSION_NO from doc_info di 
									 union
									 select  DIR.file_id,DIR.IDOC_ID,DIR.INT_REV_NO,DIR.VERSION_NO FROM doc_info_rev DIR
									 union
									 select  div.file_id,div.IDOC_ID,DIV.INT_REV_NO,div.VERSION_NO FROM doc_info_ver div
									 )doc

                                     outer apply 
									 (SELECT top 1 drd.ref_idoc_id,drd.ref_int_rev_no,drd.ref_version_no
									 FROM DOC_REF_DOC drd 
									 WHERE drd.idoc_id={viRefIdoc_id} 
									 and drd.doc_int_rev_no={viRefInt_rev_no} 
									 and drd.ref_idoc_id={viAssociatedDocumentID} 
									  order by drd.ref_version_no desc ) refdoc
                                    
                                     INNER JOIN FILE_INDEX fi ON fi.FILE_ID = doc.FILE_ID
                                     WHERE  doc.idoc_id=refdoc.ref_idoc_id and doc.int_rev_no=refdoc.ref_int_rev_no and isnull(doc.version_no,refdoc.ref_version_no)=isnull(refdoc.ref_version_no,doc.version_no)";


			try
			{

				// Only a GetData result of exactly 1 counts as success here.
				iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsreference, ref rsErr);

				if (iRetVal != 1)
					return retval;
			}
			catch (Exception ex)
			{
				rsErr = ex.Message;

				try
				{

					oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
				}
				catch { }
				return retval;
			}

			try
			{

				// When no reference matches, rsErr gets a text from the message manager and -1 is
				// returned.
				if (dsreference.Tables[0].Rows.Count == 0)
				{
					rsErr = oTools.GetMessage(MsgMgr.GetMessage("M_6120"), 2020087, true);
					return retval;
				}

				// The query hard-codes LINK_OBJECT_TYPE as 0, so whenever iCheckRight is 1 the
				// document rights check runs, with LINK_OBJECT_ID (the referenced idoc_id) as the
				// object id.
				if (iCheckRight == 1)
				{
					if (Convert.ToInt32(dsreference.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim()) == 0)   /// Check for Rights Only if it is a Document.
					{
						iObjectType = Convert.ToInt32(dsreference.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());
						WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref oTools);
						bool bcheckout = false;
						
						if (!bcheckin)
						{
							bcheckout = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Document, iObjectType, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Open, ref rsErr);
						}
						else
						{
							bcheckout = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Document, iObjectType, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.View, ref rsErr);
						}

						// A denied check returns -1 with whatever rsErr SM_CheckSecurity filled
						// in.
						if (!bcheckout)
						{
							return retval;
						}
					}
				}
			}
			catch (Exception ex)
			{
				rsErr = ex.Message;

				try
				{

					oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
				}
				catch { }
				return retval;
			}

			// Only the first row is used if the query returns several. These reads are outside any
			// try, so a conversion failure here reaches the caller instead of returning -1.
			int iFileID = Convert.ToInt32(dsreference.Tables[0].Rows[0]["FILE_ID"].ToString());
			sOriginalFileName = dsreference.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
			orgFile = sOriginalFileName;

			// With an empty stored name, the caller's path goes to Copy unchanged. Otherwise the
			// cleaned name is appended; for example, "C:\Out" and "a.pdf" give "C:\Out\a.pdf".
			if (sOriginalFileName.Length > 0)
			{
				sOriginalFileName = oTools.RemoveIllegalCharacters_In_FileNames(sOriginalFileName);
				sTargetPath = sTargetPath + "\\" + sOriginalFileName;
			}
			try
			{

				FileManager.FileManager oFileMgr = new FileManager.FileManager(ref oTools);
				// Copy results below 1 are turned into an exception so that they share the logging
				// path below.
				int sRetVal = oFileMgr.Copy(iFileID, sTargetPath, ref rsErr, 0);

				if (sRetVal < 1)
					throw new Exception(rsErr);



			}
			catch (Exception ex)
			{
				rsErr = ex.Message;
				try
				{
					// Appends a tab-separated line with the time, the file name and the error to
					// ErrorLogBulkReference.txt under sTargetPath as it stands at this point; a
					// failure to write it is ignored.
					File.AppendAllText(sTargetPath + "\\ErrorLogBulkReference.txt", DateTime.Now.ToString() + "\t" + sOriginalFileName + " :" + rsErr + Environment.NewLine);
				}
				catch { }
				try
				{

					oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
				}
				catch { }
				return retval;
			}

			retval = 1;

			return retval;
		}

		/// <summary>
		/// Reports whether PDF generation is switched on for Instance. It returns 1 when its
		/// PDF_CONVERSION_INSTANCES row has CHECK_STATE "1" after trimming, and 0 when the row is
		/// missing or CHECK_STATE is anything else. It returns -1 when the query itself fails or
		/// another error occurs. sErr carries the reason for 0 and -1.
		/// </summary>
		public int CheckPDFConversionInstance(Shared.Enumerators.PDFGenerationInstances Instance, ref string sErr)
		{
			string[] sSQL = new string[1];
			int iRetVal = -1;
			DataSet dsChkDet = new DataSet();
			try
			{
				// The enum's integer value is used as INSTANCE_ID.
				sSQL[0] = "*,SELECT * FROM PDF_CONVERSION_INSTANCES WHERE INSTANCE_ID = " +
				" N'" + ((int)Instance).ToString().Trim() + "'";

				iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsChkDet, ref sErr);

				// A query failure uses a plain Exception so that it lands in the -1 handler. The
				// two "not enabled" cases use ApplicationException so that they land in the 0
				// handler.
				if (iRetVal < 1)
					throw new Exception(sErr);

				if (dsChkDet == null || dsChkDet.Tables.Count < 1 || dsChkDet.Tables[0].Rows.Count < 1)
					throw new ApplicationException("No such instance");

				// For example, " 1 " passes, while "0", "true" or an empty value give 0.
				if (!dsChkDet.Tables[0].Rows[0]["CHECK_STATE"].ToString().Trim().Equals("1"))
					throw new ApplicationException("No PDF generation for this instance.");

				iRetVal = 1;
			}
			catch (ApplicationException ex)
			{
				// This handler sits ahead of the general one, and that order is what lets the 0
				// result be told apart from -1, since ApplicationException derives from Exception.
				iRetVal = 0;
				sErr = ex.Message;
			}
			catch (Exception ex)
			{
				iRetVal = -1;
				sErr = ex.Message;
			}
			return iRetVal;
		}

        /// <summary>
        /// Gets a yes/no answer for one of four prompts named by sFieldName and passes it back
        /// through bresult. Returns 1 when an answer was settled or stored, and -1 otherwise. A
        /// remembered answer from the cache is used without a dialog unless bIsChkVisible is true.
        /// When the dialog reports miMappDisabled as 1, the chosen setting is written back to the
        /// cache under the same keys used for reading. bresult is left as passed in for outcomes
        /// other than Yes, No, or Cancel on the unremembered path.
        /// </summary>
        public int ShowRememberMessageNucleus(bool bIsChkVisible, string sFieldName, string sMessage, Shared.Enumerators.MessagesDialog.MessageType eMessageDialog, ref bool bresult)
		{
			int returnvalue = -1;

			frmMappMessage frm = null;
			DataSet dsNative = null;
			string[] sSQL;
			string sErr = string.Empty;
			string sCheckMessageSetting = string.Empty;
			int iMapp = -1;

			Nucleus_GateWay.cUtilities oRmCache = new Nucleus_GateWay.cUtilities(ref oTools);
			DataSet CacheInputDetails = null;
			DataRow dr = null;
			Shared.NucleusEnumerators.ReturnCode_Nucleus iRetValue = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;

			int CacheType = -1;
			int CacheItemType = -1;
            string CacheItemId = string.Empty;

            try
			{
				#region Read Message from Nucleus DB & Write new message to Nucleus

				sSQL = new string[1];
				// Maps the field name to the cache type, dialog type and item id used for reading
				// here and for writing below; any other name keeps -1, -1 and an empty id for the
				// lookup.
				if (sFieldName == "TASK_RES_DUR")
				{
					CacheType = (int)Shared.NucleusEnumerators.Utilities.Message_Settigs.PLANNING_TIME_SPAN;
					CacheItemType = (int)Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Task_Utilization;
					CacheItemId = "frmTaskDetails/frmMappMessage";
                }
                else if (sFieldName == "MSG_NONDOCUMETTASK")
				{
					CacheType = (int)Shared.NucleusEnumerators.Utilities.Message_Settigs.NO_OF_REFERENCES;
					CacheItemType = (int)Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Task_Delete;
                    CacheItemId = "frmTaskDetails/frmRelateObject/frmMappMessage";
                }
                else if (sFieldName == "SAVE_ALRARO_VIEW")
				{
					CacheType = (int)Shared.NucleusEnumerators.Utilities.Message_Settigs.ALRARO_SAVE_SEVERITY;
					CacheItemType = (int)Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.ALRARO_Save;
                    CacheItemId = "frmALRAROMain/frmMappMessage";
                }
                else if (sFieldName == "TASK_REF_DOC_ADD")
				{
					CacheType = (int)Shared.NucleusEnumerators.Utilities.Message_Settigs.REF_INFO_SEVERITY;
					CacheItemType = (int)Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Reference_Document_Add;
                    CacheItemId = "frmRelateObject/frmMappMessage";
                }

                CacheInputDetails = new DataSet();

				iRetValue = oRmCache.GetCacheDetails(ref CacheInputDetails, CacheType, CacheItemType, CacheItemId, ref sErr);

				if (iRetValue == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
				{
					if (CacheInputDetails != null && CacheInputDetails.Tables.Count > 0 && CacheInputDetails.Tables[0].Rows.Count > 0)
					{
						sCheckMessageSetting = CacheInputDetails.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
						// CACHE_VALUE holds a MessageSetting member name. Enum.Parse turns it into
						// the number compared below; a name that is not a member throws, and the
						// outer catch turns that into -1.
						iMapp = (int)Enum.Parse(typeof(Shared.NucleusEnumerators.Utilities.MessageSetting), sCheckMessageSetting);
					}
					else
					{
						iMapp = 0; ///Cache value not available. ( GIVE DEFAULT AS 'PROMPT FOR THIS TYPE')
					}
				}
				else
				{
					iMapp = 0;
				}
				#endregion

				iRetValue = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;

				// iMapp 0 means no stored answer. The dialog is shown then, and also whenever
				// bIsChkVisible is true, even if an answer is stored.
				if (iMapp == 0 || bIsChkVisible == true)
				{
					frm = new frmMappMessage(bIsChkVisible, sMessage);
					frm.bISFromNucleusMethod = true;

					// ErrorYesBarNo sets bWithOutCancel; every other message type sets
					// BDisableCancel to false instead.
					if (eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.ErrorYesBarNo)
					{
						frm.bWithOutCancel = true;
					}
					else
					{
						frm.BDisableCancel = false;
					}
					frm.ShowDialog();
					// iEnableCancel is a class field, so the dialog's cancel state outlives this
					// call and is overwritten by each call of either overload that shows the
					// dialog.
					iEnableCancel = frm.ibtnCancelClick;
					iMapp = frm.miMapp;

                    // The remember branches below reread frm.miMapp, so this substitution of 5
                    // only affects the not-remembered path.
                    if (iMapp == -1)
                        iMapp = 5;

					if (frm.miMappDisabled == 1)
					{
						CacheInputDetails = new DataSet();
						// The schema call supplies an empty INPUT_MAIN table to fill. If it fails,
						// the user sees sErr and -1 is returned without storing anything or
						// setting bresult.
						if (oRmCache.GetSchemaCreateCache(ref CacheInputDetails, ref sErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure)
						{
							MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
							return returnvalue;
						}

						if (sFieldName == "TASK_RES_DUR")
						{
							iMapp = frm.miMapp;
							// The stored value is the member name of the chosen setting, the same
							// form Enum.Parse reads back above; a number with no member name gives
							// null.
							sCheckMessageSetting = Enum.GetName(typeof(Shared.NucleusEnumerators.Utilities.MessageSetting), iMapp);

							#region Remember Settings

							dr = CacheInputDetails.Tables["INPUT_MAIN"].NewRow();
							// CACHE_TYPE, CACHE_ITEM_TYPE and CACHE_ITEM_ID must match the keys
							// chosen at the top, or the stored answer will not be found on the
							// next call.
							dr["PROCESS_ID"] = 1;
							dr["CACHE_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settigs.PLANNING_TIME_SPAN;
							dr["CACHE_ITEM_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Task_Utilization;
							dr["CACHE_VALUE"] = sCheckMessageSetting;
							dr["CACHE_ITEM_ID"] = "frmTaskDetails/frmMappMessage";
							CacheInputDetails.Tables["INPUT_MAIN"].Rows.Add(dr);

							#endregion

							if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
							{
								bresult = true;
							}
							else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
							{
								bresult = false;
							}
						}
						else if (sFieldName == "MSG_NONDOCUMETTASK")
						{
							iMapp = frm.miMapp;
							sCheckMessageSetting = Enum.GetName(typeof(Shared.NucleusEnumerators.Utilities.MessageSetting), iMapp);

							#region Remember Settings

							dr = CacheInputDetails.Tables["INPUT_MAIN"].NewRow();
							dr["PROCESS_ID"] = 1;
							dr["CACHE_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settigs.NO_OF_REFERENCES;
							dr["CACHE_ITEM_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Task_Delete;
							dr["CACHE_VALUE"] = sCheckMessageSetting;
							dr["CACHE_ITEM_ID"] = "frmTaskDetails/frmRelateObject/frmMappMessage";
							CacheInputDetails.Tables["INPUT_MAIN"].Rows.Add(dr);

							#endregion

							if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
							{
								bresult = true;
							}
							else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
							{
								bresult = false;
							}
						}
						else if (sFieldName == "SAVE_ALRARO_VIEW")
						{
							iMapp = frm.miMapp;
							sCheckMessageSetting = Enum.GetName(typeof(Shared.NucleusEnumerators.Utilities.MessageSetting), iMapp);

							#region Remember Settings

							dr = CacheInputDetails.Tables["INPUT_MAIN"].NewRow();
							dr["PROCESS_ID"] = 1;
							dr["CACHE_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settigs.ALRARO_SAVE_SEVERITY;
							dr["CACHE_ITEM_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.ALRARO_Save;
							dr["CACHE_VALUE"] = sCheckMessageSetting;
							dr["CACHE_ITEM_ID"] = "frmALRAROMain/frmMappMessage";
							CacheInputDetails.Tables["INPUT_MAIN"].Rows.Add(dr);

							#endregion

							if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
							{
								bresult = true;
							}
							else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
							{
								bresult = false;
							}

						}
						else if (sFieldName == "TASK_REF_DOC_ADD")
						{
							iMapp = frm.miMapp;
							sCheckMessageSetting = Enum.GetName(typeof(Shared.NucleusEnumerators.Utilities.MessageSetting), iMapp);

							// For this prompt only a Yes is remembered; any other choice stores
							// nothing and still returns 1.
							if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
							{
								#region Remember Settings

								dr = CacheInputDetails.Tables["INPUT_MAIN"].NewRow();
								dr["PROCESS_ID"] = 1;
								dr["CACHE_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settigs.REF_INFO_SEVERITY;
								dr["CACHE_ITEM_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Reference_Document_Add;
								dr["CACHE_VALUE"] = sCheckMessageSetting;
								dr["CACHE_ITEM_ID"] = "frmRelateObject/frmMappMessage";
								CacheInputDetails.Tables["INPUT_MAIN"].Rows.Add(dr);

								#endregion
							}
							else
							{
								returnvalue = 1;
							}

							if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
							{
								bresult = true;
							}
							else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
							{
								bresult = false;
							}
						}

						// The cache is written only if a row was added to the first table of the
						// schema set. With an unknown sFieldName, no row exists and returnvalue
						// stays -1.
						if (CacheInputDetails != null && CacheInputDetails.Tables.Count > 0 && CacheInputDetails.Tables[0].Rows.Count > 0)
						{
							// AcceptChanges marks the new row Unchanged before the set is handed
							// to CreateCache.
							CacheInputDetails.AcceptChanges();

							iRetValue = oRmCache.CreateCache(ref CacheInputDetails, ref sErr);

							if (iRetValue == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
							{
								returnvalue = 1;
							}
							else
							{
								MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
								returnvalue = -1;
							}
						}

					}
					else
					{
						// Without remembering, Yes, No and Cancel all count as settled (1), and
						// Cancel reports false. Any other value, such as the substituted 5, leaves
						// -1.
						if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
						{
							bresult = true;
							returnvalue = 1;
						}
						else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
						{
							bresult = false;
							returnvalue = 1;
						}
						else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Cancel)
						{
							bresult = false;
							returnvalue = 1;
						}
					}
					frm.Dispose();
				}
				else
				{
					// The stored answer is used directly, with the same mapping as the dialog
					// path.
					if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
					{
						bresult = true;
						returnvalue = 1;
					}
					else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
					{
						bresult = false;
						returnvalue = 1;
					}
					else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Cancel)
					{
						bresult = false;
						returnvalue = 1;
					}
				}
			}
			catch (Exception e)
			{
				returnvalue = -1;
				try
				{

					oTools.ErrorLog(e.ToString(), e.Message, "ShowRememberMessage", "DocumentTools", "Utilities");
				}
				catch { }
			}
			finally
			{
				// Only locals are cleared here; frm.Dispose runs only on the normal dialog path.
				dsNative = null;
				frm = null;
				sSQL = null;
			}
			return returnvalue;
		}

		/// <summary>
		/// Follows the same flow as the overload above, for the two client-notification prompts,
		/// with bWithoutCancel letting the caller request a dialog without cancel. IsDRL and
		/// IsNotDRL message types disable cancel, and a -1 from the dialog is not replaced. Both
		/// the unremembered and the stored paths settle only Yes and No, so any other choice
		/// returns -1.
		/// </summary>
		public int ShowRememberMessageNucleus(bool bIsChkVisible, string sFieldName, string sMessage, Shared.Enumerators.MessagesDialog.MessageType eMessageDialog, 
            bool bWithoutCancel, ref bool bresult)
		{
			int returnvalue = -1;

			frmMappMessage frm = null;
			DataSet dsNative = null;
			string[] sSQL;
			string sErr = string.Empty;
			string sCheckMessageSetting = string.Empty;
			int iMapp = -1;

			Nucleus_GateWay.cUtilities oRmCache = new Nucleus_GateWay.cUtilities(ref oTools);
			DataSet CacheInputDetails = null;
			DataRow dr = null;
			Shared.NucleusEnumerators.ReturnCode_Nucleus iRetValue = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;

			int CacheType = -1;
			int CacheItemType = -1;
			string CacheItemId = string.Empty;

			try
			{
				#region Read Message from Nucleus DB & Write new message to Nucleus

				sSQL = new string[1];
				// These keys are used both for the cache lookup and for the row written below; any
				// other name keeps -1, -1 and an empty id.
				if (sFieldName == "DOC_CLIENT_NOTIFY")
				{
					CacheType = (int)Shared.NucleusEnumerators.Utilities.Message_Settigs.DOC_CLIENT_NOTIFINATION;
					CacheItemType = (int)Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Doc_Client_Notification;
					CacheItemId = "Document Client Notification";
				}
				else if (sFieldName == "TSK_CLIENT_NOTIFY")
				{
					CacheType = (int)Shared.NucleusEnumerators.Utilities.Message_Settigs.TASK_CLIENT_NOTIFINATION;
					CacheItemType = (int)Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Task_Client_Notification;
					CacheItemId = "Task Client Notification";
				}


				CacheInputDetails = new DataSet();

				iRetValue = oRmCache.GetCacheDetails(ref CacheInputDetails, CacheType, CacheItemType, CacheItemId, ref sErr);

				if (iRetValue == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
				{
					if (CacheInputDetails != null && CacheInputDetails.Tables.Count > 0 && CacheInputDetails.Tables[0].Rows.Count > 0)
					{
						sCheckMessageSetting = CacheInputDetails.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
						iMapp = (int)Enum.Parse(typeof(Shared.NucleusEnumerators.Utilities.MessageSetting), sCheckMessageSetting);
					}
					else
					{
						iMapp = 0; ///Cache value not available. ( GIVE DEFAULT AS 'PROMPT FOR THIS TYPE')
					}
				}
				else
				{
					iMapp = 0;
				}
				#endregion

				iRetValue = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;

				if (iMapp == 0 || bIsChkVisible == true)
				{
					frm = new frmMappMessage(bIsChkVisible, sMessage);
					frm.bISFromNucleusMethod = true;
					
					             
					// BDisableCancel and bWithOutCancel are set independently, so both can be true
					// at once.
					if (eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.IsDRL ||
							eMessageDialog == Shared.Enumerators.MessagesDialog.MessageType.IsNotDRL)
					{
						frm.BDisableCancel = true;
					}
					else
					{
						frm.BDisableCancel = false;
					}
					if (bWithoutCancel)
					{
						frm.bWithOutCancel = true;
					}
					frm.ShowDialog();
					iEnableCancel = frm.ibtnCancelClick;
					iMapp = frm.miMapp;
					if (frm.miMappDisabled == 1)
					{
						CacheInputDetails = new DataSet();
						if (oRmCache.GetSchemaCreateCache(ref CacheInputDetails, ref sErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure)
						{
							MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
							return returnvalue;
						}

						if (sFieldName == "DOC_CLIENT_NOTIFY")
						{
							// The row is built here but added only once, after both branches.
							iMapp = frm.miMapp;
							sCheckMessageSetting = Enum.GetName(typeof(Shared.NucleusEnumerators.Utilities.MessageSetting), iMapp);

							#region Remember Settings

							dr = CacheInputDetails.Tables["INPUT_MAIN"].NewRow();
							dr["PROCESS_ID"] = 1;
							dr["CACHE_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settigs.DOC_CLIENT_NOTIFINATION;
							dr["CACHE_ITEM_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Doc_Client_Notification;
							dr["CACHE_VALUE"] = sCheckMessageSetting;
							dr["CACHE_ITEM_ID"] = "Document Client Notification";

							#endregion

							if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
							{
								bresult = true;
							}
							else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
							{
								bresult = false;
							}
						}
						// This is a separate if rather than else-if; the two names differ, so at
						// most one branch builds dr.
						if (sFieldName == "TSK_CLIENT_NOTIFY")
						{
							iMapp = frm.miMapp;
							sCheckMessageSetting = Enum.GetName(typeof(Shared.NucleusEnumerators.Utilities.MessageSetting), iMapp);

							#region Remember Settings

							dr = CacheInputDetails.Tables["INPUT_MAIN"].NewRow();
							dr["PROCESS_ID"] = 1;
							dr["CACHE_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settigs.TASK_CLIENT_NOTIFINATION;
							dr["CACHE_ITEM_TYPE"] = Shared.NucleusEnumerators.Utilities.Message_Settig_Dialogs.Task_Client_Notification;
							dr["CACHE_VALUE"] = sCheckMessageSetting;
							dr["CACHE_ITEM_ID"] = "Task Client Notification";

							#endregion

							if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
							{
								bresult = true;
							}
							else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
							{
								bresult = false;
							}
						}

						// This single Add relies on one of the two branches having built dr. With
						// any other sFieldName, dr is null, Add throws, and the catch returns -1.
						CacheInputDetails.Tables["INPUT_MAIN"].Rows.Add(dr);
						CacheInputDetails.AcceptChanges();

						iRetValue = oRmCache.CreateCache(ref CacheInputDetails, ref sErr);

						if (iRetValue == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
						{
							returnvalue = 1;
						}
						else
						{
							MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
							returnvalue = -1;
						}

					}
					else
					{
						// Only Yes and No settle the answer here; any other value returns -1 with
						// bresult unchanged.
						if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
						{
							bresult = true;
							returnvalue = 1;
						}
						else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
						{
							bresult = false;
							returnvalue = 1;
						}
					}
					frm.Dispose();
				}
				else
				{
					if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.Yes)
					{
						bresult = true;
						returnvalue = 1;
					}
					else if (iMapp == (int)Shared.NucleusEnumerators.Utilities.MessageSetting.No)
					{
						bresult = false;
						returnvalue = 1;
					}
				}
			}
			catch (Exception e)
			{
				returnvalue = -1;
				try
				{

					oTools.ErrorLog(e.ToString(), e.Message, "ShowRememberMessage", "DocumentTools", "Utilities");
				}
				catch { }
			}
			finally
			{
				dsNative = null;
				frm = null;
				sSQL = null;
			}
			return returnvalue;
		}



		/// <summary>
		/// Fetches the criteria of personal folder iFolderId from the
		/// PersonalFolder/GetPersonalFolderDetails web API into oDsPFDetails and returns 1, or -1
		/// after logging on error. With bOnlyEqualOperator, the result is cut down to a single
		/// table holding only the criteria rows whose OPERATOR is EQUAL. Without it, all tables
		/// from the response are returned as converted.
		/// </summary>
		public int GetPersonalFolderDetails(int iFolderId, bool bOnlyEqualOperator, ref DataSet oDsPFDetails, ref string sErr)
        {
            int iRetVal = -1;
            string ssErr = string.Empty;
            string sOperator = string.Empty;
            DataRow[] drFilteredRow = null;
            string sFilterExp = string.Empty;
            string sFilterExp1 = string.Empty;
            DataRow[] drFilteredRow1 = null;
            DataTable dtNative = new DataTable();

            try
            {
                Nucleus_GateWay.cWebAPI oWebAPI = new Nucleus_GateWay.cWebAPI(ref oTools);

                Nucleus_GateWay.Utilities.DataRequest oRequest = new Nucleus_GateWay.Utilities.DataRequest();
                Nucleus_GateWay.Utilities.DataResponse oResponse = new Nucleus_GateWay.Utilities.DataResponse();

                // The request carries the session token plus the folder id and two further
                // properties, passed as given.
                oRequest.Token = oTools.sToken;
                oRequest.objectProperties = new List<Nucleus_GateWay.Utilities.ObjectProperty>();
                oRequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "FOLDER_ID", PROPERTY_VALUE = iFolderId });
                oRequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "PERSONAL_FOLDER_PROPERTIES", PROPERTY_VALUE = new List<int> { 3, 2 } });
                oRequest.objectProperties.Add(new Nucleus_GateWay.Utilities.ObjectProperty { PROPERTY = "FETCH_MODE", PROPERTY_VALUE = 0 });
                oResponse = oWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderDetails", oRequest);
                // An empty token in the response triggers a Relogin. After a successful relogin
                // the request is sent once more with the new token; a failed relogin keeps the
                // first response.
                if (oResponse != null && oResponse.Token.ToString().Length == 0)
                {
                    string sErr1 = string.Empty;
                    if (oTools.Relogin(ref sErr1) == 1)
                    {
                        oRequest.Token = oTools.sToken;
                        oResponse = oWebAPI.Post<Nucleus_GateWay.Utilities.DataRequest, Nucleus_GateWay.Utilities.DataResponse>("PersonalFolder/GetPersonalFolderDetails", oRequest);
                    }
                }

                // Only the first ProcessDetails entry decides success.
                if (oResponse.ProcessDetails[0].ProcessStatus == (int)Nucleus_GateWay.Utilities.ProcessDetail.Status.Successful)
                {
                    oDsPFDetails = oWebAPI.ConvertDataListToDataSet(oResponse.DataList);
                    
                    if (bOnlyEqualOperator)
                    {
                        // Criteria are read from the second table (index 1) of the converted set.
                        if (oDsPFDetails != null && oDsPFDetails.Tables.Count > 0 && oDsPFDetails.Tables[1].Rows.Count > 0)
                        {
                            sFilterExp = "OPERATOR <>" + ((int)DocumentHandling.OPERATOR.EQUAL).ToString();
                            // Select returns an array of the rows whose OPERATOR differs from
                            // EQUAL, and removing those rows leaves only equal-operator criteria.
                            // For example, three rows of which one has another operator leave two.
                            drFilteredRow = oDsPFDetails.Tables[1].Select(sFilterExp);

                            if (drFilteredRow != null && drFilteredRow.Length > 0)
                            {
                                for (int i = drFilteredRow.Length - 1; i >= 0; i--)
                                {
                                    oDsPFDetails.Tables[1].Rows.Remove(drFilteredRow[i]);
                                }

                                // Both branches copy the filtered table into a fresh DataSet, so
                                // the caller gets it as Tables[0].
                                dtNative = oDsPFDetails.Tables[1].Copy();
                                oDsPFDetails = new DataSet();
                                oDsPFDetails.Tables.Add(dtNative);
                            }
                            else
                            {
                                dtNative = oDsPFDetails.Tables[1].Copy();
                                oDsPFDetails = new DataSet();
                                oDsPFDetails.Tables.Add(dtNative);
                            }
                        }
                        else
                        {

                            // With no criteria rows, an empty table with a fixed set of columns is
                            // returned, so callers reading Tables[0] by column name still find
                            // those columns.
                            oDsPFDetails = new DataSet();
                            DataTable dtNativeEdit = new DataTable();

                            oDsPFDetails.Tables.Add(dtNativeEdit);
                            oDsPFDetails.Tables[0].Columns.Add("SL_NO", typeof(int));
                            oDsPFDetails.Tables[0].Columns.Add("CONDITION1", typeof(string));
                            oDsPFDetails.Tables[0].Columns.Add("CONDITION2", typeof(string));
                            oDsPFDetails.Tables[0].Columns.Add("PROPERTY_ID", typeof(int));
                            oDsPFDetails.Tables[0].Columns.Add("OPERATOR", typeof(int));
                            oDsPFDetails.Tables[0].Columns.Add("PROPERTY_VALUE");
                            oDsPFDetails.Tables[0].Columns.Add("CONDITION3", typeof(string));
                            oDsPFDetails.Tables[0].Columns.Add("FIELD_TYPE", typeof(int));
                            oDsPFDetails.Tables[0].Columns.Add("DATA_TYPE", typeof(int));
                            oDsPFDetails.Tables[0].Columns.Add("FIELD_NAME", typeof(string));
                            oDsPFDetails.Tables[0].Columns.Add("PROPERTY_TYPE", typeof(int));
                            oDsPFDetails.Tables[0].Columns.Add("PF_PROPERTY_ID", typeof(string));
                            oDsPFDetails.Tables[0].Columns.Add("ROW_STATUS", typeof(string));
                            oDsPFDetails.Tables[0].Columns.Add("PF_CRITERIA_ID", typeof(int));
                            oDsPFDetails.Tables[0].Columns.Add("LOV_TYPE", typeof(int));
                            oDsPFDetails.Tables[0].Columns.Add("PROPERTY_KEY_VALUE", typeof(string));
                            oDsPFDetails.AcceptChanges();
                        }
                    }
                }
                else if(oResponse != null && oResponse.ProcessDetails != null && oResponse.ProcessDetails.Count >0)
                {
                    // A failed first status raises its first error message, which also goes into
                    // sErr. A failed status with no message text falls through and still returns
                    // 1, leaving oDsPFDetails as passed in.
                    List<Nucleus_GateWay.Utilities.ProcessDetail> lstProcesses = oResponse.ProcessDetails.Where(x => x.ProcessStatus != (int)Nucleus_GateWay.Utilities.ProcessDetail.Status.Successful).ToList();
                    if (oResponse.ProcessDetails[0].ErrorDetails != null && oResponse.ProcessDetails[0].ErrorDetails.Count > 0 && !string.IsNullOrWhiteSpace(oResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg))
                    {
                        sErr = oResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg;
                        throw new Exception(oResponse.ProcessDetails[0].ErrorDetails[0].ErrorMsg);
                    }
                }

                iRetVal = 1;
            }
            catch (Exception e)
            {
                try
                {

                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                // sErr is filled only in the error-message case above; other exceptions leave it
                // unchanged.
                iRetVal = -1;
            }
            return iRetVal;
        }

    }
}
