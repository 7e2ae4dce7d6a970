using System;
using System.Data;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>Members of the tool object that the users and groups dialogs use.</summary>
    public partial class Tools
    {
        /// <summary>The suite's correspondence module, as the library reaches it (the Host sets it to a CorrObjects).</summary>
        public ICorrObj oICorrObj;

        /// <summary>Raised when a dialog asks for its help: the main window shows it.</summary>
        public event EventHandler ShowHelp;

        public void ShowHelp_Event()
        {
            ShowHelp?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Localize with the form's number as an int.</summary>
        public int Localize(Form oForm, int iFormId)
        {
            return Localize(oForm, (Enumerators.FormID)iFormId);
        }

        /// <summary>The logged-in user's password (as typed), kept for a new session.</summary>
        public string msPassword
        {
            get { return Password; }
            set { Password = value; }
        }

        /// <summary>The password policy (PASSWORD_POLICIES, one row). Returns 1, or -1 with rsErr set.</summary>
        public int GetPasswordPolicies(ref DataSet roDs, ref string rsErr)
        {
            return GetData(Native, new[] { "*,SELECT * FROM PASSWORD_POLICIES" }, ref roDs, ref rsErr);
        }

        /// <summary>True where the password is among the login's last passwords (USER_RECENT_PASSWORD, stored encrypted).</summary>
        private bool IsRecentPassword(string sPassword, string sLoginName)
        {
            string sEncrypted = string.Empty, sErr = string.Empty;
            if (string.IsNullOrWhiteSpace(sLoginName) || Cryptography.Encrypt_String(sPassword, ref sEncrypted, ref sErr) != 1) return false;
            return Query("SELECT 1 FROM USER_RECENT_PASSWORD WHERE LOGIN_NAME = @p0 AND PASSWORD = @p1", sLoginName.Trim(), sEncrypted).Rows.Count > 0;
        }

        /// <summary>The USER_ID of a login, or -1.</summary>
        public int get_UserId(string sLoginName)
        {
            DataTable oDt = Query("SELECT USER_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", sLoginName);
            return oDt.Rows.Count == 0 ? -1 : ConvertToInt(oDt.Rows[0][0]);
        }

        /// <summary>1 where the system shows numbers with comma separators (SYS_CONFIG), the default of a new user.</summary>
        public int UseCommaNumericValuesGlobal
        {
            get
            {
                string sValue = string.Empty, sErr = string.Empty;
                GetFieldValue("SELECT USE_COMMA_SEPERATD_FOR_NUMERIC_VALUES FROM SYS_CONFIG", ref sValue, ref sErr);
                return ConvertToInt(sValue);
            }
        }
    }
}
