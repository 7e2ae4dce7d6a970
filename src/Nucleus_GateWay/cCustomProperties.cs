using System;
using System.Data;
using System.Text.RegularExpressions;
using Shared;
using Shared.NucleusEnumerators;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The gateway's custom properties of objects. An object type keeps its values in its own table, one column per
    /// property (CUSTOM_OBJECT_TYPE_CHAR_LINK.FIELD_NAME): documents in CUSTOM_DOC_CHAR_DETAILS, parts in
    /// CUSTOM_PART_CHAR_DETAILS, transmittals in CUSTOM_TRANS_CHAR_DETAILS, one row per object and revision.
    /// </summary>
    public partial class cCustomProperties
    {
        private Tools oTools;

        public cCustomProperties(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>The value table of an object type, or null where the type keeps none.</summary>
        internal static string ValueTable(int iObjectType)
        {
            switch (iObjectType)
            {
                case 0: return "CUSTOM_DOC_CHAR_DETAILS";
                case 2: return "CUSTOM_PART_CHAR_DETAILS";
                case 13: return "CUSTOM_TRANS_CHAR_DETAILS";
                default: return null;
            }
        }

        /// <summary>INPUT_MAIN (OBJECT_TYPE, OBJECT_ID, OBJECT_REV_NO) and INPUT_PROPERTIES (CHAR_FIELD, CHAR_VALUE, LOV_ID) by PROCESS_ID.</summary>
        public ReturnCode_Nucleus GetSchemaSaveCustomProperties(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            InputSchema.Add(roDs, "INPUT_MAIN", "OBJECT_TYPE:int", "OBJECT_ID:int", "OBJECT_REV_NO:int");
            InputSchema.Add(roDs, "INPUT_PROPERTIES", "CHAR_FIELD", "CHAR_VALUE", "LOV_ID:int");
            return ReturnCode_Nucleus.Success;
        }

        /// <summary>
        /// Writes each INPUT_MAIN object's INPUT_PROPERTIES into its value table (the row of the object and revision is
        /// made where missing). A field the type does not have fails the object. Returns Success, or Failure with rsErr
        /// set to the first failure.
        /// </summary>
        public ReturnCode_Nucleus SaveCustomProperties(ref DataSet roDs, ref string rsErr)
        {
            ReturnCode_Nucleus eRet = ReturnCode_Nucleus.Success;
            foreach (DataRow oMain in roDs.Tables["INPUT_MAIN"].Rows)
            {
                try
                {
                    int iType = oTools.ConvertToInt(oMain["OBJECT_TYPE"]), iId = oTools.ConvertToInt(oMain["OBJECT_ID"]);
                    int iRev = oTools.ConvertToInt(oMain["OBJECT_REV_NO"]);
                    string sTable = ValueTable(iType);
                    if (sTable == null) throw new Exception("Objects of type " + iType + " have no custom properties.");
                    DataRow[] oProps = roDs.Tables["INPUT_PROPERTIES"].Select("PROCESS_ID = " + oTools.ConvertToInt(oMain["PROCESS_ID"]));
                    if (oTools.Query("SELECT 1 FROM " + sTable + " WHERE OBJECT_ID = @p0 AND OBJECT_REV_NO = @p1", iId, iRev).Rows.Count == 0)
                        oTools.Execute("INSERT INTO " + sTable + " (OBJECT_ID, OBJECT_REV_NO) VALUES (@p0, @p1)", iId, iRev);
                    foreach (DataRow oProp in oProps)
                    {
                        string sField = Convert.ToString(oProp["CHAR_FIELD"]).Trim();
                        if (!Regex.IsMatch(sField, "^[A-Za-z_][A-Za-z0-9_]*$")
                            || oTools.Query("SELECT 1 FROM information_schema.columns WHERE table_name = lower(@p0) AND column_name = lower(@p1)", sTable, sField).Rows.Count == 0)
                            throw new Exception("The property " + sField + " does not exist.");
                        string sValue = Convert.ToString(oProp["CHAR_VALUE"]);
                        oTools.Execute("UPDATE " + sTable + " SET " + sField + " = @p0 WHERE OBJECT_ID = @p1 AND OBJECT_REV_NO = @p2",
                            sValue.Length == 0 ? (object)DBNull.Value : sValue, iId, iRev);
                    }
                    oMain["_PROCESS_STATUS_"] = 1;
                }
                catch (Exception ex)
                {
                    oMain["_PROCESS_STATUS_"] = -1;
                    oMain["_NUCLEUS_ERROR_MESSAGE_"] = ex.Message;
                    if (eRet == ReturnCode_Nucleus.Success) rsErr = ex.Message;
                    eRet = ReturnCode_Nucleus.Failure;
                    oTools.ErrorLog(ex.ToString(), ex.Message, "SaveCustomProperties", "cCustomProperties", "Nucleus_GateWay");
                }
            }
            roDs.AcceptChanges();
            return eRet;
        }
    }
}
