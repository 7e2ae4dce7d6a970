/*
 * Drives part status changes on top of WBizLogics.CPartMaster, using the Shared.Tools instance
 * given to the constructor for queries, login name, settings and error logging. ChangeStatusPart
 * changes one part. Then, unless oTools.SuppressMails is 1, it reads the login's mail preference,
 * may show a recipient dialog, stores the choice, drops duplicate logins and sends a templated
 * mail. ApproveAndReleasePart approves and then releases a batch of parts. ReleasePartOnDocRelease
 * and RevisePartOnDocRevise find the parts linked to a document and pass each one to
 * ChangeStatusPart on a new PartTools. The AutoCreateCNRequest overloads insert a change request
 * row after a Yes/No prompt.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using Nucleus_GateWay;
namespace Utilities
{
	  /// <summary>
	  /// ChangeStatusPart, Validate and both AutoCreateCNRequest overloads can open modal Windows
	  /// Forms dialogs or message boxes, so callers must run them on a thread that can show forms.
	  /// </summary>
	  public class PartTools
	{
		#region "   Global Variables & Objects    "

		/// <summary>
		/// Held for the life of the instance and passed on by ref to every business-logic object,
		/// dialog and helper these methods create, so they all work against this same Tools
		/// instance.
		/// </summary>
		Shared.Tools oTools;
		/// <summary>
		/// Defaults to -1, which is the only value that lets ApproveAndReleasePart run its release
		/// stage; any other value makes it stop after approving.
		/// </summary>
		private int iDoNotReleasePart = -1;

		#endregion

		#region "    Constructor   "

		/// <summary>
		/// The caller's Tools reference is stored as given and is not copied, so later changes to
		/// that object are seen by every method here.
		/// </summary>
		public PartTools(ref Shared.Tools roTools)
		{
			//Set Object in Global Variable
			this.oTools = roTools;
		}

		#endregion

		#region "    Properties   "

		/// <summary>
		/// Set this to anything but -1 before calling ApproveAndReleasePart to approve linked parts
		/// without releasing them; no other method reads it.
		/// </summary>
		public int DoNotReleasePart
		{
			get
			{
				return iDoNotReleasePart;
			}
			set
			{
				iDoNotReleasePart = value;
			}
		}

		#endregion

		#region  "   Methods   "

		/// <summary>		
		/// Function used to Approve,Release, Make Active, Make Inactive, Override Facility Code Or To make Unreleased Part
		/// </summary>
		/// <param name="iPartId">Int:PartId</param>
		///<param name="iPartStatus">ref Int:Part Status (Function Returns Part Status)</param>
		/// <param name="sActions">Enumerator:Part_Actions</param>
		/// <param name="sComment">ref String:Comment (Function Updates Local Comment to DataBase)</param>
		/// <param name="ChangeStatusMsg">ref String:Return Error/Info Message</param>
		///<returns>WBizLogics.CEnum.ReturnCodes</returns>
		public WBizLogics.CEnum.ReturnCodes ChangeStatusPart(int iPartId, ref int iPartStatus, Shared.Enumerators.Part_Actions sActions, ref string sComment, ref string ChangeStatusMsg)
		{
			//Declaring
			WBizLogics.CEnum.ReturnCodes Retval = WBizLogics.CEnum.ReturnCodes.FAILURE;
			// This, not Retval, is what the method returns. It becomes SUCCESS as soon as
			// CPartMaster.ChangeStatus succeeds, so an exception in the later mail steps still
			// returns SUCCESS and only shows up in ChangeStatusMsg.
			WBizLogics.CEnum.ReturnCodes result = WBizLogics.CEnum.ReturnCodes.FAILURE;
			// Ref output array for ExecuteSQL when the MESSAGE_SETTING row is written.
			string[] sSQL = new string[1];
			string sErrDesp = string.Empty;
			bool bIsMailToBeSend = false;
			sSQL[0] = "-1";
			string lc_sUser = string.Empty;
			string sEntitiesGenKey = string.Empty;
			string[] sToken;
			string sCompleteMailList = string.Empty;
			string sEmailid = string.Empty;
			string sWhere = string.Empty;
			// Filled by ChangeStatus with the rows later shown in the recipient dialog, or mailed
			// directly when the dialog is skipped.
			System.Data.DataSet oDsPart = new System.Data.DataSet();
			System.Data.DataSet oDsSelectedUser = new System.Data.DataSet();
            System.Data.DataSet oDsSelUser = new System.Data.DataSet();
			int iNumUsers = 0;
            string sSelectQuery = string.Empty;
			int iMailDoOurNotShow = 0,iTotalUsers = 0,iLoopChild = 0;
			bool bIsUserPressedOK = false;
			int lc_iTableCount = -1;
            string sMessage = string.Empty;
            WBizLogics.CPartMaster oPartMaster = new WBizLogics.CPartMaster();
			string[] sTableName = new string[1];			
			// Built before the try, so it is available to the subject and message interpreter
			// inside the mail loop.
			Nucleus_GateWay.cUtilities oUtility = new Nucleus_GateWay.cUtilities(ref this.oTools);
			string sMailErr = string.Empty;

			try
			{
				sSQL[0] = "0";
								
				sSelectQuery = "";

                // Performs the status change itself. iPartStatus, sComment and ChangeStatusMsg
                // come back to the caller through the ref parameters. oDsPart, sEmailid and
                // sEntitiesGenKey feed the mail steps below.
                Retval = oPartMaster.ChangeStatus(iPartId, ref iPartStatus, sActions, ref sComment, ref oDsPart, ref sEmailid, ref sEntitiesGenKey, ref ChangeStatusMsg, ref this.oTools);

				if(Retval == WBizLogics.CEnum.ReturnCodes.SUCCESS)
				{
					// From here on the part's status is already changed, and nothing below undoes
					// it.
					result = WBizLogics.CEnum.ReturnCodes.SUCCESS;

					//Following Code used to Change From Status and update DataBase					
					Retval = WBizLogics.CAccessGateway.GetDate(ref sErrDesp, ref sSelectQuery);

					//Show configure screen from here.
					if (oTools.SuppressMails != 1)
					{
						// Reads the current login's three per-action mail flags. The login name
						// goes through CompileSQL before it is embedded in the N'' literal.
						sTableName[0] = "*,SELECT PART_RELEASE_MAIL,PART_CREATE_MAIL,PART_APPROVE_MAIL FROM MESSAGE_SETTING" +
							" WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'";
						// If the login has no MESSAGE_SETTING row, iMailDoOurNotShow stays 0 and
						// the recipient dialog is shown.
						lc_iTableCount = oTools.GetData(oTools.Native, sTableName, ref oDsSelectedUser, ref sSelectQuery);

						if (oDsSelectedUser != null && oDsSelectedUser.Tables.Count > 0)
						{
							if (oDsSelectedUser.Tables[0].Rows.Count > 0)
							{
								// Only Release, Approve and Submit have a stored flag. Every other
								// action, such as Deactivate or Revise, leaves iMailDoOurNotShow
								// at 0 and always gets the dialog.
								if (sActions == Shared.Enumerators.Part_Actions.Release)
								{
									// A null or non-numeric column value makes TryParse fail and
									// yields 0, which is treated the same as "show the dialog".
									int.TryParse(oDsSelectedUser.Tables[0].Rows[0]["PART_RELEASE_MAIL"].ToString(), out iMailDoOurNotShow);
								}
								else if (sActions == Shared.Enumerators.Part_Actions.Approve)
								{
									int.TryParse(oDsSelectedUser.Tables[0].Rows[0]["PART_APPROVE_MAIL"].ToString(), out iMailDoOurNotShow);
								}
								else if (sActions == Shared.Enumerators.Part_Actions.Submit)
								{
									int.TryParse(oDsSelectedUser.Tables[0].Rows[0]["PART_CREATE_MAIL"].ToString(), out iMailDoOurNotShow);
								}
							}
						}
						// 0 means ask the user for recipients through the dialog; any other value
						// skips the dialog and mails every row that ChangeStatus returned.
						if (iMailDoOurNotShow == 0)
						{
							// Cleared so that, when the action matches none of the branches below,
							// the guard before ExecuteSQL finds nothing to run.
							sTableName[0] = null;
							// The dialog receives the rows and identifiers produced by
							// ChangeStatus, and works on the same Tools instance.
							frmSelectUsers fmSelectUsers = new frmSelectUsers(ref this.oTools, ref oDsPart, sEmailid,
								sEntitiesGenKey, Shared.NucleusEnumerators.Nucleus_Objects.PartMaster);
							// Release, Submit and Approve mark the mail as a document-update mail;
							// other actions leave the dialog's default in place.
							switch (sActions)
							{
				case Shared.Enumerators.Part_Actions.Release:
				case Shared.Enumerators.Part_Actions.Submit:
				case Shared.Enumerators.Part_Actions.Approve:
								fmSelectUsers.IForDocUpdationMail = (int)Shared.Enumerators.FMC_BooleanStatus.Yes;
								break;
							}
							fmSelectUsers.Text = " Send Mail On Part " + sActions.ToString();
							fmSelectUsers.SObjectType = "PRT";
							fmSelectUsers.IObjectId = iPartId;
							fmSelectUsers.BShowMailConfigure = true;
							// Modal call. After it returns, PropoDsUsers replaces the settings
							// dataset with the recipients the user picked, and BOKButtonClicked
							// decides whether anything is sent.
							fmSelectUsers.ShowDialog();
							oDsSelectedUser = (System.Data.DataSet)fmSelectUsers.PropoDsUsers;
							// With Cancel this stays false and no mail goes out, but the dialog's
							// "do not show" choice below is still saved.
							bIsUserPressedOK = fmSelectUsers.BOKButtonClicked;
							string[] strQuery1 = new string[1];
							System.Data.DataSet oDS = new System.Data.DataSet();
                            WBizLogics.CBom oBom = new WBizLogics.CBom();
							// This CONFIG_ORDER flag is read for every action but used only by the
							// Release and Approve branches.
							strQuery1[0] = "*,SELECT PROJ_REVISE_ON_LINE_ITEM_REVISION FROM CONFIG_ORDER";
							this.oTools.GetData(this.oTools.Native, strQuery1, ref oDS, ref sSelectQuery);
							// Code For Storing Do not notify this type of message again based on Actions 
							if (sActions == Shared.Enumerators.Part_Actions.Release)
							{
								// int.Parse needs a row with a numeric value. An empty
								// CONFIG_ORDER throws here, which is caught below with result
								// already SUCCESS and no mail sent.
								if (int.Parse(oDS.Tables[0].Rows[0]["PROJ_REVISE_ON_LINE_ITEM_REVISION"].ToString()) == 1)
								{
                                    // When the order-revision flag is 1, the BOM order status is
                                    // updated, with the action's enum value passed as the status.
                                    oBom.UpdateOrderStatus(iPartId, (int)sActions);
								}
								// Upsert: it updates PART_RELEASE_MAIL for this login if the row
								// exists, otherwise inserts one. The dialog's IDoNotShowMessage is
								// stored in the same column that is read for Release above, so a
								// nonzero value skips the dialog next time.
								sTableName[0] = " IF EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "')" +
									"UPDATE MESSAGE_SETTING SET PART_RELEASE_MAIL=" + fmSelectUsers.IDoNotShowMessage.ToString() + " WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'" +
									" ELSE " +
									" INSERT INTO MESSAGE_SETTING(LOGIN_NAME,PART_RELEASE_MAIL) VALUES(" +
									" N'" + oTools.CompileSQL(oTools.LoginName) + "'," + fmSelectUsers.IDoNotShowMessage.ToString() + ")";
							}
							else if (sActions == Shared.Enumerators.Part_Actions.Submit)
							{
								// Same upsert for Submit, writing PART_CREATE_MAIL, which is the
								// column read for Submit when deciding whether to show the dialog.
								sTableName[0] = " IF EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "')" +
									"UPDATE MESSAGE_SETTING SET PART_CREATE_MAIL=" + fmSelectUsers.IDoNotShowMessage.ToString() + " WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'" +
									" ELSE " +
									" INSERT INTO MESSAGE_SETTING(LOGIN_NAME,PART_CREATE_MAIL) VALUES(" +
									" N'" + oTools.CompileSQL(oTools.LoginName) + "'," + fmSelectUsers.IDoNotShowMessage.ToString() + ")";
							}
							else if (sActions == Shared.Enumerators.Part_Actions.Approve)
							{
								if (int.Parse(oDS.Tables[0].Rows[0]["PROJ_REVISE_ON_LINE_ITEM_REVISION"].ToString()) == 1)
								{

                                    oBom.UpdateOrderStatus(iPartId, (int)sActions);
								}

								// Same upsert for Approve on PART_APPROVE_MAIL. Like Release, it
								// first updates the BOM order status when the order-revision flag
								// is 1.
								sTableName[0] = " IF EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "')" +
									"UPDATE MESSAGE_SETTING SET PART_APPROVE_MAIL=" + fmSelectUsers.IDoNotShowMessage.ToString() + " WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'" +
									" ELSE " +
									" INSERT INTO MESSAGE_SETTING(LOGIN_NAME,PART_APPROVE_MAIL) VALUES(" +
									" N'" + oTools.CompileSQL(oTools.LoginName) + "'," + fmSelectUsers.IDoNotShowMessage.ToString() + ")";
							}
							// The statement runs only when one of the three branches built it. For
							// other actions sTableName[0] is still null from before the dialog.
							if (sTableName.Length > 0 && sTableName[0] != null && sTableName[0].Trim().Length > 0)
								lc_iTableCount = oTools.ExecuteSQL(oTools.Native, sTableName, ref sSQL, ref sSelectQuery);
						}
						else
						{
							// No-dialog path: every row ChangeStatus returned becomes a recipient.
							// The dataset is the same object, not a copy.
							oDsSelectedUser = oDsPart;
							if (oDsSelectedUser != null && oDsSelectedUser.Tables.Count > 0)
							{
								if (oDsSelectedUser.Tables[0].Rows.Count > 0)
								{
									for (iLoopChild = 0; iLoopChild < oDsSelectedUser.Tables[0].Rows.Count; iLoopChild++)
									{
										// Renumbers _W_SEARCH_RESULT_ID to 1..n so that each row
										// has a distinct id for the duplicate filter below. For
										// example, three rows become 1, 2 and 3.
										oDsSelectedUser.Tables[0].Rows[iLoopChild]["_W_SEARCH_RESULT_ID"] = iLoopChild + 1;
									}
									oDsSelectedUser.AcceptChanges();
								}
								// The DataColumnCollection indexer matches names
								// case-insensitively when only one column matches, so
								// "_W_SEARCH_RESULT_Id" finds the column filled above. This line
								// runs even when the table has no rows.
								oDsSelectedUser.Tables[0].PrimaryKey = new System.Data.DataColumn[] { oDsSelectedUser.Tables[0].Columns["_W_SEARCH_RESULT_Id"] };
								// Marks the recipients as confirmed. The row-count check that
								// follows still stops an empty table from being mailed.
								bIsUserPressedOK = true;
							}
						}
						// Reached both after the dialog's OK and on the no-dialog path.
						if (bIsUserPressedOK)	//Mail to users
						{
							if (oDsSelectedUser != null && oDsSelectedUser.Tables.Count > 0 && oDsSelectedUser.Tables[0].Rows.Count > 0)
							{
								// The duplicate filter removes rows from this copy while the loop
								// indexes the original, so the loop's row count and positions stay
								// stable.
								oDsSelUser = oDsSelectedUser.Copy();
								System.Data.DataTable oDtSelUser = oDsSelUser.Tables[0];
								// CHECKED starts null in every row and is set only on the row kept
								// for a login, which protects that row from later removal.
								oDtSelUser.Columns.Add("CHECKED");
                                Shared.Enumerators.Mail.ExternalMailList Mail_Template;
                                WBizLogics.CUtilities_Mail oUtilities_Mail;
                                string sLogIn = string.Empty, sSearchId = string.Empty;
                  // Fixed to the original row count; removals happen only in the copy.
                  iNumUsers = oDsSelectedUser.Tables[0].Rows.Count;
								for (int i = 0; i < iNumUsers;i++)
								{
                                  // Keeps the first row for each login and drops the rest. For
                                  // rows (1,'ann'), (2,'bob'), (3,'ann'): pass 1 removes id 3 and
                                  // checks id 1. Pass 2 checks id 2. Pass 3 finds no unchecked
                                  // 'ann' row other than id 3, and id 3 is already gone, so
                                  // nothing changes.
                                  sSearchId = oDsSelectedUser.Tables[0].Rows[i]["_W_SEARCH_RESULT_ID"].ToString();
                                  // Single quotes are doubled so that the login can sit inside the
                                  // quoted literal of the DataTable.Select filter.
                                  sLogIn = oDsSelectedUser.Tables[0].Rows[i]["LOGIN_NAME"].ToString().Replace("'", "''");
                                  // dr1 is the other unchecked rows with the same login, which are
                                  // removed. dr2 is this row in the copy, which is empty once an
                                  // earlier pass has removed it.
                                  DataRow[] dr1 = oDsSelUser.Tables[0].Select("LOGIN_NAME = '" + sLogIn + "' AND   _W_SEARCH_RESULT_ID <> '" + sSearchId + "' and  CHECKED is null");
                                  DataRow[] dr2 = oDsSelUser.Tables[0].Select("LOGIN_NAME = '" + sLogIn + "' AND   _W_SEARCH_RESULT_ID = '" + sSearchId + "'");
                                  if (dr1.Length > 0)
                                  {
                                    foreach (DataRow nDr in dr1)
                                    oDsSelUser.Tables[0].Rows.Remove(nDr);
                                  }
                                  if (dr2.Length > 0) dr2[0]["CHECKED"] = (int)Shared.Enumerators.FMC_BooleanStatus.Yes;
                                  // Commits the CHECKED edit before the next pass filters on it.
                                  oDsSelUser.AcceptChanges();
								}

                                // Maps the action to a mail template. Actions not listed here,
                                // such as Revise, are sent with None.
                                Mail_Template = Shared.Enumerators.Mail.ExternalMailList.None;

								if (sActions == Shared.Enumerators.Part_Actions.Submit)
									Mail_Template = Shared.Enumerators.Mail.ExternalMailList.PartCreated;
								if (sActions == Shared.Enumerators.Part_Actions.Approve)
									Mail_Template = Shared.Enumerators.Mail.ExternalMailList.PartApproved;
								if (sActions == Shared.Enumerators.Part_Actions.Deactivate)
									Mail_Template = Shared.Enumerators.Mail.ExternalMailList.PartDeactivated;
								if (sActions == Shared.Enumerators.Part_Actions.Release)
									Mail_Template = Shared.Enumerators.Mail.ExternalMailList.PartReleased;
								if (sActions == Shared.Enumerators.Part_Actions.Obsolete)
									Mail_Template = Shared.Enumerators.Mail.ExternalMailList.PartObsolete;
								if (sActions == Shared.Enumerators.Part_Actions.UnRelease)
									Mail_Template = Shared.Enumerators.Mail.ExternalMailList.PartUnReleased;

								System.Data.DataRow gDr;
								// Each row's SUBJECT and MESSAGE pass through CompileSQL and then
								// the interpreter, which fills them for this part and server
								// before sending.
								for (int i = 0; i < oDsSelUser.Tables[0].Rows.Count; i++)
								{
									gDr = oDsSelUser.Tables[0].Rows[i];
									//NOTE : Subject and Message are fetched from dataset field oDsSelectedUser.
									sTableName = new string[2];
									string[] sSubMsg = new string[2];
									// SUBJECT and MESSAGE must be columns of the recipient rows,
									// whether those rows came from the dialog or from
									// ChangeStatus.
									sSubMsg[0] = oTools.CompileSQL(gDr["SUBJECT"].ToString());
									sSubMsg[1] = oTools.CompileSQL(gDr["MESSAGE"].ToString());
									lc_iTableCount = 0;

									//Interpreter
									if (oUtility.MailMessageInterpreter(ref sSubMsg, (int)Shared.NucleusEnumerators.Nucleus_Objects.PartMaster, iPartId,
										ref sMailErr, oTools.ServerID, 0, 0) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SUCCESS)
									{
										// An interpreter failure aborts the whole send for all
										// recipients. The text ends up in ChangeStatusMsg, and the
										// method still returns SUCCESS.
										throw new System.Exception(sMailErr);
									}
									// An empty interpreted text keeps the row's original value
									// rather than blanking it.
									if (sSubMsg[0].Length > 0)
									{
										gDr["SUBJECT"] = sSubMsg[0];
									}
									if (sSubMsg[1].Length > 0)
									{
										gDr["MESSAGE"] = sSubMsg[1];
									}
								}
								// The mail utility is built from CAccessGateway's static moTools
								// and msLoginName rather than this instance's oTools. iTotalUsers
								// and sErrDesp receive its outputs, and neither is copied to
								// ChangeStatusMsg.
								oUtilities_Mail = new WBizLogics.CUtilities_Mail(ref WBizLogics.CAccessGateway.moTools);
								oUtilities_Mail.SendMail(oDsSelUser, ref iTotalUsers, WBizLogics.CAccessGateway.msLoginName, "PRT", iPartId,
									Mail_Template, ref sErrDesp);
							}
						}
					}
				}
				else
				{
					// Prefixes the message from ChangeStatus. For example, Approve with "X" gives
					// " Failed to  Approve. X"; result stays FAILURE.
					ChangeStatusMsg = " Failed to " + " " + sActions.ToString() + ". " + ChangeStatusMsg;
				}
			}
			catch (Exception oExec)
			{
				// Every exception is turned into ChangeStatusMsg. The log call has its own try, so
				// a logging failure cannot escape the method.
				ChangeStatusMsg = oExec.Message;
				try{ oTools.ErrorLog(oExec.ToString(), oExec.Message, "", "PartTools", "Utilities"); }catch{;}
			}
			finally
			{
                //Release Unmanaged resources(Set Unused Objects to NULL)
				sSQL = null;
				// Only locals are cleared. The ref parameters iPartStatus, sComment and
				// ChangeStatusMsg keep their values for the caller.
				sErrDesp = null;
				oDsPart = null;
				oDsSelectedUser = null;
                oDsSelUser = null;
				sToken = null;
				sCompleteMailList = null;
				sEmailid = null;
				sEntitiesGenKey = null;
				sWhere = null;
				sTableName = null;
				lc_sUser = null;
			}
			// FAILURE only when ChangeStatus itself failed or threw.
			return result;
		}

        /// <summary>
        /// Function used to approve and auto-release the linked parts
        /// </summary> 
        public WBizLogics.CEnum.ReturnCodes ApproveAndReleasePart(System.Data.DataSet oDsPart, bool bisBOMPart, ref System.Data.DataSet oDsErors, ref string sErr)
        {
            // lc_oRetVal is the returned code; lc_oRetval holds the result of each individual
            // business-logic call.
            WBizLogics.CEnum.ReturnCodes lc_oRetVal = WBizLogics.CEnum.ReturnCodes.FAILURE;
            WBizLogics.CEnum.ReturnCodes lc_oRetval = WBizLogics.CEnum.ReturnCodes.FAILURE;
            string[] sSQL = new string[1];
            string sErrors = string.Empty;
            bool bSubmit = false;
            WBizLogics.CPartMaster oPartMaster = new WBizLogics.CPartMaster();
            System.Data.DataSet lc_oDsEntityParts = new System.Data.DataSet();
            System.Data.DataSet lc_oDsMailUsers = new System.Data.DataSet();
            int lc_iPartID = -1;
            int lc_iRelPartStatus = -1;
            int lc_iIsAssemblyDriven = -1;
            Shared.Enumerators.Part_Actions lc_oPartActions = Shared.Enumerators.Part_Actions.Release;
            string lc_sWhere = string.Empty;
            string lc_sMessage = string.Empty;
            string lc_sEPCEntResultIDs = string.Empty;
            string lc_sUser = string.Empty;
            try
            {
                // Collects every PART_ID in the input table. A value that does not parse
                // contributes 0 to the list.
                foreach (System.Data.DataRow dr in oDsPart.Tables[0].Rows)
                {
                    int.TryParse(dr["PART_ID"].ToString(), out lc_iPartID);
                    lc_sWhere = lc_sWhere + lc_iPartID.ToString() + ",";
                }
                // With no input rows the filter stays empty and is passed to GetPartDetails as is.
                if (lc_sWhere.Length > 0)
                {
                    // Drops the trailing comma. For example, ids 12 and 15 give "12,15," and then
                    // "PM.PART_ID IN (12,15)".
                    lc_sWhere = "PM.PART_ID IN (" + lc_sWhere.Substring(0, lc_sWhere.Length - 1) + ")";
                }
                // Reloads the parts from the database, including IS_APPROVAL_REQD, PART_STATUS and
                // IS_ASSEMBLY_DRIVEN, which the two stages below filter on.
                lc_oRetval = oPartMaster.GetPartDetails(ref this.oTools, ref lc_oDsEntityParts, lc_sWhere, ref sErr);
                if (lc_oRetval != WBizLogics.CEnum.ReturnCodes.SUCCESS)
                {
                    lc_oRetVal = lc_oRetval;
                    return lc_oRetVal;
                }

                // Reached only after GetPartDetails succeeded.
                if (lc_oDsEntityParts == null || lc_oDsEntityParts.Tables.Count < 1 ||
                    lc_oDsEntityParts.Tables[0].Rows.Count < 1)
                {
                    sErr = WMsg.MsgManager.GetMessage("M_5983");//No items selected to approve.
                    // lc_oRetval is SUCCESS here, so an empty result returns SUCCESS with only
                    // sErr telling the caller nothing was processed.
                    lc_oRetVal = lc_oRetval;
                    return lc_oRetVal;
                }
                //Approve the linked parts
                foreach (System.Data.DataRow nDr in lc_oDsEntityParts.Tables[0].Select("IS_APPROVAL_REQD =" +
                                    (int)Shared.Enumerators.FMC_BooleanStatus.Yes + " AND PART_STATUS = 0"))
                {
                    // Approval stage: only parts that need approval and have status 0 are
                    // approved.
                    int.TryParse(nDr["PART_ID"].ToString(), out lc_iPartID);
                    int.TryParse(nDr["PART_STATUS"].ToString(), out lc_iRelPartStatus);
                    // Parts are approved one at a time. A failure throws, which stops the
                    // remaining approvals and skips the release stage; parts approved in earlier
                    // passes are not rolled back here.
                    lc_oRetval = oPartMaster.ChangeStatus(lc_iPartID, ref lc_iRelPartStatus,
                         Shared.Enumerators.Part_Actions.Approve, ref sErrors, ref lc_oDsMailUsers,
                        ref lc_sUser, ref lc_sEPCEntResultIDs, ref lc_sMessage, ref this.oTools);
                    if (lc_oRetval != WBizLogics.CEnum.ReturnCodes.SUCCESS)
                    {
                        throw new Exception("Failed to approve linked Part");
                    }
                    // Writes the new status back into the in-memory row so the release stage's
                    // Select sees approved parts as candidates.
                    nDr["PART_STATUS"] = lc_iRelPartStatus;
                    if (lc_oDsMailUsers!=null &&
                        lc_oDsMailUsers.Tables.Count !=0 &&
                        lc_oDsMailUsers.Tables[0].Rows.Count !=0)
                    {
                        int i = 1;
                        foreach (System.Data.DataRow dRow in lc_oDsMailUsers.Tables[0].Rows)
                        {
                            dRow["_W_SEARCH_RESULT_ID"] = i++;
                        }
                        int lc_iNumUsers = -1, iMailDoOurNotShow = -1;
                        System.Data.DataSet oDsSelUser = lc_oDsMailUsers.Copy();
                        DataTable oDtSelUser = oDsSelUser.Tables[0];
                        oDtSelUser.Columns.Add("CHECKED");

                        string sLogIn = string.Empty, sSearchId = string.Empty;
                        lc_iNumUsers = lc_oDsMailUsers.Tables[0].Rows.Count;
                        for (int j = 0; j < lc_iNumUsers; j++)
                        {
                            sSearchId = lc_oDsMailUsers.Tables[0].Rows[j]["_W_SEARCH_RESULT_ID"].ToString();
                            sLogIn = lc_oDsMailUsers.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''");
                            DataRow[] dr1 = oDsSelUser.Tables[0].Select("LOGIN_NAME = '" + sLogIn + "' AND   _W_SEARCH_RESULT_ID <> '" + sSearchId + "' and  CHECKED is null");
                            DataRow[] dr2 = oDsSelUser.Tables[0].Select("LOGIN_NAME = '" + sLogIn + "' AND   _W_SEARCH_RESULT_ID = '" + sSearchId + "'");
                            if (dr1.Length > 0)
                            {
                                foreach (DataRow nDr1 in dr1)
                                    oDsSelUser.Tables[0].Rows.Remove(nDr1);
                            }

                            if (dr2.Length > 0) dr2[0]["CHECKED"] = (int)Shared.Enumerators.FMC_BooleanStatus.Yes;
                            oDsSelUser.AcceptChanges();
                        }
                    }
                }
                //Release the linked parts
                if (iDoNotReleasePart == -1)
                {
                    // Release stage: every reloaded part not already Released is attempted,
                    // including ones just approved above.
                    foreach (System.Data.DataRow nDr in lc_oDsEntityParts.Tables[0].Select("PART_STATUS <> " + 
                        (int)Shared.Enumerators.EntityStatus.Released))
                    {
                        int.TryParse(nDr["PART_ID"].ToString(), out lc_iPartID);
                        int.TryParse(nDr["PART_STATUS"].ToString(), out lc_iRelPartStatus);
                        // A missing or non-numeric value parses to 0, which counts as not assembly
                        // driven.
                        int.TryParse(nDr["IS_ASSEMBLY_DRIVEN"].ToString(), out lc_iIsAssemblyDriven);
                        lc_oRetval = oPartMaster.ChangeStatus(lc_iPartID, ref lc_iRelPartStatus,
                            Shared.Enumerators.Part_Actions.Release, ref sErrors, ref lc_oDsMailUsers,
                            ref lc_sUser, ref lc_sEPCEntResultIDs, ref lc_sMessage, ref this.oTools);
                        // A release failure is tolerated only when bisBOMPart is true and the part
                        // is assembly driven. For example, bisBOMPart true with IS_ASSEMBLY_DRIVEN
                        // Yes continues with the next part, while bisBOMPart false throws.
                        if (lc_oRetval != WBizLogics.CEnum.ReturnCodes.SUCCESS && 
                            (!bisBOMPart || !(lc_iIsAssemblyDriven == (int)Shared.Enumerators.FMC_BooleanStatus.Yes)))
                        {
                            throw new Exception("Failed to release linked Part." + lc_sMessage);
                        }
                        // After a tolerated failure this stores whatever status ChangeStatus left
                        // in lc_iRelPartStatus.
                        nDr["PART_STATUS"] = lc_iRelPartStatus;
                        if (lc_oDsMailUsers != null &&
                            lc_oDsMailUsers.Tables.Count != 0 &&
                            lc_oDsMailUsers.Tables[0].Rows.Count != 0)
                        {
                            int i = 1;
                            foreach (System.Data.DataRow dRow in lc_oDsMailUsers.Tables[0].Rows)
                            {
                                dRow["_W_SEARCH_RESULT_ID"] = i++;
                            }
                            int lc_iNumUsers = -1, iMailDoOurNotShow = -1;
                            System.Data.DataSet oDsSelUser = lc_oDsMailUsers.Copy();
                            DataTable oDtSelUser = oDsSelUser.Tables[0];
                            oDtSelUser.Columns.Add("CHECKED");

                            string sLogIn = string.Empty, sSearchId = string.Empty;
                            lc_iNumUsers = lc_oDsMailUsers.Tables[0].Rows.Count;
                            for (int j = 0; j < lc_iNumUsers; j++)
                            {
                                sSearchId = lc_oDsMailUsers.Tables[0].Rows[j]["_W_SEARCH_RESULT_ID"].ToString();
                                sLogIn = lc_oDsMailUsers.Tables[0].Rows[j]["LOGIN_NAME"].ToString().Replace("'", "''");
                                DataRow[] dr1 = oDsSelUser.Tables[0].Select("LOGIN_NAME = '" + sLogIn + "' AND   _W_SEARCH_RESULT_ID <> '" + sSearchId + "' and  CHECKED is null");
                                DataRow[] dr2 = oDsSelUser.Tables[0].Select("LOGIN_NAME = '" + sLogIn + "' AND   _W_SEARCH_RESULT_ID = '" + sSearchId + "'");
                                if (dr1.Length > 0)
                                {
                                    foreach (DataRow nDr1 in dr1)
                                        oDsSelUser.Tables[0].Rows.Remove(nDr1);
                                }

                                if (dr2.Length > 0) dr2[0]["CHECKED"] = (int)Shared.Enumerators.FMC_BooleanStatus.Yes;
                                oDsSelUser.AcceptChanges();
                            }
                        }
                    }
                }
                // SUCCESS only when both stages finish without throwing.
                lc_oRetVal = WBizLogics.CEnum.ReturnCodes.SUCCESS;
            }
            catch (Exception oExec)
            {
                // Any thrown failure, including the approve and release messages, reaches the
                // caller through sErr with FAILURE.
                sErr = oExec.Message;
                try { this.oTools.ErrorLog(oExec.ToString(), oExec.Message, "", "PartTools", "Utilities"); } catch { ;}
            }
            return lc_oRetVal;
        }
		/// <summary>		
		/// Function used to Validate Part For Release
		/// </summary>
		/// <param name="iPartId">int:PartId</param>
		///<param name="rIsValid">ref Bool:Validation Status</param>
		/// <param name="oActions">Enumerator:Part_Actions</param>
		/// <param name="ValidateMsg">ref String:Return Error/Info Message</param>
		///<returns>int (1 when valid, -1 otherwise)</returns>
		public int Validate(int iPartId, ref bool rIsValid, Shared.Enumerators.Part_Actions oActions, ref string ValidateMsg)
		{
			//Declaring
			int Retval = -1,lc_iTableCount = -1;
            string sErrDesp = string.Empty;
			// Retval stays -1 on every early return or exception and becomes 1 only after all
			// checks below pass.
			WBizLogics.CEnum.ReturnCodes lc_oReturn = WBizLogics.CEnum.ReturnCodes.FAILURE;
			string[] sSQL = new string[1];
			System.Data.DataSet oDs = new System.Data.DataSet();
            int iCheckStatus = -1;
			WBizLogics.CPartMaster oPartMaster = new WBizLogics.CPartMaster();
			// Security is checked against this Tools instance's login.
			WSecurity.CSecurity oSecurity = new WSecurity.CSecurity(ref this.oTools);
			try
			{
				sSQL[0] ="*,SELECT GENO_KEY FROM  PART_MASTER" +
                        " WHERE PART_ID = " + iPartId.ToString();
				lc_iTableCount = this.oTools.GetData(this.oTools.Native, sSQL, ref oDs, ref sErrDesp);
				if (lc_iTableCount != -1)
				{
					if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
					{
						int.TryParse(oDs.Tables[0].Rows[0]["GENO_KEY"].ToString(),out iCheckStatus);
					}
				}
                // validate whether the user has right to release the part
                if (!oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.PartMaster,
                iPartId, this.oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Release, ref sErrDesp))
                {
                    // Release permission is checked whatever oActions is. The message reaches
                    // ValidateMsg through the outer catch.
                    throw new Exception("You do not have permission to release this Part.");
                }

                //Check for Doc Rel If It Is enabled then validate the documents
                try
                {
                    // The document check has its own catch, so any failure inside it is ignored
                    // and validation continues with CPartMaster.Validate.
                    string sErr = string.Empty;
                    int lc_iOutValue = -1;
                    bool bPartOnDocRel = false;
                    System.Data.DataSet lc_oParam = new System.Data.DataSet();
                    System.Data.DataSet lc_oDsDocInfo = new System.Data.DataSet();
                    sSQL[0] = "*,Select REL_PART_ON_DOC_REL " +
                                " from CONFIG_PART ";
                    lc_iTableCount = oTools.GetData(oTools.Native, sSQL, ref lc_oParam, ref sErr);
                    // Requires GetData to report exactly one table and the CONFIG_PART row to
                    // exist; otherwise the document check is skipped.
                    if (lc_iTableCount == 1 && lc_oParam != null && lc_oParam.Tables.Count > 0 &&
                        lc_oParam.Tables[0].Rows.Count > 0)
                    {
                        // The empty-string test keeps a null setting from reaching
                        // Convert.ToInt32; only the value 1 turns the check on.
                        if (lc_oParam.Tables[0].Rows[0]["REL_PART_ON_DOC_REL"].ToString() != string.Empty &&
                            System.Convert.ToInt32(lc_oParam.Tables[0].Rows[0]["REL_PART_ON_DOC_REL"]) ==1)
                        {
                            bPartOnDocRel = true;
                        }

                        if (bPartOnDocRel)
                        {
                            // Loads every document row for the part; the Link filter is applied in
                            // memory below.
                            sSQL[0] = "*,SELECT * FROM PART_DOCUMENTS WHERE PART_ID = " + 
                                                            iPartId.ToString();

                            lc_iTableCount = oTools.GetData(oTools.Native, sSQL, ref lc_oDsDocInfo, ref sErr);
                            if (lc_oDsDocInfo != null && lc_oDsDocInfo.Tables.Count > 0 &&
                                                  lc_oDsDocInfo.Tables[0].Rows.Count >0)
                            {
                                var lc_oDocTools = new DocumentTools(ref this.oTools);
                                System.Data.DataSet oPartDocStruct = new System.Data.DataSet();
                                System.Data.DataTable oDtPartDocInfo = new System.Data.DataTable();
                                // Clone copies only the schema, so the new table starts empty and
                                // takes only the imported Link rows.
                                oDtPartDocInfo = lc_oDsDocInfo.Tables[0].Clone();
                                // Only rows whose LINK_TYPE is Link take part in the
                                // obsolete-document check.
                                DataRow[] dr1 = lc_oDsDocInfo.Tables[0].Select("LINK_TYPE = " + 
                                 (int)Shared.Enumerators.EntityCRDocLink.Link +"");
                                if (dr1.Length > 0)
                                {
                                    foreach (DataRow nDr in dr1)
                                    {
                                        oDtPartDocInfo.ImportRow(nDr);
                                    }
                                    oPartDocStruct.Tables.Add(oDtPartDocInfo);
                            
                                    if (oPartDocStruct != null && oPartDocStruct.Tables.Count > 0 &&
                                        oPartDocStruct.Tables[0].Rows.Count > 0)
                                    {
                                        // A result of 1 together with a non-empty sErr counts as a
                                        // blocking condition; other results let validation go on.
                                        lc_iOutValue = lc_oDocTools.CheckObsoleteDocuments(oPartDocStruct, ref sErr);
                                        if (lc_iOutValue == 1 && sErr.Length > 0)
                                        {
                                            sErr = WMsg.MsgManager.GetMessage("M_6078");
                                            System.Windows.Forms.MessageBox.Show(sErr, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                        
                                            oPartDocStruct = null;
                                            oDtPartDocInfo = null;
                                            // Returns -1 after the warning box. ValidateMsg and
                                            // rIsValid are left as they were on entry.
                                            return Retval;
                                        }
                                    }
                                }
                                oPartDocStruct = null;
                                oDtPartDocInfo = null;
                            }
                        }
                    }
                }
                catch
                {
                    // Deliberately empty, so a failure while reading settings or documents does
                    // not block the part-level validation.
                    ;
                }

                System.Data.DataSet oDS = new System.Data.DataSet();

                // Always validates for Release, whatever oActions is. rIsValid is written by this
                // call.
                lc_oReturn = oPartMaster.Validate(iPartId, ref rIsValid, Shared.Enumerators.Part_Actions.Release,
                    ref oDS, ref this.oTools, ref sErrDesp);

				// A FAILURE code and an invalid part both throw with sErrDesp, so the caller sees
				// the reason in ValidateMsg.
				if (lc_oReturn == WBizLogics.CEnum.ReturnCodes.FAILURE)
                {
                    throw new Exception(sErrDesp);
                }

                if (!rIsValid)
                {
                    throw new Exception(sErrDesp);
                }
                // Reached only after permission, the optional document check and
                // CPartMaster.Validate have all passed.
                Retval = 1;
			}
			catch (Exception oExec)
			{
				// ValidateMsg receives the message of any exception; rIsValid keeps whatever
				// CPartMaster.Validate last set.
				ValidateMsg = oExec.Message;
			}
			return Retval;
		}

		/// <summary>		
		/// Function used to Find Part on Document Release
		/// </summary>
		/// <param name="iDocId">int:DocId</param>
		///<param name="oDsRelatedPart">Ref DataSet:PartInfo(Function Returns Part Info/Error Message)</param> 
		///<returns>WBizLogics.CEnum.ReturnCodes</returns>
		public WBizLogics.CEnum.ReturnCodes FindPartOnDocRelease(int iDocId, ref System.Data.DataSet oDsRelatedPart)
		{
			//Declaring
			WBizLogics.CEnum.ReturnCodes lc_oRetVal = WBizLogics.CEnum.ReturnCodes.FAILURE ;
			WBizLogics.CEnum.ReturnCodes lc_Retval = WBizLogics.CEnum.ReturnCodes.FAILURE ;

			string sErrDesp = string.Empty;
			string lc_sPartIds = "0" ;
			System.Data.DataSet oDS = new System.Data.DataSet();
			System.Data.DataSet oDsPart =  new System.Data.DataSet();
            string lc_sMsg = string.Empty;            
            
			int iCnt = 0;
			string[] sSQL = new string[1];			
			string sEpcWStatus="";			
			System.Data.DataSet oDsParam = null;
            System.Data.DataSet oDsReleasedList = new System.Data.DataSet();
			string sPartGenKeys= string.Empty;
			string sGenKey = string.Empty;
			int iReleasePartOnDocRel = 0;
            string sPartNo = string.Empty;
            int lc_iTableCount = -1;
			string sToken= string.Empty;
            WBizLogics.CPartMaster oPartMaster = new WBizLogics.CPartMaster();
			PartTools oPartTools = new PartTools(ref this.oTools);
			int iIsReleaseOnDocRelease = -1;
			try
			{
				sEpcWStatus="";
				// Reads the release-on-document-release switch from CONFIG_PART.
				sSQL[0] =	"*,Select REL_PART_ON_DOC_REL " +
							" from CONFIG_PART ";
				// A -1 table count throws, and the empty catch below turns it into FAILURE with no
				// message.
				iCnt = oTools.GetData (oTools.Native, sSQL, ref oDsParam, ref sEpcWStatus);
				if (iCnt == -1)
				{
					throw new Exception(sEpcWStatus);
				}

				// The setting is read only when GetData reports exactly one table and the value is
				// not empty.
				if (iCnt == 1)
				{
					if(oDsParam != null && oDsParam.Tables.Count > 0 && oDsParam.Tables[0].Rows.Count > 0 
						&& oDsParam.Tables[0].Rows[0]["REL_PART_ON_DOC_REL"].ToString () != "")
					{
						iIsReleaseOnDocRelease = System.Convert.ToInt32(oDsParam.Tables[0].Rows[0]["REL_PART_ON_DOC_REL"].ToString () );
					}
				}
				// Anything other than Yes, including a missing row that leaves -1, returns NO_DATA
				// before any part lookup.
				if (iIsReleaseOnDocRelease != (int)Shared.Enumerators.FMC_BooleanStatus.Yes)
				{
					return WBizLogics.CEnum.ReturnCodes.NO_DATA;
				} 
				// Lists the parts linked to the document with the Link type.
				sSQL[0] = "*,SELECT PART_MASTER.PART_ID,PART_MASTER.PART_NO FROM PART_DOCUMENTS "+ 
					" INNER JOIN PART_MASTER ON PART_MASTER.PART_ID=PART_DOCUMENTS.PART_ID "+
					" WHERE IDOC_ID= " + iDocId.ToString() + 
					" AND LINK_TYPE = " + (int)Shared.Enumerators.EntityCRDocLink.Link + "" ;

				//We get the data

				iCnt = oTools.GetData (oTools.Native, sSQL, ref oDS, ref sErrDesp );
				// No linked parts gives NO_DATA, and oDsRelatedPart is left untouched.
				if (oDS == null || oDS.Tables.Count==0 || oDS.Tables[0].Rows.Count == 0)
				{   
					lc_oRetVal = WBizLogics.CEnum.ReturnCodes.NO_DATA;
					return WBizLogics.CEnum.ReturnCodes.NO_DATA;
				}
				// The caller's dataset is replaced only on success, with a copy of the query
				// result.
				oDsRelatedPart = oDS.Copy();
				lc_oRetVal = WBizLogics.CEnum.ReturnCodes.SUCCESS;
			}
			catch(Exception oExec)
			{
			}
			finally
			{
				//Release Unused Objects
				sPartNo = null;
				oDsParam = null;
				oDS = null;
				oDsPart = null;
				sSQL = null;
			}
			// FAILURE here means an exception was swallowed; NO_DATA and SUCCESS returned earlier
			// or above.
			return lc_oRetVal;
		}

		/// <summary>
		/// Function used to auto create change request for the parts linked to the document of a workflow run
		/// </summary>
		/// <param name="iRunId">int : Run Id</param>
		/// <param name="sErr">ref String : Error Message</param>
		/// <returns>WBizLogics.CEnum.ReturnCodes</returns>
		public WBizLogics.CEnum.ReturnCodes AutoCreateCNRequest(int iRunId, ref string sErr)
		{
			WBizLogics.CEnum.ReturnCodes lc_oRetVal = WBizLogics.CEnum.ReturnCodes.FAILURE;
			WBizLogics.CEnum.ReturnCodes lc_Retval= WBizLogics.CEnum.ReturnCodes.FAILURE;
			WBizLogics.CPartMaster lc_oPartMaster = new WBizLogics.CPartMaster();
			string sSelectQuery = string.Empty;
			int iCCSID = -1;
			int iNewCCSID = -1;
			string sMsg= string.Empty;
			System.Data.DataTable dtResubPartStructure = new System.Data.DataTable();
			System.Data.DataSet oEntityInfo = null;
			int iIsGroup = -1;
			string iiResubID = string.Empty;
			string[] sSQL = null;
			string[] strQuery = null;
			int iShiftLevels = -1;
			int lc_iReqID = -1;
			System.Data.DataSet lc_oDataSet = null;
			int lc_iOutVal =-1;
			string[] sToken = null;
            int iChangeCount = -1;
            string sMessge = string.Empty;            
			try
			{
				strQuery = new string[1];
				// Looks up the workflow run's object id and type.
				strQuery[0]="*,select OBJECT_ID,OBJECT_TYPE FROM WF_RUN where RUN_ID = " + iRunId.ToString() ;
				lc_iOutVal = this.oTools.GetData(oTools.Native,strQuery,ref lc_oDataSet,ref sMsg);
				// A failed or empty lookup only sets sMsg. The next statement then throws reading
				// the row, and the method returns FAILURE through the empty catch.
				if (lc_iOutVal != 1 || lc_oDataSet== null ||lc_oDataSet.Tables.Count<1 || lc_oDataSet.Tables[0].Rows.Count<1 )   
				{ 
					lc_iOutVal = -1;
					sMsg=oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5661"),2222452,true);
				}
				// Although named iPartID, this holds the run's OBJECT_ID, which is passed to
				// FindPartOnDocRelease as a document id when the type is DOC.
				int iPartID = System.Convert.ToInt32(lc_oDataSet.Tables[0].Rows[0]["OBJECT_ID"].ToString().Trim());
                string sObjectType = lc_oDataSet.Tables[0].Rows[0]["OBJECT_TYPE"].ToString().Trim();
                int.TryParse(lc_oDataSet.Tables[0].Rows[0]["OBJECT_TYPE"].ToString().Trim(), out iIsGroup);
				lc_oDataSet=null;
				string lc_sCurrDate = null;		
				System.Data.DataSet objDs = null;

                //This is for Doc for Part Rel
                if (sObjectType == "DOC")
				{
					// objDs is filled only when FindPartOnDocRelease succeeds. For NO_DATA,
					// FAILURE or any non-DOC object type it stays null, the loop is skipped and
					// the method returns SUCCESS.
					lc_Retval=FindPartOnDocRelease(iPartID,ref objDs);
					if (lc_Retval == WBizLogics.CEnum.ReturnCodes.FAILURE)
					{
						lc_iOutVal = -1;
					}
				}

				// The server date is required even when no parts are found; failing to get it
				// throws.
				if (oTools.GetDate(ref lc_sCurrDate, ref sErr) == -1)
				{
					throw new Exception (oTools.GetMessage("Failed to get current date from the server.\n\n",305069,true) + sErr);
				}
				// Each linked part is checked on its own; a Yes answer inserts one change request
				// row for that part.
				if (objDs != null && objDs.Tables.Count > 0 && objDs.Tables[0].Rows.Count > 0)
				{
					foreach (System.Data.DataRow dRow in objDs.Tables[0].Rows)
					{
                        // ValidateCN_Rel also supplies iCCSID, which becomes the DCN_ID of the
                        // inserted row. Only a result of 1 leads to the prompt.
                        lc_iOutVal = lc_oPartMaster.ValidateCN_Rel(System.Convert.ToInt32(dRow["PART_ID"].ToString()), (int)WBizLogics.CEnum.EntityStatus.Released,
						ref iChangeCount, ref iCCSID, dtResubPartStructure, ref sMsg);
                        if (lc_iOutVal == 1)
						{
							// No is the default button, so pressing Enter skips creating the
							// request for this part.
							if (System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_7694"), oTools.ApplicationName, 
								System.Windows.Forms.MessageBoxButtons.YesNo, 
								System.Windows.Forms.MessageBoxIcon.Question, 
								System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
							{
								strQuery = new string[1];
								DataSet objDs1 = null;
								// The next request id is one above the highest id in either table.
								// For example, maxima 41 and 57 give 58, and two empty tables give
								// 0 and then 1.
								strQuery[0]="*, SELECT ISNULL(MAX(REQ_ID),0) AS REQ_ID FROM ((SELECT ISNULL(MAX(REQUEST_ID),0) AS REQ_ID FROM DCN_REQUEST_DET)" + 
									" UNION (SELECT ISNULL(MAX(REQUEST_ID),0) AS REQ_ID FROM CR_REQUESTS)) MAX_TABLE ";
								lc_iOutVal = this.oTools.GetData(oTools.Native,strQuery,ref objDs1,ref sErr);
								if (lc_iOutVal != 1)
								{
									throw new Exception("Unable to fetch requested number.");
								}
								if (objDs1 != null && objDs1.Tables.Count > 0 && objDs1.Tables[0].Rows.Count > 0)
								{
									// An empty REQ_ID falls back to 1; otherwise int.Parse needs a
									// numeric value.
									if (objDs1.Tables[0].Rows[0]["REQ_ID"].ToString() != "")
										lc_iReqID = int.Parse(objDs1.Tables[0].Rows[0]["REQ_ID"].ToString()) +1;
									else
										lc_iReqID = 1;
									strQuery = new string[1];
									
									// Records the part as automatically changed. The current login
									// is used as requester, editor and acceptor, and the server
									// date fills all three date columns; AUTOCREATE is 1.
									strQuery[0] = "INSERT INTO DCN_REQUEST_DET(DCN_ID,REQUEST_ID,REQUEST_BY,REQUEST_ON,LAST_EDITED_BY,LAST_EDITED_ON,ACCEPTED_BY,ACCEPTED_ON,DESC_OF_CHANGE_NEEDED,REASON_FOR_CHANGE,REQUEST_STATUS,CAUSE_CODE,PRIORITY,REQUEST_REMARKS,OBJECT_ID,OBJECT_TYPE,AUTOCREATE)" +
										" VALUES(" + iCCSID.ToString() + "," + lc_iReqID.ToString() + ", N'" + oTools.CompileSQL(this.oTools.LoginName)
										+ "', N'" + lc_sCurrDate +
										"', N'" + oTools.CompileSQL(this.oTools.LoginName) + 
										"', N'" + lc_sCurrDate + "', N'"
										+ oTools.CompileSQL(this.oTools.LoginName) +  "', N'" + lc_sCurrDate  + "'" +
										", N'Part CN automatically got released as there is no change in the part information', N''," + (int)WBizLogics.CEnum.ChangeRequestStatus.Changed
										+ ", N'', N'', N''," + System.Convert.ToInt32(dRow["PART_ID"].ToString()).ToString() +
                                        "," +(int)WBizLogics.CEnum.ChangeGeneric.ChangedPart + ",1)";
									lc_Retval = (WBizLogics.CEnum.ReturnCodes)this.oTools.ExecuteSQL(this.oTools.Native, strQuery, ref sToken, ref sErr);
									if (lc_Retval != WBizLogics.CEnum.ReturnCodes.SUCCESS)
									{
										throw new Exception(sErr);
									}
								}
							}
							else
							{
								//Do Nothing
							}
							
						}
						else
						{
							// Parts whose ValidateCN_Rel result is not 1 are skipped without a
							// prompt or insert.
							lc_iOutVal = -1;
						}
					}
				}
				// SUCCESS is reported whether or not any request row was inserted or the user
				// answered No.
				lc_oRetVal = WBizLogics.CEnum.ReturnCodes.SUCCESS;
			}
			catch(Exception oExec)
			{
				
			}
			finally
			{
				lc_oDataSet = null;
				iNewCCSID = -1 ;
				iCCSID = 0;
				sSQL=null;
				lc_oPartMaster = null;
				dtResubPartStructure = null;
				oEntityInfo = null;
				iIsGroup = -1;
				lc_iReqID = -1;
				iiResubID = null;
				sToken = null;
			}
			return lc_oRetVal;
		}

		/// <summary>
		/// Function used to auto create change request for a part when there is no change in the part information
		/// </summary>
		/// <param name="iPartID">int : Part Id</param>
		/// <param name="oDsPartDetails">ref DataSet : Part Details</param>
		/// <param name="sErr">ref String : Error Message</param>
		/// <returns>WBizLogics.CEnum.ReturnCodes</returns>
		public WBizLogics.CEnum.ReturnCodes AutoCreateCNRequest(int iPartID, ref System.Data.DataSet oDsPartDetails, ref string sErr)
		{
			WBizLogics.CEnum.ReturnCodes lc_oRetVal = WBizLogics.CEnum.ReturnCodes.FAILURE;
			WBizLogics.cCommon oCommon = new WBizLogics.cCommon(ref this.oTools);
			WBizLogics.CPartMaster lc_oPartMaster = new WBizLogics.CPartMaster();
			System.Data.DataTable dtResubPartStructure = new System.Data.DataTable();
			System.Data.DataSet objDs = null;
			string[] strQuery = null;
			string[] sToken = new string[1];
			string lc_sCurrDate = null;
			string sMsg = string.Empty;
			int iChangeCount = -1;
			int iCCSID = -1;
			int lc_iOutVal = -1;
			int lc_iReqID = -1;
			try
			{
				// The server date is fetched before validation and is needed only for the insert.
				if (oTools.GetDate(ref lc_sCurrDate, ref sErr) == -1)
				{
					throw new Exception(oTools.GetMessage("Failed to get current date from the server.\n\n", 305069, true) + sErr);
				}
				// A result other than 1 skips everything below and returns SUCCESS without a
				// prompt or insert.
				if (lc_oPartMaster.ValidateCN_Rel(iPartID, (int)WBizLogics.CEnum.EntityStatus.Released,
					ref iChangeCount, ref iCCSID, dtResubPartStructure, ref sMsg) == 1)
				{
					// A positive iCCSID is required for the insert; when validation passes but
					// iCCSID is 0 or less, the else branch returns FAILURE.
					if (iCCSID > 0)
					{
						// No is the default button; answering No also ends in SUCCESS.
						if (System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_7695"), oTools.ApplicationName,
							System.Windows.Forms.MessageBoxButtons.YesNo,
							System.Windows.Forms.MessageBoxIcon.Question,
							System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
						{
							strQuery = new string[1];
							// Same next-id rule as the run-based overload: the highest REQUEST_ID
							// across DCN_REQUEST_DET and CR_REQUESTS plus one.
							strQuery[0] = "*, SELECT ISNULL(MAX(REQ_ID),0) AS REQ_ID FROM ((SELECT ISNULL(MAX(REQUEST_ID),0) AS REQ_ID FROM DCN_REQUEST_DET)" +
								" UNION (SELECT ISNULL(MAX(REQUEST_ID),0) AS REQ_ID FROM CR_REQUESTS)) MAX_TABLE ";
							lc_iOutVal = this.oTools.GetData(oTools.Native, strQuery, ref objDs, ref sErr);
							if (lc_iOutVal != 1)
							{
								throw new Exception("Unable to fetch requested number.");
							}
							if (objDs != null && objDs.Tables.Count > 0 && objDs.Tables[0].Rows.Count > 0)
							{
								// When the query returns no row, lc_iReqID stays -1 and no insert
								// happens, yet the method still returns SUCCESS.
								if (objDs.Tables[0].Rows[0]["REQ_ID"].ToString() != "")
									lc_iReqID = int.Parse(objDs.Tables[0].Rows[0]["REQ_ID"].ToString()) + 1;
								else
									lc_iReqID = 1;
								strQuery = new string[1];

								strQuery[0] = "INSERT INTO DCN_REQUEST_DET(DCN_ID,REQUEST_ID,REQUEST_BY,REQUEST_ON,LAST_EDITED_BY,LAST_EDITED_ON,ACCEPTED_BY,ACCEPTED_ON,DESC_OF_CHANGE_NEEDED,REASON_FOR_CHANGE,REQUEST_STATUS,CAUSE_CODE,PRIORITY,REQUEST_REMARKS,OBJECT_ID,OBJECT_TYPE,AUTOCREATE)" +
									" VALUES(" + iCCSID.ToString() + "," + lc_iReqID.ToString() + ", N'" + oTools.CompileSQL(this.oTools.LoginName)
									+ "', N'" + lc_sCurrDate +
									"', N'" + oTools.CompileSQL(this.oTools.LoginName) +
									"', N'" + lc_sCurrDate + "', N'"
									+ oTools.CompileSQL(this.oTools.LoginName) + "', N'" + lc_sCurrDate + "'" +
									", N'Part CN automatically got released as there is no change in the part information', N''," + (int)WBizLogics.CEnum.ChangeRequestStatus.Changed
									+ ", N'', N'', N''," + iPartID.ToString() +
									"," + (int)WBizLogics.CEnum.ChangeGeneric.ChangedPart + ",1)";
								// Here ExecuteSQL's integer result must be exactly 1; anything
								// else throws, and the empty catch turns that into FAILURE.
								lc_iOutVal = this.oTools.ExecuteSQL(this.oTools.Native, strQuery, ref sToken, ref sErr);
								if (lc_iOutVal != 1)
								{
									throw new Exception(sErr);
								}
							}
						}
						else
						{
							// Returned before the SUCCESS assignment, so the caller can tell the
							// missing id apart from a declined prompt.
							lc_oRetVal = WBizLogics.CEnum.ReturnCodes.FAILURE;
							return WBizLogics.CEnum.ReturnCodes.FAILURE;
						}
					}
				}
				// Reached after a declined prompt, a completed insert, or when validation did not
				// return 1.
				lc_oRetVal = WBizLogics.CEnum.ReturnCodes.SUCCESS;
			}
			catch (Exception oExec)
			{

			}
			finally
			{
				objDs = null;
				strQuery = null;
			}
			return lc_oRetVal;
		}

		/// <summary>
		/// Function used to find and release part for Document release
		/// </summary>
		/// <param name="iDocId">int : Doc Id</param>
		/// <returns>WBizLogics.CEnum.ReturnCodes</returns>
		public WBizLogics.CEnum.ReturnCodes ReleasePartOnDocRelease(int iDocId,ref string ReleasePartOnDocReleaseMsg)
		{
			//Declaring
			WBizLogics.CEnum.ReturnCodes lc_oRetVal = WBizLogics.CEnum.ReturnCodes.FAILURE ;
			WBizLogics.CEnum.ReturnCodes lc_Retval = WBizLogics.CEnum.ReturnCodes.FAILURE ;

			string sErrDesp = string.Empty;
			string lc_sPartIds = "0" ;
			System.Data.DataSet oDS = new System.Data.DataSet();
			System.Data.DataSet oDsPart =  new System.Data.DataSet();
            string lc_sMsg = string.Empty;
            string sLogIn = string.Empty;
            
            int iNumUsers = 0;
            int iStatus = 0;
            int iRetVal = -1;
			int iCnt = 0;
			string[] sSQL = new string[1];			
			string sEpcWStatus="";			
			System.Data.DataSet oDsParam = null;
            System.Data.DataSet oDsReleasedList = new System.Data.DataSet();
			string sPartNo= string.Empty;
			int iIsReleaseOnDocRelease = -1;
			string sToken= string.Empty;
            WBizLogics.CPartMaster oPartMaster = new WBizLogics.CPartMaster();
            System.Data.DataSet ds3 = null;
			PartTools oPartTools = new PartTools(ref this.oTools);
			try
			{
				sEpcWStatus="";
				// Same switch as FindPartOnDocRelease: a -1 table count throws, and anything but
				// Yes returns NO_DATA.
				sSQL[0] =	"*,Select REL_PART_ON_DOC_REL " +
							" from CONFIG_PART ";
				// Unlike FindPartOnDocRelease, failures here reach the caller through
				// ReleasePartOnDocReleaseMsg.
				iCnt = oTools.GetData (oTools.Native, sSQL, ref oDsParam, ref sEpcWStatus);
				if (iCnt == -1)
				{
					throw new Exception(sEpcWStatus);
				}

				if (iCnt == 1)
				{
					if(oDsParam != null && oDsParam.Tables.Count > 0 && oDsParam.Tables[0].Rows.Count > 0 
						&& oDsParam.Tables[0].Rows[0]["REL_PART_ON_DOC_REL"].ToString () != "")
					{
						iIsReleaseOnDocRelease = System.Convert.ToInt32(oDsParam.Tables[0].Rows[0]["REL_PART_ON_DOC_REL"].ToString () );
					}
				}
				// With the switch off, nothing is released and the message is left untouched.
				if (iIsReleaseOnDocRelease != (int)Shared.Enumerators.FMC_BooleanStatus.Yes)
				{
					return WBizLogics.CEnum.ReturnCodes.NO_DATA;
				}		
				// Linked parts with their current status and approval flag drive the release loop.
				sSQL[0] = "*,SELECT PART_MASTER.PART_ID,PART_MASTER.PART_NO,PART_MASTER.PART_STATUS,PART_MASTER.IS_APPROVAL_REQD FROM PART_DOCUMENTS "+ 
					" INNER JOIN PART_MASTER ON PART_MASTER.PART_ID=PART_DOCUMENTS.PART_ID "+
					" WHERE IDOC_ID= " + iDocId.ToString() + 
					" AND LINK_TYPE = " + (int)Shared.Enumerators.EntityCRDocLink.Link + "" ;

				//We get the data
				iCnt = oTools.GetData (oTools.Native, sSQL, ref oDS, ref sEpcWStatus);
				if (oDS == null || oDS.Tables.Count==0 || oDS.Tables[0].Rows.Count == 0)
				{
					lc_oRetVal = WBizLogics.CEnum.ReturnCodes.NO_DATA;
					return WBizLogics.CEnum.ReturnCodes.NO_DATA;
				}

				// Second read of the same links that adds IS_UNDER_REV, used only to find parts
				// that still await approval.
				sSQL[0] = "*,SELECT PART_MASTER.PART_ID,PART_MASTER.PART_STATUS,IS_APPROVAL_REQD,IS_UNDER_REV FROM PART_DOCUMENTS "+ 
					" INNER JOIN PART_MASTER ON PART_MASTER.PART_ID=PART_DOCUMENTS.PART_ID "+
					" WHERE IDOC_ID= " + iDocId.ToString() + 
					" AND LINK_TYPE = " + (int)Shared.Enumerators.EntityCRDocLink.Link + "" ;

				//We get the data
				iCnt = oTools.GetData (oTools.Native, sSQL, ref ds3, ref sEpcWStatus);
				if (ds3 == null || ds3.Tables.Count==0 || ds3.Tables[0].Rows.Count == 0)
				{
					lc_oRetVal = WBizLogics.CEnum.ReturnCodes.NO_DATA;
					return WBizLogics.CEnum.ReturnCodes.NO_DATA;
				}
				int iRelPartStatus = 0;
				//We have to rel all the listed parts
				foreach(System.Data.DataRow dRow in oDS.Tables[0].Rows)
				{
					// Any linked part with status 0 that is not under revision but needs approval
					// stops the whole run with message M_5603. Parts released in earlier passes
					// stay released.
					System.Data.DataRow[] oDtrPart = ds3.Tables[0].Select(
						"PART_STATUS=0 AND IS_UNDER_REV=0 " + 
						" AND IS_APPROVAL_REQD=1 AND PART_ID=" + System.Convert.ToInt32(dRow["PART_ID"].ToString ()) + "");
					if (oDtrPart.Length > 0)
					{
						lc_oRetVal = WBizLogics.CEnum.ReturnCodes.FAILURE ;
						sErrDesp = WMsg.MsgManager.GetMessage("M_5603");					
						throw new Exception(sErrDesp);
					}

					// Parts already Released are skipped.
					int.TryParse(dRow["PART_STATUS"].ToString(),out iRelPartStatus);
					if (iRelPartStatus ==(int)WBizLogics.CEnum.EntityStatus.Released)
					{
						continue;
					}
					sSQL = new string[1];
					// Two statements in one batch. The first counts the part's other linked
					// documents whose DOC_STATUS is neither 1 nor 3; the second reads
					// IS_ASSEMBLY_DRIVEN into a second table.
					sSQL[0] = " *,Select COUNT(PD.PART_ID) AS C_PART " +
						" FROM PART_DOCUMENTS PD,DOC_INFO DI " +
						" WHERE PD.IDOC_ID=DI.IDOC_ID AND PART_ID=" + System.Convert .ToInt32(dRow["PART_ID"].ToString ()) + 
						" AND DOC_STATUS !=1" + 
						" AND DOC_STATUS !=3" +
						"AND PD.LINK_TYPE = " +  (int)Shared.Enumerators.EntityCRDocLink.Link + ";" +
                        " SELECT IS_ASSEMBLY_DRIVEN "+ 
                        " FROM PART_MASTER "+
                        " WHERE PART_ID=" + System.Convert.ToInt32(dRow["PART_ID"].ToString()) + "" ;
					// The same oDsPart object is passed by ref on every pass.
					iCnt = oTools.GetData (oTools.Native, sSQL, ref oDsPart, ref sEpcWStatus);
					// A non-zero count returns NO_DATA at once, which also skips every later part
					// in the list.
					if (oDsPart!=null && oDsPart.Tables.Count > 0 && oDsPart.Tables[0].Rows.Count>0
						&& System.Convert.ToInt32(oDsPart.Tables[0].Rows[0]["C_PART"].ToString()) !=0
						)
					{
						lc_oRetVal = WBizLogics.CEnum.ReturnCodes.NO_DATA;
						return WBizLogics.CEnum.ReturnCodes.NO_DATA;
					}
					// if this part is assmbly driven not to be released
                    if (oDsPart != null && oDsPart.Tables.Count >= 2 && oDsPart.Tables[1].Rows.Count > 0)
                    {
                        // Read from the second table of the batch.
                        int lc_iIsAssemblyDriven = 0;
                        int.TryParse(oDsPart.Tables[1].Rows[0]["IS_ASSEMBLY_DRIVEN"].ToString(), out lc_iIsAssemblyDriven);
                        // Only parts that are not assembly driven are released, through the full
                        // ChangeStatusPart path, which may show the mail dialog.
                        if (lc_iIsAssemblyDriven != (int)Shared.Enumerators.FMC_BooleanStatus.Yes)
                        {

                            // Despite its name, sPartNo is used as the release comment and is
                            // passed by ref, so it is reset before every call.
                            sPartNo = "Part Released On Document Release (Released comments)";
                            // Runs on a separate PartTools built on the same Tools; iStatus
                            // receives the part's new status by ref.
                            lc_Retval = oPartTools.ChangeStatusPart(System.Convert.ToInt32(dRow["PART_ID"].ToString()), ref iStatus,
                                Shared.Enumerators.Part_Actions.Release, ref sPartNo, ref sEpcWStatus);
                            // A failed release throws with ChangeStatusPart's message. Parts
                            // released earlier in the loop are not undone.
                            if (lc_Retval != WBizLogics.CEnum.ReturnCodes.SUCCESS)
                            {
                                throw new Exception(sEpcWStatus);
                            }
                        }
                        else
                            ReleasePartOnDocReleaseMsg = "Part cannot be released, part is assembly driven.";
                    }
                    else
                    {
                        // A missing second result table ends the run with NO_DATA.
                        lc_oRetVal = WBizLogics.CEnum.ReturnCodes.NO_DATA;
                        return WBizLogics.CEnum.ReturnCodes.NO_DATA;
                    }
				}
				// An assembly-driven part only sets the message and does not stop the loop, so the
				// method can return SUCCESS with that text set.
				lc_oRetVal = WBizLogics.CEnum.ReturnCodes.SUCCESS;
			}
			catch(Exception oExec)
			{
				// The message of any thrown failure is passed to the caller, with the code left as
				// FAILURE.
				ReleasePartOnDocReleaseMsg=oExec.Message;
			}
			finally
			{
				//Release Unused Objects
				sEpcWStatus=null;
				sSQL=null;
				sPartNo = null;
				oDsParam = null;
				oDS = null;
				oDsPart = null;
			
			}
			return lc_oRetVal;
		}

		/// <summary>
		/// Function used to find and revise released parts for Document revise
		/// </summary>
		/// <param name="iDocId">int : Doc Id</param>
		/// <returns>WBizLogics.CEnum.ReturnCodes</returns>
		public WBizLogics.CEnum.ReturnCodes RevisePartOnDocRevise(int iDocId,ref string RevisePartOnDocReviseMsg)
		{
			//Declaring
			WBizLogics.CEnum.ReturnCodes lc_oRetVal = WBizLogics.CEnum.ReturnCodes.FAILURE ;
			WBizLogics.CEnum.ReturnCodes lc_Retval = WBizLogics.CEnum.ReturnCodes.FAILURE ;

			string sErrDesp = string.Empty;
			System.Data.DataSet oDS = new System.Data.DataSet();
			string sToken= string.Empty;
			int iPartStatus = 0;
			int iCnt = 0;
			string[] sSQL = new string[1];			
			string sEpcWStatus="";			
			string sComment = string.Empty;
            WBizLogics.CPartMaster oPartMaster = new WBizLogics.CPartMaster();
			PartTools oPartTools = new PartTools(ref this.oTools);
			try
			{
				sEpcWStatus="";
				// Only linked parts whose status is Released are selected for revision.
				sSQL[0] =	"*,SELECT PART_MASTER.PART_ID,PART_MASTER.PART_NO FROM PART_DOCUMENTS "+ 
						" INNER JOIN PART_MASTER ON PART_MASTER.PART_ID=PART_DOCUMENTS.PART_ID "+
					" WHERE IDOC_ID= " + iDocId.ToString() + 
					" AND LINK_TYPE = " + (int)Shared.Enumerators.EntityCRDocLink.Link + "" +
					" AND PART_MASTER.PART_STATUS = " + (int)WBizLogics.CEnum.EntityStatus.Released + "";

				//We get the data
				iCnt = oTools.GetData (oTools.Native, sSQL, ref oDS, ref sEpcWStatus);
				// No released linked parts gives NO_DATA.
				if (oDS == null || oDS.Tables.Count==0 || oDS.Tables[0].Rows.Count == 0)
				{   
					return WBizLogics.CEnum.ReturnCodes.NO_DATA;
				}
				// Each selected part is revised in turn. Its result is kept only in lc_Retval, the
				// loop goes on regardless, and the method returns SUCCESS once the loop finishes.
				foreach(System.Data.DataRow dRow in oDS.Tables[0].Rows)
				{
					// Reset on every pass because ChangeStatusPart takes the comment by ref and
					// may change it.
					sComment = "Part Revised On Document Revise (Revised comments)";
					// Goes through the same mail logic as ChangeStatusPart, with the Revise
					// action.
					lc_Retval = oPartTools.ChangeStatusPart(System.Convert.ToInt32(dRow["PART_ID"].ToString()), ref iPartStatus, 
						Shared.Enumerators.Part_Actions.Revise, ref sComment, ref sEpcWStatus);
				}
				// An exception in the lookup or the loop leaves FAILURE, and
				// RevisePartOnDocReviseMsg is not set.
				lc_oRetVal = WBizLogics.CEnum.ReturnCodes.SUCCESS;
			}
			catch (Exception ex) { }
			finally
			{
				//Release Unused Objects
				sEpcWStatus=null;
				sSQL=null;
				
				oDS = null;
			}
			return lc_oRetVal;
		}

		/// <summary>
		/// Function used to revise the custom characteristics of a part
		/// </summary>
		/// <param name="iPartID">int : Part Id</param>
		/// <param name="iPartRevNo">int : Part Revision Number</param>
		/// <param name="sErr">ref String : Error Message</param>
		/// <returns>int (1 on success, -1 otherwise)</returns>
		public int SavePartCustomChars(int iPartID, int iPartRevNo, ref string sErr)
		{
			int result = -1;
			string[] lc_strSql = null;
			System.Data.DataSet lc_oDs = null;
			int lc_iRetVal = -1;
			int iGenoKey = -1;
			int lc_inGenType = -1;
			int lc_iStatus = -1;
			try
			{
				lc_strSql = new string[1];
				lc_oDs = new DataSet();
				// Reads the part's GENO_KEY; a positive value is required before the custom
				// characteristics are revised.
				lc_strSql[0] = "*, SELECT GENO_KEY,PART_STATUS FROM PART_MASTER WHERE PART_ID = " + iPartID.ToString();
				lc_iRetVal = oTools.GetData(oTools.Native, lc_strSql, ref lc_oDs, ref sErr);
				// When GetData does not return 1, iGenoKey stays -1 and the M_5971 exception below
				// is raised.
				if (lc_iRetVal == 1)
				{
					if (lc_oDs != null && lc_oDs.Tables.Count > 0 && lc_oDs.Tables[0].Rows.Count > 0)
					{
						// A null GENO_KEY also leaves -1.
						if (lc_oDs.Tables[0].Rows[0]["GENO_KEY"] != System.DBNull.Value)
						{
							int.TryParse(lc_oDs.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iGenoKey);
						}
					}
					else
						throw new Exception("Failed to get part details.");
				}

				// Both conditions must hold. For example, GENO_KEY 0 with revision 2 still throws
				// M_5971.
				if (iGenoKey > 0 && iPartRevNo >= 0)
				{
					// The revision is done by CustomProperties.Custom on the same Tools instance,
					// keyed by part id and the PartMaster entity.
					CustomProperties.Custom objCustomProp = new CustomProperties.Custom(ref oTools);
					lc_inGenType = objCustomProp.ReviseCustomChar(iPartID, (int)WBizLogics.CEnum.Entities.PartMaster, ref sErr);
					// Only -1 counts as failure; any other return value is treated as success.
					if (lc_inGenType == -1)
					{
						throw new Exception(WMsg.MsgManager.GetMessage("M_17299"));
					}

					// 1 is returned only when ReviseCustomChar did not return -1.
					result = 1;														//Updated  custom details
				}
				else
					throw new Exception(WMsg.MsgManager.GetMessage("M_5971"));			//Revision number is less than 0.
			}
			catch (Exception ex)
			{
				// sErr receives the message; the log call has its own try, so a logging failure
				// cannot escape.
				sErr = ex.Message;
				try { oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities"); }
				catch { ;}
			}
			finally
			{
				lc_strSql = null;
				lc_oDs = null;
				lc_iRetVal = -1;
				iGenoKey = -1;
				lc_inGenType = -1;
				lc_iStatus = -1;
			}
			return result;
		}
		#endregion
	}
}
