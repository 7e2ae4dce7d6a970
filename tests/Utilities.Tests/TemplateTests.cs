/*
 * Tests DocumentTools' template features against the database. Each test writes TEMPLATE_HDR and
 * TEMPLATE_DTL rows, points a document or a file at the template, then calls the mapping viewer or
 * one of the Synchronize_ methods. Any dialog that call opens is answered by a Dialogs<T> handler,
 * so the using scope must wrap the call. Results are checked in sErr and in the text of the file
 * written under sDir.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>Document properties into file templates (the mapping from the tables; Word is a stand-in).</summary>
    public class TemplateTests : LoggedInDocumentToolsTest
    {
        /// <summary>
        /// The viewer's tabs and its first grid are read from inside the dialog handler, because
        /// the form only exists while ShowTemplateMappingDefinition runs.
        /// </summary>
        [Fact]
        public void ATemplatesPropertyMappingIsShownAsReadFromItsTables()
        {
            // RETURNING TEMPLATE_ID makes Val hand back the new key, which the detail rows and the
            // viewer call both need.
            int iTemplate = oTools.ConvertToInt(Val("INSERT INTO TEMPLATE_HDR (TEMPLATE_NAME, TEMPLATE_TYPE) VALUES ('Title block', '.DOCX') RETURNING TEMPLATE_ID"));
            // Both detail rows share @p0. CHAR_MODE 1 and 2 give the two Character Mode texts the
            // assertion below expects.
            oTools.Execute("INSERT INTO TEMPLATE_DTL (TEMPLATE_ID, WRENCH_TABLE, WRENCH_FIELD, CHAR_MODE, LOCATION, CONTAINER, BOOKMARK_MSG) VALUES "
                + "(@p0, 'DOC_INFO', 'DOC_NO', 1, 'Title', 'Header', 'docno'), (@p0, 'DOC_INFO', 'APPROVED_BY', 2, 'Approver', '', 'approver')", iTemplate);
            // The handler fills these two, and they are read only after the using scope has ended.
            string[] saPages = null;
            DataTable oMapping = null;
            using (new Dialogs<frmHelpDataGrid>(f =>
            {
                TabControl oTabs = Dialogs.Find<TabControl>(f, "tabTables");
                saPages = oTabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
                oMapping = (DataTable)Dialogs.Find<DataGridView>(f, "grd0").DataSource;
                // The viewer is closed once its data is read, so the call under the using can
                // return.
                f.Close();
            }))
                oDocTools.ShowTemplateMappingDefinition(iTemplate, "Mapping");
            // Both tab captions are expected, in this order.
            Assert.Equal(new[] { "Document Property Mapping", "Custom Document Property Mapping" }, saPages);
            // Each row is flattened to property|mode|location|bookmark, so the grid's row order is
            // asserted too.
            Assert.Equal(new[] { "Document Number|File Properties|Title|docno", "Approved By|Custom File Properties|Approver|approver" },
                oMapping.Rows.Cast<DataRow>().Select(r => r["Wrench Property"] + "|" + r["Character Mode"] + "|" + r["Location"] + "|" + r["BOOKMARK_MSG"]).ToArray());
        }

        /// <summary>
        /// The document and two documents it references. The template maps three bookmarks, and the
        /// file on disk must hold the values afterwards.
        /// </summary>
        [Fact]
        public void ADocumentsPropertiesAreWrittenIntoTheBookmarksOfItsHtmlTemplate()
        {
            int iFile;
            // Each NewDocument call overwrites iFile; only the three document ids are used.
            int iDoc = NewDocument(0, out iFile), iRef1 = NewDocument(0, out iFile), iRef2 = NewDocument(0, out iFile);
            // Both references belong to iDoc, so the refs bookmark should list two document
            // numbers.
            oTools.Execute("INSERT INTO DOC_REF_DOC (IDOC_ID, REF_IDOC_ID) VALUES (@p0, @p1), (@p0, @p2)", iDoc, iRef1, iRef2);
            int iTemplate = oTools.ConvertToInt(Val("INSERT INTO TEMPLATE_HDR (TEMPLATE_NAME, TEMPLATE_TYPE) VALUES ('Cover', '.HTML') RETURNING TEMPLATE_ID"));
            // Each detail row names the QUERY_NAME and QUERY_FIELD its value is read from and the
            // BOOKMARK_MSG anchor it is written to. APPROVED_BY is read through the view's name
            // column, so the file shows a name rather than the login ADMIN.
            oTools.Execute("INSERT INTO TEMPLATE_DTL (TEMPLATE_ID, WRENCH_TABLE, WRENCH_FIELD, CHAR_MODE, OBJECT_TYPE, INTEGRATED_OBJECT, QUERY_NAME, QUERY_FIELD, BOOKMARK_MSG) "
                + "VALUES (@p0, 'DOC_INFO', 'DOC_NO', 1, 0, 0, 'DOC_INFO.DOC_NO', 'DOC_NO', 'docno'), (@p0, 'DOC_INFO', 'APPROVED_BY', 1, 0, 0, "
                + "'DOC_INFO_VIEW.APPROVED_BY_NAME', 'APPROVED_BY_NAME', 'approver'), (@p0, 'DOC_REF_DOC', 'REF_DOC_NO', 1, 0, 0, 'REF_DOC.REF_DOC_NO', 'REF_DOC_NO', 'refs')", iTemplate);
            // The document must point at the template, or the sync has no mapping to apply.
            oTools.Execute("UPDATE DOC_INFO SET TEMPLATE_ID = @p0, APPROVED_BY = 'ADMIN' WHERE IDOC_ID = @p1", iTemplate, iDoc);
            // CHAR_UPDATION_MODE is set on the level row reached through the document's GENO_KEY.
            oTools.Execute("UPDATE DP_LEVEL_DOC SET CHAR_UPDATION_MODE = 1 WHERE GENO_KEY = (SELECT GENO_KEY FROM DOC_INFO WHERE IDOC_ID = @p0)", iDoc);
            string sFile = Path.Combine(sDir, "cover.html");
            // Three empty anchors, separated by '|', whose names match the BOOKMARK_MSG values
            // above.
            File.WriteAllText(sFile, "<html><body><a name=\"docno\"></a>|<a name=\"approver\"></a>|<a name=\"refs\"></a></body></html>");
            bool bMapping = false;
            // Two prompts are answered: miMapp = 1 on the mapping message and iContinue = 1 on the
            // attribute values form.
            using (new Dialogs<frmMappMessage>(f => { f.miMapp = 1; f.Close(); }))
            using (new Dialogs<frmTemplateAttributeValues>(f => { f.iContinue = 1; f.Close(); }))
                Ok(oDocTools.Synchronize_With_DocumentTemplate(iDoc, sFile, false, "", null, ref bMapping, ref sErr));
            // Document numbers are generated, so the expected text is built from what the database
            // holds.
            Func<int, object> DocNo = i => Val("SELECT DOC_NO FROM DOC_INFO WHERE IDOC_ID = @p0", i);
            // The reference list is joined with ", " and starts with a space, exactly as it is
            // written into the anchor.
            Assert.Contains("<a name=\"docno\">" + DocNo(iDoc) + "</a>|<a name=\"approver\">Administrator</a>|<a name=\"refs\"> " + DocNo(iRef1) + ", " + DocNo(iRef2) + "</a>",
                File.ReadAllText(sFile));
        }

        /// <summary>
        /// Sync fails when the document's auto-attached file is checked out by someone.
        /// </summary>
        [Fact]
        public void AnAutoAttachedFileThatCannotBeRemovedAfterASyncIsReportedAsAFailure()
        {
            // iAssoFile starts at -1, and Add_File fills it with the new FILE_ID.
            int iFile, iAssoFile = -1;
            int iDoc = NewDocument(0, out iFile);
            int iTemplate = oTools.ConvertToInt(Val("INSERT INTO TEMPLATE_HDR (TEMPLATE_NAME, TEMPLATE_TYPE) VALUES ('Cover', '.HTML') RETURNING TEMPLATE_ID"));
            oTools.Execute("INSERT INTO TEMPLATE_DTL (TEMPLATE_ID, WRENCH_TABLE, WRENCH_FIELD, CHAR_MODE, OBJECT_TYPE, INTEGRATED_OBJECT, QUERY_NAME, QUERY_FIELD, BOOKMARK_MSG) "
                + "VALUES (@p0, 'DOC_INFO', 'DOC_NO', 1, 0, 0, 'DOC_INFO.DOC_NO', 'DOC_NO', 'docno')", iTemplate);
            oTools.Execute("UPDATE DOC_INFO SET TEMPLATE_ID = @p0 WHERE IDOC_ID = @p1", iTemplate, iDoc);
            oTools.Execute("UPDATE DP_LEVEL_DOC SET CHAR_UPDATION_MODE = 1 WHERE GENO_KEY = (SELECT GENO_KEY FROM DOC_INFO WHERE IDOC_ID = @p0)", iDoc);
            string sFile = Path.Combine(sDir, "cover.html"), sPrint = Path.Combine(sDir, "print.pdf");
            File.WriteAllText(sFile, "<html><body><a name=\"docno\"></a></body></html>");
            File.WriteAllText(sPrint, "print");
            // The document's auto-attached print (association type 4), checked out, so that it cannot be removed.
            Ok(oDocTools.Add_File(ref iAssoFile, sPrint, ref sErr));
            // COUT_BY marks the print as checked out by ADMIN.
            oTools.Execute("UPDATE FILE_INDEX SET COUT_BY = 'ADMIN' WHERE FILE_ID = @p0", iAssoFile);
            // ASSOCIATION_TYPE 4 with AUTO_ATTACH 1, keyed to the document's current revision and
            // version.
            oTools.Execute("INSERT INTO DOC_INFO_ASSO (LINK_OBJECT_ID, LINK_OBJECT_INT_REV_NO, LINK_OBJECT_VER_NO, ASSOCIATION_TYPE, FILE_ID, AUTO_ATTACH) "
                + "SELECT IDOC_ID, INT_REV_NO, VERSION_NO, 4, @p1, 1 FROM DOC_INFO WHERE IDOC_ID = @p0", iDoc, iAssoFile);
            // ASSO_ID is copied from DOC_ID_ASSO on the new association row.
            oTools.Execute("UPDATE DOC_INFO_ASSO SET ASSO_ID = DOC_ID_ASSO WHERE FILE_ID = @p0", iAssoFile);
            bool bMapping = false;
            // The same two prompts are answered as in the passing sync, so the -1 comes from the
            // checked-out print.
            using (new Dialogs<frmMappMessage>(f => { f.miMapp = 1; f.Close(); }))
            using (new Dialogs<frmTemplateAttributeValues>(f => { f.iContinue = 1; f.Close(); }))
                Assert.Equal(-1, oDocTools.Synchronize_With_DocumentTemplate(iDoc, sFile, false, "", null, ref bMapping, ref sErr));
            Assert.Equal("'ADMIN' has checked out this file. Cannot proceed.", sErr);
        }

        /// <summary>
        /// Synchronize_ReadWrite is called directly with the .DOCX file type.
        /// </summary>
        [Fact]
        public void PropertiesAreNotWrittenIntoAWordFileWithoutWord()
        {
            string sFile = Path.Combine(sDir, "spec.docx");
            File.WriteAllText(sFile, "word");
            // The properties set has one table with a WRENCH_FIELD column and no rows; the custom
            // set has one bare table.
            DataSet oProps = new DataSet(), oCustom = new DataSet();
            oProps.Tables.Add().Columns.Add("WRENCH_FIELD");
            oCustom.Tables.Add();
            // The file type as Synchronize_With_DocumentTemplate hands it: the extension's MAPPING_FILE_EXTENTIONS.FILE_TYPE.
            int iType = oTools.ConvertToInt(Val("SELECT FILE_TYPE FROM MAPPING_FILE_EXTENTIONS WHERE FILE_EXTETION = '.DOCX'"));
            // With Word absent, the method returns -1 and leaves this message in sErr.
            Assert.Equal(-1, oDocTools.Synchronize_ReadWrite(sFile, ref oProps, ref oCustom, iType, ref sErr));
            Assert.Equal("Microsoft Word is not installed on this machine.", sErr);
        }

        /// <summary>
        /// Synchronize_WriteAll on an HTML file whose markup does not parse.
        /// </summary>
        [Fact]
        public void AnHtmlTemplateThatDoesNotParseIsNotReportedAsWritten()
        {
            string sFile = Path.Combine(sDir, "broken.html");
            // The stray </b> closes a tag that was never opened.
            File.WriteAllText(sFile, "<html><body><a name=\"docno\"></a></b></body></html>");
            DataSet oProps = new DataSet(), oCustom = new DataSet();
            // The property table has only a BOOKMARK_MSG column and no rows.
            oProps.Tables.Add().Columns.Add("BOOKMARK_MSG");
            oCustom.Tables.Add();
            int iType = oTools.ConvertToInt(Val("SELECT FILE_TYPE FROM MAPPING_FILE_EXTENTIONS WHERE FILE_EXTETION = '.HTML'"));
            // The parse failure comes back as -1, and sErr carries the unsupported-type text.
            Assert.Equal(-1, oDocTools.Synchronize_WriteAll(1, sFile, ref oProps, ref oCustom, iType, 1, ref sErr));
            Assert.Equal(".html type files are not supported", sErr);
        }

        /// <summary>
        /// No file is written, so the path does not exist.
        /// </summary>
        [Fact]
        public void AFileThatIsNotThereIsNotSynchronised()
        {
            bool bMapping = false;
            // Document id 1 and a path that was never written.
            Assert.Equal(-1, oDocTools.Synchronize_With_DocumentTemplate(1, Path.Combine(sDir, "none.docx"), false, "", null, ref bMapping, ref sErr));
            // sErr holds the message key, not a message text.
            Assert.Equal("M_6993", sErr);
        }
    }
}
