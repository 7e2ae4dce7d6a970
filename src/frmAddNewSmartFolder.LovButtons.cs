/*
 * Handles the buttons of the in-grid editors on the rule-details grid and loads the custom
 * property definitions those editors look up. The date, LOV and wrench-LOV handlers work on the
 * focused data row of gvRuleDetails. Their Delete button clears PROPERTY_VALUE and
 * PROPERTY_KEY_VALUE, and their Combo button opens a modal picker and writes the choice into the
 * row and into the open in-place editor. FillCustomProp replaces the shared oDsCustomProp DataSet,
 * and the two LOV handlers search that DataSet by FIELD_NAME for a CHAR_ID; while it is null or
 * has no rows, their Combo buttons do nothing. The remaining handlers either commit the grid edit
 * into oDsCriteria or call AddCriteria, and each handler logs its errors through oTools.ErrorLog
 * and shows them in a warning box.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Reflection;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;

namespace Utilities
{
	public partial class frmAddNewSmartFolder : Form
	{
		/// <summary>
		/// Occurs when clicking on the drop-down button of select date
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Button pressed event arguments</param>
		private void rpiSelectDate_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			DateTime oDateTime = new DateTime();
			string sSelectedDate = string.Empty;

			try
			{
				// If the focused view is not a GridView, this cast throws and control goes to the
				// catch below. The row itself is always read from gvRuleDetails, even when
				// currentView is some other view.
				GridView currentView = (GridView)grdRuleDetails.FocusedView;
				DataRow row = gvRuleDetails.GetDataRow(gvRuleDetails.FocusedRowHandle);

				// Clearing sets both the display text and the key to empty. The open editor's text
				// is set as well so that it shows the same empty value as the row.
				if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
				{
					if (row != null)
					{
						row["PROPERTY_VALUE"] = string.Empty;
						row["PROPERTY_KEY_VALUE"] = string.Empty;

						if (currentView != null)
							if (currentView.ActiveEditor != null)
								currentView.ActiveEditor.Text = row["PROPERTY_VALUE"].ToString();
					}
				}
				else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
				{
					// The picker is built with oTools and the arguments 0 and -1. When a row is
					// focused, the picker is seeded with that row's current PROPERTY_VALUE.
					frmSelectDate frmSelectDate = null;
					frmSelectDate = new frmSelectDate(oTools, 0, -1);
					frmSelectDate.StartPosition = FormStartPosition.CenterScreen;

					if (row != null)
						frmSelectDate.DateString = row["PROPERTY_VALUE"].ToString();

					// ShowDialog blocks until the picker closes. Both results are read afterwards
					// whatever the dialog result was, so a cancelled picker still hands back its
					// date string.
					frmSelectDate.ShowDialog(this);
					oDateTime = frmSelectDate.SelectedDate;
					sSelectedDate = frmSelectDate.DateString;

					if (row != null)
					{
						// The date picker reports "None" when an actual calendar date was chosen.
						// In that case the grid shows the date in the local format and the key
						// column keeps the DateTime itself. Any other new string is stored as both
						// the display value and the key value; the unchanged text a cancelled
						// picker hands back leaves the key value as it was.
						if (sSelectedDate == "None")
						{
							// The display value is the date formatted with
							// oTools.sLocalDateFormat. The key column gets the DateTime value
							// itself, not the formatted text.
							row["PROPERTY_VALUE"] = oDateTime.ToString(oTools.sLocalDateFormat);
							if (currentView != null)
								if (currentView.ActiveEditor != null)
									currentView.ActiveEditor.Text = oDateTime.ToString(oTools.sLocalDateFormat);

							row["PROPERTY_KEY_VALUE"] = oDateTime;
						}
						else
						{
							// This comparison must come before PROPERTY_VALUE is overwritten on
							// the next line. If the two lines were swapped, the strings would
							// always be equal and the key would never be updated.
							if (sSelectedDate != row["PROPERTY_VALUE"].ToString())
								row["PROPERTY_KEY_VALUE"] = sSelectedDate;
							row["PROPERTY_VALUE"] = sSelectedDate;
							if (currentView != null)
								if (currentView.ActiveEditor != null)
									currentView.ActiveEditor.Text = sSelectedDate;
						}

					}
				}
			}
			catch (Exception ex)
			{
				// Logging has its own try so that a failure while logging cannot stop the message
				// box from being shown.
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, MethodBase.GetCurrentMethod().Name, Name, GetType().Namespace);
				}
				catch { }
				// A message box appears only when the exception message is not blank after
				// trimming.
				if (ex.Message.ToString().Trim().Length > 0)
				{
					MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Custom property types detail
		/// </summary>
		/// <param name="iObjectType">Object Type</param>
		/// <param name="sErr">Error message</param>
		/// <returns>0 when no custom property was found, 1 when data was loaded, -1 otherwise</returns>
		private int FillCustomProp(int iObjectType, ref string sErr)
		{
			// The query goes to oTools.GetData as the single entry of this array, prefixed with
			// "*,".
			string[] saPromptValues = new string[1];
			int iRet = -1;
			int iReturnValue = -1;
			string sTable = string.Empty;

			// oDsCustomProp is replaced with a new empty DataSet on every call, before the query
			// runs. A failed or unmatched query therefore leaves the LOV handlers with nothing to
			// search.
			oDsCustomProp = new DataSet();
			DataTable oDtTemp = new DataTable();

			try
			{
				// Every case selects the same columns, limited by COT.OBJECT_TYPE. Cases 0, 1, 2
				// and 5 also keep only classes whose OBJ_TYPE_ID is a genealogy key in the
				// matching DP_LEVEL table that is not the PARENT_GENO_KEY of any genealogy row
				// with that OBJECT value. The other cases filter on a fixed OBJ_TYPE value
				// instead.
				switch (iObjectType)
				{
					case 0:
						//'Document
						saPromptValues[0] = "*,SELECT  DISTINCT   CUSTOM_CHAR_MSTR.CHAR_ID,CUSTOM_CHAR_MSTR.DATA_TYPE, CUSTOM_CHAR_MSTR.CHAR_NAME, COT.FIELD_NAME, CUSTOM_CHAR_MSTR.TABLE_ID , CUSTOM_CHAR_MSTR.LOV_TYPE , CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID FROM CUSTOM_CHAR_MSTR INNER JOIN  CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 0" +
												 "WHERE CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE_ID IN ( SELECT DISTINCT G.GeNO_KEY FROM GENEALOGY G INNER JOIN DP_LEVEL_DOC D ON G.GENO_KEY=D.GENO_KEY WHERE G.GENO_KEY NOT IN" +
												 " ( SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=" + iObjectType.ToString() + ")) AND CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=" + iObjectType.ToString() + "  ORDER BY CUSTOM_CHAR_MSTR.CHAR_NAME ";
						break;
					case 1:
						//'Task
						saPromptValues[0] = "*,SELECT  DISTINCT   CUSTOM_CHAR_MSTR.CHAR_ID,CUSTOM_CHAR_MSTR.DATA_TYPE, CUSTOM_CHAR_MSTR.CHAR_NAME, COT.FIELD_NAME, CUSTOM_CHAR_MSTR.TABLE_ID , CUSTOM_CHAR_MSTR.LOV_TYPE , CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID FROM CUSTOM_CHAR_MSTR INNER JOIN  CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 1" +
												 "WHERE CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE_ID IN ( SELECT DISTINCT G.GeNO_KEY FROM GENEALOGY G INNER JOIN DP_LEVEL_TASK D ON G.GENO_KEY=D.GENO_KEY WHERE G.GENO_KEY NOT IN" +
												 " ( SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=" + iObjectType.ToString() + ")) AND CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=" + iObjectType.ToString() + "  ORDER BY CUSTOM_CHAR_MSTR.CHAR_NAME ";
						break;
					case 2:
						//'Part
						saPromptValues[0] = "*,SELECT  DISTINCT   CUSTOM_CHAR_MSTR.CHAR_ID,CUSTOM_CHAR_MSTR.DATA_TYPE, CUSTOM_CHAR_MSTR.CHAR_NAME, COT.FIELD_NAME, CUSTOM_CHAR_MSTR.TABLE_ID , CUSTOM_CHAR_MSTR.LOV_TYPE , CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID FROM CUSTOM_CHAR_MSTR INNER JOIN  CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 2" +
												 "WHERE CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE_ID IN ( SELECT DISTINCT G.GeNO_KEY FROM GENEALOGY G INNER JOIN DP_LEVEL_PART D ON G.GENO_KEY=D.GENO_KEY WHERE G.GENO_KEY NOT IN" +
												 " ( SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=" + iObjectType.ToString() + ")) AND CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=" + iObjectType.ToString() + "  ORDER BY CUSTOM_CHAR_MSTR.CHAR_NAME ";
						break;
					case 5:
						//'Project
						saPromptValues[0] = "*,SELECT  DISTINCT   CUSTOM_CHAR_MSTR.CHAR_ID,CUSTOM_CHAR_MSTR.DATA_TYPE, CUSTOM_CHAR_MSTR.CHAR_NAME, COT.FIELD_NAME, CUSTOM_CHAR_MSTR.TABLE_ID , CUSTOM_CHAR_MSTR.LOV_TYPE , CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID FROM CUSTOM_CHAR_MSTR INNER JOIN  CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 5" +
												 "WHERE CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE_ID IN ( SELECT DISTINCT G.GeNO_KEY FROM GENEALOGY G INNER JOIN DP_LEVEL_PROJECT D ON G.GENO_KEY=D.GENO_KEY WHERE G.GENO_KEY NOT IN" +
												 " ( SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=" + iObjectType.ToString() + ")) AND CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=" + iObjectType.ToString() + "  ORDER BY CUSTOM_CHAR_MSTR.CHAR_NAME ";
						break;
					// Type 6 reuses the project query unchanged, with 5 as the object type in
					// every filter.
					case 6:
                        //'Process = Project
                        saPromptValues[0] = "*,SELECT  DISTINCT   CUSTOM_CHAR_MSTR.CHAR_ID,CUSTOM_CHAR_MSTR.DATA_TYPE, CUSTOM_CHAR_MSTR.CHAR_NAME, COT.FIELD_NAME, CUSTOM_CHAR_MSTR.TABLE_ID , CUSTOM_CHAR_MSTR.LOV_TYPE , CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID FROM CUSTOM_CHAR_MSTR INNER JOIN  CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 5" +
												 "WHERE CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE_ID IN ( SELECT DISTINCT G.GeNO_KEY FROM GENEALOGY G INNER JOIN DP_LEVEL_PROJECT D ON G.GENO_KEY=D.GENO_KEY WHERE G.GENO_KEY NOT IN" +
												 " ( SELECT PARENT_GENO_KEY FROM GENEALOGY WHERE OBJECT=" + 5.ToString() + ")) AND CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=" + 5.ToString() + "  ORDER BY CUSTOM_CHAR_MSTR.CHAR_NAME ";
						break;
					// From here on, the OBJ_TYPE filter uses a number that differs from the case
					// label: 8 uses 502, 13 uses 23 and 39 uses 41. Case 3 is the exception and
					// uses 3.
					case 8:
						//'Place Equipment = Equipment
						saPromptValues[0] = "*,SELECT  DISTINCT   CUSTOM_CHAR_MSTR.CHAR_ID,CUSTOM_CHAR_MSTR.DATA_TYPE, CUSTOM_CHAR_MSTR.CHAR_NAME, COT.FIELD_NAME, CUSTOM_CHAR_MSTR.TABLE_ID , CUSTOM_CHAR_MSTR.LOV_TYPE , CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID FROM CUSTOM_CHAR_MSTR INNER JOIN  CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 8" +
												 "WHERE CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=" + 502.ToString() + "  ORDER BY CUSTOM_CHAR_MSTR.CHAR_NAME ";
						break;
					case 3:
						//'Markup
						saPromptValues[0] = "*,SELECT  DISTINCT   CUSTOM_CHAR_MSTR.CHAR_ID,CUSTOM_CHAR_MSTR.DATA_TYPE, CUSTOM_CHAR_MSTR.CHAR_NAME, COT.FIELD_NAME, CUSTOM_CHAR_MSTR.TABLE_ID , CUSTOM_CHAR_MSTR.LOV_TYPE , CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID FROM CUSTOM_CHAR_MSTR INNER JOIN  CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 3" +
												 "WHERE CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=" + 3.ToString() + "  ORDER BY CUSTOM_CHAR_MSTR.CHAR_NAME ";
						break;
					case 13:
						//'Document Attachment
						saPromptValues[0] = "*,SELECT  DISTINCT   CUSTOM_CHAR_MSTR.CHAR_ID,CUSTOM_CHAR_MSTR.DATA_TYPE, CUSTOM_CHAR_MSTR.CHAR_NAME, COT.FIELD_NAME, CUSTOM_CHAR_MSTR.TABLE_ID , CUSTOM_CHAR_MSTR.LOV_TYPE , CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID FROM CUSTOM_CHAR_MSTR INNER JOIN  CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 13" +
												 "WHERE CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=" + 23.ToString() + "  ORDER BY CUSTOM_CHAR_MSTR.CHAR_NAME ";
						break;
                    case 39:
                        //'Document Event
                        saPromptValues[0] = "*,SELECT  DISTINCT   CUSTOM_CHAR_MSTR.CHAR_ID,CUSTOM_CHAR_MSTR.DATA_TYPE, CUSTOM_CHAR_MSTR.CHAR_NAME, COT.FIELD_NAME, CUSTOM_CHAR_MSTR.TABLE_ID , CUSTOM_CHAR_MSTR.LOV_TYPE , CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID FROM CUSTOM_CHAR_MSTR INNER JOIN  CUSTOM_CLASS_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.CLASS_ID INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CUSTOM_CHAR_MSTR.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 39" +
                                     "WHERE CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=" + 41.ToString() + "  ORDER BY CUSTOM_CHAR_MSTR.CHAR_NAME ";
                        break;
					// Cases 4, 7, 9, 10, 11 and 12, and any type that is not listed, leave
					// saPromptValues[0] null. GetData is still called with that null entry, and
					// the result depends on GetData.
					case 4:
						break;
					case 7:
						break;
					case 9:
						break;
					case 10:
						break;
					case 11:
						break;
					case 12:
						break;
				}
				// A negative result is turned into an exception carrying sErr. The catch below
				// then shows that message and returns -1.
				iRet = oTools.GetData(oTools.Native, saPromptValues, ref oDsCustomProp, ref sErr);
				if (iRet < 0) throw new Exception(sErr);
				// The return is 0 when the first table has no rows. It is 1 only when GetData
				// returned exactly 1 and there are rows. For example, iRet 1 with three rows gives
				// 1, but iRet 0 with three rows leaves -1.
				if (oDsCustomProp != null && oDsCustomProp.Tables.Count > 0 && oDsCustomProp.Tables[0].Rows.Count == 0)
				{
					iReturnValue = 0;
				}
				else if (iRet == 1)
				{
					iReturnValue = 1;
				}

				// If the DataSet has no tables, Tables[0] throws here, and the catch below sets
				// the result to -1.
				oDtTemp = new DataView(oDsCustomProp.Tables[0]).ToTable(true, new string[] { "TABLE_ID", "FIELD_NAME", "LOV_TYPE", "DATA_TYPE", "CHAR_NAME" });
			}
			catch (Exception exc)
			{
				// Unlike the event handlers, this method does not log the error. It shows the
				// message with an Information icon instead of a warning.
				iReturnValue = -1;
				if (exc.Message != string.Empty) MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK,
						MessageBoxIcon.Information);
			}
			finally
			{
				// Runs on every path, after a success as well as after an error.
				saPromptValues = null;
			}
			return iReturnValue;
		}

		/// <summary>
		/// This will call the iComboEdit for lov type
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">value changing event</param>
		private void rpiButtonLov_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			int iLovType = -1;
			int iCharID = -1;
			DataTable oDtTemp = new DataTable();
			DataRow[] drCustomPropArray = null;
			string sFieldName = string.Empty;
			string sDisplay = string.Empty;

			try
			{
				GridView currentView = (GridView)grdRuleDetails.FocusedView;
				DataRow row = gvRuleDetails.GetDataRow(gvRuleDetails.FocusedRowHandle);

				// Nothing happens when no data row is focused, for example when the focus is on a
				// group row.
				if (row != null)
				{
					if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
					{
						if (row != null)
						{
							// Delete makes PROPERTY_VALUE editable again, undoing the read-only
							// state that the Combo branch sets below.
							gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
							row["PROPERTY_VALUE"] = string.Empty;
							row["PROPERTY_KEY_VALUE"] = string.Empty;

							if (currentView != null)
								if (currentView.ActiveEditor != null)
									currentView.ActiveEditor.Text = row["PROPERTY_VALUE"].ToString();

						}
					}
					else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
					{
						// The column becomes read-only before the lookup starts. It stays
						// read-only even if the method returns early, so the value can then only
						// come from the picker until Delete is pressed.
						gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
						sFieldName = row["FIELD_NAME"].ToString();

						// These checks return silently when FillCustomProp has not loaded any
						// definitions.
						if (oDsCustomProp == null) return;
						if (oDsCustomProp.Tables.Count == 0) return;
						if (oDsCustomProp.Tables[0].Rows.Count == 0) return;

						// Single quotes in the field name are doubled so that the name stays
						// inside the DataTable.Select string literal. For example, Owner's Ref
						// becomes FIELD_NAME = 'Owner''s Ref'.
						drCustomPropArray = oDsCustomProp.Tables[0].Select("FIELD_NAME = '" + sFieldName.Replace("'", "''") + "'");

						if (drCustomPropArray != null && drCustomPropArray.Length > 0)
						{
							// Only the first matching definition is used. A CHAR_ID that is not a
							// whole number makes int.Parse throw, and the catch below reports the
							// error.
							iCharID = int.Parse(drCustomPropArray[0]["CHAR_ID"].ToString()); ;
							iLovType = -1;

							// The picker receives oTools by reference, -1 and the CHAR_ID. It is
							// shown without an owner window.
							CustomProperties.frmSelectAllClassCharLOVs frmSelectAllClassCharLOVs = new CustomProperties.frmSelectAllClassCharLOVs(ref oTools, -1, iCharID);
							frmSelectAllClassCharLOVs.ShowDialog();
							if (frmSelectAllClassCharLOVs.DialogResult == DialogResult.OK)
							{
								// With OK and a selected LOV row, LOV_DISPLAY becomes the display
								// value and LOV_ID becomes the key. The editor text is then set to
								// the same display text.
								if (frmSelectAllClassCharLOVs.oDrSelectLovDet != null)
								{
									sDisplay = frmSelectAllClassCharLOVs.oDrSelectLovDet["LOV_DISPLAY"].ToString();
									row["PROPERTY_VALUE"] = sDisplay;
									row["PROPERTY_KEY_VALUE"] = frmSelectAllClassCharLOVs.oDrSelectLovDet["LOV_ID"].ToString();
									gvRuleDetails.ActiveEditor.Text = frmSelectAllClassCharLOVs.oDrSelectLovDet["LOV_DISPLAY"].ToString();
								}
								frmSelectAllClassCharLOVs.Dispose();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, MethodBase.GetCurrentMethod().Name, Name, GetType().Namespace);
				}
				catch { }
				if (ex.Message.ToString().Trim().Length > 0)
				{
					MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// This will call the iComboEdit for wrench_list type
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">value changing event</param>
		private void rpiButtonWrenchLov_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			int iLovType = -1;
			int iCharID = -1;
			DataTable oDtTemp = new DataTable();
			DataRow[] drCustomPropArray = null;
			string sFieldName = string.Empty;
			string sDisplay = string.Empty;

			try
			{
				GridView currentView = (GridView)grdRuleDetails.FocusedView;
				DataRow row = gvRuleDetails.GetDataRow(gvRuleDetails.FocusedRowHandle);

				if (row != null)
				{
					if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
					{
						if (row != null)
						{
							gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = false;
							row["PROPERTY_VALUE"] = string.Empty;
							row["PROPERTY_KEY_VALUE"] = string.Empty;

							if (currentView != null)
								if (currentView.ActiveEditor != null)
									currentView.ActiveEditor.Text = row["PROPERTY_VALUE"].ToString();

						}
					}
					else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
					{
						// Same lookup as the LOV handler above: the column is locked, and
						// definitions are found by FIELD_NAME to get the CHAR_ID.
						gvRuleDetails.Columns["PROPERTY_VALUE"].OptionsColumn.ReadOnly = true;
						sFieldName = row["FIELD_NAME"].ToString();

						if (oDsCustomProp == null) return;
						if (oDsCustomProp.Tables.Count == 0) return;
						if (oDsCustomProp.Tables[0].Rows.Count == 0) return;

						drCustomPropArray = oDsCustomProp.Tables[0].Select("FIELD_NAME = '" + sFieldName.Replace("'", "''") + "'");

						if (drCustomPropArray != null && drCustomPropArray.Length > 0)
						{
							iCharID = int.Parse(drCustomPropArray[0]["CHAR_ID"].ToString()); ;
							iLovType = -1;

							// The wrench picker receives -1, the value iLovType holds here, along
							// with the CHAR_ID. It opens centred on the screen.
							CustomProperties.frmSearchWrenchLOV frmSearchWrenchLOV = new CustomProperties.frmSearchWrenchLOV(ref oTools, iLovType, iCharID);
							frmSearchWrenchLOV.StartPosition = FormStartPosition.CenterScreen;
							frmSearchWrenchLOV.ShowDialog();
							if (frmSearchWrenchLOV.DialogResult == DialogResult.OK)
							{
								// Only PROPERTY_VALUE is set from sSelectedValue;
								// PROPERTY_KEY_VALUE keeps whatever it held before.
								if (row != null)
								{
									row["PROPERTY_VALUE"] = frmSearchWrenchLOV.sSelectedValue;
									gvRuleDetails.ActiveEditor.Text = frmSearchWrenchLOV.sSelectedValue;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, MethodBase.GetCurrentMethod().Name, Name, GetType().Namespace);
				}
				catch { }
				if (ex.Message.ToString().Trim().Length > 0)
				{
					MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// This will add the current record to grid
		/// even when the iCombo is advance edit control.
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">value changing event</param>
		private void rpiIComboEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			try
			{
				// PostEditor writes the editor's pending value into the data row before
				// AcceptChanges runs, so the edit is part of the commit. AcceptChanges then marks
				// every row in oDsCriteria as Unchanged, so later code cannot use RowState to tell
				// which criteria were added or edited.
				gvRuleDetails.PostEditor();
				gvRuleDetails.RefreshData();
				oDsCriteria.AcceptChanges();
			}
			catch (Exception ex)
			{
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, MethodBase.GetCurrentMethod().Name, Name, GetType().Namespace);
				}
				catch { }
				if (ex.Message.ToString().Trim().Length > 0)
				{
					MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// Occurs when clicking on add criteria button
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Ermtpy arguments</param>
		private void btnAddCriteria_Click(object sender, EventArgs e)
		{
			try
			{
				// Any exception from AddCriteria is logged and shown here rather than reaching the
				// caller.
				AddCriteria();
			}
			catch (Exception ex)
			{
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, MethodBase.GetCurrentMethod().Name, Name, GetType().Namespace);
				}
				catch { }
				if (ex.Message.ToString().Trim().Length > 0)
				{
					MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// This will add the current record to grid
		/// even when the iCombo is advance edit control.
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">value changing event</param>
		private void rpProperties_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			try
			{
				// Same steps as the iCombo handler: post the edit first, then refresh the grid and
				// accept all changes in oDsCriteria.
				gvRuleDetails.PostEditor();
				gvRuleDetails.RefreshData();
				oDsCriteria.AcceptChanges();
			}
			catch (Exception ex)
			{
				try
				{
					oTools.ErrorLog(ex.ToString(), ex.Message, MethodBase.GetCurrentMethod().Name, Name, GetType().Namespace);
				}
				catch { }
				if (ex.Message.ToString().Trim().Length > 0)
				{
					MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}
    }
}
