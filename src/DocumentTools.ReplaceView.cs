/*
 * Validates and builds the SQL that saves one genealogy's field layout for a view and copies that
 * layout to other genealogies using the same view. Validate_ReplaceView_3 first finds the default
 * view for the object type (Part or Task). Unless the target view is 1, 2 or that default, it
 * compares characteristic counts with every other genealogy in the view and fails if any of them
 * differ. If the check passes, it queues a DELETE followed by INSERT statements for the original
 * genealogy, then DELETE and INSERT…SELECT statements that copy those rows to the other
 * genealogies. Nothing is executed here: the statements come back to the caller through
 * sInsertQry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using System.Collections;
using Shared;
using System.Data.SqlClient;
using System.Management;
using System.Text;
namespace Utilities
{
    public partial class DocumentTools
    {
	/// <summary>
	/// Returns 1 when the statement list was built and -1 on any failure, with sErr holding the
	/// message. When the characteristic check fails, oDsHelpGrid is filled with the mismatching
	/// genealogies before the error is raised, so the caller can show them alongside sErr. The
	/// statements only work as intended if they run in list order, because the copy statements read
	/// the original genealogy's rows that the earlier INSERTs write.
	/// </summary>
	public int Validate_ReplaceView_3(int iOriginalGenoKey, int iViewID, DataSet oDsAddDoc, DataSet oDsDocDet, int iIsSelected, int iObject, int iCustomize_Object, ref ArrayList sInsertQry,
                                           ref DataSet oDsHelpGrid, Operation Optn, ref string sErr)
	{
		// Stays -1 unless the whole try block finishes.
		int iRes = -1;
		// Written into IS_SELECTED_VIEW by the copy statements. The SetView branch sets it to 1,
		// and the final branch loops it through 0 and 1.
		int AppicableForExisting = -1;
		// VIEW_ID of the object type's default view. It stays -1 when iObject is neither 1 nor 2,
		// so only views 1 and 2 skip the check in that case.
		int AppicableApply = -1;

		string[] oDaQry = null;
		DataSet oDs = null;
		DataSet oDsPartStr = null;
		string strChildGenokey = string.Empty;
		DataSet oDsExistingData = new DataSet();
		DataRow[] oDr = null;
		// Reset to 1 before the inserts. A later value read from the second table of oDsAddDoc can
		// replace it.
		int iIsModified = -1;
		System.Text.StringBuilder stbInsert = null;
		try {
		// For iObject 2, the default view is the Part-type view named Part-Basic. Its ID is looked
		// up so that replacing it skips the cross-genealogy check.
		if (iObject == 2) {
			oDaQry = new string[1];

			oDaQry[0] = "*,SELECT VIEW_ID,VIEW_NAME FROM OBJECT_GENO_VIEWS WHERE CUSTOMIZE_VIEW=" + ((int)GenealogyMasterCustomization.Part_Type).ToString().Trim();
			oTools.GetData(oTools.Native, oDaQry, ref oDsExistingData, ref sErr);
			if ((oDsExistingData != null && oDsExistingData.Tables.Count > 0)) {
				if ((oDsExistingData.Tables[0].Rows.Count > 0)) {
						oDr = oDsExistingData.Tables[0].Select("VIEW_NAME='Part-Basic'");
					    AppicableApply = Convert.ToInt32(oDr[0]["VIEW_ID"].ToString());
			    }
			}
		} else if (iObject == 1) {
			// For iObject 1, the default view is the Task-type view named Task-Default.
			oDaQry = new string[1];

			oDaQry[0] = "*,SELECT VIEW_ID,VIEW_NAME FROM OBJECT_GENO_VIEWS WHERE CUSTOMIZE_VIEW=" + ((int)GenealogyMasterCustomization.Task_Type).ToString().Trim();
			oTools.GetData(oTools.Native, oDaQry, ref oDsExistingData, ref sErr);
			if ((oDsExistingData != null && oDsExistingData.Tables.Count > 0)) {
				if ((oDsExistingData.Tables[0].Rows.Count > 0)) {
					    oDr = oDsExistingData.Tables[0].Select("VIEW_NAME='Task-Default'");
					    AppicableApply = Convert.ToInt32(oDr[0]["VIEW_ID"].ToString());
			    }
			}
		}
		//--Check for Replace Views for Part/Task Type pages
		if (!(iViewID == 1 | iViewID == 2 | iViewID == AppicableApply)) {
			// This block runs only when the view is not 1, 2 or the default found above. The
			// condition uses non-short-circuit |, so all three comparisons are evaluated.
			oDaQry = new string[1];
			// The first result lists every other genealogy in the same view and object, with an
			// empty ERROR_MSG column to fill in and its current IS_SELECTED_VIEW flag. Only
			// Tables[0] of this result is read below.
			oDaQry[0] = "*,SELECT DISTINCT OGF.GENO_KEY,''AS ERROR_MSG ,GENEALOGY.GENEALOGY_STRING Genealogy," + "OGF.IS_SELECTED_VIEW FROM OBJECT_GENO_FIELDS  OGF INNER JOIN GENEALOGY" + " ON OGF.GENO_KEY =GENEALOGY.GENO_KEY WHERE VIEW_ID=" + iViewID + " AND OGF.GENO_KEY<>" + iOriginalGenoKey + " AND CUSTOMIZE_OBJECT=" + iCustomize_Object +
						"; SELECT T1.GENO_KEY FROM GENEALOGY T1 INNER JOIN GENEALOGY T2 ON " + 
						" T1.LEVEL_CODE=T2.LEVEL_CODE AND T1.LEVEL_NUMBER =T2.LEVEL_NUMBER WHERE T2.GENO_KEY =" + iOriginalGenoKey + 
						" AND T1.GENO_KEY<> " + iOriginalGenoKey + "";
			oTools.GetData(oTools.Native, oDaQry, ref oDsPartStr, ref sErr);
			if ((oDsPartStr != null && oDsPartStr.Tables.Count > 0)) {
				if (oDsPartStr.Tables[0].Rows.Count > 0) {
                    
						// The original genealogy is the reference for every comparison in the
						// loop.
						int iParentGenoKey = iOriginalGenoKey;
						for (int i = 0; i <= oDsPartStr.Tables[0].Rows.Count - 1; i++) {
				                oDaQry[0] = string.Empty;
                                // This query returns a single row with three counts.
                                // COMMON_CHAR_CNT counts characteristics reached through classes
                                // shared by the original and the current genealogy.
                                // SELECTED_GENO_CHAR_COUNT counts characteristics for the current
                                // genealogy, and SELECTED_GENO_CHAR_COUNT1 counts them for the
                                // original.
                                oDaQry[0] = "*, select A.COMMON_CHAR_CNT,P1.SELECTED_GENO_CHAR_COUNT,P2.SELECTED_GENO_CHAR_COUNT1 from (" +
				                      " SELECT COUNT(t1.CLASS_ID)as COMMON_CHAR_CNT FROM  " +
				                      "                                    CUSTOM_OBJ_TYPE_CLASS_LINK T1 inner join CUSTOM_OBJ_TYPE_CLASS_LINK T2  on T1.CLASS_ID =T2.CLASS_ID " + 
				                      "								INNER JOIN CUSTOM_CLASS_CHAR_MSTR T3 ON T3.CLASS_ID=T1.CLASS_ID and T3.CLASS_ID=T2.CLASS_ID " +
				                      "                                     where T1.OBJ_TYPE_ID =" + iOriginalGenoKey + 
				                      "                                       and T2.OBJ_TYPE_ID =" + oDsPartStr.Tables[0].Rows[i]["GENO_KEY"] + ") A, " +
				                      " (select COUNT(1) as SELECTED_GENO_CHAR_COUNT " + 
				                      " FROM  CUSTOM_OBJ_TYPE_CLASS_LINK T2 INNER JOIN CUSTOM_CLASS_CHAR_MSTR T1 " +
				                       " ON T1.CLASS_ID=T2.CLASS_ID Where OBJ_TYPE_ID  = " + oDsPartStr.Tables[0].Rows[i]["GENO_KEY"] + ") P1," +
				                      " (select COUNT(1) as SELECTED_GENO_CHAR_COUNT1 " + 
				                      " FROM  CUSTOM_OBJ_TYPE_CLASS_LINK T2" +
				                      "       INNER JOIN CUSTOM_CLASS_CHAR_MSTR T1 ON T1.CLASS_ID=T2.CLASS_ID " + 
				                      "        Where OBJ_TYPE_ID  = " + iParentGenoKey + ") P2 ";

				                oTools.GetData(oTools.Native, oDaQry, ref oDs, ref sErr);
				                if ((oDs != null && oDs.Tables.Count > 0)) {
					                if (oDs.Tables[0].Rows.Count > 0) {
						                // The counts are compared as strings. A row fails unless
						                // common equals the other genealogy's count and that count
						                // equals the original's. For example, common 4, other 5,
						                // original 5 fails on the first test. Common 5, other 5,
						                // original 6 fails on the second.
						                if (!oDs.Tables[0].Rows[0]["COMMON_CHAR_CNT"].ToString().Equals(oDs.Tables[0].Rows[0]
						                    ["SELECTED_GENO_CHAR_COUNT"].ToString()) || !oDs.Tables[0].Rows[0]
						                    ["SELECTED_GENO_CHAR_COUNT"].ToString().Equals(oDs.Tables[0].Rows[0]
						                    ["SELECTED_GENO_CHAR_COUNT1"].ToString())) {
							                //---Columns mismatch
							                oDsPartStr.Tables[0].Rows[i]["ERROR_MSG"] = "Column(s) mismatching.";					
						                }
					                }
				                }	
		                	}
                            // Commits the ERROR_MSG edits so that later selects and merges see the
                            // rows as unchanged.
                            oDsPartStr.Tables[0].AcceptChanges();

                            DataRow[] drs = null;
                            // Picks out the rows flagged in the loop. Rows whose ERROR_MSG is
                            // empty or null are excluded.
                            drs = oDsPartStr.Tables[0].Select("ISNULL(ERROR_MSG,'')<>''");
                            if (drs.Length > 0)
                            {
                                // The caller's oDsHelpGrid is replaced only when there are
                                // mismatches. Merge copies the flagged rows into a new table, so
                                // the grid data survives the disposal of oDsPartStr in finally.
                                oDsHelpGrid = new DataSet();
                                oDsHelpGrid.Merge(drs);
                                // The selection flag and the message are dropped, leaving the
                                // genealogy key and genealogy string for display.
                                if (oDsHelpGrid.Tables[0].Columns.Contains("IS_SELECTED_VIEW")) oDsHelpGrid.Tables[0].Columns.Remove("IS_SELECTED_VIEW");
                                if (oDsHelpGrid.Tables[0].Columns.Contains("ERROR_MSG")) oDsHelpGrid.Tables[0].Columns.Remove("ERROR_MSG");
                                // Renamed only if a column with this name is present. The query
                                // above already aliases the string as Genealogy.
                                if (oDsHelpGrid.Tables[0].Columns.Contains("GENEALOGY_STRING")) oDsHelpGrid.Tables[0].Columns["GENEALOGY_STRING"].ColumnName = "Genealogy";
                                oDsHelpGrid.AcceptChanges();
                            }
                            // Raising the error sends control to the catch below. That returns -1
                            // with this text in sErr, before any statement has been queued.
                            if (drs.Length > 0)
                            {
				            throw new ApplicationException("The View cannot be replaced as the selected columns are not available in " + 
                                        "other genealogies having the same view. Kindly save the changes as a new View.");				
				        }
                        }
			     }
		    }

		    // Holds the statements in execution order. It is handed to sInsertQry only at the end.
		    ArrayList sQry = new ArrayList();
		    int iInsertUpdateStatus = 0;
		    int iIns = 0;
		    int iRev = 0;
		    int iAction = 0;
		    int iSlNo = 0;
		    int iIsCustom = 0;
		    int iGroupId = 0;
		    iIsModified = 1;
		    int iDtType = -1;
            string sDefVal = string.Empty;
		    if (stbInsert == null) stbInsert = new System.Text.StringBuilder();

		    // Parent objects take their rows from oDsAddDoc, and child objects take them from
		    // oDsDocDet. Any other value queues nothing here.
		    switch (iCustomize_Object) {
			    case (int)CustomizeObject.Genealogy:
			    case (int)CustomizeObject.Part:
			    case (int)CustomizeObject.Tasks:
				if ((oDsAddDoc != null) && oDsAddDoc.Tables.Count > 0 && oDsAddDoc.Tables[0].Rows.Count > 0) {
					// Clears the original genealogy's rows for this object and view first, so the
					// INSERTs that follow replace the layout instead of adding to it.
					sQry.Add("DELETE FROM OBJECT_GENO_FIELDS WHERE GENO_KEY=" + iOriginalGenoKey + 
                             " AND CUSTOMIZE_OBJECT =" + iCustomize_Object + " AND VIEW_ID= " + iViewID);
					// IS_MODIFIED is read once from the first row of the second table and applies
					// to every inserted row. If that table has no rows or no such column, the
					// value stays 1.
					if(oDsAddDoc.Tables[1].Rows.Count>0&&oDsAddDoc.Tables[1].Columns.Contains("IS_MODIFIED"))			
                        int.TryParse(oDsAddDoc.Tables[1].Rows[0]["IS_MODIFIED"].ToString(),out iIsModified);	
					foreach (DataRow oDr1 in oDsAddDoc.Tables[0].Rows) {
                        // int.TryParse writes 0 on failure, so a blank or non-numeric cell becomes
                        // 0 in every parse below.
                        int.TryParse(oDr1["GROUP_ID"].ToString(),out iGroupId);
						iIns = 0;
						iRev = 0;
						iAction = 0;
						iSlNo = 0;
						iIsCustom = 0;
						string sFldName = oDr1["FIELD_NAME"].ToString();
						int.TryParse(oDr1["IS_MANDATORY"].ToString(),out iIns);
						int.TryParse(oDr1["IS_CORRESPONDENCE"].ToString(),out iRev);
						int.TryParse(oDr1["DEFAULT_VALUE_INTERNAL_ID"].ToString(),out  iAction);
						int.TryParse(oDr1["IS_CUSTOM"].ToString(),out iIsCustom);
						int.TryParse(oDr1["SL_NO"].ToString(),out iSlNo);
					    // ICHECK is written into the DISPLAY column.
					    int.TryParse(oDr1["ICHECK"].ToString(), out iInsertUpdateStatus);
                        iDtType = -1;
                        sDefVal = "";
						// The date handling only runs when the table carries a DATA_TYPE column.
						// Otherwise iDtType stays -1 and the raw default is stored.
						if (oDsAddDoc.Tables[0].Columns.Contains("DATA_TYPE")) {
                            int.TryParse(oDr1["DATA_TYPE"].ToString(),out iDtType);
                            if (iDtType == (int)FieldDataType.Date) {
                                if (oDr1["DEFAULT_VALUE"].ToString().Trim().Length > 0)  {
                                    try
                                    {
                                        sDefVal = oDr1["DEFAULT_VALUE"].ToString().Trim();
                                        // A parseable date default is rewritten as two-digit day,
                                        // English three-letter month and four-digit year, whatever
                                        // the machine's culture.
                                        sDefVal = Convert.ToDateTime(sDefVal).ToString("dd-MMM-yyyy", 
                                            System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                    }
                                    catch
                                    {
                                        // An unparseable date leaves sDefVal empty. The insert
                                        // below then falls back to the raw DEFAULT_VALUE text.
                                        sDefVal = string.Empty;
                                    }
                                }
                            }
                        }
						// Every field except INT_REV_NO uses the row's own
						// DEFAULT_VALUE_INTERNAL_ID.
						if (sFldName != "INT_REV_NO"){
                            // The reformatted date is used only when the conversion produced text.
                            if (iDtType == (int)FieldDataType.Date && sDefVal.Trim().Length > 0)
                            {
                                sQry.Add(" INSERT INTO OBJECT_GENO_FIELDS(GENO_KEY,SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                                    + " VIEW_ID,IS_SELECTED_VIEW,IS_MODIFIED,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID,IS_CUSTOM,CUSTOMIZE_OBJECT) "
                                    + " VALUES(" + iOriginalGenoKey + "," + iSlNo + "," + iInsertUpdateStatus + "," + iGroupId + ", N'" + oTools.CompileSQL(oDr1["FIELD_NAME"].ToString()) + "' ," + iIns +
                                   ",  N'" + oTools.CompileSQL(sDefVal) + "', " + iRev + "," + iViewID + " ," + iIsSelected + "," +
                                   iIsModified + ", N'" + oTools.CompileSQL(oDr1["DEFAULT_VALUE_INTERNAL"].ToString()) + "'," + iAction + " , " + iIsCustom + "," + iCustomize_Object + ")");
                            }
                            else
                            {
                                // Text values pass through oTools.CompileSQL before being placed
                                // inside the N'...' literals.
                                sQry.Add(" INSERT INTO OBJECT_GENO_FIELDS(GENO_KEY,SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                                    + " VIEW_ID,IS_SELECTED_VIEW,IS_MODIFIED,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID,IS_CUSTOM,CUSTOMIZE_OBJECT) "
                                    + " VALUES(" + iOriginalGenoKey + "," + iSlNo + "," + iInsertUpdateStatus + "," + iGroupId + ", N'" + oTools.CompileSQL(oDr1["FIELD_NAME"].ToString()) + "' ," + iIns +
                                   ",  N'" + oTools.CompileSQL(oDr1["DEFAULT_VALUE"].ToString()) + "', " + iRev + "," + iViewID + " ," + iIsSelected + "," +
                                   iIsModified + ", N'" + oTools.CompileSQL(oDr1["DEFAULT_VALUE_INTERNAL"].ToString()) + "'," + iAction + " , " + iIsCustom + "," + iCustomize_Object + ")");

                            }
						} else if (sFldName == "INT_REV_NO") {
							// For INT_REV_NO, DEFAULT_VALUE_INTERNAL_ID is taken from
							// REVISION_SERIES_ID in the first row of the fourth table of
							// oDsAddDoc. This requires that table to exist with at least one row.
							// The default is inserted raw, without the date reformatting.
							sQry.Add(" INSERT INTO OBJECT_GENO_FIELDS(GENO_KEY,SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                                + " VIEW_ID,IS_SELECTED_VIEW,IS_MODIFIED,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID,IS_CUSTOM,CUSTOMIZE_OBJECT) "
                                + " VALUES(" + iOriginalGenoKey + "," + iSlNo + "," + iInsertUpdateStatus + "," + iGroupId + ", N'" + oTools.CompileSQL(oDr1["FIELD_NAME"].ToString()) + "' ," + iIns +
								",  N'" + oTools.CompileSQL(oDr1["DEFAULT_VALUE"].ToString()) + "', " + iRev + "," + iViewID + " ," + iIsSelected + "," +
								iIsModified + ", N'" + oTools.CompileSQL(oDr1["DEFAULT_VALUE_INTERNAL"].ToString()) + "'," + oDsAddDoc.Tables[3].Rows[0]["REVISION_SERIES_ID"] + " , " + iIsCustom + "," + iCustomize_Object + ")");
						}
					}
				}
                    break;

			    // Child objects are stored under their parent's CUSTOMIZE_OBJECT code.
			    case (int)CustomizeObject.Genealogy_Child:
			    case (int)CustomizeObject.Tasks_Child:
			    case (int)CustomizeObject.Part_Child:
				    if ((oDsDocDet != null) && oDsDocDet.Tables.Count > 0 && oDsDocDet.Tables[0].Rows.Count > 0) {
					    // Overwrites iCustomize_Object with 1, 3 or 4 depending on iObject. The
					    // copy statements further down then also use this parent code.
					    if (iObject == (int)GenealogyObject.Genealogy) {
						    iCustomize_Object = 1;
					    } else if (iObject == (int)GenealogyObject.Task) {
						    iCustomize_Object = 3;
					    } else if (iObject == (int)GenealogyObject.Part) {
						    iCustomize_Object = 4;
					    }
					    // As in the parent case, the existing rows are deleted before the fresh
					    // inserts.
					    sQry.Add("DELETE FROM OBJECT_GENO_FIELDS WHERE GENO_KEY=" + iOriginalGenoKey + " AND CUSTOMIZE_OBJECT =" + iCustomize_Object + " AND VIEW_ID= " + iViewID);
					    foreach (DataRow oDr1 in oDsDocDet.Tables[0].Rows) {
						    DataRow[] oDrGrpId = null;
                            // GROUP_ID is resolved by matching the row's group description against
                            // the third table of oDsDocDet.
                            oDrGrpId = oDsDocDet.Tables[2].Select("GROUP_DESCRIPTION='" + oTools.CompileSQL(oDr1["GROUP_DESCRIPTION"].ToString()) + "'");
						    // On a match, the ID is written back into the caller's row. Without a
						    // match, the row keeps whatever GROUP_ID it already had.
						    if ((oDrGrpId.Length > 0)) oDr1["GROUP_ID"] = oDrGrpId[0]["GROUP_ID"];
                            int.TryParse(oDr1["GROUP_ID"].ToString(),out iGroupId);

						    iIns = 0;
						    iRev = 0;
						    iAction = 0;
						    iSlNo = 0;
						    iIsCustom = 0;
                            int.TryParse(oDr1["IS_MANDATORY"].ToString(),out iIns);
						    int.TryParse(oDr1["IS_CORRESPONDENCE"].ToString(),out iRev);
						    int.TryParse(oDr1["DEFAULT_VALUE_INTERNAL_ID"].ToString(),out  iAction);
						    int.TryParse(oDr1["IS_CUSTOM"].ToString(),out iIsCustom);
						    int.TryParse(oDr1["SL_NO"].ToString(),out iSlNo);
					        int.TryParse(oDr1["ICHECK"].ToString(), out iInsertUpdateStatus);
                            iDtType = -1;
                            sDefVal = "";

                            // Same date reformatting rule as in the parent branch.
                            if (oDsDocDet.Tables[0].Columns.Contains("DATA_TYPE"))
                            {
                                int.TryParse(oDr1["DATA_TYPE"].ToString(), out iDtType);
                                if (iDtType == (int)FieldDataType.Date)
                                {
                                    if (oDr1["DEFAULT_VALUE"].ToString().Trim().Length > 0)
                                    {
                                        try
                                        {
                                            sDefVal = oDr1["DEFAULT_VALUE"].ToString().Trim();
                                            sDefVal = Convert.ToDateTime(sDefVal).ToString("dd-MMM-yyyy",
                                                System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        }
                                        catch
                                        {
                                            sDefVal = string.Empty;
                                        }
                                    }
                                }
                            }
                            if (stbInsert == null) stbInsert = new System.Text.StringBuilder();
                            // There is no INT_REV_NO special case here, so every child row uses
                            // its own DEFAULT_VALUE_INTERNAL_ID.
                            if (iDtType == (int)FieldDataType.Date && sDefVal.Trim().Length>0)
                            {
                                sQry.Add(" INSERT INTO OBJECT_GENO_FIELDS(GENO_KEY,SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                                    + " VIEW_ID,IS_SELECTED_VIEW,IS_MODIFIED,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID,IS_CUSTOM,CUSTOMIZE_OBJECT) "
                                    + " VALUES(" + iOriginalGenoKey + "," + iSlNo + "," + iInsertUpdateStatus + "," + iGroupId + ", N'" + oTools.CompileSQL(oDr1["FIELD_NAME"].ToString()) + "' ," + iIns +
                                 ",   N'" + oTools.CompileSQL(sDefVal) + "', " + iRev + "," + iViewID + " ," + iIsSelected + "," +
                                 iIsModified + ", N'" + oTools.CompileSQL(oDr1["DEFAULT_VALUE_INTERNAL"].ToString()) + "'," + iAction + " , " + iIsCustom + "," + iCustomize_Object + ")");
                            }
                            else
                            {
                                sQry.Add(" INSERT INTO OBJECT_GENO_FIELDS(GENO_KEY,SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                                    + " VIEW_ID,IS_SELECTED_VIEW,IS_MODIFIED,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID,IS_CUSTOM,CUSTOMIZE_OBJECT) "
                                    + " VALUES(" + iOriginalGenoKey + "," + iSlNo + "," + iInsertUpdateStatus + "," + iGroupId + ", N'" + oTools.CompileSQL(oDr1["FIELD_NAME"].ToString()) + "' ," + iIns +
                                  ",   N'" + oTools.CompileSQL(oDr1["DEFAULT_VALUE"].ToString()) + "', " + iRev + "," + iViewID + " ," + iIsSelected + "," +
                                  iIsModified + ", N'" + oTools.CompileSQL(oDr1["DEFAULT_VALUE_INTERNAL"].ToString()) + "'," + iAction + " , " + iIsCustom + "," + iCustomize_Object + ")");
                            }
					    }
				    }
			    break;
		    }
		
            // Copying runs only when the validation query ran and returned other genealogies. Any
            // mismatch has already left through the exception, so reaching here means they all
            // matched.
            if (oDsPartStr != null && oDsPartStr.Tables.Count > 0 && oDsPartStr.Tables[0].Rows.Count > 0)
            {
                DataRow[] drsCommited = null;
                // SetView copies the layout to every other genealogy and marks each copy as the
                // selected view.
                if (Optn == Operation.SetView)
                {
                    for (int i = 0; i <= oDsPartStr.Tables[0].Rows.Count - 1; i++)
                    {
                        // Builds a comma list with a leading comma, for example ",10,11". The next
                        // line strips the leading comma to give "10,11".
                        strChildGenokey += "," + oDsPartStr.Tables[0].Rows[i]["GENO_KEY"] + "";
                        AppicableForExisting = 1;
                    }
                    if (strChildGenokey.Length > 0) strChildGenokey = strChildGenokey.Substring(1);
                    sQry.Add(" DELETE FROM OBJECT_GENO_FIELDS WHERE VIEW_ID= " + iViewID + " AND GENO_KEY IN(" + strChildGenokey + ") AND CUSTOMIZE_OBJECT=" + iCustomize_Object + ";");
                    // The INSERT…SELECT cross-joins the original genealogy's rows with each listed
                    // GENEALOGY key. With 12 original rows and 2 keys, it inserts 24 rows, all
                    // with IS_MODIFIED 1.
                    sQry.Add(" INSERT INTO OBJECT_GENO_FIELDS(GENO_KEY,SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                        + " VIEW_ID,IS_SELECTED_VIEW,IS_MODIFIED,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID,IS_CUSTOM,CUSTOMIZE_OBJECT) "
                        + " SELECT  G.GENO_KEY, SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                        + "VIEW_ID," + AppicableForExisting + ",1,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID ,IS_CUSTOM,CUSTOMIZE_OBJECT "
                        + " FROM OBJECT_GENO_FIELDS O CROSS JOIN GENEALOGY G " 
                        + " WHERE VIEW_ID= " + iViewID + " AND O.GENO_KEY =" + iOriginalGenoKey + " AND CUSTOMIZE_OBJECT=" + iCustomize_Object + " AND G.GENO_KEY IN( " + strChildGenokey + ")");
                }
                else if (Optn == Operation.ApplySettingsAll)
                {
                    // ApplySettingsAll handles genealogies whose flag is 0 first, then those whose
                    // flag is 1. Each group gets a DELETE limited to its own flag, followed by a
                    // copy.
                    drsCommited = oDsPartStr.Tables[0].Select("IS_SELECTED_VIEW= 0");
                    for (int i = 0; i <= drsCommited.Length - 1; i++)
                    {
                        strChildGenokey += "," + drsCommited[i]["GENO_KEY"] + "";
                    }
                    if (strChildGenokey.Length > 0) strChildGenokey = strChildGenokey.Substring(1);
                    if (strChildGenokey.Length > 0)
                    {
                    // The statements are queued only if this group has keys, since an empty IN
                    // list would not be valid SQL.
                    sQry.Add(" DELETE FROM OBJECT_GENO_FIELDS WHERE VIEW_ID= " + iViewID + " AND GENO_KEY IN(" + strChildGenokey + ") AND IS_SELECTED_VIEW= 0 AND CUSTOMIZE_OBJECT=" + iCustomize_Object);
                    sQry.Add(" INSERT INTO OBJECT_GENO_FIELDS(GENO_KEY,SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                    + " VIEW_ID,IS_SELECTED_VIEW,IS_MODIFIED,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID,IS_CUSTOM,CUSTOMIZE_OBJECT) " 
                    + " SELECT  G.GENO_KEY , SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                    + "VIEW_ID," + AppicableForExisting + ",1,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID ,IS_CUSTOM,CUSTOMIZE_OBJECT "
                    + " FROM OBJECT_GENO_FIELDS O CROSS JOIN GENEALOGY G" 
                    + " WHERE VIEW_ID= " + iViewID + " AND O.GENO_KEY =" + iOriginalGenoKey + " AND G.GENO_KEY IN( " + strChildGenokey + ") AND CUSTOMIZE_OBJECT=" + iCustomize_Object);
                    }

                    // The list is cleared so the flag-1 group does not include the keys from the
                    // flag-0 group.
                    strChildGenokey = string.Empty;
                    drsCommited = null;
                    drsCommited = oDsPartStr.Tables[0].Select("IS_SELECTED_VIEW= 1");
                    for (int i = 0; i <= drsCommited.Length - 1; i++)
                    {
                        strChildGenokey += "," + drsCommited[i]["GENO_KEY"] + "";
                    }
                    if (strChildGenokey.Length > 0) strChildGenokey = strChildGenokey.Substring(1);
                    if (strChildGenokey.Length > 0)
                    {
                    sQry.Add(" DELETE FROM OBJECT_GENO_FIELDS WHERE VIEW_ID= " + iViewID + " AND GENO_KEY IN(" + strChildGenokey + ") AND IS_SELECTED_VIEW= 1 AND CUSTOMIZE_OBJECT=" + iCustomize_Object);
                    sQry.Add(" INSERT INTO OBJECT_GENO_FIELDS(GENO_KEY,SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                    + " VIEW_ID,IS_SELECTED_VIEW,IS_MODIFIED,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID,IS_CUSTOM,CUSTOMIZE_OBJECT) "
                    + " SELECT  G.GENO_KEY, SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                    + " VIEW_ID," + AppicableForExisting + ",1,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID ,IS_CUSTOM,CUSTOMIZE_OBJECT" 
                    + " FROM OBJECT_GENO_FIELDS O CROSS JOIN GENEALOGY G"
                    + " WHERE VIEW_ID= " + iViewID + " AND O.GENO_KEY =" + iOriginalGenoKey + " AND G.GENO_KEY IN( " + strChildGenokey + ") AND CUSTOMIZE_OBJECT=" + iCustomize_Object);
                    }
                }
                else
                {
                    // In every other operation, each genealogy keeps its current selection flag.
                    // The loop processes flag 0 and then flag 1 and writes the loop value into
                    // IS_SELECTED_VIEW.
                    for (AppicableForExisting = 0; AppicableForExisting <= 1; AppicableForExisting++)
                    {
                        strChildGenokey = string.Empty;
                        // For example, keys 10 and 11 with flag 0 and key 12 with flag 1 give
                        // "10,11" on the first pass and "12" on the second.
                        drsCommited = oDsPartStr.Tables[0].Select("IS_SELECTED_VIEW= " + AppicableForExisting + "");
                        for (int i = 0; i <= drsCommited.Length - 1; i++)
                        {
                            strChildGenokey += "," + drsCommited[i]["GENO_KEY"] + "";
                        }
                        if ((strChildGenokey.Length) > 0)
                        {
                            // Drops the leading comma in the same way as the other branches.
                            strChildGenokey = strChildGenokey.Substring(1, strChildGenokey.Length - 1);
                        }
                        if ((strChildGenokey.Length) > 0)
                        {
                            sQry.Add(" DELETE FROM OBJECT_GENO_FIELDS WHERE VIEW_ID= " + iViewID + " AND GENO_KEY IN(" + strChildGenokey + ") AND CUSTOMIZE_OBJECT=" + iCustomize_Object);
                            // Unlike ApplySettingsAll, this DELETE is not filtered by
                            // IS_SELECTED_VIEW. The group's key list alone selects the rows to
                            // replace.
                            sQry.Add(" INSERT INTO OBJECT_GENO_FIELDS(GENO_KEY,SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                            + " VIEW_ID,IS_SELECTED_VIEW,IS_MODIFIED,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID,IS_CUSTOM,CUSTOMIZE_OBJECT) "
                            + " SELECT  G.GENO_KEY, SL_NO,DISPLAY,GROUP_ID,FIELD_NAME,IS_MANDATORY,DEFAULT_VALUE,IS_CORRESPONDENCE,"
                            + "VIEW_ID," + AppicableForExisting + ",1,DEFAULT_VALUE_INTERNAL,DEFAULT_VALUE_INTERNAL_ID ,IS_CUSTOM,CUSTOMIZE_OBJECT "
                            + " FROM OBJECT_GENO_FIELDS O CROSS JOIN GENEALOGY G " 
                            + " WHERE VIEW_ID= " + iViewID + " AND O.GENO_KEY =" + iOriginalGenoKey + " AND G.GENO_KEY IN( " + strChildGenokey + ") AND CUSTOMIZE_OBJECT=" + iCustomize_Object);
                        }
                    }
                }
            }


		    // Reached only when no exception was raised during validation or statement building.
		    iRes = 1;
		    if ((sQry != null)) {
			    if ((sQry.Count > 0)) {
				    // The caller's list is replaced only when at least one statement was built.
				    // Otherwise whatever it held before is left in place.
				    sInsertQry = sQry;
			    }
		    }
		} catch (System.Exception ex) {
			// Covers query failures, the mismatch exception and any missing table or column.
			iRes = -1;
			sErr = ex.Message;
			// A failure while logging is swallowed so that it does not replace the original error
			// in sErr.
			try {
				oTools.ErrorLog(ex.ToString(), ex.Message ,"","DocumentTools", "Utilities");
			} catch {
			}
		} finally {
			// Only the validation dataset is disposed here. oDsHelpGrid holds its own merged
			// copies of the rows.
			if (oDsPartStr != null)  oDsPartStr.Dispose();
			oDaQry = null;
		}
		// Returns 1 on success or -1 on failure.
		return iRes;
	}
}
}
