using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Shared;
using Enumerators = Shared.Enumerators;
using Utilities;

namespace Host
{
    /// <summary>
    /// The jobs of DocumentTools that the suite's main window starts (after login, with the
    /// tool object) and the document dialogs, each printing what it wrote. Host.exe AddDocument C:\a.txt, CheckOut 12
    /// C:\out\a.txt, ...
    /// </summary>
    internal static class DocsHost
    {
        internal static readonly Dictionary<string, Action<Tools, string[]>> Jobs = new Dictionary<string, Action<Tools, string[]>>(StringComparer.OrdinalIgnoreCase)
        {
            // A document with the file as its main file (document number as given, or the file's name).
            { "AddDocument", (t, a) => { var d = new DocumentTools(ref t); string e = ""; int f = -1, i = -1;
                Run(d.Add_File(ref f, a[0], ref e), e); Run(d.Add_MainDocument(ref i, 0, a.Length > 1 ? a[1] : Path.GetFileNameWithoutExtension(a[0]),
                    Path.GetFileName(a[0]), "", "", "1", 1, -1, -1, "NULL", 0, "0", f, a[0], "", "", -1, 0, ref e), e);
                Console.WriteLine("IDOC_ID " + i + " FILE_ID " + f); } },
            // Check a document out to the file path given, and undo it.
            { "CheckOut", (t, a) => { var d = new DocumentTools(ref t); string e = ""; DataSet o = Request(int.Parse(a[0]), a[1]);
                Run(d.CheckOut(ref o, ref e), e); Console.WriteLine(o.Tables[0].Rows[0]["REASON"]); } },
            { "UndoCheckout", (t, a) => { string e = ""; Run(new DocumentTools(ref t).UndoCheckout(int.Parse(a[0]), ref e), e); } },
            // Associated files of a document: attach (type 6, or as given), replace, remove.
            { "AddAssociated", (t, a) => { string e = ""; DataSet o = Association(int.Parse(a[0]), a.Length > 2 ? int.Parse(a[2]) : 6, t.Query("SELECT INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = @p0", int.Parse(a[0])).Rows[0][0]);
                Run(new DocumentTools(ref t).Add_Associated(a[1], ref o, ref e), e); Console.WriteLine("DOC_ID_ASSO " + o.Tables[0].Rows[0]["DOC_ID_ASSO"] + " FILE_ID " + o.Tables[0].Rows[0]["FILE_ID"]); } },
            { "ReplaceAssociated", (t, a) => { string e = ""; Run(new DocumentTools(ref t).Replace_Associated(a[2], int.Parse(a[0]), int.Parse(a[1]), "", Path.GetFileName(a[2]), ref e), e); } },
            { "RemoveAssociated", (t, a) => { string e = ""; Run(new DocumentTools(ref t).Remove_Associated(int.Parse(a[0]), ref e), e); } },
            // Referenced documents: refer, copy out (then the copy-complete dialog), remove.
            { "AddReferenced", (t, a) => { string e = ""; Run(new DocumentTools(ref t).Add_Referenced(int.Parse(a[0]), int.Parse(a[1]), 0, ref e), e); } },
            { "CopyReferenced", (t, a) => { string e = "", p = a.Length > 1 ? a[1] : ""; Run(new DocumentTools(ref t).Copy_Referenced(int.Parse(a[0]), 0, ref p, ref e), e); Console.WriteLine(p); } },
            { "RemoveReferenced", (t, a) => { string e = ""; Run(new DocumentTools(ref t).Remove_Referenced(int.Parse(a[0]), int.Parse(a[1]), 0, ref e), e); } },
            // Copy documents out to a folder in bulk, and open the folder.
            { "CopyBulk", (t, a) => { var d = new DocumentTools(ref t); string e = "", p = a[0]; DataSet o = new DataSet(); ArrayList l = new ArrayList();
                for (int k = 1; k < a.Length; k++) l.Add(int.Parse(a[k]));
                Run(d.Copy_Bulk(l, ref p, ref o, ref e), e); foreach (DataRow r in o.Tables[0].Rows) Console.WriteLine(r["DOC_NO"] + " " + r["IS_COPIED"] + " " + r["TARGET_PATH"]);
                d.OpenFolder(Path.Combine(a[0], "x")); } },
            // Delete documents to the recycle bin, and copy a file of a deleted document back out.
            { "DeleteDocument", (t, a) => { string e = ""; DataSet o = new DataSet(); o.Tables.Add().Columns.Add("IDOC_ID", typeof(int));
                foreach (string s in a) o.Tables[0].Rows.Add(int.Parse(s)); Run(new DocumentTools(ref t).ForceRemove_Documents(o, ref e), e); } },
            { "CopyRecycleBinFile", (t, a) => { string e = "", p = a.Length > 1 ? a[1] : ""; Run(new DocumentTools(ref t).CopyRecycleBinFile(int.Parse(a[0]), ref p, ref e), e); Console.WriteLine(p); } },
            // What holds a document that cannot be deleted (purpose 6 deletion, 27 connections): counts and lists.
            { "DeletionHelp", (t, a) => new DocumentTools(ref t).ShowDocumentDeletionFailureHelp(int.Parse(a[0]), a.Length > 1 ? int.Parse(a[1]) : 6) },
            // Search the documents' contents for a text.
            { "SearchContent", (t, a) => { string e = ""; DataSet o = new DataSet(); Run(new CContentSearch(ref t).SearchContent(a[0], ref o, ref e), e);
                if (o.Tables.Contains("RESULT")) foreach (DataRow r in o.Tables["RESULT"].Rows) Console.WriteLine(r["IDOC_ID"] + " " + r["DOC_NO"] + " " + r["TITLE"]); } },
            // The copy-complete dialog for a copied file; which of a document's references (copied to a folder) to overwrite.
            { "frmCopyComplete", (t, a) => new frmCopyComplete(ref t, 0, a[0]).ShowDialog() },
            { "frmExternalLinksOverwritePrompt", (t, a) => { DataTable l = References(t, int.Parse(a[0]), a[1]);
                var f = new frmExternalLinksOverwritePrompt(ref t, DocumentTools.CopyPurpose.Copy) { oDtLinkDetails = l };
                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK) foreach (DataRow r in l.Rows) Console.WriteLine(r["DOC_NO"] + " overwrite " + r["CAN_OVER_WRITE"]); } },
            // Revise a released document; approve it with an approval status code (and requirement code); make it obsolete.
            { "Revise", (t, a) => { string e = ""; Run(new DocumentTools(ref t).Revise(int.Parse(a[0]), Enumerators.Document.ReviseSource.InternalWorkspace, 0, true, ref e), e);
                Run(e.Length == 0 ? 1 : -1, e); Console.WriteLine("Revision " + t.Query("SELECT REV_NO_VALUE FROM DOC_INFO WHERE IDOC_ID = @p0", int.Parse(a[0])).Rows[0][0]); } },
            { "Approve", (t, a) => { var d = new DocumentTools(ref t); string e = ""; int i = int.Parse(a[0]); DataSet o = new DataSet(); DataTable l = o.Tables.Add();
                l.Columns.Add("IDOC_ID", typeof(int)); l.Columns.Add("LINK_TYPE", typeof(int)); l.Rows.Add(i, 0);
                Run(d.Update_ApprovalCodes(o, a.Length > 2 ? a[2] : "", a[1], DBNull.Value, DBNull.Value, 0, ref e), e); Run(d.CanApprove(i, ref e) ? 1 : -1, e); Run(d.Approve(i, true, ref e), e); } },
            { "MakeObsolete", (t, a) => { var g = new Nucleus_GateWay.cDocument(ref t); string e = ""; bool b = false; DataSet o = new DataSet(); g.GetSchemaUpdateDocument(ref o, ref e);
                DataRow r = o.Tables["INPUT_MAIN"].NewRow(); r["PROCESS_ID"] = 1; r["IDOC_ID"] = int.Parse(a[0]); r["DOC_STATUS"] = (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_OBSOLETE;
                o.Tables["INPUT_MAIN"].Rows.Add(r); Run((int)g.UpdateDocument(ref o, ref e, true), e); DataRow v = t.Query("SELECT INT_REV_NO, VERSION_NO FROM DOC_INFO WHERE IDOC_ID = @p0", int.Parse(a[0])).Rows[0];
                Run(new DocumentTools(ref t).IsDocumentObsolete(int.Parse(a[0]), t.ConvertToInt(v[0]), t.ConvertToInt(v[1]), ref b, ref e), e); Console.WriteLine("Obsolete " + b); } },
            // The PDFs of documents queued for the publishing server; a PDF file copied out and stamped with the stamps its specter has, and the log read.
            { "PDFRequest", (t, a) => { string e = ""; DataSet o = new DataSet(), x = new DataSet(); o.Tables.Add(t.Query("SELECT DI.IDOC_ID, DI.INT_REV_NO AS DOC_REV_NO, DI.VERSION_NO, DI.FILE_ID, FI.ORIGINAL_F_NAME "
                + "FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = ANY(@p0) ORDER BY DI.IDOC_ID", a.Select(int.Parse).ToArray()));
                Run(new DocumentTools(ref t).RaisePDFRequest(ref o, ref x, (int)Enumerators.PDFGenerationInstances.GenerationRequest, int.Parse(a[0]), ref e), e); } },
            { "Stamp", (t, a) => { var d = new DocumentTools(ref t); string e = ""; DataSet o = null; Run(new FileManager.FileManager(ref t).Copy(int.Parse(a[0]), a[1], ref e, 0), e); Run(d.AffixStamp(int.Parse(a[0]), a[1], ref e), e);
                Run(d.GetLogDetails(t.ConvertToInt(t.Query("SELECT DOC_ID_ASSO FROM DOC_INFO_ASSO WHERE FILE_ID = @p0", int.Parse(a[0])).Rows[0][0]), ref o), "");
                foreach (DataRow r in o.Tables["LOG"].Rows) Console.WriteLine(r["PURPOSE"] + " " + r["LOGIN_NAME"] + " " + r["STATUS"]); } },
            // An associated file shown in the viewer set for its type; a customer's comment file attached to a document (as a comment
            // document); a file's properties written as a template's mapping does (file type from MAPPING_FILE_EXTENTIONS); documents from the
            // workspace put into a transmittal of the category given (0 release, 1 final release, 2 add, 3 create).
            { "ViewAssociated", (t, a) => { string e = ""; Run(new DocumentTools(ref t).View_Associated(int.Parse(a[0]), ref e), e); } },
            { "ClientComment", (t, a) => { string e = ""; Run(new DocumentTools(ref t).AddCommentsfromCustomerWorkspce(int.Parse(a[0]), a.Length > 2 ? a[2] : "", "DOC", a[1], "Comments", null, ref e), e);
                foreach (DataRow r in t.Query("SELECT DI.DOC_NO FROM DOC_INFO_ASSO DA INNER JOIN DOC_INFO DI ON DI.FILE_ID = DA.FILE_ID WHERE DA.LINK_OBJECT_ID = @p0 AND DA.ASSOCIATION_TYPE = 11", int.Parse(a[0])).Rows) Console.WriteLine(r[0]); } },
            { "WriteProperties", (t, a) => { string e = ""; DataSet p = new DataSet(), c = new DataSet(); p.Tables.Add().Columns.Add("WRENCH_FIELD"); c.Tables.Add();
                Run(new DocumentTools(ref t).Synchronize_ReadWrite(a[0], ref p, ref c, t.ConvertToInt(t.Query("SELECT FILE_TYPE FROM MAPPING_FILE_EXTENTIONS WHERE FILE_EXTETION = @p0", Path.GetExtension(a[0])).Rows[0][0]), ref e), e); } },
            { "TransmittalWS", (t, a) => { bool b = false; DataSet o = new DataSet(); o.Tables.Add(t.Query("SELECT DI.IDOC_ID, DI.DOC_NO, DI.ORDER_ID, OM.ORDER_NO FROM DOC_INFO DI LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = DI.ORDER_ID "
                + "WHERE DI.IDOC_ID = ANY(@p0) ORDER BY DI.IDOC_ID", a.Skip(1).Select(int.Parse).ToArray()));
                new TransmittalTools(ref t).AddWSDocsToTransmittal((Enumerators.Transmittal.TransmittalCategory)int.Parse(a[0]), o, ref b, default(Enumerators.Transmittal.UICalledFrom)); } },
            // Documents collected for a final-release transmittal, those not at their final stage left out.
            { "Transmittal", (t, a) => { var d = new TransmittalTools(ref t); string e = ""; bool b = false; DataSet o = null; Run(d.GetDocDetailsForTransmittal(string.Join(",", a), ref o, ref e), e);
                o.Tables[0].Columns.Add("ERROR"); o.Tables[0].Columns.Add("TASK_ID", typeof(int)); Run(d.RemoveNonFinalStageDocs(ref o, ref b, ref e), e);
                foreach (DataRow r in o.Tables[0].Rows) Console.WriteLine(r["IDOC_ID"] + " " + r["DOC_NO"]); Console.WriteLine("Left out " + b); } },
        };

        private static void Run(int iRet, string sErr)
        {
            if (iRet != 1) throw new Exception(sErr);
        }

        private static DataSet Request(int iDocId, string sTarget)
        {
            DataSet o = new DataSet();
            DataTable d = o.Tables.Add();
            d.Columns.Add("IDOC_ID", typeof(int)); d.Columns.Add("FILE_CHECKED_OUT", typeof(int)); d.Columns.Add("TARGET_LOCATION"); d.Columns.Add("NEEDS_OVER_WRITE", typeof(int));
            d.Rows.Add(iDocId, 1, sTarget, 0);
            return o;
        }

        private static DataSet Association(int iDocId, int iType, object oRevNo)
        {
            DataSet o = new DataSet();
            DataTable d = o.Tables.Add();
            foreach (string s in new[] { "ASSOCIATION_TYPE", "LINK_OBJECT_ID", "LINK_OBJECT_TYPE", "LINK_OBJECT_INT_REV_NO", "ASSO_VER_NO", "ASSOC_PURPOSE", "LINK_OBJECT_VER_NO",
                "RUN_ID", "ROUTING_ID", "ROUTING_SUB_ID", "AUTO_ATTACH", "DESCRIPTION", "DOC_ID_ASSO", "ASSO_ID", "ORIGINAL_F_NAME", "FILE_ID", "CREATED_BY", "CREATED_ON",
                "LAST_EDITED_BY", "LAST_EDITED_ON" }) d.Columns.Add(s);
            DataRow r = d.NewRow();
            r["ASSOCIATION_TYPE"] = iType; r["LINK_OBJECT_ID"] = iDocId; r["LINK_OBJECT_TYPE"] = 0; r["LINK_OBJECT_INT_REV_NO"] = oRevNo; r["DESCRIPTION"] = "";
            d.Rows.Add(r);
            return o;
        }

        /// <summary>The documents the document references, each to go to the folder under its file's name (as Copy_ExternalLinks lists them).</summary>
        private static DataTable References(Tools t, int iDocId, string sFolder)
        {
            DataTable d = t.Query("SELECT DI.IDOC_ID, DI.INT_REV_NO AS REVISION_NO, DI.DOC_NO, DI.REV_NO_VALUE AS USER_REV_NO, DI.SHEET_NO, FI.ORIGINAL_F_NAME, FI.COUT_BY "
                + "FROM DOC_INFO_LINKS L INNER JOIN DOC_INFO DI ON DI.IDOC_ID = L.X_IDOC_ID INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE L.IDOC_ID = @p0", iDocId);
            d.Columns.Add("TARGET_LOCATION"); d.Columns.Add("SELECTED_LOCATION"); d.Columns.Add("OVER_WRITE_REASON");
            d.Columns.Add("NEEDS_OVER_WRITE", typeof(int)); d.Columns.Add("CAN_OVER_WRITE", typeof(int));
            foreach (DataRow r in d.Rows)
            {
                string p = Path.Combine(sFolder, Convert.ToString(r["ORIGINAL_F_NAME"]));
                bool b = File.Exists(p);
                r["TARGET_LOCATION"] = p; r["SELECTED_LOCATION"] = p; r["NEEDS_OVER_WRITE"] = b ? 1 : 0; r["CAN_OVER_WRITE"] = b ? 1 : 0;
                r["OVER_WRITE_REASON"] = b ? "Overwrite local file with latest version." : "Path does not exists.";
            }
            return d;
        }
    }
}
