/*
 * Reads genealogy keys and part details for a BOM or part, loads a standard BOM into a DataSet for
 * selection, and tracks what the user ticks and unticks in two separate DataSets of added and
 * deleted rows. ImportBOM applies those two sets to a target BOM: deleted rows go through
 * DeleteUncheckedItems and added rows through ImportNewItems, each inside its own transaction
 * opened, committed or rolled back through Tools.DBTransaction. It then updates the target header
 * with the standard BOM id and its revision. All database work goes through the Tools instance
 * given to the constructor, and the iRet and sErr fields are reused as scratch by several methods.
 * Selection rows form a tree through SL_NO and P_SL_NO, and an item's CHILD_BOM_ID names the BOM
 * whose rows carry that value as BOM_ID; the recursive helpers walk this tree.
 */
using System;
using System.Windows.Forms;
using System.Data;

using Shared;
using Nucleus_GateWay;
using WBizLogics;
using WMsg;

namespace Utilities
{
    /// <summary>
    /// Holds one Tools reference supplied by the caller and one CBom built without arguments;
    /// ImportBOM and DeleteUncheckedItems use that field, while GetStandardBOM, ImportNewItems and
    /// FillBomHeaderDtls build their own CBom from the Tools reference.
    /// </summary>
    public class BOMTools
    {
        /// <summary>
        /// Gateway for every query, statement, transaction and error-log call in this class; it is
        /// assigned only in the constructor.
        /// </summary>
        Tools oTools;
        /// <summary>
        /// Unlike the CBom instances created inside methods, this one is constructed without the
        /// Tools reference; ImportBOM uses it to load the target BOM and DeleteUncheckedItems uses
        /// it to remove items and headers.
        /// </summary>
        WBizLogics.CBom oCBOM = new WBizLogics.CBom();
        /// <summary>
        /// Receives error text from GetData, ExecuteSQL and the item-deletion calls; the first
        /// GetBOMCategoryGenoKey overload declares a local of the same name that hides it.
        /// </summary>
        string sErr;
        /// <summary>
        /// Scratch return code overwritten by most methods, including FillBomHeaderDtls, which uses
        /// it as its own result, so its value means nothing between calls.
        /// </summary>
        int iRet;

        /// <summary>
        /// The ref keyword only lets the caller pass its variable; the class keeps the Tools object
        /// that variable refers to at construction time.
        /// </summary>
        public BOMTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Looks up the genealogy key for the BOM's category. A successful query with no rows
        /// throws on Rows[0]; the error is placed in rsErr and the method returns Failed.
        /// </summary>
        public CEnum.ReturnCodes GetBOMCategoryGenoKey(int iBOM_ID, ref int iBOMCategory, ref int iGenoKey, ref string rsErr)
        {
            CEnum.ReturnCodes eRetVal = CEnum.ReturnCodes.Failed;
            string[] sSQL = new string[1];
            DataSet oDS = new DataSet();
            string sErr = String.Empty;

            try
            {
                // The join keeps only genealogy rows whose OBJECT_CATEGORY equals the BOM's
                // category and whose OBJECT is the BOM object code, so the key returned belongs to
                // the category, not to the single BOM; only the first row returned is read.
                sSQL[0] = "*, SELECT GENO.GENO_KEY,BD.BOM_CATEGORY_ID FROM GENEALOGY GENO INNER JOIN BOM_HDR BD ON GENO.OBJECT_CATEGORY=BD.BOM_CATEGORY_ID AND GENO.OBJECT="+(int)CEnum.Objects.BOM+" WHERE BOM_ID=" + iBOM_ID.ToString();
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDS, ref sErr);
                // GetData reports success with 1; any other value leaves eRetVal Failed and both
                // outputs unchanged, and the error text stays in the local sErr rather than being
                // copied into rsErr.
                if (iRet == 1)
                {
                    eRetVal = CEnum.ReturnCodes.Success;
                }
                else
                {
                    eRetVal = CEnum.ReturnCodes.Failed;
                }

                if (eRetVal == CEnum.ReturnCodes.Success)
                {
                    // Going through ToString turns a DBNull into an empty string, and
                    // Convert.ToInt32 of an empty string throws FormatException, which the catch
                    // turns into a Failed result with the message in rsErr.
                    iGenoKey = Convert.ToInt32(oDS.Tables[0].Rows[0]["GENO_KEY"].ToString());
                    iBOMCategory = Convert.ToInt32(oDS.Tables[0].Rows[0]["BOM_CATEGORY_ID"].ToString());
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
                eRetVal = CEnum.ReturnCodes.Failed;
            }

            finally
            {
                sSQL = null;
            }
            return eRetVal;
        }

        /// <summary>
        /// Looks up the genealogy key of a whole BOM category, without any BOM id. A query is built
        /// only for CONFIG and STANDARD; for any other category sSQL[0] is still null when it is
        /// passed to GetData.
        /// </summary>
        public CEnum.ReturnCodes GetBOMCategoryGenoKey(ref int iGenoKey, CEnum.BOMCategory eBOMCate, ref string rsErr)
        {
            CEnum.ReturnCodes eRetVal = CEnum.ReturnCodes.Failed;
            string[] sSQL = new string[1];
            DataSet oDS = new DataSet();

            try
            {
                if (eBOMCate == CEnum.BOMCategory.CONFIG)
                    sSQL[0] = "*, SELECT GENO_KEY FROM GENEALOGY WHERE OBJECT_CATEGORY="+((int)CEnum.BOMCategory.CONFIG).ToString()+" AND OBJECT="+((int)CEnum.Objects.BOM).ToString();
                else if (eBOMCate == CEnum.BOMCategory.STANDARD)
                    sSQL[0] = "*, SELECT GENO_KEY FROM GENEALOGY WHERE OBJECT_CATEGORY="+((int)CEnum.BOMCategory.STANDARD).ToString()+" AND OBJECT="+((int)CEnum.Objects.BOM).ToString();

                // GetData writes its error text into the sErr field, not into rsErr, so the caller
                // sees no message when the query itself fails.
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDS, ref sErr);
                if (iRet == 1)
                {
                    eRetVal = CEnum.ReturnCodes.Success;
                }
                else
                {
                    eRetVal = CEnum.ReturnCodes.Failed;
                }

                if (eRetVal == CEnum.ReturnCodes.Success)
                {
                    // Only the first row's GENO_KEY is read; further matching genealogy rows are
                    // ignored.
                    iGenoKey = Convert.ToInt32(oDS.Tables[0].Rows[0]["GENO_KEY"].ToString());
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            finally
            {
                sSQL = null;
               
            }
            return eRetVal;

        }

        /// <summary>
        /// Resolves a BOM to its parent part through BOM_HDR.PARENT_PART_ID and returns that part's
        /// genealogy key and genealogy string. Unlike the category lookups, it checks for a first
        /// row, so an empty result returns Failed with rsErr untouched instead of throwing.
        /// </summary>
        public CEnum.ReturnCodes GetPartGenokeyByBOM(int viBOMID, ref int riPart_Genokey,ref string rsPart_GenoString, ref string rsErr)
        {
            string[] sSQL = new string[1];
            DataSet oDS = new DataSet();
            CEnum.ReturnCodes eRetVal = CEnum.ReturnCodes.Failed;
                      
            try
            {
                sSQL[0] = "*,SELECT PM.GENO_KEY,GENO.GENEALOGY_STRING FROM BOM_HDR BH " +
                         " INNER JOIN PART_MASTER PM " +
                         " ON BH.PARENT_PART_ID = PM.PART_ID INNER JOIN GENEALOGY GENO " +
                         " ON PM.GENO_KEY = GENO.GENO_KEY "+
                         " WHERE BH.BOM_ID="+viBOMID;

                iRet = oTools.GetData(oTools.Native, sSQL, ref oDS, ref sErr);
                
                // Success needs both GetData returning 1 and at least one row; a GENO_KEY that
                // does not convert to an int throws before eRetVal is set, so the method then
                // returns Failed with the message in rsErr.
                if (iRet == 1)
                {
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        riPart_Genokey = Convert.ToInt32(oDS.Tables[0].Rows[0]["GENO_KEY"].ToString());
                        rsPart_GenoString = oDS.Tables[0].Rows[0]["GENEALOGY_STRING"].ToString();
                        eRetVal = CEnum.ReturnCodes.Success;
                    }


                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }
            return eRetVal;

        }

        /// <summary>
        /// Same query as GetPartGenokeyByBOM with PM.PART_ID added, so riPartId receives the BOM's
        /// parent part id along with that part's genealogy key and string.
        /// </summary>
        public CEnum.ReturnCodes GetPartDetailsByBOM(int viBOMID, ref int riPart_Genokey,ref int riPartId,ref string rsPart_GenoString, ref string rsErr)
        {
            string[] sSQL = new string[1];
            DataSet oDS = new DataSet();
            CEnum.ReturnCodes eRetVal = CEnum.ReturnCodes.Failed;
            try
            {
                sSQL[0] = "*,SELECT PM.GENO_KEY,GENO.GENEALOGY_STRING, PM.PART_ID FROM BOM_HDR BH " +
                         " INNER JOIN PART_MASTER PM " +
                         " ON BH.PARENT_PART_ID = PM.PART_ID INNER JOIN GENEALOGY GENO " +
                         " ON PM.GENO_KEY = GENO.GENO_KEY " +
                         " WHERE BH.BOM_ID=" + viBOMID;

                iRet = oTools.GetData(oTools.Native, sSQL, ref oDS, ref sErr);

                if (iRet == 1)
                {
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        riPart_Genokey = Convert.ToInt32(oDS.Tables[0].Rows[0]["GENO_KEY"].ToString());
                        rsPart_GenoString = oDS.Tables[0].Rows[0]["GENEALOGY_STRING"].ToString();
                        // PART_ID is converted last, so if it fails to convert, the genealogy key
                        // and string have already been written while the method still returns
                        // Failed.
                        riPartId  = Convert.ToInt32(oDS.Tables[0].Rows[0]["PART_ID"].ToString());
                        eRetVal = CEnum.ReturnCodes.Success;
                    }


                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }
            return eRetVal;

        }

        /// <summary>
        /// Reads the genealogy key and string straight from PART_MASTER by part id, with the same
        /// empty-result handling as the BOM-based lookups: no row means Failed and unchanged
        /// outputs.
        /// </summary>
        public CEnum.ReturnCodes GetPartGenokey(int viPartId, ref int riPart_Genokey, ref string rsPart_GenoString, ref string rsErr)
        {
            string[] sSQL = new string[1];
            DataSet oDS = new DataSet();
            CEnum.ReturnCodes eRetVal = CEnum.ReturnCodes.Failed;

            try
            {
                sSQL[0] = "*,SELECT PM.GENO_KEY,GENO.GENEALOGY_STRING FROM " +
                         " PART_MASTER PM " +
                         " INNER JOIN GENEALOGY GENO " +
                         " ON PM.GENO_KEY = GENO.GENO_KEY " +
                         " WHERE PM.PART_ID=" + viPartId;

                iRet = oTools.GetData(oTools.Native, sSQL, ref oDS, ref sErr);

                if (iRet == 1)
                {
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        riPart_Genokey = Convert.ToInt32(oDS.Tables[0].Rows[0]["GENO_KEY"].ToString());
                        rsPart_GenoString = oDS.Tables[0].Rows[0]["GENEALOGY_STRING"].ToString();
                        eRetVal = CEnum.ReturnCodes.Success;
                    }


                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }
            return eRetVal;

        }

        /// <summary>
        /// Loads a BOM through CBom.GetBOMDetails into the caller's DataSet and appends an integer
        /// SELECT_ITEM column, the selection flag later read by MarkAllStandardItems and ImportBOM.
        /// Returns 1 on success and the Failed code cast to int when the load fails; an exception
        /// is shown in a message box, logged, and leaves the initial -1.
        /// </summary>
        public int GetStandardBOM(int iStandardBomID, bool bFullStructure, ref DataSet voDsStdBOMDtl)
        {
            int iRetVal = -1;
            WBizLogics.CBom oCbom = new WBizLogics.CBom(ref oTools);

            try
            {
                // bFullStructure is passed straight through to GetBOMDetails, which decides how
                // much of the structure is returned; its error text lands in the sErr field and is
                // not reported to the caller.
                if (oCbom.GetBOMDetails(iStandardBomID, ref voDsStdBOMDtl, bFullStructure, ref sErr) == CEnum.ReturnCodes.Success)
                {
                    // add control column
                    DataColumn dCol = new DataColumn("SELECT_ITEM", typeof(int));
                    // Existing rows take DefaultValue when the column is added, so every loaded
                    // item starts unselected with 0.
                    dCol.DefaultValue = 0;
                    voDsStdBOMDtl.Tables[0].Columns.Add(dCol);
                    // AcceptChanges marks all rows Unchanged, so later changes to SELECT_ITEM are
                    // the only pending edits on this DataSet.
                    voDsStdBOMDtl.AcceptChanges();
                    iRetVal = 1;
                }
                else
                {
                    return iRetVal = (int)CEnum.ReturnCodes.Failed;

                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "GetStandardBOM", oTools.Native, "Utilities");
                }
                catch { }
            }

            finally
            {

            }

            return iRetVal;
        }

        /// <summary>
        /// Sets SELECT_ITEM on the given rows and, recursively, on the rows beneath any item that
        /// has a child BOM. With SELECTED, only rows whose ITEM_INDICATOR is 0 are set to 1, and a
        /// row whose P_SL_NO is above 1 is set only when the row with that SL_NO already has
        /// SELECT_ITEM 1; NOSELECTION clears every visited row to 0. Any other state changes
        /// nothing but still walks the tree.
        /// </summary>
        public void MarkAllStandardItems(DataRow[] voRowsStdBOMDtl, CEnum.Selection eState, ref DataSet voDsStdBomDtl)
        {
            int iBomID = 0;
            int iRecordType = 0;
            int iPSlNo = 0;

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                for (int i = 0; i < voRowsStdBOMDtl.Length; i++)
                {
                    if (eState == CEnum.Selection.SELECTED)
                    {
                        // TryParse leaves 0 when parsing fails, so an empty ITEM_INDICATOR counts
                        // as type 0 and an empty P_SL_NO falls into the top-level branch below.
                        int.TryParse(voRowsStdBOMDtl[i]["ITEM_INDICATOR"].ToString(), out iRecordType);
                        int.TryParse(voRowsStdBOMDtl[i]["P_SL_NO"].ToString(), out iPSlNo);
                        // Example: a row with P_SL_NO 3 is selected only if the row with SL_NO 3
                        // holds SELECT_ITEM "1"; rows with P_SL_NO 0 or 1 are treated as top level
                        // and selected directly.
                        if (iPSlNo > 1)
                        {
                            if (iRecordType == 0)
                            {
                                // If no row has that SL_NO, indexing [0] throws
                                // IndexOutOfRangeException; the catch logs it and ends this call's
                                // loop, leaving its later rows unmarked, while the caller's loop
                                // carries on.
                                if (voDsStdBomDtl.Tables[0].Select("SL_NO=" + iPSlNo.ToString())[0]["SELECT_ITEM"].ToString() == "1")
                                {
                                    voRowsStdBOMDtl[i]["SELECT_ITEM"] = 1;
                                }
                            }
                        }
                        else
                        {
                            if (iRecordType == 0)
                            {
                                voRowsStdBOMDtl[i]["SELECT_ITEM"] = 1;
                            }
                        }
                    }
                    else if (eState == CEnum.Selection.NOSELECTION)
                        voRowsStdBOMDtl[i]["SELECT_ITEM"] = 0;

                    // The walk into a child BOM happens whatever eState is and whether or not this
                    // row was marked, so clearing reaches the whole subtree.
                    int.TryParse(voRowsStdBOMDtl[i]["CHILD_BOM_ID"].ToString(), out iBomID);

                    // Children are the rows whose P_SL_NO equals this row's SL_NO with
                    // ITEM_INDICATOR 0; because this row was marked first, the parent check above
                    // sees its new value. Example: row SL_NO 5 with CHILD_BOM_ID 12 recurses over
                    // the rows with P_SL_NO 5. int.Parse throws on an empty SL_NO.
                    if (iBomID > 0)
                        MarkAllStandardItems(voDsStdBomDtl.Tables[0].Select("P_SL_NO = " + int.Parse(voRowsStdBOMDtl[i]["SL_NO"].ToString()).ToString() + " AND ITEM_INDICATOR=0"), eState, ref voDsStdBomDtl);

                }//END FOR
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "MarkAllStandardItems", oTools.Native, "Utilities");
                }
                catch { }
            }

            finally
            {
                // Every nested call also resets the cursor here, so after the first recursion
                // returns, the rest of the outer loop runs with the default cursor.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Handles the user ticking an item. If the item is still in the deleted set because it was
        /// unticked and not yet saved, the untick is undone through RollbackRecentChanges and
        /// nothing is added; otherwise the item and its subtree are copied from the standard BOM
        /// into the added set by AddItemForExporting.
        /// </summary>
        public void SelectItems(int iItem_id, ref DataSet voDsStdBOMDtl, ref DataSet oDsAddedItems, ref DataSet oDsDeletedItems)
        {
            DataRow[] oItems = null;
            bool blApplicable = false;

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                //check for availability of item in deleted items if user already checked it without saving
                if (oDsDeletedItems != null && oDsDeletedItems.Tables.Count > 0 && oDsDeletedItems.Tables[0].Rows.Count > 0)
                {
                    // Only the first row with this ITEM_ID is used in each set.
                    oItems = oDsDeletedItems.Tables[0].Select("ITEM_ID=" + iItem_id.ToString());
                    if (oItems.Length != 0)
                    {
                        blApplicable = true;
                        RollbackRecentChanges(oItems[0], CEnum.Operation.CHECKED, ref oDsDeletedItems, ref oDsAddedItems);
                        // RollbackRecentChanges only marks rows Deleted; AcceptChanges physically
                        // removes them from the deleted set.
                        oDsDeletedItems.AcceptChanges();
                    }
                }
                if (!blApplicable)
                {
                    if (voDsStdBOMDtl != null && voDsStdBOMDtl.Tables.Count > 0 && voDsStdBOMDtl.Tables[0].Rows.Count > 0)
                    {
                        oItems = voDsStdBOMDtl.Tables[0].Select("ITEM_ID=" + iItem_id.ToString());
                        if (oItems.Length != 0)
                        {
                            // oDsAddedItems is passed by ref because AddItemForExporting replaces
                            // a null or table-less DataSet with a clone of the standard BOM's
                            // schema, and that new DataSet must reach the caller.
                            AddItemForExporting(oItems[0], ref oDsAddedItems, ref voDsStdBOMDtl);
                            oDsAddedItems.AcceptChanges();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "SelectItems", oTools.Native, "Utilities");
                }
                catch { }
            }

            finally
            {
                oItems = null;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Applies pending selections to the target BOM iParentMBOMID from the standard BOM
        /// iParentSBOMID, in this order: deletions, additions, then a header update with
        /// STD_BOM_ID, STD_BOM_INT_REV_NO, editor and time, then a stored procedure when either set
        /// had rows. Returns 1 when the header stage reaches its end; a thrown failure is logged
        /// and leaves -1, with sStatusMsg set when a delete or add step fails.
        /// </summary>
        public int ImportBOM(int iBomAlt, int iParentMBOMID, int iParentSBOMID, DataSet voDsStandardBOM, ref DataSet oDsAddedItems, ref DataSet oDsDeletedItems, ref string sStatusMsg)
        {
            int iDelStatus = 0;
            int iAddStatus = 0;
            string sRetVal = string.Empty;
            int iRetStatus = -1;
            int iParentStdBOMRevNo = 0;
            int iChildItems=0;
            int iChangedItems = 0;

            try
            {
                // Save customised items code starts here
                // Delete items that are removed from BOM
                if (oDsDeletedItems != null && oDsDeletedItems.Tables.Count > 0 && oDsDeletedItems.Tables[0].Rows.Count > 0)
                {
                    //deleting selected items from standard bom
                    iChildItems = oDsDeletedItems.Tables[0].Rows.Count;
                    oDsDeletedItems.Tables[0].AcceptChanges();
                    DataSet dsGetMBom = null;
                    string sq = null;
                    // The target BOM is loaded with its full structure so each existing item's
                    // STD_BOM_ITEM_ID can be matched; if this load fails, no deletion is attempted
                    // and iDelStatus stays 0.
                    if (oCBOM.GetBOMDetails(iParentMBOMID, ref dsGetMBom, true, ref sq) == CEnum.ReturnCodes.Success)
                    {
                        for (int k = 0; k < oDsDeletedItems.Tables[0].Rows.Count; k++)
                        {
                            // Drops from the deleted set any item that is ticked again in the
                            // standard BOM (SELECT_ITEM=1). Delete only marks the row, so
                            // Rows.Count and the indexes stay stable for the rest of the loop
                            // until AcceptChanges below.
                            if (voDsStandardBOM.Tables[0].Select("ITEM_ID=" + oDsDeletedItems.Tables[0].Rows[k]["ITEM_ID"] + "AND  SELECT_ITEM=1").Length != 0)
                            oDsDeletedItems.Tables[0].Rows[k].Delete();
                        }
                        oDsDeletedItems.AcceptChanges();

                        // DeleteUncheckedItems runs its own transaction and returns -1 on failure,
                        // with its error text in sRetVal.
                        iDelStatus = DeleteUncheckedItems(ref oDsDeletedItems, ref sRetVal, ref dsGetMBom);
                        if (iDelStatus == -1)
                        {
                            if (sRetVal.Length > 0)
                            {
                                sStatusMsg = "Failed to save customisation.\r\nERROR:" + sRetVal;
                                // Throwing here skips the additions and the header stage; the
                                // outer catch logs the message and the method returns -1 with
                                // sStatusMsg already set.
                                throw new Exception(sStatusMsg);
                            }
                            else
                            {
                                sStatusMsg = "Failed to save customisation.";
                                throw new Exception(sStatusMsg);
                            }
                        }
                    }
                }

                // Add standard items to BOM
                if (oDsAddedItems != null && oDsAddedItems.Tables.Count > 0 && oDsAddedItems.Tables[0].Rows.Count > 0)
                {                   
                    iChangedItems = oDsAddedItems.Tables[0].Rows.Count;
                    DataRow[] rowMatchingChild, rowMatchingNewChild;
                    DataSet dsMatchingBom;
                    string returnMsg;
                    // MAT_BOM_ID records, for an added item that owns a child BOM, the target-side
                    // BOM standing for it: filled below for sub-BOMs already in the target and by
                    // ImportNewItems for newly created ones.
                    if (!oDsAddedItems.Tables[0].Columns.Contains("MAT_BOM_ID"))
                    {
                        DataColumn dCol1 = new DataColumn("MAT_BOM_ID", typeof(int)); //MAT_BOM_ID
                        oDsAddedItems.Tables[0].Columns.Add(dCol1);
                    }
                    oDsAddedItems.AcceptChanges();
                    rowMatchingChild = null;
                    rowMatchingNewChild = null;
                    dsMatchingBom = null;
                    returnMsg = null;
                    // A second full load of the target BOM, used to skip added items that already
                    // exist in it.
                    if (oCBOM.GetBOMDetails(iParentMBOMID, ref dsMatchingBom, true, ref returnMsg) == CEnum.ReturnCodes.Success)
                    {
                        DataRow[] rowDelete;
                        for (int i = 0; i < oDsAddedItems.Tables[0].Rows.Count; i++)
                        {
                            // Looks for a target item created from this standard item through its
                            // STD_BOM_ITEM_ID.
                            rowMatchingChild = dsMatchingBom.Tables[0].Select("STD_BOM_ITEM_ID=" + oDsAddedItems.Tables[0].Rows[i]["ITEM_ID"].ToString());
                            if (rowMatchingChild.Length != 0)
                            {
                                // When found, the added row that is this row's parent (SL_NO equal
                                // to its P_SL_NO) gets MAT_BOM_ID set to the target BOM holding
                                // the match, and this row is flagged for removal. Example: added
                                // ITEM_ID 40 with P_SL_NO 7 matches a target row in BOM 900, so
                                // the added row with SL_NO 7 gets MAT_BOM_ID 900 and row 40 is
                                // dropped.
                                rowMatchingNewChild = oDsAddedItems.Tables[0].Select("SL_NO=" + oDsAddedItems.Tables[0].Rows[i]["P_SL_NO"].ToString());
                                if (rowMatchingNewChild.Length != 0)
                                {
                                    rowMatchingNewChild[0]["MAT_BOM_ID"] = rowMatchingChild[0]["BOM_ID"];
                                    oDsAddedItems.Tables[0].Rows[i]["CHILD_BOM_ID"] = -999;
                                }
                            }
                        }
                        
                        // CHILD_BOM_ID -999 serves only as a removal marker; the flagged rows are
                        // deleted and AcceptChanges removes them before the next pass.
                        foreach (DataRow r in oDsAddedItems.Tables[0].Select("CHILD_BOM_ID=-999"))
                        {
                            r.Delete();
                        }
                        oDsAddedItems.AcceptChanges();
                        rowDelete = null;
                        // The second pass removes every remaining added row that already exists in
                        // the target, including those whose parent is not in the added set; the
                        // first pass differs only in recording MAT_BOM_ID on the parent.
                        for (int i = 0; i < oDsAddedItems.Tables[0].Rows.Count; i++)
                        {
                            
                            rowDelete = dsMatchingBom.Tables[0].Select("STD_BOM_ITEM_ID=" + oDsAddedItems.Tables[0].Rows[i]["ITEM_ID"]);

                            if (rowDelete.Length != 0)
                            {
                                oDsAddedItems.Tables[0].Rows[i]["CHILD_BOM_ID"] = -999;
                            }
                        }
                        
                        foreach (DataRow r in oDsAddedItems.Tables[0].Select("CHILD_BOM_ID=-999"))
                        {
                            r.Delete();
                        }
                        oDsAddedItems.AcceptChanges();
                    }

                    // ImportNewItems may change iParentStdBOMRevNo through FillBomHeaderDtls, but
                    // the header stage below replaces it with the standard BOM's INT_REV_NO when
                    // that query returns a row.
                    iAddStatus = ImportNewItems(iBomAlt,  iParentMBOMID, iParentSBOMID, voDsStandardBOM, ref oDsAddedItems, ref sRetVal, ref iParentStdBOMRevNo);
                    if (iAddStatus == -1)
                    {
                        if (sRetVal.Length > 0)
                        {
                            sStatusMsg = "Failed to save customisation.\r\nERROR:" + sRetVal;
                            throw new Exception(sStatusMsg);
                        }
                        else
                        {
                            sStatusMsg = "Failed to save customisation.";
                            throw new Exception(sStatusMsg);
                        }
                    }

                }
                // Save customised items code ends here
  
                if (iAddStatus >= 0 || iDelStatus >= 0) // if new items are added or existing items are removed from BOM
                {

                    // Both statuses start at 0 and every failure above throws, so the header stage
                    // runs whenever the earlier stages did not fail, including when nothing was
                    // added or deleted.
                    string sDate = string.Empty;

                    string sTime = string.Empty;
                    // A GetDate result other than 1 throws with message M_6009, which the outer
                    // catch logs, so the method returns -1.
                    iRet = oTools.GetDate(ref sDate, ref sTime);

                    if (iRet != 1)
                    {
                        throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));
                    }

                    // Convert.ToDateTime parses with the current culture; the result is rewritten
                    // as yyyy/MM/dd HH:mm under en-US for the SQL literal below.
                    sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                    try
                    {
                        string[] sSQL = new string[1];
                        string[] sRet = new string[1];
                        string[] sSQLGetBomv12 = new string[1];
                        DataSet oDSGetBomv12 = new DataSet();

                        // The standard BOM's current INT_REV_NO is stored on the target header; if
                        // the query fails or finds no row, the value left by ImportNewItems, or 0,
                        // is written instead.
                        sSQLGetBomv12[0] = "*,SELECT INT_REV_NO FROM BOM_HDR WHERE BOM_ID=" + iParentSBOMID.ToString();
                        if (oTools.GetData(oTools.Native, sSQLGetBomv12, ref oDSGetBomv12, ref sErr) == 1)
                        {
                            if (oDSGetBomv12 != null && oDSGetBomv12.Tables.Count > 0 && oDSGetBomv12.Tables[0].Rows.Count > 0)
                                int.TryParse(oDSGetBomv12.Tables[0].Rows[0]["INT_REV_NO"].ToString(), out iParentStdBOMRevNo);
                        }
                        
                        // The login name goes through CompileSQL before it is placed inside the
                        // quoted N'' literal.
                        sSQL[0] = "UPDATE BOM_HDR SET STD_BOM_ID = " + iParentSBOMID.ToString() + ", STD_BOM_INT_REV_NO = " + iParentStdBOMRevNo.ToString() + ", LAST_EDITED_BY =  N'" + oTools.CompileSQL(oTools.LoginName) + "',LAST_EDITED_ON =   N'" + sDate + "' WHERE BOM_ID = " + iParentMBOMID.ToString() + " ";

                        iRet = oTools.ExecuteSQL(oTools.Native, sSQL, ref sRet, ref sErr);
                        // A failed header update is only logged; execution continues and the
                        // method can still return 1.
                        if (iRet == -1)
                        {
                            try
                            {
                                oTools.ErrorLog(sErr.ToString(), sErr, "", oTools.Native, "BOM");
                            }
                            catch { }
                        }
                        // Update define bom id to underline SP

                        string[] sSQLForSP = new string[1];
                        // Uses the counts taken at entry, before re-ticked and already-present
                        // rows were filtered out; the procedure's result is not checked.
                        if (iChangedItems > 0 || iChildItems > 0)
                        {
                            sSQLForSP[0] = "EXEC RELEASEBOMHAVINGONLYSTDITEMS "+ iParentMBOMID.ToString();
                            string[] sRetSP = new string[1];
                            sRetSP[0] = string.Empty;
                            oTools.ExecuteSQL(oTools.Native, sSQLForSP, ref sRetSP, ref sErr);
                        }
                        // End of define bom id code
                        iRetStatus = 1;
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            oTools.ErrorLog(e.ToString(), e.Message, "", oTools.Native, "BOM");
                        }
                        catch { }

                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "AddItemForExporting", oTools.Native, "Utilities");
                }
                catch { }
            }

            finally
            {

            }
            return iRetStatus;
        }

        /// <summary>
        /// Inside one transaction, creates a config BOM header for each distinct CHILD_BOM_ID in
        /// the added set, copying the standard sub-BOM header and overriding status, variant,
        /// alternate, usage, group and order from the target header. It then imports the added
        /// rows, grouped by their BOM_ID, into the matching target BOM. Returns 1 only when the
        /// work finishes and, for a transaction begun here, the commit succeeds; saved rows are
        /// then removed from the added set.
        /// </summary>
        private int ImportNewItems(int iBomAlt, int iParentMBOMID, int iParentSBOMID, DataSet voDsStandardBOM, ref DataSet voDsAddedItems, ref string rsErr, ref int iParentStdBOMRevNo)
        {
            DataSet voDsStdBomHdrDtl = new DataSet();
            string sSql = String.Empty;
            int iNewBOMID = 0;
            int iVariant = 0;
            int iRetVal = -1;
            int iGroupId = 0;
            int iUsageId = 0;
            int iPartId = 0;
            int ichildBomId = 0;
            DataRow[] foundItemInStdBom = null;
            int iBomAltnew = -1;
            Cursor.Current = Cursors.WaitCursor;
            int dbTrans = -1;
            int bResultFlag = 0;
            string sSqlMsg = string.Empty;
            string sTransErr = string.Empty;
            int iPartGenokey = -1;
            string sPart_GenoString = string.Empty;
            int iParentPartId = -1;
            WBizLogics.CBom oCBOM = new WBizLogics.CBom(ref oTools);
            int iVarBOMId = -1;
            string sPlantId = string.Empty;
            string sPlantCode = string.Empty;
            DataSet dsBOMH;
            int iOrderID;
            DataTable dtMatBom;
            DataSet dsNew;
            DataTable dtNew;
            DataRow[] oItems;
            DataRow[] rowsParent;
            int iBomID;

            try
            {
                // "B" begins a transaction: -1 throws, 1 means the finally commits or rolls back,
                // and 2 makes the finally count finished work as success with no commit or
                // rollback call.
                dbTrans = oTools.DBTransaction("B", ref sTransErr);
                if (dbTrans == -1)
                    throw new Exception("Server transaction failed.\n\n" + sTransErr);

                dsBOMH = new DataSet();
                iOrderID = 0;
                // dsBOMH starts empty, so FillBomHeaderDtls always queries the target header, and
                // it also sets iOrderID, iParentPartId and iParentStdBOMRevNo from that row.
                FillBomHeaderDtls(ref dsBOMH, ref iOrderID, iParentMBOMID, ref iParentPartId, ref iParentStdBOMRevNo);

                // ToTable(true, ...) keeps distinct CHILD_BOM_ID values, so one new header is
                // created per standard sub-BOM even when several added rows reference it; rows
                // with no child BOM give an empty value and are skipped.
                dtMatBom = voDsAddedItems.Tables[0].DefaultView.ToTable(true, new string[] { "CHILD_BOM_ID" });
                for (int i = 0; i < dtMatBom.Rows.Count; i++)
                {
                    if (dtMatBom.Rows[i]["CHILD_BOM_ID"].ToString().Length == 0)
                        continue;

                    sSql = "BOM_ID = " + dtMatBom.Rows[i]["CHILD_BOM_ID"].ToString();

                    if (CAccessGateway.GetFieldValue("PLANT_ID", "BOM_HDR", " BOM_ID =" + Convert.ToInt32(dtMatBom.Rows[i]["CHILD_BOM_ID"].ToString()).ToString(), ref sPlantCode, ref sPlantId) == CEnum.ReturnCodes.Success)
                    {
                        if (sPlantCode.Length > 0)
                        {
                            int.TryParse(sPlantCode, out iVarBOMId);
                        }
                    }

                    // The standard sub-BOM's header row is the template for the new header; if it
                    // cannot be read, this sub-BOM is skipped without an error.
                    if (oCBOM.GetBOMHdrDetails(sSql, "", ref voDsStdBomHdrDtl, ref rsErr) == CEnum.ReturnCodes.Success)
                    {
                        // Modify defaults as per requirements
                        voDsStdBomHdrDtl.Tables[0].Rows[0]["BOM_CATEGORY_ID"] = (int)CEnum.BOMCategory.CONFIG; // To Ensure it to a Config BOM
                        // STD_BOM_ID and STD_BOM_INT_REV_NO keep the link to the source header's
                        // BOM_ID and INT_REV_NO.
                        voDsStdBomHdrDtl.Tables[0].Rows[0]["STD_BOM_ID"] = voDsStdBomHdrDtl.Tables[0].Rows[0]["BOM_ID"];
                        // Convert.ToInt32 on a decimal rounds half to even, so a quantity of 2.5
                        // becomes 2 and 3.5 becomes 4.
                        voDsStdBomHdrDtl.Tables[0].Rows[0]["QTY"] = Convert.ToInt32(Convert.ToDecimal(voDsStdBomHdrDtl.Tables[0].Rows[0]["QTY"].ToString()));
                        voDsStdBomHdrDtl.Tables[0].Rows[0]["STD_BOM_INT_REV_NO"] = voDsStdBomHdrDtl.Tables[0].Rows[0]["INT_REV_NO"];
                        
                        if (voDsStandardBOM != null && voDsStandardBOM.Tables.Count > 0 && voDsStandardBOM.Tables[0].Rows.Count > 0)
                        {
                            int.TryParse(dtMatBom.Rows[i]["CHILD_BOM_ID"].ToString(), out ichildBomId);
                            // The new header gets status NEW when the sub-BOM has an UPGRADE or
                            // UPGRADENEWINDEX item in the standard set, and RELEASED otherwise,
                            // including when no standard set is given.
                            if (voDsStandardBOM.Tables[0].Select("BOM_ID=" + ichildBomId.ToString() + " AND (ITEM_INDICATOR =" + (int)CEnum.BOMItemType.UPGRADE + " OR ITEM_INDICATOR =" + (int)CEnum.BOMItemType.UPGRADENEWINDEX + ")").Length != 0)
                            {
                                voDsStdBomHdrDtl.Tables[0].Rows[0]["BOM_STATUS"] = Shared.Enumerators.BOM_Status.NEW;
                            }
                            else
                            {
                                voDsStdBomHdrDtl.Tables[0].Rows[0]["BOM_STATUS"] = Shared.Enumerators.BOM_Status.RELEASED;
                            }
                        }
                        else
                        {
                            voDsStdBomHdrDtl.Tables[0].Rows[0]["BOM_STATUS"] = Shared.Enumerators.BOM_Status.RELEASED;
                        }

                        // Variant, alternate and usage are taken from the target header and also
                        // kept in locals for the child-BOM update calls below.
                        voDsStdBomHdrDtl.Tables[0].Rows[0]["IS_VARIANT"] = dsBOMH.Tables[0].Rows[0]["IS_VARIANT"];
                        iVariant = Convert.ToInt32(dsBOMH.Tables[0].Rows[0]["IS_VARIANT"].ToString());
                        voDsStdBomHdrDtl.Tables[0].Rows[0]["BOM_ALT"] = dsBOMH.Tables[0].Rows[0]["BOM_ALT"];
                        iBomAltnew = Convert.ToInt32(dsBOMH.Tables[0].Rows[0]["BOM_ALT"].ToString());
                        voDsStdBomHdrDtl.Tables[0].Rows[0]["BOM_USAGE_ID"] = dsBOMH.Tables[0].Rows[0]["BOM_USAGE_ID"];
                        iUsageId = Convert.ToInt32(dsBOMH.Tables[0].Rows[0]["BOM_USAGE_ID"].ToString());
                        // ORDER_ID is copied only when the target header carries a positive order
                        // id.
                        if (iOrderID > 0)
                            voDsStdBomHdrDtl.Tables[0].Rows[0]["ORDER_ID"] = iOrderID;
                        //Parent part id(to get part genokey)
                        iPartId = Convert.ToInt32(voDsStdBomHdrDtl.Tables[0].Rows[0]["PART_ID"].ToString());

                        // With an empty group on the target header, iGroupId keeps its earlier
                        // value, 0 on the first pass or the previous sub-BOM's group on later
                        // ones.
                        if (dsBOMH.Tables[0].Rows[0]["BOM_GROUP_ID"].ToString() != string.Empty)
                        {
                            iGroupId = Convert.ToInt32(dsBOMH.Tables[0].Rows[0]["BOM_GROUP_ID"].ToString());
                            voDsStdBomHdrDtl.Tables[0].Rows[0]["BOM_GROUP_ID"] = dsBOMH.Tables[0].Rows[0]["BOM_GROUP_ID"];
                        }
                        
                        string sNextAltNo = string.Empty;
                        // The next alternate is the part's highest BOM_ALT plus one, or 1 when it
                        // has none; for example, alternates 1 and 3 give 4. This replaces the
                        // alternate copied from the target header.
                        CEnum.ReturnCodes eRetStatus = CAccessGateway.GetFieldValue("SELECT ISNULL(MAX(BOM_ALT),0)+1 FROM BOM_HDR WHERE PARENT_PART_ID = " + iPartId.ToString(), ref sNextAltNo, ref rsErr);

                        if (eRetStatus == CEnum.ReturnCodes.Success)
                        {
                            voDsStdBomHdrDtl.Tables[0].Rows[0]["BOM_ALT"] = Convert.ToInt32(sNextAltNo);
                            iBomAltnew = Convert.ToInt32(sNextAltNo);
                        }
                        else if ((int)eRetStatus == -1)
                        {
                            // Only a status whose value is -1 aborts; any other non-success status
                            // keeps the alternate copied from the target header.
                            throw new Exception("Failed to generate new BOM alternate number. " + rsErr);
                        }
 
                        // save category 1 code starts 

                        voDsStdBomHdrDtl.AcceptChanges();

                        // CreateBOMHdr returns the id of the new header in iNewBOMID.
                        if ((int)oCBOM.CreateBOMHdr(ref voDsStdBomHdrDtl, ref rsErr, ref iNewBOMID) == (int)CEnum.ReturnCodes.Failed)
                        {
                            throw new Exception("Failed to create BOM. " + rsErr);
                        }

                        // Added rows pointing at this sub-BOM whose MAT_BOM_ID is still empty get
                        // the new header id; rows already matched in ImportBOM keep theirs.
                        foundItemInStdBom = voDsAddedItems.Tables[0].Select("CHILD_BOM_ID=" + dtMatBom.Rows[i]["CHILD_BOM_ID"]);
                        if (foundItemInStdBom.Length != 0)
                        {
                            foreach (DataRow r in foundItemInStdBom)
                            {
                                if (r["MAT_BOM_ID"].ToString() == "")
                                {
                                    r["MAT_BOM_ID"] = iNewBOMID;
                                }
                            }
                            voDsAddedItems.Tables[0].AcceptChanges();
                        }
                        // With an order on the target header, UpdateMATBOMChildBOMID is called
                        // with the organisation key and order id; otherwise UpdateChildBOMID with
                        // the caller's iBomAlt. Either failure throws and rolls the transaction
                        // back.
                        if( iOrderID > 0)
                        {
                            if ((int)oCBOM.UpdateMATBOMChildBOMID( iVariant,  iUsageId , 
                                iGroupId, iNewBOMID, oTools.OrganisationKey, iPartId, iOrderID, ref rsErr) == (int)CEnum.ReturnCodes.Failed)
                            {
                                throw new Exception("Failed to update child BOM id. " + rsErr);
                            }
                        }
                        else
                        {
                            if ((int)oCBOM.UpdateChildBOMID( iVariant,  iBomAlt,  iUsageId , 
                                iGroupId, iNewBOMID, iPartId, ref rsErr) == (int)CEnum.ReturnCodes.Failed)
                            {
                                throw new Exception("Failed to update child BOM id." + rsErr);
                            }
                        }
                    }
                    // Save Category 1 code ends               
                }
                //getting unique items
                dsNew = new DataSet();
                // Clone copies only the schema; dsNew collects the rows of one BOM group at a
                // time.
                dsNew = voDsAddedItems.Clone();
                // Distinct BOM_ID values group the added rows by the standard BOM they sit in.
                dtNew = voDsAddedItems.Tables[0].DefaultView.ToTable(true, new string[] { "BOM_ID" });

                // SAVE_STATUS marks the rows of each imported group so the finally block can drop
                // them after a successful commit.
                if (!voDsAddedItems.Tables[0].Columns.Contains("SAVE_STATUS"))
                {
                    DataColumn dCol = new DataColumn("SAVE_STATUS", typeof(int));
                    dCol.DefaultValue = 0;
                    voDsAddedItems.Tables[0].Columns.Add(dCol);
                    voDsAddedItems.Tables[0].AcceptChanges();
                }

                oItems = null;
                foreach (DataRow dr in dtNew.Rows)
                {
                    if (dr["BOM_ID"].ToString().Length == 0)
                        continue;

                    iBomID = 0;
                    oItems = voDsAddedItems.Tables[0].Select("BOM_ID=" + int.Parse(dr["BOM_ID"].ToString()).ToString());

                    foreach (DataRow r in oItems)
                    {
                        // The target BOM is chosen from the group's first row: the target root
                        // when that row sits in the standard root, else its parent row's
                        // MAT_BOM_ID, falling back to the target root when the parent is not in
                        // the added set. Example: group BOM_ID 12 whose first row has P_SL_NO 5,
                        // where row SL_NO 5 has MAT_BOM_ID 901, is imported into BOM 901.
                        if (iBomID == 0)
                        {
                            if (int.Parse(r["BOM_ID"].ToString()) == iParentSBOMID)
                            {
                                iBomID = iParentMBOMID;
                            }
                            else
                            {
                                rowsParent = voDsAddedItems.Tables[0].Select("SL_NO=" + int.Parse(r["P_SL_NO"].ToString()).ToString());
                                if (rowsParent.Length != 0)
                                {
                                    int.TryParse(rowsParent[0]["MAT_BOM_ID"].ToString(), out iBomID);
                                    int.TryParse(rowsParent[0]["CHILD_PART_ID"].ToString(), out iPartId);
                                }
                                else
                                {
                                    iBomID = iParentMBOMID;
                                }
                            }
                        }
                        // Every row in the group is stamped with the target header's order id, 0
                        // when it has none.
                        r["ORDER_ID"] = iOrderID;

                        // A row whose ITEM_ID is already in dsNew is not imported twice.
                        if (dsNew.Tables[0].Select("ITEM_ID=" + int.Parse(r["ITEM_ID"].ToString()).ToString()).Length == 0)
                            dsNew.Tables[0].ImportRow(r);

                        dsNew.AcceptChanges();

                    }
                    //getting parentid to get genalogy key
                    if (oCBOM.GetPartGenokeyByBOM(iBomID, ref iPartGenokey, ref sPart_GenoString, ref rsErr) != CEnum.ReturnCodes.Success)
                    {
                        // ImportSelectedItems needs the genealogy key of the target BOM's parent
                        // part; failure to read it aborts and rolls back.
                        throw new Exception("Failed to read Part genealogy. " + rsErr);
                    }

                    // Changing child bom id to mat bom id to avoid conflict
                    foreach (DataRow row in dsNew.Tables[0].Select("CHILD_BOM_ID>0"))
                    {
                        // In dsNew only, CHILD_BOM_ID is replaced by MAT_BOM_ID so imported items
                        // point at the target-side sub-BOMs rather than the standard ones.
                        row["CHILD_BOM_ID"] = row["MAT_BOM_ID"];
                    }

                    sSqlMsg = "";
                    dsNew.AcceptChanges();
                    if (oCBOM.ImportSelectedItems(true, dsNew, dsNew, 0, CEnum.BOM_Status.NEW,
                        CEnum.BOMCategory.CONFIG, iBomID, iParentPartId, iPartGenokey, false, ref sSqlMsg) == 1
                        )
                    {
                        // SAVE_STATUS is set on the rows in voDsAddedItems, not on the copies in
                        // dsNew.
                        foreach (DataRow j in oItems)
                        {
                            j["SAVE_STATUS"] = 1;
                        }
                    }
                    else
                    {
                        throw new Exception("Failed to save child items. " + sSqlMsg);
                    }

                    // Clear empties dsNew so the next group starts from no rows.
                    dsNew.Tables[0].Clear();
                }
                voDsAddedItems.Tables[0].AcceptChanges();
                // Reached only when every header and group succeeded; the finally block reads this
                // flag.
                bResultFlag = 1;
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "ImportNewItems", oTools.Native, "Utilities");
                }
                catch { }
            }

            finally
            {
                try
                {
                    // For a transaction begun here, success needs the commit not to return -1;
                    // otherwise it rolls back and prepends M_6161, or appends M_3490 when the
                    // rollback also fails.
                    if (dbTrans == 1)
                    {
                        if ( bResultFlag == 1)
                        {
                            if (oTools.DBTransaction("C", ref sTransErr) != -1)
                                iRetVal = 1;
                        }
                        else if (bResultFlag == 0)
                        {
                            iRetVal = -1;
                            if (oTools.DBTransaction("R", ref sTransErr) == -1)
                            {
                                rsErr = rsErr + WMsg.MsgManager.GetMessage("M_3490") + sTransErr;
                            }
                            else
                            {
                                rsErr = WMsg.MsgManager.GetMessage("M_6161") + rsErr + sTransErr;
                            }
                        }
                    }
                    else if (dbTrans == 2)
                    {
                        if (bResultFlag == 1)
                        {
                            iRetVal = 1;
                        }
                    }
                    if (iRetVal == 1)
                    {
                        // Saved rows are removed only on success; after a failure the added set
                        // keeps all rows, with their SAVE_STATUS and MAT_BOM_ID values.
                        foreach (DataRow r in voDsAddedItems.Tables[0].Select("SAVE_STATUS=1"))
                        {
                            r.Delete();
                        }
                        voDsAddedItems.Tables[0].AcceptChanges();
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, "DeleteUncheckedItems", oTools.Native, "Utilities");
                    }
                    catch { }
                }
                Cursor.Current = Cursors.Default;
            }
            return iRetVal;
        }

        /// <summary>
        /// Copies a selected standard item and its descendants into the added set. For each row of
        /// the item's child BOM: type 0 with its own child BOM recurses, type 0 without one is
        /// imported directly, and any other parsed type sets CHANGE_TO_WIP to 1 on the selected
        /// row. Rows whose ITEM_INDICATOR does not parse are skipped.
        /// </summary>
        private void AddItemForExporting(DataRow oRowSelectedItem, ref DataSet voDsAddedItems, ref DataSet voDsStdBOMDtl)
        {
            int iRecordType = 0;
            int iBomId = 0;
            int iParentBom = 0;
            DataRow[] rowsChilds=null;
            int iSlNo = 0;

            try
            {
                if (voDsAddedItems == null || voDsAddedItems.Tables.Count == 0)
                {
                    // The first selection creates the added set from the standard BOM's schema,
                    // adding CHANGE_TO_WIP when it is absent.
                    voDsAddedItems = voDsStdBOMDtl.Clone();
                    if (!voDsAddedItems.Tables[0].Columns.Contains("CHANGE_TO_WIP"))
                    {
                        voDsAddedItems.Tables[0].Columns.Add("CHANGE_TO_WIP", typeof(int));
                    }
                }

                // ImportRow copies the row's values and row state into the added set.
                voDsAddedItems.Tables[0].ImportRow(oRowSelectedItem);

                // An empty CHILD_BOM_ID parses to 0, and the lookup below then searches for rows
                // with BOM_ID 0.
                int.TryParse(oRowSelectedItem["CHILD_BOM_ID"].ToString(), out iParentBom);
                int.TryParse(oRowSelectedItem["SL_NO"].ToString(), out iSlNo);
                rowsChilds = voDsStdBOMDtl.Tables[0].Select("BOM_ID=" + iParentBom.ToString());

                if (rowsChilds.Length != 0)
                {
                    for (int i = 0; i < rowsChilds.Length; i++)
                    {
                        if (int.TryParse(rowsChilds[i]["ITEM_INDICATOR"].ToString(), out iRecordType) )
                        {
                            if (iRecordType == 0)
                            {
                                int.TryParse(rowsChilds[i]["CHILD_BOM_ID"].ToString(), out iBomId);

                                if (iBomId > 0)
                                    //call function recursively
                                    AddItemForExporting(voDsStdBOMDtl.Tables[0].Select("ITEM_ID=" + int.Parse(rowsChilds[i]["ITEM_ID"].ToString()).ToString())[0], ref voDsAddedItems, ref voDsStdBOMDtl);
                                else
                                {
                                    // Drops a SAVE_STATUS column left from an earlier
                                    // ImportNewItems run before importing; ImportNewItems adds it
                                    // back with default 0.
                                    if (voDsAddedItems.Tables[0].Columns.Contains("SAVE_STATUS"))
                                    {
                                        voDsAddedItems.Tables[0].Columns.Remove("SAVE_STATUS");
                                        voDsAddedItems.AcceptChanges();

                                    }
                                    voDsAddedItems.Tables[0].ImportRow(rowsChilds[i]);
                                }

                            }
                            else
                            {
                                // The selected row was imported above, so the lookup by its SL_NO
                                // normally finds it in the added set; its CHANGE_TO_WIP becomes 1
                                // when its child BOM holds an item of another type.
                                voDsAddedItems.Tables[0].Select("SL_NO=" + iSlNo.ToString())[0]["CHANGE_TO_WIP"] = 1; //child bom changed to WIP for another category items
                            }
                        }

                    }// end for
                }// end if

            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "AddItemForExporting", oTools.Native, "Utilities");
                }
                catch { }
            }

            finally
            {

            }
        }

        /// <summary>
        /// Removes a row and its subtree from the deleted set (CHECKED) or the added set
        /// (UNCHECKED). Children are rows in the same set whose BOM_ID equals the parent's
        /// CHILD_BOM_ID; a child with its own child BOM recurses through a lookup by ITEM_ID,
        /// others are deleted directly. The caller's AcceptChanges removes the rows.
        /// </summary>
        private void RollbackRecentChanges(DataRow oRowParentItem, CEnum.Operation eOperation, ref DataSet oDsDeletedItems, ref DataSet oDsAddedItems)
        {
            int iChildBom = 0;
            try
            {
                DataRow[] rowChildItems = null;

                if (eOperation == CEnum.Operation.CHECKED)
                {
                    if (oDsDeletedItems != null && oDsDeletedItems.Tables.Count > 0 && oDsDeletedItems.Tables[0].Rows.Count > 0)
                    {
                        // Children are found before the parent is deleted, because reading the
                        // current values of a Deleted row throws DeletedRowInaccessibleException.
                        int.TryParse(oRowParentItem["CHILD_BOM_ID"].ToString(), out iChildBom);
                        if (iChildBom > 0)
                            rowChildItems = oDsDeletedItems.Tables[0].Select("BOM_ID=" + int.Parse(oRowParentItem["CHILD_BOM_ID"].ToString()).ToString());
                    }
                }
                else if (eOperation == CEnum.Operation.UNCHECKED)
                {
                    if (oDsAddedItems != null && oDsAddedItems.Tables.Count > 0 && oDsAddedItems.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oRowParentItem["CHILD_BOM_ID"].ToString(), out iChildBom);
                        if (iChildBom > 0)
                            rowChildItems = oDsAddedItems.Tables[0].Select("BOM_ID=" + int.Parse(oRowParentItem["CHILD_BOM_ID"].ToString()).ToString());
                    }
                }

                // The row is deleted from whichever table it belongs to even when the set it would
                // come from is empty and no children were looked up.
                oRowParentItem.Delete();

                // recursive call for child items
                if (rowChildItems != null && rowChildItems.Length != 0)
                {
                    for (int i = 0; i < rowChildItems.Length; i++)
                    {
                        int.TryParse(rowChildItems[i]["CHILD_BOM_ID"].ToString(), out iChildBom);
                        if (iChildBom > 0)
                        {
                            if (eOperation == CEnum.Operation.CHECKED)
                                RollbackRecentChanges(oDsDeletedItems.Tables[0].Select("ITEM_ID=" + int.Parse(rowChildItems[i]["ITEM_ID"].ToString()).ToString())[0], eOperation, ref oDsDeletedItems, ref oDsAddedItems);
                            else if (eOperation == CEnum.Operation.UNCHECKED)
                                RollbackRecentChanges(oDsAddedItems.Tables[0].Select("ITEM_ID=" + int.Parse(rowChildItems[i]["ITEM_ID"].ToString()).ToString())[0], eOperation, ref oDsDeletedItems, ref oDsAddedItems);
                        }
                        else
                        {
                            rowChildItems[i].Delete();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "RollbackRecentChanges", oTools.Native, "Utilities");
                }
                catch { }
            }

            finally
            {

            }
        }

        /// <summary>
        /// Loads the BOM header only when the passed DataSet has no rows, then reads
        /// PARENT_PART_ID, ORDER_ID and STD_BOM_INT_REV_NO from its first row. Returns 1 when a
        /// header row exists, and -1 when the load fails, no row is present or an exception is
        /// thrown; it uses the iRet field for this result.
        /// </summary>
        private int FillBomHeaderDtls(ref DataSet oDsBomHdr, ref int iOrderid, int iParentBOMId, ref int iPartid, ref int iStdBomIntRevNo)
        {
            WBizLogics.CBom oCbom = new WBizLogics.CBom(ref oTools);

            iRet = -1;
            try
            {
                if ((oDsBomHdr == null || oDsBomHdr.Tables.Count == 0) || oDsBomHdr.Tables[0].Rows.Count == 0)
                {
                    sErr = String.Empty;

                    // The error text from GetBOMHdrDetails goes to the sErr field and is not
                    // returned to the caller.
                    if (oCbom.GetBOMHdrDetails(" BOM_ID =" + iParentBOMId.ToString(), "", ref oDsBomHdr, ref sErr) == CEnum.ReturnCodes.Failed)
                    {
                        return iRet;
                    }

                }

                if (oDsBomHdr != null && oDsBomHdr.Tables.Count > 0 && oDsBomHdr.Tables[0].Rows.Count > 0)
                {
                    iPartid = Convert.ToInt32(oDsBomHdr.Tables[0].Rows[0]["PARENT_PART_ID"].ToString());

                    if (oDsBomHdr.Tables[0].Columns.Contains("BOM_CATEGORY_ID") && oDsBomHdr.Tables[0].Rows[0]["BOM_CATEGORY_ID"].ToString() != "" && Convert.ToInt32(oDsBomHdr.Tables[0].Rows[0]["BOM_CATEGORY_ID"].ToString()) == (int)CEnum.BOMCategory.STANDARD)
                    {
                    }
                    if (oDsBomHdr.Tables[0].Rows[0]["BOM_CATEGORY_ID"].ToString() == ((int)CEnum.BOMCategory.CONFIG).ToString())
                    {

                    }
                    // ORDER_ID is read only when the column exists and the value is not empty;
                    // otherwise iOrderid keeps the caller's value, 0 in ImportNewItems.
                    if (oDsBomHdr.Tables[0].Columns.Contains("ORDER_ID") && oDsBomHdr.Tables[0].Rows[0]["ORDER_ID"].ToString() != "")
                    {
                        iOrderid = Convert.ToInt32(oDsBomHdr.Tables[0].Rows[0]["ORDER_ID"].ToString());

                    }

                    // An empty STD_BOM_INT_REV_NO leaves the caller's value; this column is read
                    // without a check that it exists.
                    if (oDsBomHdr.Tables[0].Rows[0]["STD_BOM_INT_REV_NO"].ToString() != "")
                    {
                        iStdBomIntRevNo = Convert.ToInt32(oDsBomHdr.Tables[0].Rows[0]["STD_BOM_INT_REV_NO"].ToString());
                    }

                    iRet = 1;
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", oTools.Native, "BOM");
                }
                catch { }

            }
            return iRet;
        }

        /// <summary>
        /// Within one transaction, removes from the target BOM each item whose STD_BOM_ITEM_ID
        /// matches a row in the deleted set, sets DELETE_STATUS 1 on handled rows and, on success,
        /// drops them from the set. Rows with no matching target item stay in the set with
        /// DELETE_STATUS 0. Returns 1 on success and -1 on failure, with rsErr extended by a
        /// transaction message.
        /// </summary>
        private int DeleteUncheckedItems(ref DataSet voDsDeletedItems, ref string rsErr, ref DataSet voDsBomDtl)
        {
            DataRow[] row;
            int iRetVal = -1;

            Cursor.Current = Cursors.WaitCursor;

            int dbTrans = -1;
            int bResultFlag = 0;
            string sSqlMsg = string.Empty;
           
            try
            {
                // DELETE_STATUS starts at 0 for every row; it marks rows already handled so later
                // iterations skip them.
                if (!voDsDeletedItems.Tables[0].Columns.Contains("DELETE_STATUS"))
                {
                    DataColumn dCol = new DataColumn("DELETE_STATUS", typeof(int));
                    dCol.DefaultValue = 0;
                    voDsDeletedItems.Tables[0].Columns.Add(dCol);
                    voDsDeletedItems.Tables[0].AcceptChanges();
                }

                dbTrans = oTools.DBTransaction("B", ref sSqlMsg);
                if (dbTrans == -1)
                    throw new Exception("Server transaction failed.\n\n" + sSqlMsg);

                for (int k = 0; k < voDsDeletedItems.Tables[0].Rows.Count; k++)
                {
                    // Each deleted row is matched to target items created from it; when nothing
                    // matches, the row is skipped.
                    row = voDsBomDtl.Tables[0].Select("STD_BOM_ITEM_ID=" + int.Parse(voDsDeletedItems.Tables[0].Rows[k]["ITEM_ID"].ToString()).ToString());
                    if (row.Length != 0)
                    {
                        // first delete any found items in Rev history folders
                        int childBomid = 0;
                        int slNo = 0;
                        int.TryParse(row[0]["CHILD_BOM_ID"].ToString(), out childBomid);
                        // drNoChange holds every target row that references the same child BOM as
                        // the matched item.
                        DataRow[] drNoChange = voDsBomDtl.Tables[0].Select("CHILD_BOM_ID=" + childBomid.ToString());

                        //checking whether all selected childs existing in revisions of standard bom.
                        if (row.Length == 1 && voDsBomDtl.Tables[0].Select("CHILD_BOM_ID=" + childBomid.ToString()).Length > 1 && drNoChange.Length != voDsDeletedItems.Tables[0].Select("STD_BOM_ITEM_ID=" + int.Parse(voDsDeletedItems.Tables[0].Rows[k]["ITEM_ID"].ToString()).ToString()).Length)
                        {
                            // First case: exactly one target item matches, its child BOM is
                            // referenced by more than one target row, and that count differs from
                            // the number of deleted rows with this STD_BOM_ITEM_ID. Only the item
                            // is removed and the shared child BOM header is kept.
                            if (Convert.ToInt32(oCBOM.PermanentDeletion_BomItem(int.Parse(row[0]["ITEM_ID"].ToString()), ref sErr)) == -1)
                            {
                                throw new Exception("Failed to delete child items. ");
                            }
                            // iRet is a class field here; it is set once the deletion call has
                            // not reported failure.
                            iRet = 1;
                            if (iRet == 1)
                            {
                                voDsDeletedItems.Tables[0].Rows[k]["DELETE_STATUS"] = 1;
                                int.TryParse(voDsDeletedItems.Tables[0].Rows[k]["SL_NO"].ToString(), out slNo);
                                int iParentBomId = 0;
                                int.TryParse(voDsDeletedItems.Tables[0].Rows[k]["CHILD_BOM_ID"].ToString(), out iParentBomId);
                                // Its descendants in the deleted set (BOM_ID equal to its
                                // CHILD_BOM_ID, P_SL_NO equal to its SL_NO) are marked done, so
                                // the branch below does not remove their items and headers on
                                // later iterations.
                                DataRow[] drChildsToBeDeleted1 = voDsDeletedItems.Tables[0].Select("BOM_ID=" + iParentBomId.ToString() + "AND P_SL_NO=" + slNo.ToString());
                                MarkAllChildAsDeleted(drChildsToBeDeleted1, ref voDsDeletedItems);
                            }
                        }
                        else if (!(int.Parse(voDsDeletedItems.Tables[0].Rows[k]["DELETE_STATUS"].ToString()) == 1)) // if deleted sts alredy not set (partial selection)
                        {
                            // Second case: the item is removed and, when it owns a child BOM, that
                            // child BOM's header is deleted too; either failure throws and rolls
                            // back.
                            if (Convert.ToInt32(oCBOM.PermanentDeletion_BomItem(int.Parse(row[0]["ITEM_ID"].ToString()), ref sErr)) == -1)
                            {
                                throw new Exception("Failed to delete child items. ");
                            }

                            if (childBomid > 0)
                            {
                                string sRetMsg = "";

                                if (oCBOM.DeleteHdr(childBomid, ref sRetMsg) != CEnum.ReturnCodes.Success)
                                {
                                    throw new Exception("Failed to delete BOM. " + sRetMsg);
                                }
                            }

                            voDsDeletedItems.Tables[0].Rows[k]["DELETE_STATUS"] = 1;
                        }
                        // end of delete in revision history folders
                    }
                }

                bResultFlag = 1;

            }           
            catch (Exception e)
            {
                // The message box appears before the finally block rolls the transaction back.
                MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "DeleteUncheckedItems", "Utilities.BOMTools.cs", "BOM");
                }
                catch { }
            }
            finally
            {
                try
                {
                    // Same commit or rollback handling as ImportNewItems, with M_6194 prefixed to
                    // the error after a successful rollback.
                    if (dbTrans == 1)
                    {
                        
                        if (bResultFlag == 1)
                        {
                            if (oTools.DBTransaction("C", ref sSqlMsg) != -1)
                                iRetVal = 1;
                        }
                        else if (bResultFlag == 0)
                        {
                            iRetVal = -1;
                            if (oTools.DBTransaction("R", ref sSqlMsg) == -1)
                            {
                                rsErr = rsErr + WMsg.MsgManager.GetMessage("M_3490") + sSqlMsg;
                            }
                            else
                            {
                                rsErr = WMsg.MsgManager.GetMessage("M_6194") + rsErr + sSqlMsg;
                            }
                        }
                    }
                    else if (dbTrans == 2)
                    {
                        if (bResultFlag == 1)
                        {
                            iRetVal = 1;
                        }
                    }
                    if (iRetVal == 1)
                    {                        
                        // Only rows marked done are removed.
                        foreach (DataRow r in voDsDeletedItems.Tables[0].Select("DELETE_STATUS=1"))
                        {
                            r.Delete();
                        }
                        voDsDeletedItems.Tables[0].AcceptChanges();

                    }
                }
                catch (Exception e)
                {
                    // An error during commit, rollback or row cleanup is shown to the user.
                    // iRetVal keeps its last value, so an error during row cleanup can still return 1.
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_3490") + "\n\n" + e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, "DeleteUncheckedItems", "Utilities.BOMTools.cs", "BOM");
                    }
                    catch { }
                }Cursor.Current = Cursors.Default;
            }
            return iRetVal;
        }

        /// <summary>
        /// Marks each row's DELETE_STATUS and recurses into rows whose BOM_ID is that row's child
        /// BOM and whose P_SL_NO is that row's SL_NO. Every row of each array is marked, and
        /// iteration continues over the remaining rows after each recursion.
        /// </summary>
        static private void MarkAllChildAsDeleted(DataRow[] drChildsToBeDeleted, ref DataSet voDsDeletedItems)
        {
            int i = 0;
            int iChildBOMId = 0;
            int iParentSlNo = 0;
            if (drChildsToBeDeleted.Length != 0)
                while (i < drChildsToBeDeleted.Length)
                {
                    drChildsToBeDeleted[i]["DELETE_STATUS"] = 1;
                    int.TryParse(drChildsToBeDeleted[i]["CHILD_BOM_ID"].ToString(), out iChildBOMId);
                    int.TryParse(drChildsToBeDeleted[i]["SL_NO"].ToString(), out iParentSlNo);
                    // TryParse leaves 0 for empty values, so a row without a child BOM or SL_NO is
                    // treated as a leaf and only marked.
                    if (iChildBOMId > 0 && iParentSlNo > 0)
                    {
                        // The child rows are marked through recursion; the outer loop then
                        // continues on the remaining siblings.
                        DataRow[] drChildRows = voDsDeletedItems.Tables[0].Select("BOM_ID=" + iChildBOMId.ToString() + "AND P_SL_NO=" + iParentSlNo.ToString());
                        MarkAllChildAsDeleted(drChildRows, ref voDsDeletedItems);
                    }
                    i++;
                }
        }
        
    }
}
