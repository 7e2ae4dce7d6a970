using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>
    /// A plan (ALRARO) of three tasks as a test makes it: the summary task "Design" over "Drawings" and
    /// "Calculations", in a project of its own, and the logged-in administrator with the Host's main window.
    /// </summary>
    internal sealed class TaskPlan
    {
        public readonly Tools oTools;
        public readonly string sId = Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly int iOrderId, iAlraroId, iGenoKey, iParent, iDrawings, iCalculations;

        public TaskPlan()
        {
            Tools t = new Tools();
            frmLogin oLogin = new frmLogin(ref t);
            oLogin.Show();
            Field<TextBox>(oLogin, "txtLogin").Text = "ADMIN";
            Field<TextBox>(oLogin, "txtPWD").Text = "Admin@123";
            using (MessageBoxes oBoxes = new MessageBoxes())
                Call(oLogin, "btnLogin_Click", oLogin, EventArgs.Empty);
            Assert.Equal(1, oLogin.LoginStatus);
            oLogin.Dispose();
            t.oIShowObj = new ShowObjects(ref t);
            oTools = t;
            iOrderId = Int("INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_DESCRIPTION) VALUES (@p0, @p1) RETURNING ORDER_ID", "P" + sId, "Plant " + sId);
            iGenoKey = Int("INSERT INTO GENEALOGY (OBJECT, GENEALOGY_STRING) VALUES (1, @p0) RETURNING GENO_KEY", "Engineering " + sId);
            iAlraroId = Int("INSERT INTO ALRARO_HEADER (ORDER_ID) VALUES (@p0) RETURNING ALRARO_ID", iOrderId);
            iParent = Task("Design " + sId, 0);
            iDrawings = Task("Drawings " + sId, iParent);
            iCalculations = Task("Calculations " + sId, iParent);
        }

        public int Int(string sSql, params object[] oaValues)
        {
            return oTools.ConvertToInt(oTools.Query(sSql, oaValues).Rows[0][0]);
        }

        public object Value(string sSql, params object[] oaValues)
        {
            DataTable oDt = oTools.Query(sSql, oaValues);
            return oDt.Rows.Count == 0 ? null : oDt.Rows[0][0];
        }

        /// <summary>A task id as the plan's tools reserve them (ALRARO_COUNTERS).</summary>
        public int NewTaskId()
        {
            return oTools.GenerateUniqueID(Int("UPDATE ALRARO_COUNTERS SET NEXT_ALRARO_ID = NEXT_ALRARO_ID + 1 RETURNING NEXT_ALRARO_ID - 1"));
        }

        public int Task(string sName, int iParentId)
        {
            int iTaskId = NewTaskId();
            oTools.Execute("INSERT INTO ALRARO_DETAILS (TASK_ID, ALRARO_ID, PARENT_ID, TASK_NAME, GENO_KEY, IS_SUMMARY, TASK_REVNO, CUST_WEIGHTAGE) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0, 1)", iTaskId, iAlraroId, iParentId > 0 ? (object)iParentId : DBNull.Value, sName, iGenoKey, iParentId > 0 ? 0 : 1);
            return iTaskId;
        }

        public int Document(string sDocNo)
        {
            return Int("INSERT INTO DOC_INFO (DOC_NO, DOC_DESCRIPTION, ORDER_ID, GENO_KEY) VALUES (@p0, @p1, @p2, @p3) RETURNING IDOC_ID",
                sDocNo, "Drawing " + sDocNo, iOrderId, iGenoKey);
        }

        public static object Call(object oTarget, string sMethod, params object[] oaArgs)
        {
            return oTarget.GetType().GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oTarget, oaArgs);
        }

        public static T Field<T>(object oTarget, string sName)
        {
            return (T)oTarget.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oTarget);
        }
    }

    /// <summary>The main window's screen that files mails as documents, as the test plays it: each mail becomes a document.</summary>
    internal sealed class MailFilingWindow : ShowObjects, IShowObjects
    {
        private readonly TaskPlan oPlan;

        public MailFilingWindow(ref Tools roTools, TaskPlan oPlan) : base(ref roTools)
        {
            this.oPlan = oPlan;
        }

        void IShowObjects.ShowMultipleDocumentUI_AddEmailAsLinked(ref Tools roTools, ref int riTaskId, ref DataSet roDsEmail, ref DataSet roDsSend,
            ref DataSet roDsResult, ref int riGenoKey, ref int riAttachment)
        {
            DataTable oDt = roDsResult.Tables.Add("DOCUMENTS");
            oDt.Columns.Add("IS_SUCCESS", typeof(int));
            oDt.Columns.Add("RELATION", typeof(int));
            oDt.Columns.Add("DOCUMENT_ID", typeof(int));
            foreach (DataRow oMail in roDsEmail.Tables[0].Rows)
                oDt.Rows.Add(1, oMail["LINK_TYPE"], oPlan.Document("M" + oMail["MailID"] + "-" + oPlan.sId));
        }
    }

    public class TaskTests
    {
        /// <summary>Two mails (MailID 0 and 1) without attachments, as the main window hands them, and the task's row.</summary>
        private static void MailsOf(TaskPlan oPlan, int iTaskId, ref DataSet roDsMails, ref DataSet roDsTasks, ref DataSet roDsItems)
        {
            DataSet oDsMails = roDsMails = new DataSet();
            DataTable oDt = oDsMails.Tables.Add("Mails");
            oDt.Columns.Add("MailID", typeof(int));
            oDt.Columns.Add("Subject", typeof(string));
            oDt.Rows.Add(0, "Comments on the layout");
            oDt.Rows.Add(1, "Revised loads");
            oDsMails.Tables.Add("Recipients");
            oDt = oDsMails.Tables.Add("Attachments");
            foreach (string s in new[] { "ATT_ID", "MailID" }) oDt.Columns.Add(s, typeof(int));
            oDt.Columns.Add("FileName", typeof(string));
            DataSet oDsTasks = roDsTasks = new DataSet(), oDsItems = roDsItems = new DataSet();
            oDt = oDsTasks.Tables.Add("TASKS");
            oDt.Columns.Add("TASK_ID", typeof(int));
            oDt.Columns.Add("DOC_NO", typeof(string));
            oDt.Columns.Add("SHEET_NO", typeof(string));
            oDt.Rows.Add(iTaskId, "", "");
            oDsItems.Tables.Add("ITEMS").Columns.Add("OBJECT_ID", typeof(int));

        }

        [Fact]
        public void MailsOfATaskAreFiledAndLinkedToIt()
        {
            TaskPlan oPlan = new TaskPlan();
            Tools oTools = oPlan.oTools;
            oTools.oIShowObj = new MailFilingWindow(ref oTools, oPlan);
            DataSet oDsMails = null, oDsTasks = null, oDsItems = null;
            MailsOf(oPlan, oPlan.iDrawings, ref oDsMails, ref oDsTasks, ref oDsItems);
            frmAddEmailAttachments oForm = new frmAddEmailAttachments(ref oDsMails, ref oTools, ref oDsItems, ref oDsTasks);
            oForm.ITask_ID = oPlan.iDrawings;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Assert.Equal("", oBoxes.All);
            }
            TaskPlan.Field<RadioButton>(oForm, "rbtnAddEmail").Checked = true;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                TaskPlan.Call(oForm, "btnOK_Click", oForm, EventArgs.Empty);
                Assert.Equal("", oBoxes.All);
            }

            DataTable oDtLinks = oTools.Query("SELECT D.DOC_DESCRIPTION, O.LINK_TYPE FROM ALRARO_OBJECTS O INNER JOIN DOC_INFO D ON D.IDOC_ID = O.OBJECT_ID "
                + "WHERE O.TASK_ID = @p0 AND O.OBJECT_TYPE = 0 ORDER BY D.DOC_NO", oPlan.iDrawings);
            Assert.Equal(2, oDtLinks.Rows.Count);
            Assert.Equal("Drawing M0-" + oPlan.sId, oDtLinks.Rows[0][0]);
            Assert.Equal(0, oDtLinks.Rows[1]["LINK_TYPE"]);
            Assert.True(oForm.IsDisposed || !oForm.Visible);
        }
    
        [Fact]
        public void AttachmentsNeedOneTicked()
        {
            TaskPlan oPlan = new TaskPlan();
            Tools oTools = oPlan.oTools;
            DataSet oDsMails = null, oDsTasks = null, oDsItems = null;
            MailsOf(oPlan, oPlan.iCalculations, ref oDsMails, ref oDsTasks, ref oDsItems);
            oDsMails.Tables["Attachments"].Rows.Add(0, 0, "loads.xlsx");
            frmAddEmailAttachments oForm = new frmAddEmailAttachments(ref oDsMails, ref oTools, ref oDsItems, ref oDsTasks);
            oForm.ITask_ID = oPlan.iCalculations;
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                oForm.Show();
                TaskPlan.Field<RadioButton>(oForm, "rbtnAddEmail").Checked = true;
                TaskPlan.Field<RadioButton>(oForm, "rbtnAddEmailAttach").Checked = true;
                TaskPlan.Call(oForm, "btnOK_Click", oForm, EventArgs.Empty);
                Assert.Equal(new[] { "M_2203" }, oBoxes.Texts);
            }
            Assert.Equal(0, oPlan.Int("SELECT COUNT(*) FROM ALRARO_OBJECTS WHERE TASK_ID = @p0", oPlan.iCalculations));
            oForm.Dispose();
        }
    }
}
