/*
 * Applies a table of user rows to USER_MSTR and then saves the users' custom characteristic
 * values. It first loads the characteristic definitions for user objects and three workspace
 * configuration result sets, and stops with a message if either read fails. Each row of the first
 * table of oDsData is then read column by column: Yes/No cells become 1, 0 or -1, dates are
 * normalised, and the signature file, origin code, calendar and server are resolved. Rows with a
 * positive LOGIN_ID each yield one UPDATE statement, and all of them run together in a single
 * ExecuteSQL call after the loop. When that leaves iRet at 1, each row whose ORIGIN_ID matches a
 * characteristic CODE gets an INPUT_MAIN row and INPUT_PROPERTIES rows, linked by a shared
 * PROCESS_ID, and cCustomProperties saves them all in one call.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;

using Nucleus_GateWay;

using Shared;
using System.Globalization;
using Utilities;
using System.Management;
using WMsg;
using WBizLogics;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region Extends DocumentTools.cs
        /// <summary>
        /// oDsData.Tables[0] serves as both input and scratch space: missing LOGIN_ID, ORIGIN_ID,
        /// GROUP_ID, SERVER_ID and CALENDAR_ID columns are added, and a blank ORIGIN_ID cell is
        /// filled with the derived origin code. sErr receives the text of a failed read, a failed
        /// ExecuteSQL or a caught exception, while outcomes for the user are shown with MessageBox.
        /// sDomainName only decides whether the final success message appears, which happens only
        /// when it is empty.
        /// </summary>
        public void UpdateUsers(DataSet oDsData, string sDomainName, ref string sErr)
        {
            string sNow = string.Empty, sLoginName = string.Empty, sUserName = string.Empty, sDesignation = string.Empty, sOrigin = string.Empty,
                sDiscipline = string.Empty, sOriginID = string.Empty, sEmailID = string.Empty, sPhone = string.Empty, sFax = string.Empty, sMobile = string.Empty, sCountryCode = string.Empty;
            DateTime dtTime;
            // A second DocumentTools built on this instance's oTools; within this method it is
            // used only to call Add_File for signature file paths.
            DocumentTools oDocTools = new DocumentTools(ref oTools);
            int iLogID = -1, iOriginID = -1;
            string sStaffcode = string.Empty, sGroupCode = string.Empty, sID = string.Empty, sOrgType = string.Empty, sCity = string.Empty, 
                sNationality = string.Empty, sInitial = string.Empty, sTitle = string.Empty, sAdd1 = string.Empty, 
                sAdd2 = string.Empty, sAdd3 = string.Empty, sAdd4 = string.Empty, sNewStaff = string.Empty, sPin = string.Empty;
            string sUserValidFrom = string.Empty, sUserValidTo = string.Empty, sWithEffectFrom = string.Empty, sDefaultServer = string.Empty, sDefaultCheckOutPath = string.Empty;
            string sVIPUser = string.Empty, sDenyEXTMail = string.Empty, sDenySMSNotification = string.Empty, sDenyEXTURLAccess = string.Empty, sShowPrjIndDocs = string.Empty, sUserDisabled = string.Empty, sShowMsgUserLog = string.Empty;
            string sShowPersonnelWSOnly = string.Empty, sWSShowMsg = string.Empty, sEnableProjectSecurity = string.Empty, sLogToDefaultSeverOnly = string.Empty;
            string sSignFilePath = string.Empty, sMessageToPopup = string.Empty, sCalendarName = string.Empty;
            string sShowWrenchEnterprise = string.Empty, sShowPersonalFolder = string.Empty, sShowWorkspace = string.Empty, sShowTransmittal = string.Empty, sShowDocSearch = string.Empty,
                sShowPartSearch = string.Empty, sShowBomSearch = string.Empty, sShowCustomReport = string.Empty, sShowCtrlPanel = string.Empty, sShowGenealogy = string.Empty, sShowUtilities = string.Empty;
            // Each flag holds -1 when its cell gives neither a Yes nor a No value, and 0 or 1
            // otherwise; the UPDATE omits every flag still at -1, so the stored value survives.
            int iDenyExtMail = -1, iDenySMS = -1, iDenyExtURLAccess = -1, iIsVIPUser = -1, iEnableProjSecurity = -1, iShowPersonnelWSOnly = -1, iLogToDefServerOnly = -1,
                iShowPrjInDocs = -1, iPopupMessageUserLog = -1, iShowWrenchEnt = -1, iShowPersnlFolder = -1, iShowWSopen = -1, iShowTrans = -1, iShowDocSet = -1
                , iShowParts = -1, iShowBOM = -1, iShowCreport = -1, iShowCtrlPanl = -1, iShowGeni = -1, iShowUtil = -1, iUserDisabled = -1;
            int iLoginID = -1;
            int iRet = -1;

            int iSignFileId = -1; int iCalendarID = -1, iDefServerID = -1;
            // sSQL is reused for every query and replaced with a fresh array before each use, so
            // every GetData or ExecuteSQL call receives an array sized for the statements it
            // carries.
            string sMsg = string.Empty; string[] sSQL = new string[1], sSQLResult = null;
            DataSet oDsOrgGroups,oDsOrg;
            DataSet dsField = new DataSet();
            // Holds one UPDATE statement per qualifying row. No UPDATE reaches the database until
            // the row loop ends, so an exception part way through the rows leaves every user
            // record as it was.
            ArrayList alPending = new ArrayList();
            DataSet dsCharField= new DataSet(); DataRow[] drCharField = null; DataRow drPropRow;
            // PROCESS_ID that ties one INPUT_MAIN row to its INPUT_PROPERTIES rows; it starts at 1
            // and advances once for each row that has a non-blank ORIGIN_ID in the property pass.
            int ProcessId= 1;
            try
            {

                // Reads the characteristic definitions linked to the user object type, one row per
                // DOM.CODE and characteristic that has a FIELD_NAME. Later steps match CODE
                // against each row's ORIGIN_ID and CHAR_NAME against the column names of oDsData,
                // and DATA_TYPE and LOV_TYPE decide how each value is stored.
                sSQL[0] = "*,SELECT DISTINCT DOM.CODE,OBJ_TYPE_ID,CHAR_NAME ,CM.CHAR_ID,CLC.CLASS_ID, CM.DATA_TYPE,CM.FIELD_SIZE, CM.DECIMAL_SIZE, CM.IS_MANDATORY, CM.LOV_TYPE, CM.DEFAULT_VALUE,COT.FIELD_NAME  FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL "
            + " INNER JOIN DOC_ORG_MSTR DOM ON DOM.ID=CL.OBJ_TYPE_ID "
            + " INNER JOIN CUSTOM_CLASS_CHAR_MSTR CLC "
            + " ON CL.CLASS_ID=CLC.CLASS_ID"
            + " INNER JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID"
            + " INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID"
            + " AND COT.OBJECT_TYPE = " + (int)Shared.NucleusEnumerators.Nucleus_Objects.USERS + " WHERE CL.OBJ_TYPE=" + (int)Shared.NucleusEnumerators.Nucleus_Objects.USERS + " AND COT.FIELD_NAME IS NOT NULL "
            + " ORDER BY DOM.CODE,CHAR_NAME"; 

                // If this read fails, the method stops before any row is read: message M_5866 is
                // shown and sErr keeps whatever GetData wrote into it.
                iRet = oTools.GetData(oTools.Native, sSQL, ref dsCharField, ref sErr);

                if (iRet != (int)Shared.NucleusEnumerators.Errors.OK)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_5866"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Three result sets are read into dsField in one GetData call; a failure stops the
                // method in the same way as the definition read above.
                sSQL = new string[3]; 
                sSQL[0] = "*,SELECT DISTINCT VW_DOC,VW_TASK,VW_CN,VW_CR,VW_MOM,VW_MYDOC,VW_ALRARO,VW_DOC_SEARCH,EVW_PROJECT,EVW_ALRARO,EVW_CR,EVW_CN,EVW_DOC,VW_MOM_MODULE " +
                " FROM  CONFIG_WS ";
                sSQL[1] = "*, SELECT *  " +
                " FROM  WS_VIEWS "; sSQL[2]= "*, SELECT *  " +
                " FROM  MOM_VIEWS ";

                iRet = oTools.GetData(oTools.Native, sSQL, ref dsField, ref sErr);
                if (iRet != (int)Shared.NucleusEnumerators.Errors.OK)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_5866"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // One timestamp serves the whole batch as LAST_EDITED_ON. If fGetDate returns text
                // that does not parse, TryParse leaves dtTime at DateTime.MinValue, so non-empty
                // but unparsable text still becomes a formatted stamp of that minimum value; empty
                // text stays empty.
                sNow = fGetDate();
                DateTime.TryParse(sNow, out dtTime);
                if (!sNow.Equals(string.Empty))
                {
                    // The round trip through dtTime.ToString and Convert.ToDateTime uses the
                    // current culture; the output pattern puts the four-digit year first, then
                    // month, day and 24-hour time.
                    sNow = Convert.ToDateTime(dtTime.ToString()).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                }


                // LOGIN_ID, ORIGIN_ID, SERVER_ID and CALENDAR_ID are indexed further down without
                // a Contains check, so they are added here when absent; added cells start as
                // DBNull and read as empty text. An existing CALENDAR_ID column can hold either a
                // number or a calendar name, because both readings are tried below.
                if (!oDsData.Tables[0].Columns.Contains("LOGIN_ID")) oDsData.Tables[0].Columns.Add("LOGIN_ID", typeof(int));
                if (!oDsData.Tables[0].Columns.Contains("ORIGIN_ID")) oDsData.Tables[0].Columns.Add("ORIGIN_ID", typeof(string));
                if (!oDsData.Tables[0].Columns.Contains("GROUP_ID")) oDsData.Tables[0].Columns.Add("GROUP_ID", typeof(int));
                if (!oDsData.Tables[0].Columns.Contains("SERVER_ID")) oDsData.Tables[0].Columns.Add("SERVER_ID", typeof(int));
                if (!oDsData.Tables[0].Columns.Contains("CALENDAR_ID")) oDsData.Tables[0].Columns.Add("CALENDAR_ID", typeof(int));
                
                for (Int32 iRow = 0; iRow < oDsData.Tables[0].Rows.Count; iRow++)
                {

                    // Every per-row value is reset first because most of the reads below run only
                    // when their column exists; without the reset, a missing column would carry
                    // the previous row's value into this row's UPDATE.
                    iLogID = -1;
                    sLoginName = string.Empty; sUserName = string.Empty; sDesignation = string.Empty; sOrigin = string.Empty; sOriginID = string.Empty;
                    sDiscipline = string.Empty; iOriginID = -1; sGroupCode = string.Empty; sID = string.Empty; sOrgType = string.Empty;
                    sStaffcode = string.Empty; sInitial = string.Empty; sTitle = string.Empty; sNationality = string.Empty; sEmailID = string.Empty;
                    sCity = string.Empty; sAdd1 = string.Empty; sAdd2 = string.Empty;
                    sAdd3 = string.Empty; sAdd4 = string.Empty; sUserValidFrom = string.Empty; sUserValidTo = string.Empty; sWithEffectFrom = string.Empty;
                    sDefaultServer = string.Empty; sVIPUser = string.Empty; sDenyEXTMail = string.Empty; sDenySMSNotification = string.Empty;
                    sDenyEXTURLAccess = string.Empty; sShowPrjIndDocs = string.Empty; sUserDisabled = string.Empty; sShowMsgUserLog = string.Empty;
                    sShowPersonnelWSOnly = string.Empty; sWSShowMsg = string.Empty; sEnableProjectSecurity = string.Empty; sDefaultCheckOutPath = string.Empty;
                    sLogToDefaultSeverOnly = string.Empty; sSignFilePath = string.Empty; sMobile = string.Empty; sCountryCode = string.Empty; sFax = string.Empty;
                    sPhone = string.Empty; sPin = string.Empty;
                    sMessageToPopup = string.Empty; sCalendarName = string.Empty;
                    sShowWrenchEnterprise = string.Empty; sShowPersonalFolder = string.Empty; sShowWorkspace = string.Empty; sShowTransmittal = string.Empty; sShowDocSearch = string.Empty;
                    sShowPartSearch = string.Empty; sShowBomSearch = string.Empty; sShowCustomReport = string.Empty; sShowCtrlPanel = string.Empty; sShowGenealogy = string.Empty; sShowUtilities = string.Empty;
                    iDenyExtMail = -1; iDenySMS = -1; iDenyExtURLAccess = -1; iIsVIPUser = -1; iEnableProjSecurity = -1; iShowPersonnelWSOnly = -1; iLogToDefServerOnly = -1;
                    iShowPrjInDocs = -1; iPopupMessageUserLog = -1; iShowWrenchEnt = -1; iShowPersnlFolder = -1; iShowWSopen = -1; iShowTrans = -1; iShowDocSet = -1
                   ; iShowParts = -1; iShowBOM = -1; iShowCreport = -1; iShowCtrlPanl = -1; iShowGeni = -1; iShowUtil = -1; iSignFileId = -1; iCalendarID = -1; iDefServerID = -1;
                    iUserDisabled = -1; iRet = -1;
                    sSQL = new string[1];
                    // Fresh data sets on each row keep the calendar and server lookups from
                    // reading a previous row's result.
                    sMsg = string.Empty; oDsOrgGroups = new DataSet(); oDsOrg = new DataSet();
                    // The login name is upper-cased here and is written to AD_USER_NAME only
                    // together with a non-empty USER_NAME.
                    if (oDsData.Tables[0].Columns.Contains("LOGIN_NAME")) sLoginName = oDsData.Tables[0].Rows[iRow]["LOGIN_NAME"].ToString().ToUpper();
                    if (oDsData.Tables[0].Columns.Contains("USER_NAME")) sUserName = oDsData.Tables[0].Rows[iRow]["USER_NAME"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DESIGNATION")) sDesignation = oDsData.Tables[0].Rows[iRow]["DESIGNATION"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ORIGIN_NAME")) sOrigin = oDsData.Tables[0].Rows[iRow]["ORIGIN_NAME"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DISCIPLINE")) sDiscipline = oDsData.Tables[0].Rows[iRow]["DISCIPLINE"].ToString();
                    // ORIGIN_ID_INT is written to ORIGIN_ID only when it converts to a positive
                    // number; otherwise the stored value is kept.
                    if (oDsData.Tables[0].Columns.Contains("ORIGIN_ID_INT")) iOriginID = oTools.ConvertToInt(oDsData.Tables[0].Rows[iRow]["ORIGIN_ID_INT"].ToString());
                    if (oDsData.Tables[0].Columns.Contains("GROUP_CODE")) sGroupCode = oDsData.Tables[0].Rows[iRow]["GROUP_CODE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("STAFF_CODE")) sStaffcode = oDsData.Tables[0].Rows[iRow]["STAFF_CODE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Initial")) sInitial = oDsData.Tables[0].Rows[iRow]["Initial"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Nationality")) sNationality = oDsData.Tables[0].Rows[iRow]["Nationality"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("EMAIL_ID")) sEmailID = oDsData.Tables[0].Rows[iRow]["EMAIL_ID"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("City")) sCity = oDsData.Tables[0].Rows[iRow]["City"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Pin")) sPin = oDsData.Tables[0].Rows[iRow]["Pin"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Phone")) sPhone = oDsData.Tables[0].Rows[iRow]["Phone"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Mobile")) sMobile = oDsData.Tables[0].Rows[iRow]["Mobile"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("COUNTRY_CODE")) sCountryCode = oDsData.Tables[0].Rows[iRow]["COUNTRY_CODE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Fax")) sFax = oDsData.Tables[0].Rows[iRow]["Fax"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Address 1")) sAdd1 = oDsData.Tables[0].Rows[iRow]["Address 1"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Address 2")) sAdd2 = oDsData.Tables[0].Rows[iRow]["Address 2"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Address 3")) sAdd3 = oDsData.Tables[0].Rows[iRow]["Address 3"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Address 4")) sAdd4 = oDsData.Tables[0].Rows[iRow]["Address 4"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("USER_VALID_FROM")) sUserValidFrom = oDsData.Tables[0].Rows[iRow]["USER_VALID_FROM"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("USER_VALID_TO")) sUserValidTo = oDsData.Tables[0].Rows[iRow]["USER_VALID_TO"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("With Effect from")) sWithEffectFrom = oDsData.Tables[0].Rows[iRow]["With Effect from"].ToString();
                    // The CALENDAR_ID cell is kept as text so that it can serve as a calendar name
                    // when it does not give a positive id; see the CALENDAR_MASTER lookup below.
                    if (oDsData.Tables[0].Columns.Contains("CALENDAR_ID")) sCalendarName = oDsData.Tables[0].Rows[iRow]["CALENDAR_ID"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Default")) sDefaultCheckOutPath = oDsData.Tables[0].Rows[iRow]["Default"].ToString();
                    // When both columns are present, the Default Checkout Path cell wins even if
                    // it is blank, because it is read second; a blank result leaves the stored
                    // path unchanged.
                    if (oDsData.Tables[0].Columns.Contains("Default Checkout Path")) sDefaultCheckOutPath = oDsData.Tables[0].Rows[iRow]["Default Checkout Path"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DEFAULT_SERVER")) sDefaultServer = oDsData.Tables[0].Rows[iRow]["DEFAULT_SERVER"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("VIP_USER")) sVIPUser = oDsData.Tables[0].Rows[iRow]["VIP_USER"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DENY_EXTERNAL_MAIL")) sDenyEXTMail = oDsData.Tables[0].Rows[iRow]["DENY_EXTERNAL_MAIL"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DENY SMS NOTIFICATION")) sDenySMSNotification = oDsData.Tables[0].Rows[iRow]["DENY SMS NOTIFICATION"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DENY_EXTERNAL_URL_ACCESS")) sDenyEXTURLAccess = oDsData.Tables[0].Rows[iRow]["DENY_EXTERNAL_URL_ACCESS"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ENABLE_PROJECT_SECURITY")) sEnableProjectSecurity = oDsData.Tables[0].Rows[iRow]["ENABLE_PROJECT_SECURITY"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW PERSONNEL FOLDER ONLY")) sShowPersonnelWSOnly = oDsData.Tables[0].Rows[iRow]["SHOW PERSONNEL FOLDER ONLY"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ACCESS_TO_DEFAULT_SERVER_ONLY")) sLogToDefaultSeverOnly = oDsData.Tables[0].Rows[iRow]["ACCESS_TO_DEFAULT_SERVER_ONLY"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_PROJECT_INDEPENDENT_DOCUMENTS")) sShowPrjIndDocs = oDsData.Tables[0].Rows[iRow]["SHOW_PROJECT_INDEPENDENT_DOCUMENTS"].ToString();
                    // A missing or blank USERDISABLED cell becomes "0", which maps to 0 below.
                    // Unlike the other flags, this one never stays at -1, so every queued UPDATE
                    // writes USERDISABLED.
                    if (oDsData.Tables[0].Columns.Contains("USERDISABLED") && oDsData.Tables[0].Rows[iRow]["USERDISABLED"].ToString().Trim().Length > 0) sUserDisabled = oDsData.Tables[0].Rows[iRow]["USERDISABLED"].ToString(); else sUserDisabled = "0";
                    if (oDsData.Tables[0].Columns.Contains("SHOW_MESSAGE_WHEN_USER_LOGS_IN")) sShowMsgUserLog = oDsData.Tables[0].Rows[iRow]["SHOW_MESSAGE_WHEN_USER_LOGS_IN"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("MESSAGE_TO_POP_UP")) sMessageToPopup = oDsData.Tables[0].Rows[iRow]["MESSAGE_TO_POP_UP"].ToString();

                    if (oDsData.Tables[0].Columns.Contains("SIGNATURE_FILE_PATH")) sSignFilePath = oDsData.Tables[0].Rows[iRow]["SIGNATURE_FILE_PATH"].ToString();
                    
                    if (oDsData.Tables[0].Columns.Contains("SHOW_WRENCH_ENTERPRISE")) sShowWrenchEnterprise = oDsData.Tables[0].Rows[iRow]["SHOW_WRENCH_ENTERPRISE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW PERSONNEL FOLDER")) sShowPersonalFolder = oDsData.Tables[0].Rows[iRow]["SHOW PERSONNEL FOLDER"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_WORKSPACE")) sShowWorkspace = oDsData.Tables[0].Rows[iRow]["SHOW_WORKSPACE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_TRANSMITTAL")) sShowTransmittal = oDsData.Tables[0].Rows[iRow]["SHOW_TRANSMITTAL"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_DOCUMENT_SEARCH")) sShowDocSearch = oDsData.Tables[0].Rows[iRow]["SHOW_DOCUMENT_SEARCH"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_CUSTOM_REPORT")) sShowCustomReport = oDsData.Tables[0].Rows[iRow]["SHOW_CUSTOM_REPORT"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW CONTROL PANEL")) sShowCtrlPanel = oDsData.Tables[0].Rows[iRow]["SHOW CONTROL PANEL"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW GENEALOGY")) sShowGenealogy = oDsData.Tables[0].Rows[iRow]["SHOW GENEALOGY"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW UTILITIES")) sShowUtilities = oDsData.Tables[0].Rows[iRow]["SHOW UTILITIES"].ToString();

                    if (oDsData.Tables[0].Columns.Contains("SHOW_PART_SEARCH")) sShowPartSearch = oDsData.Tables[0].Rows[iRow]["SHOW_PART_SEARCH"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_BOM_SEARCH")) sShowBomSearch = oDsData.Tables[0].Rows[iRow]["SHOW_BOM_SEARCH"].ToString();

                    // Mapping shared by the flag lines below: exactly "Yes" or "YES" gives 1, and
                    // exactly "No" or "NO" gives 0. Any other text, including blank, "yes" or "Y",
                    // keeps -1. For example, a VIP_USER cell of "no" leaves IS_VIP_USER untouched.
                    if (sDenyEXTMail.Equals("Yes") || sDenyEXTMail.Equals("YES")) iDenyExtMail = 1; else if (sDenyEXTMail.Equals("No") || sDenyEXTMail.Equals("NO")) iDenyExtMail = 0;
                    if (sDenySMSNotification.Equals("Yes") || sDenySMSNotification.Equals("YES")) iDenySMS = 1; else if (sDenySMSNotification.Equals("No") || sDenySMSNotification.Equals("NO")) iDenySMS = 0;
                    if (sDenyEXTURLAccess.Equals("Yes") || sDenyEXTURLAccess.Equals("YES")) iDenyExtURLAccess = 1; else if (sDenyEXTURLAccess.Equals("No") || sDenyEXTURLAccess.Equals("NO")) iDenyExtURLAccess = 0;
                    if (sVIPUser.Equals("Yes") || sVIPUser.Equals("YES")) iIsVIPUser = 1; else if (sVIPUser.Equals("No") || sVIPUser.Equals("NO")) iIsVIPUser = 0;
                    if (sEnableProjectSecurity.Equals("Yes") || sEnableProjectSecurity.Equals("YES")) iEnableProjSecurity = 1; else if (sEnableProjectSecurity.Equals("No") || sEnableProjectSecurity.Equals("NO")) iEnableProjSecurity = 0;
                    if (sShowPersonnelWSOnly.Equals("Yes") || sShowPersonnelWSOnly.Equals("YES")) iShowPersonnelWSOnly = 1; else if (sShowPersonnelWSOnly.Equals("No") || sShowPersonnelWSOnly.Equals("NO")) iShowPersonnelWSOnly = 0;
                    if (sLogToDefaultSeverOnly.Equals("Yes") || sLogToDefaultSeverOnly.Equals("YES")) iLogToDefServerOnly = 1; else if (sLogToDefaultSeverOnly.Equals("No") || sLogToDefaultSeverOnly.Equals("NO")) iLogToDefServerOnly = 0;
                    // Project-independent documents are read from the cell only when project
                    // security is Yes; in every other case iShowPrjInDocs is set to 0.
                    if (sEnableProjectSecurity.Equals("Yes") || sEnableProjectSecurity.Equals("YES"))
                    {
                        if (sShowPrjIndDocs.Equals("Yes") || sShowPrjIndDocs.Equals("YES")) iShowPrjInDocs = 1; else if (sShowPrjIndDocs.Equals("No") || sShowPrjIndDocs.Equals("NO")) iShowPrjInDocs = 0;
                    }
                    else iShowPrjInDocs = 0;

                    // Only "Yes" or "YES" disables the user; any other text, including "No" and
                    // the "0" default, enables the user.
                    if (sUserDisabled.Equals("Yes") || sUserDisabled.Equals("YES"))
                    {
                        iUserDisabled = 1;
                    }
                    else iUserDisabled = 0;

                    if (sShowMsgUserLog.Equals("Yes") || sShowMsgUserLog.Equals("YES")) iPopupMessageUserLog = 1; else if (sShowMsgUserLog.Equals("No") || sShowMsgUserLog.Equals("NO")) iPopupMessageUserLog = 0;
                    if (sShowWrenchEnterprise.Equals("Yes") || sShowWrenchEnterprise.Equals("YES")) iShowWrenchEnt = 1; else if (sShowWrenchEnterprise.Equals("No") || sShowWrenchEnterprise.Equals("NO")) iShowWrenchEnt = 0;
                    if (sShowPersonalFolder.Equals("Yes") || sShowPersonalFolder.Equals("YES")) iShowPersnlFolder = 1; else if (sShowPersonalFolder.Equals("No") || sShowPersonalFolder.Equals("NO")) iShowPersnlFolder = 0;
                    if (sShowTransmittal.Equals("Yes") || sShowTransmittal.Equals("YES")) iShowTrans = 1; else if (sShowTransmittal.Equals("No") || sShowTransmittal.Equals("NO")) iShowTrans = 0;
                    if (sShowWorkspace.Equals("Yes") || sShowWorkspace.Equals("YES")) iShowWSopen = 1; else if (sShowWorkspace.Equals("No") || sShowWorkspace.Equals("NO")) iShowWSopen = 0;
                    if (sShowDocSearch.Equals("Yes") || sShowDocSearch.Equals("YES")) iShowDocSet = 1; else if (sShowDocSearch.Equals("No") || sShowDocSearch.Equals("NO")) iShowDocSet = 0;
                    if (sShowPartSearch.Equals("Yes") || sShowPartSearch.Equals("YES")) iShowParts = 1; else if (sShowPartSearch.Equals("No") || sShowPartSearch.Equals("NO")) iShowParts = 0;
                    if (sShowBomSearch.Equals("Yes") || sShowBomSearch.Equals("YES")) iShowBOM = 1; else if (sShowBomSearch.Equals("No") || sShowBomSearch.Equals("NO")) iShowBOM = 0;

                    if (sShowCustomReport.Equals("Yes") || sShowCustomReport.Equals("YES")) iShowCreport = 1; else if (sShowCustomReport.Equals("No") || sShowCustomReport.Equals("NO")) iShowCreport = 0;
                    if (sShowCtrlPanel.Equals("Yes") || sShowCtrlPanel.Equals("YES")) iShowCtrlPanl = 1; else if (sShowCtrlPanel.Equals("No") || sShowCtrlPanel.Equals("NO")) iShowCtrlPanl = 0;
                    if (sShowGenealogy.Equals("Yes") || sShowGenealogy.Equals("YES")) iShowGeni = 1; else if (sShowGenealogy.Equals("No") || sShowGenealogy.Equals("NO")) iShowGeni = 0;
                    if (sShowUtilities.Equals("Yes") || sShowUtilities.Equals("YES")) iShowUtil = 1; else if (sShowUtilities.Equals("No") || sShowUtilities.Equals("NO")) iShowUtil = 0;

                    // LOGIN_ID must convert to a positive number for the row to be updated; rows
                    // with zero or less get no statement below.
                    iLoginID = oTools.ConvertToInt(oDsData.Tables[0].Rows[iRow]["LOGIN_ID"].ToString());

                    // Dates are normalised to the batch stamp pattern, and a blank cell becomes
                    // the sentinel "NULL", which the UPDATE uses to omit the column.
                    // Convert.ToDateTime throws on text it cannot parse, and the outer catch then
                    // ends the method without running any UPDATE.
                    if (!sUserValidFrom.Trim().Equals(string.Empty))
                    {
                        sUserValidFrom = Convert.ToDateTime(sUserValidFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                    }
                    else sUserValidFrom = "NULL"; 
                    if (!sUserValidTo.Trim().Equals(string.Empty))
                    {
                        sUserValidTo = Convert.ToDateTime(sUserValidTo).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                    }
                    else sUserValidTo = "NULL";
                    if (!sWithEffectFrom.Trim().Equals(string.Empty))
                    {
                        sWithEffectFrom = Convert.ToDateTime(sWithEffectFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                    }
                    else sWithEffectFrom = "NULL";

                    // iSignFileId is reset here and set through Add_File only when a signature
                    // path is given; SIGN_FILE_ID is written only for a positive id.
                    iSignFileId = -1;
                    if (sSignFilePath.Length > 0)                        
                        iRet = oDocTools.Add_File(ref iSignFileId, sSignFilePath, ref sMsg, Shared.NucleusEnumerators.Document.DocumentType.USER);

                    switch (sOrigin)
                    {
                        case ("Customer"):
                            sOriginID = "C";
                            break;
                        case ("Vendor"):
                            sOriginID = "V";
                            break;
                        case ("Internal"):
                            sOriginID = "I";
                            break;
                        case ("Other Unit"):
                            sOriginID = "O";
                            break;
                    }

                    // A blank origin defaults to I, so a row without ORIGIN_NAME still writes
                    // ORIGIN_CODE = 'I'.
                    if (sOrigin.Equals(string.Empty))
                        sOriginID = "I";

                    // The derived code goes into ORIGIN_ID only when that cell is blank, so an
                    // ORIGIN_ID given in the input wins. The property pass later matches this cell
                    // against the characteristic CODE.
                    if (oDsData.Tables[0].Rows[iRow]["ORIGIN_ID"].ToString().Trim().Length == 0) oDsData.Tables[0].Rows[iRow]["ORIGIN_ID"] = sOriginID;

                    // A numeric CALENDAR_ID cell is used directly. When it gives no positive id
                    // and the cell has text, that text is looked up as CALENDAR_NAME.
                    if (oDsData.Tables[0].Rows[iRow]["CALENDAR_ID"].ToString().Trim().Length > 0) iCalendarID = oTools.ConvertToInt(oDsData.Tables[0].Rows[iRow]["CALENDAR_ID"].ToString());
                    if (iCalendarID <= 0 && !sCalendarName.Equals(string.Empty))
                    {
                        sSQL = new string[1];
                        sSQL[0] = "*, SELECT CALENDAR_ID FROM  CALENDAR_MASTER WHERE  CALENDAR_NAME =   N'" + oTools.CompileSQL(sCalendarName) + "'";
                        iRet = oTools.GetData(oTools.Native, sSQL, ref oDsOrgGroups, ref sMsg);
                        // Any result other than ERROR that has at least one row is accepted, and
                        // the first row's CALENDAR_ID is taken. A value that TryParse rejects
                        // becomes 0, which the UPDATE skips.
                        if (iRet != (int)Shared.NucleusEnumerators.Errors.ERROR && oDsOrgGroups != null && oDsOrgGroups.Tables.Count > 0 && oDsOrgGroups.Tables[0].Rows.Count > 0)
                        {
                            int.TryParse(oDsOrgGroups.Tables[0].Rows[0]["CALENDAR_ID"].ToString(), out iCalendarID);
                        }
                    }

                    // Server resolution follows the calendar pattern: a positive SERVER_ID is used
                    // as it is; otherwise DEFAULT_SERVER is looked up by SERVER_DESC and the first
                    // row is taken.
                    if (oDsData.Tables[0].Rows[iRow]["SERVER_ID"].ToString().Trim().Length > 0) iDefServerID = oTools.ConvertToInt(oDsData.Tables[0].Rows[iRow]["SERVER_ID"].ToString());
                    if (iDefServerID <= 0 && !sDefaultServer.Equals(string.Empty))
                    {
                        sSQL = new string[1];
                        sSQL[0] = "*, SELECT SERVER_ID FROM   SERVER_MST WHERE  SERVER_DESC =  N'" + oTools.CompileSQL(sDefaultServer) + "'";
                        iRet = oTools.GetData(oTools.Native, sSQL, ref oDsOrg, ref sMsg);
                        if (iRet != (int)Shared.NucleusEnumerators.Errors.ERROR && oDsOrg != null && oDsOrg.Tables.Count > 0 && oDsOrg.Tables[0].Rows.Count > 0)
                        {
                            int.TryParse(oDsOrg.Tables[0].Rows[0]["SERVER_ID"].ToString(), out iDefServerID);
                        }
                    }
                 string sNowDate = string.Empty;
                 // A GetDate result below 1 throws, and the outer catch ends the whole method with
                 // sErr set, before any queued UPDATE runs.
                 if (oTools.GetDate(ref sNowDate, ref sErr) < 1) throw new Exception(sErr);

                    string[] sSQLUpd = new string[1]; iRet = -1;
                    sSQL = new string[6]; sSQLResult = new string[6];
                    int i = 0;
                    // Only users with a positive LOGIN_ID get a statement. Other rows still take
                    // part in the WrenchDrive and property passes below.
                    if (iLoginID > 0)
                    {
                        // Every optional fragment ends in a comma, and the closing fragment with
                        // LAST_EDITED_BY, LAST_EDITED_ON and SRV_ID has none, so the SET list
                        // holds together whatever subset is present. A row with only LOGIN_ID 7,
                        // LOGIN_NAME ab and USER_NAME X yields USER_NAME = N'X', AD_USER_NAME =
                        // N'AB', ORIGIN_CODE = 'I', SHOW_PROJ_INDEPENDENT_DOCS = 0 and
                        // USERDISABLED = 0, followed by the edit stamp and WHERE LOGIN_ID = 7.
                        sSQLUpd[0] = " UPDATE USER_MSTR SET";
                        if (!sUserName.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " USER_NAME  =  N'" + oTools.CompileSQL(sUserName) + "', AD_USER_NAME =  N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',";
                        if (!sInitial.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " INITIAL  =  N'" + oTools.CompileSQL(sInitial) + "',";
                        if (!sAdd1.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " ADD1  =  N'" + oTools.CompileSQL(sAdd1) + "',";
                        if (!sAdd2.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " ADD2  =  N'" + oTools.CompileSQL(sAdd2) + "',";
                        if (!sAdd3.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " ADD3  =  N'" + oTools.CompileSQL(sAdd3) + "',";
                        if (!sAdd4.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " ADD4  =  N'" + oTools.CompileSQL(sAdd4) + "',";
                        if (!sStaffcode.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " STAFF_CODE  =  N'" + oTools.CompileSQL(sStaffcode) + "',";
                        if (!sCity.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " CITY  =  N'" + oTools.CompileSQL(sCity) + "',";
                        // A blank or missing cell leaves its column as stored.
                        if (!sDefaultCheckOutPath.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " DEFAULT_CHECK_OUT_PATH  =  N'" + oTools.CompileSQL(sDefaultCheckOutPath) + "',";
                        if (!sDesignation.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " DESIGNATION  =  N'" + oTools.CompileSQL(sDesignation) + "',";
                        if (!sNationality.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " NATIONALITY  =  N'" + oTools.CompileSQL(sNationality) + "',";
                        if (!sDiscipline.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " DISPLN_CODE  =  N'" + oTools.CompileSQL(sDiscipline) + "',";
                        if (!sOriginID.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " ORIGIN_CODE  = '" + oTools.CompileSQL(sOriginID) + "',";
                        if (iOriginID > 0) sSQLUpd[0] = sSQLUpd[0] + " ORIGIN_ID  = " + iOriginID.ToString() + ",";
                        if (!sEmailID.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " EXT_MAIL_ID  =  N'" + oTools.CompileSQL(sEmailID) + "',";
                        if (!sMobile.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " MOBILE_NO  =  N'" + oTools.CompileSQL(sMobile) + "',";
                        if (!sCountryCode.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " COUNTRY_CODE  =  N'" + oTools.CompileSQL(sCountryCode) + "',";
                        // MOBILE is the country code and the mobile number joined with no
                        // separator, and it is written when either one is present: COUNTRY_CODE 44
                        // and Mobile 7000 give MOBILE = N'447000'.
                        if (!sCountryCode.Equals(string.Empty) || !sMobile.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " MOBILE  =  N'" + oTools.CompileSQL(sCountryCode) + oTools.CompileSQL(sMobile) + "',";
                        if (!sPhone.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " PHONE  =  N'" + oTools.CompileSQL(sPhone) + "',";
                        if (!sPin.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " PIN  =  N'" + oTools.CompileSQL(sPin) + "',";
                        if (!sFax.Equals(string.Empty)) sSQLUpd[0] = sSQLUpd[0] + " FAX  =  N'" + oTools.CompileSQL(sFax) + "',";
                        // The normalised text is parsed again and written as day, abbreviated
                        // English month and year, so the time part is dropped for these three
                        // columns.
                        if (!sUserValidFrom.Equals("NULL")) sSQLUpd[0] = sSQLUpd[0] + " VALID_FROM  =  N'" + Convert.ToDateTime(sUserValidFrom).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US")) + "',";
                        if (!sUserValidTo.Equals("NULL")) sSQLUpd[0] = sSQLUpd[0] + " VALID_TO  =  N'" + Convert.ToDateTime(sUserValidTo).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US")) + "',";
                        if (!sWithEffectFrom.Equals("NULL")) sSQLUpd[0] = sSQLUpd[0] + " WITH_VALID_FROM  =  N'" + Convert.ToDateTime(sWithEffectFrom).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US")) + "',";

                        if (!iDenyExtMail.Equals(-1))
                        {
                            sSQLUpd[0] = sSQLUpd[0] + " DENY_EXT_MAIL  = " + iDenyExtMail.ToString() + ",";
                        }
                        if (!iDenySMS.Equals(-1))
                        {
                            sSQLUpd[0] = sSQLUpd[0] + " DENY_SMS  = " + iDenySMS.ToString() + ",";
                        }
                        if (!iDenyExtURLAccess.Equals(-1))
                        {
                            sSQLUpd[0] = sSQLUpd[0] + " DENY_EXT_URL_ACCESS  = " + iDenyExtURLAccess.ToString() + ",";
                        }
                        if (!iEnableProjSecurity.Equals(-1))
                            sSQLUpd[0] = sSQLUpd[0] + " ENABLE_PROJ_SECURITY  = " + iEnableProjSecurity.ToString() + ",";
                        // When the security cell is anything other than Yes, blank included, the
                        // statement still resets SHOW_PROJ_INDEPENDENT_DOCS to 0. With security
                        // Yes and a blank document cell, the column is left unchanged.
                        if (iEnableProjSecurity == 1)
                        {
                            if (!iShowPrjInDocs.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_PROJ_INDEPENDENT_DOCS  = " + iShowPrjInDocs.ToString() + ",";
                        }
                        else sSQLUpd[0] = sSQLUpd[0] + " SHOW_PROJ_INDEPENDENT_DOCS  = 0,";

                        if (!iPopupMessageUserLog.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " POP_MSG  = " + iPopupMessageUserLog.ToString() + ",";
                        if (!iShowWrenchEnt.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_WRENCH_ENTERPRISE  = " + iShowWrenchEnt.ToString() + ",";
                        if (!iShowPersnlFolder.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_PERSONAL_FOLDER  = " + iShowPersnlFolder.ToString() + ",";
                        if (!iShowWSopen.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_WS  = " + iShowWSopen.ToString() + ",";
                        if (!iShowTrans.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_TRANSMITTAL  = " + iShowTrans.ToString() + ",";
                        if (!iShowDocSet.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_DOC_SEARCH  = " + iShowDocSet.ToString() + ",";
                        if (!iShowParts.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_PART_SEARCH  = " + iShowParts.ToString() + ",";
                        if (!iShowBOM.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_BOM_SEARCH  = " + iShowBOM.ToString() + ",";
                        if (!iShowCreport.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_CUSTOM_REPORT  = " + iShowCreport.ToString() + ",";
                        if (!iShowCtrlPanl.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_CONTROL_PANEL  = " + iShowCtrlPanl.ToString() + ",";
                        if (!iShowGeni.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_GENEALOGY  = " + iShowGeni.ToString() + ",";
                        if (!iShowUtil.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_UTILITIES  = " + iShowUtil.ToString() + ",";
                        if (sMessageToPopup.Trim().Length > 0) sSQLUpd[0] = sSQLUpd[0] + " MESSAGE_TO_POP  =  N'" + oTools.CompileSQL(sMessageToPopup) + "',";
                        if (iSignFileId > 0) sSQLUpd[0] = sSQLUpd[0] + " SIGN_FILE_ID  =  N'" + iSignFileId.ToString() + "',";

                        if (!iIsVIPUser.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " IS_VIP_USER  = " + iIsVIPUser.ToString() + ",";
                        if (!iLogToDefServerOnly.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " LOG_ON_DEF_SVR_ONLY  = " + iLogToDefServerOnly.ToString() + ",";
                        if (!iShowPersonnelWSOnly.Equals(-1)) sSQLUpd[0] = sSQLUpd[0] + " SHOW_PERSONAL_FOLDER_ONLY  = " + iShowPersonnelWSOnly.ToString() + ",";
                        // Calendar and server ids are written only when the input or a lookup
                        // produced a positive id; zero or -1 keeps the stored values.
                        if (iCalendarID > 0) sSQLUpd[0] = sSQLUpd[0] + " CALENDAR_ID  = " + iCalendarID.ToString() + ",";
                        if (iUserDisabled == 1) sSQLUpd[0] = sSQLUpd[0] + " USERDISABLED  = " + iUserDisabled.ToString() + ","; else sSQLUpd[0] = sSQLUpd[0] + " USERDISABLED  = 0,";

                        if (iDefServerID > 0) sSQLUpd[0] = sSQLUpd[0] + " DEFAULT_SERVER_ID  = " + iDefServerID.ToString() + ",";
                        // The stamp is the batch-wide sNow, so every row in one call gets the same
                        // LAST_EDITED_ON. SRV_ID comes from oTools.ServerID, and the WHERE clause
                        // targets the single LOGIN_ID.
                        sSQLUpd[0] = sSQLUpd[0] + "LAST_EDITED_BY =  N'" + oTools.CompileSQL(oTools.LoginName) + "',LAST_EDITED_ON =  N'" + sNow + "',SRV_ID = " + oTools.ServerID + " WHERE LOGIN_ID = " + iLoginID;
                        alPending.Add(sSQLUpd[0]);
                        i++;
                    }
                }

                // All queued statements go to ExecuteSQL in one call, in row order, with
                // sSQLResult sized to match.
                if (alPending.Count > 0)
                {
                    sSQL = new string[alPending.Count];
                    sSQLResult = new string[alPending.Count];
                    alPending.CopyTo(sSQL);

                    iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sSQLResult, ref sErr);

                    // A failure that carries error text shows that text and returns, so neither
                    // WrenchDrive flags nor custom properties are processed. A failure with an
                    // empty sErr falls through to the iRet check below.
                    if (iRet != (int)Shared.NucleusEnumerators.Errors.OK)
                    {
                        if (sErr.Length > 0)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                    }
                    else
                    {
                        string sLoginContext = string.Empty;
                        // After a successful run, and only when IntegrateWrenchDrive is 1, every
                        // input row's upper-cased login name gets an ADD security flag, including
                        // rows that produced no UPDATE.
                        for (int j = 0; j < oDsData.Tables[0].Rows.Count; j++)
                        {
                            sLoginContext = string.Empty;
                            if (oDsData.Tables[0].Columns.Contains("LOGIN_NAME")) sLoginContext = oDsData.Tables[0].Rows[j]["LOGIN_NAME"].ToString().ToUpper();
                            if (oTools.IntegrateWrenchDrive == 1) oTools.oIShowObj.CreateWrenchDriveSecurityFlag(-1, NucleusEnumerators.Nucleus_Objects.USERS, -1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.ADD, sLoginContext, "User added to group.");
                            
                        }
                    }
                }

                // The property pass runs only when iRet is 1. If statements were queued, iRet
                // holds the ExecuteSQL result; if the table had rows but nothing was queued, it is
                // -1 from the per-row reset; if the table was empty, it is the result of the
                // earlier dsField read.
                if (iRet == 1)
                {

                    string sMsgError = string.Empty; DataSet dsProperty = new DataSet();
                    Nucleus_GateWay.cCustomProperties oPropGateway = new Nucleus_GateWay.cCustomProperties(ref oTools);
                    NucleusEnumerators.ReturnCode_Nucleus RetPropSaveCode = NucleusEnumerators.ReturnCode_Nucleus.InvalidUserDetails;
                    // dsProperty must afterwards contain INPUT_MAIN and INPUT_PROPERTIES tables,
                    // because both are indexed below without checks. This return code stays in
                    // RetPropSaveCode and is the one the final success check sees when no
                    // INPUT_MAIN row gets built.
                    RetPropSaveCode = oPropGateway.GetSchemaSaveCustomProperties(ref dsProperty, ref sMsgError);

                    sSQL = new string[1]; DataSet dsLOV = new DataSet(); DataRow[] dr = null;
                    // Every list-of-values entry is read once, then filtered in memory for each
                    // characteristic by display text, CHAR_ID and CLASS_ID.
                    sSQL[0] = " *, SELECT LOV_VALUE,LOV_DISPLAY,CHAR_ID,LOV_ID,CLASS_ID FROM CUSTOM_LOV_MSTR";
                    iRet = oTools.GetData(oTools.Native, sSQL, ref dsLOV, ref sErr);
                    for (Int32 iRow = 0; iRow < oDsData.Tables[0].Rows.Count; iRow++)
                    {
                        // LOGIN_ID and ORIGIN_ID are read again from the table, and ORIGIN_ID now
                        // holds either the input value or the code filled in during the first
                        // pass. Rows are not filtered by LOGIN_ID here, and the converted value
                        // goes out as OBJECT_ID as it stands.
                        iLogID = oTools.ConvertToInt(oDsData.Tables[0].Rows[iRow]["LOGIN_ID"].ToString());
                        sOriginID = oDsData.Tables[0].Rows[iRow]["ORIGIN_ID"].ToString();
                        // Rows with a blank ORIGIN_ID, or an empty definition set, get no
                        // properties and do not advance ProcessId.
                        if (sOriginID.Trim().Length > 0 && dsCharField != null && dsCharField.Tables.Count > 0 && dsCharField.Tables[0].Rows.Count > 0)
                        {
                            // Only characteristics whose CODE equals this row's ORIGIN_ID text
                            // apply. If none match, no INPUT_MAIN row is added, though ProcessId
                            // still advances below.
                            drCharField = dsCharField.Tables[0].Select(" CODE='" + sOriginID + "'");
                            
                            if (drCharField.Length > 0)
                            {
                                drPropRow = null;
                                // One INPUT_MAIN row per user, carrying the current ProcessId, the
                                // user object type, the login id and revision number 0.
                                drPropRow = dsProperty.Tables["INPUT_MAIN"].NewRow();
                                drPropRow["PROCESS_ID"] = ProcessId;
                                drPropRow["OBJECT_TYPE"] = (int)NucleusEnumerators.Nucleus_Objects.USERS;
                                drPropRow["OBJECT_ID"] = iLogID;
                                drPropRow["OBJECT_REV_NO"] = 0;
                                dsProperty.Tables["INPUT_MAIN"].Rows.Add(drPropRow);

                                drPropRow = null;
                                drPropRow = dsProperty.Tables["INPUT_PROPERTIES"].NewRow();
                                string sLoopField = string.Empty;
                                string sValue = string.Empty,sCharValue = string.Empty;
                                // Each matched characteristic becomes one or more INPUT_PROPERTIES
                                // rows that carry the same ProcessId and use the characteristic's
                                // FIELD_NAME as CHAR_FIELD.
                                for (int j = 0; j < drCharField.Length; j++)
                                {
                                    sLoopField = string.Empty;
                                    sValue = string.Empty;sCharValue = string.Empty;
                                    sLoopField = drCharField[j]["FIELD_NAME"].ToString();
                                    string sCharName = drCharField[j]["CHAR_NAME"].ToString();
                                    // The value is looked up first under the characteristic name
                                    // in square brackets, then under the bare name; if neither
                                    // column exists, sValue stays empty.
                                    if (oDsData.Tables[0].Columns.Contains("[" + sCharName + "]"))
                                        {
                                            sValue = oDsData.Tables[0].Rows[iRow]["[" + sCharName + "]"].ToString();
                                        }
                                        else if (oDsData.Tables[0].Columns.Contains( sCharName ))
                                        {
                                            sValue = oDsData.Tables[0].Rows[iRow][sCharName].ToString();
                                        }
                                    
                                    // DATA_TYPE 3 values go through Convert.ToDateTime and the
                                    // batch date pattern. A blank or unparsable value throws, and
                                    // the empty catch skips the row for that characteristic only.
                                    if (oTools.ConvertToInt(drCharField[j]["DATA_TYPE"].ToString()) == 3)
                                        {
                                            try
                                            {
                                                drPropRow = dsProperty.Tables["INPUT_PROPERTIES"].NewRow();
                                                drPropRow["PROCESS_ID"] = ProcessId;
                                                drPropRow["CHAR_FIELD"] = sLoopField;
                                                sValue = Convert.ToDateTime(sValue).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                                drPropRow["CHAR_VALUE"] = sValue;
                                                dsProperty.Tables["INPUT_PROPERTIES"].Rows.Add(drPropRow);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    else if (oTools.ConvertToInt(drCharField[j]["LOV_TYPE"].ToString()) == (int)NucleusEnumerators.LOVType.Multi)

                                        {
                                            // Branch for multi-value list characteristics. An
                                            // exception here drops the rows this characteristic
                                            // has not yet added, and the loop moves on to the next
                                            // characteristic.
                                            try
                                            {
                                                // A comma-separated cell yields one row per piece:
                                                // Red,Blue gives two rows for the same CHAR_FIELD,
                                                // each looked up on its own. Pieces are not trimmed,
                                                // so each must match LOV_DISPLAY exactly, spaces
                                                // included.
                                                if (sValue.Contains(","))
                                                {
                                                    string[] sLOVValue = new string[sValue.Split(',').Length - 1];
                                                    sLOVValue = sValue.Split(',');
                                                    if (sLOVValue != null && sLOVValue.Length > 0)
                                                    {
                                                        for (int k = 0; k < sLOVValue.Length; k++)
                                                        {
                                                            sLoopField = drCharField[j]["FIELD_NAME"].ToString();
                                                            sCharName = drCharField[j]["CHAR_NAME"].ToString();
                                                            drPropRow= dsProperty.Tables["INPUT_PROPERTIES"].NewRow();
                                                            drPropRow["PROCESS_ID"] = ProcessId;
                                                            drPropRow["CHAR_FIELD"] = sLoopField;
                                                            // The filter compares CHAR_ID and CLASS_ID as quoted
                                                            // text and uses the piece after oTools.CompileSQL;
                                                            // the first matching entry supplies the display text
                                                            // and LOV_ID.
                                                            dr = dsLOV.Tables[0].Select("LOV_DISPLAY='" + oTools.CompileSQL(sLOVValue[k]) + "' AND CHAR_ID='" + drCharField[j]["CHAR_ID"].ToString() + "' AND CLASS_ID='" + drCharField[j]["CLASS_ID"].ToString() + "'");
                                                            string sLovValueDisplay = string.Empty;
                                                            string sLovId = string.Empty;
                                                            if (dr.Length > 0)
                                                            {
                                                                if( sLovValueDisplay == string.Empty )
                                                                {
                                                                    sLovValueDisplay = dr[0]["LOV_DISPLAY"].ToString();
                                                                    sLovId = dr[0]["LOV_ID"].ToString();
                                                                }
                                                                else
                                                                {
                                                                    if (!sLovValueDisplay.Contains(dr[0]["LOV_DISPLAY"].ToString()))
                                                                    {
                                                                        sLovValueDisplay = sLovValueDisplay + "," + dr[0]["LOV_DISPLAY"].ToString();
                                                                        sLovId = sLovId + "," + dr[0]["LOV_ID"].ToString();
                                                                    }

                                                                }
                                                            }
                                                            // A matched piece stores LOV_DISPLAY as CHAR_VALUE
                                                            // and sets LOV_ID; without a match, LOV_ID is left
                                                            // unset.
                                                            drPropRow["CHAR_VALUE"] = sLovValueDisplay != string.Empty ? sLovValueDisplay : sValue;
                                                            if (sLovId != string.Empty) drPropRow["LOV_ID"] = sLovId;
                                                            dsProperty.Tables["INPUT_PROPERTIES"].Rows.Add(drPropRow);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A single value is matched in the same way, but a
                                                    // match stores LOV_VALUE rather than the display
                                                    // text, together with LOV_ID. With no match, the
                                                    // cell text is stored as it is.
                                                    sLoopField = drCharField[j]["FIELD_NAME"].ToString();
                                                    sCharName = drCharField[j]["CHAR_NAME"].ToString();
                                                    drPropRow = dsProperty.Tables["INPUT_PROPERTIES"].NewRow();
                                                    drPropRow["PROCESS_ID"] = ProcessId;
                                                    drPropRow["CHAR_FIELD"] = sLoopField;
                                                    dr = dsLOV.Tables[0].Select("LOV_DISPLAY='" + oTools.CompileSQL(sValue) + "' AND CHAR_ID='" + drCharField[j]["CHAR_ID"].ToString() + "' AND CLASS_ID='" + drCharField[j]["CLASS_ID"].ToString() + "'");
                                                    if (dr.Length > 0)
                                                    {
                                                        sValue = dr[0]["LOV_VALUE"].ToString();
                                                        drPropRow["LOV_ID"] = dr[0]["LOV_ID"].ToString();
                                                    }
                                                    
                                                    drPropRow["CHAR_VALUE"] = sValue;
                                                    dsProperty.Tables["INPUT_PROPERTIES"].Rows.Add(drPropRow);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else
                                        {
                                            // All other characteristics store the cell text
                                            // unchanged, including an empty string when the column
                                            // is missing or blank.
                                            drPropRow = dsProperty.Tables["INPUT_PROPERTIES"].NewRow();
                                            drPropRow["PROCESS_ID"] = ProcessId;
                                            drPropRow["CHAR_FIELD"] = sLoopField;
                                            drPropRow["CHAR_VALUE"] = sValue;
                                            dsProperty.Tables["INPUT_PROPERTIES"].Rows.Add(drPropRow);
                                        } 
                                     
                                }
                            }
                            // ProcessId advances once for each row with a non-blank ORIGIN_ID,
                            // whether or not any characteristic matched, so the PROCESS_ID values
                            // on INPUT_MAIN rows need not be consecutive.
                            ProcessId = ProcessId + 1;
                        }
                        
                    }
                    // The properties of all users are saved in one call, and only when at least
                    // one INPUT_MAIN row was built.
                    if( dsProperty.Tables["INPUT_MAIN"].Rows.Count > 0)
                    {
                        RetPropSaveCode = oPropGateway.SaveCustomProperties(ref dsProperty, ref sMsgError);
                        // InvalidUserDetails with message text shows M_9117, M_9196 and that text,
                        // then returns. The same code with no text falls through to the final
                        // check.
                        if (RetPropSaveCode == NucleusEnumerators.ReturnCode_Nucleus.InvalidUserDetails)
                        {
                            if( sMsgError.Length > 0 )
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9117") + WMsg.MsgManager.GetMessage("M_9196") + sMsgError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                        }
                    }

                    // The success message appears only when the last property call returned
                    // ActionSuccessful and sDomainName is empty. If no INPUT_MAIN rows were built,
                    // the code checked here is the one returned by GetSchemaSaveCustomProperties.
                    if (RetPropSaveCode == NucleusEnumerators.ReturnCode_Nucleus.ActionSuccessful && sDomainName.Length < 1)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_9117"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }


                }
            }
            catch(Exception e1)
            {
                // Any exception, including a date parse failure or the GetDate failure thrown
                // above, ends the method with only sErr set and no message box. If the exception
                // comes before ExecuteSQL, no queued UPDATE is run.
                sErr = e1.Message.ToString();
            }
        }




        #endregion
    }
}
