using System;
using System.Data;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>cCustomProperties: the mail part (the properties a mail template fills in).</summary>
    public partial class cCustomProperties
    {
        /// <summary>
        /// The custom properties of an object (iObjectType 0 document, 2 part, 13 transmittal) with the object's values:
        /// CHAR_ID, CHAR_NAME, FIELD_NAME, DATA_TYPE, MULTIPLE_LOV, CHAR_VALUE (from the object type's value table, one
        /// column per property; a multiple-value property keeps its values in CUSTOM_OBJECT_CHAR_LOV_VALUES).
        /// Returns Success, NO_DATA_FOUND where the type has no properties, or Error with rsErr set.
        /// </summary>
        public ReturnCode_Nucleus GetCustomProperties(int iObjectType, int iObjectId, int iRevNo, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                roDs = new DataSet();
                DataTable oProps = oTools.Query("SELECT DISTINCT CCM.CHAR_ID, CCM.CHAR_NAME, COT.FIELD_NAME, CCM.DATA_TYPE, " +
                    "COALESCE((SELECT MAX(CCCM.MULTIPLE_LOV) FROM CUSTOM_CLASS_CHAR_MSTR CCCM WHERE CCCM.CHAR_ID = CCM.CHAR_ID), 0) AS MULTIPLE_LOV, " +
                    "CAST(NULL AS text) AS CHAR_VALUE FROM CUSTOM_CHAR_MSTR CCM INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON COT.CHAR_ID = CCM.CHAR_ID " +
                    "WHERE COT.OBJECT_TYPE = @p0 ORDER BY CCM.CHAR_ID", iObjectType);
                oProps.TableName = "PROPERTIES";
                roDs.Tables.Add(oProps);
                string sValues = iObjectType == 0 ? "CUSTOM_DOC_CHAR_DETAILS" : iObjectType == 2 ? "CUSTOM_PART_CHAR_DETAILS" : iObjectType == 13 ? "CUSTOM_TRANS_CHAR_DETAILS" : null;
                if (oProps.Rows.Count == 0) return ReturnCode_Nucleus.NO_DATA_FOUND;
                if (sValues == null || oTools.Query("SELECT to_regclass(@p0) IS NOT NULL", sValues).Rows[0][0].Equals(false)) return ReturnCode_Nucleus.Success;
                DataTable oValues = oTools.Query("SELECT * FROM " + sValues + " WHERE OBJECT_ID = @p0" + (iObjectType == 2 ? " AND OBJECT_REV_NO = @p1" : string.Empty), iObjectId, iRevNo);
                if (oValues.Rows.Count > 0)
                    foreach (DataRow oProp in oProps.Rows)
                    {
                        string sField = oProp["FIELD_NAME"].ToString();
                        if (oValues.Columns.Contains(sField)) oProp["CHAR_VALUE"] = Convert.ToString(oValues.Rows[0][sField]);
                    }
                oProps.AcceptChanges();
                return ReturnCode_Nucleus.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetCustomProperties", "cCustomProperties", "Nucleus_GateWay");
                return ReturnCode_Nucleus.Error;
            }
        }
    }
}
