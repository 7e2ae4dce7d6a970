/*
 * Imports a table of user rows into the user master and its related tables. For each row it builds
 * SQL text and runs that row's statements as one ExecuteSQL batch, then saves custom properties
 * for all rows in one later call. AddUsers first loads custom-field definitions and workspace view
 * settings, then adds helper columns to the input table; the first pass writes the resolved
 * LOGIN_ID and origin letter back into those columns, and the second pass reads them again.
 * Lookups turn group, calendar and server display names into ids, and a new user with an external
 * mail address and no password gets a generated password that is encrypted, stored and mailed. The
 * instance fields oTools, bTempPassword and sPwdEncrypted carry the shared tools and per-row
 * password state, and results reach the caller through sErr and message boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using WMsg;
using System.Collections;
using Utilities;
namespace Utilities
{
    public partial class DocumentTools
    {
        #region Auther Tools
        /// <summary>
        /// Imports every row of the first table in oDsData as a user: rows with a positive LOGIN_ID
        /// update an existing user, the rest insert a new one. Errors are returned through sErr
        /// (the first failed row's batch error when any row's batch failed), and some failures
        /// are also shown to the operator. Custom properties are saved in a second pass, and only
        /// when every executed batch returned 1.
        /// </summary>
        public void AddUsers(DataSet oDsData, string sDomainName, ref string sErr)
        {
            string sDate = string.Empty;
            DateTime Convertedate;
            // A second DocumentTools built on the same oTools; it is used only to store a row's
            // signature file through Add_File before that row's user statements are built.
            DocumentTools Files = new DocumentTools(ref oTools);
            string sLoginName = string.Empty;
            string sUpdatedName = string.Empty;
            string sDesg = string.Empty;
            string sOriginCode = string.Empty;
            string sOriginName = string.Empty;
            int nOriginId = -1;
            string sGroupCode = string.Empty;
            string sGroupId = string.Empty;
            string sOriginType = string.Empty;
            string sStaffCode = string.Empty;
            string sInitial = string.Empty;
            string sNationality = string.Empty;
            string sExMailId = string.Empty;
            string sPassword = string.Empty;
            string sCity = string.Empty;
            string sPin = string.Empty;
            string sPhone = string.Empty;
            string sMobile = string.Empty;
            string sCountryCd = string.Empty;
            string sFax = string.Empty;
            string sAdd1 = string.Empty;
            string sAdd2 = string.Empty;
            string sAdd3 = string.Empty;
            string sAdd4 = string.Empty;
            string sValidFrom = string.Empty;
            string sValidTo = string.Empty;
            string sWithValidFrom = string.Empty;
            string sCalendar = string.Empty;
            string sPersonalChkOutPath = string.Empty;
            string sDefaultServer = string.Empty;
            string sIsVipUser = string.Empty;
            string sEnableProjSec = string.Empty;
            string sDenyExtMail = string.Empty;
            string sDenyExtURL = string.Empty;
            string sDenyExtSMS = string.Empty;
            string sShowPersonalFolderOnly = string.Empty;
            string sLogOnDefSvrOnly = string.Empty;
            string sShowProjIndepDocs = string.Empty;
            string sUserDisabled = string.Empty;
            string sPopMsg = string.Empty;
            string sMessageToPop = string.Empty;
            string sSignFile = string.Empty;
            string sShowWrenchEnterprise = string.Empty;
            string sShowPersonalFolder = string.Empty;
            string sShowWS = string.Empty;
            string sShowTransmittal = string.Empty;
            string sShowDocSearch = string.Empty;
            string sShowPartSearch = string.Empty;
            string sShowBomSearch = string.Empty;
            string sShowDashBoard = string.Empty;
            string sShowCustReports = string.Empty;
            string sShowControlPanel = string.Empty;
            string sShowGenealogy = string.Empty;
            string sShowUtilities = string.Empty;
            string sAuthUserName = string.Empty;
            string sAuthMacaddress = string.Empty;
            int nSignFileId = 0;
            string[] arrData;
            string[] arrErr;
            string sErr1 = string.Empty;
            string sLookupErr = string.Empty;
            string sIdErr = string.Empty;
            string sBatchErr = string.Empty;
            // nRet is reused for nearly every call below, so at any point it holds the result of
            // the last call made, not necessarily the result of the row's batch.
            int nRet = -1;
            // decLogId is the id every statement of a row uses: a fresh counter value for a new
            // user, or the row's own LOGIN_ID for an update.
            int decLogId = -1;
            int decCalendarId = -1;
            int decServerId = -1;
            int nDenyExtMail = -1;
            int nDenySms = -1;
            int nDenyExtUrl = -1;
            int nIsVipUser = -1;
            int nEnableProjSec = -1;
            int nShowPersonalFolderOnly = -1;
            int nLogOnDefSvrOnly = -1;
            int decId = -1;
            int nUserDisabled = 0;
            int nShowProjIndepDocs = -1;
            int nPopMsg = -1;
            int nShowWrenchEnterprise = -1;
            int nShowPersonalFolder = -1;
            int nShowWS = -1;
            int nShowTransmittal = -1;
            int nShowDocSearch = -1;
            int nShowPartSearch = -1;
            int nShowBomSearch = -1;
            int nShowDashBoard = -1;
            int nShowCustReport = -1;
            int nShowControlPanel = -1;
            int nShowGenealogy = -1;
            int nShowUtilities = -1;
            // nSetIndex is 1 only when the row's LOGIN_ID is positive and stays -1 otherwise; it
            // selects the UPDATE branch below and is tested again before the password mail.
            int nSetIndex = -1;
            // nAuthId receives a counter value each time an authentication row is about to be
            // written, and that value goes into USER_AUTHENTICATION_ID.
            int nAuthId = 0;
            DataSet odsGroup;
            DataSet odsCalendar;
            DataSet odsServer;
            DataSet odsViews = new DataSet();
            // arrErrList gathers the statements of the current row only; it is copied into an
            // array, executed, and replaced with a new list before the next row starts.
            ArrayList arrErrList = new ArrayList();
            // arrList keeps the per-statement error array of every executed batch; after the loop
            // it is used only to see whether any batch ran at all.
            ArrayList arrList = new ArrayList();
            DataSet odsCustomFields = new DataSet();
            DataRow[] atheIpArray = null;
            // nIndx is the PROCESS_ID that ties each INPUT_MAIN row of the second pass to its
            // INPUT_PROPERTIES rows; it starts at 1 and only grows.
            int nIndx = 1;
            try
            {
                string[] arrCustQuery = new string[1];
                // Custom-field definitions for object type 20 are loaded once, ordered by origin
                // code and characteristic name. The second pass filters them by the code held in
                // each row's ORIGIN_ID cell, so a field applies only to users whose origin code
                // equals DOM.CODE.
                arrCustQuery[0] = "*,SELECT DISTINCT DOM.CODE,OBJ_TYPE_ID,CHAR_NAME ,CM.CHAR_ID,CLC.CLASS_ID, CM.DATA_TYPE,CM.FIELD_SIZE, CM.DECIMAL_SIZE, CM.IS_MANDATORY, CM.LOV_TYPE, CM.DEFAULT_VALUE,COT.FIELD_NAME "
                    + " FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL "
                    + " INNER JOIN DOC_ORG_MSTR DOM ON DOM.ID=CL.OBJ_TYPE_ID "
                    + " INNER JOIN CUSTOM_CLASS_CHAR_MSTR CLC  ON CL.CLASS_ID=CLC.CLASS_ID"
                    + " INNER JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID"
                    + " INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 20"
                    + " WHERE CL.OBJ_TYPE=20 AND COT.FIELD_NAME IS NOT NULL "
                    + " ORDER BY DOM.CODE,CHAR_NAME";
                // On failure the warning is shown and the method returns with sErr as GetData left
                // it, before any row is read or changed.
                nRet = oTools.GetData(oTools.Native, arrCustQuery, ref odsCustomFields, ref sErr);
                if (nRet != 1)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_5866"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                arrData = new string[3];
                // The three view queries load into one DataSet before the loop, and that same
                // DataSet is handed by reference to SetUserViews for every new user rather than
                // being read again per row.
                arrData[0] = "*,SELECT DISTINCT VW_DOC,VW_TASK,VW_CN,VW_CR,VW_MOM,VW_MYDOC,VW_ALRARO,VW_DOC_SEARCH,EVW_PROJECT,EVW_ALRARO,EVW_CR,EVW_CN,EVW_DOC,VW_MOM_MODULE " + " FROM  CONFIG_WS ";
                arrData[1] = "*, SELECT *   FROM  WS_VIEWS ";
                arrData[2] = "*, SELECT *   FROM  MOM_VIEWS ";
                nRet = oTools.GetData(oTools.Native, arrData, ref odsViews, ref sErr);
                if (nRet != 1)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_5866"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                //Date and Time
                sDate = fGetDate();
                // TryParse leaves Convertedate at DateTime.MinValue when sDate can't be parsed, so
                // a non-empty but unreadable value becomes the minimum date's text instead of
                // failing here. An empty sDate stays empty, and the insert branch's
                // Convert.ToDateTime(sDate) would then throw into the outer catch.
                DateTime.TryParse(sDate, out Convertedate);
                if (!sDate.Equals(string.Empty))
                {
                    // The time is rebuilt as en-US "yyyy/MM/dd HH:mm"; this text goes into
                    // LAST_EDITED_ON on both paths and is parsed once more for PWD_LAST_EDITED_ON
                    // on insert.
                    sDate = Convert.ToDateTime(Convertedate.ToString()).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                }
                // Missing helper columns are added so that the unconditional cell reads below,
                // such as Rows[i]["LOGIN_ID"], don't throw; cells of an added column start as
                // DBNull and read as empty text. Because CALENDAR_ID always exists after this,
                // sCalendar is always read from it.
                if (!oDsData.Tables[0].Columns.Contains("LOGIN_ID")) oDsData.Tables[0].Columns.Add("LOGIN_ID", typeof(System.Int32));
                // ORIGIN_ID is text because it ends up holding the origin letter code, which the
                // second pass compares with CODE.
                if (!oDsData.Tables[0].Columns.Contains("ORIGIN_ID")) oDsData.Tables[0].Columns.Add("ORIGIN_ID", typeof(System.String));
                if (!oDsData.Tables[0].Columns.Contains("GROUP_ID")) oDsData.Tables[0].Columns.Add("GROUP_ID", typeof(System.Int32));
                if (!oDsData.Tables[0].Columns.Contains("SERVER_ID")) oDsData.Tables[0].Columns.Add("SERVER_ID", typeof(System.Int32));
                if (!oDsData.Tables[0].Columns.Contains("CALENDAR_ID")) oDsData.Tables[0].Columns.Add("CALENDAR_ID", typeof(System.Int32));

                // Each row is processed completely, including its batch execution and any mail,
                // before the next row starts; this method makes no attempt to undo earlier rows
                // when a later row fails.
                for (int i = 0; i < oDsData.Tables[0].Rows.Count; i++)
                {
                    // Every per-row value is reset here so that a column missing from the table,
                    // or a lookup that finds nothing, never leaves the previous row's value in
                    // place. The -1 defaults of the flag integers mean the value was not given.
                    sLoginName = string.Empty;
                    sUpdatedName = string.Empty;
                    sDesg = string.Empty;
                    sOriginCode = string.Empty;
                    sOriginName = string.Empty;
                    nOriginId = -1;
                    sGroupCode = string.Empty;
                    sGroupId = string.Empty;
                    sOriginType = string.Empty;
                    sStaffCode = string.Empty;
                    sInitial = string.Empty;
                    sNationality = string.Empty;
                    sExMailId = string.Empty;
                    sPassword = string.Empty;
                    sCity = string.Empty;
                    sPin = string.Empty;
                    sPhone = string.Empty;
                    sMobile = string.Empty;
                    sCountryCd = string.Empty;
                    sFax = string.Empty;
                    sAdd1 = string.Empty;
                    sAdd2 = string.Empty;
                    sAdd3 = string.Empty;
                    sAdd4 = string.Empty;
                    sValidFrom = string.Empty;
                    sValidTo = string.Empty;
                    sWithValidFrom = string.Empty;
                    sPersonalChkOutPath = string.Empty;
                    sDefaultServer = string.Empty;
                    sIsVipUser = string.Empty;
                    sCalendar = string.Empty;
                    sDenyExtMail = string.Empty;
                    sDenyExtURL = string.Empty;
                    sDenyExtSMS = string.Empty;
                    sEnableProjSec = string.Empty;
                    sShowPersonalFolderOnly = string.Empty;
                    sLogOnDefSvrOnly = string.Empty;
                    sPin = string.Empty;
                    sPopMsg = string.Empty;
                    sUserDisabled = string.Empty;
                    sShowProjIndepDocs = string.Empty;
                    sMessageToPop = string.Empty;
                    sSignFile = string.Empty;
                    sShowWrenchEnterprise = string.Empty;
                    sShowPersonalFolder = string.Empty;
                    sShowWS = string.Empty;
                    sShowTransmittal = string.Empty;
                    sShowDocSearch = string.Empty;
                    sShowPartSearch = string.Empty;
                    sShowBomSearch = string.Empty;
                    sShowDashBoard = string.Empty;
                    sShowCustReports = string.Empty;
                    sShowControlPanel = string.Empty;
                    sShowGenealogy = string.Empty;
                    sShowUtilities = string.Empty;
                    sAuthUserName = string.Empty;
                    sAuthMacaddress = string.Empty;
                    // bTempPassword and sPwdEncrypted are instance fields, so they are cleared for
                    // each row; otherwise a row without a password would be written with the
                    // previous row's encrypted password.
                    bTempPassword = false; sPwdEncrypted = string.Empty;
                    sErr1 = string.Empty;
                    sLookupErr = string.Empty;
                    sIdErr = string.Empty;
                    nRet = -1;
                    decLogId = -1;
                    decCalendarId = -1;
                    decServerId = -1;
                    nDenyExtMail = -1;
                    nDenySms = -1;
                    nDenyExtUrl = -1;
                    nIsVipUser = -1;
                    nEnableProjSec = -1;
                    nShowPersonalFolderOnly = -1;
                    nLogOnDefSvrOnly = -1;
                    nShowProjIndepDocs = -1;
                    nPopMsg = -1;
                    nShowWrenchEnterprise = -1;
                    nShowPersonalFolder = -1;
                    nShowWS = -1;
                    nShowTransmittal = -1;
                    nShowDocSearch = -1;
                    nShowPartSearch = -1;
                    nShowBomSearch = -1;
                    nShowDashBoard = -1;
                    nShowCustReport = -1;
                    nShowControlPanel = -1;
                    nShowGenealogy = -1;
                    nShowUtilities = -1;
                    decId = -1;
                    nSignFileId = -1;
                    nSetIndex = -1;
                    nUserDisabled = 0;
                    // The lookup DataSets are created anew for each row so that the Rows.Count
                    // checks below can't see an earlier row's result.
                    odsGroup = new DataSet();
                    odsCalendar = new DataSet();
                    odsServer = new DataSet();
                    // Login names are upper-cased once here, and every statement below keys its
                    // rows on this upper-case form, including the UPDATE's WHERE clause.
                    if (oDsData.Tables[0].Columns.Contains("LOGIN_NAME")) sLoginName = oDsData.Tables[0].Rows[i]["LOGIN_NAME"].ToString().ToUpper();
                    if (oDsData.Tables[0].Columns.Contains("USER_NAME")) sUpdatedName = oDsData.Tables[0].Rows[i]["USER_NAME"].ToString();
                    // A blank user name of a new row falls back to the login name, so USER_NAME is
                    // never written empty on insert; an update leaves the stored name.
                    if (sUpdatedName.Trim().Length <= 0 && oTools.ConvertToInt(oDsData.Tables[0].Rows[i]["LOGIN_ID"].ToString()) <= 0) sUpdatedName = sLoginName;
                    if (oDsData.Tables[0].Columns.Contains("DESIGNATION")) sDesg = oDsData.Tables[0].Rows[i]["DESIGNATION"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ORIGIN_CODE")) sOriginCode = oDsData.Tables[0].Rows[i]["ORIGIN_CODE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ORIGIN_NAME")) sOriginName = oDsData.Tables[0].Rows[i]["ORIGIN_NAME"].ToString();
                    // ORIGIN_ID_INT feeds the numeric ORIGIN_ID column; the insert writes it as
                    // read, even -1 when the column is absent, while the update writes it only
                    // when positive.
                    if (oDsData.Tables[0].Columns.Contains("ORIGIN_ID_INT")) nOriginId = oTools.ConvertToInt(oDsData.Tables[0].Rows[i]["ORIGIN_ID_INT"].ToString());
                    if (oDsData.Tables[0].Columns.Contains("GROUP_CODE")) sGroupCode = oDsData.Tables[0].Rows[i]["GROUP_CODE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("STAFF_CODE")) sStaffCode = oDsData.Tables[0].Rows[i]["STAFF_CODE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Initial")) sInitial = oDsData.Tables[0].Rows[i]["Initial"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Nationality")) sNationality = oDsData.Tables[0].Rows[i]["Nationality"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("EXT_MAIL_ID")) sExMailId = oDsData.Tables[0].Rows[i]["EXT_MAIL_ID"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("PASSWORD")) sPassword = oDsData.Tables[0].Rows[i]["PASSWORD"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("City")) sCity = oDsData.Tables[0].Rows[i]["City"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Pin")) sPin = oDsData.Tables[0].Rows[i]["Pin"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Phone")) sPhone = oDsData.Tables[0].Rows[i]["Phone"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Mobile")) sMobile = oDsData.Tables[0].Rows[i]["Mobile"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("COUNTRY_CODE")) sCountryCd = oDsData.Tables[0].Rows[i]["COUNTRY_CODE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Fax")) sFax = oDsData.Tables[0].Rows[i]["Fax"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ADD1")) sAdd1 = oDsData.Tables[0].Rows[i]["ADD1"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ADD2")) sAdd2 = oDsData.Tables[0].Rows[i]["ADD2"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ADD3")) sAdd3 = oDsData.Tables[0].Rows[i]["ADD3"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ADD4")) sAdd4 = oDsData.Tables[0].Rows[i]["ADD4"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("VALID_FROM")) sValidFrom = oDsData.Tables[0].Rows[i]["VALID_FROM"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("VALID_TO")) sValidTo = oDsData.Tables[0].Rows[i]["VALID_TO"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("WITH_VALID_FROM")) sWithValidFrom = oDsData.Tables[0].Rows[i]["WITH_VALID_FROM"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("CALENDAR_ID")) sCalendar = oDsData.Tables[0].Rows[i]["CALENDAR_ID"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DEFAULT_CHECK_OUT_PATH")) sPersonalChkOutPath = oDsData.Tables[0].Rows[i]["DEFAULT_CHECK_OUT_PATH"].ToString();
                    // When DEFAULT_SERVER_ID is absent, the current server becomes the default;
                    // the length test is always true here because sDefaultServer was just reset. A
                    // non-blank SERVER_ID cell later overrides either choice.
                    if (oDsData.Tables[0].Columns.Contains("DEFAULT_SERVER_ID")) { sDefaultServer = oDsData.Tables[0].Rows[i]["DEFAULT_SERVER_ID"].ToString(); }
                    else
                    {
                        if (sDefaultServer.Length == 0)
                        {
                            decServerId = oTools.ServerID;
                        }
                    }
                    if (oDsData.Tables[0].Columns.Contains("IS_VIP_USER")) sIsVipUser = oDsData.Tables[0].Rows[i]["IS_VIP_USER"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DENY_EXT_MAIL")) sDenyExtMail = oDsData.Tables[0].Rows[i]["DENY_EXT_MAIL"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("Deny SMS Notification")) sDenyExtSMS = oDsData.Tables[0].Rows[i]["Deny SMS Notification"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DENY_EXT_URL_ACCESS")) sDenyExtURL = oDsData.Tables[0].Rows[i]["DENY_EXT_URL_ACCESS"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("ENABLE_PROJ_SECURITY")) sEnableProjSec = oDsData.Tables[0].Rows[i]["ENABLE_PROJ_SECURITY"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_PERSONAL_FOLDER_ONLY")) sShowPersonalFolderOnly = oDsData.Tables[0].Rows[i]["SHOW_PERSONAL_FOLDER_ONLY"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("LOG_ON_DEF_SVR_ONLY")) sLogOnDefSvrOnly = oDsData.Tables[0].Rows[i]["LOG_ON_DEF_SVR_ONLY"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_PROJ_INDEPENDENT_DOCS")) sShowProjIndepDocs = oDsData.Tables[0].Rows[i]["SHOW_PROJ_INDEPENDENT_DOCS"].ToString();
                    // A blank or missing USERDISABLED cell becomes "0"; further down only Yes or
                    // YES disables the user, so any other text, "1" included, gives 0.
                    if (oDsData.Tables[0].Columns.Contains("USERDISABLED") && oDsData.Tables[0].Rows[i]["USERDISABLED"].ToString().Trim().Length > 0) sUserDisabled = oDsData.Tables[0].Rows[i]["USERDISABLED"].ToString(); else sUserDisabled = "0";
                    if (oDsData.Tables[0].Columns.Contains("POP_MSG")) sPopMsg = oDsData.Tables[0].Rows[i]["POP_MSG"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("MESSAGE_TO_POP")) sMessageToPop = oDsData.Tables[0].Rows[i]["MESSAGE_TO_POP"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SIGN_FILE_ID")) sSignFile = oDsData.Tables[0].Rows[i]["SIGN_FILE_ID"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_WRENCH_ENTERPRISE")) sShowWrenchEnterprise = oDsData.Tables[0].Rows[i]["SHOW_WRENCH_ENTERPRISE"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_PERSONAL_FOLDER")) sShowPersonalFolder = oDsData.Tables[0].Rows[i]["SHOW_PERSONAL_FOLDER"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_WS")) sShowWS = oDsData.Tables[0].Rows[i]["SHOW_WS"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_TRANSMITTAL")) sShowTransmittal = oDsData.Tables[0].Rows[i]["SHOW_TRANSMITTAL"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_DOC_SEARCH")) sShowDocSearch = oDsData.Tables[0].Rows[i]["SHOW_DOC_SEARCH"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_PART_SEARCH")) sShowPartSearch = oDsData.Tables[0].Rows[i]["SHOW_PART_SEARCH"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_BOM_SEARCH")) sShowBomSearch = oDsData.Tables[0].Rows[i]["SHOW_BOM_SEARCH"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_DASH_BOARD")) sShowDashBoard = oDsData.Tables[0].Rows[i]["SHOW_DASH_BOARD"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_CUSTOM_REPORT")) sShowCustReports = oDsData.Tables[0].Rows[i]["SHOW_CUSTOM_REPORT"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_CONTROL_PANEL")) sShowControlPanel = oDsData.Tables[0].Rows[i]["SHOW_CONTROL_PANEL"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_GENEALOGY")) sShowGenealogy = oDsData.Tables[0].Rows[i]["SHOW_GENEALOGY"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("SHOW_UTILITIES")) sShowUtilities = oDsData.Tables[0].Rows[i]["SHOW_UTILITIES"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("WINDOWS_USER_NAME")) sAuthUserName = oDsData.Tables[0].Rows[i]["WINDOWS_USER_NAME"].ToString();
                    if (oDsData.Tables[0].Columns.Contains("DOMAIN_MACID")) sAuthMacaddress = oDsData.Tables[0].Rows[i]["DOMAIN_MACID"].ToString();

                    // Each flag is tri-state: exactly Yes or YES gives 1, No or NO gives 0, and
                    // any other text, for example "yes" or "Y", leaves -1. The update skips a
                    // column at -1, and the insert replaces -1 with a default.
                    if (sDenyExtMail.Equals("Yes") || sDenyExtMail.Equals("YES")) nDenyExtMail = 1;
                    else if (sDenyExtMail.Equals("No") || sDenyExtMail.Equals("NO")) nDenyExtMail = 0;

                    if (sDenyExtSMS.Equals("Yes") || sDenyExtSMS.Equals("YES")) nDenySms = 1;
                    else if (sDenyExtSMS.Equals("No") || sDenyExtSMS.Equals("NO")) nDenySms = 0;

                    if (sDenyExtURL.Equals("Yes") || sDenyExtURL.Equals("YES")) nDenyExtUrl = 1;
                    else if (sDenyExtURL.Equals("No") || sDenyExtURL.Equals("NO")) nDenyExtUrl = 0;

                    if (sIsVipUser.Equals("Yes") || sIsVipUser.Equals("YES")) nIsVipUser = 1;
                    else if (sIsVipUser.Equals("No") || sIsVipUser.Equals("NO")) nIsVipUser = 0;

                    if (sEnableProjSec.Equals("Yes") || sEnableProjSec.Equals("YES")) nEnableProjSec = 1;
                    else if (sEnableProjSec.Equals("No") || sEnableProjSec.Equals("NO")) nEnableProjSec = 0;

                    if (sShowPersonalFolderOnly.Equals("Yes") || sShowPersonalFolderOnly.Equals("YES")) nShowPersonalFolderOnly = 1;
                    else if (sShowPersonalFolderOnly.Equals("No") || sShowPersonalFolderOnly.Equals("NO")) nShowPersonalFolderOnly = 0;

                    if (sLogOnDefSvrOnly.Equals("Yes") || sLogOnDefSvrOnly.Equals("YES")) nLogOnDefSvrOnly = 1;
                    else if (sLogOnDefSvrOnly.Equals("No") || sLogOnDefSvrOnly.Equals("NO")) nLogOnDefSvrOnly = 0;

                    // Project-independent documents are honored only when project security is Yes
                    // or YES. In every other case, blank included, the value is forced to 0, and
                    // the update then writes 0 for that column even when its own cell said Yes.
                    if (sEnableProjSec.Equals("Yes") || sEnableProjSec.Equals("YES"))
                    {
                        if (sShowProjIndepDocs.Equals("Yes") || sShowProjIndepDocs.Equals("YES")) nShowProjIndepDocs = 1;
                        else if (sShowProjIndepDocs.Equals("No") || sShowProjIndepDocs.Equals("NO")) nShowProjIndepDocs = 0;
                    }
                    else { nShowProjIndepDocs = 0; }
                    if (sUserDisabled.Equals("Yes") || sUserDisabled.Equals("YES"))
                    {
                        nUserDisabled = 1;
                    }
                    else nUserDisabled = 0;

                    if (sPopMsg.Equals("Yes") || sPopMsg.Equals("YES")) nPopMsg = 1;
                    else if (sPopMsg.Equals("No") || sPopMsg.Equals("NO")) nPopMsg = 0;

                    if (sShowWrenchEnterprise.Equals("Yes") || sShowWrenchEnterprise.Equals("YES")) nShowWrenchEnterprise = 1;
                    else if (sShowWrenchEnterprise.Equals("No") || sShowWrenchEnterprise.Equals("NO")) nShowWrenchEnterprise = 0;

                    if (sShowPersonalFolder.Equals("Yes") || sShowPersonalFolder.Equals("YES")) nShowPersonalFolder = 1;
                    else if (sShowPersonalFolder.Equals("No") || sShowPersonalFolder.Equals("NO")) nShowPersonalFolder = 0;

                    if (sShowTransmittal.Equals("Yes") || sShowTransmittal.Equals("YES")) nShowTransmittal = 1;
                    else if (sShowTransmittal.Equals("No") || sShowTransmittal.Equals("NO")) nShowTransmittal = 0;

                    if (sShowWS.Equals("Yes") || sShowWS.Equals("YES")) nShowWS = 1;
                    else if (sShowWS.Equals("No") || sShowWS.Equals("NO")) nShowWS = 0;

                    if (sShowDocSearch.Equals("Yes") || sShowDocSearch.Equals("YES")) nShowDocSearch = 1;
                    else if (sShowDocSearch.Equals("No") || sShowDocSearch.Equals("NO")) nShowDocSearch = 0;

                    if (sShowPartSearch.Equals("Yes") || sShowPartSearch.Equals("YES")) nShowPartSearch = 1;
                    else if (sShowPartSearch.Equals("No") || sShowPartSearch.Equals("NO")) nShowPartSearch = 0;

                    if (sShowBomSearch.Equals("Yes") || sShowBomSearch.Equals("YES")) nShowBomSearch = 1;
                    else if (sShowBomSearch.Equals("No") || sShowBomSearch.Equals("NO")) nShowBomSearch = 0;

                    if (sShowDashBoard.Equals("Yes") || sShowDashBoard.Equals("YES")) nShowDashBoard = 1;
                    else if (sShowDashBoard.Equals("No") || sShowDashBoard.Equals("NO")) nShowDashBoard = 0;

                    if (sShowCustReports.Equals("Yes") || sShowCustReports.Equals("YES")) nShowCustReport = 1;
                    else if (sShowCustReports.Equals("No") || sShowCustReports.Equals("NO")) nShowCustReport = 0;

                    if (sShowControlPanel.Equals("Yes") || sShowControlPanel.Equals("YES")) nShowControlPanel = 1;
                    else if (sShowControlPanel.Equals("No") || sShowControlPanel.Equals("NO")) nShowControlPanel = 0;

                    if (sShowGenealogy.Equals("Yes") || sShowGenealogy.Equals("YES")) nShowGenealogy = 1;
                    else if (sShowGenealogy.Equals("No") || sShowGenealogy.Equals("NO")) nShowGenealogy = 0;

                    if (sShowUtilities.Equals("Yes") || sShowUtilities.Equals("YES")) nShowUtilities = 1;
                    else if (sShowUtilities.Equals("No") || sShowUtilities.Equals("NO")) nShowUtilities = 0;

                    // LOGIN_ID is read again here, after the name fallback above has already used
                    // it; zero, blank or negative means a new user.
                    decId = oTools.ConvertToInt(oDsData.Tables[0].Rows[i]["LOGIN_ID"].ToString());
                    if (decId <= 0)
                    {
                        // A new id is taken from the NEXT_LOGIN_ID counter and written back into
                        // the row, so the second pass uses it as the OBJECT_ID of the user's
                        // custom properties. The return value isn't checked; any error text goes
                        // only into sIdErr.
                        oTools.GetNextID("NEXT_LOGIN_ID", "SYS_COUNTERS", ref decLogId, ref sIdErr);
                        oDsData.Tables[0].Rows[i]["LOGIN_ID"] = decLogId;
                    }
                    else
                    {
                        // An existing id is kept as is and used in link rows; the UPDATE itself is
                        // matched by LOGIN_NAME, so here the id only selects the path.
                        nSetIndex = 1;
                        decLogId = decId;
                    }
                    // A date cell is parsed in the current culture first. If that fails, the first
                    // two '/' parts are swapped and parsing is retried, then the same with '-'.
                    // For example, parts 25, 03 and a year fail under a month-first culture and
                    // parse after the swap as month 03, day 25. If every attempt fails, the format
                    // or index exception ends the whole import in the outer catch.
                    if (!sValidFrom.Trim().Equals(string.Empty))
                    {
                        try
                        {
                            sValidFrom = Convert.ToDateTime(sValidFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                            sValidFrom = Convert.ToDateTime(sValidFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                            sValidFrom = Convert.ToDateTime(sValidFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                        }
                        catch (Exception)
                        {
                            try
                            {
                                string[] words = sValidFrom.Split('/');
                                sValidFrom = words[1] + "/" + words[0] + "/" + words[2];
                                sValidFrom = Convert.ToDateTime(sValidFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                            }
                            catch (Exception)
                            {
                                string[] words = sValidFrom.Split('-');
                                sValidFrom = words[1] + "-" + words[0] + "-" + words[2];
                                sValidFrom = Convert.ToDateTime(sValidFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                            }
                        }
                    }
                    else sValidFrom = "NULL";
                    // sValidTo follows the same parse order. A blank value becomes the text NULL,
                    // as for sValidFrom, which the update branch reads as "leave as stored" and
                    // the insert branch as SQL NULL.
                    if (!sValidTo.Trim().Equals(string.Empty))
                    {
                        try
                        {
                            sValidTo = Convert.ToDateTime(sValidTo).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                            sValidTo = Convert.ToDateTime(sValidTo).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                        }
                        catch (Exception)
                        {
                            try
                            {
                                string[] words = sValidTo.Split('/');
                                sValidTo = words[1] + "/" + words[0] + "/" + words[2];
                                sValidTo = Convert.ToDateTime(sValidTo).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                            }
                            catch (Exception)
                            {
                                string[] words = sValidTo.Split('-');
                                sValidTo = words[1] + "-" + words[0] + "-" + words[2];
                                sValidTo = Convert.ToDateTime(sValidTo).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                            }
                        }
                    }
                    else sValidTo = "NULL";
                    // WITH_VALID_FROM is normalized the same way and has the same NULL fallback
                    // for a blank cell.
                    if (!sWithValidFrom.Trim().Equals(string.Empty))
                    {
                        try
                        {
                            sWithValidFrom = Convert.ToDateTime(sWithValidFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                        }
                        catch (Exception)
                        {
                            try
                            {
                                string[] words = sWithValidFrom.Split('/');
                                sWithValidFrom = words[1] + "/" + words[0] + "/" + words[2];
                                sWithValidFrom = Convert.ToDateTime(sWithValidFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));

                            }
                            catch (Exception)
                            {
                                string[] words = sWithValidFrom.Split('-');
                                sWithValidFrom = words[1] + "-" + words[0] + "-" + words[2];
                                sWithValidFrom = Convert.ToDateTime(sWithValidFrom).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));

                            }

                        }
                    }
                    else sWithValidFrom = "NULL";
                    // The signature file is stored only when SIGN_FILE_ID holds text, and that
                    // cell text is passed to Add_File. Add_File's result isn't checked, the user
                    // is saved either way, and only an id greater than 0 is written later.
                    nSignFileId = -1;
                    if (sSignFile.Length > 0)
                        nRet = Files.Add_File(ref nSignFileId, sSignFile, ref sErr1, Shared.NucleusEnumerators.Document.DocumentType.Other_Document);
                    switch (sOriginCode)
                    {
                        case "Customer":
                            sOriginType = "C"; break;
                        case "Vendor":
                            sOriginType = "V"; break;
                        case "Internal":
                            sOriginType = "I"; break;
                        case "Other Unit":
                            sOriginType = "O"; break;
                        default: break;
                    }
                    if (sOriginCode.Equals(string.Empty)) sOriginType = "I";
                    // A non-blank ORIGIN_ID cell supplied by the caller is kept, and that value is
                    // what the second pass matches custom fields against; otherwise the derived
                    // letter is stored. An unmatched origin text therefore leaves the cell blank,
                    // and that user gets no custom properties.
                    if (oDsData.Tables[0].Rows[i]["ORIGIN_ID"].ToString().Trim().Length == 0) oDsData.Tables[0].Rows[i]["ORIGIN_ID"] = sOriginType;
                    // A GROUP_ID cell takes precedence over GROUP_CODE; GROUP_CODE is treated as
                    // the group's description and looked up to find its code.
                    if (oDsData.Tables[0].Rows[i]["GROUP_ID"].ToString().Trim().Length > 0) sGroupId = oDsData.Tables[0].Rows[i]["GROUP_ID"].ToString();
                    if (sGroupId.Equals(string.Empty) && !sGroupCode.Equals(string.Empty))
                    {
                        arrData = new string[1];
                        //Getting Group Code
                        arrData[0] = "*, SELECT GROUP_CODE " + " FROM USER_GROUP_MSTR WHERE GROUP_DESC =  N'" + oTools.CompileSQL(sGroupCode) + "'";
                        nRet = oTools.GetData(oTools.Native, arrData, ref odsGroup, ref sLookupErr);
                        // Only a result of -1 counts as a lookup failure here, and only the first
                        // matching row is used. When nothing matches, sGroupId stays empty and no
                        // group link is written. sGroupId later goes through Convert.ToInt32, so
                        // non-numeric text would throw into the outer catch.
                        if (nRet != -1 && odsGroup != null && odsGroup.Tables.Count > 0 && odsGroup.Tables[0].Rows.Count > 0)
                        {
                            sGroupId = odsGroup.Tables[0].Rows[0]["GROUP_CODE"].ToString();
                        }
                    }
                    // The same CALENDAR_ID cell supplies both the id and sCalendar, so the name
                    // lookup runs only when the cell is non-blank but converts to 0 or less.
                    if (oDsData.Tables[0].Rows[i]["CALENDAR_ID"].ToString().Trim().Length > 0) decCalendarId = oTools.ConvertToInt(oDsData.Tables[0].Rows[i]["CALENDAR_ID"].ToString());
                    if (decCalendarId <= 0 && !sCalendar.Equals(string.Empty))
                    {
                        arrData = new string[1];
                        arrData[0] = "*, SELECT CALENDAR_ID" + " FROM  CALENDAR_MASTER WHERE  CALENDAR_NAME =   N'" + oTools.CompileSQL(sCalendar) + "'";
                        nRet = oTools.GetData(oTools.Native, arrData, ref odsCalendar, ref sLookupErr);
                        if (nRet != -1 && odsCalendar != null && odsCalendar.Tables.Count > 0 && odsCalendar.Tables[0].Rows.Count > 0)
                        {
                            // TryParse sets decCalendarId to 0 when the stored id isn't a number,
                            // and the insert then stores NULL for it.
                            Int32.TryParse(odsCalendar.Tables[0].Rows[0]["CALENDAR_ID"].ToString(), out decCalendarId);
                        }
                    }

                    // Servers are resolved in this order: a non-blank SERVER_ID cell, else the
                    // value chosen above, else a SERVER_MST lookup by the DEFAULT_SERVER_ID
                    // description. When DEFAULT_SERVER_ID is present but blank and SERVER_ID is
                    // blank, decServerId stays -1, which the update skips and the insert stores as
                    // NULL.
                    if (oDsData.Tables[0].Rows[i]["SERVER_ID"].ToString().Trim().Length > 0) decServerId = oTools.ConvertToInt(oDsData.Tables[0].Rows[i]["SERVER_ID"].ToString());
                    if (decServerId <= 0 && !sDefaultServer.Equals(string.Empty))
                    {
                        arrData = new string[1];
                        arrData[0] = "*, SELECT SERVER_ID" + " FROM   SERVER_MST WHERE  SERVER_DESC =  N'" + oTools.CompileSQL(sDefaultServer) + "'";
                        nRet = oTools.GetData(oTools.Native, arrData, ref odsServer, ref sLookupErr);
                        if (nRet != -1 && odsServer != null && odsServer.Tables.Count > 0 && odsServer.Tables[0].Rows.Count > 0)
                        {
                            Int32.TryParse(odsServer.Tables[0].Rows[0]["SERVER_ID"].ToString(), out decServerId);
                        }
                    }

                    // sCreatedOn is fetched for every row, although only the insert uses it. A
                    // GetDate result below 1 throws with its message, which the outer catch copies
                    // to sErr, and no further rows are processed.
                    string sCreatedOn = string.Empty;
                    if (oTools.GetDate(ref sCreatedOn, ref sErr) < 1) throw new Exception(sErr);
                    string sQuery = string.Empty;
                    nRet = -1;
                    // The update builds its SET list from pieces that each end with a comma. The
                    // fixed LAST_EDITED_BY, LAST_EDITED_ON and SRV_ID assignments come last
                    // without one, so any mix of optional pieces still gives valid syntax.
                    if (nSetIndex == 1)
                    {
                        //User id exist so update
                        sQuery = " UPDATE USER_MSTR SET";
                        // USER_NAME and AD_USER_NAME are set together, and only when a user name
                        // was supplied, because the login-name fallback above applies only to new
                        // rows.
                        if (!sUpdatedName.Equals(string.Empty)) sQuery = sQuery + " USER_NAME  =  N'" + oTools.CompileSQL(sUpdatedName) + "', AD_USER_NAME =  N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',";
                        if (!sDomainName.Equals(string.Empty)) sQuery = sQuery + " AD_DOMAIN_NAME  =  N'" + oTools.CompileSQL(sDomainName) + "',";
                        if (!sInitial.Equals(string.Empty)) sQuery = sQuery + " INITIAL  =  N'" + oTools.CompileSQL(sInitial) + "',";
                        if (!sAdd1.Equals(string.Empty)) sQuery = sQuery + " ADD1  =  N'" + oTools.CompileSQL(sAdd1) + "',";
                        if (!sAdd2.Equals(string.Empty)) sQuery = sQuery + " ADD2  =  N'" + oTools.CompileSQL(sAdd2) + "',";
                        if (!sAdd3.Equals(string.Empty)) sQuery = sQuery + " ADD3  =  N'" + oTools.CompileSQL(sAdd3) + "',";
                        if (!sAdd4.Equals(string.Empty)) sQuery = sQuery + " ADD4  =  N'" + oTools.CompileSQL(sAdd4) + "',";
                        if (!sStaffCode.Equals(string.Empty)) sQuery = sQuery + " STAFF_CODE  =  N'" + oTools.CompileSQL(sStaffCode) + "',";
                        if (!sCity.Equals(string.Empty)) sQuery = sQuery + " CITY  =  N'" + oTools.CompileSQL(sCity) + "',";
                        // A blank or missing cell leaves its column as stored.
                        if (!sPersonalChkOutPath.Equals(string.Empty)) sQuery = sQuery + " DEFAULT_CHECK_OUT_PATH  =  N'" + oTools.CompileSQL(sPersonalChkOutPath) + "',";
                        if (!sDesg.Equals(string.Empty)) sQuery = sQuery + " DESIGNATION  =  N'" + oTools.CompileSQL(sDesg) + "',";
                        if (!sNationality.Equals(string.Empty)) sQuery = sQuery + " NATIONALITY  =  N'" + oTools.CompileSQL(sNationality) + "',";
                        if (!sOriginName.Equals(string.Empty)) sQuery = sQuery + " DISPLN_CODE  =  N'" + oTools.CompileSQL(sOriginName) + "',";
                        if (nOriginId > 0) sQuery = sQuery + " ORIGIN_ID  = " + nOriginId.ToString() + ",";
                        if (!sOriginType.Equals(string.Empty)) sQuery = sQuery + " ORIGIN_CODE  =  N'" + oTools.CompileSQL(sOriginType) + "',";
                        if (!sExMailId.Equals(string.Empty)) sQuery = sQuery + " EXT_MAIL_ID  =  N'" + oTools.CompileSQL(sExMailId) + "',";
                        if (!sMobile.Equals(string.Empty)) sQuery = sQuery + " MOBILE_NO  =  N'" + oTools.CompileSQL(sMobile) + "',";
                        if (!sCountryCd.Equals(string.Empty)) sQuery = sQuery + " COUNTRY_CODE  =  N'" + oTools.CompileSQL(sCountryCd) + "',";
                        // MOBILE holds the country code followed by the number with no separator;
                        // for example, country code 44 and mobile 7000 give 447000. It is written
                        // when either part is present.
                        if (!sMobile.Equals(string.Empty) || !sCountryCd.Equals(string.Empty)) sQuery = sQuery + " MOBILE  =  N'" + oTools.CompileSQL(sCountryCd) + oTools.CompileSQL(sMobile) + "',";
                        if (!sPhone.Equals(string.Empty)) sQuery = sQuery + " PHONE  =  N'" + oTools.CompileSQL(sPhone) + "',";
                        if (!sPin.Equals(string.Empty)) sQuery = sQuery + " PIN  =  N'" + oTools.CompileSQL(sPin) + "',";
                        if (!sFax.Equals(string.Empty)) sQuery = sQuery + " FAX  =  N'" + oTools.CompileSQL(sFax) + "',";
                        // On update the validity dates are written as en-US "dd/MMM/yyyy", which
                        // drops the time part; the insert keeps the time with "hh:mm tt". The
                        // named month leaves no day/month ambiguity in the text.
                        if (!sValidFrom.Equals("NULL")) sQuery = sQuery + " VALID_FROM  =  N'" + Convert.ToDateTime(sValidFrom).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US")) + "',";
                        if (!sValidTo.Equals("NULL")) sQuery = sQuery + " VALID_TO  =  N'" + Convert.ToDateTime(sValidTo).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US")) + "',";
                        if (!sWithValidFrom.Equals("NULL")) sQuery = sQuery + " WITH_VALID_FROM  =  N'" + Convert.ToDateTime(sWithValidFrom).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US")) + "',";
                        // For each flag, -1 leaves the column as stored, so a blank cell never
                        // clears a setting on update.
                        if (!(nDenyExtMail == -1))
                        {
                            sQuery = sQuery + " DENY_EXT_MAIL  = " + nDenyExtMail.ToString() + ",";
                        }
                        if (!(nDenySms == -1))
                        {
                            sQuery = sQuery + " DENY_SMS  = " + nDenySms.ToString() + ",";
                        }
                        if (!(nDenyExtUrl == -1))
                        {
                            sQuery = sQuery + " DENY_EXT_URL_ACCESS  = " + nDenyExtUrl.ToString() + ",";
                        }
                        if (!(nEnableProjSec == -1)) sQuery = sQuery + " ENABLE_PROJ_SECURITY  = " + nEnableProjSec.ToString() + ",";
                        if (nEnableProjSec == 1)
                        {
                            if (!(nShowProjIndepDocs == -1)) sQuery = sQuery + " SHOW_PROJ_INDEPENDENT_DOCS  = " + nShowProjIndepDocs.ToString() + ",";
                        }
                        else
                            sQuery = sQuery + " SHOW_PROJ_INDEPENDENT_DOCS  = 0,";
                        // USERDISABLED is always written on update: Yes or YES sets 1 and anything
                        // else, blank included, sets 0, so an update row without that value marks
                        // the user enabled.
                        if (nUserDisabled == 1)
                        {
                            sQuery = sQuery + " USERDISABLED  = " + nUserDisabled.ToString() + ",";
                        }
                        else
                            sQuery = sQuery + " USERDISABLED  = 0,";
                        if (!(nPopMsg == -1)) sQuery = sQuery + " POP_MSG  = " + nPopMsg.ToString() + ",";
                        if (!(nShowWrenchEnterprise == -1)) sQuery = sQuery + " SHOW_WRENCH_ENTERPRISE  = " + nShowWrenchEnterprise.ToString() + ",";
                        if (!(nShowPersonalFolder == -1)) sQuery = sQuery + " SHOW_PERSONAL_FOLDER  = " + nShowPersonalFolder.ToString() + ",";
                        if (!(nShowWS == -1)) sQuery = sQuery + " SHOW_WS  = " + nShowWS.ToString() + ",";
                        if (!(nShowTransmittal == -1)) sQuery = sQuery + " SHOW_TRANSMITTAL  = " + nShowTransmittal.ToString() + ",";
                        if (!(nShowDocSearch == -1)) sQuery = sQuery + " SHOW_DOC_SEARCH  = " + nShowDocSearch.ToString() + ",";
                        if (!(nShowPartSearch == -1)) sQuery = sQuery + " SHOW_PART_SEARCH  = " + nShowPartSearch.ToString() + ",";
                        if (!(nShowBomSearch == -1)) sQuery = sQuery + " SHOW_BOM_SEARCH  = " + nShowBomSearch.ToString() + ",";
                        if (!(nShowDashBoard == -1)) sQuery = sQuery + " SHOW_DASH_BOARD  = " + nShowDashBoard.ToString() + ",";
                        if (!(nShowCustReport == -1)) sQuery = sQuery + " SHOW_CUSTOM_REPORT  = " + nShowCustReport.ToString() + ",";
                        if (!(nShowControlPanel == -1)) sQuery = sQuery + " SHOW_CONTROL_PANEL  = " + nShowControlPanel.ToString() + ",";
                        if (!(nShowGenealogy == -1)) sQuery = sQuery + " SHOW_GENEALOGY  = " + nShowGenealogy.ToString() + ",";
                        if (!(nShowUtilities == -1)) sQuery = sQuery + " SHOW_UTILITIES  = " + nShowUtilities.ToString() + ",";
                        if (sMessageToPop.Trim().Length > 0) sQuery = sQuery + " MESSAGE_TO_POP  =  N'" + oTools.CompileSQL(sMessageToPop) + "',";
                        if (nSignFileId > 0) sQuery = sQuery + " SIGN_FILE_ID  =  N'" + nSignFileId.ToString() + "',";
                        if (!(nIsVipUser == -1)) sQuery = sQuery + " IS_VIP_USER  = " + nIsVipUser.ToString() + ",";
                        if (!(nLogOnDefSvrOnly == -1)) sQuery = sQuery + " LOG_ON_DEF_SVR_ONLY  = " + nLogOnDefSvrOnly.ToString() + ",";
                        if (!(nShowPersonalFolderOnly == -1)) sQuery = sQuery + " SHOW_PERSONAL_FOLDER_ONLY  = " + nShowPersonalFolderOnly.ToString() + ",";
                        // Calendar and server ids are written only when positive, so a failed
                        // lookup keeps the stored values.
                        if (decCalendarId > 0) sQuery = sQuery + " CALENDAR_ID  = " + decCalendarId.ToString() + ",";
                        if (decServerId > 0) sQuery = sQuery + " DEFAULT_SERVER_ID  = " + decServerId.ToString() + ",";
                        // LAST_EDITED_ON takes the formatted sDate and SRV_ID takes the current
                        // server. The WHERE clause matches the upper-case login name, so a
                        // positive LOGIN_ID whose login name is not in USER_MSTR updates no row.
                        sQuery = sQuery + "LAST_EDITED_BY =  N'" + oTools.CompileSQL(oTools.LoginName) + "',LAST_EDITED_ON =  N'" + sDate + "',SRV_ID = " + oTools.ServerID.ToString() + "  WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'";
                        arrErrList.Add(sQuery);

                        // On update the user is added to the group only when not yet linked, and
                        // no IS_PRIMARY value is set; the insert branch sets IS_PRIMARY to 1.
                        if (!sGroupId.Equals(string.Empty))
                        {
                            sQuery = "IF NOT EXISTS (SELECT * FROM USERS_IN_GROUP WHERE GROUP_CODE=" + Convert.ToInt32(sGroupId).ToString() + " AND  LOGIN_NAME= N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "')     INSERT INTO USERS_IN_GROUP (GROUP_CODE,USER_ID,LOGIN_NAME) VALUES (" + Convert.ToInt32(sGroupId).ToString() + "," + decLogId.ToString() + ", N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "')";
                            arrErrList.Add(sQuery);
                            // When oTools.IntegrateWrenchDrive is 1, the security flag is raised
                            // at once, ahead of this row's batch, and doesn't depend on the batch
                            // result.
                            if (oTools.IntegrateWrenchDrive == 1) oTools.oIShowObj.CreateWrenchDriveSecurityFlag(-1, Shared.NucleusEnumerators.Nucleus_Objects.Users, -1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.AddUser, sLoginName, "User added to group.");
                        }

                        // An authentication row is added only when both WINDOWS_USER_NAME and
                        // DOMAIN_MACID are given. Its id is fetched from the
                        // NEXT_USER_AUTHENTICATION_ID counter before the existence check runs in
                        // SQL.
                        if (sAuthUserName.Length > 0 && sAuthMacaddress.Length > 0)
                        {
                            if (oTools.GetNextID("NEXT_USER_AUTHENTICATION_ID", "COUNTERS_MASTER", ref nAuthId, ref sErr1) == 1)
                                sQuery = "IF NOT EXISTS(SELECT * FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(sLoginName.ToUpper()) + " ' AND DOMAIN_MACID =  N'" + oTools.CompileSQL(sAuthMacaddress) + "  ' AND WINDOWS_USER_NAME =  N'" + oTools.CompileSQL(sAuthUserName.ToUpper()) + " ') \r\n                                            BEGIN \r\n                                            INSERT INTO USER_AUTHENTICATION_DETAILS (LOGIN_NAME,WINDOWS_USER_NAME,DOMAIN_MACID,USER_ID,USER_AUTHENTICATION_ID) \r\n                                            VALUES ( \r\n                                             N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "', \r\n                                             N'" + oTools.CompileSQL(sAuthUserName.ToUpper()) + " ', \r\n                                             N'" + oTools.CompileSQL(sAuthMacaddress) + "'," + decLogId.ToString() + "," + nAuthId.ToString() + ")\r\n                                            END                                            \r\n                                        ";
                            arrErrList.Add(sQuery);
                        }
                    }
                    else
                    {
                        //New User so insert
                        if (nDenyExtMail == -1) nDenyExtMail = 0;
                        // For a new user, every flag still at -1 gets a default before the INSERT
                        // is built: these settings default to 0, the SHOW_ flags default to 1
                        // further down, and a server id of 0 is stored as NULL.
                        if (nDenySms == -1) nDenySms = 0;
                        if (nDenyExtUrl == -1) nDenyExtUrl = 0;
                        if (nIsVipUser == -1) nIsVipUser = 0;
                        if (nEnableProjSec == -1) nEnableProjSec = 0;
                        if (nShowPersonalFolderOnly == -1) nShowPersonalFolderOnly = 0;
                        if (nLogOnDefSvrOnly == -1) nLogOnDefSvrOnly = 0;
                        if (decServerId == -1) decServerId = 0;
                        // With an external mail address and no password, a temporary password is
                        // made from the first 8 characters of Path.GetRandomFileName, which come
                        // before its dot. It is encrypted into sPwdEncrypted and later mailed in
                        // plain form. A supplied password has each dot replaced by a, so ab.cd is
                        // stored and mailed as abacd. With neither, sPwdEncrypted stays empty.
                        if (sExMailId.ToString().Length > 0 && sPassword == "")
                        {
                            bTempPassword = true;
                            sPassword = Path.GetRandomFileName();
                            sPassword = sPassword.Substring(0, 8);
                            if (sPassword.Contains("."))
                            {
                                sPassword = sPassword.Replace(".", "a");
                            }
                            // Encrypt_String's result isn't checked; any error text it leaves in
                            // sErr is cleared before the batch runs.
                            nRet = Shared.Cryptography.Encrypt_String(sPassword.ToString().Trim(), ref sPwdEncrypted, ref sErr);
                        }
                        else if (sPassword.Length > 0)
                        {
                            if (sPassword.Contains("."))
                            {
                                sPassword = sPassword.Replace(".", "a");
                            }
                            nRet = Shared.Cryptography.Encrypt_String(sPassword.ToString().Trim(), ref sPwdEncrypted, ref sErr);
                        }
                        // Both branches put the same encrypted text into PASSWORD and
                        // TEMP_PASSWORD and differ only in the order those two columns are listed,
                        // so the stored row is the same either way. The prefix ends after
                        // STAFF_CODE; the 23 values that follow are appended one by one below and
                        // must keep the column-list order.
                        if (bTempPassword)
                        {
                            sQuery = "INSERT INTO USER_MSTR( LOGIN_ID" + ", LOGIN_NAME" + ", USER_NAME" + ", AD_DOMAIN_NAME" + ", AD_USER_NAME" + ", ADD1 " + " , ADD2 " + " , ADD3 " + " , ADD4 " + " , CITY " + " , DEFAULT_CHECK_OUT_PATH " + " , DENY_EXT_MAIL " + " , DENY_EXT_URL_ACCESS " + " , DESIGNATION" + ", DISPLN_CODE" + ", ORIGIN_ID" + ", ENABLE_PROJ_SECURITY " + " , EXT_MAIL_ID " + " , TEMP_PASSWORD " + ", PASSWORD " + ", FAX " + " , INITIAL " + " , IS_VIP_USER " + " , LAST_EDITED_BY " + " , LAST_EDITED_ON " + " ,PWD_LAST_EDITED_ON" + ", LOG_ON_DEF_SVR_ONLY " + ", MOBILE " + " ,COUNTRY_CODE,MOBILE_NO" + ", NATIONALITY " + " , ORIGIN_CODE" + ", PHONE " + " , PIN " + " , CREATED_BY " + " , CREATED_ON " + " , SHOW_PERSONAL_FOLDER_ONLY " + " , SRV_ID " + " , STAFF_CODE " + " , VALID_FROM " + " , VALID_TO" + "," + "  WITH_VALID_FROM " + ", CALENDAR_ID" + ",SHOW_PROJ_INDEPENDENT_DOCS" + ",POP_MSG" + ",MESSAGE_TO_POP" + ",SIGN_FILE_ID" + ", SHOW_WRENCH_ENTERPRISE" + ",SHOW_PERSONAL_FOLDER" + ",SHOW_WS" + "\t,SHOW_TRANSMITTAL" + ",SHOW_DOC_SEARCH " + ",SHOW_PART_SEARCH" + ",SHOW_BOM_SEARCH" + ",SHOW_DASH_BOARD" + "\t,SHOW_CUSTOM_REPORT" + ",SHOW_CONTROL_PANEL" + " , SHOW_GENEALOGY" + " , SHOW_UTILITIES" + ", USERDISABLED" + ", DEFAULT_SERVER_ID" + ",DENY_SMS" + " ) VALUES (" + decLogId.ToString() + ", N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "', N'" + oTools.CompileSQL(sUpdatedName) + "', N'" + oTools.CompileSQL(sDomainName) + "', N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "', N'" + oTools.CompileSQL(sAdd1) + "', N'" + oTools.CompileSQL(sAdd2) + "', N'" + oTools.CompileSQL(sAdd3) + "', N'" + oTools.CompileSQL(sAdd4) + "', N'" + oTools.CompileSQL(sCity) + "', N'" + oTools.CompileSQL(sPersonalChkOutPath) + "'," + nDenyExtMail.ToString() + "," + nDenyExtUrl.ToString() + ", N'" + oTools.CompileSQL(sDesg) + "', N'" + oTools.CompileSQL(sOriginName) + "'," + nOriginId.ToString() + "," + nEnableProjSec.ToString() + ", N'" + oTools.CompileSQL(sExMailId) + "', N'" + sPwdEncrypted + "', N'" + sPwdEncrypted + "', N'" + oTools.CompileSQL(sFax) + "', N'" + oTools.CompileSQL(sInitial) + "'," + nIsVipUser.ToString() + ", N'" + oTools.CompileSQL(oTools.LoginName) + "', N'" + sDate + "', N'" + Convert.ToDateTime(sDate).ToString("yyyy/MMM/dd", CultureInfo.CreateSpecificCulture("en-US")) + "'," + nLogOnDefSvrOnly.ToString() + ", N'" + oTools.CompileSQL(sCountryCd) + oTools.CompileSQL(sMobile) + "', N'" + oTools.CompileSQL(sCountryCd) + "', N'" + oTools.CompileSQL(sMobile) + "', N'" + oTools.CompileSQL(sNationality) + "', N'" + oTools.CompileSQL(sOriginType) + "', N'" + oTools.CompileSQL(sPhone) + "', N'" + oTools.CompileSQL(sPin) + "', N'" + oTools.CompileSQL(oTools.LoginName) + "', N'" + sCreatedOn + "'," + nShowPersonalFolderOnly.ToString() + "," + oTools.ServerID.ToString() + ", N'" + oTools.CompileSQL(sStaffCode) + "',";
                        }
                        else
                        {
                            sQuery = "INSERT INTO USER_MSTR( LOGIN_ID" + ", LOGIN_NAME" + ", USER_NAME" + ", AD_DOMAIN_NAME" + ", AD_USER_NAME" + ", ADD1 " + " , ADD2 " + " , ADD3 " + " , ADD4 " + " , CITY " + " , DEFAULT_CHECK_OUT_PATH " + " , DENY_EXT_MAIL " + " , DENY_EXT_URL_ACCESS " + " , DESIGNATION" + ", DISPLN_CODE" + ", ORIGIN_ID" + ", ENABLE_PROJ_SECURITY " + " , EXT_MAIL_ID " + " , PASSWORD " + ", TEMP_PASSWORD " + ", FAX " + " , INITIAL " + " , IS_VIP_USER " + " , LAST_EDITED_BY " + " , LAST_EDITED_ON " + " ,PWD_LAST_EDITED_ON" + ", LOG_ON_DEF_SVR_ONLY " + ", MOBILE " + " ,COUNTRY_CODE,MOBILE_NO" + ", NATIONALITY " + " , ORIGIN_CODE" + ", PHONE " + " , PIN " + " , CREATED_BY " + " , CREATED_ON " + " , SHOW_PERSONAL_FOLDER_ONLY " + " , SRV_ID " + " , STAFF_CODE " + " , VALID_FROM " + " , VALID_TO" + "," + "  WITH_VALID_FROM " + ", CALENDAR_ID" + ",SHOW_PROJ_INDEPENDENT_DOCS" + ",POP_MSG" + ",MESSAGE_TO_POP" + ",SIGN_FILE_ID" + ", SHOW_WRENCH_ENTERPRISE" + ",SHOW_PERSONAL_FOLDER" + ",SHOW_WS" + "\t,SHOW_TRANSMITTAL" + ",SHOW_DOC_SEARCH " + ",SHOW_PART_SEARCH" + ",SHOW_BOM_SEARCH" + ",SHOW_DASH_BOARD" + "\t,SHOW_CUSTOM_REPORT" + ",SHOW_CONTROL_PANEL" + " , SHOW_GENEALOGY" + " , SHOW_UTILITIES" + ", USERDISABLED" + ", DEFAULT_SERVER_ID" + ",DENY_SMS" + " ) VALUES (" + decLogId.ToString() + ", N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "', N'" + oTools.CompileSQL(sUpdatedName) + "', N'" + oTools.CompileSQL(sDomainName) + "', N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "', N'" + oTools.CompileSQL(sAdd1) + "', N'" + oTools.CompileSQL(sAdd2) + "', N'" + oTools.CompileSQL(sAdd3) + "', N'" + oTools.CompileSQL(sAdd4) + "', N'" + oTools.CompileSQL(sCity) + "', N'" + oTools.CompileSQL(sPersonalChkOutPath) + "'," + nDenyExtMail.ToString() + "," + nDenyExtUrl.ToString() + ", N'" + oTools.CompileSQL(sDesg) + "', N'" + oTools.CompileSQL(sOriginName) + "'," + nOriginId.ToString() + "," + nEnableProjSec.ToString() + ", N'" + oTools.CompileSQL(sExMailId) + "', N'" + sPwdEncrypted + "', N'" + sPwdEncrypted + "', N'" + oTools.CompileSQL(sFax) + "', N'" + oTools.CompileSQL(sInitial) + "'," + nIsVipUser.ToString() + ", N'" + oTools.CompileSQL(oTools.LoginName) + "', N'" + sDate + "', N'" + Convert.ToDateTime(sDate).ToString("yyyy/MMM/dd", CultureInfo.CreateSpecificCulture("en-US")) + "'," + nLogOnDefSvrOnly.ToString() + ", N'" + oTools.CompileSQL(sCountryCd) + oTools.CompileSQL(sMobile) + "', N'" + oTools.CompileSQL(sCountryCd) + "', N'" + oTools.CompileSQL(sMobile) + "', N'" + oTools.CompileSQL(sNationality) + "', N'" + oTools.CompileSQL(sOriginType) + "', N'" + oTools.CompileSQL(sPhone) + "', N'" + oTools.CompileSQL(sPin) + "', N'" + oTools.CompileSQL(oTools.LoginName) + "', N'" + sCreatedOn + "'," + nShowPersonalFolderOnly.ToString() + "," + oTools.ServerID.ToString() + ", N'" + oTools.CompileSQL(sStaffCode) + "',";

                        }
                        // A new user's dates keep their time as en-US "dd/MMM/yyyy hh:mm tt"; the
                        // NULL text or a blank value gives SQL NULL.
                        if (sValidFrom.Equals("NULL") || sValidFrom.Trim().Length == 0)
                        {
                            sQuery = sQuery + " NULL, ";
                        }
                        else
                        {
                            sQuery = sQuery + " N'" + Convert.ToDateTime(sValidFrom).ToString("dd/MMM/yyyy hh:mm tt", CultureInfo.CreateSpecificCulture("en-US")) + "',";
                        }
                        if (sValidTo.Equals("NULL") || sValidTo.Trim().Length == 0)
                        {
                            sQuery = sQuery + " NULL, ";
                        }
                        else
                        {
                            sQuery = sQuery + " N'" + Convert.ToDateTime(sValidTo).ToString("dd/MMM/yyyy hh:mm tt", CultureInfo.CreateSpecificCulture("en-US")) + "',";
                        }
                        if (sWithValidFrom.Equals("NULL") || sWithValidFrom.Trim().Length == 0)
                        {
                            sQuery = sQuery + " NULL, ";
                        }
                        else
                        {
                            sQuery = sQuery + " N'" + Convert.ToDateTime(sWithValidFrom).ToString("dd/MMM/yyyy hh:mm tt", CultureInfo.CreateSpecificCulture("en-US")) + "',";
                        }
                        // A calendar id of 0 or less, including a failed lookup, is stored as
                        // NULL.
                        if (decCalendarId > 0)
                        {
                            sQuery = sQuery + decCalendarId.ToString() + ",";
                        }
                        else sQuery = sQuery + "NULL,";
                        // nEnableProjSec is always 0 or 1 here because of the default above, so
                        // exactly one value is appended for SHOW_PROJ_INDEPENDENT_DOCS. Without
                        // that default, every later value would shift one column.
                        if (nEnableProjSec == 1)
                        {
                            if (nShowProjIndepDocs > 0)
                            {
                                sQuery = sQuery + nShowProjIndepDocs.ToString() + ",";
                            }
                            else sQuery = sQuery + "0,";
                        }
                        else if (nEnableProjSec == 0) sQuery = sQuery + "0,";
                        // POP_MSG stores 1 only for Yes or YES; No and blank both store 0.
                        if (nPopMsg > 0)
                        {
                            sQuery = sQuery + nPopMsg.ToString() + ",";
                        }
                        else sQuery = sQuery + "0,";

                        // An empty message is stored as NULL, and a signature id of 0 or less is
                        // stored as 0.
                        if (sMessageToPop.Length > 0)
                        {
                            sQuery = sQuery + " N'" + oTools.CompileSQL(sMessageToPop) + "',";
                        }
                        else sQuery = sQuery + "NULL,";

                        if (nSignFileId > 0)
                        {
                            sQuery = sQuery + nSignFileId.ToString() + ",";
                        }
                        else sQuery = sQuery + "0,";
                        // Each SHOW_ flag stores 0 only for No or NO; Yes, blank and any other
                        // text store 1, so a new user sees every area unless a cell says No.
                        if (nShowWrenchEnterprise == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowPersonalFolder == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowWS == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowTransmittal == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowDocSearch == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowPartSearch == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowBomSearch == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowDashBoard == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowCustReport == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowControlPanel == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowGenealogy == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        if (nShowUtilities == 0) sQuery = sQuery + "0,"; else sQuery = sQuery + "1,";
                        // USERDISABLED stores 1 only for Yes or YES, and 0 otherwise.
                        if (nUserDisabled > 0)
                        {
                            sQuery = sQuery + nUserDisabled.ToString() + ",";
                        }
                        else sQuery = sQuery + "0, ";
                        // DEFAULT_SERVER_ID is NULL when no server was given or found.
                        if (decServerId > 0)
                        {
                            sQuery = sQuery + decServerId.ToString() + ",";
                        }
                        else sQuery = sQuery + "NULL,";
                        // DENY_SMS stores 1 for Yes or YES and NULL otherwise, because the 0
                        // default set above isn't positive; this value closes the VALUES list.
                        if (nDenySms > 0)
                        {
                            sQuery = sQuery + nDenySms.ToString() + ")";
                        }
                        else sQuery = sQuery + "NULL )";
                        arrErrList.Add(sQuery);

                        // Search Master Inactive entry
                        sQuery = " IF NOT EXISTS(SELECT * FROM SEARCH_SETTINGS WHERE LOGIN_NAME=  N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "')  BEGIN  INSERT INTO SEARCH_SETTINGS(LOGIN_NAME)VALUES ( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "') END";
                        // A SEARCH_SETTINGS row holding only the login name is created once per
                        // login name; the IF NOT EXISTS guard means a repeated import of the same
                        // name adds nothing.
                        arrErrList.Add(sQuery);

                        // The system mail settings are copied to the new user once per
                        // OPERATION_ID, with NULL switches stored as 2. Operations the user
                        // already has are skipped, so running this again adds only the missing
                        // ones.
                        sQuery = "INSERT INTO MAIL_SETTINGS_USR (LOGIN_NAME  ,OPERATION_ID ,ENABLE_INT_MAIL  ,ENABLE_EXT_MAIL ,ENABLE_SMS) "
                            + " SELECT DISTINCT     N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "' ,OPERATION_ID  ,ISNULL(ENABLE_INT_MAIL,2)  ,ISNULL(ENABLE_EXT_MAIL,2)  ,ISNULL(ENABLE_SMS,2) "
                            + " FROM MAIL_SETTINGS_SYS  WHERE NOT EXISTS(SELECT 1 FROM MAIL_SETTINGS_USR WHERE LOGIN_NAME= N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "' AND OPERATION_ID=MAIL_SETTINGS_SYS.OPERATION_ID  ) ";
                        arrErrList.Add(sQuery);

                        // With a domain name, an authentication row is recorded with the
                        // upper-case login name as the Windows user name and the domain name in
                        // DOMAIN_MACID.
                        if (sDomainName.Length > 0)
                        {
                            if (oTools.GetNextID("NEXT_USER_AUTHENTICATION_ID", "COUNTERS_MASTER", ref nAuthId, ref sErr1) == 1)
                                sQuery = "IF NOT EXISTS(SELECT * FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "' AND DOMAIN_MACID =  N'" + oTools.CompileSQL(sDomainName) + "' AND WINDOWS_USER_NAME =  N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "')  BEGIN  INSERT INTO USER_AUTHENTICATION_DETAILS (LOGIN_NAME,WINDOWS_USER_NAME,USER_ID,DOMAIN_MACID,USER_AUTHENTICATION_ID)  VALUES (   N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',   N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "', " + decLogId.ToString() + ",  N'" + oTools.CompileSQL(sDomainName) + "'," + nAuthId.ToString() + ")  END ";
                            arrErrList.Add(sQuery);
                        }

                        // A second authentication row is added when both WINDOWS_USER_NAME and
                        // DOMAIN_MACID are given. It fetches its own id, so a new user can end up
                        // with two rows carrying different ids.
                        if (sAuthUserName.Length > 0 && sAuthMacaddress.Length > 0)
                        {
                            if (oTools.GetNextID("NEXT_USER_AUTHENTICATION_ID", "COUNTERS_MASTER", ref nAuthId, ref sErr1) == 1)
                                sQuery = "IF NOT EXISTS(SELECT * FROM USER_AUTHENTICATION_DETAILS WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "' AND DOMAIN_MACID =  N'" + oTools.CompileSQL(sAuthMacaddress) + "' AND WINDOWS_USER_NAME =  N'" + oTools.CompileSQL(sAuthUserName.ToUpper()) + "')  BEGIN  INSERT INTO USER_AUTHENTICATION_DETAILS (LOGIN_NAME,WINDOWS_USER_NAME,USER_ID,DOMAIN_MACID,USER_AUTHENTICATION_ID)  VALUES (   N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',   N'" + oTools.CompileSQL(sAuthUserName.ToUpper()) + "', " + decLogId.ToString() + ",  N'" + oTools.CompileSQL(sAuthMacaddress) + "'," + nAuthId.ToString() + ")  END ";
                            arrErrList.Add(sQuery);
                        }

                        //default plant addition
                        sQuery = " IF NOT EXISTS(SELECT * FROM USER_PLANTS WHERE LOGIN_NAME= N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "' AND PLANT_ID=1 )  BEGIN  INSERT INTO USER_PLANTS(LOGIN_NAME,USER_ID,PLANT_ID,IS_DEFAULT) VALUES( N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "'," + decLogId.ToString() + ",1,1) END ";
                        // Every new user is linked to plant 1 as the default plant unless that
                        // link already exists. The log call that follows runs before the batch
                        // executes, and any error it leaves in sErr is cleared before
                        // SetUserViews.
                        arrErrList.Add(sQuery);
                        //Write log
                        oTools.WriteLog(Shared.Enumerators.LogOperations.Creation, Shared.Enumerators.Objects.Users, decLogId, 0, 0, Convert.ToInt32(Shared.Enumerators.MastersDetails.ERROR), "User Creation", ref sErr);

                        // A new user's group link is written only when a group id was resolved,
                        // and it is marked primary.
                        if (!sGroupId.Equals(string.Empty))
                        {
                            sQuery = " IF NOT EXISTS(SELECT * FROM USERS_IN_GROUP WHERE GROUP_CODE =" + Convert.ToInt32(sGroupId).ToString() + " AND LOGIN_NAME= N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "' )  BEGIN  INSERT INTO USERS_IN_GROUP (GROUP_CODE,USER_ID,LOGIN_NAME,IS_PRIMARY) VALUES (" + Convert.ToInt32(sGroupId).ToString() + "," + decLogId.ToString() + ", N'" + oTools.CompileSQL(sLoginName.ToUpper()) + "',1) END ";
                            arrErrList.Add(sQuery);
                        }

                        // sErr is cleared around SetUserViews and SetXrefDefaultGenoKey, so text
                        // left by earlier calls in this branch, such as encryption or logging,
                        // doesn't remain in it. SetUserViews receives the batch list by reference,
                        // and its return value is overwritten before anything reads it.
                        sErr = string.Empty;
                        nRet = SetUserViews(sLoginName, ref odsViews, ref arrErrList, ref sErr);
                        sErr = string.Empty;
                        // SetXrefDefaultGenoKey returns its statement through sQuery, which is
                        // then added to the batch as the row's last statement.
                        SetXrefDefaultGenoKey(sLoginName, ref sQuery, ref sErr);
                        arrErrList.Add(sQuery);
                    }

                    nRet = -1;
                    // The list always holds at least the row's UPDATE or INSERT, so every row is
                    // executed as its own batch; arrErr is sized to match the statements sent.
                    if (arrErrList.Count > 0)
                    {
                        //Declare the string arrays
                        arrData = new string[arrErrList.Count];
                        arrErr = new string[arrErrList.Count];
                        arrErrList.CopyTo(arrData);
                        nRet = oTools.ExecuteSQL(oTools.Native, arrData, ref arrErr, ref sErr);
                        // The first failed batch's error is kept, so that neither a later row's
                        // batch nor the clearing of sErr for a later new user hides it.
                        if (nRet != 1 && sBatchErr.Length == 0) sBatchErr = sErr;
                        // The error array is kept in arrList, and the statement list is then
                        // replaced so the next row starts empty.
                        arrList.Add(arrErr);
                        arrErrList = new ArrayList();

                        // Mail is sent only when this row's batch succeeded and the user has an
                        // external address. That covers both generated and supplied passwords of
                        // a new user; an update stores no password, so it mails none.
                        if (nRet == 1 && sExMailId.Length > 0)
                        {
                            //Write PWD to email.
                            if (sPassword.Length > 0 && nSetIndex != 1)
                            {
                                DataSet odsExternalURL = new DataSet();
                                String[] arrMOM = new string[2];
                                DataSet odsSchema = new DataSet();
                                string[] arrAppErr = null;
                                string sSubject = string.Empty;
                                string sMessage = string.Empty;
                                Nucleus_GateWay.cMail oMail = new Nucleus_GateWay.cMail(ref oTools);
                                string sExternalURL = string.Empty;
                                string sInternalURL = string.Empty;

                                // A missing mail schema raises a warning, and this row's mail is
                                // skipped; the import goes on with the next row.
                                if (oMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref odsSchema, ref arrAppErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                                {
                                    MessageBox.Show(MsgManager.GetMessage("M_1006"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    continue;
                                }

                                // A password made only of spaces passes the length check above but
                                // fails this one, so the mail goes out with an empty subject and
                                // body.
                                if (sPassword.Trim().Length > 0)
                                {
                                    // The first SERVER_MST row supplies both access URLs, and a
                                    // fixed template id supplies the subject and body; missing
                                    // rows leave them empty, and the mail is still sent.
                                    arrMOM[0] = String.Format("*, SELECT EXTERNAL_ATOM_URL, INTERNAL_ATOM_URL FROM SERVER_MST", new object[] { });
                                    arrMOM[1] = String.Format("*, SELECT SUBJECT,MESSAGE from MAIL_TEMPLATE_DEFAULT where TEMPLATE_DEFAULT_ID=11290021", new object[] { });
                                    // This assignment replaces the batch result in nRet, so for
                                    // the last row the value read after the loop is this query's
                                    // result; a failure here also makes the import skip the second
                                    // pass.
                                    nRet = oTools.GetData(oTools.Native, arrMOM, ref odsExternalURL, ref sErr);
                                    if (nRet == 1 && odsExternalURL != null && odsExternalURL.Tables.Count > 0 && odsExternalURL.Tables[0].Rows.Count > 0)
                                    {
                                        sExternalURL = Convert.ToString(odsExternalURL.Tables[0].Rows[0]["EXTERNAL_ATOM_URL"]);
                                        sInternalURL = Convert.ToString(odsExternalURL.Tables[0].Rows[0]["INTERNAL_ATOM_URL"]);
                                    }
                                    if (nRet == 1 && odsExternalURL != null && odsExternalURL.Tables.Count > 1 && odsExternalURL.Tables[1].Rows.Count > 0)
                                    {
                                        sMessage = Convert.ToString(odsExternalURL.Tables[1].Rows[0]["MESSAGE"]);
                                        sSubject = Convert.ToString(odsExternalURL.Tables[1].Rows[0]["SUBJECT"]);
                                    }

                                    // Placeholders in the template body are replaced with links to
                                    // the two URLs, the login name and the plain password; a
                                    // template without these placeholders is sent unchanged.
                                    sMessage = sMessage.Replace("<<Internal Web Access Link>>", "<a href='" + sInternalURL + "' target='_blank'>" + "Internal URL to access SmartProject" + " </a>");
                                    sMessage = sMessage.Replace("<<External Web Access Link>>", "<a href='" + sExternalURL + "' target='_blank'>" + "External URL to access SmartProject" + " </a>");
                                    sMessage = sMessage.Replace("<<Login Name>>", sLoginName.ToString().Trim());
                                    sMessage = sMessage.Replace("<<Temporary Password>>", sPassword.ToString().Trim());
                                }
                                // PROCESS_ID 1 ties the main mail row to its recipient row; the
                                // other fields are fixed codes passed as they stand.
                                DataRow inputMailrow = odsSchema.Tables["INPUT_MAIN"].NewRow();
                                inputMailrow["PROCESS_ID"] = 1;
                                inputMailrow["SUBJECT"] = sSubject;
                                inputMailrow["MESSAGE"] = sMessage;
                                inputMailrow["OBJECT_ID"] = 0;
                                inputMailrow["OBJECT_TYPE"] = 24;
                                inputMailrow["PRIORITY"] = 1;
                                inputMailrow["OPERATION_ID"] = 129;
                                inputMailrow["EXT_MAIL_TYPE"] = 1;
                                odsSchema.Tables["INPUT_MAIN"].Rows.Add(inputMailrow);

                                // The recipient is given by login name rather than by sExMailId.
                                inputMailrow = odsSchema.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();
                                inputMailrow["PROCESS_ID"] = 1;
                                inputMailrow["LOGIN_NAME"] = sLoginName.ToString().Trim();
                                inputMailrow["MAIL_MODE"] = 0;
                                odsSchema.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(inputMailrow);

                                Shared.NucleusEnumerators.ReturnCode_Nucleus rc = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;

                                rc = oMail.MailOperations(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref odsSchema, ref arrAppErr);
                                // A send failure shows only the first error text and changes
                                // neither nRet nor sErr, so the import continues and the row still
                                // counts as saved.
                                if (rc == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure)
                                {
                                    if (arrAppErr != null && arrAppErr.Length > 0)
                                    {
                                        MessageBox.Show(arrAppErr[0].ToString(), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                }
                            }
                        }
                    }
                }
                // A failed batch of any row fails the import as a failed last batch does.
                if (sBatchErr.Length > 0) { sErr = sBatchErr; nRet = -1; }
                // nRet here holds the result of the last executed batch, or -1 when any batch
                // failed.
                if (arrList.Count > 0)
                {
                    // A failure with error text returns with sErr set. A failure without text
                    // falls through, and the second pass below is skipped too because it needs
                    // nRet of 1.
                    if (nRet != 1)
                    {
                        if (sErr.Length > 0)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // After every batch has succeeded, each row's login name, updated or new,
                        // gets the security flag when integration is on; updated rows with a group
                        // already got one during the loop.
                        for (int nrow = 0; nrow < oDsData.Tables[0].Rows.Count; nrow++)
                        {
                            sLoginName = string.Empty;
                            if (oDsData.Tables[0].Columns.Contains("LOGIN_NAME")) sLoginName = oDsData.Tables[0].Rows[nrow]["LOGIN_NAME"].ToString().ToUpper();
                            if (oTools.IntegrateWrenchDrive == 1) oTools.oIShowObj.CreateWrenchDriveSecurityFlag(-1, Shared.NucleusEnumerators.Nucleus_Objects.Users, -1, Shared.NucleusEnumerators.Utilities.WrenchDriveSecurityOperation.AddUser, sLoginName, "User added to group.");
                        }
                    }
                }
                // Second pass: the custom properties of every row are saved in a single call. This
                // runs only when every batch succeeded.
                if (nRet == 1)
                {
                    string arrErr1 = string.Empty;
                    DataSet odsFields = new DataSet();
                    DataRow[] ordtLovArray = null;
                    int nClassId = -1;
                    Nucleus_GateWay.cCustomProperties oCust = new Nucleus_GateWay.cCustomProperties(ref oTools);
                    Shared.NucleusEnumerators.ReturnCode_Nucleus rc = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;
                    // The schema's return code isn't checked, but rc carries it to the final
                    // message when no row adds an INPUT_MAIN entry.
                    rc = oCust.GetSchemaSaveCustomProperties(ref odsFields, ref arrErr1);
                    string[] arrLovQuery = new string[1];
                    DataSet ordtLovData = new DataSet();
                    // All list-of-values entries are read once and then filtered in memory for
                    // each field below.
                    arrLovQuery[0] = " *, SELECT LOV_VALUE,LOV_DISPLAY,LOV_ID,CHAR_ID,CLASS_ID FROM CUSTOM_LOV_MSTR";
                    nRet = oTools.GetData(oTools.Native, arrLovQuery, ref ordtLovData, ref sErr);
                    for (int i = 0; i < oDsData.Tables[0].Rows.Count; i++)
                    {
                        // For new rows, LOGIN_ID here is the id written back in the first pass, so
                        // new and updated users are addressed the same way.
                        decId = oTools.ConvertToInt(oDsData.Tables[0].Rows[i]["LOGIN_ID"].ToString());
                        sOriginType = oDsData.Tables[0].Rows[i]["ORIGIN_ID"].ToString();
                        // Rows with a blank ORIGIN_ID cell are skipped without using an nIndx
                        // value, while a row with a code but no matching fields still uses one.
                        // For origins I, blank and C where only C has fields, C gets PROCESS_ID 2.
                        if (sOriginType.Trim().Length > 0 && odsCustomFields != null && odsCustomFields.Tables.Count > 0 && odsCustomFields.Tables[0].Rows.Count > 0)
                        {
                            atheIpArray = odsCustomFields.Tables[0].Select(" CODE='" + sOriginType + "'");
                            DataRow oRow = null;
                            string sFieldName = string.Empty;
                            string sCharName = string.Empty;
                            string sCustValue = string.Empty;
                            if (atheIpArray.Length > 0)
                            {
                                oRow = null;
                                // Each user gets one INPUT_MAIN row carrying object type 20, the
                                // user's id and revision 0; its property rows share its
                                // PROCESS_ID.
                                oRow = odsFields.Tables["INPUT_MAIN"].NewRow();
                                oRow["PROCESS_ID"] = nIndx;
                                oRow["OBJECT_TYPE"] = 20;
                                oRow["OBJECT_ID"] = decId;
                                oRow["OBJECT_REV_NO"] = 0;
                                odsFields.Tables["INPUT_MAIN"].Rows.Add(oRow);
                                for (int j = 0; j < atheIpArray.Length; j++)
                                {
                                    oRow = null;
                                    sFieldName = string.Empty;
                                    sCustValue = string.Empty;
                                    sCharName = string.Empty;

                                    int nCharId = 0;
                                    sFieldName = atheIpArray[j]["FIELD_NAME"].ToString();
                                    sCharName = atheIpArray[j]["CHAR_NAME"].ToString();
                                    nCharId = Convert.ToInt32(atheIpArray[j]["CHAR_ID"].ToString());
                                    nClassId = Convert.ToInt32(atheIpArray[j]["CLASS_ID"].ToString());
                                    // A cell is looked up under the bracketed characteristic name
                                    // first, then under the plain name; with neither column
                                    // present, the value is empty.
                                    if (oDsData.Tables[0].Columns.Contains("[" + sCharName + "]"))
                                    {
                                        sCustValue = oDsData.Tables[0].Rows[i]["[" + sCharName + "]"].ToString();
                                    }
                                    else if (oDsData.Tables[0].Columns.Contains(sCharName))
                                    {
                                        sCustValue = oDsData.Tables[0].Rows[i][sCharName].ToString();
                                    }
                                    // Values with DATA_TYPE 3 go through Convert.ToDateTime and
                                    // are stored as en-US "yyyy/MM/dd HH:mm". An empty or
                                    // unreadable value throws, the catch drops that property row,
                                    // and the user's other properties are still saved.
                                    if (oTools.ConvertToInt(atheIpArray[j]["DATA_TYPE"].ToString()) == 3)
                                    {
                                        try
                                        {
                                            oRow = odsFields.Tables["INPUT_PROPERTIES"].NewRow();
                                            oRow["PROCESS_ID"] = nIndx;
                                            oRow["CHAR_FIELD"] = sFieldName;
                                            sCustValue = Convert.ToDateTime(sCustValue).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                            oRow["CHAR_VALUE"] = sCustValue;
                                            odsFields.Tables["INPUT_PROPERTIES"].Rows.Add(oRow);
                                        }
                                        catch { }
                                    }
                                    else if (oTools.ConvertToInt(atheIpArray[j]["LOV_TYPE"].ToString()) == 1)
                                    {
                                        oRow = odsFields.Tables["INPUT_PROPERTIES"].NewRow();
                                        oRow["PROCESS_ID"] = nIndx;
                                        oRow["CHAR_FIELD"] = sFieldName;
                                        ordtLovArray = ordtLovData.Tables[0].Select("LOV_DISPLAY='" + oTools.CompileSQL(sCustValue) + "' AND CHAR_ID=" + nCharId.ToString() + " AND CLASS_ID = " + nClassId.ToString());
                                        if (ordtLovArray.Length > 0)
                                        {
                                            sCustValue = ordtLovArray[0]["LOV_DISPLAY"].ToString();

                                            int decLovId = 0;

                                            if (ordtLovArray.Length > 0)
                                            {
                                                decLovId = Convert.ToInt32(ordtLovArray[0]["LOV_ID"].ToString());
                                                oRow["LOV_ID"] = decLovId;
                                                oRow["CHAR_VALUE"] = sCustValue;
                                            }
                                            odsFields.Tables["INPUT_PROPERTIES"].Rows.Add(oRow);
                                        }
                                    }
                                    else
                                    {
                                        // Any other field stores the cell text as it is, so an
                                        // empty cell is sent as an empty value rather than
                                        // skipped.
                                        oRow = odsFields.Tables["INPUT_PROPERTIES"].NewRow();
                                        oRow["PROCESS_ID"] = nIndx;
                                        oRow["CHAR_FIELD"] = sFieldName;
                                        oRow["CHAR_VALUE"] = sCustValue;
                                        odsFields.Tables["INPUT_PROPERTIES"].Rows.Add(oRow);
                                    }
                                }
                            }
                            nIndx++;
                        }
                    }
                    // All rows' properties are saved in one SaveCustomProperties call, and only
                    // when at least one INPUT_MAIN row exists.
                    if (odsFields.Tables["INPUT_MAIN"].Rows.Count > 0)
                    {
                        rc = oCust.SaveCustomProperties(ref odsFields, ref arrErr1);
                        if (rc == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure)
                        {
                            // This return leaves sErr unchanged, so the caller sees the failure
                            // only through the message box. A failure with no error text shows
                            // nothing and also skips the success message below.
                            if (arrErr1.Length > 0)
                            {
                                MessageBox.Show(MsgManager.GetMessage("M_9446") + MsgManager.GetMessage("M_9196") + arrErr1, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return;
                            }
                        }
                    }
                    // The success message appears only when rc is Success and no domain name was
                    // given.
                    if (rc == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success && sDomainName.Length < 1)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_9446"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as an unreadable date, a non-numeric group id or a GetDate
                // failure, stops the remaining rows and the second pass. Its message replaces
                // sErr, and the batches of earlier rows have already been executed.
                sErr = e.Message.ToString();
            }
        }
        #endregion
    }
}
