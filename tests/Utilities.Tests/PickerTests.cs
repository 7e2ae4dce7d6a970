/*
 * Drives the search pickers and the user list through the Dialogs helper, which sets a filter,
 * ticks rows in the grid and presses OK. Each test then checks what the picker hands back in its
 * dataset or on the form. Rows are made with names that end in sRun, so the filter and the
 * assertions meet only this run's rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    public class PickerTests
    {
        /// <summary>
        /// This is the tick count without its first eight digits, shared by every test in the
        /// class; for ticks 638000000012345678 it is "0012345678".
        /// </summary>
        private static readonly string sRun = DateTime.Now.Ticks.ToString().Substring(8);

        [Fact]
        public void ProjectPickerHandsBackTheFilteredRowPicked()
        {
            Tools oTools = new Tools();
            // Two orders get different prefixes, so the filter "PB-" plus sRun leaves only the
            // second one to pick.
            oTools.Execute("INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_DESCRIPTION) VALUES (@p0, 'one'), (@p1, 'two')", "PA-" + sRun, "PB-" + sRun);
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
            using (new Dialogs<Form>(f => { Dialogs.Find<TextBox>(f, "txtFilter").Text = "PB-" + sRun; Dialogs.PickFirstRow(f); Dialogs.Click(f, "btnOK"); }))
                Assert.Equal(1, oSearch.Get_Order(ref oDs, false, ref sErr, "", false));
            Assert.Equal(DialogResult.OK, oSearch.DialogResult);
            // Single() fails unless exactly the one picked row came back.
            Assert.Equal("PB-" + sRun, oDs.Tables[0].Rows.Cast<DataRow>().Single()["ORDER_NO"]);
        }

        [Fact]
        public void OriginPickerHandsBackTheTickedOrigins()
        {
            Tools oTools = new Tools();
            oTools.Execute("INSERT INTO VENDOR_HDR_MST (VENDOR_CODE, VENDOR_NAME) VALUES (@p0, 'Vendor one'), (@p1, 'Vendor two')", "V1-" + sRun, "V2-" + sRun);
            // The second vendor's ORIGIN_ID is passed in as already selected. The lambda ticks the
            // first filtered row, and both codes are expected back.
            int iSecond = oTools.ConvertToInt(oTools.Query("SELECT ORIGIN_ID FROM VENDOR_HDR_MST WHERE VENDOR_CODE = @p0", "V2-" + sRun).Rows[0][0]);
            using (Search.frmSelectOrigin oForm = new Search.frmSelectOrigin(ref oTools) { bIsMultySelect = true, sSelOriginIDs = iSecond.ToString() })
            {
                using (new Dialogs<Search.frmSelectOrigin>(f =>
                {
                    Dialogs.Find<TextBox>(f, "txtFilter").Text = "-" + sRun;
                    DataGridView oGrid = Dialogs.Find<DataGridView>(f, "grdList");
                    DataRowView oFirst = (DataRowView)oGrid.Rows[0].DataBoundItem;
                    oFirst["ICHK"] = 1;
                    Dialogs.Click(f, "btnOK");
                }))
                    oForm.ShowDialog();
                Assert.Equal(DialogResult.OK, oForm.DialogResult);
                // Sorting the codes makes the comparison independent of grid order.
                Assert.Equal(new[] { "V1-" + sRun, "V2-" + sRun }, oForm.oDsSelected.Tables[0].Rows.Cast<DataRow>().Select(r => r["ORIGIN_CODE"].ToString()).OrderBy(s => s));
                Assert.Equal(1, oForm.iOriginType);
            }
        }

        [Fact]
        public void UserListMarksAddedAndRemovedUsers()
        {
            Tools oTools = new Tools();
            // Three users are inserted, but the dataset loads only Keep and Drop. Ordering by
            // USER_NAME descending puts Keep first, since "K" sorts after "D"; Add appears only in
            // the picker's list.
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, 'Keep'), (@p1, 'Drop'), (@p2, 'Add')", "uk" + sRun, "ud" + sRun, "ua" + sRun);
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            oTools.GetData(oTools.Native, new[] { "*,SELECT LOGIN_NAME, USER_NAME FROM USER_MSTR WHERE LOGIN_NAME IN (N'uk" + sRun + "', N'ud" + sRun + "') ORDER BY USER_NAME DESC" }, ref oDs, ref sErr);
            Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
            using (new Dialogs<Form>(f =>
            {
                DataGridView oGrid = Dialogs.Find<DataGridView>(f, "grdList");
                foreach (DataGridViewRow oRow in oGrid.Rows)
                {
                    DataRowView oItem = (DataRowView)oRow.DataBoundItem;
                    // Drop is unticked and Add is ticked; the ticks of all other rows stay as
                    // shown.
                    if (oItem["LOGIN_NAME"].ToString() == "ud" + sRun) oItem["ICHK"] = 0;
                    if (oItem["LOGIN_NAME"].ToString() == "ua" + sRun) oItem["ICHK"] = 1;
                }
                Dialogs.Click(f, "btnOK");
            }))
                Assert.Equal(1, oSearch.Get_SelectUsers(ref oDs, ref sErr, false, null));
            // ROW_STATUS reads O for the kept user, D for the dropped one and A for the added one.
            // The added user is appended as the third row.
            Assert.Equal("O,D,A", string.Join(",", oDs.Tables[0].Rows.Cast<DataRow>().Select(r => r["ROW_STATUS"])));
            Assert.Equal("ua" + sRun, oDs.Tables[0].Rows[2]["LOGIN_NAME"]);
        }

        [Fact]
        public void UserPickerShowsCurrentUsersTickedAndUntickingDropsThem()
        {
            Tools oTools = new Tools();
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, 'Shown')", "us" + sRun);
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            oTools.GetData(oTools.Native, new[] { "*,SELECT LOGIN_NAME, USER_NAME FROM USER_MSTR WHERE LOGIN_NAME = N'us" + sRun + "'" }, ref oDs, ref sErr);
            bool bShown = false;
            using (new Dialogs<Form>(f =>
            {
                DataGridViewRow oRow = Dialogs.Find<DataGridView>(f, "grdList").Rows.Cast<DataGridViewRow>().Single(r => ((DataRowView)r.DataBoundItem)["LOGIN_NAME"].ToString() == "us" + sRun);
                // Reading the tick before changing it proves that users already in the dataset are
                // shown ticked.
                bShown = true.Equals(oRow.Cells["ICHK"].Value);
                oRow.Cells["ICHK"].Value = false;
                Dialogs.Click(f, "btnOK");
            }))
                Assert.Equal(1, new Search.CommomSearch(ref oTools).Get_SelectUsers(ref oDs, ref sErr, false, null));
            Assert.True(bShown);
            // Unticking the dataset's only user marks its row D.
            Assert.Equal("D", oDs.Tables[0].Rows[0]["ROW_STATUS"]);
        }
    }
}
