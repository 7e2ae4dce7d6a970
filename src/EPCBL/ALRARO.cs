using System;
using System.Data;
using Shared;

namespace EPCBL
{
    /// <summary>Business logic of work-breakdown (ALRARO) objects: here, what a task links to.</summary>
    public class ALRARO
    {
        private Tools oTools;

        public ALRARO(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// The objects linked to the task (ALRARO_OBJECTS): OBJECT_TYPE, OBJECT_ID, and for documents (type 0) IDOC_ID and
        /// DOC_GENEALOGY_STRING. Returns 1, or -1 with rsErr set.
        /// </summary>
        public int GetObjectDetails(int iTaskId, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataTable oDt = oTools.Query("SELECT AO.OBJECT_TYPE, AO.OBJECT_ID, DI.IDOC_ID, DI.INT_REV_NO, DI.GENO_KEY, "
                    + "G.GENEALOGY_STRING AS DOC_GENEALOGY_STRING FROM ALRARO_OBJECTS AO LEFT JOIN DOC_INFO DI ON AO.OBJECT_TYPE = 0 AND DI.IDOC_ID = AO.OBJECT_ID "
                    + "LEFT JOIN GENEALOGY G ON G.GENO_KEY = DI.GENO_KEY WHERE AO.TASK_ID = @p0", iTaskId);
                oDt.TableName = "OBJECTS";
                roDs = new DataSet();
                roDs.Tables.Add(oDt);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}
