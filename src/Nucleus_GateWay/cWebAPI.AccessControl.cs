/*
 * Handles the AccessControl endpoints. Each handler reads its request, queries through oTools and
 * wraps the outcome with Answer and Succeeded or Failed. The two NoSession handlers cover logging
 * on and password recovery. WindowsLogin opens a session and returns its token in both the
 * UserDetails table and the response. GetTemporaryPassword holds the password update and the mail
 * in one transaction, so the update is rolled back if the mail fails. GetLoggedinUserDetails looks
 * up an existing session by LOGIN_ID.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using Nucleus_GateWay.Utilities;

namespace Nucleus_GateWay
{
    /// <summary>The AccessControl/* endpoints of the gateway: logging in and the password of a user.</summary>
    public partial class cWebAPI
    {
        /// <summary>
        /// Logs a domain user on: checks the handshake code (made from the same domain and user within five minutes),
        /// finds the suite login mapped to them (USER_AUTHENTICATION_DETAILS) and opens its session.
        /// DataList "UserDetails": TOKEN, LOGIN_ID, LOGIN_NAME.
        /// </summary>
        [NoSession]
        private DataResponse AccessControl_WindowsLogin(WindowsLoginRequest oReq)
        {
            string sCode = string.Empty, sErr = string.Empty;
            // The decrypted text is expected as "domain,user,yyyy/MM/dd HH:mm".
            Shared.Cryptography.Decrypt_String(oReq.HAND_SHAKE_CODE, ref sCode, ref sErr);
            string[] saCode = sCode.Split(',');
            DateTime dtCode;
            // All four checks must pass, and any failure gives the same message. The stamp is
            // compared with UtcNow, so it must be UTC. Math.Abs allows drift either way: a code
            // stamped 10:00 passes from 09:55 through 10:05 UTC, and fails at 10:05:30, where the
            // difference is 5.5.
            if (saCode.Length != 3 || !string.Equals(saCode[0], oReq.DOMAIN, StringComparison.OrdinalIgnoreCase)
                || !string.Equals(saCode[1], oReq.DOMAIN_USER, StringComparison.OrdinalIgnoreCase)
                || !DateTime.TryParseExact(saCode[2], "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtCode)
                || Math.Abs((DateTime.UtcNow - dtCode).TotalMinutes) > 5)
                return Answer(Failed(WMsg.MsgManager.GetMessage("M_3979")));

            // Looks up the suite user mapped to the domain and Windows user name; if several rows
            // match, only the first is used.
            DataTable oDt = oTools.Query("SELECT U.LOGIN_NAME, U.USERDISABLED, U.DEFAULT_SERVER_ID FROM USER_AUTHENTICATION_DETAILS A "
                + "INNER JOIN USER_MSTR U ON U.LOGIN_NAME = A.LOGIN_NAME WHERE A.DOMAIN_MACID = @p0 AND A.WINDOWS_USER_NAME = @p1", oReq.DOMAIN, oReq.DOMAIN_USER);
            if (oDt.Rows.Count == 0) return Answer(Failed(WMsg.MsgManager.GetMessage("M_1870")));
            // A disabled user is refused before any session is opened.
            if (oTools.ConvertToInt(oDt.Rows[0]["USERDISABLED"]) == 1) return Answer(Failed(WMsg.MsgManager.GetMessage("M_3609")));
            // A positive SERVER_ID in the request overrides the user's DEFAULT_SERVER_ID.
            int iServerId = oReq.SERVER_ID > 0 ? oReq.SERVER_ID : oTools.ConvertToInt(oDt.Rows[0]["DEFAULT_SERVER_ID"]);

            string sLoginName = Convert.ToString(oDt.Rows[0]["LOGIN_NAME"]);
            int iLoginId;
            // OpenSession returns the token and puts the new session's id in iLoginId.
            string sToken = oTools.OpenSession(sLoginName, iServerId, oReq.WORKSTATION_ID, oReq.WORKSTATION_NAME, out iLoginId);
            DataTable oUser = new DataTable("UserDetails");
            oUser.Columns.Add("TOKEN");
            oUser.Columns.Add("LOGIN_ID", typeof(int));
            oUser.Columns.Add("LOGIN_NAME");
            oUser.Rows.Add(sToken, iLoginId, sLoginName);
            DataResponse oResp = Answer(Succeeded(), "UserDetails", oUser);
            // The token is also set on the response itself, besides the UserDetails row.
            oResp.Token = sToken;
            return oResp;
        }

        /// <summary>
        /// Forgotten password (property LOGIN_NAME): gives the user a new temporary password, stored encrypted as
        /// PASSWORD and TEMP_PASSWORD with PWD_LAST_EDITED_ON cleared, and mails it to the user's EXT_MAIL_ID.
        /// Nothing changes where the mail can't go.
        /// </summary>
        [NoSession]
        private DataResponse AccessControl_GetTemporaryPassword(DataRequest oReq)
        {
            string sLoginName = Convert.ToString(Property(oReq, "LOGIN_NAME"));
            DataTable oDt = oTools.Query("SELECT LOGIN_NAME, USER_NAME, EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLoginName);
            // An unknown login and a missing mail address both fail here, before any password is
            // made.
            if (oDt.Rows.Count == 0) return Answer(Failed(WMsg.MsgManager.GetMessage("M_1870")));
            string sMail = Convert.ToString(oDt.Rows[0]["EXT_MAIL_ID"]).Trim();
            if (sMail.Length == 0) return Answer(Failed(WMsg.MsgManager.GetMessage("M_9401")));

            Random oRnd = new Random();
            // Takes one random character from each of the nine sets and shuffles them. The result
            // is 9 characters: 2 upper-case, 3 lower-case, 3 digits and 1 symbol. The sets leave
            // out I, O, l, 0 and 1.
            string sPassword = new string(new[] { "ABCDEFGHJKLMNPQRSTUVWXYZ", "ABCDEFGHJKLMNPQRSTUVWXYZ", "abcdefghijkmnopqrstuvwxyz",
                "abcdefghijkmnopqrstuvwxyz", "abcdefghijkmnopqrstuvwxyz", "23456789", "23456789", "23456789", "!#$%*+-?@" }
                .Select(s => s[oRnd.Next(s.Length)]).OrderBy(c => oRnd.Next()).ToArray());
            string sEncrypted = string.Empty, sErr = string.Empty;
            // If encryption fails, the call returns before the transaction begins, so nothing is
            // written.
            if (Shared.Cryptography.Encrypt_String(sPassword, ref sEncrypted, ref sErr) != 1) return Answer(Failed(sErr));

            if (oTools.DBTransaction("B", ref sErr) != 1) return Answer(Failed(sErr));
            try
            {
                // The same encrypted value goes into both PASSWORD and TEMP_PASSWORD.
                oTools.Execute("UPDATE USER_MSTR SET PASSWORD = @p0, TEMP_PASSWORD = @p0, PWD_LAST_EDITED_ON = NULL WHERE LOGIN_NAME = @p1", sEncrypted, sLoginName);
                // The mail is sent inside the transaction. If Send throws, the catch rolls back
                // the UPDATE and the old password stays valid.
                using (SmtpClient oSmtp = new SmtpClient(oTools.MailServer, oTools.MailPort))
                using (MailMessage oMsg = new MailMessage(oTools.Setting("MAIL", "FROM", "dms@localhost"), sMail))
                {
                    oMsg.Subject = oTools.ApplicationName + ": " + Convert.ToString(oDt.Rows[0]["LOGIN_NAME"]);
                    oMsg.Body = Convert.ToString(oDt.Rows[0]["USER_NAME"]) + Environment.NewLine + Environment.NewLine + sPassword;
                    oSmtp.Send(oMsg);
                }
                // Commits only once the mail has gone out.
                oTools.DBTransaction("C", ref sErr);
                return Answer(Succeeded());
            }
            catch (Exception ex)
            {
                oTools.DBTransaction("R", ref sErr);
                return Answer(Failed(ex.Message));
            }
        }

        /// <summary>The user of a session (property LOGIN_ID): DataList "UserDetails" with LOGIN_ID, LOGIN_NAME, SERVER_ID, USER_NAME.</summary>
        private DataResponse AccessControl_GetLoggedinUserDetails(DataRequest oReq)
        {
            // An unknown LOGIN_ID yields an empty UserDetails table, still reported as succeeded.
            DataTable oDt = oTools.Query("SELECT LD.LOGIN_ID, LD.LOGIN_NAME, LD.SERVER_ID, U.USER_NAME FROM LOGIN_DETAILS LD "
                + "INNER JOIN USER_MSTR U ON U.LOGIN_NAME = LD.LOGIN_NAME WHERE LD.LOGIN_ID = @p0", oTools.ConvertToInt(Property(oReq, "LOGIN_ID")));
            return Answer(Succeeded(), "UserDetails", oDt);
        }
    }
}
