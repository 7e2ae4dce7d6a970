/*
 * Saves custom property values through the Nucleus gateway and manages per-user settings through
 * database statements, all via the shared oTools field of the partial class.
 * SaveCustomChar_NucleusIntegrated reshapes property rows into the gateway's input schema and
 * saves them in one call. SetUserViews and SetXrefDefaultGenoKey do not touch the database: they
 * only build SQL text and hand it back, and the caller must execute it. GetCachedOperationOnSend
 * and SetCachedOperationOnSend read and write the per-module "operation on send" value in
 * MESSAGE_SETTING for the current login, using the same module-code-to-column mapping in both
 * directions. fGetDate wraps oTools.GetDate and reports any failure in a message box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Shared;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraNavBar;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Controls;
using System.Net.Mail;

 
using Shared.NucleusEnumerators;
using EPCBL;

 

 

using DevExpress.XtraPrinting;
using System.Drawing.Printing;
using System.Linq;



namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Turns the rows of oDsCharValues.Tables[0] into the gateway's save schema and saves them
        /// in one call. Returns 1 on success. Otherwise it returns -1 and puts the exception text
        /// in rsErr; rsErr is left untouched on success. Only a return code of exactly -1 from
        /// either gateway call counts as failure, so any other code lets processing continue.
        /// </summary>
        public int SaveCustomChar_NucleusIntegrated(int ObjID, int ObjType, int iRev_NO, ref DataSet oDsCharValues, ref string rsErr)
        {
            int iReturn = -1;
            try
            {
                string sErr = string.Empty;
                DataSet oDsCharInput = new DataSet();
                string[] sValArr = null;
                // The same gateway instance, built on oTools, supplies the schema and performs the
                // save, so both steps share its state.
                Nucleus_GateWay.cCustomProperties oNGCCUsomProp = new Nucleus_GateWay.cCustomProperties(ref oTools);
                ReturnCode_Nucleus enRet = ReturnCode_Nucleus.NoErrSave;
                // The schema must be fetched first because the INPUT_MAIN and INPUT_PROPERTIES
                // tables filled below come from it. If a table is missing, the indexer throws,
                // control ends in the catch, and nothing is saved.
                enRet = oNGCCUsomProp.GetSchemaSaveCustomProperties(ref oDsCharInput, ref sErr);
                if ((int)enRet == -1)
                    throw (new Exception(WMsg.MsgManager.GetMessage("M_5988")));

                // One header row per call identifies the object and its revision. PROCESS_ID 1 is
                // the same value written on every property row below, which links them to this
                // header in the input.
                DataRow newDRInput = oDsCharInput.Tables["INPUT_MAIN"].NewRow();
                newDRInput["PROCESS_ID"] = 1;
                newDRInput["OBJECT_TYPE"] = ObjType;
                newDRInput["OBJECT_ID"] = ObjID;
                newDRInput["OBJECT_REV_NO"] = iRev_NO;
                oDsCharInput.Tables["INPUT_MAIN"].Rows.Add(newDRInput);

                // Each input row needs FIELD_NAME, LOV_TYPE, DATA_TYPE and CHAR_VALUE columns. A
                // missing column throws ArgumentException. Because the save comes after this loop,
                // a failure on any row means no rows at all are sent.
                foreach (DataRow oDRCurVal in oDsCharValues.Tables[0].Rows)
                {
                    // LOV_TYPE "1" rows hold a comma-separated list, and each non-empty item
                    // becomes its own property row under the same field name. Example: "A,,B"
                    // splits into "A" and "B" and gives two rows; the empty middle entry is
                    // dropped by RemoveEmptyEntries.
                    if (oDRCurVal["LOV_TYPE"].ToString().Trim().Equals("1") == true)
                    {
                        sValArr = oDRCurVal["CHAR_VALUE"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (sValArr.Length > 0)
                        {
                            foreach (string sCurVal in sValArr)
                            {
                                newDRInput = oDsCharInput.Tables["INPUT_PROPERTIES"].NewRow();
                                newDRInput["PROCESS_ID"] = 1;
                                newDRInput["CHAR_FIELD"] = oDRCurVal["FIELD_NAME"].ToString();
                                // A DATA_TYPE "3" item is parsed by Convert.ToDateTime using the
                                // current culture, then rewritten as year/month/day hour:minute.
                                // The en-US culture is fixed so that the "/" separator placeholder
                                // in the format always comes out as a slash. An unparsable item
                                // throws FormatException and aborts the whole save.
                                if (oDRCurVal["DATA_TYPE"].ToString().Trim() == "3" && sCurVal.Length > 0)
                                    newDRInput["CHAR_VALUE"] = Convert.ToDateTime(sCurVal).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                else
                                    newDRInput["CHAR_VALUE"] = sCurVal;
                                oDsCharInput.Tables["INPUT_PROPERTIES"].Rows.Add(newDRInput);
                            }
                        }
                        else
                        {
                            // An empty value, or one made only of commas, still yields one row
                            // with an empty CHAR_VALUE. The field is therefore sent and cleared
                            // rather than skipped.
                            newDRInput = oDsCharInput.Tables["INPUT_PROPERTIES"].NewRow();
                            newDRInput["PROCESS_ID"] = 1;
                            newDRInput["CHAR_FIELD"] = oDRCurVal["FIELD_NAME"].ToString();
                            newDRInput["CHAR_VALUE"] = string.Empty;
                            oDsCharInput.Tables["INPUT_PROPERTIES"].Rows.Add(newDRInput);
                        }
                    }
                    else
                    {
                        // A non-list row always produces exactly one property row.
                        newDRInput = oDsCharInput.Tables["INPUT_PROPERTIES"].NewRow();
                        newDRInput["PROCESS_ID"] = 1;
                        newDRInput["CHAR_FIELD"] = oDRCurVal["FIELD_NAME"].ToString();
                        // Only a non-blank trimmed value is converted as a date. A blank date is
                        // passed through as its original, untrimmed text.
                        if (oDRCurVal["DATA_TYPE"].ToString().Trim() == "3" && oDRCurVal["LOV_TYPE"].ToString().Trim().Equals("1") == false && oDRCurVal["CHAR_VALUE"].ToString().Trim().Length > 0)
                            newDRInput["CHAR_VALUE"] = Convert.ToDateTime(oDRCurVal["CHAR_VALUE"].ToString().Trim()).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                        else
                            newDRInput["CHAR_VALUE"] = oDRCurVal["CHAR_VALUE"].ToString();
                        oDsCharInput.Tables["INPUT_PROPERTIES"].Rows.Add(newDRInput);
                    }
                }
                enRet = ReturnCode_Nucleus.NoErrSave;
                // The save sends the header row and all property rows together. sErr carries the
                // gateway's error text into the exception raised below.
                enRet = oNGCCUsomProp.SaveCustomProperties(ref oDsCharInput, ref sErr);
                if ((int)enRet == -1)
                {
                    iReturn = -1;
                    throw (new Exception(sErr));
                }

                // Reached only when SaveCustomProperties did not return -1.
                iReturn = 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
            }
            return iReturn;
        }
        /// <summary>
        /// Appends to sQueryArr the SQL statements that replace the user's default views. Nothing
        /// is executed here, so the caller must run the list in order. Returns 1 once all
        /// statements are built, and -1 if any exception occurs. On failure, sQueryArr keeps
        /// whatever was appended before the exception. sErr is never written.
        /// </summary>
        private int SetUserViews(String sLoginName, ref DataSet oDsView, ref ArrayList sQueryArr, ref string sErr)
        {
            string[] sSql = new string[3];
            string[] sSqlVar = new string[3];
            string sSwitchField = string.Empty;
            int i = -1; int j = -1; int iFileID = -1; int iViewID = -1;
            int iCRViewID = -1; int iTaskViewID = -1; int iCNViewID = -1; int iDocViewID = -1; int iRVSID = -1; int iMyDocVID = -1; int iMomViewID = -1;
            int iMomModule = -1; int iPrjMgr = -1; int iALRAROMgr = -1; int iCRMgr = -1; int iCNMgr = -1; int iDocMgr = -1;
          
            try
            {

                // The three DELETEs come first and are added even when oDsView has no rows.
                // Running the list with no view data therefore clears the user's defaults in all
                // three tables. The INSERTs that follow assume these deletes have already run. In
                // every statement, the login name is upper-cased and passed through
                // oTools.CompileSQL before it is embedded.
                sQueryArr.Add(string.Format("DELETE FROM EXPLORER_USER_DEFAULT_VIEWS WHERE LOGIN_NAME=N'{0}'", oTools.CompileSQL(sLoginName.ToUpper())));

                sQueryArr.Add(string.Format("DELETE FROM WS_USER_DEFAULT_VIEWS WHERE LOGIN_NAME=N'{0}'", oTools.CompileSQL(sLoginName.ToUpper())));

                sQueryArr.Add(string.Format("DELETE FROM MOM_USER_DEFAULT_VIEWS WHERE LOGIN_NAME=N'{0}'", oTools.CompileSQL(sLoginName.ToUpper())));

                // Only Rows[0] of Tables[0] is read. Tables[1] maps VIEW_ID to FILE_ID for the WS
                // views, and Tables[2] does the same for the MOM module view.
                if (oDsView != null && oDsView.Tables.Count > 0 && oDsView.Tables[0].Rows.Count > 0)
                {
                 
                    // Every WS view column follows this pattern. "-1", "0" or empty writes FILE_ID
                    // -1 with the column's TYPE; any other value is treated as a VIEW_ID and
                    // looked up. TYPE per column: VW_TASK 0, VW_DOC 1, VW_CR 2, VW_CN 3, VW_MYDOC
                    // 4, VW_MOM 5.
                    if (oDsView.Tables[0].Rows[0]["VW_DOC"].ToString() == "-1" || oDsView.Tables[0].Rows[0]["VW_DOC"].ToString() == "0" || oDsView.Tables[0].Rows[0]["VW_DOC"].ToString() == string.Empty)
                    {
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',-1," + 1 + ") ";
                        sQueryArr.Add(sSql[0]);

                    }
                    else
                    {
                        iViewID = -1; iFileID = -1;
                        // int.TryParse sets iViewID to 0 when the text is not a number, so a
                        // non-numeric value ends up looking up VIEW_ID = 0.
                        int.TryParse(oDsView.Tables[0].Rows[0]["VW_DOC"].ToString(), out iViewID);
                        DataRow[] selDR = oDsView.Tables[1].Select("VIEW_ID = " + iViewID.ToString());
                        // If no Tables[1] row matches, no row is inserted for this TYPE, unlike
                        // the explicit -1 row written above. Example: VW_DOC "12" with a Tables[1]
                        // row of VIEW_ID 12 and FILE_ID 340 gives VALUES (N'<login>',340,1).
                        if (selDR.Length > 0)
                        {
                            // Only the first matching row is used. A FILE_ID that is not numeric
                            // is written as 0.
                            int.TryParse(selDR[0]["FILE_ID"].ToString(), out iFileID);
                            sSql[0] = string.Empty;
                            sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iFileID.ToString() + "," + 1 + ") ";
                            sQueryArr.Add(sSql[0]);
                        }

                    }



                    // The MOM module view goes to MOM_USER_DEFAULT_VIEWS, which takes no TYPE
                    // column, and its lookup uses Tables[2] instead of Tables[1].
                    if (oDsView.Tables[0].Rows[0]["VW_MOM_MODULE"].ToString() == "-1" || oDsView.Tables[0].Rows[0]["VW_MOM_MODULE"].ToString() == "0" || oDsView.Tables[0].Rows[0]["VW_MOM_MODULE"].ToString() == string.Empty)
                    {
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO MOM_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "', -1) ";
                        sQueryArr.Add(sSql[0]);

                    }
                    else
                    {
                        iMomViewID = -1; iFileID = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["VW_MOM_MODULE"].ToString(), out iMomViewID);
                        DataRow[] selMomDR = oDsView.Tables[2].Select("VIEW_ID = " + iMomViewID.ToString());
                        if (selMomDR.Length > 0)
                        {
                            int.TryParse(selMomDR[0]["FILE_ID"].ToString(), out iFileID);
                            sSql[0] = string.Empty;
                            sSql[0] = "INSERT INTO MOM_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iFileID.ToString() + ") ";
                            sQueryArr.Add(sSql[0]);
                        }

                    }


                    // Task view: same pattern with TYPE 0.
                    if (oDsView.Tables[0].Rows[0]["VW_TASK"].ToString() == "-1" || oDsView.Tables[0].Rows[0]["VW_TASK"].ToString() == "0" || oDsView.Tables[0].Rows[0]["VW_TASK"].ToString() == string.Empty)
                    {
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',-1 ," + 0 + ") ";
                        sQueryArr.Add(sSql[0]);

                    }
                    else
                    {
                        iTaskViewID = -1; iFileID = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["VW_TASK"].ToString(), out iTaskViewID);
                        DataRow[] selTaskDR = oDsView.Tables[1].Select("VIEW_ID = " + iTaskViewID.ToString());
                        if (selTaskDR.Length > 0)
                        {
                            int.TryParse(selTaskDR[0]["FILE_ID"].ToString(), out iFileID);
                            sSql[0] = string.Empty;
                            sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iFileID.ToString() + "," + 0 + ") ";
                            sQueryArr.Add(sSql[0]);
                        }

                    }


                    // VW_CN is stored with TYPE 3.
                    if (oDsView.Tables[0].Rows[0]["VW_CN"].ToString() == "-1" || oDsView.Tables[0].Rows[0]["VW_CN"].ToString() == "0" || oDsView.Tables[0].Rows[0]["VW_CN"].ToString() == string.Empty)
                    {
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE) VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',-1," + 3 + ") ";
                        sQueryArr.Add(sSql[0]);

                    }
                    else
                    {
                        iCNViewID = -1; iFileID = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["VW_CN"].ToString(), out iCNViewID);
                        DataRow[] selCNDR = oDsView.Tables[1].Select("VIEW_ID = " + iCNViewID.ToString());
                        if (selCNDR.Length > 0)
                        {
                            int.TryParse(selCNDR[0]["FILE_ID"].ToString(), out iFileID);
                            sSql[0] = string.Empty;
                            sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE) VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iFileID.ToString() + "," + 3 + ") ";
                            sQueryArr.Add(sSql[0]);
                        }

                    }


                    // VW_CR is stored with TYPE 2.
                    if (oDsView.Tables[0].Rows[0]["VW_CR"].ToString() == "-1" || oDsView.Tables[0].Rows[0]["VW_CR"].ToString() == "0" || oDsView.Tables[0].Rows[0]["VW_CR"].ToString() == string.Empty)
                    {
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',-1," + 2 + ") ";
                        sQueryArr.Add(sSql[0]);

                    }
                    else
                    {
                        iCRViewID = -1; iFileID = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["VW_CR"].ToString(), out iCRViewID);
                        DataRow[] selCRDR = oDsView.Tables[1].Select("VIEW_ID = " + iCRViewID.ToString());
                        if (selCRDR.Length > 0)
                        {
                            int.TryParse(selCRDR[0]["FILE_ID"].ToString(), out iFileID);
                            sSql[0] = string.Empty;
                            sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iFileID.ToString() + "," + 2 + ") ";
                            sQueryArr.Add(sSql[0]);
                        }

                    }

                    // VW_MOM is a different column from VW_MOM_MODULE above. It goes to
                    // WS_USER_DEFAULT_VIEWS with TYPE 5 and is looked up in Tables[1].
                    if (oDsView.Tables[0].Rows[0]["VW_MOM"].ToString() == "-1" || oDsView.Tables[0].Rows[0]["VW_MOM"].ToString() == "0" || oDsView.Tables[0].Rows[0]["VW_MOM"].ToString() == string.Empty)
                    {
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',-1," + 5 + ") ";
                        sQueryArr.Add(sSql[0]);

                    }
                    else
                    {
                        iMomModule = -1; iFileID = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["VW_MOM"].ToString(), out iMomModule);
                        DataRow[] selRVSDR = oDsView.Tables[1].Select("VIEW_ID = " + iMomModule.ToString());
                        if (selRVSDR.Length > 0)
                        {
                            int.TryParse(selRVSDR[0]["FILE_ID"].ToString(), out iFileID);
                            sSql[0] = string.Empty;
                            sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iFileID.ToString() + "," + 5 + ") ";
                            sQueryArr.Add(sSql[0]);
                        }

                    }

                    // VW_MYDOC is stored with TYPE 4.
                    if (oDsView.Tables[0].Rows[0]["VW_MYDOC"].ToString() == "-1" || oDsView.Tables[0].Rows[0]["VW_MYDOC"].ToString() == "0" || oDsView.Tables[0].Rows[0]["VW_MYDOC"].ToString() == string.Empty)
                    {
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "', -1 ," + 4 + ") ";
                        sQueryArr.Add(sSql[0]);

                    }
                    else
                    {
                        iMyDocVID = -1; iFileID = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["VW_MYDOC"].ToString(), out iMyDocVID);
                        DataRow[] selMyDocDR = oDsView.Tables[1].Select("VIEW_ID = " + iMyDocVID.ToString());
                        if (selMyDocDR.Length > 0)
                        {
                            int.TryParse(selMyDocDR[0]["FILE_ID"].ToString(), out iFileID);
                            sSql[0] = string.Empty;
                            sSql[0] = "INSERT INTO WS_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iFileID.ToString() + "," + 4 + ") ";
                            sQueryArr.Add(sSql[0]);
                        }

                    }

                    // The ALRARO view is written straight to USER_MSTR as the ID itself, with no
                    // FILE_ID lookup. Zero or empty is stored as -1.
                    if (oDsView.Tables[0].Rows[0]["VW_ALRARO"].ToString() == "-1" || oDsView.Tables[0].Rows[0]["VW_ALRARO"].ToString() == "0" || oDsView.Tables[0].Rows[0]["VW_ALRARO"].ToString() == string.Empty)
                    { 
                        sSql[0] = string.Empty;
                        sSql[0] = "  UPDATE USER_MSTR SET ALRARO_VIEW_FILE_ID= -1 WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'";
                        sQueryArr.Add(sSql[0]);

                    }
                    else
                    {
                        iViewID = -1;
                        // A non-numeric value parses to 0 and is written as 0.
                        int.TryParse(oDsView.Tables[0].Rows[0]["VW_ALRARO"].ToString(), out iViewID);
                        sSql[0] = string.Empty;
                        sSql[0] = "  UPDATE USER_MSTR SET ALRARO_VIEW_FILE_ID=" + iViewID.ToString() + " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'";
                        sQueryArr.Add(sSql[0]);
                    }

                    // The search view is written only when the value is non-empty. "-1" and "0"
                    // are stored exactly as given, unlike ALRARO above where "0" becomes -1. When
                    // the value is empty, no statement is added and the column keeps its current
                    // value.
                    if (oDsView.Tables[0].Rows[0]["VW_DOC_SEARCH"].ToString() != string.Empty)
                    {
                        int iSearchVID = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["VW_DOC_SEARCH"].ToString(), out iSearchVID);
                        sSql[0] = string.Empty;
                        sSql[0] = "  UPDATE USER_MSTR SET DOC_SEARCH_VIEW_FILE_ID=" + iSearchVID.ToString() + " WHERE LOGIN_NAME = N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'";
                        sQueryArr.Add(sSql[0]);

                    }

                    // Each EVW_ value is stored directly as FILE_ID, with no VIEW_ID lookup. An
                    // empty value adds no row, so after the DELETE that slot has no row at all.
                    // TYPE and DOC_TYPE pairs: project 5/0, ALRARO 6/0, CR 3/0, CN 4/0, DOC 0/2.
                    if (oDsView.Tables[0].Rows[0]["EVW_PROJECT"].ToString() != string.Empty)
                    {
                        iPrjMgr = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["EVW_PROJECT"].ToString(), out iPrjMgr);
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iPrjMgr.ToString() + "," + 5 + ",0) ";
                        sQueryArr.Add(sSql[0]);
                    }

                    if (oDsView.Tables[0].Rows[0]["EVW_ALRARO"].ToString() != string.Empty)
                    {
                        iALRAROMgr = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["EVW_ALRARO"].ToString(), out iALRAROMgr);
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE) VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iALRAROMgr.ToString() + "," + 6 + ",0) ";
                        sQueryArr.Add(sSql[0]);
                    }
                    if (oDsView.Tables[0].Rows[0]["EVW_CR"].ToString() != string.Empty)
                    {
                        iCRMgr = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["EVW_CR"].ToString(), out iCRMgr);
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE) VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iCRMgr.ToString() + "," + 3 + ",0) ";
                        sQueryArr.Add(sSql[0]);
                    }
                    if (oDsView.Tables[0].Rows[0]["EVW_CN"].ToString() != string.Empty)
                    {
                        iCNMgr = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["EVW_CN"].ToString(), out iCNMgr);
                        sSql[0] = string.Empty;
                        sSql[0] = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iCNMgr.ToString() + "," + 4 + ",0) ";
                        sQueryArr.Add(sSql[0]);
                    }

                    if (oDsView.Tables[0].Rows[0]["EVW_DOC"].ToString() != string.Empty)
                    {
                        iDocMgr = -1;
                        int.TryParse(oDsView.Tables[0].Rows[0]["EVW_DOC"].ToString(), out iDocMgr);
                        sSql[0] = string.Empty;
                        // DOC is the only explorer row written with DOC_TYPE 2.
                        sSql[0] = "INSERT INTO EXPLORER_USER_DEFAULT_VIEWS(LOGIN_NAME,FILE_ID,TYPE,DOC_TYPE)VALUES  ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + iDocMgr.ToString() + "," + 0 + ",2) ";
                        sQueryArr.Add(sSql[0]);
                    }
                    if (sQueryArr.Count > 0)
                    {
                        string[] sSqlArr = new string[sQueryArr.Count];
                        string[] sSqlVarArr = new string[sQueryArr.Count];
                        sQueryArr.CopyTo(sSqlArr);
                    }
                }
                // i becomes 1 only after every statement has been appended. An exception skips
                // this line, so the method returns -1.
                i = 1;
            }
            catch (Exception)
            {
            }
            finally
            {

            }
            return i;
        }
        /// <summary>
        /// Builds the UPDATE into sSql but does not run it, so the caller must execute it. sErr is
        /// never written. If an exception occurs, it is logged through oTools.ErrorLog and sSql
        /// keeps whatever value it had on entry.
        /// </summary>
        private void SetXrefDefaultGenoKey(string sLoginName, ref string sSql, ref string sErr)
        {
            int ret = -1;
            string[] sSqlVar = new string[1];
            string sXmlInputParam = string.Empty;

            try
            {
                // Each column is filled by a T-SQL scalar subquery on DOC_LINK_DEFAULTS. That
                // table must hold at most one row, or the UPDATE fails when it is executed. If the
                // table is empty, both columns are set to NULL.
                sSql = "UPDATE USER_MSTR SET XREF_GENO_KEY = (SELECT GENO_KEY FROM DOC_LINK_DEFAULTS),XREF_SHT_SIZE = (SELECT SHT_SIZE FROM DOC_LINK_DEFAULTS) WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'";
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "SetXrefDefaultGenoKey", "DocumentTools", "Utilities");
                }
                catch { }
            }
        }
        /// <summary>
        /// Returns the date text from oTools.GetDate on success. If GetDate returns any code other
        /// than 1, it shows sErr and returns whatever is in sDate, which starts out empty. If an
        /// exception occurs, it shows the message, logs it, and returns the literal "Error".
        /// Callers therefore have to tell these cases apart by the returned value.
        /// </summary>
        public String fGetDate() 
        {
            int ret = -1;
            string sErr = "";
            string sDate = "";
            string sReturn = "Error";
            try
            {
                ret = oTools.GetDate(ref sDate, ref sErr);
                if (ret != 1)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // On this path the method returns sDate, not "Error".
                    return sDate;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Logging has its own try, so a failure inside ErrorLog cannot escape after the
                // message box has been shown.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "fGetDate", "DocumentTools", "Utilities");
                }
                catch { }
                return sReturn;
            }
            return sDate;
        }
        /// <summary>
        /// Reads the current login's stored operation for iModule from MESSAGE_SETTING into
        /// iOperation. Module codes map to columns as follows: 0 ASSIGN_UI_DOC, 7 DOC_GENO_MSG, 6
        /// ASSIGN_UI_TSK, 3 ASSIGN_UI_CR, 4 ASSIGN_UI_CN, 2 ASSIGN_UI_PART.
        /// SetCachedOperationOnSend uses the same mapping. An unlisted code, a GetData result of
        /// -1, or no matching row leaves iOperation as the caller passed it.
        /// </summary>
        public void GetCachedOperationOnSend(ref int iOperation, int iModule)
        {
            string sErr = string.Empty;
            string[] sSqlArr = new string[1];
            DataSet oDS = new DataSet();
            int ret = -1;
            try
            {

                if (iModule == 0)
                {
                    // Every branch passes GetData a string of this same form, including the
                    // leading "*, ", and differs only in the column selected.
                    sSqlArr[0] = "*, SELECT ASSIGN_UI_DOC FROM MESSAGE_SETTING where LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'  ";
                    ret = oTools.GetData(oTools.Native, sSqlArr, ref oDS, ref sErr);
                    if (ret == -1) return;
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        // Once a row is found, TryParse overwrites iOperation even when parsing
                        // fails. A NULL or non-numeric stored value therefore yields 0, not the
                        // caller's default.
                        int.TryParse(oDS.Tables[0].Rows[0]["ASSIGN_UI_DOC"].ToString(), out iOperation);
                    }

                }
                else if (iModule == 7)
                {
                    sSqlArr[0] = "*, SELECT DOC_GENO_MSG  FROM MESSAGE_SETTING where LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'  ";
                    ret = oTools.GetData(oTools.Native, sSqlArr, ref oDS, ref sErr);
                    if (ret == -1) return;
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDS.Tables[0].Rows[0]["DOC_GENO_MSG"].ToString(), out iOperation);
                    }

                }
                else if (iModule == 6)
                {

                    sSqlArr[0] = "*, SELECT ASSIGN_UI_TSK FROM MESSAGE_SETTING where LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'  ";
                    ret = oTools.GetData(oTools.Native, sSqlArr, ref oDS, ref sErr);
                    if (ret == -1) return;
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDS.Tables[0].Rows[0]["ASSIGN_UI_TSK"].ToString(), out iOperation);
                    }

                }
                else if (iModule == 3)
                {

                    sSqlArr[0] = "*, SELECT ASSIGN_UI_CR FROM MESSAGE_SETTING where LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'   ";
                    ret = oTools.GetData(oTools.Native, sSqlArr, ref oDS, ref sErr);
                    if (ret == -1) return;
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDS.Tables[0].Rows[0]["ASSIGN_UI_CR"].ToString(), out iOperation);
                    }
                    
                }
                else if (iModule == 4)
                {

                    sSqlArr[0] = "*, SELECT ASSIGN_UI_CN FROM MESSAGE_SETTING where LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'  ";
                    ret = oTools.GetData(oTools.Native, sSqlArr, ref oDS, ref sErr);
                    if (ret == -1) return;
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDS.Tables[0].Rows[0]["ASSIGN_UI_CN"].ToString(), out iOperation);
                    }
                   
                }
                else if (iModule == 2)
                {

                    sSqlArr[0] = "*, SELECT ASSIGN_UI_PART  FROM MESSAGE_SETTING where LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'  ";
                    ret = oTools.GetData(oTools.Native, sSqlArr, ref oDS, ref sErr);
                    if (ret == -1) return;
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDS.Tables[0].Rows[0]["ASSIGN_UI_PART"].ToString(), out iOperation);
                    }
                 
                }

            }
            catch (Exception ex)
            {
                // Errors are shown as an information box and not rethrown, so the caller cannot
                // tell a failure from "no setting stored".
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                sSqlArr = null;
                oDS = null;
            }
        }
        /// <summary>
        /// Writes iOperation into the current login's MESSAGE_SETTING column for iModule, using the
        /// same mapping as GetCachedOperationOnSend. A single statement is executed immediately
        /// through ExecuteSQL. A failure is shown to the user as a warning, and nothing is
        /// returned.
        /// </summary>
        public void SetCachedOperationOnSend(int iOperation, int iModule)
        {

            bool sInsert = false;
            string sErr = string.Empty;
            string[] sSqlArr = new string[1];
           
            string[] sSqlVarArr = new string[1];

            int ret = -1;
            frmMessage frmMessage = null;
            try
            {

                  if (iModule == 0)
                {

                     // The existence check and the write run in one batch. If the login has no
                     // row, the INSERT sets only LOGIN_NAME and this one column, so the other
                     // module columns take the table's defaults. Otherwise only this column is
                     // updated, and the other modules' values stay as they are.
                     sSqlArr[0] = " IF NOT EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ) INSERT INTO MESSAGE_SETTING(LOGIN_NAME,ASSIGN_UI_DOC) VALUES(  N'" + oTools.CompileSQL(oTools.LoginName) + "'," + iOperation.ToString() + ") ELSE  UPDATE MESSAGE_SETTING SET ASSIGN_UI_DOC =" + iOperation.ToString() + "  WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ";

                }
                else if (iModule == 7)
                {

                      sSqlArr[0] = " IF NOT EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ) INSERT INTO MESSAGE_SETTING(LOGIN_NAME,DOC_GENO_MSG) VALUES(  N'" + oTools.CompileSQL(oTools.LoginName) + "'," + iOperation.ToString() + ") ELSE  UPDATE MESSAGE_SETTING SET DOC_GENO_MSG =" + iOperation.ToString() + "  WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ";
                   
                }
                else if (iModule == 6)
                {

                    // Same batch for the task column. The extra space in "NOT  EXISTS" does not
                    // change the T-SQL.
                    sSqlArr[0] = " IF NOT  EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ) INSERT INTO MESSAGE_SETTING(LOGIN_NAME,ASSIGN_UI_TSK) VALUES(  N'" + oTools.CompileSQL(oTools.LoginName) + "'," + iOperation.ToString() + ") ELSE  UPDATE MESSAGE_SETTING SET ASSIGN_UI_TSK =" + iOperation.ToString() + "  WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ";
                   
                }
                else if (iModule == 3)
                {

                    sSqlArr[0] = " IF NOT  EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ) INSERT INTO MESSAGE_SETTING(LOGIN_NAME,ASSIGN_UI_CR) VALUES(  N'" + oTools.CompileSQL(oTools.LoginName) + "'," + iOperation.ToString() + ") ELSE  UPDATE MESSAGE_SETTING SET ASSIGN_UI_CR =" + iOperation.ToString() + "  WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ";

                }
                else if (iModule == 4)
                {

                    sSqlArr[0] = " IF NOT EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ) INSERT INTO MESSAGE_SETTING(LOGIN_NAME,ASSIGN_UI_CN) VALUES(  N'" + oTools.CompileSQL(oTools.LoginName) + "'," + iOperation.ToString() + ") ELSE  UPDATE MESSAGE_SETTING SET ASSIGN_UI_CN =" + iOperation.ToString() + "  WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ";

                }
                else if (iModule == 2)
                {

                    sSqlArr[0] = " IF NOT EXISTS (SELECT * FROM MESSAGE_SETTING WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ) INSERT INTO MESSAGE_SETTING(LOGIN_NAME,ASSIGN_UI_PART) VALUES(  N'" + oTools.CompileSQL(oTools.LoginName) + "'," + iOperation.ToString() + ") ELSE  UPDATE MESSAGE_SETTING SET ASSIGN_UI_PART =" + iOperation.ToString() + "  WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' ";

                }


                // A return code of 1 means success. Any other code shows the M_1596 message,
                // formatted through oTools.GetMessage, followed by sErr, and the method returns.
                ret = oTools.ExecuteSQL(oTools.Native, sSqlArr, ref sSqlVarArr, ref sErr);
                if (ret != 1)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1596"), 700027, true) + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                
            }
            catch (Exception ex)
            {
                // Exceptions are reported in an information box and not rethrown, so the setting
                // may not have been saved when the method returns.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                sSqlArr = null;
                sSqlVarArr = null;
            }
        }
    }
}
