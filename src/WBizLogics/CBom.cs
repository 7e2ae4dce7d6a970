/*
 * Reads and writes bills of material: headers in BOM_HDR and items in BOM, where an item can point
 * through CHILD_BOM_ID to a sub-assembly's BOM. Every query goes through Db, which uses the Tools
 * given to the constructor or, with the parameterless constructor, whatever CAccessGateway.moTools
 * holds at the time of the call. GetBOMDetails flattens a BOM, optionally across all its
 * sub-assemblies, into a numbered table whose rows ImportSelectedItems can append to another BOM.
 * CreateBOMHdr inserts a header from a row shaped like GetBOMHdrDetails' output. Most methods
 * return ReturnCodes with the exception message in rsErr, ImportSelectedItems returns 1 or -1, and
 * UpdateOrderStatus lets exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Shared;

namespace WBizLogics
{
    /// <summary>
    /// Bills of material: headers (BOM_HDR) and their items (BOM, CHILD_BOM_ID the BOM of a sub-assembly
    /// item). Without a Tools of its own it works on the session's (CAccessGateway.moTools).
    /// </summary>
    public class CBom
    {
        /// <summary>
        /// This is null when the parameterless constructor is used, which makes Db fall back to the
        /// session's Tools.
        /// </summary>
        private Tools oTools;

        /// <summary>
        /// PARENT_PART_ID is selected twice, the second time as PART_ID, so callers can read the
        /// parent part under either name.
        /// </summary>
        private const string HDR_COLUMNS = "BOM_ID, PARENT_PART_ID, PARENT_PART_ID AS PART_ID, BOM_CATEGORY_ID, BOM_STATUS, BOM_ALT, IS_VARIANT, "
            + "BOM_USAGE_ID, BOM_GROUP_ID, ORDER_ID, PLANT_ID, QTY, INT_REV_NO, STD_BOM_ID, STD_BOM_INT_REV_NO";

        public CBom() { }

        public CBom(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The fallback is evaluated on every call, not captured once. If both values are null, the
        /// first Db call throws.
        /// </summary>
        private Tools Db
        {
            get { return oTools ?? CAccessGateway.moTools; }
        }

        /// <summary>
        /// The items of the BOM, with SL_NO numbering the rows (the BOM itself being 1) and P_SL_NO the
        /// SL_NO of the row whose sub-assembly holds them; bFullStructure adds the items of the
        /// sub-assemblies' BOMs under their rows.
        /// </summary>
        public CEnum.ReturnCodes GetBOMDetails(int iBomId, ref DataSet roDs, bool bFullStructure, ref string rsErr)
        {
            try
            {
                // AddItems copies each query column into this table by name, so every column the
                // item query selects must exist here with a compatible type.
                DataTable oDt = new DataTable("BOM");
                oDt.Columns.Add("SL_NO", typeof(int));
                oDt.Columns.Add("P_SL_NO", typeof(int));
                oDt.Columns.Add("ITEM_ID", typeof(int));
                oDt.Columns.Add("BOM_ID", typeof(int));
                oDt.Columns.Add("CHILD_PART_ID", typeof(int));
                oDt.Columns.Add("PART_NO", typeof(string));
                oDt.Columns.Add("CHILD_BOM_ID", typeof(int));
                oDt.Columns.Add("QTY", typeof(decimal));
                oDt.Columns.Add("ITEM_INDICATOR", typeof(int));
                oDt.Columns.Add("STD_BOM_ITEM_ID", typeof(int));
                oDt.Columns.Add("ORDER_ID", typeof(int));
                // Numbering starts at 1 for the BOM itself, so the first item gets 2 and top-level
                // items get P_SL_NO 1. For example, if item A has sub-BOM 7 holding X and Y,
                // followed by item B, the full structure gives A=2 (P 1), X=3 (P 2), Y=4 (P 2),
                // B=5 (P 1).
                int iSlNo = 1;
                // The path set starts with the root, so a sub-assembly whose BOM points back to
                // the root is listed but not expanded again.
                AddItems(oDt, iBomId, 1, bFullStructure, ref iSlNo, new HashSet<int> { iBomId });
                // AcceptChanges marks the rows Unchanged. ImportSelectedItems skips only Deleted
                // rows, so a caller can delete rows from this table to leave them out of an
                // import.
                oDt.AcceptChanges();
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                return CEnum.ReturnCodes.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }

        /// <summary>
        /// Traversal is depth-first: each item row is added and then immediately followed by its
        /// sub-BOM's rows. riSlNo is shared by reference across the recursion, which keeps the
        /// numbers unique and in row order. oOnPath holds the BOM ids on the current branch.
        /// </summary>
        private void AddItems(DataTable oDt, int iBomId, int iParentSlNo, bool bFullStructure, ref int riSlNo, HashSet<int> oOnPath)
        {
            DataTable oItems = Db.Query("SELECT B.ITEM_ID, B.BOM_ID, B.CHILD_PART_ID, PM.PART_NO, B.CHILD_BOM_ID, B.QTY, B.ITEM_INDICATOR, "
                + "B.STD_BOM_ITEM_ID, B.ORDER_ID FROM BOM B LEFT JOIN PART_MASTER PM ON PM.PART_ID = B.CHILD_PART_ID "
                + "WHERE B.BOM_ID = @p0 ORDER BY B.SL_NO, B.ITEM_ID", iBomId);
            foreach (DataRow oItem in oItems.Rows)
            {
                DataRow oRow = oDt.NewRow();
                foreach (DataColumn oCol in oItems.Columns) oRow[oCol.ColumnName] = oItem[oCol];
                // Pre-increment means the counter always holds the last number assigned.
                oRow["SL_NO"] = ++riSlNo;
                oRow["P_SL_NO"] = iParentSlNo;
                oDt.Rows.Add(oRow);
                // A null CHILD_BOM_ID counts as 0 and is never expanded.
                int iChildBom = oItem["CHILD_BOM_ID"] == DBNull.Value ? 0 : Convert.ToInt32(oItem["CHILD_BOM_ID"]);
                // Add returns false for a BOM already on the path, which stops cycles. Removing
                // the BOM afterwards lets the same sub-BOM be expanded again under another branch.
                if (bFullStructure && iChildBom > 0 && oOnPath.Add(iChildBom))
                {
                    AddItems(oDt, iChildBom, (int)oRow["SL_NO"], true, ref riSlNo, oOnPath);
                    oOnPath.Remove(iChildBom);
                }
            }
        }

        /// <summary>The BOM headers matching sWhere (ordered by sOrderBy when given); PART_ID is the parent part.</summary>
        public CEnum.ReturnCodes GetBOMHdrDetails(string sWhere, string sOrderBy, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                // sWhere is inserted as SQL text and must be a non-empty condition. sOrderBy is
                // added only when it has non-blank text.
                DataTable oDt = Db.Query("SELECT " + HDR_COLUMNS + " FROM BOM_HDR WHERE " + sWhere
                    + (string.IsNullOrWhiteSpace(sOrderBy) ? "" : " ORDER BY " + sOrderBy));
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                // An empty result gives NO_DATA (0), but roDs still receives the empty table.
                return oDt.Rows.Count > 0 ? CEnum.ReturnCodes.Success : CEnum.ReturnCodes.NO_DATA;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }

        /// <summary>Adds the header of the first row of roDs (as GetBOMHdrDetails gives it); riNewBomId gets its id.</summary>
        public CEnum.ReturnCodes CreateBOMHdr(ref DataSet roDs, ref string rsErr, ref int riNewBomId)
        {
            try
            {
                // Only the first row is used. A table with no rows throws here and the method
                // returns Failed.
                DataRow oRow = roDs.Tables[0].Rows[0];
                List<string> oCols = new List<string>();
                List<string> oMarks = new List<string>();
                List<object> oValues = new List<object>();
                foreach (string sCol in new[] { "PARENT_PART_ID", "BOM_CATEGORY_ID", "BOM_STATUS", "BOM_ALT", "IS_VARIANT", "BOM_USAGE_ID",
                    "BOM_GROUP_ID", "ORDER_ID", "PLANT_ID", "QTY", "INT_REV_NO", "STD_BOM_ID", "STD_BOM_INT_REV_NO" })
                {
                    // Absent or null columns are left out of the INSERT, so the database's default
                    // or null applies to them.
                    if (!roDs.Tables[0].Columns.Contains(sCol) || oRow[sCol] == DBNull.Value) continue;
                    oCols.Add(sCol);
                    // Each placeholder's number equals its value's index, which keeps them
                    // aligned. For example, with only PARENT_PART_ID and QTY present, the
                    // statement uses @p0 and @p1 for them and @p2 for CREATED_BY.
                    oMarks.Add("@p" + oValues.Count);
                    oValues.Add(oRow[sCol]);
                }
                oCols.Add("CREATED_BY");
                oMarks.Add("@p" + oValues.Count);
                oValues.Add(Db.LoginName);
                // RETURNING yields the new BOM_ID as a single row. CREATED_ON takes the database's
                // LOCALTIMESTAMP rather than a client time.
                DataTable oDt = Db.Query("INSERT INTO BOM_HDR (" + string.Join(", ", oCols) + ", CREATED_ON) VALUES ("
                    + string.Join(", ", oMarks) + ", LOCALTIMESTAMP) RETURNING BOM_ID", oValues.ToArray());
                riNewBomId = Convert.ToInt32(oDt.Rows[0][0]);
                return CEnum.ReturnCodes.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }

        /// <summary>
        /// Points the items of the project's customer BOMs (of this variant, usage and group) that hold the
        /// part iPartId at its new BOM iNewBomId.
        /// </summary>
        public CEnum.ReturnCodes UpdateMATBOMChildBOMID(int iVariant, int iUsageId, int iGroupId, int iNewBomId, int iOrganisationKey, int iPartId, int iOrderId, ref string rsErr)
        {
            return UpdateChildBom("BH.ORDER_ID = @p5", iVariant, iUsageId, iGroupId, iNewBomId, iPartId, iOrderId, ref rsErr);
        }

        /// <summary>As UpdateMATBOMChildBOMID, for the customer BOMs of alternative iBomAlt outside projects.</summary>
        public CEnum.ReturnCodes UpdateChildBOMID(int iVariant, int iBomAlt, int iUsageId, int iGroupId, int iNewBomId, int iPartId, ref string rsErr)
        {
            return UpdateChildBom("BH.ORDER_ID IS NULL AND BH.BOM_ALT = @p5", iVariant, iUsageId, iGroupId, iNewBomId, iPartId, iBomAlt, ref rsErr);
        }

        private CEnum.ReturnCodes UpdateChildBom(string sCondition, int iVariant, int iUsageId, int iGroupId, int iNewBomId, int iPartId, int iValue, ref string rsErr)
        {
            try
            {
                Db.Execute("UPDATE BOM SET CHILD_BOM_ID = @p0 WHERE CHILD_PART_ID = @p1 AND BOM_ID IN (SELECT BH.BOM_ID FROM BOM_HDR BH "
                    + "WHERE BH.BOM_CATEGORY_ID = @p6 AND BH.IS_VARIANT = @p2 AND BH.BOM_USAGE_ID = @p3 AND COALESCE(BH.BOM_GROUP_ID, 0) = @p4 AND "
                    + sCondition + " AND BH.BOM_ID <> @p0)", iNewBomId, iPartId, iVariant, iUsageId, iGroupId, iValue, (int)CEnum.BOMCategory.CONFIG);
                return CEnum.ReturnCodes.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }

        /// <summary>The genealogy key and string of the BOM's parent part.</summary>
        public CEnum.ReturnCodes GetPartGenokeyByBOM(int iBomId, ref int riPartGenokey, ref string rsPartGenoString, ref string rsErr)
        {
            try
            {
                DataTable oDt = Db.Query("SELECT PM.GENO_KEY, GENO.GENEALOGY_STRING FROM BOM_HDR BH INNER JOIN PART_MASTER PM ON BH.PARENT_PART_ID = PM.PART_ID "
                    + "INNER JOIN GENEALOGY GENO ON PM.GENO_KEY = GENO.GENO_KEY WHERE BH.BOM_ID = @p0", iBomId);
                // There is no row when the BOM is missing, when its parent part is missing, or
                // when that part's GENO_KEY has no GENEALOGY row, because the joins are inner
                // joins.
                if (oDt.Rows.Count == 0)
                {
                    rsErr = "BOM " + iBomId.ToString() + " has no parent part with a genealogy.";
                    return CEnum.ReturnCodes.Failed;
                }
                riPartGenokey = Convert.ToInt32(oDt.Rows[0]["GENO_KEY"]);
                rsPartGenoString = oDt.Rows[0]["GENEALOGY_STRING"].ToString();
                return CEnum.ReturnCodes.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }

        /// <summary>
        /// Adds the rows of oDsItems (as GetBOMDetails gives them) as items of BOM iBomId, after its last
        /// item; bFromStandard records each row's ITEM_ID as the standard item it came from. The BOM
        /// takes status eStatus. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int ImportSelectedItems(bool bFromStandard, DataSet oDsItems, DataSet oDsSource, int iRevNo, CEnum.BOM_Status eStatus,
            CEnum.BOMCategory eCategory, int iBomId, int iParentPartId, int iPartGenokey, bool bRelease, ref string rsErr)
        {
            try
            {
                // Each INSERT computes SL_NO as the target's current maximum plus one, so rows are
                // appended in table order after the existing items. For example, with an existing
                // maximum of 4, three rows get 5, 6 and 7; an empty BOM starts at 1.
                foreach (DataRow oRow in oDsItems.Tables[0].Rows)
                {
                    if (oRow.RowState == DataRowState.Deleted) continue;
                    // A null QTY becomes 1 and a null ITEM_INDICATOR becomes 0. CHILD_BOM_ID and
                    // ORDER_ID that are zero or below become null, and ORDER_ID is optional in the
                    // source table.
                    Db.Execute("INSERT INTO BOM (BOM_ID, SL_NO, CHILD_PART_ID, CHILD_BOM_ID, QTY, ITEM_INDICATOR, STD_BOM_ITEM_ID, ORDER_ID) "
                        + "SELECT @p0, COALESCE(MAX(SL_NO), 0) + 1, @p1, @p2, @p3, @p4, @p5, @p6 FROM BOM WHERE BOM_ID = @p0",
                        iBomId, oRow["CHILD_PART_ID"], Positive(oRow["CHILD_BOM_ID"]), oRow["QTY"] == DBNull.Value ? (object)1 : oRow["QTY"],
                        oRow["ITEM_INDICATOR"] == DBNull.Value ? (object)0 : oRow["ITEM_INDICATOR"],
                        bFromStandard ? oRow["ITEM_ID"] : DBNull.Value, Positive(oRow.Table.Columns.Contains("ORDER_ID") ? oRow["ORDER_ID"] : null));
                }
                // The status and last editor are written once, after all items have been inserted.
                Db.Execute("UPDATE BOM_HDR SET BOM_STATUS = @p1, LAST_EDITED_BY = @p2, LAST_EDITED_ON = LOCALTIMESTAMP WHERE BOM_ID = @p0",
                    iBomId, (int)eStatus, Db.LoginName);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Null, DBNull and values that convert to 0 or below all map to DBNull. A non-numeric
        /// value throws in Convert.ToInt32, which the caller's catch turns into -1.
        /// </summary>
        private static object Positive(object oValue)
        {
            return oValue == null || oValue == DBNull.Value || Convert.ToInt32(oValue) <= 0 ? DBNull.Value : oValue;
        }

        /// <summary>Removes one item from its BOM.</summary>
        public CEnum.ReturnCodes PermanentDeletion_BomItem(int iItemId, ref string rsErr)
        {
            try
            {
                // Only the item row is removed. A sub-assembly BOM it pointed to is left as it is.
                Db.Execute("DELETE FROM BOM WHERE ITEM_ID = @p0", iItemId);
                return CEnum.ReturnCodes.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }

        /// <summary>Removes a BOM header with its items.</summary>
        public CEnum.ReturnCodes DeleteHdr(int iBomId, ref string rsErr)
        {
            try
            {
                // Items are removed before the header, so no item is left referring to a missing
                // header.
                Db.Execute("DELETE FROM BOM WHERE BOM_ID = @p0", iBomId);
                Db.Execute("DELETE FROM BOM_HDR WHERE BOM_ID = @p0", iBomId);
                return CEnum.ReturnCodes.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return CEnum.ReturnCodes.Failed;
            }
        }

        /// <summary>
        /// A line item of a project changed (its part approved or released): a completed project that
        /// holds the part in its BOMs is open again.
        /// </summary>
        public void UpdateOrderStatus(int iPartId, int iAction)
        {
            // Completed orders (status 1) become open (0) when any of their headers has the part
            // as parent or as an item. The inner join with BOM means a header with no items never
            // matches, even when its parent part is the given part.
            Db.Execute("UPDATE ORDER_MASTER SET ORDER_STATUS = 0 WHERE ORDER_STATUS = 1 AND ORDER_ID IN (SELECT BH.ORDER_ID FROM BOM_HDR BH "
                + "INNER JOIN BOM B ON B.BOM_ID = BH.BOM_ID WHERE B.CHILD_PART_ID = @p0 OR BH.PARENT_PART_ID = @p0)", iPartId);
        }
    }
}
