/*
 * Checks frmAssignPlantToUser with two plants created for the test. It sets up a user who already
 * has the old plant as default, moves the new plant over with the Select button and ticks its
 * default box. Rows are found by description through Kit.RowOf, since row handles depend on other
 * data in the tables.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Shared;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>The grid stand-in as a first-commit dialog drives it: frmAssignPlantToUser (plants of a user).</summary>
    public class GridTests
    {
        [Fact]
        public void PlantMovesToTheUserAndItsTickMakesItTheDefault()
        {
            Tools oTools = new Tools();
            string sId = Guid.NewGuid().ToString("N").Substring(0, 8), sLogin = "plants_" + sId;
            string sOld = "Old " + sId, sNew = "New " + sId;
            int iOld = oTools.ConvertToInt(oTools.Query("INSERT INTO PLANT_MASTER (PLANT_CODE, PLANT_DESC) VALUES (@p0, @p1) RETURNING PLANT_ID", "O" + sId, sOld).Rows[0][0]);
            oTools.Execute("INSERT INTO PLANT_MASTER (PLANT_CODE, PLANT_DESC) VALUES (@p0, @p1)", "N" + sId, sNew);
            // The user starts with the old plant as default, so the available grid must leave it
            // out.
            oTools.Execute("INSERT INTO USER_PLANTS (LOGIN_NAME, PLANT_ID, IS_DEFAULT) VALUES (@p0, @p1, 1)", sLogin, iOld);

            frmAssignPlantToUser oForm = new frmAssignPlantToUser(ref oTools, sLogin, false);
            oForm.Show();
            GridView gvAvailable = Field<GridView>(oForm, "gvPlantlist"), gvAssigned = Field<GridView>(oForm, "gvAssignedPlants");
            // -1 from RowOf means the assigned plant is not offered as available.
            Assert.Equal(-1, RowOf(gvAvailable, "PLANT_DESC", sOld));
            Assert.Equal("O" + sId, gvAssigned.GetRowCellValue(RowOf(gvAssigned, "PLANT_DESC", sOld), "PLANT_CODE"));

            // The new plant picked in the available grid and moved over with the Select button.
            gvAvailable.FocusedRowHandle = RowOf(gvAvailable, "PLANT_DESC", sNew);
            Field<Button>(oForm, "btnSelect").PerformClick();
            Assert.Equal(-1, RowOf(gvAvailable, "PLANT_DESC", sNew));
            int iNew = RowOf(gvAssigned, "PLANT_DESC", sNew);
            // A plant just moved over does not become the default.
            Assert.Equal(0, Convert.ToInt32(gvAssigned.GetDataRow(iNew)["IS_DEFAULT"]));

            // Ticking its default box reaches rpiChkEdit_CheckStateChanged, which moves the default to it.
            ClickCell(Field<GridControl>(oForm, "gcAssignedPlants"), iNew, 1);
            // Rows are looked up again by description after the tick rather than reusing iNew.
            Assert.Equal(1, Convert.ToInt32(gvAssigned.GetRowCellValue(RowOf(gvAssigned, "PLANT_DESC", sNew), "IS_DEFAULT")));
            // Only one default is kept: the old plant loses it.
            Assert.Equal(0, Convert.ToInt32(gvAssigned.GetRowCellValue(RowOf(gvAssigned, "PLANT_DESC", sOld), "IS_DEFAULT")));
            Field<Button>(oForm, "btnOk").PerformClick();
            // iFormOperation is 1 after OK.
            Assert.Equal(1, oForm.iFormOperation);
        }
    }
}
