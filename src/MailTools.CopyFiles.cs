/*
 * Copies the attachments of a mail from document storage into the local temp directory and returns
 * their local paths in a string array. CopyFilesLocally walks the ATTACHMENTS table of the mail
 * DataSet. Plain file rows are copied as PDFs. Main documents expand through their distribution
 * options into reference documents, transmittal attachments, associated files and the main file,
 * and other document types are copied according to their type. The per-kind copying is handed to
 * CopyRefDocToTempPath, CopyTransmittalToTempPath and CopyMainFileToTempPath. These share with the
 * caller the path array, a parallel int array and a counter passed by ref that marks the next free
 * slot, and they write their results into the class field iRet. Errors are logged through
 * oTools.ErrorLog, and the public methods report failure as -1 with the message in rsErr.
 */
using System;
using Shared;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Linq;


namespace Utilities
{
    /// <summary>
    /// Utility class for mail operations in WRENCH.
    /// </summary>
    public partial class MailTools
    {
        /// <summary>
        /// To switch Array. The switching takes place 
        /// to avoid a valid path being replaced by a null
        /// path.
        /// </summary>
        /// <param name="strAttPath">Path to be switched</param>
        private static String[] ConvertArray(string[] strAttPath)
        {
            // Works in two passes. The first pass counts the entries that are neither null nor
            // empty, so the result can be sized exactly. The second pass copies those entries in
            // their original order. For example, {"a.pdf", null, "", "b.pdf"} yields {"a.pdf",
            // "b.pdf"}. An input with no usable entry yields an empty array, and a null input
            // throws from the first foreach.
            int count = 0;
            foreach (string path in strAttPath)
            {
                if (path != null && path != "")
                {
                    count++;
                }
            }
            String[] result = new String[count];
            // Reset so that count now serves as the write index into result.
            count = 0;
            foreach (string path in strAttPath)
            {
                if (path != null && path != "")
                {
                    result[count] = path;
                    count++;
                }
            }
            return result;
        }
		
		
		
		
		/// <summary>
		/// Copy the associated file to the file path specified.
		/// </summary>
		/// <param name="viAssociatedDocumentID">Associated document ID</param>
		/// <param name="vsTargetFilePath">Target copy file name</param>
		/// <param name="rsErr">Error message if the file cannot be copied</param>
		/// <returns>1 if successfully copied else -1 on error</returns>
		public int Copy_Associated(int viAssociatedDocumentID, string vsTargetFilePath, ref string rsErr)
		{
			// The result is returned through iRetAsso. It stays -1 on every failure path and
			// becomes 1 only after FileManager.Copy reports a value of 1 or more.
			int retval = -1;
            int iRetAsso = -1;
			int iRetFile=0;
			string sTargetFile = "";
			
			
			string sAssProp="";
			string[] sQuery = new string[1];
			int iAssoDocID		= viAssociatedDocumentID;
			sTargetFile			= vsTargetFilePath;
			try
			{

                // A new FileManager is built on the shared oTools for each call. A Copy result
                // below 1 is turned into an exception carrying rsErr, so a reported failure and a
                // thrown error both end in the same catch block.
                FileManager.FileManager cFileManager = new FileManager.FileManager(ref oTools);
                iRetFile = cFileManager.Copy(iAssoDocID, sTargetFile, ref rsErr, 0);
			if(iRetFile < 1)
				throw(new Exception(rsErr));
			}
			catch(Exception exc)
			{
				// The exception text replaces rsErr, so the caller sees either the FileManager
				// message or the message of any other thrown error.
				rsErr = exc.Message;
                try
                {
                    // Logging sits in its own try so that a logging failure cannot hide the copy
                    // error. The entry is tagged with DocumentTools and Utilities as its source
                    // labels.
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", "DocumentTools", "Utilities");
                }
                catch (Exception e1)
                {
                }
				// Returns -1 here because iRetAsso has not yet been set to 1.
				return iRetAsso;
			}
			
			iRetAsso = 1;
			
			return iRetAsso;

		}




        /// <summary>
        /// Fills strAttPath with the local paths of every attachment copied for the mail in odsMail
        /// and returns 1. It returns -1 when odsMail has no ATTACHMENTS rows or when any step
        /// throws. When rows exist, strAttPath is replaced, not appended to: it starts as a
        /// one-slot array and is resized to iCtrAttacPath + 1 after each copy, so on success it
        /// holds the copied paths followed by one null slot. For example, two copied files give a
        /// length-3 array whose index 2 is null. On failure, rsErr holds the exception message and
        /// strAttPath keeps the paths added before the error.
        /// </summary>
        public int CopyFilesLocally(System.Data.DataSet odsMail, ref string[] strAttPath, ref string rsErr)
        {
            try
            {
                // iRet is a class field shared with the helpers. It is reset so that the method
                // returns -1 when the ATTACHMENTS check below fails.
                iRet = -1;
                int iCount = 0;
                string sOrginalFileName = "";
                int fileID = -1;
                int ctr = 0;
                int iCtrAttacPath = 0;
                System.Data.DataSet odsMissingFiles = new System.Data.DataSet();
                bool bDocorfileExists = false;
                DocumentTools oDocumentTools = new DocumentTools(ref oTools);
                int iDocORFile = 0;
                System.Data.DataSet oDataSet = new DataSet();
                // iMainDocRevNo is reset to -2 before each getFileNameStructure call. It is
                // overwritten only when an ORDER_ID or oDataSet value is read, so -2 reaches
                // getFileNameStructure when no such value exists.
                int iMainDocRevNo = -2;
                int iMainDocID = -1;
                string sSpecterFileName = string.Empty;
                int iOrderID = -1;
                // GetDocDetails fills oDataSet once per call. oDataSet is passed to every
                // getFileNameStructure call, and case "1" of the distribution switch also reads
                // its first table to build the structured name of the main file.
                GetDocDetails(ref oDataSet);

                // A DataSet that has tables but no ATTACHMENTS table makes Tables["ATTACHMENTS"]
                // return null. The Rows access then throws inside the try, and the catch returns
                // -1.
                if (odsMail != null && odsMail.Tables.Count > 0 && odsMail.Tables["ATTACHMENTS"].Rows.Count > 0)
                {

                    //This is the count starter, Assuming One main doc and no of rows + main attachments 
                    ctr = odsMail.Tables["ATTACHMENTS"].Rows.Count;
                    //Initiates the count to take care of all various specter attachments

                    if (odsMail.Tables["ATTACHMENTS"].Columns.Contains("DOC_OR_FILE"))
                        bDocorfileExists = true;

                    // First pass. ctr starts at the attachment row count. For each row that is not
                    // a plain file, ctr grows by the row count of the second table that
                    // Get_SpecterFileConfiguration returns; rows with DOC_OR_FILE 1 are skipped.
                    // For example, two rows whose configurations list 3 and 0 extra files leave
                    // ctr at 2 + 3 + 0 = 5.
                    foreach (DataRow odr in odsMail.Tables["ATTACHMENTS"].Rows)
                    {
                        iDocORFile = 0;
                        if (bDocorfileExists)
                        {
                            // An empty or unparsable DOC_OR_FILE leaves iDocORFile at 0, because
                            // TryParse writes 0 on failure. The row is then treated as a document
                            // rather than a plain file.
                            Int32.TryParse(odr["DOC_OR_FILE"].ToString(), out iDocORFile);
                            if (iDocORFile == 1)
                            {
                                continue;
                            }
                        }

                        // The versioned overload is used only when the VERSION_NO column exists
                        // and holds a value for this row. Otherwise the revision-only overload is
                        // called. In this pass a negative result is not checked.
                        if (odsMail.Tables["ATTACHMENTS"].Columns.Contains("VERSION_NO") && odr["VERSION_NO"] != DBNull.Value)
                        {
                            //Gets SPECTER FILE as well as ANO Configuration  with VERSION NO
                            iRet = oDocumentTools.Get_SpecterFileConfiguration(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), Convert.ToInt32((odr["INT_REV_NO"].ToString().Trim())), Convert.ToInt32(odr["VERSION_NO"].ToString().Trim()), ref odsMissingFiles, ref sErr);

                        }
                        else
                        {
                            //Gets SPECTER FILE as well as ANO Configuration 
                            iRet = oDocumentTools.Get_SpecterFileConfiguration(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), Convert.ToInt32((odr["INT_REV_NO"].ToString().Trim())), ref odsMissingFiles, ref sErr);

                        }

                        // odsMissingFiles is one DataSet passed by ref and reused for every row.
                        // This line therefore reads whatever the latest
                        // Get_SpecterFileConfiguration call left in it.
                        if (odsMissingFiles != null && odsMissingFiles.Tables.Count > 0 && odsMissingFiles.Tables[1].Rows.Count > 0)
                        {
                            ctr = ctr + odsMissingFiles.Tables[1].Rows.Count;
                        }
                    }

                    // Invariant from here on: iCtrAttacPath is the index of the next free slot.
                    // strAttPath and iAttpath are brought to length iCtrAttacPath + 1 after every
                    // copy attempt, so that slot always exists when a helper writes into it.
                    strAttPath = new string[1];
                    // iAttpath runs parallel to strAttPath. It is only handed to
                    // CheckDuplicationAndGenerateName through the helpers, and this method writes
                    // no values into it itself.
                    int[] iAttpath = new int[1];
                    iDocORFile = 0;

                    foreach (DataRow odr in odsMail.Tables["ATTACHMENTS"].Rows)
                    {

                        iDocORFile = 0;
                        // IDOC_ID and INT_REV_NO are required for every row. Convert.ToInt32
                        // throws on an empty or non-numeric value, including a DBNull rendered as
                        // an empty string, and that aborts the whole call with -1.
                        int iMainPdfDocID = Convert.ToInt32(odr["IDOC_ID"].ToString());
                        int iMainPdfDocVersionNo = Convert.ToInt32(odr["INT_REV_NO"].ToString());
                        // The PDF version number stays 0 when the VERSION_NO column is missing or
                        // does not parse. All three values feed
                        // Get_Attachments_Accessible_For_User below.
                        int iMainPdfDocPdfVersionNo = 0;
                        if (odsMail.Tables["ATTACHMENTS"].Columns.Contains("VERSION_NO"))
                            Int32.TryParse(odr["VERSION_NO"].ToString(), out iMainPdfDocPdfVersionNo);

                        if (bDocorfileExists)
                        {
                            Int32.TryParse(odr["DOC_OR_FILE"].ToString(), out iDocORFile);
                        }
                        // Plain file rows are copied as PDFs straight into the temp root, under
                        // the name that Get_FileDetails returns. Copy_File takes the path by ref,
                        // so it may change the stored path. A negative result from Copy_File
                        // aborts the call with rsErr as the message.
                        if (iDocORFile == 1)
                        {
                            iRet = oDocumentTools.Get_FileDetails(Convert.ToInt32(odr["IDOC_ID"].ToString()), Convert.ToInt32((odr["INT_REV_NO"].ToString())),
                                       ref sOrginalFileName, ref fileID, Shared.Enumerators.Document.DocumentType.PDF, bDocNoAsFileName, ref rsErr);

                            strAttPath[iCtrAttacPath] = System.IO.Path.GetTempPath() + sOrginalFileName;
                            iRet = oDocumentTools.Copy_File(Convert.ToInt32(odr["IDOC_ID"].ToString()), ref strAttPath[iCtrAttacPath], ref rsErr);
                            if (iRet < 0)
                            {
                                throw new Exception(rsErr);
                            }
                            // The slot is taken, so the counter moves on. The two resizes then
                            // restore the spare slot at the end of both arrays.
                            iCtrAttacPath++;
                            Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                            Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                        }
                        else
                        {
                            // Only main documents expand through distribution options. The specter
                            // configuration is fetched again here because odsMissingFiles still
                            // holds the result for the last row of the first pass, which is not
                            // necessarily this row.
                            if (oDocumentTools.GetDocumentType(Convert.ToInt32(odr["IDOC_ID"].ToString()), Shared.Enumerators.Document.DocumentType.Main) == Shared.Enumerators.Document.DocumentType.Main)
                            {

                                Int32 iDocID = 0;
                                Int32 iSpecterDisposition = 0;
                                Int32 iDistribution = 0;
                                DataTable odtDistributionOptions = null;
                                if (odsMail.Tables["ATTACHMENTS"].Columns.Contains("VERSION_NO") && odr["VERSION_NO"] != DBNull.Value )
                                {
                                    //Gets SPECTER FILE as well as ANO Configuration  with VERSION NO
                                    iRet = oDocumentTools.Get_SpecterFileConfiguration(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), Convert.ToInt32((odr["INT_REV_NO"].ToString().Trim())),Convert.ToInt32((odr["VERSION_NO"].ToString().Trim())), ref odsMissingFiles, ref sErr);

                                }
                                else
                                {
                                    //Gets SPECTER FILE as well as ANO Configuration 
                                    iRet = oDocumentTools.Get_SpecterFileConfiguration(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), Convert.ToInt32((odr["INT_REV_NO"].ToString().Trim())), ref odsMissingFiles, ref sErr);

                                }
                                // Unlike in the first pass, a negative result is fatal here. The
                                // text for code 2065018 is fetched through oTools.GetMessage and
                                // thrown, which ends the call with -1.
                                if (iRet < 0)
                                {
                                    iRet = -1;
                                    throw new Exception(oTools.GetMessage("Error in getting specter file ", 2065018, true));
                                }
                              
                                // Table 0 carries the disposition and the distribution option in
                                // its first row, and table 2 carries the per-document distribution
                                // options. When these tables are empty, the values stay 0 and null
                                // for this main document.
                                if (odsMissingFiles != null && odsMissingFiles.Tables.Count > 0)
                                {
                                    if (odsMissingFiles.Tables[0].Rows.Count > 0)
                                    {
                                        iSpecterDisposition = Convert.ToInt32(odsMissingFiles.Tables[0].Rows[0]["SPECTER_DISPOSITION"].ToString());
                                        iDistribution = Convert.ToInt32(odsMissingFiles.Tables[0].Rows[0]["DISTRIBUTION_OPTION"].ToString());
                                    }

                                    if (odsMissingFiles.Tables[2].Rows.Count > 0)
                                    {
                                        odtDistributionOptions = odsMissingFiles.Tables[2];
                                    }

                                    // Order of precedence for the option source: table 2 of the
                                    // configuration is the default, a project distribution value
                                    // of 1 clears it, and a non-null oDtDistributionOption field
                                    // replaces whatever was chosen. For example, with
                                    // iProjectDistribution set to 1 and no override table, no
                                    // options remain, and this block copies nothing for the
                                    // document.
                                    if(iProjectDistribution==1)
                                    {
                                        odtDistributionOptions = null;
                                    }

                                    if (oDtDistributionOption != null)
                                    {
                                        odtDistributionOptions = oDtDistributionOption;
                                    }

                                    // With no option rows, this block adds nothing for the row.
                                    // The type checks further below still run for it.
                                    if (odtDistributionOptions != null && odtDistributionOptions.Rows.Count > 0)
                                    {
                                        System.Data.DataSet ods_I = new System.Data.DataSet();
                                        string sAttahcments = string.Empty;

                                        // The list of file IDs the user may access is fetched once
                                        // per main document. Only cases "7" and "9" consult it.
                                        List<int> gatewayVisibleFileIds = oDocumentTools.Get_Attachments_Accessible_For_User(iMainPdfDocID, iMainPdfDocVersionNo, iMainPdfDocPdfVersionNo, ref sAttahcments);

                                        // Each option row selects a kind of content through its
                                        // DOC_TYPE string. A value that matches no case adds
                                        // nothing. NEED_REF_DOC must be numeric, because
                                        // Convert.ToInt32 throws otherwise.
                                        for (int iOpt = 0; iOpt < odtDistributionOptions.Rows.Count; iOpt++)
                                        {
                                            int iDocOrFile = Convert.ToInt32(odtDistributionOptions.Rows[iOpt]["NEED_REF_DOC"].ToString());
                                            switch (odtDistributionOptions.Rows[iOpt]["DOC_TYPE"].ToString())
                                            {
                                                case "-1":
                                                    {
                                                        // Reference documents of this IDOC_ID are returned
                                                        // for its current revision only: DOC_INFO holds one
                                                        // row per IDOC_ID and the join matches its INT_REV_NO.
                                                        string[] strQueryI =
                                                    {
                                                    "*,select REF_IDOC_ID,REF_INT_REV_NO,REF_VERSION_NO,ORDER_ID FROM  DOC_REF_DOC INNER JOIN DOC_INFO ON DOC_INFO.IDOC_ID = DOC_REF_DOC.IDOC_ID AND DOC_REF_DOC.DOC_INT_REV_NO = DOC_INFO.INT_REV_NO where DOC_INFO.IDOC_ID = " + Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()).ToString()
                                                
                                                };
                                                        // The query runs through oTools.GetData on the
                                                        // native connection. A negative result turns sErr
                                                        // into the thrown message with code 2065018.
                                                        iRet = oTools.GetData(oTools.Native, strQueryI, ref ods_I, ref sErr);
                                                        if (iRet < 0)
                                                        {
                                                            iRet = -1;
                                                            throw new Exception(oTools.GetMessage(sErr, 2065018, true));
                                                        }

                                                        if (ods_I != null && ods_I.Tables.Count > 0)
                                                        {
                                                            Int32 iRevNoI = 0;
                                                            // Each reference row yields one file. iDocID and
                                                            // iRevNoI come from the REF_ columns and must be
                                                            // numeric. The copy goes through
                                                            // CopyRefDocToTempPath, which advances iCtrAttacPath
                                                            // only on success, and the resize after it keeps the
                                                            // spare slot either way.
                                                            foreach (DataRow ODR3 in ods_I.Tables[0].Rows)
                                                            {
                                                                iMainDocRevNo = -2;
                                                                sSpecterFileName = string.Empty;
                                                                iDocID = Convert.ToInt32(ODR3["REF_IDOC_ID"].ToString());
                                                                iRevNoI = Convert.ToInt32(ODR3["REF_INT_REV_NO"].ToString());

                                                                // ORDER_ID replaces the -2 default only when it is
                                                                // not DBNull. A non-numeric ORDER_ID gives 0,
                                                                // because TryParse writes 0 on failure.
                                                                if (!(ODR3["ORDER_ID"] == DBNull.Value))
                                                                    Int32.TryParse(ODR3["ORDER_ID"].ToString(), out iMainDocRevNo);

                                                                // All query rows that share this REF_IDOC_ID are
                                                                // selected, so getFileNameStructure sees them
                                                                // together with oDataSet and the ORDER_ID value when
                                                                // it builds the file name.
                                                                sSpecterFileName = getFileNameStructure(ods_I.Tables[0].Select("REF_IDOC_ID=" + ODR3["REF_IDOC_ID"]?.ToString()), iDocID, iRevNoI, oDataSet, iMainDocRevNo);
                                                                CopyRefDocToTempPath(strAttPath, iAttpath, ref sOrginalFileName, ref iCtrAttacPath, oDocumentTools, iDocID, iRevNoI, Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), sSpecterFileName);
                                                                Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                                                Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);


                                                            }
                                                        }

                                                    }
                                                    break;
                                                // iCount is declared for the whole call. The
                                                // transmittal attachments of iTransId are therefore
                                                // queried and copied only for the first "18" option
                                                // met in any row. For example, two main documents
                                                // that each have an "18" option still copy the
                                                // transmittal files once.
                                                case "18":
                                                    iCount = iCount + 1;
                                                    if (iCount == 1)
                                                    {
                                                        string[] strQuery =
                                                    {
                                                    "*,select * from TRANSMITTAL_ATTACHMENT where trans_id = " + iTransId.ToString()  
                                                };
                                                        iRet = oTools.GetData(oTools.Native, strQuery, ref ods_I, ref sErr);
                                                        if (iRet < 0)
                                                        {
                                                            iRet = -1;
                                                            throw new Exception(oTools.GetMessage(sErr, 2065018, true));
                                                        }

                                                        if (ods_I != null && ods_I.Tables.Count > 0)
                                                        {
                                                            foreach (DataRow ODR3 in ods_I.Tables[0].Rows)
                                                            {
                                                                // FILE_ID is passed as the document ID.
                                                                // CopyTransmittalToTempPath looks up its file
                                                                // details as a PDF at revision 0.
                                                                iDocID = Convert.ToInt32(ODR3["FILE_ID"].ToString());
                                                                CopyTransmittalToTempPath(strAttPath, iAttpath, ref sOrginalFileName, ref iCtrAttacPath, oDocumentTools, iDocID);
                                                                Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                                                Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case "3":

                                                    // The -1 start value of iOrderID is overwritten by
                                                    // TryParse, which writes 0 when INT_REV_NO does not
                                                    // parse. Get_DocumentAttachments takes iOrderID by
                                                    // ref, so the value later passed to
                                                    // getFileNameStructure is whatever that call leaves
                                                    // in it. The mode argument differs per case: 10
                                                    // here, 11 for "5", 1 for "7", 4 for "8", 6 for "6"
                                                    // and 0 for "9".
                                                    iOrderID = -1;
                                                    Int32.TryParse(odr["INT_REV_NO"].ToString().Trim(), out iOrderID);
                                                    iRet = oDocumentTools.Get_DocumentAttachments(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), ref iOrderID, ref ods_I, 10, ref sErr);
                                                    if (iRet < 0)
                                                    {
                                                        iRet = -1;
                                                        throw new Exception(oTools.GetMessage(sErr, 2065018, true));
                                                    }
                                                    if (ods_I != null && ods_I.Tables.Count > 0)
                                                    {
                                                        foreach (DataRow ODR3 in ods_I.Tables[0].Rows)
                                                        {
                                                            iMainDocRevNo = -2;
                                                            sSpecterFileName = string.Empty;
                                                            // Same rule as for reference rows: DBNull keeps -2,
                                                            // and an unparsable value becomes 0.
                                                            if (!(ODR3["ORDER_ID"] == DBNull.Value))
                                                                Int32.TryParse(ODR3["ORDER_ID"].ToString(), out iMainDocRevNo);

                                                            int iMainDocId = Convert.ToInt32(ODR3["DOC_ID_ASSO"].ToString());
                                                            // Structured names are built only in cases "-1",
                                                            // "3", "5" and "1". Cases "7", "8", "6" and "9" call
                                                            // CopySpecterFileToTempPath without a structured
                                                            // name.
                                                            sSpecterFileName = getFileNameStructure(ods_I.Tables[0].Select("DOC_ID_ASSO=" + ODR3["DOC_ID_ASSO"]?.ToString()), iMainDocId, iOrderID, oDataSet, iMainDocRevNo);

                                                            CopySpecterFileToTempPath(strAttPath, iAttpath, ref sOrginalFileName, ref iCtrAttacPath, oDocumentTools, iMainDocId, sSpecterFileName);
                                                            Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                                            Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                                                        }
                                                    }

                                                    break;

                                                case "5":

                                                    iOrderID = -1;
                                                    Int32.TryParse(odr["INT_REV_NO"].ToString().Trim(), out iOrderID);
                                                    // Same flow as case "3", with mode 11 passed to
                                                    // Get_DocumentAttachments.
                                                    iRet = oDocumentTools.Get_DocumentAttachments(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), ref iOrderID, ref ods_I, 11, ref sErr);
                                                    if (iRet < 0)
                                                    {
                                                        iRet = -1;
                                                        throw new Exception(oTools.GetMessage(sErr, 2065018, true));
                                                    }
                                                    if (ods_I != null && ods_I.Tables.Count > 0)
                                                    {
                                                        foreach (DataRow ODR3 in ods_I.Tables[0].Rows)
                                                        {
                                                            iMainDocRevNo = -2;
                                                            sSpecterFileName = string.Empty;
                                                            if (!(ODR3["ORDER_ID"] == DBNull.Value))
                                                                Int32.TryParse(ODR3["ORDER_ID"].ToString(), out iMainDocRevNo);

                                                            int iMainDocId = Convert.ToInt32(ODR3["DOC_ID_ASSO"].ToString());
                                                            sSpecterFileName = getFileNameStructure(ods_I.Tables[0].Select("DOC_ID_ASSO=" + ODR3["DOC_ID_ASSO"]?.ToString()), iMainDocId, iOrderID, oDataSet, iMainDocRevNo);

                                                            CopySpecterFileToTempPath(strAttPath, iAttpath, ref sOrginalFileName, ref iCtrAttacPath, oDocumentTools, iMainDocId, sSpecterFileName);
                                                            Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                                            Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                                                        }
                                                    }

                                                    break;
                                                case "7":

                                                    iOrderID = -1;
                                                    Int32.TryParse(odr["INT_REV_NO"].ToString().Trim(), out iOrderID);
                                                    iRet = oDocumentTools.Get_DocumentAttachments(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), ref iOrderID, ref ods_I, 1, ref sErr);
                                                    if (iRet < 0)
                                                    {
                                                        iRet = -1;
                                                        throw new Exception(oTools.GetMessage(sErr, 2065018, true));
                                                    }
                                                    if (ods_I != null && ods_I.Tables.Count > 0)
                                                    {
                                                        foreach (DataRow ODR3 in ods_I.Tables[0].Rows)
                                                        {
                                                            int iMainDocId = Convert.ToInt32(ODR3["DOC_ID_ASSO"].ToString());
                                                            // Only attachments whose DOC_ID_ASSO appears in the
                                                            // accessible list are copied. Case "9" applies the
                                                            // same filter, and no other case does.
                                                            if (gatewayVisibleFileIds.Contains(iMainDocId))
                                                            {
                                                                CopySpecterFileToTempPath(strAttPath, iAttpath, ref sOrginalFileName, ref iCtrAttacPath, oDocumentTools, iMainDocId);
                                                                Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                                                Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                                                            }
                                                        }
                                                    }

                                                    break;
                                                case "8":
                                                    // This case runs only when the first configuration
                                                    // row gave a non-zero SPECTER_DISPOSITION.
                                                    // iSpecterDisposition starts at 0 for each main
                                                    // document, so a configuration without rows disables
                                                    // this case.
                                                    if (odr != null && iSpecterDisposition != 0)
                                                    {
                                                        Int32 iRevNo = -1;
                                                        Int32.TryParse(odr["INT_REV_NO"].ToString().Trim(), out iRevNo);
                                                        // With a VERSION_NO value, the versioned overload
                                                        // receives the revision by value. Otherwise iRevNo
                                                        // goes by ref; it holds INT_REV_NO, or 0 when that
                                                        // does not parse, since TryParse replaces the -1
                                                        // start value.
                                                        if (odsMail.Tables["ATTACHMENTS"].Columns.Contains("VERSION_NO") && odr["VERSION_NO"] != DBNull.Value)
                                                        {
                                                            iRet = oDocumentTools.Get_DocumentAttachments(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), Convert.ToInt32((odr["INT_REV_NO"].ToString().Trim())), Convert.ToInt32(odr["VERSION_NO"].ToString().Trim()), ref ods_I, 4, ref sErr);

                                                        }
                                                        else
                                                        {
                                                            iRet = oDocumentTools.Get_DocumentAttachments(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), ref iRevNo, ref ods_I, 4, ref sErr);
                                                        }

                                                        if (iRet < 0)
                                                        {
                                                            iRet = -1;
                                                            throw new Exception(oTools.GetMessage(sErr, 2065018, true));
                                                        }
                                                        if (ods_I != null && ods_I.Tables.Count > 0)
                                                        {
                                                            foreach (DataRow ODR3 in ods_I.Tables[0].Rows)
                                                            {
                                                                int iMainDocId = Convert.ToInt32(ODR3["DOC_ID_ASSO"].ToString());
                                                                CopySpecterFileToTempPath(strAttPath, iAttpath, ref sOrginalFileName, ref iCtrAttacPath, oDocumentTools, iMainDocId);
                                                                Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                                                Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case "6":
                                                    // Copies every attachment that mode 6 returns, with
                                                    // no access filter and no structured name.
                                                    iOrderID = -1;
                                                    Int32.TryParse(odr["INT_REV_NO"].ToString().Trim(), out iOrderID);

                                                    iRet = oDocumentTools.Get_DocumentAttachments(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), ref iOrderID, ref ods_I, 6, ref sErr);
                                                    if (iRet < 0)
                                                    {
                                                        iRet = -1;
                                                        throw new Exception(oTools.GetMessage(sErr, 2065018, true));
                                                    }
                                                    if (ods_I != null && ods_I.Tables.Count > 0)
                                                    {
                                                        foreach (DataRow ODR3 in ods_I.Tables[0].Rows)
                                                        {
                                                            int iMainDocId = Convert.ToInt32(ODR3["DOC_ID_ASSO"].ToString());
                                                            CopySpecterFileToTempPath(strAttPath, iAttpath, ref sOrginalFileName, ref iCtrAttacPath, oDocumentTools, iMainDocId);
                                                            Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                                            Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                                                        }
                                                    }
                                                    break;
                                                case "9":

                                                    iOrderID = -1;
                                                    Int32.TryParse(odr["INT_REV_NO"].ToString().Trim(), out iOrderID);
                                                    // Same as case "7", with mode 0. The accessible-ID
                                                    // filter applies here as well.
                                                    iRet = oDocumentTools.Get_DocumentAttachments(Convert.ToInt32(odr["IDOC_ID"].ToString().Trim()), ref iOrderID, ref ods_I, 0, ref sErr);
                                                    if (iRet < 0)
                                                    {
                                                        iRet = -1;
                                                        throw new Exception(oTools.GetMessage(sErr, 2065018, true));
                                                    }
                                                    if (ods_I != null && ods_I.Tables.Count > 0)
                                                    {
                                                        foreach (DataRow ODR3 in ods_I.Tables[0].Rows)
                                                        {
                                                            int iMainDocId = Convert.ToInt32(ODR3["DOC_ID_ASSO"].ToString());
                                                            if (gatewayVisibleFileIds.Contains(iMainDocId))
                                                            {
                                                                CopySpecterFileToTempPath(strAttPath, iAttpath, ref sOrginalFileName, ref iCtrAttacPath, oDocumentTools, iMainDocId);
                                                                Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                                                Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                                                            }
                                                        }
                                                    }

                                                    break;
                                                case "1":
                                                    // The defaults are -2 for the order value, 0 for the
                                                    // revision and -1 for the document ID, and each is
                                                    // replaced only when its source is present.
                                                    iMainDocRevNo = -2;
                                                    Int32 iRevNo2 = 0;
                                                    iMainDocID = -1;
                                                    sSpecterFileName = string.Empty;
                                                    if (odsMail != null && odsMail.Tables.Count > 0 && odsMail.Tables.Contains("ATTACHMENTS") && odsMail.Tables["ATTACHMENTS"].Rows.Count > 0)
                                                    {
                                                        // The structured name uses the IDOC_ID and
                                                        // INT_REV_NO of the first ATTACHMENTS row, not of
                                                        // the current row. CopyMainFileToTempPath below
                                                        // copies the current row odr, so the two match only
                                                        // when the main document is the first row.
                                                        Int32.TryParse(odsMail.Tables["ATTACHMENTS"].Rows[0]["IDOC_ID"].ToString(), out iMainDocID);
                                                        Int32.TryParse(odsMail.Tables["ATTACHMENTS"].Rows[0]["INT_REV_NO"].ToString(), out iRevNo2);
                                                    }

                                                    // The first IDOC_ID of oDataSet goes into
                                                    // iMainDocRevNo and is passed as the last argument
                                                    // of getFileNameStructure. It stays -2 when oDataSet
                                                    // has no rows and becomes 0 when the value does not
                                                    // parse.
                                                    if (oDataSet != null && oDataSet.Tables.Count > 0 && oDataSet.Tables[0].Rows.Count > 0)
                                                        Int32.TryParse(oDataSet.Tables[0].Rows[0]["IDOC_ID"].ToString(), out iMainDocRevNo);

                                                    if (oDataSet != null && oDataSet.Tables.Count > 0)
                                                        sSpecterFileName = getFileNameStructure(oDataSet.Tables[0].Select("IDOC_ID=" + iMainDocID.ToString()), iMainDocID, iRevNo2, oDataSet, iMainDocRevNo);

                                                    // CopyMainFileToTempPath rethrows after logging. A
                                                    // failed main file copy therefore ends the whole
                                                    // call with -1, unlike a failure in the reference or
                                                    // transmittal helpers.
                                                    CopyMainFileToTempPath(strAttPath, iAttpath, ref rsErr, ref sOrginalFileName, ref fileID, ref iCtrAttacPath, oDocumentTools, odr, sSpecterFileName);
                                                    Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                                    Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                            // This check and the transmittal check below run for every row that is
                            // not a plain file, including main documents after their options are
                            // processed. A non-main PDF document is copied by Copy_File into the
                            // temp root, in the same way as plain file rows.
                            if (oDocumentTools.GetDocumentType(Convert.ToInt32(odr["IDOC_ID"].ToString()), Shared.Enumerators.Document.DocumentType.Main) != Shared.Enumerators.Document.DocumentType.Main)
                            {
                                if (oDocumentTools.GetDocumentType(Convert.ToInt32(odr["IDOC_ID"].ToString()), Shared.Enumerators.Document.DocumentType.PDF) == Shared.Enumerators.Document.DocumentType.PDF)
                                {
                                    iRet = oDocumentTools.Get_FileDetails(Convert.ToInt32(odr["IDOC_ID"].ToString()), Convert.ToInt32((odr["INT_REV_NO"].ToString())),
                                        ref sOrginalFileName, ref fileID, Shared.Enumerators.Document.DocumentType.PDF, bDocNoAsFileName, ref rsErr);

                                    strAttPath[iCtrAttacPath] = System.IO.Path.GetTempPath() + sOrginalFileName;
                                    iRet = oDocumentTools.Copy_File(Convert.ToInt32(odr["IDOC_ID"].ToString()), ref strAttPath[iCtrAttacPath], ref rsErr);
                                    if (iRet < 0)
                                    {
                                        throw new Exception(rsErr);
                                    }
                                    iCtrAttacPath++;

                                    Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                    Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                                }
                            }
                            //File and Transmittal
                            if (oDocumentTools.GetDocumentType(Convert.ToInt32(odr["IDOC_ID"].ToString()), Shared.Enumerators.Document.DocumentType.TransmittalAttachment) == Shared.Enumerators.Document.DocumentType.TransmittalAttachment ||
                                oDocumentTools.GetDocumentType(Convert.ToInt32(odr["IDOC_ID"].ToString()), Shared.Enumerators.Document.DocumentType.TransmittalInstruction) == Shared.Enumerators.Document.DocumentType.TransmittalInstruction ||
                                oDocumentTools.GetDocumentType(Convert.ToInt32(odr["IDOC_ID"].ToString()), Shared.Enumerators.Document.DocumentType.ReviewerInstruction) == Shared.Enumerators.Document.DocumentType.ReviewerInstruction ||
                                oDocumentTools.GetDocumentType(Convert.ToInt32(odr["IDOC_ID"].ToString()), Shared.Enumerators.Document.DocumentType.Instruction) == Shared.Enumerators.Document.DocumentType.Instruction)
                            {
                                // Transmittal attachments, transmittal instructions, reviewer
                                // instructions and instructions are all looked up as
                                // TransmittalAttachment files. They are copied with
                                // DocumentTools.Copy_Associated, which is a different method from
                                // Copy_Associated in this class. GetDocumentType is called once
                                // for each type tested.
                                iRet = oDocumentTools.Get_FileDetails(Convert.ToInt32(odr["IDOC_ID"].ToString()), Convert.ToInt32((odr["INT_REV_NO"].ToString())),
                                    ref sOrginalFileName, ref fileID, Shared.Enumerators.Document.DocumentType.TransmittalAttachment, bDocNoAsFileName, ref rsErr);

                                // This copy targets the temp root directly. It skips the MAILTEMP
                                // rename and the CheckDuplicationAndGenerateName step that the
                                // helpers apply.
                                strAttPath[iCtrAttacPath] = System.IO.Path.GetTempPath() + "\\" + sOrginalFileName;
                                iRet = oDocumentTools.Copy_Associated(Convert.ToInt32(odr["IDOC_ID"].ToString()), strAttPath[iCtrAttacPath], ref rsErr);
                                if (iRet < 0)
                                {
                                    throw new Exception(rsErr);
                                }
                                iCtrAttacPath++;
                                Array.Resize<String>(ref strAttPath, iCtrAttacPath + 1);
                                Array.Resize<int>(ref iAttpath, iCtrAttacPath + 1);
                            }
                        }
                    }
                    // Reached only when every row was processed without an exception escaping.
                    // Failures swallowed inside CopyRefDocToTempPath and CopyTransmittalToTempPath
                    // do not change this result.
                    iRet = 1;
                }
                return iRet;
            }

            catch (Exception exc)
            {
                // rsErr receives the message of whatever aborted the loop. For failed queries,
                // that is the GetMessage text.
                rsErr = exc.Message;

                try
                {
                    // Logging failures are ignored so that the -1 result still reaches the caller.
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", "MailTools", "Utilities");
                }
                catch (Exception e1)
                {
                }

                iRet = -1;
                return iRet;
            }
        }

        /// <summary>
        /// Copies one reference document file into the temp directory and advances ctr on success.
        /// The file is resolved through Get_FileDetails as a ReferenceDoc of iMainDocID, and a file
        /// ID found that way must pass CanCopyFileToLocalServer. Any exception is logged and not
        /// rethrown. The caller then continues with ctr unchanged, so the next copy writes into the
        /// same slot of strAttPath.
        /// </summary>
        private void CopyRefDocToTempPath(string[] strAttPath, int[] iAttpath, ref string sOrginalFileName, ref int ctr, DocumentTools odTools, int iSpecterID, int iRevNO, int iMainDocID, string sStructuredFileName = "")
        {
            try
            {

                int specterFileID = 0;
                string oOriginalFile = string.Empty;
                // Get_FileDetails writes its error text into oOriginalFile, which is then reused
                // as the message buffer for CanCopyFileToLocalServer. A file ID of 0 skips that
                // check, and the copy below is attempted with ID 0.
                iRet = odTools.Get_FileDetails(iSpecterID, iRevNO, ref sOrginalFileName, ref specterFileID, Shared.Enumerators.Document.DocumentType.ReferenceDoc, bDocNoAsFileName, ref oOriginalFile, iMainDocID);
                if (specterFileID > 0)
                {
                    iRet = oTools.CanCopyFileToLocalServer(specterFileID, ref oOriginalFile);
                    // Any result other than 1 counts as refusal, and the text the check left in
                    // oOriginalFile becomes the exception message.
                    if (!(iRet == 1))
                    {
                        throw (new System.Exception(oOriginalFile));
                    }
                }
                // Directory.CreateDirectory also creates missing parent directories, so one call
                // covers both a missing WRENCHTEMP and a missing MAILTEMP.
                if (!Directory.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP"))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP");
                }
                else
                    if (!Directory.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP"))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP");
                }
                // A non-empty structured name from getFileNameStructure replaces the stored file
                // name before the collision check.
                if (sStructuredFileName != string.Empty && sStructuredFileName.Length > 0)
                    sOrginalFileName = sStructuredFileName;
                // When the name is already taken in MAILTEMP, a counter is inserted before the
                // extension, starting at 1 and counting up to the first free name. For example,
                // with Spec.pdf and Spec(1).pdf present, the name becomes Spec(2).pdf.
                if (File.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName))
                {
                    //To rename the existing file
                    string sTempFilePath = string.Empty;
                    string sItemFilePath = string.Empty;
                    string sRenamedFilePath = string.Empty;
                    sTempFilePath = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName);
                    sItemFilePath = System.IO.Path.GetExtension(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName);
                    int iTempCounter = 1;
                    Boolean bAvailablePathExist = false;
                    while (bAvailablePathExist != true)
                    {
                        sRenamedFilePath = sTempFilePath + "(" + iTempCounter.ToString() + ")" + sItemFilePath;
                        if (File.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sRenamedFilePath))
                        {
                            iTempCounter++;
                        }
                        else
                        {
                            bAvailablePathExist = true;
                        }
                    }
                    sOrginalFileName = sRenamedFilePath;
                }
                // The MAILTEMP path is stored in the slot first. CheckDuplicationAndGenerateName
                // then receives the whole array, the parallel ints and the name by ref, and
                // whatever name it leaves is used from here on.
                strAttPath[ctr] = System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName;
                CheckDuplicationAndGenerateName(ref strAttPath, ref iAttpath, ref sOrginalFileName);
                // The final target is the temp root rather than MAILTEMP. The copy itself goes
                // through Copy_Associated in this class, using the resolved file ID, and it
                // reports errors into the shared sErr field.
                strAttPath[ctr] = System.IO.Path.GetTempPath() + sOrginalFileName;
                iRet = Copy_Associated(specterFileID, strAttPath[ctr], ref sErr);
                if (iRet < 0)
                {
                    throw new Exception(sErr);
                }
                // ctr is the caller's iCtrAttacPath, passed by ref. It moves only after
                // Copy_Associated returns 1.
                ctr = ctr + 1;
            }
            catch (Exception exc)
            {

                // Errors end here without a rethrow. CopyFilesLocally keeps going and still
                // returns 1 when nothing else fails.
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", "MailTools", "Utilities");
                }
                catch (Exception e1)
                {
                }
            }
        }

        /// <summary>
        /// Copies one transmittal attachment file into the temp directory. It follows the same
        /// steps as CopyRefDocToTempPath but uses no structured name. File details are looked up as
        /// a PDF at revision 0. The copy is made by the document ID iSpecterID, while the file ID
        /// found only feeds the CanCopyFileToLocalServer check. Exceptions are logged and
        /// swallowed, leaving ctr unchanged.
        /// </summary>
        private void CopyTransmittalToTempPath(string[] strAttPath, int[] iAttpath, ref string sOrginalFileName, ref int ctr, DocumentTools odTools, int iSpecterID)
        {
            try
            {
                int specterFileID = 0;
                string oOriginalFile = string.Empty;
                iRet = odTools.Get_FileDetails(iSpecterID, 0, ref sOrginalFileName, ref specterFileID, Shared.Enumerators.Document.DocumentType.PDF, bDocNoAsFileName, ref oOriginalFile);
                if (specterFileID > 0)
                {
                    iRet = oTools.CanCopyFileToLocalServer(specterFileID, ref oOriginalFile);
                    if (!(iRet == 1))
                    {
                        throw (new System.Exception(oOriginalFile));
                    }
                }
                // As in the reference helper, one CreateDirectory call builds whichever of
                // WRENCHTEMP and MAILTEMP is missing.
                if (!Directory.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP"))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP");
                }
                else
                    if (!Directory.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP"))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP");
                }
                // Same collision rename as in the reference helper: Name.ext becomes Name(1).ext,
                // Name(2).ext and so on, until a free name is found in MAILTEMP.
                if (File.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName))
                {
                    //To rename the existing file
                    string sTempFilePath = string.Empty;
                    string sItemFilePath = string.Empty;
                    string sRenamedFilePath = string.Empty;
                    sTempFilePath = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName);
                    sItemFilePath = System.IO.Path.GetExtension(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName);
                    int iTempCounter = 1;
                    Boolean bAvailablePathExist = false;
                    while (bAvailablePathExist != true)
                    {
                        sRenamedFilePath = sTempFilePath + "(" + iTempCounter.ToString() + ")" + sItemFilePath;
                        if (File.Exists(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sRenamedFilePath))
                        {
                            iTempCounter++;
                        }
                        else
                        {
                            bAvailablePathExist = true;
                        }
                    }
                    sOrginalFileName = sRenamedFilePath;
                }
                // The MAILTEMP path is placed in the slot before CheckDuplicationAndGenerateName
                // runs. The final copy then targets the temp root under the name that call left.
                strAttPath[ctr] = System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName;
                CheckDuplicationAndGenerateName(ref strAttPath, ref iAttpath, ref sOrginalFileName);
                strAttPath[ctr] = System.IO.Path.GetTempPath() + sOrginalFileName;
                iRet = Copy_Associated(iSpecterID, strAttPath[ctr], ref sErr);
                if (iRet < 0)
                {
                    throw new Exception(sErr);
                }
                // Advances the caller's counter only after a successful copy.
                ctr = ctr + 1;
            }
            catch (Exception exc)
            {

                // Logged and swallowed, so a failed transmittal file does not stop the remaining
                // rows.
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", "MailTools", "Utilities");
                }
                catch (Exception e1)
                {
                }
            }
        }

        /// <summary>
        /// Copies the main document of odr into MAILTEMP. Unlike the other helpers, the final path
        /// stays inside MAILTEMP, and a failure is logged and passed on, so the caller returns -1
        /// with the error in rsErr.
        /// </summary>
        private void CopyMainFileToTempPath(string[] strAttPath, int[] iAttach, ref string rsErr, ref string sOrginalFileName, ref int FileID, ref int ctr, DocumentTools odTools, DataRow odr, string sStrcucturedFileName)
        {
            // Unlike the other two helpers, this one has Get_FileDetails report into rsErr. That
            // message, or the one from the permission check, becomes the caller's error text.
            try
            {
                iRet = odTools.Get_FileDetails(Convert.ToInt32(odr["IDOC_ID"].ToString()), Convert.ToInt32((odr["INT_REV_NO"].ToString())),
                        ref sOrginalFileName, ref FileID, Shared.Enumerators.Document.DocumentType.Main, bDocNoAsFileName, ref rsErr);

                // A file ID of 0 or less skips the permission check, and the copy below still
                // runs.
                if (FileID > 0)
                {
                    iRet = oTools.CanCopyFileToLocalServer(FileID, ref rsErr);
                    if (!(iRet == 1))
                    {
                        throw (new System.Exception(rsErr));
                    }
                }
                // Same directory setup as in the other helpers. CreateDirectory builds both levels
                // when WRENCHTEMP is missing.
                if (!Directory.Exists((System.IO.Path.GetTempPath() + "WRENCHTEMP")))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP");
                }
                else
                    if (!Directory.Exists((System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP")))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP");
                }
                // No MAILTEMP collision rename is done here. Only CheckDuplicationAndGenerateName
                // can change the name after the structured name is applied.
                if (sStrcucturedFileName != string.Empty && sStrcucturedFileName.Length > 0)
                    sOrginalFileName = sStrcucturedFileName;
                strAttPath[ctr] = System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName;
                CheckDuplicationAndGenerateName(ref strAttPath, ref iAttach, ref sOrginalFileName);
                // The slot is rewritten with the name that CheckDuplicationAndGenerateName may
                // have changed.
                strAttPath[ctr] = System.IO.Path.GetTempPath() + "WRENCHTEMP\\MAILTEMP\\" + sOrginalFileName;
                // Copy_MainDocument copies by the IDOC_ID and INT_REV_NO of odr. The revision of
                // the current row decides the content, while the structured name may come from the
                // first ATTACHMENTS row.
                iRet = odTools.Copy_MainDocument(Convert.ToInt32(odr["IDOC_ID"].ToString()), Convert.ToInt32((odr["INT_REV_NO"].ToString())), strAttPath[ctr], ref rsErr);
                if (iRet < 0)
                {
                    throw new Exception(rsErr);
                }

                // ctr advances only after a successful copy.
                ctr = ctr + 1;
            }

            catch (Exception exc)
            {

                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", "MailTools", "Utilities");
                }
                catch (Exception e1)
                {
                }
                // The bare throw keeps the original stack trace for the catch in CopyFilesLocally,
                // which sets rsErr to the message and returns -1.
                throw;
            }
        }

    }
}
