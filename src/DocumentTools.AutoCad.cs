/*
 * Fills an AutoCAD drawing with document property values through the AppLink AutoCAD link: text
 * goes into block attributes, and signature or stamp files go in as images. GetSignatureFile looks
 * up the signature file ids and original file names for the logins in a properties table, and
 * writes them back into ORIGINAL_F_NAME and FILE_ID columns it adds when they are absent.
 * AutoCadMapping opens the drawing and walks the standard property rows and then the custom ones,
 * fetching stamp, signature and initials data from the database and setting attributes or
 * inserting images block by block. When a named block has no attributes in the drawing, it loads
 * the document's title block template and calls InsertTitleBlockToAutoCad, which places that
 * template at a position stored for the document, in the spaces picked by the document's space
 * setting. Database queries go through oTools.GetData, which takes a string array of queries and
 * fills a DataSet passed by reference.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using AppLink;
using DevExpress.XtraNavBar;
using Shared;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region Private Methods
        /// <summary>
        /// Fills ORIGINAL_F_NAME and FILE_ID on property rows from the signature files of the
        /// logins in their LOGIN_NAME value. It works in two passes: first the rows whose
        /// WRENCH_FIELD is LOGIN_NAME, then every row with a non-null LOGIN_NAME, so rows matched
        /// by the first pass can be written again by the second. The table is changed in place and
        /// nothing is returned. Any exception is logged and swallowed, which leaves the values
        /// already written in place.
        /// </summary>
        private void GetSignatureFile(DataSet roDsDocumentProperties)
        {
            int iRetVal = -1;
            int idx;
            string[] sSQL = null;
            string sErr = string.Empty;
            string sCompileString = string.Empty;
            string FilePath = string.Empty;
            string FileID = string.Empty;
            StringBuilder sbSql = new StringBuilder();
            DataSet ds = new DataSet();

            try
            {
                // DataTable.Select with a filter expression; when no row matches, the whole first
                // pass is skipped.
                DataRow[] Row = roDsDocumentProperties.Tables[0].Select("WRENCH_FIELD='LOGIN_NAME'");
                if (Row != null && Row.Length > 0)
                {
                    // One query per matched row. The DataSet returned by GetData is read back by
                    // position, so result table i is taken as the answer for Row[i].
                    sSQL = new string[Row.Length];
                    // The result columns are added when absent, because writing
                    // Row[i]["ORIGINAL_F_NAME"] or Row[i]["FILE_ID"] to a column that does not
                    // exist would throw.
                    if (!roDsDocumentProperties.Tables[0].Columns.Contains("ORIGINAL_F_NAME"))
                        roDsDocumentProperties.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                    if ((!roDsDocumentProperties.Tables[0].Columns.Contains("FILE_ID")))
                        roDsDocumentProperties.Tables[0].Columns.Add("FILE_ID", typeof(string));
                    for (idx = 0; idx < Row.Length; idx++)
                    {
                        // LOGIN_NAME may hold several logins separated by commas. The value goes
                        // through oTools.CompileSQL before it is placed inside the N'...' literal.
                        sCompileString = oTools.CompileSQL(Row[idx]["LOGIN_NAME"].ToString());
                        // Turns the comma list into separate Unicode literals for the IN clause.
                        // If CompileSQL leaves u1,u2 unchanged, it becomes u1',N'u2, and the
                        // clause reads IN ( N'u1',N'u2').
                        sCompileString = sCompileString.Replace(",", "',N'");

                        // Each FOR XML PATH('') subquery joins one value per matching user into a
                        // single string, each value prefixed by a comma: two users with signature
                        // file ids 12 and 15 give ,12,15. The outer DISTINCT over the same join
                        // collapses the repeated rows to one, so each result table is read only at
                        // Rows[0].
                        sbSql.Append("*,SELECT DISTINCT (SELECT (','+  CAST(UM.SIGN_FILE_ID AS VARCHAR) )  FROM USER_MSTR UM INNER JOIN  FILE_INDEX DIF ON UM.SIGN_FILE_ID=DIF.FILE_ID WHERE UM.LOGIN_NAME in ( N'" + sCompileString + "')  FOR XML PATH ('')) SIGN_FILE_ID, ");
                        sbSql.Append(" (SELECT ( (','+ DIF.ORIGINAL_F_NAME ) )  FROM USER_MSTR UM INNER JOIN  FILE_INDEX DIF ON UM.SIGN_FILE_ID=DIF.FILE_ID WHERE UM.LOGIN_NAME in ( N'" + sCompileString + "')  FOR XML PATH ('')) ORIGINAL_F_NAME  ");
                        sbSql.Append(" FROM USER_MSTR UM INNER JOIN  FILE_INDEX DIF ON UM.SIGN_FILE_ID=DIF.FILE_ID WHERE UM.LOGIN_NAME in (N'" + sCompileString + "')");
                        sSQL[idx] = sbSql.ToString();
                        sbSql.Clear();
                    }
                    // All queries of this pass go in one call. Only a return of 1 is treated as
                    // success here, and sErr is not inspected.
                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref ds, ref sErr);
                    if (iRetVal == 1)
                    {
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            // Walks result tables, not rows. A table with no rows, meaning no user
                            // with a signature file, leaves the matching property row untouched.
                            for (int i = 0; i < ds.Tables.Count; i++)
                            {
                                if (ds != null && ds.Tables.Count > 0)
                                {
                                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[i].Rows.Count > 0)
                                    {
                                        FilePath = ds.Tables[i].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                        // Drops the leading comma produced by the concatenation,
                                        // so ,sig1.png,sig2.png becomes sig1.png,sig2.png. A NULL
                                        // column reads as an empty string through ToString and
                                        // stays empty.
                                        if (FilePath.Length > 0 && FilePath.StartsWith(","))
                                            FilePath = FilePath.Substring(1, FilePath.Length - 1);
                                        FileID = ds.Tables[i].Rows[0]["SIGN_FILE_ID"].ToString();
                                        if (FileID.Length > 0 && FileID.StartsWith(","))
                                            FileID = FileID.Substring(1, FileID.Length - 1);
                                        // Row[i] is a row of roDsDocumentProperties, so these
                                        // writes land in the caller's DataSet.
                                        Row[i]["ORIGINAL_F_NAME"] = FilePath;
                                        Row[i]["FILE_ID"] = FileID;

                                        // Commits the written values so the caller's table does
                                        // not hold them as pending row changes. AcceptChanges on
                                        // the DataSet also commits any other pending change in any
                                        // of its tables.
                                        roDsDocumentProperties.AcceptChanges();
                                    }
                                }
                            }
                        }
                    }

                }

                // Fresh DataSet, query text and buffer for the second pass, so result tables from
                // the first pass cannot be read as answers to the new queries.
                ds = new DataSet();
                sCompileString = string.Empty;
                sbSql.Clear();
                // The second pass covers every row with a LOGIN_NAME, whatever its WRENCH_FIELD. A
                // table without the columns named in these filters makes Select throw, and the
                // catch logs it.
                DataRow[] allQueryUsers = roDsDocumentProperties.Tables[0].Select("LOGIN_NAME is not null");

                if (allQueryUsers != null && allQueryUsers.Length > 0)
                {
                    sSQL = new string[allQueryUsers.Length];
                    // Checked again because the first pass adds these columns only when it found
                    // LOGIN_NAME rows.
                    if (!roDsDocumentProperties.Tables[0].Columns.Contains("ORIGINAL_F_NAME"))
                        roDsDocumentProperties.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                    if ((!roDsDocumentProperties.Tables[0].Columns.Contains("FILE_ID")))
                        roDsDocumentProperties.Tables[0].Columns.Add("FILE_ID", typeof(string));

                    for (int idxquery = 0; idxquery < allQueryUsers.Length; idxquery++)
                    {
                        sCompileString = oTools.CompileSQL(allQueryUsers[idxquery]["LOGIN_NAME"].ToString());
                        // Here commas are replaced with ',' instead, so only the first literal
                        // carries the N prefix: u1,u2 gives IN ( N'u1','u2').
                        sCompileString = sCompileString.Replace(",", "','");

                        sbSql.Append("*,SELECT DISTINCT (SELECT (','+  CAST(UM.SIGN_FILE_ID AS VARCHAR) )  FROM USER_MSTR UM INNER JOIN  FILE_INDEX DIF ON UM.SIGN_FILE_ID=DIF.FILE_ID WHERE UM.LOGIN_NAME in ( N'" + sCompileString + "')  FOR XML PATH ('')) SIGN_FILE_ID, ");
                        sbSql.Append(" (SELECT ( (','+ DIF.ORIGINAL_F_NAME ) )  FROM USER_MSTR UM INNER JOIN  FILE_INDEX DIF ON UM.SIGN_FILE_ID=DIF.FILE_ID WHERE UM.LOGIN_NAME in ( N'" + sCompileString + "')  FOR XML PATH ('')) ORIGINAL_F_NAME  ");
                        sbSql.Append(" FROM USER_MSTR UM INNER JOIN  FILE_INDEX DIF ON UM.SIGN_FILE_ID=DIF.FILE_ID WHERE UM.LOGIN_NAME in ( N'" + sCompileString + "')");
                        sSQL[idxquery] = sbSql.ToString();
                        sbSql.Clear();
                    }
                    // Same single batched call and success test as the first pass.
                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref ds, ref sErr);
                    if (iRetVal == 1)
                    {
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            for (int i = 0; i < ds.Tables.Count; i++)
                            {
                                if (ds != null && ds.Tables.Count > 0)
                                {
                                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[i].Rows.Count > 0)
                                    {
                                        FilePath = ds.Tables[i].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                        if (FilePath.Length > 0 && FilePath.StartsWith(","))
                                            FilePath = FilePath.Substring(1, FilePath.Length - 1);
                                        FileID = ds.Tables[i].Rows[0]["SIGN_FILE_ID"].ToString();
                                        if (FileID.Length > 0 && FileID.StartsWith(","))
                                            FileID = FileID.Substring(1, FileID.Length - 1);
                                        // Same positional match as the first pass: result table i
                                        // is written to allQueryUsers[i].
                                        allQueryUsers[i]["ORIGINAL_F_NAME"] = FilePath;
                                        allQueryUsers[i]["FILE_ID"] = FileID;
                                        roDsDocumentProperties.AcceptChanges();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // A failure of the logger itself is swallowed, so no exception leaves this method.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetSignatureFile", "DocumentTools", "Utilities");
                }
                catch { }
            }
        }

        /// <summary>
        /// Opens the drawing at sFilePath in a visible AutoCAD session, writes the standard and
        /// then the custom property rows into it, saves it and quits AutoCAD. In each row, LOCATION
        /// names a block, CONTAINER the place inside it, and VALUE the text. Signature rows become
        /// image inserts. iRetVal starts at 1. Start, open, title block and write failures set it
        /// to -1 or throw into the catch. It also takes the result codes of the queries and copies
        /// made along the way. The finally block closes and quits AutoCAD on every path, including
        /// the early returns.
        /// </summary>
        private int AutoCadMapping(int viDocID, string sFilePath, ref DataSet roDsDocumentProperties, ref DataSet roDsCustomDocumentProperties, ref string rsErr)
        {

            // The link object holds the AutoCAD session for this call and is released in finally.
            AppLink.WrenchAutoCADLink oAcad = new AppLink.WrenchAutoCADLink();
            int i = 0, iRetVal = 1;
            string sBlockName = string.Empty, sContainerName = string.Empty, sPropertyValue = string.Empty;
            bool bImageType = false;
            // A single-element query array that is passed to every GetData call in this method,
            // always with dtLoginDocument as the result set.
            string[] sWfUser = new string[1];
            string[] Name = new string[] { };
            string oWfUser = string.Empty;
            int LocalValue = 0;
            DataSet dtLoginDocument = new DataSet();
            string sErr = string.Empty;
            int iAttachedFileId = -1;
            int lnSpace = -1;
            object[] blockAttr = null;
            int iTemplateFileId = -1;
            string sTemplateFilePath = string.Empty;

            string sOriginalFileName = string.Empty;

            try
            {
                // Requests the visible show mode; i becomes the flag that AutoCAD started.
                if (oAcad.StartAutoCAD(AppLink.WrenchAutoCADLink.ShowMode.Show, ref rsErr) == AppLink.WrenchAutoCADLink.ReturnCodes.Pass)
                {
                    i = 1;
                }
                if (i == 1)
                {
                    // Any return code from OpenFile other than Pass goes to the else branch, which
                    // returns -1 with a prefixed message.
                    if (oAcad.OpenFile(sFilePath, ref rsErr) == AppLink.WrenchAutoCADLink.ReturnCodes.Pass)
                    {
                        // AUTOCAD_SPACE decides where title blocks go: 0 means model space; 1
                        // means model space plus two paper space inserts; 2 means paper space
                        // only; anything else means model space plus one paper space insert.
                        sWfUser[0] = "*,SELECT AUTOCAD_SPACE FROM DOC_INFO WHERE IDOC_ID=" + viDocID;
                        iRetVal = oTools.GetData(oTools.Native, sWfUser, ref dtLoginDocument, ref sErr);
                        // An empty value means 0. A value that does not parse also ends as 0,
                        // because int.TryParse writes 0 on failure. A failed query (-1) leaves
                        // lnSpace at -1, which falls to the ActiveSpaceOnly branch. A successful
                        // query with no row makes Rows[0] throw, and the outer catch returns -1.
                        if (iRetVal != -1)
                        {
                            if (dtLoginDocument.Tables[0].Rows[0]["AUTOCAD_SPACE"].ToString() == string.Empty)
                                lnSpace = 0;
                            else
                                int.TryParse(dtLoginDocument.Tables[0].Rows[0]["AUTOCAD_SPACE"].ToString(), out lnSpace);
                        }
                        foreach (DataRow dr in roDsDocumentProperties.Tables[0].Rows)
                        {

                            // Values are read again for each row, and bImageType is reset, so one
                            // row's image decision does not carry over to the next.
                            sBlockName = dr["LOCATION"].ToString();
                            sContainerName = dr["CONTAINER"].ToString();
                            sPropertyValue = dr["VALUE"].ToString();
                            bImageType = false;
                            if (dr["SIGNATURE"].ToString() == "1")
                            {
                                // VALUE may list several logins. For a ROUTED_BY query field the
                                // last one is used, so u1,u2,u3 gives u3. String.Split returns at
                                // least one element for any string, so the LocalValue > 0 test
                                // holds whenever this branch runs. Other fields use the whole
                                // value.
                                Name = sPropertyValue.Split(',');
                                LocalValue = Name.Length;
                                if (dr["QUERY_FIELD"].ToString() == "ROUTED_BY" && LocalValue > 0)
                                {
                                    oWfUser = Name[LocalValue - 1];
                                }
                                else
                                {
                                    oWfUser = sPropertyValue;
                                }
                                // WRENCH_FIELD decides which file to fetch: the stamp file of an
                                // approval status code, the stamp file of an internal status code,
                                // or by default the signature file of the login.
                                if (dr["WRENCH_FIELD"].ToString() == "APP_STAT_CODE")
                                {
                                    sWfUser[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN APPROV_STAT_MSTR ON  FILE_INDEX.FILE_ID=APPROV_STAT_MSTR.STAMP_FILE_ID WHERE APPROV_STAT_MSTR.APP_STAT_CODE= N'" + oTools.CompileSQL(oWfUser) + "'";
                                }
                                else if (dr["WRENCH_FIELD"].ToString() == "INT_APPR_STATUS_CODE")
                                {
                                    sWfUser[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN INT_STAT_MSTR ON  FILE_INDEX.FILE_ID=INT_STAT_MSTR.STAMP_FILE_ID WHERE INT_STAT_MSTR.INTR_STAT_CODE= N'" + oTools.CompileSQL(oWfUser) + "'";
                                }
                                else
                                {
                                    sWfUser[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN USER_MSTR ON FILE_INDEX.FILE_ID=USER_MSTR.SIGN_FILE_ID  WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(oWfUser) + "'";
                                }

                                // When the result has a FILE_ID, that file is copied locally. An
                                // empty FILE_ID is not converted, and iAttachedFileId is left as
                                // it was (-1 before any lookup).
                                iRetVal = oTools.GetData(oTools.Native, sWfUser, ref dtLoginDocument, ref sErr);
                                if (iRetVal != -1)
                                {
                                    if (dtLoginDocument != null && dtLoginDocument.Tables.Count > 0 && dtLoginDocument.Tables[0].Rows.Count > 0)
                                    {
                                        if (dtLoginDocument.Tables[0].Rows[0]["FILE_ID"].ToString() != string.Empty)
                                            iAttachedFileId = Convert.ToInt32(dtLoginDocument.Tables[0].Rows[0]["FILE_ID"].ToString());

                                        sOriginalFileName = dtLoginDocument.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                        if (iAttachedFileId != -1)
                                        {
                                            // The copy target is built in the user temp folder,
                                            // and a trailing backslash is added when GetTempPath
                                            // lacks one.
                                            sFilePath = Path.GetTempPath();
                                            if (!sFilePath[sFilePath.Length - 1].ToString().Equals(@"\"))
                                            {
                                                sFilePath += @"\";
                                            }
                                            // The file name is the current time formatted in en-US
                                            // (day, abbreviated month, year, 24-hour hour, AM/PM
                                            // designator and seconds) followed by the stored
                                            // original file name. The sFilePath parameter, which
                                            // held the drawing path, is reused for this copy path.
                                            sFilePath = sFilePath + DateTime.Now.ToString("dd MMM yyy HH tt ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + sOriginalFileName;
                                            // Copy_File takes the path by reference. Only a return
                                            // of 1 with a non-empty path switches this row to an
                                            // image insert of that file.
                                            iRetVal = Copy_File(iAttachedFileId, ref sFilePath, ref sErr);
                                            if (iRetVal == 1 && sFilePath != string.Empty)
                                            {
                                                bImageType = true;
                                                sPropertyValue = sFilePath;
                                            }
                                        }
                                    }
                                }
                            }
                            // When INITIAL is "1", a non-blank INITIAL found for the login in
                            // sPropertyValue is written as text instead, overriding an image
                            // chosen by the signature step.
                            if (dr["INITIAL"].ToString() == "1")
                            {
                                sWfUser[0] = "*,SELECT INITIAL FROM USER_MSTR WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sPropertyValue) + "'";
                                iRetVal = oTools.GetData(oTools.Native, sWfUser, ref dtLoginDocument, ref sErr);
                                if (iRetVal != -1)
                                {
                                    if (dtLoginDocument != null && dtLoginDocument.Tables.Count > 0 && dtLoginDocument.Tables[0].Rows.Count > 0)
                                    {
                                        if (dtLoginDocument.Tables[0].Rows[0]["INITIAL"].ToString().Trim().Length > 0)
                                        {
                                            bImageType = false;
                                            sPropertyValue = dtLoginDocument.Tables[0].Rows[0]["INITIAL"].ToString();
                                        }
                                    }
                                }
                            }

                            // GetBlocks reads the attributes of the named block. A Pass with no
                            // attributes is taken as the block being absent from the drawing,
                            // which triggers loading the title block template.
                            if (oAcad.GetBlocks(sBlockName, ref blockAttr, ref rsErr) == AppLink.WrenchAutoCADLink.ReturnCodes.Pass)
                            {
                                if (blockAttr == null || blockAttr.Length == 0)
                                {
                                    // The template comes from TEMPLATE_ID on the first property
                                    // row, whichever row is being processed, and a blank
                                    // TEMPLATE_ID skips the insert. Convert.ToInt64 throws on a
                                    // non-numeric id, which ends the whole mapping through the
                                    // outer catch.
                                    if (roDsDocumentProperties != null && roDsDocumentProperties.Tables.Count > 0
                                        && roDsDocumentProperties.Tables[0].Rows.Count > 0 && roDsDocumentProperties.Tables[0].Rows[0]["TEMPLATE_ID"].ToString().Trim().Length > 0)
                                    {
                                        sWfUser[0] = "*,SELECT DIF.FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX DIF INNER JOIN TEMPLATE_HDR TH  ON TH.FILE_ID=DIF.FILE_ID WHERE TEMPLATE_ID=" + Convert.ToInt64(roDsDocumentProperties.Tables[0].Rows[0]["TEMPLATE_ID"].ToString().Trim()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        iRetVal = oTools.GetData(oTools.Native, sWfUser, ref dtLoginDocument, ref sErr);
                                        if (iRetVal != -1)
                                        {
                                            if (dtLoginDocument != null && dtLoginDocument.Tables.Count > 0 && dtLoginDocument.Tables[0].Rows.Count > 0)
                                            {
                                                iTemplateFileId = Convert.ToInt32(dtLoginDocument.Tables[0].Rows[0]["FILE_ID"].ToString());
                                                sTemplateFilePath = dtLoginDocument.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                                // The stored original name is cleaned for the file
                                                // system, and the template is copied into the temp
                                                // folder under that name. When the field
                                                // sAttFileFromDisk holds a path, that path is used
                                                // instead and no copy is made.
                                                sTemplateFilePath = oTools.RemoveIllegalCharacters_In_FileNames(sTemplateFilePath);
                                                string file = Path.Combine(Path.GetTempPath(), sTemplateFilePath);
                                                if (sAttFileFromDisk == string.Empty)
                                                {
                                                    FileManager.FileManager oFileMgr = new FileManager.FileManager(ref oTools);
                                                    // A copy result below 1 aborts the mapping. The
                                                    // exception reaches the outer catch, which sets
                                                    // rsErr and returns -1 after finally saves and
                                                    // quits.
                                                    if (oFileMgr.Copy(iTemplateFileId, file, ref rsErr, 0) < 1)
                                                        throw new Exception(rsErr);
                                                }
                                                else
                                                    file = sAttFileFromDisk;

                                                // lnSpace maps onto the space enumeration. A failed
                                                // insert throws with the message set by
                                                // InsertTitleBlockToAutoCad.
                                                if (lnSpace == 0)
                                                {
                                                    if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.ModelSpace, ref sErr) != 1)
                                                        throw new Exception("ERROR : " + sErr);
                                                }
                                                else if (lnSpace == 1)
                                                {
                                                    if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.PaperSpaces, ref sErr) != 1)
                                                        throw new Exception("ERROR : " + sErr);
                                                }
                                                else if (lnSpace == 2)
                                                {
                                                    if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.AllPaperSpaces, ref sErr) != 1)
                                                        throw new Exception("ERROR : " + sErr);
                                                }
                                                else
                                                {
                                                    if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.ActiveSpaceOnly, ref sErr) != 1)
                                                        throw new Exception("ERROR : " + sErr);
                                                }

                                            }
                                        }
                                    }
                                }
                            }

                            // Text rows set the attribute value. A failed set marks the result -1
                            // and moves on to the next row.
                            if (!bImageType)
                            {
                                if (oAcad.SetAttributeValue(sBlockName, sContainerName, sPropertyValue, ref rsErr) != AppLink.WrenchAutoCADLink.ReturnCodes.Pass)
                                {
                                    iRetVal = -1;
                                    continue;
                                }
                            }
                            else
                            {
                                // Image rows insert the file at sPropertyValue into the block. A
                                // failure marks the result -1, but the loop goes on.
                                if (oAcad.InsertImage(sBlockName, sContainerName, sPropertyValue, ref rsErr) != AppLink.WrenchAutoCADLink.ReturnCodes.Pass)
                                {
                                    iRetVal = -1;
                                }
                            }
                        }
                        // After the loop, the title block check runs once more for the block name
                        // of the last standard row, or for an empty name if there were no rows.
                        if (oAcad.GetBlocks(sBlockName, ref blockAttr, ref rsErr) == AppLink.WrenchAutoCADLink.ReturnCodes.Pass)
                        {
                            if (blockAttr == null || blockAttr.Length == 0)
                            {
                                if (roDsDocumentProperties != null && roDsDocumentProperties.Tables.Count > 0
                                    && roDsDocumentProperties.Tables[0].Rows.Count > 0 && roDsDocumentProperties.Tables[0].Rows[0]["TEMPLATE_ID"].ToString().Trim().Length > 0)
                                {
                                    // Convert.ToInt32 of the first row's FILE_ID runs before the
                                    // query, and the template's FILE_ID then replaces it. A blank
                                    // value throws here, and the catch returns -1.
                                    iTemplateFileId = Convert.ToInt32(roDsDocumentProperties.Tables[0].Rows[0]["FILE_ID"].ToString());
                                    sWfUser[0] = "*,SELECT DIF.FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX DIF INNER JOIN TEMPLATE_HDR TH  ON TH.FILE_ID=DIF.FILE_ID WHERE TEMPLATE_ID=" + Convert.ToInt64(roDsDocumentProperties.Tables[0].Rows[0]["TEMPLATE_ID"].ToString().Trim()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    iRetVal = oTools.GetData(oTools.Native, sWfUser, ref dtLoginDocument, ref sErr);
                                    if (iRetVal != -1)
                                    {
                                        if (dtLoginDocument != null && dtLoginDocument.Tables.Count > 0 && dtLoginDocument.Tables[0].Rows.Count > 0)
                                        {
                                            iTemplateFileId = Convert.ToInt32(dtLoginDocument.Tables[0].Rows[0]["FILE_ID"].ToString());
                                            sTemplateFilePath = dtLoginDocument.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                            sTemplateFilePath = oTools.RemoveIllegalCharacters_In_FileNames(sTemplateFilePath);
                                            string file = Path.Combine(Path.GetTempPath(), sTemplateFilePath);
                                            if (sAttFileFromDisk == string.Empty)
                                            {
                                                FileManager.FileManager oFileMgr = new FileManager.FileManager(ref oTools);
                                                if (oFileMgr.Copy(iTemplateFileId, file, ref rsErr, 0) < 1)
                                                    throw new Exception(rsErr);
                                            }
                                            else
                                                file = sAttFileFromDisk;

                                            if (lnSpace == 0)
                                            {
                                                if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.ModelSpace, ref sErr) != 1)
                                                    throw new Exception("ERROR : " + sErr);
                                            }
                                            else if (lnSpace == 1)
                                            {
                                                if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.PaperSpaces, ref sErr) != 1)
                                                    throw new Exception("ERROR : " + sErr);
                                            }
                                            else if (lnSpace == 2)
                                            {
                                                if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.AllPaperSpaces, ref sErr) != 1)
                                                    throw new Exception("ERROR : " + sErr);
                                            }
                                            else
                                            {
                                                if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.ActiveSpaceOnly, ref sErr) != 1)
                                                    throw new Exception("ERROR : " + sErr);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        int intRecords = 0;
                        // Custom rows follow the same steps as standard ones, with three
                        // differences: date-like values are reformatted, signature rows always go
                        // to InsertImage, and the template id is read from the custom table.
                        foreach (DataRow dr1 in roDsCustomDocumentProperties.Tables[0].Rows)
                        {
                            sBlockName = dr1["LOCATION"].ToString();
                            sContainerName = dr1["CONTAINER"].ToString();
                            sPropertyValue = dr1["VALUE"].ToString();
                            DateTime dtValue;
                            // DateTime.TryParse uses the current culture. A value that parses is
                            // rewritten in oTools.sLocalDateTimeFormat using en-US names.
                            if (DateTime.TryParse(sPropertyValue, out dtValue))
                            {
                                sPropertyValue = Convert.ToDateTime(sPropertyValue).ToString(oTools.sLocalDateTimeFormat.ToString(), System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                            }
                            bImageType = false;
                            if (dr1["SIGNATURE"].ToString() == "1")
                            {
                                // bImageType is set before the lookup. A signature row is
                                // therefore inserted as an image even when no file was found, and
                                // sPropertyValue then still holds the login text.
                                bImageType = true;
                                sWfUser[0] = "*,SELECT FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX INNER JOIN USER_MSTR ON FILE_INDEX.FILE_ID=USER_MSTR.SIGN_FILE_ID WHERE USER_MSTR.LOGIN_NAME= N'" + oTools.CompileSQL(sPropertyValue) + "'";
                                iRetVal = oTools.GetData(oTools.Native, sWfUser, ref dtLoginDocument, ref sErr);
                                if (iRetVal != -1)
                                {
                                    if (dtLoginDocument != null && dtLoginDocument.Tables.Count > 0 && dtLoginDocument.Tables[0].Rows.Count > 0)
                                    {
                                        if (dtLoginDocument.Tables[0].Rows[0]["FILE_ID"].ToString() != string.Empty)
                                            iAttachedFileId = Convert.ToInt32(dtLoginDocument.Tables[0].Rows[0]["FILE_ID"].ToString());
                                        sOriginalFileName = dtLoginDocument.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                        if (iAttachedFileId != -1)
                                        {
                                            sFilePath = Path.GetTempPath();
                                            if (!sFilePath[sFilePath.Length - 1].ToString().Equals(@"\"))
                                                sFilePath = sFilePath + @"\";
                                            sFilePath = sFilePath + DateTime.Now.ToString("dd MMM yyy HH tt ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + sOriginalFileName;
                                            iRetVal = Copy_File(iAttachedFileId, ref sFilePath, ref sErr);
                                            if (iRetVal == 1 && sFilePath != string.Empty)
                                                sPropertyValue = sFilePath;
                                        }
                                    }
                                }
                            }


                            if (oAcad.GetBlocks(sBlockName, ref blockAttr, ref rsErr) == AppLink.WrenchAutoCADLink.ReturnCodes.Pass)
                            {
                                if (blockAttr == null || blockAttr.Length == 0)
                                {
                                    // Same template lookup as above, but it reads TEMPLATE_ID from
                                    // the first custom property row.
                                    if (roDsCustomDocumentProperties != null && roDsCustomDocumentProperties.Tables.Count > 0
                                        && roDsCustomDocumentProperties.Tables[0].Rows.Count > 0 && roDsCustomDocumentProperties.Tables[0].Rows[0]["TEMPLATE_ID"].ToString().Trim().Length > 0)
                                    {
                                        sWfUser[0] = "*,SELECT DIF.FILE_ID,ORIGINAL_F_NAME FROM FILE_INDEX DIF INNER JOIN TEMPLATE_HDR TH  ON TH.FILE_ID=DIF.FILE_ID WHERE TEMPLATE_ID=" + Convert.ToInt64(roDsCustomDocumentProperties.Tables[0].Rows[0]["TEMPLATE_ID"].ToString().Trim()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        iRetVal = oTools.GetData(oTools.Native, sWfUser, ref dtLoginDocument, ref sErr);
                                        if (iRetVal != -1)
                                        {
                                            if (dtLoginDocument != null && dtLoginDocument.Tables.Count > 0 && dtLoginDocument.Tables[0].Rows.Count > 0)
                                            {
                                                iTemplateFileId = Convert.ToInt32(dtLoginDocument.Tables[0].Rows[0]["FILE_ID"].ToString());
                                                sTemplateFilePath = dtLoginDocument.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                                                sTemplateFilePath = oTools.RemoveIllegalCharacters_In_FileNames(sTemplateFilePath);
                                                string file = Path.Combine(Path.GetTempPath(), sTemplateFilePath);
                                                if (sAttFileFromDisk == string.Empty)
                                                {
                                                    FileManager.FileManager oFileMgr = new FileManager.FileManager(ref oTools);
                                                    if (oFileMgr.Copy(iTemplateFileId, file, ref rsErr, 0) < 1)
                                                        throw new Exception(rsErr);
                                                }
                                                else
                                                    file = sAttFileFromDisk;

                                                if (lnSpace == 0)
                                                {
                                                    if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.ModelSpace, ref sErr) != 1)
                                                        throw new Exception("ERROR : " + sErr);
                                                }
                                                else if (lnSpace == 1)
                                                {
                                                    if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.PaperSpaces, ref sErr) != 1)
                                                        throw new Exception("ERROR : " + sErr);
                                                }
                                                else if (lnSpace == 2)
                                                {
                                                    if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.AllPaperSpaces, ref sErr) != 1)
                                                        throw new Exception("ERROR : " + sErr);
                                                }
                                                else
                                                {
                                                    if (InsertTitleBlockToAutoCad(oAcad, viDocID, sFilePath, file, Enumerators.AcadSpaceType.ActiveSpaceOnly, ref sErr) != 1)
                                                        throw new Exception("ERROR : " + sErr);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Same text-or-image write as the standard rows, with the same failure
                            // handling.
                            if (!bImageType)
                            {
                                if (oAcad.SetAttributeValue(sBlockName, sContainerName, sPropertyValue, ref rsErr) != AppLink.WrenchAutoCADLink.ReturnCodes.Pass)
                                {
                                    iRetVal = -1;
                                    continue;
                                }
                            }
                            else
                            {
                                if (oAcad.InsertImage(sBlockName, sContainerName, sPropertyValue, ref rsErr) != AppLink.WrenchAutoCADLink.ReturnCodes.Pass)
                                {
                                    iRetVal = -1;
                                }
                            }
                        }
                        // Saves and closes the drawing after all rows; finally then repeats the
                        // close and quits AutoCAD.
                        oAcad.CloseDocument(AppLink.WrenchAutoCADLink.SaveMode.Save, ref rsErr);
                    }
                    else
                    {
                        iRetVal = -1;
                        // The text of message M_6038 from WMsg is placed before the link's error
                        // text.
                        rsErr = WMsg.MsgManager.GetMessage("M_6038") + rsErr;
                        return iRetVal;
                    }
                }
                else
                {
                    iRetVal = -1;
                    // Reached when AutoCAD did not start; the text of message M_5890 is placed
                    // before the link's error text.
                    rsErr = WMsg.MsgManager.GetMessage("M_5890") + rsErr;
                    return iRetVal;
                }
            }
            catch (Exception err)
            {
                // rsErr is replaced by the exception message, which drops any link error collected
                // earlier. ErrorLog is called with an empty method name.
                rsErr = err.Message;
                try
                {
                    oTools.ErrorLog(err.ToString(), err.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
                iRetVal = -1;
            }
            finally
            {
                // Runs after every path, including the early returns, so the drawing is saved and
                // closed and AutoCAD quits. rsErr is passed to both calls by reference.
                oAcad.CloseDocument(AppLink.WrenchAutoCADLink.SaveMode.Save, ref rsErr);
                oAcad.QuitApplication(ref rsErr);
                oAcad = null;
            }
            return iRetVal;
        }

        /// <summary>
        /// Inserts the template drawing at sTemplatePath as a block into the drawing open in oAcad,
        /// in the spaces that oAcadSpace names. It uses the insertion point, rotation and scale
        /// stored for iDocId. Returns 1 on success, or -1 when a value read or an insert fails,
        /// with rsErr set to the message and the error logged.
        /// </summary>
        public int InsertTitleBlockToAutoCad(AppLink.WrenchAutoCADLink oAcad, int iDocId, string sDocFilePath, string sTemplatePath, Enumerators.AcadSpaceType oAcadSpace, ref string rsErr)
        {
            int iRetVal = 0;

            string sRowErr = string.Empty;
            string[] sSQL = new string[1];
            DataSet ds = new DataSet();
            // These stay null, and rotation stays 0, when iDocId is not positive or no position
            // row exists. They are passed to InsertBlock as they are.
            double[] InsPos = null;
            double[] ScaleFactors = null;
            double rotation = 0;
            int ibackOrfront = -1;

            try
            {
                if (iDocId > 0)
                {
                    // Only the first BLOCK_INSERT_POSITION row for the document is used.
                    sSQL[0] = "*,SELECT INSERT_POINT_X, INSERT_POINT_Y, INSERT_POINT_Z, ROTATION_ANGLE, Scale_X, Scale_Y,  Scale_Z FROM BLOCK_INSERT_POSITION WHERE IDOC_ID = " + iDocId.ToString();
                    ibackOrfront = oTools.GetData(oTools.Native, sSQL, ref ds, ref sRowErr);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        InsPos = new double[3];
                        ScaleFactors = new double[3];
                        InsPos[0] = Convert.ToDouble(ds.Tables[0].Rows[0]["INSERT_POINT_X"].ToString());
                        InsPos[1] = Convert.ToDouble(ds.Tables[0].Rows[0]["INSERT_POINT_Y"].ToString());
                        InsPos[2] = Convert.ToDouble(ds.Tables[0].Rows[0]["INSERT_POINT_Z"].ToString());
                        rotation = Convert.ToDouble(ds.Tables[0].Rows[0]["ROTATION_ANGLE"].ToString());
                        ScaleFactors[0] = Convert.ToDouble(ds.Tables[0].Rows[0]["Scale_X"].ToString());
                        ScaleFactors[1] = Convert.ToDouble(ds.Tables[0].Rows[0]["Scale_Y"].ToString());
                        ScaleFactors[2] = Convert.ToDouble(ds.Tables[0].Rows[0]["Scale_Z"].ToString());
                    }
                }
                // The second InsertBlock argument is 0 or 1 as written in each case. ModelSpace
                // inserts once in model space. PaperSpaces inserts in model space, then in paper
                // space with 0 and with 1. AllPaperSpaces inserts in paper space with 0 only.
                // ActiveSpaceOnly inserts in model space, then in paper space with 0. A value that
                // matches no case inserts nothing and still returns 1.
                switch (oAcadSpace)
                {
                    case Enumerators.AcadSpaceType.ModelSpace:
                        if (oAcad.InsertBlock(WrenchAutoCADLink.AcadSpace.ModelSpace, 0, sTemplatePath, InsPos, ScaleFactors, rotation, string.Empty, ref sRowErr) != WrenchAutoCADLink.ReturnCodes.Pass)
                            throw new Exception("ERROR : " + sRowErr);
                        break;
                    // An insert that does not Pass throws, so the later inserts of this case are
                    // skipped while the earlier ones stay in the drawing.
                    case Enumerators.AcadSpaceType.PaperSpaces:
                        if (oAcad.InsertBlock(WrenchAutoCADLink.AcadSpace.ModelSpace, 0, sTemplatePath, InsPos, ScaleFactors, rotation, string.Empty, ref sRowErr) != WrenchAutoCADLink.ReturnCodes.Pass)
                            throw new Exception("ERROR : " + sRowErr);
                        if (oAcad.InsertBlock(WrenchAutoCADLink.AcadSpace.PaperSpace, 0, sTemplatePath, InsPos, ScaleFactors, rotation, string.Empty, ref sRowErr) != WrenchAutoCADLink.ReturnCodes.Pass)
                            throw new Exception("ERROR : " + sRowErr);
                        if (oAcad.InsertBlock(WrenchAutoCADLink.AcadSpace.PaperSpace, 1, sTemplatePath, InsPos, ScaleFactors, rotation, string.Empty, ref sRowErr) != WrenchAutoCADLink.ReturnCodes.Pass)
                            throw new Exception("ERROR : " + sRowErr);

                        break;
                    case Enumerators.AcadSpaceType.AllPaperSpaces:
                        if (oAcad.InsertBlock(WrenchAutoCADLink.AcadSpace.PaperSpace, 0, sTemplatePath, InsPos, ScaleFactors, rotation, string.Empty, ref sRowErr) != WrenchAutoCADLink.ReturnCodes.Pass)
                            throw new Exception("ERROR : " + sRowErr);
                        break;
                    case Enumerators.AcadSpaceType.ActiveSpaceOnly:
                        if (oAcad.InsertBlock(WrenchAutoCADLink.AcadSpace.ModelSpace, 0, sTemplatePath, InsPos, ScaleFactors, rotation, string.Empty, ref sRowErr) != WrenchAutoCADLink.ReturnCodes.Pass)
                            throw new Exception("ERROR : " + sRowErr);
                        if (oAcad.InsertBlock(WrenchAutoCADLink.AcadSpace.PaperSpace, 0, sTemplatePath, InsPos, ScaleFactors, rotation, string.Empty, ref sRowErr) != WrenchAutoCADLink.ReturnCodes.Pass)
                            throw new Exception("ERROR : " + sRowErr);
                        break;
                }

                // Replaces the GetData result code, so success returns 1 whatever code the
                // position query returned.
                ibackOrfront = 1;
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                ibackOrfront = -1;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "DocumentTools", "Utilities");
                }
                catch { }
            }
            // 1 on success, -1 after a logged failure.
            return ibackOrfront;
        }

        #endregion
    }
}
