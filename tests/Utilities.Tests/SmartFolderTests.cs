using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Nucleus_GateWay;
using Nucleus_GateWay.Utilities;
using Shared;
using Xunit;
using static Utilities.Tests.FolderTests;

namespace Utilities.Tests
{
    /// <summary>Issue 8: smart (personal) folders and their rules (F22, F23, F25, F26), DocumentTools job 21, ALRAROPublicTools job 10.</summary>
    public class SmartFolderTests
    {
        private Tools oTools = new Tools { LoginName = "sf_" + Uid(), UserName = "Smart" };

        public SmartFolderTests()
        {
            // A logged-in session: the gateway answers requests with its token.
            oTools.sToken = Guid.NewGuid().ToString("N");
            oTools.Execute("INSERT INTO LOGIN_DETAILS (LOGIN_NAME, SERVER_ID, LOGIN_DATE, LAST_ACCESS_TIME, TOKEN) VALUES (@p0, 1, GETDATE(), GETDATE(), @p1)",
                oTools.LoginName, oTools.sToken);
        }

        /// <summary>The folder's header and rules as the explorer hands them to the dialog for editing.</summary>
        private DataSet Details(int iFolderId)
        {
            DataRequest oReq = new DataRequest { Token = oTools.sToken };
            oReq.objectProperties.Add(new ObjectProperty { PROPERTY = "FOLDER_ID", PROPERTY_VALUE = iFolderId });
            oReq.objectProperties.Add(new ObjectProperty { PROPERTY = "PERSONAL_FOLDER_PROPERTIES", PROPERTY_VALUE = new List<int> { 3, 2 } });
            cWebAPI oApi = new cWebAPI(ref oTools);
            return oApi.ConvertDataListToDataSet(oApi.Post<DataRequest, DataResponse>("PersonalFolder/GetPersonalFolderDetails", oReq).DataList);
        }

        /// <summary>A rule typed into the grid's row as the user picks it: property, then operator and value (and/or, brackets).</summary>
        private static void Rule(Form oForm, int iRow, string sJoin, string sOpen, int iProperty, int iOperator, string sValue, string sClose)
        {
            GridView gv = Field<GridView>(oForm, "gvRuleDetails");
            gv.SetRowCellValue(iRow, "CONDITION1", sJoin);
            gv.SetRowCellValue(iRow, "CONDITION2", sOpen);
            gv.SetRowCellValue(iRow, "PF_PROPERTY_ID", iProperty.ToString());
            // Leaving the property cell for the operator cell takes the property's kind into the row.
            DataGridView dgv = Field<GridControl>(oForm, "grdRuleDetails").Controls.OfType<DataGridView>().Single();
            dgv.CurrentCell = dgv.Rows[iRow].Cells[3];
            dgv.CurrentCell = dgv.Rows[iRow].Cells[4];
            gv.SetRowCellValue(iRow, "OPERATOR", iOperator);
            gv.SetRowCellValue(iRow, "PROPERTY_VALUE", sValue);
            gv.SetRowCellValue(iRow, "CONDITION3", sClose);
        }

        private DataTable Rules(int iFolderId)
        {
            return oTools.Query("SELECT SL_NO, CONDITION1, CONDITION2, PROPERTY_ID, OPERATOR, PROPERTY_VALUE, CONDITION3, PF_CRITERIA_ID FROM PERSONAL_FOLDER_RULES "
                + "WHERE FOLDER_ID = @p0 ORDER BY SL_NO", iFolderId);
        }

        [Fact]
        public void SmartFolderWithTwoRulesIsSavedReopenedAndOneRuleEdited()
        {
            string sName = "Released drawings " + Uid();
            frmAddNewSmartFolder oForm = new frmAddNewSmartFolder(0, 0, 0, 0, 0, 0, ref oTools, -1);
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Dialogs.Find<TextBox>(oForm, "txtFolderName").Text = sName;
                Dialogs.Click(oForm, "btnAddCriteria");
                Rule(oForm, 0, "", "", 3, (int)eOperator.Equals, "Released", "");
                Dialogs.Click(oForm, "btnAddCriteria");
                Rule(oForm, 1, "AND", "(", 1, (int)eOperator.Starts_With, "DWG", ")");
                Dialogs.Click(oForm, "btnOK");
                Assert.Equal("M_9565", oBoxes.All);
            }
            int iFolder = oTools.ConvertToInt(oTools.Query("SELECT FOLDER_ID FROM PERSONAL_FOLDER WHERE FOLDER_NAME = @p0 AND LOGIN_NAME = @p1 AND OBJECT_TYPE = 0",
                sName, oTools.LoginName).Rows[0][0]);
            Assert.Equal(iFolder, oForm.iFolderIdEdit);
            DataTable oRules = Rules(iFolder);
            Assert.Equal("1,3,1,", string.Join(",", oRules.Rows[0]["SL_NO"], oRules.Rows[0]["PROPERTY_ID"], oRules.Rows[0]["PROPERTY_VALUE"], oRules.Rows[0]["CONDITION1"]));
            Assert.Equal("AND,(,1,5,DWG,)", string.Join(",", oRules.Rows[1]["CONDITION1"], oRules.Rows[1]["CONDITION2"], oRules.Rows[1]["PROPERTY_ID"],
                oRules.Rows[1]["OPERATOR"], oRules.Rows[1]["PROPERTY_VALUE"], oRules.Rows[1]["CONDITION3"]));

            // Reopened: the dialog shows both rules; the second one's value is changed.
            frmAddNewSmartFolder oEdit = new frmAddNewSmartFolder(1, 0, 0, 0, 0, 0, ref oTools, -1, Details(iFolder));
            using (var oBoxes = new MessageBoxes())
            {
                oEdit.Show();
                Assert.Equal(sName, Dialogs.Find<TextBox>(oEdit, "txtFolderName").Text);
                GridView gv = Field<GridView>(oEdit, "gvRuleDetails");
                Assert.Equal(2, gv.RowCount);
                Assert.Equal("Released", gv.GetRowCellValue(0, "PROPERTY_VALUE"));
                Assert.Equal("DWG", gv.GetRowCellValue(1, "PROPERTY_VALUE"));
                gv.SetRowCellValue(1, "PROPERTY_VALUE", "DRG");
                Dialogs.Click(oEdit, "btnOK");
                Assert.DoesNotContain("rror", oBoxes.All);
            }
            oRules = Rules(iFolder);
            Assert.Equal(2, oRules.Rows.Count);
            Assert.Equal("DRG", oRules.Rows[1]["PROPERTY_VALUE"]);
            Assert.Equal("1", oRules.Rows[0]["PROPERTY_VALUE"]);
        }

        [Fact]
        public void RuleWithAnUnclosedBracketAndFolderWithoutNameAreRefused()
        {
            frmAddNewSmartFolder oForm = new frmAddNewSmartFolder(0, 0, 0, 0, 0, 0, ref oTools, -1);
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Dialogs.Click(oForm, "btnAddCriteria");
                Rule(oForm, 0, "", "(", 1, (int)eOperator.Starts_With, "DWG", "");
                Dialogs.Click(oForm, "btnOK");
                Dialogs.Find<TextBox>(oForm, "txtFolderName").Text = "Unclosed " + Uid();
                Dialogs.Click(oForm, "btnOK");
                Assert.Equal(new[] { "M_1765", "M_9564" }, oBoxes.Texts.ToArray());
            }
            Assert.Equal(0, oTools.ConvertToInt(oTools.Query("SELECT COUNT(*) FROM PERSONAL_FOLDER WHERE LOGIN_NAME = @p0", oTools.LoginName).Rows[0][0]));
            oForm.Close();
        }

        [Fact]
        public void FoldersAreMadeFromAGenealogyWithARuleOnEachLeaf()
        {
            string sId = Uid().ToString();
            Func<string, object, int> Geno = (s, p) => oTools.ConvertToInt(oTools.Query("INSERT INTO GENEALOGY (PARENT_GENO_KEY, OBJECT, LEVEL_NUMBER, LEVEL_CODE, "
                + "LEVEL_DESCRIPTION, GENEALOGY_STRING, GEN_STR_DISP_STYLE_CODE) VALUES (@p0, 2, 0, @p1, @p1, @p1, @p1) RETURNING GENO_KEY", p, s + sId).Rows[0][0]);
            int iRoot = Geno("PLANT", DBNull.Value), iA = Geno("PUMPS", iRoot), iB = Geno("VALVES", iRoot);
            frmAddNewSmartFolder oForm = new frmAddNewSmartFolder(0, 0, 0, 0, 0, 0, ref oTools, -1);
            using (var oBoxes = new MessageBoxes())
            {
                oForm.Show();
                Dialogs.Find<RadioButton>(oForm, "rbCreatefromGenealogy").Checked = true;
                using (new Dialogs<Form>(f => { Dialogs.Find<TextBox>(f, "txtFilter").Text = "PLANT" + sId; Dialogs.PickFirstRow(f); Dialogs.Click(f, "btnOK"); }))
                    Dialogs.Click(oForm, "btnBrowse");
                Dialogs.Click(oForm, "btnOK");
                Assert.Equal("Folders successfully created.", oBoxes.All);
            }
            DataTable oDt = oTools.Query("SELECT F.FOLDER_ID, F.FOLDER_NAME, P.FOLDER_NAME AS PARENT FROM PERSONAL_FOLDER F LEFT JOIN PERSONAL_FOLDER P ON P.FOLDER_ID = F.PARENT_FOLDER_ID "
                + "WHERE F.LOGIN_NAME = @p0 ORDER BY F.FOLDER_NAME", oTools.LoginName);
            Assert.Equal("PLANT" + sId + ":,PUMPS" + sId + ":PLANT" + sId + ",VALVES" + sId + ":PLANT" + sId,
                string.Join(",", oDt.Rows.Cast<DataRow>().Select(r => r["FOLDER_NAME"] + ":" + r["PARENT"])));
            DataTable oRules = Rules(oTools.ConvertToInt(oDt.Rows[1]["FOLDER_ID"]));
            Assert.Equal("4,13", oRules.Rows[0]["PROPERTY_ID"] + "," + oRules.Rows[0]["OPERATOR"]);
            Assert.Equal(iA.ToString(), oTools.Query("SELECT PROPERTY_KEY_VALUE FROM PERSONAL_FOLDER_RULES WHERE FOLDER_ID = @p0", oDt.Rows[1]["FOLDER_ID"]).Rows[0][0]);
        }
    }
}
