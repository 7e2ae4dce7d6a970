/*
 * Tests PDF conversion requests and PDF stamps through DocumentTools, using the shared session,
 * document tools and working folder in oTools, oDocTools and sDir. Queue builds the dataset that
 * RaisePDFRequest takes, from real DOC_INFO and FILE_INDEX rows. NewPublishServer adds a
 * publishing server for the login server. StampedSpecter builds a released document with a
 * one-page PDF and one signature stamp in the stamp tables. The request tests check what is left
 * in PDF_CONVERSION_REQUEST; the stamp tests affix stamps with AffixStamp and read the result back
 * with PdfSharp and GetLogDetails.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Enumerators = Shared.Enumerators;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>PDF conversion requests, stamps on PDFs and their logs, through DocumentTools.</summary>
    public class PdfStampTests : LoggedInDocumentToolsTest
    {
        /// <summary>
        /// This status is passed to NewDocument for documents that count as released; the tests
        /// pass 0 for a drawing that is not released.
        /// </summary>
        private const int Released = (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED;

        /// <summary>The queue of documents as the workspace hands it to RaisePDFRequest.</summary>
        private DataSet Queue(params int[] iaDocs)
        {
            DataSet oDs = new DataSet();
            DataTable oDt = oDs.Tables.Add();
            // Columns are added in the order of the SELECT below, because each row is copied by
            // position from ItemArray; this is how INT_REV_NO lands in the DOC_REV_NO column.
            foreach (string sColumn in new[] { "IDOC_ID", "DOC_REV_NO", "VERSION_NO", "FILE_ID", "ORIGINAL_F_NAME" }) oDt.Columns.Add(sColumn);
            foreach (int iDoc in iaDocs)
            {
                // A document without a FILE_INDEX row gives no row here, and Rows[0] then throws.
                DataRow oDoc = oTools.Query("SELECT DI.IDOC_ID, DI.INT_REV_NO, DI.VERSION_NO, DI.FILE_ID, FI.ORIGINAL_F_NAME FROM DOC_INFO DI "
                    + "INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = @p0", iDoc).Rows[0];
                oDt.Rows.Add(oDoc.ItemArray);
            }
            return oDs;
        }

        private int NewPublishServer()
        {
            // Adds a publishing server tied to the login server and returns its new
            // PUBLISH_SERV_ID.
            return oTools.ConvertToInt(Val("INSERT INTO PUBLISH_MST (PUBLISH_SERVER_URL, SERVER_ID) VALUES ('http://127.0.0.1:9/publish', @p0) RETURNING PUBLISH_SERV_ID", oTools.LogOnServerID));
        }

        [Fact]
        public void APdfRequestForTwoDocumentsQueuesARowForEachOnThePublishingServer()
        {
            int iFile1, iFile2;
            int iDoc1 = NewDocument(Released, out iFile1, "pump.dwg"), iDoc2 = NewDocument(Released, out iFile2, "valve.dwg");
            NewPublishServer();
            DataSet oQueue = Queue(iDoc1, iDoc2), oErr = new DataSet();
            // Adding each document queued its PDF already: the user is asked whether to replace those requests.
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                // The only box shown carries the code asserted next, and it is answered Yes.
                Ok(oDocTools.RaisePDFRequest(ref oQueue, ref oErr, (int)Enumerators.PDFGenerationInstances.GenerationRequest, iDoc1, ref sErr));
                Assert.Equal(new[] { "M_87" }, oBoxes.Texts.ToArray());
            }
            DataTable oRows = oTools.Query("SELECT DOC_ID, DOC_REV_NO, FILE_ID, ORIGINAL_FILENAME, STATUS, PUBLISH_SERV_ID, PROCESS_QUEUE, PARENT_ID, CREATED_BY "
                + "FROM PDF_CONVERSION_REQUEST WHERE DOC_ID IN (@p0, @p1) AND STATUS = 0 ORDER BY QUEUE_ID", iDoc1, iDoc2);
            Assert.Equal(2, oRows.Rows.Count);
            // The first five columns of each row are document, revision 0, file, original file
            // name and status 0, in queue order.
            Assert.Equal(new object[] { iDoc1, 0, iFile1, "pump.dwg", 0 }, oRows.Rows[0].ItemArray.Take(5).ToArray());
            Assert.Equal(new object[] { iDoc2, 0, iFile2, "valve.dwg", 0 }, oRows.Rows[1].ItemArray.Take(5).ToArray());
            // Both go to the same publishing server of this server, in one process queue.
            Assert.Equal(1, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM PUBLISH_MST WHERE PUBLISH_SERV_ID = @p0 AND SERVER_ID = @p1", oRows.Rows[0]["PUBLISH_SERV_ID"], oTools.LogOnServerID)));
            Assert.Equal(oRows.Rows[0]["PUBLISH_SERV_ID"], oRows.Rows[1]["PUBLISH_SERV_ID"]);
            Assert.Equal(oRows.Rows[0]["PROCESS_QUEUE"], oRows.Rows[1]["PROCESS_QUEUE"]);
            Assert.Equal("ADMIN", oRows.Rows[0]["CREATED_BY"]);
            // The requests made when the documents were added are discarded.
            Assert.Equal(2, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM PDF_CONVERSION_REQUEST WHERE DOC_ID IN (@p0, @p1) AND STATUS = 5", iDoc1, iDoc2)));
        }

        [Fact]
        public void DecliningToReplaceAQueuedRequestRaisesNoNewOne()
        {
            int iFile;
            int iDoc = NewDocument(Released, out iFile, "pump.dwg");
            NewPublishServer();
            DataSet oQueue = Queue(iDoc), oErr = new DataSet();
            using (new MessageBoxes(DialogResult.No))
                Ok(oDocTools.RaisePDFRequest(ref oQueue, ref oErr, (int)Enumerators.PDFGenerationInstances.GenerationRequest, iDoc, ref sErr));
            // Answering No flags the queued row with ERROR_FLAG 1 and leaves only the request made
            // when the document was added.
            Assert.Equal(1, oQueue.Tables[0].Rows[0]["ERROR_FLAG"]);
            Assert.Equal(1, oTools.ConvertToInt(Val("SELECT COUNT(*) FROM PDF_CONVERSION_REQUEST WHERE DOC_ID = @p0", iDoc)));
        }

        [Fact]
        public void WithNoPublishingServerThePdfRequestIsRefusedWithItsMessage()
        {
            int iFile;
            int iDoc = NewDocument(Released, out iFile, "pump.dwg");
            // Marking every publishing server deleted leaves none for this server, so the request
            // fails and sErr holds the message code.
            oTools.Execute("UPDATE PUBLISH_MST SET IS_DELETED = 1");
            DataSet oQueue = Queue(iDoc), oErr = new DataSet();
            using (new MessageBoxes(DialogResult.Yes))
                Assert.NotEqual(1, oDocTools.RaisePDFRequest(ref oQueue, ref oErr, (int)Enumerators.PDFGenerationInstances.GenerationRequest, iDoc, ref sErr));
            Assert.Equal("M_5980", sErr);
        }

        [Fact]
        public void TheQueueRequestOfADocumentListTakesOnlyReleasedDrawings()
        {
            int iFile1, iFile2, iFile3;
            int iDwg = NewDocument(Released, out iFile1, "plan.dwg"), iTxt = NewDocument(Released, out iFile2, "plan.txt");
            int iWip = NewDocument(0, out iFile3, "draft.dwg");
            // The three ids go in as one comma-separated string. Only the released .dwg is queued;
            // the released .txt and the status-0 drawing are left out.
            Assert.Equal(1, oDocTools.CreatePDFQueueRequest(iDwg + "," + iTxt + "," + iWip));
            DataTable oRows = oTools.Query("SELECT DOC_ID, QUEUE_ID FROM PDF_CONVERSION_REQUEST WHERE DOC_ID IN (@p0, @p1, @p2) AND QUE_OBJECT_TYPE = 6", iDwg, iTxt, iWip);
            Assert.Single(oRows.Rows);
            Assert.Equal(iDwg, oRows.Rows[0]["DOC_ID"]);
            // SYS_COUNTERS then holds the next queue id, one past the id just used: for a queue id
            // of 41 it reads 42.
            Assert.Equal(oTools.ConvertToInt(oRows.Rows[0]["QUEUE_ID"]) + 1, oTools.ConvertToInt(Val("SELECT NEXT_PDF_QUEUE_ID FROM SYS_COUNTERS")));
        }

        /// <summary>
        /// A released document with a one-page PDF as its specter, and a stamp of the user's signature image
        /// placed on it in the PDF viewer (the rows the viewer's stamp log saves). Gives the specter's DOC_ID_ASSO and FILE_ID.
        /// </summary>
        private int StampedSpecter(out int iDoc, out int iSpecterFile)
        {
            int iFile;
            // Only the document id is kept; the document's own file id is not used.
            iDoc = NewDocument(Released, out iFile);
            string sPdf = Path.Combine(sDir, "spec" + Uid() + ".pdf");
            using (PdfSharp.Pdf.PdfDocument oPdf = new PdfSharp.Pdf.PdfDocument())
            {
                oPdf.AddPage();
                oPdf.Save(sPdf);
            }
            iSpecterFile = -1;
            // Add_File hands back the stored PDF's file id through iSpecterFile; the association
            // and the tests' later copies use that id.
            Ok(oDocTools.Add_File(ref iSpecterFile, sPdf, ref sErr));
            // The PDF is linked to the document in DOC_INFO_ASSO with association type 4. The new
            // DOC_ID_ASSO is the specter id that both stamp tables key on.
            int iSpecter = oTools.ConvertToInt(Val("INSERT INTO DOC_INFO_ASSO (LINK_OBJECT_ID, LINK_OBJECT_TYPE, LINK_OBJECT_INT_REV_NO, ASSOCIATION_TYPE, FILE_ID) "
                + "VALUES (@p0, 0, 0, 4, @p1) RETURNING DOC_ID_ASSO", iDoc, iSpecterFile));
            string sSign = Path.Combine(sDir, "sign" + Uid() + ".png");
            // A 40 by 20 red bitmap; its width of 40 is what the affix test looks for among the
            // PDF's images.
            using (System.Drawing.Bitmap oBmp = new System.Drawing.Bitmap(40, 20))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBmp)) g.Clear(System.Drawing.Color.Red);
                oBmp.Save(sSign, System.Drawing.Imaging.ImageFormat.Png);
            }
            int iSignFile = -1;
            Ok(oDocTools.Add_File(ref iSignFile, sSign, ref sErr));
            // The stamp row holds stamp 1 by ADMIN for revision 0 and version 0, with purpose
            // APPROVED, status 1, page 0 and opacity 100.
            oTools.Execute("INSERT INTO PDF_SIGNATURE (SPECTOR_ID, STAMP_ID, DOC_REV_NO, DOC_VERSION_NO, LOGIN_NAME, SIGNATURE_FILE_ID, PURPOSE, DATE, STATUS, "
                + "REMARK, PAGE_NO, OPACITY) VALUES (@p0, 1, 0, 0, 'ADMIN', @p1, 'APPROVED', GETDATE(), 1, '', 0, 100)", iSpecter, iSignFile);
            // "left" is quoted because LEFT is an SQL keyword. The stamp sits at 50, 60 and has
            // the bitmap's 40 by 20 size.
            oTools.Execute("INSERT INTO PDF_SIGNATURE_LOCATION (SPECTOR_ID, STAMP_ID, TYPE, \"left\", TOP, WIDTH, HEIGHT) VALUES (@p0, 1, 0, 50, 60, 40, 20)", iSpecter);
            return iSpecter;
        }

        [Fact]
        public void AStampPlacedOnAPdfIsAffixedToTheFileAndReadBackFromTheLog()
        {
            int iDoc, iSpecterFile;
            int iSpecter = StampedSpecter(out iDoc, out iSpecterFile);
            string sOut = Path.Combine(sDir, "out.pdf");
            FileManager.FileManager oFm = new FileManager.FileManager(ref oTools);
            // Copy puts the stored PDF at sOut, which is the path AffixStamp is then given.
            Ok(oFm.Copy(iSpecterFile, sOut, ref sErr, 0));

            Ok(oDocTools.AffixStamp(iSpecterFile, sOut, ref sErr));
            // Import mode is enough to read the page's resources.
            using (PdfSharp.Pdf.PdfDocument oPdf = PdfSharp.Pdf.IO.PdfReader.Open(sOut, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                // The affixed image appears as an XObject of page 0, and an image dictionary 40
                // wide is the signature bitmap.
                PdfSharp.Pdf.PdfDictionary oXObjects = oPdf.Pages[0].Resources.Elements.GetDictionary("/XObject");
                Assert.Contains(oXObjects.Elements.Values.Select(v => ((PdfSharp.Pdf.Advanced.PdfReference)v).Value).OfType<PdfSharp.Pdf.PdfDictionary>(),
                    d => d.Elements.GetName("/Subtype") == "/Image" && d.Elements.GetInteger("/Width") == 40);
            }

            DataSet oLog = null;
            // GetLogDetails fills a LOG table with the stamp row and a LOCATION table with its
            // placement.
            Assert.Equal(1, oDocTools.GetLogDetails(iSpecter, ref oLog));
            DataRow oStamp = oLog.Tables["LOG"].Rows[0];
            Assert.Equal("APPROVED", oStamp["PURPOSE"]);
            Assert.Equal("ADMIN", oStamp["LOGIN_NAME"]);
            Assert.Equal(1, oStamp["STATUS"]);
            // IMAGE_LOCATION is a file path, and the signature image must exist there on disk.
            Assert.True(File.Exists(Convert.ToString(oStamp["IMAGE_LOCATION"])));
            Assert.Equal(50, oLog.Tables["LOCATION"].Rows[0]["LEFT"]);
        }

        [Fact]
        public void ATextStampWritesItsPurposeIntoThePdf()
        {
            int iDoc, iSpecterFile;
            int iSpecter = StampedSpecter(out iDoc, out iSpecterFile);
            // TYPE 1 turns the stamp into a text stamp. Its purpose text is then looked for among
            // the string operands of page 0's content.
            oTools.Execute("UPDATE PDF_SIGNATURE_LOCATION SET TYPE = 1 WHERE SPECTOR_ID = @p0", iSpecter);
            string sOut = Path.Combine(sDir, "text.pdf");
            Ok(new FileManager.FileManager(ref oTools).Copy(iSpecterFile, sOut, ref sErr, 0));
            Ok(oDocTools.AffixStamp(iSpecterFile, sOut, ref sErr));
            using (PdfSharp.Pdf.PdfDocument oPdf = PdfSharp.Pdf.IO.PdfReader.Open(sOut, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                Assert.Contains("APPROVED", PdfSharp.Pdf.Content.ContentReader.ReadContent(oPdf.Pages[0]).OfType<PdfSharp.Pdf.Content.Objects.COperator>()
                    .SelectMany(o => o.Operands.OfType<PdfSharp.Pdf.Content.Objects.CString>()).Select(c => c.Value));
        }

        [Fact]
        public void AStampOfAnEarlierRevisionIsObsoleteAndNoLongerAffixed()
        {
            int iDoc, iSpecterFile;
            int iSpecter = StampedSpecter(out iDoc, out iSpecterFile);
            // Revising the document leaves the stamp on an earlier revision.
            Ok(oDocTools.Revise(iDoc, Enumerators.Document.ReviseSource.InternalWorkspace, 0, true, ref sErr));
            DataSet oLog = null;
            // After the revision, GetLogDetails called with false still returns 1, and the stamp
            // row now holds STATUS 2 and the remark asserted below.
            Assert.Equal(1, oDocTools.GetLogDetails(iSpecter, ref oLog, false));
            DataRow oStamp = oTools.Query("SELECT STATUS, REMARK FROM PDF_SIGNATURE WHERE SPECTOR_ID = @p0", iSpecter).Rows[0];
            Assert.Equal(2, oStamp["STATUS"]);
            Assert.Equal("Document Changed", oStamp["REMARK"]);
            // With no current stamp left, AffixStamp returns -1 and sets sErr to the message
            // asserted next.
            Assert.Equal(-1, oDocTools.AffixStamp(iSpecterFile, Path.Combine(sDir, "none.pdf"), ref sErr));
            Assert.Equal("There are no stamps available in the selected documents.", sErr);
        }
    }
}
