using System;
using System.Data;

namespace Shared
{
    /// <summary>Members of Tools for the revision, PDF and stamping jobs of the documents.</summary>
    public partial class Tools
    {
        /// <summary>
        /// Puts a PDF conversion of the file into the queue the PDF server reads (PDF_CONVERSION_REQUEST): a new main
        /// request (STATUS 0, PARENT_ID 0) under the next QUEUE_ID, for the document and revision the file belongs to,
        /// and marks the file as waiting for its PDF. Throws on failure.
        /// </summary>
        internal void QueuePdfRequest(int iFileId, int iDocId, int iObjectType, int iPurpose, int iPriority)
        {
            int iQueueId = -1;
            string sErr = string.Empty;
            if (GetNextID("NEXT_PDF_QUEUE_ID", NucleusEnumerators.TableCounter_PDF.PDF_COUNTERS.ToString(), ref iQueueId, ref sErr) != 1) throw new Exception(sErr);
            Execute("INSERT INTO PDF_CONVERSION_REQUEST (QUEUE_ID, PARENT_ID, IS_MAIN, FILE_ID, DOC_ID, DOC_REV_NO, DOC_VER_NO, ORIGINAL_FILENAME, OBJECT_TYPE, "
                + "QUE_OBJECT_TYPE, QUE_OBJECT_ID, PURPOSE, PRIORITY, STATUS, LOGIN_NAME, CREATED_BY, CREATED_ON) "
                + "SELECT @p0, 0, 1, FI.FILE_ID, COALESCE(NULLIF(@p1, 0), DI.IDOC_ID), DI.INT_REV_NO, DI.VERSION_NO, FI.ORIGINAL_F_NAME, @p2, @p2, "
                + "COALESCE(NULLIF(@p1, 0), DI.IDOC_ID), @p3, @p4, 0, @p5, @p5, GETDATE() FROM FILE_INDEX FI LEFT JOIN DOC_INFO DI ON DI.FILE_ID = FI.FILE_ID "
                + "WHERE FI.FILE_ID = @p6",
                iQueueId, iDocId, iObjectType, iPurpose, iPriority, LoginName, iFileId);
            Execute("UPDATE FILE_INDEX SET PDF_CREATION_STATUS = 1 WHERE FILE_ID = @p0", iFileId);
        }
    }
}
