/*
 * Writes mapped document properties and custom properties into CAD files through link objects, and
 * provides helpers for workspace items. SolidWorksMapping and UpdateInventorTemplate start their
 * application visibly, open the file and walk each row of the two property DataSets, reading the
 * LOCATION, CONTAINER, VALUE, SIGNATURE and INITIAL columns. A login name in VALUE can be swapped
 * for the path of that user's signature file, copied to the temp folder, or for the user's
 * initials before the value is written. MicrostationMapping passes each whole DataSet to
 * UpdateTags instead. In all three mapping methods a finally block saves or closes the document
 * and quits the application, and queries and error logging go through the shared oTools member.
 * The remaining methods decode an associated-document flag, send read or unread status through the
 * workflow gateway, and look up a file's workspace view type.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;

using System.Xml.XPath;

using WMsg;
using AppLink;
using Nucleus_GateWay;
using Shared;

namespace Utilities
{
    /// <summary>
    /// Compatible with Revisionmanagment mapping and new systemdocumentpropertise in version 2.3
    /// </summary>
    public partial class DocumentTools
    {

        #region Private Methods
        /// <summary>
        /// SolidWorks Mapping
        /// </summary>
        /// <param name="sFilePath">File Path</param>
        /// <param name="rsErr">Return error string</param>
        /// <returns></returns>
        private int SolidWorksMapping(string sFilePath, ref DataSet roDsDocumentProperties, ref DataSet roDsCustomDocumentProperties, ref string rsErr)
        {


            // The result is iReturnValue. It is -1 after a missing dll, a failed start, open or
            // write, or an exception. Otherwise it is whatever the last step that set it left,
            // starting from 1, because the signature lookup and Copy_File calls below also assign
            // it.
            WrenchSolidWorksLink oWrenchSolidWorks = new WrenchSolidWorksLink();
            int iLinkAppStartStatus;
            int iReturnValue;
            string sLocation;
            string sContainer;
            string sValue;
            bool bAllowSignaturePlacement;
            string[] arrQueryf = new string[1];
            DataSet oDsDataset = new DataSet();
            string sMsg = String.Empty;
            // Holds the FILE_ID of the signature file found for a user; -1 means no id has been
            // read.
            int iGetDataFlag = -1;
            string sSignatureFile = string.Empty;
            // Keeps the drawing's path, because sFilePath is reused below to build the temp
            // signature path; the finally block closes the document by this saved path.
            string sDocumentPath = sFilePath;


            iLinkAppStartStatus = -1;
            iReturnValue = 1;

            try
            {
                // Checked before the application is started, so a missing dll returns -1 without
                // launching anything, though the finally block still calls save, close and quit on
                // the link object.
                if (!File.Exists(Application.StartupPath + "\\WCustomProps.dll"))
                {
                    iReturnValue = -1;
                    rsErr = "The dll 'WCustomProps.dll' does not exist. Please copy and register the dll.";
                    return iReturnValue;
                }

                // StartSolidWorks reports through its return code and rsErr; the flag lets the
                // else branch below prefix message M_5893 to whatever rsErr holds.
                if (oWrenchSolidWorks.StartSolidWorks(WrenchSolidWorksLink.ShowMode.WINDOW_VISIBLE, ref rsErr) == WrenchSolidWorksLink.ReturnCodes.SUCCESS)
                {
                    iLinkAppStartStatus = 1;
                }

                if (iLinkAppStartStatus == 1)
                {
                    // If the file cannot be opened, rsErr is prefixed with message M_6038 and the
                    // method returns -1, after which the finally block still runs.
                    if (oWrenchSolidWorks.OpenFile(sFilePath, ref rsErr) == WrenchSolidWorksLink.ReturnCodes.SUCCESS)
                    {

                        //#760 : to update document properties
                        foreach (DataRow dr in roDsDocumentProperties.Tables[0].Rows)
                        {
                            // Each row names where and in which container to write and the text to
                            // write; rows are applied in table order and the first failed write
                            // stops the remaining rows.
                            sLocation = dr["LOCATION"].ToString();
                            sContainer = dr["CONTAINER"].ToString();
                            sValue = dr["VALUE"].ToString();
                            bAllowSignaturePlacement = false;

                            // SIGNATURE "1" means VALUE holds a login name. The user's signature
                            // file is looked up and copied, and on success its local path is
                            // written instead of the login name; if any step fails, the login name
                            // itself is written.
                            if (dr["SIGNATURE"].ToString() == "1")
                            {
                                bAllowSignaturePlacement = true;
                                // The user's SIGN_FILE_ID is joined to FILE_INDEX to get the
                                // stored file's id and original name; the login name passes
                                // through CompileSQL before it is placed inside the N'...'
                                // literal.
                                arrQueryf[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN USER_MSTR ON FILE_INDEX.FILE_ID=USER_MSTR.SIGN_FILE_ID WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sValue) + "'";


                                // Only -1 counts as a failed lookup here; GetData fills oDsDataset
                                // by ref, and only its first row is used.
                                iReturnValue = oTools.GetData(oTools.Native, arrQueryf, ref oDsDataset, ref sMsg);
                                if (iReturnValue != -1)
                                {
                                    if (oDsDataset != null && oDsDataset.Tables.Count > 0 && oDsDataset.Tables[0].Rows.Count > 0)
                                    {
                                        // Only a non-empty FILE_ID is converted; non-numeric text
                                        // makes Convert.ToInt32 throw, which lands in the catch
                                        // and ends the mapping with -1.
                                        if ((oDsDataset.Tables[0].Rows[0]["FILE_ID"].ToString() != String.Empty))
                                            iGetDataFlag = Convert.ToInt32(oDsDataset.Tables[0].Rows[0]["FILE_ID"].ToString());
                                        sSignatureFile = oDsDataset.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                        if (iGetDataFlag != -1)
                                        {
                                            // Example: a temp path of "C:\Temp" becomes
                                            // "C:\Temp\", and with ORIGINAL_F_NAME "sign.png" the
                                            // target is "C:\Temp\sign.png"; a path already ending
                                            // in a backslash is left as is.
                                            sFilePath = System.IO.Path.GetTempPath();
                                            //dev-11 path should end with slash
                                            if (!sFilePath[sFilePath.Length - 1].ToString().Equals("\\"))
                                            {
                                                sFilePath += "\\";
                                            }
                                            sFilePath += sSignatureFile;
                                            // Copy_File gets the file id and the target path by
                                            // ref; only a result of 1 with a non-empty path
                                            // replaces the value to write, and its result also
                                            // replaces iReturnValue.
                                            iReturnValue = Copy_File(iGetDataFlag, ref sFilePath, ref sMsg);
                                            if (iReturnValue == 1)
                                            {
                                                if (sFilePath != String.Empty)
                                                    sValue = sFilePath;
                                            }
                                        }
                                    }
                                }
                            }
                            // The lookup message is dropped here; the write below reports its own
                            // error through rsErr.
                            sMsg = null;
                            // A failed write returns -1 at once, so later rows are not written,
                            // but the finally block still calls SaveDocument on the open file.
                            if (oWrenchSolidWorks.SetAttributeValue(sLocation, sContainer, sValue, ref rsErr) != WrenchSolidWorksLink.ReturnCodes.SUCCESS)
                            {
                                iReturnValue = -1;
                                return iReturnValue;
                            }

                        }

                        //#760 : to update custom properties
                        foreach (DataRow dr in roDsCustomDocumentProperties.Tables[0].Rows)
                        {
                            // Custom property rows follow the same signature handling as above,
                            // then add the INITIAL substitution below.
                            sLocation = dr["LOCATION"].ToString();
                            sContainer = dr["CONTAINER"].ToString();
                            sValue = dr["VALUE"].ToString();
                            bAllowSignaturePlacement = false;

                            if (dr["SIGNATURE"].ToString() == "1")
                            {
                                bAllowSignaturePlacement = true;
                                arrQueryf[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN USER_MSTR ON FILE_INDEX.FILE_ID=USER_MSTR.SIGN_FILE_ID WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sValue) + "'";


                                iReturnValue = oTools.GetData(oTools.Native, arrQueryf, ref oDsDataset, ref sMsg);
                                if (iReturnValue != -1)
                                {
                                    if (oDsDataset != null && oDsDataset.Tables.Count > 0 && oDsDataset.Tables[0].Rows.Count > 0)
                                    {
                                        if ((oDsDataset.Tables[0].Rows[0]["FILE_ID"].ToString() != String.Empty))
                                            iGetDataFlag = Convert.ToInt32(oDsDataset.Tables[0].Rows[0]["FILE_ID"].ToString());
                                        sSignatureFile = oDsDataset.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                        if (iGetDataFlag != -1)
                                        {
                                            sFilePath = System.IO.Path.GetTempPath();
                                            //dev-11 path should end with slash
                                            if (!sFilePath[sFilePath.Length - 1].ToString().Equals("\\"))
                                            {
                                                sFilePath += "\\";
                                            }
                                            sFilePath += sSignatureFile;
                                            iReturnValue = Copy_File(iGetDataFlag, ref sFilePath, ref sMsg);
                                            if (iReturnValue == 1)
                                            {
                                                if (sFilePath != String.Empty)
                                                    sValue = sFilePath;
                                            }
                                        }
                                    }
                                }
                            }
                            // INITIAL "1" looks up the user whose login name is in sValue and
                            // writes that user's initials. It runs after the signature step, so
                            // when both flags are set the lookup uses sValue as that step left it.
                            // Example: VALUE "user1" with stored initials "UX" writes "UX".
                            if (dr["INITIAL"].ToString() == "1")
                            {
                                arrQueryf[0] = "*,SELECT INITIAL FROM USER_MSTR WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sValue) + "'";
                                iReturnValue = oTools.GetData(oTools.Native, arrQueryf, ref oDsDataset, ref sMsg);
                                if (iReturnValue != -1)
                                {
                                    // Initials that are empty or only whitespace count as missing,
                                    // so the original value is written instead of a blank.
                                    if ((oDsDataset != null && oDsDataset.Tables.Count > 0 && oDsDataset.Tables[0].Rows.Count > 0
                                        && oDsDataset.Tables[0].Rows[0]["INITIAL"].ToString().Trim().Length > 0))
                                    {
                                        bAllowSignaturePlacement = false;
                                        sValue = oDsDataset.Tables[0].Rows[0]["INITIAL"].ToString();
                                    }
                                }
                            }
                            if (oWrenchSolidWorks.SetAttributeValue(sLocation, sContainer, sValue, ref rsErr) != WrenchSolidWorksLink.ReturnCodes.SUCCESS)
                            {
                                iReturnValue = -1;
                                return iReturnValue;
                            }
                        }

                    }
                    else
                    {
                        iReturnValue = -1;
                        rsErr = MsgManager.GetMessage("M_6038") + rsErr;
                        return iReturnValue;
                    }
                }
                else
                {
                    iReturnValue = -1;
                    rsErr = MsgManager.GetMessage("M_5893") + rsErr;
                    return iReturnValue;
                }

            }
            catch (Exception e)
            {
                // The exception text goes back to the caller in rsErr. A failure inside ErrorLog
                // is swallowed, so the -1 result and message still reach the caller.
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, String.Empty, "DocumentTools" ,"Utilities");
                }
                catch
                {
                }
                iReturnValue = -1;
            }
            finally
            {
                // Runs on every path, including the early returns, and saves, closes by the
                // original path and quits. SaveDocument reports into sMsg, but CloseDocument and
                // QuitApplication receive rsErr by ref and can change the error text the caller
                // sees.
                oWrenchSolidWorks.SaveDocument(ref sMsg);
                oWrenchSolidWorks.CloseDocument(sDocumentPath, ref rsErr);
                oWrenchSolidWorks.QuitApplication(ref rsErr);
                oWrenchSolidWorks = null;
                oDsDataset = null;

            }
            return iReturnValue;
        }

        /// <summary>
        ///  Method for Inventor File Mapping
        /// </summary>
        /// <param name="sFilePath">File Path</param>
        /// <param name="rsErr">Returns error string</param>
        /// <returns></returns>
        private int UpdateInventorTemplate(string sFilePath, ref DataSet roDsDocumentProperties, ref DataSet roDsCustomDocumentProperties, ref string rsErr)
        {
            // Follows the same flow as SolidWorksMapping, without the dll check. SetAttributeValue
            // here takes only the container and value, and a failed start uses message M_5891. The
            // result is iReturnValue, so it can also hold the last lookup or copy result.
            WrenchInventorLink oWrenchInventorLink = new WrenchInventorLink();
            int iLinkAppStartStatus;
            int iReturnValue;
            string sLocation;
            string sContainer;
            string sValue;
            bool bAllowSignaturePlacement;
            string[] arrQueryf = new string[1];
            DataSet oDsDataset = new DataSet();
            string sMsg = String.Empty;
            int iGetDataFlag = -1;
            string sSignatureFile = string.Empty;

            iLinkAppStartStatus = -1;
            iReturnValue = 1;
            try
            {

                // A failed start leaves the flag at -1, and the else branch below returns -1 with
                // M_5891 prefixed to rsErr.
                if (oWrenchInventorLink.StartInventor(WrenchInventorLink.ShowMode.WINDOW_VISIBLE, ref rsErr) == WrenchInventorLink.ReturnCodes.SUCCESS)
                {
                    iLinkAppStartStatus = 1;
                }
                if (iLinkAppStartStatus == 1)
                {
                    // An unopenable file returns -1 with M_6038 prefixed to rsErr; the finally
                    // block still runs.
                    if (oWrenchInventorLink.OpenFile(sFilePath, ref rsErr) == WrenchInventorLink.ReturnCodes.SUCCESS)
                    {

                        //#760 : to update document properties
                        foreach (DataRow dr in roDsDocumentProperties.Tables[0].Rows)
                        {
                            sLocation = dr["LOCATION"].ToString();
                            sContainer = dr["CONTAINER"].ToString();
                            sValue = dr["VALUE"].ToString();
                            bAllowSignaturePlacement = false;

                            if (dr["SIGNATURE"].ToString() == "1")
                            {
                                bAllowSignaturePlacement = true;
                                // Uses the same query as the other signature lookups: a login name
                                // to the stored signature file's id and original name.
                                arrQueryf[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN USER_MSTR ON FILE_INDEX.FILE_ID=USER_MSTR.SIGN_FILE_ID WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sValue) + "'";


                                iReturnValue = oTools.GetData(oTools.Native, arrQueryf, ref oDsDataset, ref sMsg);
                                if (iReturnValue != -1)
                                {
                                    if (oDsDataset != null && oDsDataset.Tables.Count > 0 && oDsDataset.Tables[0].Rows.Count > 0)
                                    {
                                        if ((oDsDataset.Tables[0].Rows[0]["FILE_ID"].ToString() != String.Empty))
                                            iGetDataFlag = Convert.ToInt32(oDsDataset.Tables[0].Rows[0]["FILE_ID"].ToString());
                                        sSignatureFile = oDsDataset.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                        if (iGetDataFlag != -1)
                                        {
                                            sFilePath = System.IO.Path.GetTempPath();
                                            //dev-11 path should end with slash
                                            if (!sFilePath[sFilePath.Length - 1].ToString().Equals("\\"))
                                            {
                                                sFilePath += "\\";
                                            }
                                            sFilePath += sSignatureFile;
                                            iReturnValue = Copy_File(iGetDataFlag, ref sFilePath, ref sMsg);
                                            if (iReturnValue == 1)
                                            {
                                                if (sFilePath != String.Empty)
                                                    sValue = sFilePath;
                                            }
                                        }
                                    }
                                }
                            }
                            sMsg = null;
                            // Properties are written by container name only; the first failed
                            // write returns -1 and skips the remaining rows.
                            if (oWrenchInventorLink.SetAttributeValue(sContainer, sValue, ref rsErr) != WrenchInventorLink.ReturnCodes.SUCCESS)
                            {
                                iReturnValue = -1;
                                return iReturnValue;
                            }

                        }

                        //#760 : to update custom properties
                        foreach (DataRow dr in roDsCustomDocumentProperties.Tables[0].Rows)
                        {
                            sLocation = dr["LOCATION"].ToString();
                            sContainer = dr["CONTAINER"].ToString();
                            sValue = dr["VALUE"].ToString();
                            bAllowSignaturePlacement = false;

                            if (dr["SIGNATURE"].ToString() == "1")
                            {
                                bAllowSignaturePlacement = true;
                                arrQueryf[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN USER_MSTR ON FILE_INDEX.FILE_ID=USER_MSTR.SIGN_FILE_ID WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sValue) + "'";


                                iReturnValue = oTools.GetData(oTools.Native, arrQueryf, ref oDsDataset, ref sMsg);
                                if (iReturnValue != -1)
                                {
                                    if (oDsDataset != null && oDsDataset.Tables.Count > 0 && oDsDataset.Tables[0].Rows.Count > 0)
                                    {
                                        if ((oDsDataset.Tables[0].Rows[0]["FILE_ID"].ToString() != String.Empty))
                                            iGetDataFlag = Convert.ToInt32(oDsDataset.Tables[0].Rows[0]["FILE_ID"].ToString());
                                        sSignatureFile = oDsDataset.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                        if (iGetDataFlag != -1)
                                        {
                                            sFilePath = System.IO.Path.GetTempPath();
                                            //dev-11 path should end with slash
                                            if (!sFilePath[sFilePath.Length - 1].ToString().Equals("\\"))
                                            {
                                                sFilePath += "\\";
                                            }
                                            sFilePath += sSignatureFile;
                                            iReturnValue = Copy_File(iGetDataFlag, ref sFilePath, ref sMsg);
                                            if (iReturnValue == 1)
                                            {
                                                if (sFilePath != String.Empty)
                                                    sValue = sFilePath;
                                            }
                                        }
                                    }
                                }
                            }
                            // The initials replace the value only when the lookup returns
                            // non-blank text. Because this runs after the signature step, it sees
                            // sValue as that step left it.
                            if (dr["INITIAL"].ToString() == "1")
                            {
                                arrQueryf[0] = "*,SELECT INITIAL FROM USER_MSTR WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sValue) + "'";
                                iReturnValue = oTools.GetData(oTools.Native, arrQueryf, ref oDsDataset, ref sMsg);
                                if (iReturnValue != -1)
                                {
                                    if ((oDsDataset != null && oDsDataset.Tables.Count > 0 && oDsDataset.Tables[0].Rows.Count > 0
                                        && oDsDataset.Tables[0].Rows[0]["INITIAL"].ToString().Trim().Length > 0))
                                    {
                                        bAllowSignaturePlacement = false;
                                        sValue = oDsDataset.Tables[0].Rows[0]["INITIAL"].ToString();
                                    }
                                }
                            }
                            // A failed custom-property write returns -1 at once; earlier writes
                            // remain in the document that the finally block saves.
                            if (oWrenchInventorLink.SetAttributeValue(sContainer, sValue, ref rsErr) != WrenchInventorLink.ReturnCodes.SUCCESS)
                            {
                                iReturnValue = -1;
                                return iReturnValue;
                            }

                        }

                    }
                    else
                    {
                        iReturnValue = -1;
                        rsErr = MsgManager.GetMessage("M_6038") + rsErr;
                        return iReturnValue;
                    }

                }
                else
                {
                    iReturnValue = -1;
                    rsErr = MsgManager.GetMessage("M_5891") + rsErr;
                    return iReturnValue;
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, String.Empty, "DocumentTools", "Utilities");
                }
                catch
                {
                }
                iReturnValue = -1;
            }
            finally
            {

                // Runs on every path and saves, closes and quits. Unlike the SolidWorks version,
                // all three calls report into rsErr, so a message set in the try block can be
                // replaced.
                oWrenchInventorLink.SaveDocument(ref rsErr);
                oWrenchInventorLink.CloseDocument(ref rsErr);
                oWrenchInventorLink.QuitApplication(ref rsErr);
                oWrenchInventorLink = null;
                oDsDataset = null;
            }
            return iReturnValue;
        }


        #endregion Private Methods

        #region Public Methods


        /// <summary>
        /// Returns Associated Document Status
        /// dev-11 : made public
        /// </summary>
        /// <param name="iAssoStatus">Associate Document flag value</param>
        /// <param name="sMSg">returns associated document string</param>
        public void GetAssociatedDocumentStatus(int iAssoStatus, ref string sMSg)
        {
            // Decodes iAssoStatus as a sum of the values 32, 16, 8, 4, 2 and 1, testing from the
            // largest down and subtracting each match. Example: 13 = 8 + 4 + 1 gives "Associated
            // Document(s):Comment(s),Markup(s),Specter". Zero or a negative value leaves an empty
            // string.
            try
            {
                sMSg = string.Empty;
                if (iAssoStatus > 0)
                {
                    sMSg = "Associated Document(s):";
                    // Each value is tested once, so a total above 63 is not split further; for
                    // example 64 passes every test and lists all six names.
                    if (iAssoStatus >= 32)
                    {
                        sMSg = sMSg + "Client Comment(s),";
                        iAssoStatus -= 32;
                    }
                    if (iAssoStatus >= 16)
                    {
                        sMSg = sMSg + "Squad Check,";
                        iAssoStatus -= 16;
                    }
                    if (iAssoStatus >= 8)
                    {
                        sMSg = sMSg + "Comment(s),";
                        iAssoStatus -= 8;
                    }
                    if (iAssoStatus >= 4)
                    {
                        sMSg = sMSg + "Markup(s),";
                        iAssoStatus -= 4;
                    }
                    if (iAssoStatus >= 2)
                    {
                        sMSg = sMSg + "Related File(s),";
                        iAssoStatus -= 2;
                    }
                    if (iAssoStatus >= 1)
                    {
                        sMSg = sMSg + "Specter,";
                        iAssoStatus--;
                    }

                    // At least one test always matches when iAssoStatus is positive, so the text
                    // ends with a comma, which is removed here.
                    if (sMSg.EndsWith(","))
                    {
                        sMSg = sMSg.Substring(0, sMSg.Length - 1);
                    }
                }
            }
            catch (Exception oException)
            {
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "GetAssociatedDocumentStatus", "DocumentTools", " Utilities");
                }
                catch
                {
                }
            }
        }

        public int UpdateReadStatusOfWSItems(ref DataSet oDsSelectedItems, int iOperation, ref string sErr,ref int iUnreadReadCount)
        {
            // Returns 1 on success, 0 when no rows are selected, and -1 on failure with the reason
            // in sErr. iUnreadReadCount is adjusted by ref for each row whose state actually
            // changes, and the caller's IS_READ values are updated only for items the workflow
            // accepted.
            int iRetVal = -1;
            string[] psMessage = null;
            DataSet oDsInput = null;
            int iRunID = -1;
            int iRoutingID = -1;
            int iRoutingSubID = -1;

            try
            {
                int iStatus = 0;

                // An empty or missing selection returns 0 before the workflow gateway is created.
                if (oDsSelectedItems == null || oDsSelectedItems.Tables.Count == 0 || oDsSelectedItems.Tables[0].Rows.Count == 0)
                {
                    return 0;
                }
                // Any operation other than 0 or 1 leaves iStatus at 0 and leaves the counter
                // unchanged.
                switch (iOperation)
                {
                    case 0://Mark Unread
                        iStatus = 0;
                        break;

                    case 1://Mark Read
                        iStatus = 1;
                        break;
                }



                string[] psNucleusString = new string[oDsSelectedItems.Tables[0].Rows.Count];
                string[] sarrNucleusData = new string[oDsSelectedItems.Tables[0].Rows.Count];
                int iProcessID = 0;

                // The gateway gets oTools by ref; GetSchema provides oDsInput, whose INPUT_MAIN
                // and INPUT_ROUTING_DETAILS tables are filled below, and a failure throws with
                // message M_5988.
                Nucleus_GateWay.cWorkFlow oNucleus = new Nucleus_GateWay.cWorkFlow(ref oTools);
                Shared.NucleusEnumerators.ReturnCode_Nucleus oNuRes = NucleusEnumerators.ReturnCode_Nucleus.Failed;

                oNuRes = oNucleus.GetSchema(NucleusEnumerators.WorkFlow.Operations.UPDATE_READ_STATUS, ref oDsInput, ref psMessage);
                if (oNuRes == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                {
                    throw new Exception(MsgManager.GetMessage("M_5988"));
                }


                foreach (DataRow dr in oDsSelectedItems.Tables[0].Rows)
                {
                    
                    // The counter is adjusted before the workflow call, so it has already changed
                    // if that call fails. Example: marking two read rows unread adds 2; a
                    // non-numeric IS_READ throws and the method returns -1.
                    if ((Convert.ToInt32( dr["IS_READ"].ToString()) == 1) && iOperation == 0)
                    {
                        iUnreadReadCount = iUnreadReadCount + 1;
                    }
                    if ((Convert.ToInt32(dr["IS_READ"].ToString()) == 0) && iOperation == 1)
                    {
                        iUnreadReadCount = iUnreadReadCount - 1;
                    }
                    // PROCESS_ID numbers the rows 1, 2, 3 and so on, and ties each INPUT_MAIN row
                    // to its INPUT_ROUTING_DETAILS row; the third selected item gets PROCESS_ID 3
                    // in both tables.
                    iProcessID++;
                    // TryParse sets the out value to 0 when the text does not parse, so unparsable
                    // ids are sent as 0.
                    int.TryParse(dr["RUN_ID"].ToString(), out iRunID);
                    int.TryParse(dr["ROUTING_ID"].ToString(), out iRoutingID);
                    int.TryParse(dr["ROUTING_SUB_ID"].ToString(), out iRoutingSubID);

                    // One INPUT_MAIN row carries the run, and one routing row asks for the IS_READ
                    // column of that routing step to be set to iStatus.
                    DataRow oDrInput = oDsInput.Tables["INPUT_MAIN"].NewRow();
                    oDrInput["PROCESS_ID"] = iProcessID;
                    oDrInput["RUN_ID"] = iRunID;
                    oDsInput.Tables["INPUT_MAIN"].Rows.Add(oDrInput);

                    oDrInput = oDsInput.Tables["INPUT_ROUTING_DETAILS"].NewRow();
                    oDrInput["PROCESS_ID"] = iProcessID;
                    oDrInput["ROUTING_ID"] = iRoutingID;
                    oDrInput["ROUTING_SUB_ID"] = iRoutingSubID;
                    oDrInput["COLUMN_NAME"] = "IS_READ";
                    oDrInput["VALUE"] = iStatus;
                    oDsInput.Tables["INPUT_ROUTING_DETAILS"].Rows.Add(oDrInput);
                }

                oNuRes = NucleusEnumerators.ReturnCode_Nucleus.Failed;
                // The whole batch goes in one call. On failure, the error text comes from the
                // first INPUT_MAIN row's _NUCLEUS_ERROR_MESSAGE_ column when that column exists,
                // or else from the first gateway message.
                oNuRes = oNucleus.WFProcess(NucleusEnumerators.WorkFlow.Operations.UPDATE_READ_STATUS, ref oDsInput, ref psMessage);
                if (oNuRes == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                {
                    if (oDsInput.Tables["INPUT_MAIN"].Columns.Contains("_NUCLEUS_ERROR_MESSAGE_")) sErr = oDsInput.Tables["INPUT_MAIN"].Rows[0]["_NUCLEUS_ERROR_MESSAGE_"].ToString();
                    else if (psMessage.Length > 0) sErr = psMessage[0];

                    throw new Exception(MsgManager.GetMessage("M_1268") + sErr);
                }

                iProcessID = 0;

                DataRow[] rowNodes = null;
                DataRow[] rowParentdetails = null;

                // After the call, each routing row is matched back to its INPUT_MAIN row by
                // PROCESS_ID, so that the status of each item can be read from the table the
                // workflow returned.
                foreach (DataRow dr in oDsInput.Tables["INPUT_ROUTING_DETAILS"].Rows)
                {
                    int.TryParse(dr["ROUTING_ID"].ToString(), out iRoutingID);
                    int.TryParse(dr["ROUTING_SUB_ID"].ToString(), out iRoutingSubID);
                    int.TryParse(dr["PROCESS_ID"].ToString(), out iProcessID);
                    rowParentdetails = oDsInput.Tables["INPUT_MAIN"].Select("PROCESS_ID=" + iProcessID.ToString());
                    if (rowParentdetails.Length > 0)
                    {
                        // Only rows whose _PROCESS_STATUS_ is "1" are copied back, so the caller's
                        // DataSet shows a new IS_READ only for items the workflow processed.
                        if (rowParentdetails[0]["_PROCESS_STATUS_"].ToString() == "1")
                        {
                            int.TryParse(rowParentdetails[0]["RUN_ID"].ToString(), out iRunID);

                            // Every selected row with the same run, routing and sub-routing ids is
                            // updated, including duplicates.
                            rowNodes = oDsSelectedItems.Tables[0].Select("RUN_ID=" + iRunID.ToString() + " AND ROUTING_ID=" + iRoutingID.ToString()
                            + " AND ROUTING_SUB_ID=" + iRoutingSubID.ToString());

                            if (rowNodes.Length > 0)
                            {
                                foreach (DataRow drowWork in rowNodes)
                                {
                                    drowWork["IS_READ"] = iStatus;
                                }
                            }
                        }
                    }
                }
                // Success is reported once all accepted items are copied back, even if some items
                // were not accepted.
                iRetVal = 1;
            }
            catch (Exception oException)
            {
                sErr = oException.Message;
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "GetAssociatedDocumentStatus", "DocumentTools", " Utilities");
                }
                catch
                {
                }
            }
            return iRetVal;
        }

        #endregion Public Methods
        /// <summary>
        /// Get Workspace view type of specified file id 
        /// </summary>
        /// <param name="iFileID">File id</param>
        /// <returns>ADV_VIEW_TYPE for specified file id</returns>
        public int GetWorkspaceViewType(int iFileID)
        {
            // Returns ADV_VIEW_TYPE from the first WS_VIEWS row for the file. It returns -1 when
            // the query fails, finds no rows or throws, and 0 when the stored value does not parse
            // as an integer.
            int iRetVal = -1;
            string sMessage=string.Empty;
            DataSet oDs = null;
            string[] arrQueryf = new string[1];
            int iViewType = -1;

            try
            {
                // iFileID is an int, so only its digits and sign are joined into the query text.
                arrQueryf[0] = "*,SELECT ADV_VIEW_TYPE FROM WS_VIEWS WHERE FILE_ID =" + iFileID.ToString();

                iRetVal = oTools.GetData(oTools.Native, arrQueryf, ref oDs, ref sMessage);

                // Unlike the mapping methods, only a GetData result of exactly 1 is treated as
                // success here.
                if (iRetVal == 1)
                {
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count >0)
                    {
                        int.TryParse(oDs.Tables[0].Rows[0]["ADV_VIEW_TYPE"].ToString(),out iViewType);
                        return iViewType;
                    }
                }
            }
            catch (Exception oException)
            {
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, " GetWorkspaceViewType ", "DocumentTools", " Utilities");
                }
                catch
                {
                }
            }
            return iViewType; 
        }
        /// <summary>
        /// Microstation Mapping
        /// </summary>
        /// <param name="vsFilePath">File Path</param>
        /// <param name="sErr">Return error string</param>
        /// <returns></returns>
        private int MicrostationMapping(string vsFilePath, ref DataSet roDsDocumentProperties, ref DataSet roDsCustomDocumentProperties, ref string sErr)
        {
            // Returns 1 on success or -1 on failure with sErr set. Each property DataSet goes to
            // UpdateTags as a whole, so the signature and initials substitution done by the other
            // mapping methods does not happen here. A failed start uses message M_5892.
            int iRetVal = 1;
            WrenchMicrostationLink oWMs;

            string sLocation;
            string sContainer;
            string sValue;

            bool bAllowSignaturePlacement;
            string[] arrQueryf = new string[1];
            DataSet oDsDataset = new DataSet();
            int iGetDataFlag = -1;
            string sSignatureFile = string.Empty;


            int iLinkAppStartStatus = -1;
            iRetVal = 1;

            oWMs = new WrenchMicrostationLink();

            try
            {

                // A failed start leaves the flag at -1, and the else branch returns -1 with M_5892
                // prefixed to sErr.
                if (oWMs.StartMStation(WrenchMicrostationLink.ShowMode.WINDOW_VISIBLE, ref sErr) == WrenchMicrostationLink.ReturnCodes.SUCCESS)
                {
                    iLinkAppStartStatus = 1;
                }

                if (iLinkAppStartStatus == 1)
                {
                    if (oWMs.OpenFile(vsFilePath, ref sErr) == WrenchMicrostationLink.ReturnCodes.SUCCESS)
                    {

                        DataSet oDScustom = new DataSet();

                        

                        //#760 : integration of custom and user defined attributes
                        if (roDsDocumentProperties.Tables[0].Rows.Count > 0)
                        {
                            // An empty table is skipped without calling UpdateTags. A failed
                            // document-property update still lets the custom update run, so both
                            // are attempted and either failure makes the result -1.
                            if (oWMs.UpdateTags(ref roDsDocumentProperties, ref sErr) != WrenchMicrostationLink.ReturnCodes.SUCCESS)
                            {
                                iRetVal = -1;
                            }
                        }

                        //#760 : integration of custom and user defined attributes
                        if (roDsCustomDocumentProperties.Tables[0].Rows.Count > 0)
                        {
                            // sErr holds whatever the last UpdateTags or later call left in it.
                            if (oWMs.UpdateTags(ref roDsCustomDocumentProperties, ref sErr) != WrenchMicrostationLink.ReturnCodes.SUCCESS)
                            {
                                iRetVal = -1;
                            }
                        }

                        // The document is closed with SAVE_ALWAYS here, and the finally block
                        // repeats the same close call on every path, including this one.
                        oWMs.CloseDocument(WrenchMicrostationLink.SaveMode.SAVE_ALWAYS, ref sErr);

                    }
                    else
                    {
                        iRetVal = -1;
                        sErr = MsgManager.GetMessage("M_6038") + sErr;
                        return iRetVal;
                    }

                }
                else
                {
                    iRetVal = -1;
                    sErr = MsgManager.GetMessage("M_5892") + sErr;
                    return iRetVal;
                }

            }
            catch (Exception e)
            {
                // The exception text becomes sErr; a failure while logging is swallowed so the -1
                // result still returns.
                sErr = e.Message;

                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, String.Empty, "DocumentTools", "Utilities");
                }
                catch
                {
                }
                iRetVal = -1;
            }
            finally
            {
                // Runs on every path, including the early returns after a failed start or open. It
                // closes with saving and quits, and both calls report into sErr by ref.
                oWMs.CloseDocument(WrenchMicrostationLink.SaveMode.SAVE_ALWAYS, ref sErr);
                oWMs.QuitApplication(ref sErr);
                oWMs = null;
            }

            return iRetVal;
        }
    }


}
