/*
 * Notifies users by mail when a document is made obsolete or revoked, and checks documents and
 * their workflow runs around those operations. SendMail loads the document's number and
 * description and builds a subject and body. It queries the creator, last editor and workflow
 * resources as recipients and merges duplicate logins. It reads a cached "do not show" flag,
 * optionally lets the user pick recipients in a dialog and stores the flag back, then sends
 * through MailTools. The workflow methods query WF_RUN and its routing history, and the status
 * checks treat DOC_STATUS 4 as obsolete. Each method returns 1 on success and -1 on failure, puts
 * error text in rsErr, and shares the oTools instance for data access and logging.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Data;
using Nucleus_GateWay;
using Shared;
using WBizLogics;
using WSecurity;
using WMsg;
using ReturnCode_Nucleus = Shared.NucleusEnumerators.ReturnCode_Nucleus;
using Nucleus_Objects = Shared.NucleusEnumerators.Nucleus_Objects;


namespace Utilities
{
	public partial class DocumentTools
	{
		/// <summary>
		/// vIDocID is the document id, iOperation 0 means obsolete and 1 means revoke, and
		/// bMultipleSelection true skips the recipient dialog. Any other iOperation leaves the
		/// subject and body empty and the cache type at -1. The method returns 1 once it reaches
		/// the end, including when there are no recipients. It returns -1 when the recipient query
		/// fails or an exception is caught.
		/// </summary>
		public int	SendMail(int vIDocID,int iOperation ,bool bMultipleSelection,ref string rsErr)
		{
			int							rReturn								=	-1;

			int							eRetVal								=	-1;

			int							iDoNotShowMessage					=	0;

			string						sCurDate							=	string.Empty;
			string						sErrMsg								=	string.Empty;
			string						sMessage							=	string.Empty;
			string						sSubject							=	string.Empty;
			string						sBody								=	string.Empty;
			string						sDocNo 				                =	string.Empty;
			string						sDocDesc							=	string.Empty;
			string                      sMailType                           =   string.Empty;
			string						sLogMsg								=	string.Empty;

			string[]					sSql								=	new string[1];
			string[]					bindVars							=	new string[1];

			System.Data.DataSet			oDsSelectionSchema					=	new System.Data.DataSet();
			System.Data.DataSet			oDsSelectedUserSchema				=	new System.Data.DataSet();
			System.Data.DataSet			oDsTemp								=	new System.Data.DataSet();
			System.Data.DataSet			oDsDocInfo							=	new System.Data.DataSet();

			MailTools					oMailTool							=	new MailTools(ref oTools);
			System.Collections.Generic.List<String>	oSbContext	            =   new System.Collections.Generic.List<String>();
			Nucleus_GateWay.cUtilities	oUtilities							=	new Nucleus_GateWay.cUtilities(ref oTools);
			string[] 					sInput 								=   null;
			try
			{

				// The return value of GetDate is not checked. If sCurDate stays empty,
				// Convert.ToDateTime further down throws FormatException and the outer catch
				// returns -1.
				eRetVal = oTools.GetDate(ref sCurDate,ref rsErr);
				// Only the first row of the details set is read. A missing column or an empty
				// value keeps the number or description as an empty string in the mail text.
				eRetVal	= Get_DocumentDetails(vIDocID,ref oDsDocInfo,ref sMessage,false);
				if (oDsDocInfo!=null && oDsDocInfo.Tables.Count>0 && oDsDocInfo.Tables[0].Rows.Count>0)
				{
					if (oDsDocInfo.Tables[0].Columns.Contains("DOC_NO")&& oDsDocInfo.Tables[0].Rows[0]["DOC_NO"].ToString().Length>0)
						sDocNo				=	oDsDocInfo.Tables[0].Rows[0]["DOC_NO"].ToString();
					if (oDsDocInfo.Tables[0].Columns.Contains("DOC_DESCRIPTION")&& oDsDocInfo.Tables[0].Rows[0]["DOC_DESCRIPTION"].ToString().Length>0)
						sDocDesc			=	oDsDocInfo.Tables[0].Rows[0]["DOC_DESCRIPTION"].ToString();
				}

				if (iOperation == 0)
				{
					// Subject and body are built before the recipient query because that query
					// embeds both as literal columns in every row.
					sSubject						=	"The following document has been obsolete.Document number:" + sDocNo + " is obsolete.";

                    oSbContext = new System.Collections.Generic.List<string>();
                    oSbContext.Add("Document Number:" + sDocNo + "<BR>");
                    oSbContext.Add("Document Description:" + sDocDesc + "<BR>");
                    oSbContext.Add("Obsolete By:" + oTools.LoginName + "<BR>");
                    // The "hh.mmtt" pattern with the en-US culture turns a time of 14:05 into
                    // "02.05PM". It is a 12-hour clock with no space before the designator.
                    oSbContext.Add("Obsolete On:" + Convert.ToDateTime(sCurDate).ToString("dd/MM/yyyy hh.mmtt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")));
                    // The lines are passed to AlignText with ":" as the separator. Only the last
                    // line has no trailing <BR>.
                    sBody = CNucleusTools.AlignText(oSbContext, ":");
					sMailType						=	"Send mail on document obsolete operation";
				}
				else if (iOperation == 1)
				{
					sSubject						=	"The following document has been revoked.Document number:" + sDocNo + " is revoked.";
                    oSbContext = new System.Collections.Generic.List<string>();
                    oSbContext.Add("Document Number:" + sDocNo + "<BR>");
                    oSbContext.Add("Document Description:" + sDocDesc + "<BR>");
                    oSbContext.Add("Revoked By:" + oTools.LoginName + "<BR>");
                    oSbContext.Add("Revoked On:" + Convert.ToDateTime(sCurDate).ToString("dd/MM/yyyy hh.mmtt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")));
                    sBody = CNucleusTools.AlignText(oSbContext, ":");
                    sMailType = "Send mail on document revoke operation";
				}

				// Three SELECTs joined by UNION return the creator, the last editor, and the
				// resources of workflow runs on this document whose routing history status is not
				// 2. Every row carries the same subject, message, selection flag 1 and
				// IS_MANDATORY 0. A user who both created and edited the document therefore yields
				// two rows that differ only in ACTION. Text is passed through CompileSQL before it
				// is embedded, while the integer id is concatenated directly.
				sSql[0]						=	"*,SELECT DISTINCT DI.CREATED_BY AS LOGIN_NAME "
                                            +   ",'Document Created' as ACTION, N'" + oTools.CompileSQL(sSubject) + "'AS SUBJECT"
                                            +   ", N'" + oTools.CompileSQL(sBody) + "' AS MESSAGE, '' as _W_SEARCH_RESULT_ID"
											+   ",1 as _W_SEARCH_RESULT_SEL,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID "
											+	"FROM DOC_INFO DI "
											+	"INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=DI.CREATED_BY "
											+	"WHERE DI.IDOC_ID =" + vIDocID.ToString() + "  "
											+	"UNION "
											+	"SELECT DISTINCT DI.LAST_EDITED_BY AS LOGIN_NAME "
											+	",'Document Edited' as ACTION, N'" + oTools.CompileSQL(sSubject) + "'AS SUBJECT"
											+	", N'" + oTools.CompileSQL(sBody) + "' AS MESSAGE, '' as _W_SEARCH_RESULT_ID"
											+   ",1 as _W_SEARCH_RESULT_SEL,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID "
											+	"FROM DOC_INFO DI "
											+	"INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=DI.LAST_EDITED_BY "
											+	"WHERE DI.IDOC_ID =" + vIDocID.ToString() + "  "
											+	"UNION "
											+	" SELECT DISTINCT "
											+	"WL.LOGIN_NAME AS LOGIN_NAME,'Workflow Resource' as ACTION, "
											+	"N'" + oTools.CompileSQL(sSubject) + "' AS SUBJECT, N'" + oTools.CompileSQL(sBody) + "' AS MESSAGE, '' as _W_SEARCH_RESULT_ID"
											+   ",1 as _W_SEARCH_RESULT_SEL,0 as IS_MANDATORY, UM.USER_NAME,UM.EXT_MAIL_ID "
											+	" FROM WF_RUN WR "
											+	"INNER JOIN WF_RUN_STAGE_RES_LIST WL ON WL.RUN_ID=WR.RUN_ID "
											+	"INNER JOIN WF_RUN_ROUTING_HISTORY WRS ON WR.RUN_ID=WRS.RUN_ID "
											+	"INNER JOIN WF_RUN_STAGE_STATUS WSS ON WSS.RUN_ID=WR.RUN_ID "
											+	"INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=WL.LOGIN_NAME "
											+	"WHERE OBJECT_TYPE='DOC' AND WRS.STATUS<>2 AND OBJECT_ID=" + vIDocID.ToString() ;

				// Any result other than 1 from GetData returns -1 straight away. Whatever message
				// GetData wrote into rsErr is kept.
				eRetVal = oTools.GetData(oTools.Native,sSql,ref oDsSelectionSchema,ref rsErr);

				if (eRetVal != 1)
				{
					return rReturn;
				}

				// The merge below runs only when GetData returned more than one table and the
				// first has rows. Otherwise the recipient rows go forward unmerged.
				if (oDsSelectionSchema != null && oDsSelectionSchema.Tables.Count > 1 && oDsSelectionSchema.Tables[0].Rows.Count>0)
				{
					try
					{

						// The loop walks the original table by index while rows are removed from
						// and added to the copy. This keeps the indices stable during the merge.
						System.Data.DataSet oDsClone														= oDsSelectionSchema.Copy();
						System.Data.DataTable oDtSelected													= oDsClone.Tables[0];

						string strLogIn																		= string.Empty;
						string strAction																	= string.Empty;


						// For each original row, all copy rows with the same login are collected.
						// When there are two or more, they are replaced by one new row whose
						// ACTION joins theirs with commas. For example, "Document Created" and
						// "Document Edited" become "Document Created,Document Edited". Later
						// iterations for that login find only the merged row, so nothing changes.
						for(int i = oDsSelectionSchema.Tables[0].Rows.Count, j = 0; j < i; j++)
						{

							string strChangedACTION															= string.Empty;

							strLogIn																		= oDsSelectionSchema.Tables[0].Rows[j]["LOGIN_NAME"].ToString();

							// Single quotes in the login are doubled so the DataTable.Select
							// filter string stays valid.
							System.Data.DataRow[]oDrows														= oDsClone.Tables[0].Select("LOGIN_NAME = '" + strLogIn.Replace("'", "''") + "'" );

							if(oDrows.Length > 1)
							{
								System.Data.DataRow  oNewDrow												= oDsClone.Tables[0].NewRow();
								// The values are copied from the first match before the matching
								// rows are removed, so the new row keeps that user's other
								// columns.
								oNewDrow.ItemArray															= oDrows[0].ItemArray;

								foreach(System.Data.DataRow oDrow in oDrows)
								{
									if(strChangedACTION.Length > 0)
									{
										strChangedACTION                                                    = strChangedACTION + ",";
									}

									strChangedACTION														= strChangedACTION + oDrow["ACTION"].ToString();

									oDsClone.Tables[0].Rows.Remove(oDrow);
								}

								if(oNewDrow != null)
								{
									if(strChangedACTION.Length > 0)
									{
										oNewDrow["ACTION"]													= strChangedACTION;
									}
									oDsClone.Tables[0].Rows.Add(oNewDrow);
								}
								oDsClone.AcceptChanges();
							}
						}
						// The original set is replaced only after the whole loop has finished. An
						// exception inside the loop therefore leaves the unmerged original in
						// place.
						oDsSelectionSchema.Clear();
						oDsSelectionSchema																	= oDsClone.Copy();
						oDsClone																			= null;
					}
					catch(Exception oEx)
					{

						// Merge errors are logged and swallowed, so the mail still goes out with
						// the unmerged recipient list.
						try
						{
							oTools.ErrorLog(oEx.ToString(),oEx.Message,"SendMail","DocumentTools","Utilities");
						}
						catch{}
					}
				}

				DataSet		oDsTemp2						=	new System.Data.DataSet();

				int			iMailCacheType  =	-1;
				string		sCacheInput		=	string.Empty;
				string		sOutputXml		=	string.Empty;
				int			iCacheItemType	=	1;
				Nucleus_GateWay.cUtilities	oUtil			=	new Nucleus_GateWay.cUtilities(ref oTools);

				// Cache type 85 holds the "do not show" flag for obsolete mails and 86 holds it
				// for revoke mails. Both use cache item type 1 and an empty input.
				if(iOperation == 0)
				{
					iMailCacheType				=	85;
				}
				if(iOperation == 1)
				{
					iMailCacheType				=	86;
				}

				// eSuccess is not a local variable. This call writes its result into class state
				// that the other methods here can see.
				eSuccess					=	oUtil.GetCacheDetails(ref oDsTemp2,iMailCacheType,iCacheItemType,sCacheInput,ref sErrMsg);

				if(eSuccess == ReturnCode_Nucleus.Success)
				{
					if (oDsTemp2!=null && oDsTemp2.Tables.Count>0 && oDsTemp2.Tables[0].Rows.Count>0)
					{
						// CACHE_VALUE is parsed as an integer. Non-numeric text makes TryParse set
						// 0, so the dialog is shown, while any nonzero value suppresses it.
						sOutputXml				=	oDsTemp2.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
						int.TryParse(sOutputXml,out iDoNotShowMessage);
					}
					else
					{
						iDoNotShowMessage		=	0;
					}
				}
				else
				{
					iDoNotShowMessage		=	0;
				}


				// With no recipient rows nothing is sent, the cache is not written, and the method
				// still returns 1.
				if (oDsSelectionSchema!=null && oDsSelectionSchema.Tables.Count>0 && oDsSelectionSchema.Tables[0].Rows.Count>0)
				{
					if (iDoNotShowMessage==0 && !bMultipleSelection)
					{
						// The dialog receives the recipient set by reference along with the
						// subject and body. After ShowDialog, the chosen users are read back from
						// PropoDsUsers.
						frmSelectUsers				oFrm	=	new frmSelectUsers(ref oTools,ref oDsSelectionSchema,sSubject,sBody,Nucleus_Objects.Document);
						oFrm.IForDocUpdationMail			=   1;
						oFrm.IObjectId						=   vIDocID;
						oFrm.Text							=	sMailType;
					    oFrm.BShowMailConfigure             =   true;
						oFrm.ShowDialog();

						oDsSelectedUserSchema				=	(System.Data.DataSet)oFrm.PropoDsUsers;

						bindVars							=	new string[1];

						Nucleus_GateWay.cUtilities	oCtl	=	new Nucleus_GateWay.cUtilities(ref oTools);
						System.Data.DataSet oDsCacheInput 		= null;
						System.Data.DataRow oDataRow			= null;
						string	sInputXmlPath				    = string.Empty;
						oDsCacheInput							= new System.Data.DataSet();
						
                        // GetSchemaCreateCache supplies the INPUT_MAIN table that CreateCache
                        // expects. On failure a message box is shown and -1 is returned without
                        // setting rsErr.
                        if (oCtl.GetSchemaCreateCache(ref oDsCacheInput, ref sErrMsg) == ReturnCode_Nucleus.Failure)
                        {
                            System.Windows.Forms.MessageBox.Show(sErrMsg,oTools.ApplicationName,
															System.Windows.Forms.MessageBoxButtons.OK,
															System.Windows.Forms.MessageBoxIcon.Asterisk);
                            return rReturn;
                        }

						if(iOperation == 0)
						{
							// The dialog's IDoNotShowMessage is stored under cache type 85. The
							// cache read above then picks it up on the next obsolete mail.
							oDataRow								= oDsCacheInput.Tables["INPUT_MAIN"].NewRow();

							oDataRow["PROCESS_ID"]					= "1";
							oDataRow["CACHE_TYPE"]					= "85";
							oDataRow["CACHE_ITEM_TYPE"]				= 1;
							oDataRow["CACHE_VALUE"]					= oFrm.IDoNotShowMessage;


							oDsCacheInput.Tables["INPUT_MAIN"].Rows.Add(oDataRow);
							oDsCacheInput.AcceptChanges();

							if(oDsCacheInput.Tables["INPUT_MAIN"].Rows.Count > 0)
							{
								if(oCtl.CreateCache(ref oDsCacheInput,ref sErrMsg) != ReturnCode_Nucleus.Success)
								{
									// A cache write failure is thrown to the outer catch, which
									// returns -1 with sErrMsg placed in rsErr.
									throw new Exception(sErrMsg);
								}
							}
						}
						else if(iOperation == 1)
						{
							// This is the same cache write as above, but under type 86 for revoke
							// mails.
							oDataRow								= oDsCacheInput.Tables["INPUT_MAIN"].NewRow();

							oDataRow["PROCESS_ID"]					= "1";
							oDataRow["CACHE_TYPE"]					= "86";
							oDataRow["CACHE_ITEM_TYPE"]				= 1;
							oDataRow["CACHE_VALUE"]					= oFrm.IDoNotShowMessage;

							oDsCacheInput.Tables["INPUT_MAIN"].Rows.Add(oDataRow);
							oDsCacheInput.AcceptChanges();

							if(oDsCacheInput.Tables["INPUT_MAIN"].Rows.Count > 0)
							{
								if(oCtl.CreateCache(ref oDsCacheInput,ref sErrMsg) != ReturnCode_Nucleus.Success)
								{
									throw new Exception(sErrMsg);
								}

							}

						}
					}
					else
					{
						// Without the dialog, every recipient row from the query is used as the
						// mail list.
						oDsSelectedUserSchema				=	oDsSelectionSchema;
					}

					// A null or empty result from the dialog skips sending, and the method still
					// returns 1.
					if (oDsSelectedUserSchema!=null && oDsSelectedUserSchema.Tables.Count>0 && oDsSelectedUserSchema.Tables[0].Rows.Count>0)
					{
						// clone the DataSet
						System.Data.DataSet oDsClone															= oDsSelectedUserSchema.Copy();

						// clone the DataTable
						System.Data.DataTable oDtSelected   													= oDsClone.Tables[0];
						// CHECKED marks rows already kept. The removal filter skips them on later
						// iterations, so a kept row is never deleted afterwards.
						oDtSelected.Columns.Add("CHECKED");

						string strLogIn																			= string.Empty;
						string iSearchResultId																	= string.Empty;

						// Get the Row count from the DataTable
						int iSelectedDtRowLength																= oDsSelectedUserSchema.Tables[0].Rows.Count;

						// For each selected row, copy rows with the same login but a different
						// _W_SEARCH_RESULT_ID that are not yet CHECKED are removed, and the
						// matching row is marked. For example, with ids "a" then "b" for one
						// login, the first pass removes "b" and checks "a". The second pass finds
						// nothing to remove. Rows that share both login and id are not removed by
						// this filter.
						for(int i = 0; i < iSelectedDtRowLength; i++)
						{
							iSearchResultId																		= oDsSelectedUserSchema.Tables[0].Rows[i]["_W_SEARCH_RESULT_ID"].ToString();

							strLogIn																			= oDsSelectedUserSchema.Tables[0].Rows[i]["LOGIN_NAME"].ToString();

							System.Data.DataRow[]   oDrowsToRemove												= oDsClone.Tables[0].Select("LOGIN_NAME = '" + strLogIn.Replace("'", "''") + "' AND   _W_SEARCH_RESULT_ID <> '" + iSearchResultId.Replace("'", "''") + "' and  CHECKED is null");
							System.Data.DataRow[]	oDrowOfInterested											= oDsClone.Tables[0].Select("LOGIN_NAME = '" + strLogIn.Replace("'", "''") + "' AND   _W_SEARCH_RESULT_ID = '" + iSearchResultId.Replace("'", "''") + "'");

							if(oDrowsToRemove.Length != 0)
							{
								foreach(System.Data.DataRow dr in oDrowsToRemove)
								{
									oDsClone.Tables[0].Rows.Remove(dr);
								}
							}

							if(oDrowOfInterested.Length != 0)
							{
								oDrowOfInterested[0]["CHECKED"]    												= 1;
							}

							oDsClone.AcceptChanges();
						}

						// CC, NO_OF_COPIES and EXT_MAIL_ID are added only when missing.
						// EXT_MAIL_ID is selected by the recipient query, so it is normally
						// present already.
						if(!oDsClone.Tables[0].Columns.Contains("CC"))
						{
							oDsClone.Tables[0].Columns.Add("CC",typeof(Int32));
						}

						if(!oDsClone.Tables[0].Columns.Contains("NO_OF_COPIES"))
						{
							oDsClone.Tables[0].Columns.Add("NO_OF_COPIES",typeof(Int32));
						}

						if(!oDsClone.Tables[0].Columns.Contains("EXT_MAIL_ID"))
						{
							oDsClone.Tables[0].Columns.Add("EXT_MAIL_ID",typeof(Int32));
						}

						// Every row gets CC 0 and EXT_MAIL_ID 0, which overwrites the mail ids
						// read from USER_MSTR. A newly added NO_OF_COPIES column stays null.
						foreach(System.Data.DataRow dr in oDsClone.Tables[0].Rows)
						{
							dr["CC"]				= 0;
							dr["EXT_MAIL_ID"]		= 0;
						}

						// When the dialog was shown, the first remaining row's subject and message
						// are run through MailMessageInterpreter for this document. The results
						// become the final subject and body, and a failure throws with sLogMsg.
						if (iDoNotShowMessage==0 && !bMultipleSelection)
						{
							sInput                                                          = new string[2];
							sInput[0]                                                       = oTools.CompileSQL(oDsClone.Tables[0].Rows[0]["SUBJECT"].ToString());
							sInput[1]                                                       = oTools.CompileSQL(oDsClone.Tables[0].Rows[0]["MESSAGE"].ToString());
							if ((oUtilities.MailMessageInterpreter(ref sInput,0,vIDocID,ref sLogMsg,oTools.ServerID, 0, 0)) != ReturnCode_Nucleus.Success)
							{
                                throw new Exception(sLogMsg);
							}

							sSubject			=	sInput[0];
							sBody			    =	sInput[1];
						}
						else
						{
							// Without the dialog, the first row's subject and message are used as
							// they are. The query gives every row the same values.
							sBody				=	oDsClone.Tables[0].Rows[0]["MESSAGE"].ToString();
							sSubject			=	oDsClone.Tables[0].Rows[0]["SUBJECT"].ToString();
						}

						DataSet		oDsAttachment		=	null;

						// The mail category follows the operation, DocumentObsolete for 0 and
						// DocumentRevoke for 1. No attachments are sent.
						if(iOperation == 0)
						eRetVal				=	oMailTool.SendMail(oTools.LoginName,oDsClone,sSubject,sBody,oDsAttachment,0,
							"DOC",vIDocID,Shared.Enumerators.Mail.ExternalMailList.DocumentObsolete,ref sErrMsg);
						else if(iOperation == 1)
							eRetVal				=	oMailTool.SendMail(oTools.LoginName,oDsClone,sSubject,sBody,oDsAttachment,0,
								"DOC",vIDocID,Shared.Enumerators.Mail.ExternalMailList.DocumentRevoke,ref sErrMsg);
					
                    }
				}

				rReturn				=	1;
				return rReturn;
            }
            catch (Exception Ex)
			{
				// Any exception in the steps above ends here with -1. The message goes to rsErr
				// and the full text to the error log, and a failure while logging is ignored.
				rReturn			= -1;
                rsErr			= Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(),Ex.Message,"SendMail","DocumentTools","Utilities");
                }
                catch{}
                return rReturn;
			}

			finally
			{
				// The finally block runs after each return above and drops the references to the
				// locals.
				oMailTool				=	null;
				oDsSelectionSchema		=	null;
				oDsSelectedUserSchema	=	null;
				oDsTemp					=	null;
				oDsDocInfo				=	null;
				sSql					=	null;
				bindVars				=	null;
				oSbContext				=	null;
			}

		}

        /// <summary>
        /// Adds one INPUT_MAIN row to the caller's oDsInput for each workflow run of the object
        /// with WF_RUN.STATUS 0. oDsInput must already contain an INPUT_MAIN table with PROCESS_ID
        /// and RUN_ID columns. It returns 1 when no run is found and -1 when the query fails.
        /// </summary>
        public int IsWorkFlowNeedToFlush(int iObjectID, string sObjType, string sObjectNo, ref DataSet oDsInput, ref string rsErr)
        {
            int rReturn = -1;

            int eRetVal = -1;

            int iRunId = -1;
            int iRowSeq = -1;

            string sErrMsg = string.Empty;

            string sQuery = string.Empty;
            string dDate = string.Empty;
            string sErr = string.Empty;
            string sOperation = string.Empty;

            string[] sSql = new string[1];
            string[] bindVars = new string[1];

            System.Data.DataSet oDsGetData = new System.Data.DataSet();
            System.Data.DataSet oDsInputData = new System.Data.DataSet();

            try
            {


                sSql = new string[1];

                // The object type is passed through CompileSQL and embedded as an N'' literal,
                // while the integer id is concatenated directly.
                sSql[0] = "*,SELECT WR.RUN_ID FROM WF_RUN WR "
                    + "WHERE WR.OBJECT_TYPE = N'" + oTools.CompileSQL(sObjType) + "' AND WR.STATUS = 0  "
                    + "AND WR.OBJECT_ID = " + iObjectID.ToString();

                eRetVal = oTools.GetData(oTools.Native, sSql, ref oDsGetData, ref rsErr);

                if (eRetVal != 1)
                {
                    return rReturn;
                }

                if (oDsGetData != null && oDsGetData.Tables.Count > 0 && oDsGetData.Tables[0].Rows.Count > 0)
                {
                    // Only the first row's RUN_ID is parsed here, to decide whether anything is
                    // queued. Each queued row then takes the RUN_ID of its own run.
                    int.TryParse(oDsGetData.Tables[0].Rows[0]["RUN_ID"].ToString(), out iRunId);
                }

                // A first RUN_ID that fails to parse sets iRunId to 0, which adds nothing yet
                // still returns 1.
                if (iRunId != 0 && iRunId != -1 && oDsGetData !=null && oDsGetData.Tables.Count>0 && oDsGetData.Tables[0].Rows.Count>0)
                {
                    System.Data.DataRow oRow;
                    int iProcessId = 1;
                    // PROCESS_ID numbers the rows from 1 in result order, so run ids 12 and 15
                    // become (1,12) and (2,15). A non-numeric RUN_ID on a later row makes
                    // Convert.ToInt32 throw, and the catch returns -1.
                    foreach (System.Data.DataRow oDr in oDsGetData.Tables[0].Rows)
                    {
                        oRow = oDsInput.Tables["INPUT_MAIN"].NewRow();
                        oRow["PROCESS_ID"] = iProcessId;
                        oRow["RUN_ID"] = Convert.ToInt32(oDr["RUN_ID"].ToString());
                        oDsInput.Tables["INPUT_MAIN"].Rows.Add(oRow);
                        iProcessId++;
                    }
                    oDsInput.AcceptChanges();
                }

                rReturn = 1;

                return rReturn;
            }
            catch (Exception Ex)
            {
                rReturn = -1;
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "IsWorkFlowNeedToPause", "DocumentTools", "Utilities");
                }
                catch { }
                return rReturn;
            }
            finally
            {

                sSql = null;
                bindVars = null;

                dDate = null;
                sErr = null;

                oDsInputData = null;
                oDsGetData = null;

            }
        }

        /// <summary>
        /// Finds routing steps held on a run that has status 1 for this object, meaning steps with
        /// history status 2 and WF_ON_HOLD 1. It submits them all to cWorkFlow in one Undo call.
        /// oSbQuery is not read or written here.
        /// </summary>
        public int IsWorkFlowNeedToPlay(int iObjectID, string sObjType, ref System.Text.StringBuilder oSbQuery, ref string rsErr)
        {
            int rReturn = -1;

            int eRetVal = -1;

            int iRunId = -1;
            int iRowSeq = -1;

            string sErrMsg = string.Empty;

            string sQuery = string.Empty;
            string dDate = string.Empty;
            string sErr = string.Empty;
            string sOperation = string.Empty;

            string[] sSql = new string[1];
            string[] bindVars = new string[1];

            System.Data.DataSet oDsGetData = new System.Data.DataSet();
            System.Data.DataSet oDsInputData = new System.Data.DataSet();
            string sComments = string.Empty;



            try
            {

                // DISTINCT keeps each routing step once, because the history table can hold
                // several matching rows for the same step.
                sSql[0] = "*,SELECT DISTINCT ROUTING_ID,WRRH.RUN_ID,WRRH.ROUTING_SUB_ID FROM WF_RUN_ROUTING_HISTORY  WRRH "
                        + " INNER JOIN WF_RUN WF "
                        + " ON WF.RUN_ID = WRRH.RUN_ID "
                        + " WHERE WF.OBJECT_TYPE = N'" + oTools.CompileSQL(sObjType) + "' AND WF.STATUS = 1 AND WRRH.STATUS =2 AND WRRH.WF_ON_HOLD = 1 "
                        + " AND WF.OBJECT_ID =" + iObjectID.ToString();

                eRetVal = oTools.GetData(oTools.Native, sSql, ref oDsGetData, ref rsErr);

                if (eRetVal != 1)
                {
                    return rReturn;
                }

                if (oDsGetData != null && oDsGetData.Tables.Count > 0 && oDsGetData.Tables[0].Rows.Count > 0)
                {
                    // The run id of the first held step decides whether anything is submitted.
                    int.TryParse(oDsGetData.Tables[0].Rows[0]["RUN_ID"].ToString(), out iRunId);
                }

                if (iRunId != 0 && iRunId != -1)
                {
                    DataSet oDSSchema = new DataSet();
                    string[] sInput = null;
                    string sDocType = string.Empty;

                    int iInputNoOfrows = 1;

                    Nucleus_GateWay.cWorkFlow oWork = new Nucleus_GateWay.cWorkFlow(ref oTools);

                    Shared.NucleusEnumerators.WorkFlow.Operations eWFOprn = Shared.NucleusEnumerators.WorkFlow.Operations.Undo;

                    ReturnCode_Nucleus eReturnCode = ReturnCode_Nucleus.Failure;
                    

                    // GetSchema fills oDSSchema with the INPUT_MAIN layout for the Undo operation
                    // and prepares sInput. WFProcess later uses both of them.
                    eReturnCode = oWork.GetSchema(eWFOprn, ref oDSSchema, ref sInput);

                    if(eReturnCode == ReturnCode_Nucleus.Failure)
                    {
                        throw new Exception(WMsg.MsgManager.GetMessage("M_5988"));
                    }

                    // Only "DOC" gets a label. For any other type, the routing comment begins with
                    // a space.
                    if (sObjType == "DOC")
                    {
                        sDocType = "Document";
                    }

                    //***********Get Current Date****************//

                    eRetVal = oTools.GetDate(ref dDate, ref sErr);

                    if (eRetVal != 1)
                    {
                        throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));
                    }

                    // The "hh:mm:tt" pattern with the en-US culture turns 14:05 into "02:05:PM",
                    // with a colon before the designator.
                    dDate = Convert.ToDateTime(dDate).ToString("dd/MM/yyyy hh:mm:tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                    System.Data.DataRow oRow;
                    foreach (System.Data.DataRow oDr in oDsGetData.Tables[0].Rows)
                    {

                        oRow = oDSSchema.Tables["INPUT_MAIN"].NewRow();
                        oRow["PROCESS_ID"] = iInputNoOfrows;
                        oRow["RUN_ID"] = Convert.ToInt32(oDr["RUN_ID"].ToString());
                        oRow["ROUTING_ID"] = Convert.ToInt32(oDr["ROUTING_ID"].ToString());
                        oRow["ROUTING_SUB_ID"] = Convert.ToInt32(oDr["ROUTING_SUB_ID"].ToString());
                        // sComments is still empty at this point. The stored comment therefore
                        // reads "Document  got revoked by " followed by the login, " On " and the
                        // date.
                        oRow["ROUTING_COMMENTS"] = sDocType + " " + oTools.CompileSQL(sComments) + " got revoked by " + oTools.LoginName + " On " + dDate + ".";
                        oDSSchema.Tables["INPUT_MAIN"].Rows.Add(oRow);
                        iInputNoOfrows = iInputNoOfrows + 1;

                    }

                    oDSSchema.AcceptChanges();
                    eReturnCode = ReturnCode_Nucleus.Failure;
                    // All held steps go in one call, one INPUT_MAIN row each, with PROCESS_ID
                    // counting from 1.
                    eReturnCode = oWork.WFProcess(eWFOprn, ref oDSSchema, ref sInput);

                    if (eReturnCode == ReturnCode_Nucleus.Failure)
                    {
                        rReturn = -1;
                        // On failure, the error text is taken from the last element of sInput
                        // after RemoveMessageTag strips its tags.
                        throw new Exception(oWork.RemoveMessageTag(sInput[sInput.Length - 1].ToString()));
                    }
                }

                rReturn = 1;

                return rReturn;
            }
            catch (Exception Ex)
            {
                rReturn = -1;
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "IsWorkFlowNeedToPlay", "DocumentTools", "Utilities");
                }
                catch { }
                return rReturn;
            }
            finally
            {

                sSql = null;
                bindVars = null;

                dDate = null;
                sErr = null;

                oDsInputData = null;
                oDsGetData = null;

            }
        }
        /// <summary>
        /// This is the same held-step query as IsWorkFlowNeedToPlay without DISTINCT, used only to
        /// report existence. bHaveWorkflow is set to true when a row exists and is never set to
        /// false, so the caller's initial value stands when there are none.
        /// </summary>
        public int IsObsoleteObjectHaveWorkflow(int iObjectID, string sObjType, ref bool bHaveWorkflow, ref string rsErr)
        {
            int rReturn = -1;

            int eRetVal = -1;

            string[] sSql = new string[1];
            string[] bindVars = new string[1];

            System.Data.DataSet oDsGetData = new System.Data.DataSet();
            try
            {
                sSql[0] = "*,SELECT ROUTING_ID,WRRH.RUN_ID,WRRH.ROUTING_SUB_ID FROM WF_RUN_ROUTING_HISTORY  WRRH "
					    + " INNER JOIN WF_RUN WF "
					    + " ON WF.RUN_ID = WRRH.RUN_ID "
					    + " WHERE WF.OBJECT_TYPE = N'" + oTools.CompileSQL(sObjType) + "' AND WF.STATUS = 1 AND WRRH.STATUS =2 AND WRRH.WF_ON_HOLD = 1 "
					    + " AND WF.OBJECT_ID =" + iObjectID.ToString();
                eRetVal = oTools.GetData(oTools.Native, sSql, ref oDsGetData, ref rsErr);

                if (eRetVal != 1)
                {
                    return rReturn;
                }

                if (oDsGetData != null && oDsGetData.Tables.Count > 0 && oDsGetData.Tables[0].Rows.Count > 0)
                {
                    bHaveWorkflow = true;
                }

                rReturn = 1;

                return rReturn;
            }
            catch (Exception Ex)
            {
                rReturn = -1;
                rsErr = Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "IsWorkFlowNeedToPlay", "DocumentTools", "Utilities");
                }
                catch { }
                return rReturn;
            }
            finally
            {

                oDsGetData = null;
                sSql = null;
                bindVars = null;
            }
        }
        /// <summary>
        /// For "DOC" it calls IsDocumentObsolete on each id with the same revision and version
        /// numbers. It sets sMessage only when one of them is obsolete and returns 1 either way. A
        /// null list throws and is returned as -1 without logging.
        /// </summary>
        public int CheckInObsoleteStatus(System.Collections.ArrayList iObjectIDs, int iRevisionNo, int iVerNo,int iOperation, string sObjType, ref string sMessage,ref  string rsErr)
        {
            int rReturn = -1;

            int eRetVal = -1;

            string sObjTypeText = string.Empty;

            string sCheckInMsg = string.Empty;

            string sErr = string.Empty;

            bool bIsObsolete = false;
            bool bIsCheckInObsolete = false;

            try
            {
                if (sObjType == "DOC")
                {
                    sObjTypeText = "document";
                    if (iObjectIDs.Count >= 1)
                    {
                        for (int index = 0; index < iObjectIDs.Count; index++)
                        {
                            // Each ArrayList entry is converted with Convert.ToInt32, so an entry
                            // that cannot be converted throws into the catch.
                            int iDocId = System.Convert.ToInt32(iObjectIDs[index]);

                            // bIsObsolete is shared across iterations and is never reset. After
                            // one obsolete id it stays true, and an id whose check fails leaves it
                            // unchanged.
                            eRetVal = IsDocumentObsolete(iDocId, iRevisionNo, iVerNo, ref bIsObsolete, ref sErr);
                            if (bIsObsolete)
                            {
                                bIsCheckInObsolete = true;
                            }
                        }
                    }
                }
                // With more than one id, the message does not name an operation. With one id,
                // operation codes 3, 8, 7, 6 and 4 choose View, Replace, Check out, Check in and
                // Copy, and any other code leaves the message empty.
                if (iObjectIDs.Count > 1)
                {
                    if (sObjType == "DOC")
                        sCheckInMsg = "Some of the selected " + sObjTypeText + "(s) are Obsolete.";
                }
                else
                {
                    if (iOperation == 3)
                    {
                        sCheckInMsg = "You are trying to View an obsolete " + sObjTypeText + ".";
                    }
                    else if (iOperation == 8)
                    {
                        sCheckInMsg = "You are trying to Replace an obsolete " + sObjTypeText + ".";
                    }
                    else if (iOperation == 7)
                    {
                        sCheckInMsg = "You are trying to Check out an obsolete " + sObjTypeText + ".";
                    }
                    else if (iOperation == 6)
                    {
                        sCheckInMsg = "You are trying to Check in an obsolete " + sObjTypeText + ".";
                    }
                    else if (iOperation == 4)
                    {
                        sCheckInMsg = "You are trying to Copy an obsolete " + sObjTypeText + ".";
                    }

                }
              
                if (bIsCheckInObsolete)
                {
                    rReturn = 1;
                    sMessage = sCheckInMsg;

                    return rReturn;
                }

                rReturn = 1;

                return rReturn;
            }
            catch (Exception Ex)
            {
                rReturn = -1;
                rsErr = Ex.Message;
                return rReturn;
            }
            finally
            {

            }
        }
		/// <summary>
		/// Reads DOC_STATUS for the given revision and version from both DOC_INFO and DOC_INFO_REV.
		/// Only the first row returned decides the result. It returns -1 with a coded message when
		/// the query yields no set, no table or no rows.
		/// </summary>
		public int IsDocumentObsolete(int viDocID,int iRevNo,int iVerNo ,ref bool brbIsObsolete,ref string rsErr)
		{
			int				rReturn			= -1;
			int				eRetVal			= -1;
			string[]		bindVars        = new string[1];
			System.Data.DataSet  oDs		= null;
			bool            bVal            = false;

			try
			{

                bindVars[0] =   "*, Select DOC_STATUS From DOC_INFO Where IDOC_ID  = " + viDocID.ToString() + 
                                "AND INT_REV_NO =" + iRevNo.ToString() + "AND VERSION_NO=" + iVerNo.ToString() +
                                " UNION  Select DOC_STATUS From DOC_INFO_REV Where IDOC_ID = " + viDocID.ToString() + 
                                "AND INT_REV_NO =" + iRevNo.ToString() + "AND VERSION_NO=" + iVerNo.ToString() + "";


				eRetVal				=	oTools.GetData(oTools.Native,bindVars,ref oDs,ref rsErr);

				if (eRetVal != 1)
				{
					return rReturn;
				}

				if (oDs == null)
				{
					// The three empty-result cases share message M_5971 and differ only in the
					// codes 700130, 700131 and 700132.
					rsErr			=	oTools.GetMessage(MsgManager.GetMessage("M_5971"), 700130, true);
					return rReturn;
				}

				if (oDs.Tables.Count == 0)
				{
					rsErr			=	oTools.GetMessage(MsgManager.GetMessage("M_5971"), 700131, true);
					return rReturn;
				}

				if (oDs.Tables[0].Rows.Count == 0)
				{
					rsErr			=	oTools.GetMessage(MsgManager.GetMessage("M_5971"), 700132, true);
					return rReturn;
				}

				// An empty status means not obsolete and counts as success.
				if (oDs.Tables[0].Rows[0]["DOC_STATUS"].ToString().Length == 0)
				{
                    brbIsObsolete       = false;
                    rReturn             = 1;
                    return rReturn;
				}

                // A numeric status other than 4 means not obsolete. A non-numeric status makes
                // Convert.ToInt32 throw, and the catch returns -1.
                if (oDs.Tables[0].Rows[0]["DOC_STATUS"].ToString().Length > 0
                    && Convert.ToInt32(oDs.Tables[0].Rows[0]["DOC_STATUS"].ToString()) != 4)
                {
                    brbIsObsolete = false;
					
					rReturn			=	1;
					return rReturn;    
				}
				
				brbIsObsolete		=	true;
				rReturn				=	1;
				return rReturn;
			}
			catch (Exception Ex)
			{
				rsErr		=	Ex.Message;
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "IsDocumentObsolete", "DocumentTools", " Document");
                }
                catch{}
                return rReturn;
			}
			finally
			{

			}
		}

        /// <summary>
        /// Checks whether some documents are obsolete based on IDOC_ID
        /// </summary>
        /// <param name="oDsDocuments">Dataset containing IDOC_ID(s)</param>
        /// <param name="rsErr">Error Message</param>
        /// <returns>1 if success; -1 otherwise</returns>
        public int CheckObsoleteDocuments(System.Data.DataSet oDsDocuments, ref string rsErr)
        {
            int rReturn = -1;

            int eRetVal = -1;

            string sErr = string.Empty;

            string sSerachIdDocCreate = string.Empty;

            System.Text.StringBuilder sbSqlCondition = null;

            string[] bindVars = null;

            string sDocIdInCondition = string.Empty;

            long lDocId;

            System.Data.DataSet oDSDocStatus = new System.Data.DataSet();

            try
            {

                // A null or empty input set returns 1 without querying. A set whose table lacks an
                // IDOC_ID column returns -1 and leaves rsErr unchanged.
                if (oDsDocuments != null && oDsDocuments.Tables.Count > 0 && oDsDocuments.Tables[0].Rows.Count > 0)
                {
                    if (!oDsDocuments.Tables[0].Columns.Contains("IDOC_ID"))
                    {
                        return rReturn;
                    }

                    // Builds a comma-separated list of distinct numeric ids, so 7, 9, 7 becomes
                    // "7,9". Empty and non-numeric values are skipped.
                    foreach (System.Data.DataRow dr in oDsDocuments.Tables[0].Rows)
                    {
                        if (dr["IDOC_ID"].ToString().Length > 0 && long.TryParse(dr["IDOC_ID"].ToString(), out lDocId))
                        {
                            if (sDocIdInCondition.Length == 0)
                            {
                                sDocIdInCondition = lDocId.ToString();
                            }
                            else
                            {
                                // Both sides are wrapped in commas so that 7 does not match inside
                                // 17.
                                if (!("," + sDocIdInCondition + ",").Contains("," + lDocId.ToString() + ","))
                                {
                                    sDocIdInCondition = sDocIdInCondition + "," + lDocId.ToString();
                                }
                            }
                        }

                    }

                    if (sDocIdInCondition.Length > 0)
                    {
                        bindVars = new string[1];
                        bindVars[0] = "*,Select DOC_STATUS From DOC_INFO Where IDOC_ID IN(" + sDocIdInCondition + ")";

                        // The GetData result is not checked. A failed query leaves no rows, and
                        // the method returns 1 with no message.
                        oTools.GetData(oTools.Native, bindVars, ref oDSDocStatus, ref sErr);

                        if (oDSDocStatus != null && oDSDocStatus.Tables.Count > 0 && oDSDocStatus.Tables[0].Rows.Count > 0)
                        {
                            // If any listed document has status 4, rsErr receives message M_6923
                            // while the method still returns 1. Callers therefore have to check
                            // rsErr as well as the return value.
                            System.Data.DataRow[] dr = oDSDocStatus.Tables[0].Select("DOC_STATUS=4");
                            if (dr.Length != 0)
                            {
                                rsErr = WMsg.MsgManager.GetMessage("M_6923");
                                rReturn = 1;
                                return rReturn;


                            }



                        }
                    }

                }

                rReturn = 1;
                return rReturn;
            }
            catch (Exception Ex)
            {
                rReturn = -1;
                rsErr = Ex.Message;
                return rReturn;
            }
            finally
            {
                oDSDocStatus = null;
            }

        }

	}
}
