using System;
using System.Collections.Generic;
using System.Data;
using Shared;

namespace CustomProperties
{
    /// <summary>
    /// Custom characteristics of objects. The values of an object's characteristics stand in its object
    /// type's details table, one row per object revision, one column per characteristic
    /// (CUSTOM_OBJECT_TYPE_CHAR_LINK.FIELD_NAME).
    /// </summary>
    public partial class Custom
    {
        private Tools oTools;

        /// <summary>Object type: its details table and the query of an object's present revision.</summary>
        private static readonly Dictionary<int, string[]> oDetailTables = new Dictionary<int, string[]>
        {
            { (int)WBizLogics.CEnum.Entities.PartMaster, new[] { "CUSTOM_PART_CHAR_DETAILS", "SELECT PART_REV_NO FROM PART_MASTER WHERE PART_ID = @p0" } },
            { (int)Shared.Enumerators.ObjectType.Task, new[] { "CUSTOM_TASK_CHAR_DETAILS", "SELECT TASK_REVNO FROM ALRARO_DETAILS WHERE TASK_ID = @p0" } }
        };

        public Custom(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Carries the object's characteristic values from its latest earlier revision to its present one.
        /// Returns 1 when carried, 0 when there was nothing to carry (or the present revision has values
        /// already), -1 on failure with rsErr set.
        /// </summary>
        public int ReviseCustomChar(int iObjectId, int iObjectType, ref string rsErr)
        {
            try
            {
                string[] saTable;
                if (!oDetailTables.TryGetValue(iObjectType, out saTable))
                {
                    rsErr = "Object type " + iObjectType + " has no custom characteristics.";
                    return -1;
                }
                DataTable oRev = oTools.Query(saTable[1], iObjectId);
                if (oRev.Rows.Count == 0)
                {
                    rsErr = "Object " + iObjectId + " does not exist.";
                    return -1;
                }
                int iRevNo = Convert.ToInt32(oRev.Rows[0][0]);
                DataTable oDt = oTools.Query("SELECT * FROM " + saTable[0] + " WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = @p1 AND OBJECT_REV_NO <= @p2 "
                    + "ORDER BY OBJECT_REV_NO DESC LIMIT 1", iObjectId, iObjectType, iRevNo);
                if (oDt.Rows.Count == 0 || Convert.ToInt32(oDt.Rows[0]["OBJECT_REV_NO"]) == iRevNo) return 0;
                List<string> oCols = new List<string>();
                List<string> oMarks = new List<string>();
                List<object> oValues = new List<object>();
                foreach (DataColumn oCol in oDt.Columns)
                {
                    oCols.Add("\"" + oCol.ColumnName.ToLowerInvariant() + "\"");
                    oMarks.Add("@p" + oValues.Count);
                    oValues.Add(oCol.ColumnName.Equals("OBJECT_REV_NO", StringComparison.OrdinalIgnoreCase) ? iRevNo : oDt.Rows[0][oCol]);
                }
                oTools.Execute("INSERT INTO " + saTable[0] + " (" + string.Join(", ", oCols) + ") VALUES (" + string.Join(", ", oMarks) + ")", oValues.ToArray());
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ReviseCustomChar", "Custom", "CustomProperties");
                return -1;
            }
        }
    }
}
