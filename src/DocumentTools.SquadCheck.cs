/*
 * These methods resolve checkout and copy-out folders from database configuration, create a
 * squad-check document from a local file and attach it to an existing document, generate the next
 * sequential document number for an order, clear files' read-only attributes in a folder tree, and
 * report whether a document is checked out. The two path validators each send several queries in
 * one GetData call and read result table N as the answer to query N. Add_AssociatedForSquardCheck
 * checks the input row and the file, then calls Get_DocumentDetails and GetSquardCheckDocNo to
 * build a new document's number and description. It then adds the document, uploads and registers
 * the file, creates the association and writes the new ids back into the caller's DataSet. The
 * methods report success as 1 or an eReturnCode value and failure as -1 with an error string, and
 * the path methods return their results through ref parameters.
 */
using System;
using System.IO;
using System.Globalization;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Shared;
using WBizLogics;

namespace Utilities
{
	/// <summary>
	/// Generic utility functions for Document module.
	/// </summary>
	public partial class DocumentTools
	{
		#region "public methods"


        /// <summary>
        /// 25-May-2010, common mechanism for Checkout path
        /// Validate PATH For Check Out in DocInfo,If No.. then Validate in ProjMst
        /// </summary>
        /// <param name="iProjectId"></param>
        /// <param name="iDoc_id"></param>
        /// <param name="iRevNo"></param>
        /// <param name="bCanChangePath"></param>
        /// <param name="sPath"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int ValidateCommonCheckoutPath(int iGenoKey, int iProjectID, ref bool bCanChangePath, ref bool bCanDeletePath, ref string sPath, ref string sErr, int iDoc_id = -1, int iRevNo = -1, string sFileName = "")
        {
            // oDs receives all five result sets from the single GetData call below, and table N is
            // read as the result of query N.
            DataSet oDs = new DataSet();
            DataRow[] oDataRowCollection = null;
            string[] sSQL = new string[5];
            string sTmp = string.Empty;
            int iIsOverridePath = -1;

            int iRetVal = -1;
            string sPopulateOriginalAssociatedFolder = string.Empty;

            try
            {
                // Query 0 returns a row only when the common checkout path is enabled for this
                // genealogy key, so a non-empty table 0 later acts as the on/off switch for
                // project configuration.
                sSQL[0] = "*,SELECT ENABLE_COMMN_CHKOUT_PATH FROM DP_LEVEL_DOC WHERE GENO_KEY=" + iGenoKey + " AND ENABLE_COMMN_CHKOUT_PATH=1";
                // Query 1 loads every project's checkout path row for this genealogy key; it is
                // filtered in memory by project ID further down, with PROJECT_ID -2 as the
                // fallback row.
                sSQL[1] = "*,SELECT GENO_KEY,CHKOUT_PATH,PROJECT_ID,IS_OVERRIDE_PATH FROM DOC_CHECKOUT_PATH_CONFIG WHERE  GENO_KEY=" + iGenoKey;
                // Query 2 reads the current user's own default checkout path; the login name is
                // passed through CompileSQL before it is placed inside the N'...' literal.
                sSQL[2] = "*, Select DEFAULT_CHECK_OUT_PATH, COMMON_XREF_LOCATION From USER_MSTR Where LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";

                //Populate sPath if FileLinking Allowed To Associated Link File The File Loacted
                sSQL[3] = "*,SELECT  SOURCE_LOCATION ,ORIGINAL_F_NAME, DLT.ALLOW_LINKING FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID " +
                            "LEFT JOIN DOC_LINK_TYPES DLT ON DLT.EXTENSION = FI.FILE_TYPE WHERE DI.IDOC_ID = " + iDoc_id;

                // Query 4 looks for a stored link file location for sFileName among the links of
                // document iDoc_id at revision iRevNo; with the default arguments of -1 and "" it
                // searches for document -1.
                sSQL[4] = " *,SELECT TOP 1 DILL.LINK_FILE_LOCATION FROM " +
                            " DOC_INFO_LINKS_LOCATIONS DILL" +
                            " INNER JOIN DOC_INFO_LINKS DIL " +
                            " ON DILL.IDOC_ID=DIL.IDOC_ID AND DILL.INT_REV_NO=DIL.INT_REV_NO " +
                            " WHERE X_IDOC_ID = " + iDoc_id + " AND X_INT_REV_NO=" + iRevNo+
                            " AND DILL.LINK_FILE_LOCATION <>'' AND LINK_FILE_NAME= N'" + oTools.CompileSQL(sFileName) + "'";

                // The exception carries the caller's sErr text; it is caught below, logged, and
                // the method returns -1 with sPath cleared.
                if (oTools.GetData(oTools.Native, sSQL, ref oDs, ref sTmp) < 0)
                    throw new Exception(sErr);

                //Populate From User Msters For Auto Popualting It That Path Is Available

                if (oDs != null && oDs.Tables.Count > 2 && oDs.Tables[2].Rows.Count > 0)
                {
                    // The user's default path wins over all other sources: if it exists or can be
                    // created, the method returns 1 at once with bCanChangePath true and never
                    // looks at the project configuration.
                    sPath = oDs.Tables[2].Rows[0]["DEFAULT_CHECK_OUT_PATH"].ToString();

                    if (!Directory.Exists(sPath))
                    {
                        // A failed create is ignored on purpose; the Exists check that follows
                        // decides whether the user path is usable.
                        try
                        {
                            Directory.CreateDirectory(sPath);
                        }
                        catch { }
                    }

                    if (!Directory.Exists(sPath))
                    {
                        // The unusable user path is cleared so that the project configuration or
                        // an associated folder can supply one. This whole fallback search runs
                        // only when the user has a USER_MSTR row, because it sits inside the table
                        // 2 check.
                        sPath = string.Empty;
                        //User Checks out Original Document

                        if (oDs != null && oDs.Tables.Count > 4 && oDs.Tables[4].Rows.Count > 0)
                        {
                            sPopulateOriginalAssociatedFolder = oDs.Tables[4].Rows[0]["LINK_FILE_LOCATION"].ToString();                         
                        }

                        // This if has no braces and guards the whole next block: the document's
                        // SOURCE_LOCATION is used only when no link location was found or the
                        // directory part of that location does not exist. A link location whose
                        // directory exists is kept as the candidate.
                        if(sPopulateOriginalAssociatedFolder.Length <= 0 || !Directory.Exists(Path.GetDirectoryName(sPopulateOriginalAssociatedFolder.Trim())))
                        if (oDs != null && oDs.Tables.Count > 3 && oDs.Tables[3].Rows.Count > 0)
                        {
                            // SOURCE_LOCATION is used only when the file type's ALLOW_LINKING
                            // value is the text "1" and the location is non-empty, so a missing
                            // DOC_LINK_TYPES row from the left join disables it.
                            if (oDs.Tables[3].Rows[0]["ALLOW_LINKING"].ToString().Equals("1"))
                            {
                                if (oDs.Tables[3].Rows[0]["SOURCE_LOCATION"] != DBNull.Value && oDs.Tables[3].Rows[0]["SOURCE_LOCATION"].ToString().Length > 0)
                                {
                                    sPopulateOriginalAssociatedFolder = oDs.Tables[3].Rows[0]["SOURCE_LOCATION"].ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        // A usable user default path always leaves the user free to change it.
                        bCanChangePath = true;
                        return 1;
                    }
                }

                //Check whether Project wise Override settings configud/Updated;If yes.. use the same..
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    if (oDs != null && oDs.Tables.Count > 1 && oDs.Tables[1].Rows.Count > 0)
                    {
                        // The project's own row is preferred; only when no row for iProjectID has
                        // a non-empty path does the code fall back to the PROJECT_ID -2 row.
                        oDataRowCollection = oDs.Tables[1].Select("PROJECT_ID=" + iProjectID + " AND( CHKOUT_PATH IS NOT NULL AND CHKOUT_PATH<>'')");
                        if (oDataRowCollection.Length > 0)
                        {
                            sPath = oDataRowCollection[0]["CHKOUT_PATH"].ToString();
                            // int.TryParse sets iIsOverridePath to 0 when the column is empty or
                            // not a number, which later locks the path just as an explicit 0 does.
                            int.TryParse(oDataRowCollection[0]["IS_OVERRIDE_PATH"].ToString(), out iIsOverridePath);
                        }
                        else
                        {
                            // If table 1 has rows but neither filter matches, sPath keeps the
                            // value it had at this point, which may be the caller's input when
                            // table 2 was empty.
                            oDataRowCollection = oDs.Tables[1].Select("PROJECT_ID= '-2' AND( CHKOUT_PATH IS NOT NULL OR CHKOUT_PATH<>'')");
                            if (oDataRowCollection.Length > 0)
                            {
                                sPath = oDataRowCollection[0]["CHKOUT_PATH"].ToString();
                                int.TryParse(oDataRowCollection[0]["IS_OVERRIDE_PATH"].ToString(), out iIsOverridePath);
                            }
                        }

                    }
                    else
                        sPath = string.Empty;
                }
                else
                    sPath = string.Empty;

                // An associated link or source folder is used only when the configuration gave no
                // path.
                if (sPath.Length <= 0 && sPopulateOriginalAssociatedFolder.Length > 0)
                    sPath = sPopulateOriginalAssociatedFolder;

                if (sPath.Length > 0)
                {
                    // Example: a config row with IS_OVERRIDE_PATH 0 gives the fixed path and
                    // bCanChangePath false. A value of 1, or no matching row so the variable stays
                    // -1, gives bCanChangePath true.
                    if (iIsOverridePath == 0)
                        bCanChangePath = false;
                    else
                        bCanChangePath = true;
                    iRetVal = 1;
                }
                else
                {
                    // An empty path still counts as success: the caller gets 1, an empty sPath and
                    // bCanChangePath false.
                    bCanChangePath = false;
                    iRetVal = 1;
                }
                return iRetVal;
            }
            catch (Exception ex)
            {
                // The message goes only into the local sTmp, so sErr keeps whatever the caller
                // passed in.
                iRetVal = -1;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "DocumentTools", " Utilities");
                }
                catch { }
                sTmp = ex.Message;
                sPath = string.Empty;
                return iRetVal;
            }
            finally
            {
                // This cleanup also runs after the early return for a usable user default path.
                oDs = null;
                sSQL = null;
                oDataRowCollection = null;
            }
        }


		/// <summary>
		/// 25-May-2010, common mechanism for Copyout path
		/// </summary>
		/// <param name="iProjectId"></param>
		/// <param name="bCanChangePath"></param>
		/// <param name="sPath"></param>
		/// <param name="sErr"></param>
		/// <returns></returns>
		public int ValidateCommonCopyOutPath(int iGenoKey, int iProjectID, ref bool bCanChangePath, ref string sPath, ref string sErr)
		{
			DataSet	oDs	=	new DataSet();
			DataRow[] oDataRowCollection = null;
			string[] sSQL	=	new string[5];
			string sTmp		= string.Empty;
			int iIsOverridePath	= -1;

			int iRetVal = -1;

			try
			{
                // This method uses the same result-table layout as the checkout method but sends
                // only three queries: the enable flag, per-project copy-out paths and the user's
                // default copy-out path. There are no link or source-folder lookups.
                sSQL[0] = "*,SELECT ENABLE_COMMN_COPYOUT_PATH FROM DP_LEVEL_DOC WHERE GENO_KEY=" + iGenoKey + " AND ENABLE_COMMN_COPYOUT_PATH=1";
                sSQL[1] = "*,SELECT GENO_KEY, COPYOUT_PATH, PROJECT_ID, IS_OVERRIDE_PATH  from DOC_COPYOUT_PATH_CONFIG WHERE  GENO_KEY=" + iGenoKey;
                sSQL[2] = "*, Select DEFAULT_COPY_OUT_PATH , COMMON_XREF_LOCATION From USER_MSTR Where LOGIN_NAME = N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                   


				if ( oTools.GetData(oTools.Native, sSQL, ref oDs, ref sTmp) < 0 )
					throw new Exception(sErr);

				//Check whether Project wise Override settings configud/Updated;If yes.. use the same..
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    if (oDs != null && oDs.Tables.Count > 1 && oDs.Tables[1].Rows.Count > 0)
                    {
                        // The project's own row with a non-empty path is preferred, with the
                        // PROJECT_ID -2 row as the fallback; a non-numeric IS_OVERRIDE_PATH parses
                        // to 0.
                        oDataRowCollection = oDs.Tables[1].Select("PROJECT_ID=" + iProjectID + " AND( COPYOUT_PATH IS NOT NULL AND COPYOUT_PATH<>'')");
                        if (oDataRowCollection.Length > 0)
                        {
                            sPath = oDataRowCollection[0]["COPYOUT_PATH"].ToString();
                            int.TryParse(oDataRowCollection[0]["IS_OVERRIDE_PATH"].ToString(), out iIsOverridePath);
                        }
                        else
                        {
                            oDataRowCollection = oDs.Tables[1].Select("PROJECT_ID= '-2' AND( COPYOUT_PATH IS NOT NULL OR COPYOUT_PATH<>'')");
                            if (oDataRowCollection.Length > 0)
                            {
                                sPath = oDataRowCollection[0]["COPYOUT_PATH"].ToString();
                                int.TryParse(oDataRowCollection[0]["IS_OVERRIDE_PATH"].ToString(), out iIsOverridePath);
                            }
                        }
                    }
                    else
                        sPath = string.Empty;
                }
                else
                    sPath = string.Empty;
						

				// Example: a config path with IS_OVERRIDE_PATH 1 is replaced by the user's
				// DEFAULT_COPY_OUT_PATH when that is non-empty, and the user may change it. Any
				// other override value keeps the configured path fixed and requires that the
				// folder exist.
				if (sPath.Length > 0)
				{
					if (iIsOverridePath == 1)
					{
						bCanChangePath	= true;
                        if (oDs != null && oDs.Tables.Count > 2 && oDs.Tables[2].Rows.Count > 0)
                        {
                            // ToString on a DBNull column gives an empty string, so a null user
                            // default leaves the configured path in place.
                            if (oDs.Tables[2].Rows[0]["DEFAULT_COPY_OUT_PATH"].ToString() != null && oDs.Tables[2].Rows[0]["DEFAULT_COPY_OUT_PATH"].ToString() != "")
                                sPath = oDs.Tables[2].Rows[0]["DEFAULT_COPY_OUT_PATH"].ToString();
                        }
					}
					else
					{
						bCanChangePath	= false;
						// A fixed path that does not exist throws with message M_17297; the catch
						// returns -1 and copies the message into sErr.
						if (!Directory.Exists( sPath ))					
							throw new Exception(WMsg.MsgManager.GetMessage ("M_17297"));
					}

					iRetVal	= 1;
				}
				else
				{
                    // With no configured path, the user's default copy-out path is used if
                    // present. The result is still 1 and changeable even when no path is found at
                    // all.
                    if (oDs != null && oDs.Tables.Count > 2 && oDs.Tables[2].Rows.Count > 0)
                    {
                        if (oDs.Tables[2].Rows[0]["DEFAULT_COPY_OUT_PATH"].ToString() != null && oDs.Tables[2].Rows[0]["DEFAULT_COPY_OUT_PATH"].ToString() != "")
                            sPath = oDs.Tables[2].Rows[0]["DEFAULT_COPY_OUT_PATH"].ToString();
                    }
					bCanChangePath  =   true;
					iRetVal         =   1;
				}

				
				
				

				

				return iRetVal;
			}
			catch (Exception ex)
			{
				iRetVal			= -1;
				try
				{
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", "DocumentTools", " Utilities");
				}
				catch{}
				sTmp			= ex.Message;
				// Unlike the checkout method, the exception message is returned to the caller
				// through sErr.
				sErr			= ex.Message;
				sPath			= string.Empty;
				return iRetVal;
			}
			finally
			{
                oDs = null;
                sSQL = null;
                oDataRowCollection = null;
			}
		}

		/// <summary>
		/// Adds a Document for the given local file, for use in squard check reporting.
		/// The content will be uploaded and the new document associated.
		/// </summary>
		/// <param name="vsAssociatedFilePath">local full path to file</param>
		/// <param name="roDs">ds with structure and data required to add an asso ment as per values iOrderId and associationtype</param>
		/// <param name="rsErr">error message</param>
		/// <returns>1 Success, -1 failure</returns>
		public int Add_AssociatedForSquardCheck(string vsAssociatedFilePath, ref DataSet roDs, ref string rsErr)
		{
			// iRetVal holds the results of intermediate calls, while iTmp is what the method
			// returns. iTmp stays -1 on every failure and becomes 1 only on full success or when
			// the user cancels the file dialog.
			int iRetVal = -1;
			int iTmp = -1;
			int iDocIdAssMent = 0;
			string sASSOVerNo = "0";
			int iASSOVerNo = 0;
			int iAssoType = 0;
			int iDocId = 0;
			int iRevNo = 0;
			int iThisUser = 0;
            int intRunId = 0;
            int intRountingId = 0;
            int intSubRountingId = 0;
			int iOrderId = -1;

			bool bIsPhysicalFileAvailable = false;
			string strFileNameAss = "";
			string sSQL = string.Empty;
			string sDate = "";
			string strAssMentPurpose = string.Empty;
            string[] arrRec = new string[1];
            string[] sSQLLink = new string[1];
            FileStream objfile = null;

			// Each failed check fills rsErr with a message and numeric code through
			// oTools.GetMessage and falls through to return -1. Row 0 of table 0 is the only row
			// read from roDs.
			if (roDs == null)
			{
				rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020101, true);
			}
			else if (roDs.Tables.Count == 0)
			{
				rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020102, true);
			}
			else if (roDs.Tables[0].Rows.Count == 0)
			{
				rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6991"), 2020103, true);
			}
			else if (roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString().Equals(""))
			{
				rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5393"), 2020104, true);
			}
			else
			{
				// Convert.ToInt32 runs outside any try block here, so a non-numeric
				// ASSOCIATION_TYPE or LINK_OBJECT_ID throws to the caller instead of returning -1.
				iOrderId = Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
				if (roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString().Equals(""))
				{
					rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6372"), 2020105, true);
				}
				else if (Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString()) == 0)
				{
					rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6373"), 2020106, true);
				}
				else if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Equals(""))
				{
					rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6375"), 2020107, true);
				}
				else
				{
					// open file
					if (vsAssociatedFilePath.Trim().Equals(""))
					{
						// get a file to open
						System.Windows.Forms.OpenFileDialog oFileDlg = new System.Windows.Forms.OpenFileDialog();
						// With no path supplied, the user picks a single existing file; cancelling
						// returns 1 without adding anything.
						oFileDlg.RestoreDirectory = true;
						oFileDlg.CheckFileExists = true;
						oFileDlg.Multiselect = false;
						if (oFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
						{
							// user canceled
							iTmp = 1;
							goto SkipAndReturn;
						}
						vsAssociatedFilePath = oFileDlg.FileName;
					}
					// A missing file, a name longer than 200 characters or a zero-length file each
					// return -1 with rsErr set.
					if (!File.Exists(vsAssociatedFilePath))
					{
						rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6996"), 2020108, true);
					}
					else
					{
                        //we are dealing with a single file here, not multiple files
                        strFileNameAss = Path.GetFileName(vsAssociatedFilePath);
						//file names longer than 200 characters are not allowed
						if (strFileNameAss.Length > 200)
						{
							// We have to raise an error here.
							rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3832"), 702023, true);
						}
						else
						{
							//chk is there a valid file present, check on size
							try
							{
								// The file is opened only to read its length and is closed again
								// before any upload.
								objfile = File.OpenRead(vsAssociatedFilePath);
							}
							catch (Exception e)
							{
								rsErr = WMsg.MsgManager.GetMessage("M_5845");
								try
								{
									oTools.ErrorLog(e.ToString(), e.Message, "DocumentTools ", "", "Document");
								}
								catch
								{ }
								goto SkipAndReturn;
							}
							if (objfile.Length == 0)
							{
								//The file size is zero
								rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4562"), 702023, true);
								objfile.Close();
								goto SkipAndReturn;
							}
							objfile.Close();

                            //Create Document, if required.

                            iRetVal = oTools.GetDate(ref sDate, ref rsErr);
                            // This GetDate check and the date parsing below run outside the inner
                            // try, so a failure here throws to the caller. The date is reformatted
                            // as year/month/day with a 24-hour time in en-US format and is later
                            // written to CREATED_ON and LAST_EDITED_ON.
                            if (iRetVal != eReturnCode.Success)
                            {
                                throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));

                            }
                            sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));

							try
							{
								int iThisFileId = -1;

                                FileManager.FileManager objFileManager = new FileManager.FileManager(ref oTools);

                                //docassociations
                                iAssoType = Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
                                // DBNull revision, run and routing values become 0 so that the
                                // association row always gets a number.
                                sASSOVerNo = roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"] == DBNull.Value ? "0" : roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"].ToString();
								iASSOVerNo = (roDs.Tables[0].Rows[0]["ASSO_VER_NO"] == DBNull.Value) ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSO_VER_NO"].ToString());
								iDocId = Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString());

                                iRevNo = roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"] == DBNull.Value ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_INT_REV_NO"].ToString());
								strAssMentPurpose = (roDs.Tables[0].Rows[0]["ASSOC_PURPOSE"].ToString() == string.Empty) ? strAssMentPurpose : roDs.Tables[0].Rows[0]["ASSOC_PURPOSE"].ToString();
                               

								DataSet oDdDetailsDs = new DataSet();

                                iThisUser = (roDs.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"] == DBNull.Value) ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_VER_NO"].ToString());
                                intRunId = (roDs.Tables[0].Rows[0]["RUN_ID"] == DBNull.Value) ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["RUN_ID"].ToString());
                                intRountingId = (roDs.Tables[0].Rows[0]["ROUTING_ID"] == DBNull.Value) ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["ROUTING_ID"].ToString());
                                intSubRountingId = (roDs.Tables[0].Rows[0]["ROUTING_SUB_ID"] == DBNull.Value) ? 0 : Convert.ToInt32(roDs.Tables[0].Rows[0]["ROUTING_SUB_ID"].ToString());

								// A non-null ORIGINAL_F_NAME in roDs replaces the local file name
								// as the attachment's FILE_NAME and file type source.
								strFileNameAss = (roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"] == DBNull.Value) ? strFileNameAss : roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

								string strDocNumber = string.Empty;
                                string strDocDescription = string.Empty;
								string assoExtWithOutDot = ".TXT";
								string strExternalRev = string.Empty;
								int iRev = -1;

								DataSet oDocDetails = new DataSet();

								// The main document's details supply ORDER_NO as the prefix for
								// the new document number, as well as the sheet, revision series,
								// order and genealogy values copied below.
								iRetVal = Get_DocumentDetails(iDocId, ref oDdDetailsDs, ref rsErr, false);
								if (iRetVal != eReturnCode.Success)
									throw new Exception(rsErr);

								if (oDdDetailsDs != null && oDdDetailsDs.Tables.Count > 0 && oDdDetailsDs.Tables[0].Rows.Count > 0)
								{
									// When the details come back empty, the document number stays
									// empty, but the revision-series query below still reads row
									// 0. That throws, the catch below handles it, and the method
									// returns -1.
									iRetVal = GetSquardCheckDocNo(oDdDetailsDs.Tables[0].Rows[0]["ORDER_NO"].ToString(), ref strDocNumber, ref strDocDescription, ref rsErr);
									if (iRetVal != eReturnCode.Success)
										throw new Exception(rsErr);
								}

								assoExtWithOutDot = Path.GetExtension(strFileNameAss).ToUpper().Trim();

								// Ordering by INTERNAL_REV_NO and taking TOP 1 picks the series'
								// lowest internal revision. That value becomes REV_NO_INDEX for
								// the new document, or stays -1 if the series has no rows.
								arrRec[0] = "*, SELECT TOP 1 INTERNAL_REV_NO,EXTERNAL_REV_NO from REV_SERIES_DTL_MSTR " +
											" WHERE REV_SERIES_ID = " + Convert.ToInt32(oDdDetailsDs.Tables[0].Rows[0]["REV_SERIES_ID"].ToString()) +
											" ORDER BY INTERNAL_REV_NO ";


								DataSet oDSRevSeries = new DataSet();
								iRetVal = oTools.GetData(oTools.Native, arrRec, ref oDSRevSeries, ref rsErr);
								if (iRetVal != eReturnCode.Success)
									throw new Exception(rsErr);


								if (oDSRevSeries != null && oDSRevSeries.Tables.Count > 0 && oDSRevSeries.Tables[0].Rows.Count > 0)
								{
									strExternalRev = oDSRevSeries.Tables[0].Rows[0]["EXTERNAL_REV_NO"].ToString();
									iRev = Convert.ToInt32(oDSRevSeries.Tables[0].Rows[0]["INTERNAL_REV_NO"].ToString());
								}

								Nucleus_GateWay.cDocument oDCC_GateWayObj = new Nucleus_GateWay.cDocument(ref oTools);

								string strErr = string.Empty;

								DataSet oADDmInputDs = new DataSet();
								DataRow oDRow = null;

                                int iGenoKey = -1, iOrderID = -1, iOrderSheetCount = -1, iSheetSize = -1, iRevSeriesId = -1;
                                // TryParse leaves 0 for an empty or non-numeric ORDER_ID or
                                // GENO_KEY.
                                int.TryParse(oDdDetailsDs.Tables[0].Rows[0]["ORDER_ID"].ToString(), out iOrderID);
                                int.TryParse(oDdDetailsDs.Tables[0].Rows[0]["GENO_KEY"].ToString(), out iGenoKey);

								if (oDCC_GateWayObj.GetSchema_Document(Shared.NucleusEnumerators.Document.Operations.ADD, ref oADDmInputDs, ref strErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
								{
									throw new Exception(strErr);
								}

                            int iProjectIDForCommonGenealogy = -1;
                            int iTmpTypeForSquardCheck = 3;//comm check
                            DocumentTools objDocTools =new DocumentTools(ref oTools);
                            // When this call yields a positive value, that value replaces iGenoKey
                            // for both the new document row and the file upload below.
                            objDocTools.GetSquadCheckCommGenealogy(iGenoKey, ref  iProjectIDForCommonGenealogy);
                            if (iProjectIDForCommonGenealogy > 0)
                            {
                                iGenoKey = iProjectIDForCommonGenealogy;
                            }

								// A single INPUT_MAIN row is built in the schema returned for the
								// ADD operation and tagged with PROCESS_ID 1.
								oDRow = oADDmInputDs.Tables["INPUT_MAIN"].NewRow();
								oDRow["PROCESS_ID"] = 1;
								
								oDRow["DOC_TYPE"] = iTmpTypeForSquardCheck;
                               
								oDRow["GENO_KEY"] = iGenoKey;
								oDRow["DOC_NO"] = strDocNumber;
								oDRow["DOC_DESCRIPTION"] = strDocDescription;
								
								oDRow["SHEET_NO"] = oDdDetailsDs.Tables[0].Rows[0]["SHEET_NO"].ToString();
                                // NO_OF_SHEETS, SHEET_SIZE and REV_SERIES_ID are set only when the
                                // source value is non-empty; otherwise the columns keep the
                                // schema's defaults.
                                if (oDdDetailsDs.Tables[0].Rows[0]["NO_OF_SHEETS"].ToString().Length > 0)
                                {
                                    int.TryParse(oDdDetailsDs.Tables[0].Rows[0]["NO_OF_SHEETS"].ToString(), out iOrderSheetCount);
                                    oDRow["NO_OF_SHEETS"] = iOrderSheetCount;
                                }

                                if (oDdDetailsDs.Tables[0].Rows[0]["SHEET_SIZE"].ToString().Length > 0)
                                {
                                    int.TryParse(oDdDetailsDs.Tables[0].Rows[0]["SHEET_SIZE"].ToString(), out iSheetSize);
                                    oDRow["SHEET_SIZE"] = iSheetSize;
                                }
                                if (oDdDetailsDs.Tables[0].Rows[0]["REV_SERIES_ID"].ToString().Length > 0)
                                {
                                    int.TryParse(oDdDetailsDs.Tables[0].Rows[0]["REV_SERIES_ID"].ToString(), out iRevSeriesId);
                                    oDRow["REV_SERIES_ID"] = iRevSeriesId;
                                }
                                oDRow["ORDER_ID"] = iOrderID;
                                oDRow["REV_NO_INDEX"] = iRev;
								oDRow["FILE_COMPOSITION"] = 0; // Single File

                                if (vsAssociatedFilePath.Length == 0)
                                {
                                    //to say Don't look for file buddy!!
                                    oDRow["IS_PHYSICAL_FILE_AVAILABLE"] = 0;
                                }

								oADDmInputDs.Tables["INPUT_MAIN"].Rows.Add(oDRow);
								oADDmInputDs.AcceptChanges();




								// The document must be added before the upload and association
								// steps, because FILE_ID is read back from this same input row
								// after the call.
								if (oDCC_GateWayObj.AddDocument(ref oADDmInputDs, ref strErr, false, true) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
								{
									throw new Exception(strErr);
								}

								int iResetDoc = -1;
								string strInternalName = string.Empty;
								string strFileServerAddress = string.Empty;
                                Nucleus_GateWay.cFileManager objGateManager = new Nucleus_GateWay.cFileManager(ref oTools);

                                // The upload uses the possibly replaced genealogy key. A result
                                // below 1 returns -1 directly, with rsErr taken from
                                // strFileServerAddress.
                                if (objGateManager.UploadFile(vsAssociatedFilePath, ref strInternalName, ref iResetDoc, ref strFileServerAddress, iGenoKey) < 1)
                                {
                                    rsErr = strFileServerAddress.ToString();
                                    return -1;
                                }

								// TryParse leaves 0 in iThisFileId if AddDocument did not fill
								// FILE_ID.
								int.TryParse(oADDmInputDs.Tables["INPUT_MAIN"].Rows[0]["FILE_ID"].ToString(), out iThisFileId);


								// Associate

								string strOriginalFileName = string.Empty;
								string strAssoFileExtWithOutDot = string.Empty;
								// GetOriginalFileName splits the local path; the extension placed
								// in strAssoFileExtWithOutDot is the file type passed to
								// ManageFile.
								GetOriginalFileName(vsAssociatedFilePath, out strOriginalFileName, out strAssoFileExtWithOutDot, out assoExtWithOutDot);


                                // ManageFile ties the uploaded internal name and reset flag to the
                                // new file id; on failure the method returns -1 with rsErr set.
                                if (oDCC_GateWayObj.ManageFile(ref iThisFileId, Path.GetFileName(vsAssociatedFilePath), strInternalName, 
                                    vsAssociatedFilePath, iResetDoc, ref strErr ,
                                    strAssoFileExtWithOutDot, Shared.NucleusEnumerators.Document.DocumentType.NORMAL, -1) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
								{
									rsErr = strErr.ToString();
									return -1;
								}


								DataSet oASSOmInputDs = new DataSet();
								DataRow oASSODRow = null;

								if (oDCC_GateWayObj.GetSchemaAddAssoDocument(ref oASSOmInputDs, ref strErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
								{
									throw new Exception(strErr);
								}


								// The association input has one INPUT_MAIN row naming the main
								// document and revision, and one INPUT_DOC_ATTACHMENTS row
								// describing the new file; both share PROCESS_ID 1.
								oASSODRow = oASSOmInputDs.Tables["INPUT_MAIN"].NewRow();
								oASSODRow["PROCESS_ID"] = 1;
								oASSODRow["MAIN_DOC_ID"] = iDocId;
								oASSODRow["MAIN_DOC_REV_NO"] = iRevNo;
								oASSOmInputDs.Tables["INPUT_MAIN"].Rows.Add(oASSODRow);
								oASSOmInputDs.AcceptChanges();

								oASSODRow = oASSOmInputDs.Tables["INPUT_DOC_ATTACHMENTS"].NewRow();
								oASSODRow["PROCESS_ID"] = 1;
								oASSODRow["ASSO_TYPE"] = iAssoType;
								oASSODRow["SHARE_TYPE"] = oTools.GetDefaultCommentShareType(iAssoType);
								oASSODRow["FILE_NAME"] = strFileNameAss;
								// These values are reset and recomputed from strFileNameAss, so
								// FILE_TYPE follows the recorded file name rather than the local
								// path and is empty when that name is empty.
								strOriginalFileName = string.Empty;
								assoExtWithOutDot = string.Empty;
								if (strFileNameAss.Length > 0)
								{
									string strExt = string.Empty;
									string strOrgFileName = string.Empty;
									GetOriginalFileName(strFileNameAss, out strOriginalFileName, out assoExtWithOutDot, out strOrgFileName);
								}
								oASSODRow["FILE_TYPE"] = assoExtWithOutDot;
								oASSODRow["FILE_ID"] = iThisFileId;
								oASSODRow["DESCRIPTION"] = strDocDescription;
								oASSODRow["ASSO_PURPOSE"] = strAssMentPurpose;

                                oASSODRow["RUN_ID"] = intRunId;
                                oASSODRow["ROUTING_ID"] = intRountingId;
                                oASSODRow["ROUTING_SUB_ID"] = intSubRountingId;


								oASSOmInputDs.Tables["INPUT_DOC_ATTACHMENTS"].Rows.Add(oASSODRow);
								oASSOmInputDs.AcceptChanges();


								if (oDCC_GateWayObj.AddAssoDocument(ref oASSOmInputDs, ref strErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
								{
									throw new Exception(strErr);
								}

								
								// The new associated document id and association id are read back
								// from the attachment row after AddAssoDocument.
								int.TryParse(oASSOmInputDs.Tables["INPUT_DOC_ATTACHMENTS"].Rows[0]["DOC_ID_ASSO"].ToString(), out iDocIdAssMent);
								int  iAssoID = oTools.ConvertToInt(oASSOmInputDs.Tables["INPUT_DOC_ATTACHMENTS"].Rows[0]["ASSO_ID"].ToString());

                           
                               
                                // Only ASSO_ID is added when missing; the other columns written
                                // below must already exist in roDs, or the assignment throws and
                                // the method returns -1.
                                if (!roDs.Tables[0].Columns.Contains("ASSO_ID"))
                                {
                                    roDs.Tables[0].Columns.Add("ASSO_ID",typeof(int));
                                }

								roDs.Tables[0].Rows[0]["DOC_ID_ASSO"] = iDocIdAssMent;
								roDs.Tables[0].Rows[0]["ASSO_ID"] = iAssoID;
								roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"] = strFileNameAss;
								roDs.Tables[0].Rows[0]["FILE_ID"] = iThisFileId;
								roDs.Tables[0].Rows[0]["CREATED_BY"] = oTools.LoginName;
								roDs.Tables[0].Rows[0]["CREATED_ON"] = Convert.ToDateTime(sDate);
								roDs.Tables[0].Rows[0]["LAST_EDITED_BY"] = oTools.LoginName;
								roDs.Tables[0].Rows[0]["LAST_EDITED_ON"] = Convert.ToDateTime(sDate);

								// AcceptChanges marks the written values as unchanged in the
								// caller's DataSet.
								roDs.AcceptChanges();

								string strRaiseReplicationReqMessage = string.Empty;
								string strioasso_id = string.Empty;
								// A LINK_OBJECT_TYPE of "12" raises replication by file id alone;
								// any other type raises it through the main document id.
								if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("12"))
								{
                                    iRetVal = objFileManager.RaiseReplicationRequestWithoutProjectRef(iThisFileId, vsAssociatedFilePath, ref strioasso_id);
								}
								else
								{
                                    iRetVal = objFileManager.CheckAndRaiseReplicationRequest(iDocId, iThisFileId, true, false, vsAssociatedFilePath, -1, ref strioasso_id);
								}

								// A replication result of -1 makes the method return -1 even
								// though the document and the association have already been
								// created.
								if (iRetVal == -1)
								{
									goto SkipAndReturn;
								}


							}
							catch (Exception ex)
							{
								rsErr = ex.Message;
								try
								{
                                    oTools.ErrorLog(ex.ToString(), ex.Message, "", "DocumentTools", "Utilities");
								}
								catch
								{ }
								goto SkipAndReturn;
							}
							// This is reached only after upload, association, write-back and
							// replication have all succeeded.
							iTmp = 1;
						}

					}
				}
			}
		SkipAndReturn:
			return iTmp;
		}

        /// <summary>
        /// Add Doc_no 
        /// 'search for  (+SO+)-ISC-n'
        /// </summary>
        /// <param name="sOrderNo">Coresponding Associted Order No</param>
        /// <param name="sAssoDocNumber">New Assocated Doc No</param>
        /// <param name="sAssoDocDescription">New Assocated Desed</param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int GetSquardCheckDocNo(string sOrderNo, ref string sAssoDocNumber, ref string sAssoDocDescription, ref string rsErr)
        {
            int iTmp = -1;
            string[] arrRec = new string[1];
            DataSet oDocDetailList = new DataSet();
            int iLastCount = 0;
            string sDate = string.Empty;
            try
            {
                // The query takes every existing DOC_NO of the form order-ISC-n whose suffix is
                // numeric and returns the largest n plus 1, or 1 when there are none. Example: for
                // order A1 with A1-ISC-1 and A1-ISC-4 present, it returns 5.
                arrRec[0] = "* , SELECT isnull(max(isnull(cast(SUBSTRING(doc_no,LEN( N'" + oTools.CompileSQL(sOrderNo) + "-ISC-' )+1,LEN(doc_no)) as  INT ),0)),0)+1 as Doc  FROM DOC_INFO  WHERE DOC_NO LIKE  N'" + oTools.CompileSQL(sOrderNo) + "-ISC-%' and  ISNUMERIC(SUBSTRING(doc_no,LEN(  N'" + oTools.CompileSQL(sOrderNo) + "-ISC-')+1,LEN(doc_no)) )=1 ";

                // A query failure returns -1 with message M_5948 and leaves both output strings
                // unchanged.
                iTmp = oTools.GetData(oTools.Native, arrRec, ref oDocDetailList, ref rsErr);
                if (iTmp != eReturnCode.Success)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_5948");
                    return -1;
                }

                // A failed server date only shows a message box; processing continues and the
                // description then holds whatever sDate contains unformatted.
                iTmp = oTools.GetDate(ref sDate, ref rsErr);

                if (iTmp != eReturnCode.Success)
                {

                    MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // The date is shown as day-month name-year with a 12-hour clock and AM/PM, in
                    // en-US form.
                    sDate = Convert.ToDateTime(sDate).ToString("dd-MMM-yyyy hh:mm tt", CultureInfo.CreateSpecificCulture("en-US"));
                }

                if (oDocDetailList != null && oDocDetailList.Tables.Count > 0 && oDocDetailList.Tables[0].Rows.Count > 0)
                {

                    iLastCount = Convert.ToInt32(oDocDetailList.Tables[0].Rows[0]["Doc"].ToString());
                    // Example: order A1 with next value 5 gives document number A1-ISC-5, and the
                    // description names the logged-in user and the formatted date.
                    sAssoDocNumber = sOrderNo + "-ISC-" + iLastCount;
                    sAssoDocDescription = "Attached by " + oTools.LoginName + " on " + sDate;
                    return 1;
                }
                else
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_5948");
                    return -1;
                }
            }
            catch
            {
                // Any exception, including a non-numeric Doc value, is reported with the same
                // message M_5948.
                rsErr = WMsg.MsgManager.GetMessage("M_5948");
                return -1;
            }
        }


        /// <summary>
        /// Change Attributes for Hidden/ ReadOnly etc for the files under sFolderPath
        /// </summary>
        /// <param name="sFolderPath"></param>
        /// <param name="oAttribute"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int ChangeFileAttributes(string sFolderPath, FileAttributes oAttribute, ref string sErr)
        {
            int iRetVal = -1;
            try
            {
                // A missing folder throws, and the catch turns that into -1 with sErr set to the
                // exception message.
                if (!Directory.Exists(sFolderPath))
                    throw new ApplicationException("Specified Directory/Folder does not exists.");

                DirectoryInfo oDirectoryInfo = new DirectoryInfo(sFolderPath);

                // SearchOption.AllDirectories collects files from every subfolder, not just the
                // top level.
                FileInfo[] FilesInformation = oDirectoryInfo.GetFiles("*.*", SearchOption.AllDirectories);

                if (FilesInformation != null && FilesInformation.Length != 0)
                {
                    // Only files that are currently read-only are changed. File.SetAttributes
                    // replaces each file's whole attribute set with oAttribute, so passing
                    // FileAttributes.Normal clears read-only along with every other flag.
                    var query11 = from x in FilesInformation
                                  where x.IsReadOnly
                                  select x.FullName;

                    if (query11 != null)
                    {
                        foreach (string sFileName in query11)
                        {
                            File.SetAttributes(sFileName.ToString(), oAttribute);
                        }
                    }
                }
                // An empty folder tree still returns 1.
                iRetVal = 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
            }
            return iRetVal;
        }
        
		/// <summary>
		///  -1   - failed to check
		///	 0   - Already Checkedout
		///	 1   - sucess
		/// </summary>
		/// <param name="idocId"></param>
		/// <returns></returns>
		public	int ValidateDocAlreadyCheckout(int idocId,ref string sErr)
		{
			int	iRetVal			= -1;
			int iIsCheckOut		= -1;
            int iUploadStatus   = -1;
			string[] sSQL		= null;
			DataSet oDs			= null;
			sErr				= string.Empty;

			try
			{
                
				sSQL				= new string[1];
				// The left join on COUT_BY supplies the checkout user's name and login when the
				// file is checked out.
				sSQL[0]				= "*,SELECT IS_CHECKEDOUT,USER_NAME,USER_MSTR.LOGIN_NAME,FI.UPLOAD_STATUS FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON DI.FILE_ID = FI.FILE_ID LEFT JOIN USER_MSTR ON FI.COUT_BY= USER_MSTR.LOGIN_NAME WHERE IDOC_ID="+idocId;

				// The return code is ignored; a failed or empty query leaves oDs without rows, so
				// the method returns -1 and sErr holds whatever GetData wrote.
				oTools.GetData(oTools.Native,sSQL,ref oDs, ref sErr);
				if(oDs!=null && oDs.Tables.Count>0 && oDs.Tables[0].Rows.Count>0 )
				{

					// Checked out returns 0 with a message naming the login when USER_NAME is
					// present, or the generic M_7159 text. An UPLOAD_STATUS of 0 keeps -1 with an
					// upload-pending message. Only a row that is neither checked out nor uploading
					// returns 1.
					if(int.TryParse(oDs.Tables[0].Rows[0]["IS_CHECKEDOUT"].ToString(),out iIsCheckOut) && iIsCheckOut == 1)
					{
						iRetVal		= 0;
						if(oDs.Tables[0].Rows[0]["USER_NAME"]!=DBNull.Value && oDs.Tables[0].Rows[0]["USER_NAME"].ToString().Length>0)
							sErr		= "'" +oDs.Tables[0].Rows[0]["LOGIN_NAME"].ToString() + "' has checked out this file. Cannot proceed. ";
						else
							sErr		= WMsg.MsgManager.GetMessage("M_7159"); ;
					}
                    else if (int.TryParse(oDs.Tables[0].Rows[0]["UPLOAD_STATUS"].ToString(), out iUploadStatus) && iUploadStatus == 0)
                    {
                        // Status 0 is in progress
                        sErr = "Failed to check out. File not yet uploaded.";
                    }
                    else
						iRetVal		= 1;
				}
			}
			catch(Exception ex)
			{
				sErr			= ex.Message;
			}
			finally
			{
				sSQL			= null;
				// The DataSet is disposed on every path, including when an exception is caught.
				if(oDs!=null) oDs.Dispose();
			}

			return iRetVal;
		}
		#endregion
	}
}
