using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Shared;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>The grid stand-in as a first-commit dialog drives it: frmAssignPlantToUser (plants of a user).</summary>
    public class GridTests
    {
        private static T Field<T>(Form oForm, string sName)
        {
            return (T)oForm.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
        }

        private static int HandleOf(GridView oView, string sPlant)
        {
            for (int i = 0; i < oView.RowCount; i++)
                if ((string)oView.GetRowCellValue(i, "PLANT_DESC") == sPlant) return i;
            return -1;
        }

        /// <summary>A click on a cell of the grid's rows, as the user's mouse gives it.</summary>
        private static void ClickCell(GridControl oGrid, int iRow, int iColumn)
        {
            DataGridView dgv = oGrid.Controls.OfType<DataGridView>().Single();
            dgv.CurrentCell = dgv.Rows[iRow].Cells[iColumn];
            typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dgv,
                new object[] { new DataGridViewCellMouseEventArgs(iColumn, iRow, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
        }

        [Fact]
        public void PlantMovesToTheUserAndItsTickMakesItTheDefault()
        {
            Tools oTools = new Tools();
            string sId = Guid.NewGuid().ToString("N").Substring(0, 8), sLogin = "plants_" + sId;
            string sOld = "Old " + sId, sNew = "New " + sId;
            int iOld = oTools.ConvertToInt(oTools.Query("INSERT INTO PLANT_MASTER (PLANT_CODE, PLANT_DESC) VALUES (@p0, @p1) RETURNING PLANT_ID", "O" + sId, sOld).Rows[0][0]);
            oTools.Execute("INSERT INTO PLANT_MASTER (PLANT_CODE, PLANT_DESC) VALUES (@p0, @p1)", "N" + sId, sNew);
            oTools.Execute("INSERT INTO USER_PLANTS (LOGIN_NAME, PLANT_ID, IS_DEFAULT) VALUES (@p0, @p1, 1)", sLogin, iOld);

            frmAssignPlantToUser oForm = new frmAssignPlantToUser(ref oTools, sLogin, false);
            oForm.Show();
            GridView gvAvailable = Field<GridView>(oForm, "gvPlantlist"), gvAssigned = Field<GridView>(oForm, "gvAssignedPlants");
            Assert.Equal(-1, HandleOf(gvAvailable, sOld));
            Assert.Equal("O" + sId, gvAssigned.GetRowCellValue(HandleOf(gvAssigned, sOld), "PLANT_CODE"));

            // The new plant picked in the available grid and moved over with the Select button.
            gvAvailable.FocusedRowHandle = HandleOf(gvAvailable, sNew);
            Field<Button>(oForm, "btnSelect").PerformClick();
            Assert.Equal(-1, HandleOf(gvAvailable, sNew));
            int iNew = HandleOf(gvAssigned, sNew);
            Assert.Equal(0, Convert.ToInt32(gvAssigned.GetDataRow(iNew)["IS_DEFAULT"]));

            // Ticking its default box reaches rpiChkEdit_CheckStateChanged, which moves the default to it.
            ClickCell(Field<GridControl>(oForm, "gcAssignedPlants"), iNew, 1);
            Assert.Equal(1, Convert.ToInt32(gvAssigned.GetRowCellValue(HandleOf(gvAssigned, sNew), "IS_DEFAULT")));
            Assert.Equal(0, Convert.ToInt32(gvAssigned.GetRowCellValue(HandleOf(gvAssigned, sOld), "IS_DEFAULT")));
            Field<Button>(oForm, "btnOk").PerformClick();
            Assert.Equal(1, oForm.iFormOperation);
        }
    }
}
