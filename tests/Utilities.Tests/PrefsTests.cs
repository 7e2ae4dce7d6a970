using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>Preferences, views, menus and module settings (issue 7) through their dialogs as the Host joins them.</summary>
    public class PrefsTests
    {
        internal static readonly string sRun = DateTime.Now.Ticks.ToString().Substring(9);

        /// <summary>A session of a new user (in the group ADMIN where bAdmin), as the Host has it after login.</summary>
        internal static Tools Session(string sName, bool bAdmin = false)
        {
            Tools oTools = new Tools { LoginName = (sName + sRun).ToUpperInvariant(), UserName = sName };
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, @p1) ON CONFLICT DO NOTHING", oTools.LoginName, sName);
            if (bAdmin) oTools.Execute("INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME) VALUES (1, @p0)", oTools.LoginName);
            oTools.oIShowObj = new ShowObjects(ref oTools);
            WBizLogics.CAccessGateway.Initialise(WBizLogics.CEnum.AppLocation.Application, ref oTools);
            return oTools;
        }

        internal static T Field<T>(object o, string sName)
        {
            return (T)o.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
        }

        /// <summary>Calls the form's private handler (a button's click) as the control does.</summary>
        internal static void Call(object o, string sMethod, params object[] oaArgs)
        {
            MethodInfo m = o.GetType().GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            m.Invoke(o, m.GetParameters().Length == 2 && oaArgs.Length == 0 ? new object[] { o, EventArgs.Empty } : oaArgs);
        }

        internal static T Shown<T>(T oForm) where T : Form
        {
            oForm.Show();
            Application.DoEvents();
            return oForm;
        }

        private delegate int GetQuery(ref ArrayList roSql, ref string rsErr);

        /// <summary>The suite's caller of a settings page: OK runs the statements GetQueryForExecution returns.</summary>
        private static void SaveSettings(Tools oTools, GetQuery fQuery)
        {
            ArrayList oSql = new ArrayList();
            string sErr = string.Empty;
            string[] saResults = null;
            Assert.Equal(1, fQuery(ref oSql, ref sErr));
            Assert.Equal(1, oTools.ExecuteSQL(oTools.Native, oSql.Cast<string>().Where(s => s.Length > 0).ToArray(), ref saResults, ref sErr));
        }

        [Fact]
        public void ChangeRequestSettingsShowOnReopening()
        {
            Tools oTools = Session("crset", true);
            frmCRSettings oForm = Shown(new frmCRSettings(ref oTools));
            bool bApprove = !Field<CheckBox>(oForm, "chkApproveCRwithoutSubmit").Checked, bNumber = !Field<CheckBox>(oForm, "chkAutoGenCR").Checked;
            Field<CheckBox>(oForm, "chkApproveCRwithoutSubmit").Checked = bApprove;
            Field<CheckBox>(oForm, "chkAutoGenCR").Checked = bNumber;
            Field<CheckBox>(oForm, "chkAutoCN").Checked = true;
            Field<RadioButton>(oForm, "optRelCnAfter").Checked = true;
            SaveSettings(oTools, oForm.GetQueryForExecution);
            oForm.Dispose();
            oForm = Shown(new frmCRSettings(ref oTools));
            Assert.Equal(bApprove, Field<CheckBox>(oForm, "chkApproveCRwithoutSubmit").Checked);
            Assert.Equal(bNumber, Field<CheckBox>(oForm, "chkAutoGenCR").Checked);
            Assert.True(Field<RadioButton>(oForm, "optRelCnAfter").Checked);
            Assert.Equal(1, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM CONFIG_CR").Rows[0][0]));
            oForm.Dispose();
        }

        [Fact]
        public void BomSettingsShowOnReopening()
        {
            Tools oTools = Session("bomset", true);
            int iSeries = oTools.ConvertToInt(oTools.Query("INSERT INTO REV_SERIES_HDR_MST (DESCR, SERIES_FOR) VALUES (@p0, 0) RETURNING REV_SERIES_ID", "BOM series " + sRun).Rows[0][0]);
            frmBOMSettings oForm = Shown(new frmBOMSettings(ref oTools));
            bool bRouting = !Field<CheckBox>(oForm, "chkBOMRouting").Checked, bDuplicate = !Field<CheckBox>(oForm, "chkPartNumberDuplication").Checked;
            Field<CheckBox>(oForm, "chkBOMRouting").Checked = bRouting;
            Field<CheckBox>(oForm, "chkPartNumberDuplication").Checked = bDuplicate;
            // The series picked in the revision-series picker (btnBOMRevSeries).
            using (new Dialogs<Form>(f => { Dialogs.Find<TextBox>(f, "txtFilter").Text = "BOM series " + sRun; Dialogs.PickFirstRow(f); Dialogs.Click(f, "btnOK"); }))
                Call(oForm, "btnBOMRevSeries_Click");
            SaveSettings(oTools, oForm.GetQueryForExecution);
            oForm.Dispose();
            oForm = Shown(new frmBOMSettings(ref oTools));
            Assert.Equal(bRouting, Field<CheckBox>(oForm, "chkBOMRouting").Checked);
            Assert.Equal(bDuplicate, Field<CheckBox>(oForm, "chkPartNumberDuplication").Checked);
            Assert.Equal("BOM series " + sRun, Field<TextBox>(oForm, "txtBOMRevSeries").Text);
            Assert.Equal(iSeries.ToString(), Field<TextBox>(oForm, "txtBOMRevSeries").Tag.ToString());
            oForm.Dispose();
        }
    }
}
