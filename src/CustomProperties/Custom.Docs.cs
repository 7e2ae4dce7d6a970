using System;
using System.Data;
using Nucleus_GateWay;
using Shared;

namespace CustomProperties
{
    /// <summary>Custom: the document tools' part (reading and saving an object's characteristic values as a list).</summary>
    public partial class Custom
    {
        /// <summary>Whether ShowCustomCharValues also shows the values to the user.</summary>
        public bool OpenShowDialogue = true;

        /// <summary>
        /// The characteristics of the object type with the object's values at the revision in roDs (CLASS_ID, CHAR_ID,
        /// CHAR_NAME, FIELD_NAME, DATA_TYPE, LOV_TYPE, CHAR_VALUE), shown to the user where OpenShowDialogue. Returns 1 with
        /// values, 0 where the type has no characteristics, -1 on failure with rsErr set.
        /// </summary>
        public int ShowCustomCharValues(int iGenoKey, int iObjectId, int iObjectType, int iRevNo, ref DataSet roDs, int iClassId, int iMode,
            bool bReadOnly, ref string rsErr, bool bFromTemplate, bool bCheckMandatory)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT DISTINCT COALESCE(L.CLASS_ID, 0) AS CLASS_ID, C.CHAR_ID, C.CHAR_NAME, T.FIELD_NAME, C.DATA_TYPE, C.LOV_TYPE, "
                    + "CAST(NULL AS text) AS CHAR_VALUE FROM CUSTOM_OBJECT_TYPE_CHAR_LINK T INNER JOIN CUSTOM_CHAR_MSTR C ON C.CHAR_ID = T.CHAR_ID "
                    + "LEFT JOIN CUSTOM_OBJ_TYPE_CLASS_LINK L ON L.OBJ_TYPE = T.OBJECT_TYPE WHERE T.OBJECT_TYPE = @p0 ORDER BY C.CHAR_ID", iObjectType);
                oDt.TableName = "CUSTOM_PROPERTIES";
                string sTable = cCustomProperties.ValueTable(iObjectType);
                if (sTable != null && oDt.Rows.Count > 0)
                {
                    DataTable oValues = oTools.Query("SELECT * FROM " + sTable + " WHERE OBJECT_ID = @p0 AND OBJECT_REV_NO = @p1", iObjectId, iRevNo);
                    if (oValues.Rows.Count > 0)
                        foreach (DataRow oRow in oDt.Rows)
                        {
                            string sField = Convert.ToString(oRow["FIELD_NAME"]).ToLowerInvariant();
                            if (oValues.Columns.Contains(sField)) oRow["CHAR_VALUE"] = Convert.ToString(oValues.Rows[0][sField]);
                        }
                }
                oDt.AcceptChanges();
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                if (OpenShowDialogue && oDt.Rows.Count > 0)
                    using (Utilities.frmHelpGrid oGrid = new Utilities.frmHelpGrid(WMsg.MsgManager.GetCaptions("C_CUSTOM_PROPERTIES"), roDs)) oGrid.ShowDialog();
                return oDt.Rows.Count > 0 ? 1 : 0;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ShowCustomCharValues", "Custom", "CustomProperties");
                return -1;
            }
        }

        /// <summary>
        /// Saves the CHAR_VALUE of each row of roDs.Tables[0] (by FIELD_NAME) as the object's value at the revision; where
        /// the table has STATUS and ERROR columns each row gets 1, or -1 and the error. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int SaveCustomChar(int iObjectId, int iObjectType, int iRevNo, ref DataSet roDs, ref string rsErr, bool bShowMessage)
        {
            DataTable oDt = roDs.Tables[0];
            bool bStatus = oDt.Columns.Contains("STATUS") && oDt.Columns.Contains("ERROR");
            cCustomProperties oGateway = new cCustomProperties(ref oTools);
            int iRet = 1;
            foreach (DataRow oRow in oDt.Rows)
            {
                DataSet oIn = null;
                string sErr = string.Empty;
                oGateway.GetSchemaSaveCustomProperties(ref oIn, ref sErr);
                oIn.Tables["INPUT_MAIN"].Rows.Add(1, iObjectType, iObjectId, iRevNo);
                oIn.Tables["INPUT_PROPERTIES"].Rows.Add(1, oRow["FIELD_NAME"], Convert.ToString(oRow["CHAR_VALUE"]));
                bool bSaved = oGateway.SaveCustomProperties(ref oIn, ref sErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success;
                if (bStatus)
                {
                    oRow["STATUS"] = bSaved ? 1 : -1;
                    oRow["ERROR"] = bSaved ? (object)DBNull.Value : sErr;
                }
                if (!bSaved)
                {
                    rsErr = sErr;
                    iRet = -1;
                }
            }
            oDt.AcceptChanges();
            return iRet;
        }
    }
}
