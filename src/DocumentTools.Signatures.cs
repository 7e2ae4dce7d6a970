/*
 * Reads, applies and deletes PDF signature stamps kept in the PDF_SIGNATURE and
 * PDF_SIGNATURE_LOCATION tables, and adds some mail-validation and settings helpers plus
 * pass-through properties to the partial DocumentTools class. AffixStamp and AffixStampMain first
 * call GetSignatures or GetSignaturesMainFile to load a file's stamp rows. They copy each
 * signature image from the vault into the temp folder under its original name, which GetFileName
 * supplies, then open, draw on and save the PDF at the caller's copy-out path once per row. The
 * delete methods remove the rows of both signature tables for a file or spector id in one
 * ExecuteSQL batch. Most methods report 1 for success and -1 for failure, with the message in the
 * ref error string, instead of throwing.
 */
#region Namespaces
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Data;

using Shared;
using Nucleus_GateWay;
using AutoVue;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;


using System.Web;
using WBizLogics;
using FileManager;
using System.Management;
using Microsoft.Win32;
using DevExpress.XtraNavBar;


#endregion

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Fills iStages with the "include all workflow stages" choice, taken from the cached user
        /// setting when one exists and otherwise asked for through a dialog. Returns 1 when the
        /// choice was obtained, 0 when an ApplicationException was raised, and -1 for any other
        /// exception or when the cache schema cannot be built.
        /// </summary>
        public int PromptToCacheStampingWFStageDetails(ref int iStages, ref string sErr)
        {
            int iRetVal = -1;
            cUtilities oCutils = new cUtilities(ref oTools);
            DataSet oDstmp = new DataSet();
            DataSet oDsCache = null;
            DataRow dRow = null;
            string sLabel = string.Empty;

            NucleusEnumerators.ReturnCode_Nucleus iTmp = NucleusEnumerators.ReturnCode_Nucleus.Failed;
            int iProc = -1;
            int iType = -1;
            string sID = string.Empty;

            try
            {
                // The cache entry is looked up by this cache type, process and literal item id.
                // The same three values are written into the new row below, so they must stay in
                // step for a remembered answer to be found on the next call.
                iProc = (int)NucleusEnumerators.CacheType.USR_SETTING;
                iType = (int)NucleusEnumerators.Cache.CacheProcess.Utilities;
                sID = "Stamp workflow details.";
                iTmp = oCutils.GetCacheDetails(ref oDstmp, iProc, iType, sID, ref sErr);

                if (iTmp == NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    if (oDstmp != null && oDstmp.Tables.Count > 0 && oDstmp.Tables[0].Rows.Count > 0)
                    {
                        // CACHE_VALUE is parsed as a MessageSetting value. Enum.Parse accepts
                        // either a member name or numeric text, and a value that is neither throws
                        // and ends in the -1 catch path.
                        sLabel = oDstmp.Tables[0].Rows[0]["CACHE_VALUE"].ToString();
                        iStages = (int)(Enum.Parse(typeof(NucleusEnumerators.Utilities.MessageSetting), sLabel));
                    }
                    else
                        iStages = 0;
                }
                else
                    iStages = 0;

                // Reset so that a cache-creation result is checked only when the Remember branch
                // actually runs.
                iTmp = NucleusEnumerators.ReturnCode_Nucleus.Failed;

                // Zero means no usable setting was found: the lookup failed, no row came back, or
                // the stored value parsed to 0. In that case the user is prompted; any other value
                // skips the dialog.
                if (iStages == 0)
                {
                        frmMappMessage oMappMsg = new frmMappMessage(false, "Do you want to include details of all the workflow stages?");
                        oMappMsg.bISFromNucleusMethod = true;
                        oMappMsg.IsFromPrompt = true;
                        // ShowDialog blocks until the user answers, and miMapp then holds the
                        // chosen value that is handed back through iStages.
                        oMappMsg.ShowDialog();
                        iStages = oMappMsg.miMapp;


                        // The answer is stored only when the user asks for it to be remembered;
                        // otherwise the dialog appears again on the next call.
                        if (oMappMsg.Remember == true)
                        {

                            oDsCache = new DataSet();
                            // GetSchemaCreateCache fills oDsCache with the empty INPUT_MAIN table
                            // used below. If it fails, the error is shown in a message box and -1
                            // is returned without caching anything.
                            if ((int)oCutils.GetSchemaCreateCache(ref oDsCache, ref sErr) == -1)
                            {
                                System.Windows.Forms.MessageBox.Show(sErr, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                                return iRetVal;
                            }

                            sLabel = Enum.GetName(typeof(NucleusEnumerators.Utilities.MessageSetting), iRetVal);
                            // The new row must be built from, and added to, the INPUT_MAIN table
                            // of the schema dataset before CreateCache is called.
                            dRow = oDsCache.Tables["INPUT_MAIN"].NewRow();

                            dRow["PROCESS_ID"] = (int)NucleusEnumerators.Cache.CacheProcess.Utilities;
                            dRow["CACHE_TYPE"] = (int)NucleusEnumerators.CacheType.USR_SETTING;
                            dRow["CACHE_ITEM_TYPE"] = (int)NucleusEnumerators.CacheItemType.SINGLE;
                            // The numeric answer is stored, and the Enum.Parse above reads it back
                            // on later calls.
                            dRow["CACHE_VALUE"] = (int)iStages;
                            dRow["CACHE_ITEM_ID"] = "Stamp workflow details.";

                            oDsCache.Tables["INPUT_MAIN"].Rows.Add(dRow);
                            // AcceptChanges marks the added row as unchanged before the dataset is
                            // handed to CreateCache.
                            oDsCache.AcceptChanges();

                            iTmp = oCutils.CreateCache(ref oDsCache, ref sErr);
                            // A -1 from CreateCache is raised as an exception, so the caller gets
                            // -1 and the cache error text even though the user's answer is already
                            // in iStages.
                            if ((int)iTmp == -1)
                                throw new Exception(sErr);
                        }
                    }

                iRetVal = 1;
            }
            catch (System.ApplicationException appEx)
            {
                iRetVal = 0;
                sErr = appEx.Message;
            }
            catch (Exception ex)
            {
                iRetVal = -1;
                sErr = ex.Message;
            }
            finally
            {
            }
            return iRetVal;
        }

        /// <summary>
        /// Method to Get Signatures for the documents specified.
        /// </summary>
        /// <returns>int</returns>
        public int GetSignatures(int iFileId, ref DataSet oDsStamp, ref string sErr)
        {
            int iRetVal = -1;
            StringBuilder sbSQl = new StringBuilder();
            string[] asSelColumns = new string[1];

            // oDsStamp is always replaced with a new DataSet, so whatever the caller passed in is
            // discarded.
            oDsStamp = new DataSet();

            try
            {
                // Joins each active (STATUS = 1) signature to its associated document in
                // DOC_INFO_ASSO and to its placement rows in PDF_SIGNATURE_LOCATION, filtered on
                // the associated file's FILE_ID. Columns AffixStamp reads that are not listed
                // here, such as TYPE, LEFT, TOP and ROTATE_ANGLE, come from PSL.*.
                sbSQl.Append("*,SELECT PS.SIGNATURE_FILE_ID,PS.OPACITY,PS.PAGE_NO,DIA.FILE_ID AS SPECTER_FILE_ID,PURPOSE,PSL.* ");
                sbSQl.Append(" FROM PDF_SIGNATURE PS ");
                sbSQl.Append(" INNER JOIN DOC_INFO_ASSO DIA ON DIA.DOC_ID_ASSO = PS.SPECTOR_ID ");
                sbSQl.Append(" INNER JOIN PDF_SIGNATURE_LOCATION PSL ON PSL.STAMP_ID = PS.STAMP_ID AND PSL.SPECTOR_ID = PS.SPECTOR_ID ");
                sbSQl.Append(" WHERE  DIA.FILE_ID IN (" + iFileId.ToString() + ") ");
                sbSQl.Append(" AND PS.STATUS = 1 ");

                asSelColumns[0] = sbSQl.ToString();

                // GetData reports failure with a value below 1 and leaves its message in sErr,
                // which is rethrown so the method returns -1.
                iRetVal = oTools.GetData(oTools.Native, asSelColumns, ref oDsStamp, ref sErr);

                if (iRetVal < 1)
                    throw new Exception(sErr);

                // An empty result becomes an ApplicationException, which the catch below handles
                // like any other error, so a file with no stamps returns -1 with this message. A
                // return of 1 therefore guarantees at least one row, which AffixStamp relies on
                // when it reads Rows[0].
                if (oDsStamp == null || oDsStamp.Tables.Count < 1 || oDsStamp.Tables[0].Rows.Count < 1)
                    throw (new ApplicationException("There are no stamps available in the selected documents."));

                iRetVal = 1;

            }
            catch (Exception ex)
            {
                iRetVal = -1;
                sErr = ex.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// Method to affix the stamp onto the document.
        /// </summary>
        public int AffixStamp(int iFileId, string sCopyOutPath, ref string sErr)
        {
            // Draws every active stamp of associated file iFileId onto the PDF at sCopyOutPath,
            // changing that file in place. Returns 1 when every row was drawn and -1 with sErr at
            // the first failure.
            int iRetVal = -1;

            string sFilelocation = string.Empty;
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            int iOpacity = 0;
            int iSignatureFileId = -1;
            int iStampId = -1;
            int iPreStampFileId = 0;
            int iType = -1;
            int iLeft = -1;
            int iTop = -1;
            int iWidth = -1;
            int iHeight = -1;
            int iPageNo = -1;

            DataSet oDsStamp = new DataSet();
            double dblAngle = 0.0;
            int iIsRotate = 0;

            try
            {
                //Get the location of the signatures.
                iRetVal = GetSignatures(iFileId, ref oDsStamp, ref sErr);

                if (iRetVal != 1)
                    throw new Exception(sErr);

                //Copyout the file into operating system temp location.
                sFilelocation = Path.GetTempPath();

                // Adds a trailing backslash when the temp path lacks one, so the file name
                // appended below lands inside the folder.
                if (!(sFilelocation[sFilelocation.Length - 1]).ToString().Equals("\\"))
                {
                    sFilelocation = sFilelocation + "\\";
                }

                // The first row's signature is copied out before the loop. On its first pass the
                // loop's change check therefore sees the same id and does not copy it again.
                int.TryParse(oDsStamp.Tables[0].Rows[0]["SIGNATURE_FILE_ID"].ToString().Trim(), out iSignatureFileId);

                //Get the file's original name.
                sFilelocation = sFilelocation + GetFileName(iSignatureFileId, ref sErr);

                //Get the signature from the vault.
                iRetVal = oFileManager.Copy(iSignatureFileId, sFilelocation, ref sErr, (int?)0);

                // Copy reports failure with a value below 1 and its message in sErr, which is
                // rethrown so the method returns -1.
                if (iRetVal < 1)
                    throw new Exception(sErr);

                // Rows are handled in query order. Each pass reopens the PDF from sCopyOutPath,
                // draws one stamp and saves it back, so stamps from earlier rows are already in
                // the file when later rows are drawn.
                for (int iIndex = 0; iIndex < oDsStamp.Tables[0].Rows.Count; iIndex++)
                {
                    //Affix the stamp for the selected document.

                    iPreStampFileId = iSignatureFileId;

                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["SIGNATURE_FILE_ID"].ToString().Trim(), out iSignatureFileId);

                    // A signature image is copied out only when its id differs from the previous
                    // row's. For example, ids 5, 5, 8, 5 cause copies for rows one, three and
                    // four, while row two reuses the file from row one.
                    if (iPreStampFileId != iSignatureFileId)
                    {
                        string sTmp = string.Empty;

                        //Get the directory name where the Signature is copied out.
                        sTmp = System.IO.Path.GetDirectoryName(sFilelocation);

                        // The new signature goes into the same temp folder under its own original
                        // name, and sFilelocation now points at it for DrawImage.
                        sFilelocation = sTmp + "\\" + GetFileName(iSignatureFileId, ref sErr);

                        //Get the signature from the vault.
                        iRetVal = oFileManager.Copy(iSignatureFileId, sFilelocation, ref sErr, (int?)0);

                        if (iRetVal < 1)
                            throw new Exception(sErr);
                    }


                    // int.TryParse stores 0 when a column is empty or not numeric, so a missing
                    // TYPE, position or page number becomes 0 instead of an error.
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["STAMP_ID"].ToString().Trim(), out iStampId);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["TYPE"].ToString().Trim(), out iType);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["LEFT"].ToString().Trim(), out iLeft);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["TOP"].ToString().Trim(), out iTop);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["WIDTH"].ToString().Trim(), out iWidth);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["HEIGHT"].ToString().Trim(), out iHeight);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["PAGE_NO"].ToString().Trim(), out iPageNo);
                    double.TryParse(oDsStamp.Tables[0].Rows[iIndex]["ROTATE_ANGLE"].ToString().Trim(), out dblAngle);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["IS_ROTATED"].ToString().Trim(), out iIsRotate);

                    // The document is opened fresh for each stamp so it includes what the previous
                    // pass saved.
                    O2S.Components.PDF4NET.PDFDocument pdfDocument = new O2S.Components.PDF4NET.PDFDocument(sCopyOutPath);

                    // Transparency is set only when OPACITY has a value; an empty OPACITY leaves
                    // the canvas unchanged.
                    if (!oDsStamp.Tables[0].Rows[iIndex]["OPACITY"].ToString().Trim().Equals(string.Empty))
                    {
                        // For image stamps (TYPE "0") the stored opacity is turned into a
                        // transparency: OPACITY 30 gives 100 - 30 = 70. Every other type uses a
                        // fixed 95.
                        if (oDsStamp.Tables[0].Rows[iIndex]["TYPE"].ToString().Trim() == "0")
                        {
                            int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["OPACITY"].ToString().Trim(), out iOpacity);
                            iOpacity = Convert.ToInt32(100 - iOpacity);
                            pdfDocument.Pages[iPageNo].Canvas.SetTransparency(iOpacity);
                        }
                        else
                        {
                            iOpacity = 95;
                            pdfDocument.Pages[iPageNo].Canvas.SetTransparency(iOpacity);
                        }
                    }

                    pdfDocument.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";


                    // A default brush and font are made for every row, but only text stamps use
                    // them.
                    O2S.Components.PDF4NET.Graphics.PDFBrush solidBrush = new O2S.Components.PDF4NET.Graphics.PDFBrush(new O2S.Components.PDF4NET.Graphics.PDFRgbColor());
                    O2S.Components.PDF4NET.Graphics.Fonts.PDFFont font = new O2S.Components.PDF4NET.Graphics.Fonts.PDFFont();


                    //for the image
                    if (iType == 0)
                    {
                        // IS_ROTATED 1 adds 90 degrees to ROTATE_ANGLE and wraps 360 to 0, so 0
                        // becomes 90 and 270 becomes 0.
                        if (iIsRotate == 1)
                        {
                            dblAngle = dblAngle + 90;
                            if (dblAngle == 360)
                                dblAngle = 0;
                        }
                        else if (iIsRotate == 2)
                        {
                            // With IS_ROTATED 2, an angle of 270 becomes 0. Any other angle has
                            // 270 added and is brought back below 360: 0 becomes 270, 90 becomes
                            // 0, and 180 becomes 450 - 360 = 90.
                            if (dblAngle == 270)
                            {
                                dblAngle = dblAngle + 90;
                                if (dblAngle == 360)
                                    dblAngle = 0;
                            }
                            else
                            {
                                dblAngle = dblAngle + 270;
                                if (dblAngle == 360)
                                    dblAngle = 0;
                                else if (dblAngle > 360)
                                    dblAngle = dblAngle - 360;
                            }
                        }

                        //swap width and height if angle is 270
                        if (dblAngle == 270)
                        {
                            // At 270 degrees the left edge moves right by the old width, and then
                            // width and height are swapped. For example, left 100, width 50,
                            // height 20 becomes left 150, width 20, height 50.
                            iLeft = iLeft + iWidth;
                            int local = iHeight;
                            iHeight = iWidth;
                            iWidth = local;
                        }
                        //swap width and height if angle is 90
                        else if (dblAngle == 90)
                        {
                            // At 90 degrees the top edge moves down by the old height, and then
                            // width and height are swapped. For example, top 200, width 50, height
                            // 20 becomes top 220, width 20, height 50.
                            iTop = iTop + iHeight;
                            int local = iHeight;
                            iHeight = iWidth;
                            iWidth = local;
                        }

                        else if (dblAngle == 180)
                        {
                            // At 180 degrees both edges move by the full box size and the size
                            // stays the same, so left 100, top 200, width 50, height 20 draws from
                            // 150, 220.
                            iLeft = iLeft + iWidth;
                            iTop = iTop + iHeight;
                        }

                        // Any angle other than 0, 90, 180 or 270 reaches DrawImage with the box
                        // unchanged.
                        pdfDocument.Pages[iPageNo].Canvas.DrawImage(sFilelocation, iLeft, iTop, iWidth, iHeight, dblAngle);
                    }

                    else if (iType == 1)
                    {
                        // Text stamps draw the PURPOSE column at LEFT and TOP using the angle as
                        // read from the row, since the IS_ROTATED adjustment applies only to
                        // images. A TYPE other than 0 or 1 draws nothing, but the document is
                        // still saved.
                        string sText = oDsStamp.Tables[0].Rows[iIndex]["PURPOSE"].ToString();
                        pdfDocument.Pages[iPageNo].Canvas.DrawText(sText, font, solidBrush, iLeft, iTop, dblAngle);
                    }

                    // Saving back over sCopyOutPath is what carries this stamp into the next
                    // pass's reload.
                    pdfDocument.Save(sCopyOutPath);

                }
                // Reached only after every row is drawn. An exception on the way stops the loop
                // and returns -1, and the stamps already saved stay in the file.
                iRetVal = 1;
            }
            catch (Exception ex)
            {
                iRetVal = -1;
                sErr = ex.Message;
            }
            finally
            {
            }
            return iRetVal;
        }

        /// <summary>
        /// Method to affix the stamp onto the document.
        /// </summary>
        public int AffixStampMain(int iFileId, string sCopyOutPath, ref string sErr)
        {
            // Follows the same flow as AffixStamp but for stamps on the main file, loaded through
            // GetSignaturesMainFile. Every row is drawn as an image, whatever its TYPE.
            int iRetVal = -1;

            string sFilelocation = string.Empty;
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            int iOpacity = 0;
            int iSignatureFileId = -1;
            int iStampId = -1;
            int iPreStampFileId = 0;
            int iType = -1;
            int iLeft = -1;
            int iTop = -1;
            int iWidth = -1;
            int iHeight = -1;
            int iPageNo = -1;

            DataSet oDsStamp = new DataSet();
            double dblAngle = 0.0;
            int iIsRotate = 0;


            try
            {
                //Get the location of the signatures.
                iRetVal = GetSignaturesMainFile(iFileId, ref oDsStamp, ref sErr);

                // A result other than 1, including the no-stamps case, ends the method with -1
                // before any file is copied.
                if (iRetVal != 1)
                    throw new Exception(sErr);

                //Copyout the file into operating system temp location.
                sFilelocation = Path.GetTempPath();

                if (!(sFilelocation[sFilelocation.Length - 1]).ToString().Equals("\\"))
                {
                    sFilelocation = sFilelocation + "\\";
                }

                // As in AffixStamp, the first signature is copied before the loop, so the loop's
                // first pass does not copy it again.
                int.TryParse(oDsStamp.Tables[0].Rows[0]["SIGNATURE_FILE_ID"].ToString().Trim(), out iSignatureFileId);

                //Get the file's original name.
                sFilelocation = sFilelocation + GetFileName(iSignatureFileId, ref sErr);

                //Get the signature from the vault.
                iRetVal = oFileManager.Copy(iSignatureFileId, sFilelocation, ref sErr, (int?)0);

                if (iRetVal < 1)
                    throw new Exception(sErr);

                for (int iIndex = 0; iIndex < oDsStamp.Tables[0].Rows.Count; iIndex++)
                {
                    //Affix the stamp for the selected document.

                    iPreStampFileId = iSignatureFileId;

                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["SIGNATURE_FILE_ID"].ToString().Trim(), out iSignatureFileId);

                    // A signature is copied only when its id changes from the previous row's;
                    // otherwise the temp file already in place is reused.
                    if (iPreStampFileId != iSignatureFileId)
                    {
                        // The replacement signature is copied into the same temp folder under its
                        // own original name.
                        sFilelocation = System.IO.Path.GetDirectoryName(sFilelocation) + "\\" + GetFileName(iSignatureFileId, ref sErr);

                        //Get the signature from the vault.
                        iRetVal = oFileManager.Copy(iSignatureFileId, sFilelocation, ref sErr, (int?)0);

                        if (iRetVal < 1)
                            throw new Exception(sErr);
                    }


                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["STAMP_ID"].ToString().Trim(), out iStampId);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["TYPE"].ToString().Trim(), out iType);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["LEFT"].ToString().Trim(), out iLeft);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["TOP"].ToString().Trim(), out iTop);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["WIDTH"].ToString().Trim(), out iWidth);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["HEIGHT"].ToString().Trim(), out iHeight);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["PAGE_NO"].ToString().Trim(), out iPageNo);
                    double.TryParse(oDsStamp.Tables[0].Rows[iIndex]["ROTATE_ANGLE"].ToString().Trim(), out dblAngle);
                    int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["IS_ROTATED"].ToString().Trim(), out iIsRotate);

                    O2S.Components.PDF4NET.PDFDocument pdfDocument = new O2S.Components.PDF4NET.PDFDocument(sCopyOutPath);

                    // Here opacity applies to every stamp type. OPACITY 40 gives transparency 60,
                    // and a value that does not parse becomes 0 and gives 100.
                    if (!oDsStamp.Tables[0].Rows[iIndex]["OPACITY"].ToString().Trim().Equals(string.Empty))
                    {
                        iOpacity = 1;
                        int.TryParse(oDsStamp.Tables[0].Rows[iIndex]["OPACITY"].ToString().Trim(), out iOpacity);
                        iOpacity = 100 - iOpacity;
                        pdfDocument.Pages[iPageNo].Canvas.SetTransparency(iOpacity);
                    }

                    pdfDocument.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";

                    // Uses the same angle rules as AffixStamp: IS_ROTATED 1 adds 90, and
                    // IS_ROTATED 2 adds 270 or maps 270 to 0, both wrapping at 360.
                    if (iIsRotate == 1)
                    {
                        dblAngle = dblAngle + 90;
                        if (dblAngle == 360)
                            dblAngle = 0;
                    }
                    else if (iIsRotate == 2)
                    {
                        if (dblAngle == 270)
                        {
                            dblAngle = dblAngle + 90;
                            if (dblAngle == 360)
                                dblAngle = 0;
                        }
                        else
                        {
                            dblAngle = dblAngle + 270;
                            if (dblAngle == 360)
                                dblAngle = 0;
                            else if (dblAngle > 360)
                                dblAngle = dblAngle - 360;
                        }
                    }

                    //swap width and height if angle is 270
                    if (dblAngle == 270)
                    {
                        // Same box adjustment as in AffixStamp: at 270 the left edge moves by the
                        // width and the sides swap, at 90 the top moves by the height and the
                        // sides swap, and at 180 both edges move.
                        iLeft = iLeft + iWidth;
                        int local = iHeight;
                        iHeight = iWidth;
                        iWidth = local;
                    }
                    //swap width and height if angle is 90
                    else if (dblAngle == 90)
                    {
                        iTop = iTop + iHeight;
                        int local = iHeight;
                        iHeight = iWidth;
                        iWidth = local;
                    }

                    else if (dblAngle == 180)
                    {
                        iLeft = iLeft + iWidth;
                        iTop = iTop + iHeight;
                    }


                    // Each row is drawn and saved at once, so the next pass, which reopens
                    // sCopyOutPath, keeps it.
                    pdfDocument.Pages[iPageNo].Canvas.DrawImage(sFilelocation, iLeft, iTop, iWidth, iHeight, dblAngle);
                    pdfDocument.Save(sCopyOutPath);

                }

                iRetVal = 1;
            }
            catch (Exception ex)
            {
                iRetVal = -1;
                sErr = ex.Message;
            }
            finally
            {
            }
            return iRetVal;
        }

        /// <summary>
        /// Loads the active stamp rows for a main file into a new oDsStamp. Returns 1 only when at
        /// least one row exists, and -1 with sErr otherwise.
        /// </summary>
        public int GetSignaturesMainFile(int iFileId, ref DataSet oDsStamp, ref string sErr)
        {
            int iRetVal = -1;
            StringBuilder sbSQl = new StringBuilder();
            string[] asSelColumns = new string[1];

            oDsStamp = new DataSet();

            try
            {
                // The instance flag bCalledForTransReport chooses what iFileId means. When set,
                // the id is matched directly against PS.SPECTOR_ID. Otherwise it is a FILE_ID, and
                // DOC_INFO maps it to the IDOC_ID stored as SPECTOR_ID. Set the flag to match the
                // id being passed.
                if(bCalledForTransReport)
                {
                    sbSQl.Append("*,SELECT PS.SIGNATURE_FILE_ID,PS.OPACITY,PS.PAGE_NO,PS.SPECTOR_ID AS SPECTER_FILE_ID,PSL.* ");
                    sbSQl.Append(" FROM PDF_SIGNATURE PS ");
                    sbSQl.Append(" INNER JOIN PDF_SIGNATURE_LOCATION PSL ON PSL.STAMP_ID = PS.STAMP_ID AND PSL.SPECTOR_ID = PS.SPECTOR_ID ");
                    sbSQl.Append(" WHERE  PS.SPECTOR_ID IN (" + iFileId.ToString() + ") ");
                    sbSQl.Append(" AND PS.STATUS = 1 ");

                }
                else
                {
                sbSQl.Append("*,SELECT PS.SIGNATURE_FILE_ID,PS.OPACITY,PS.PAGE_NO,DI.FILE_ID AS SPECTER_FILE_ID,PSL.* ");
                sbSQl.Append(" FROM PDF_SIGNATURE PS ");
                sbSQl.Append(" INNER JOIN DOC_INFO DI ON DI.IDOC_ID = PS.SPECTOR_ID ");
                sbSQl.Append(" INNER JOIN PDF_SIGNATURE_LOCATION PSL ON PSL.STAMP_ID = PS.STAMP_ID AND PSL.SPECTOR_ID = PS.SPECTOR_ID ");
                sbSQl.Append(" WHERE  DI.FILE_ID IN (" + iFileId.ToString() + ") ");
                sbSQl.Append(" AND PS.STATUS = 1 ");
                }

                asSelColumns[0] = sbSQl.ToString();
           
                // All the stamp rows arrive in the first table of oDsStamp, the only one
                // AffixStampMain reads.
                iRetVal = oTools.GetData(oTools.Native, asSelColumns, ref oDsStamp, ref sErr);

                if (iRetVal < 1)
                    throw new Exception(sErr);

                // As in GetSignatures, an empty result becomes the "no stamps" error, so
                // AffixStampMain can safely read Rows[0] after a return of 1.
                if (oDsStamp == null || oDsStamp.Tables.Count < 1 || oDsStamp.Tables[0].Rows.Count < 1)
                    throw (new ApplicationException("There are no stamps available in the selected documents."));

                iRetVal = 1;

            }
            catch (Exception ex)
            {
                iRetVal = -1;
                sErr = ex.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// Method to delete the signatures of the associated file specified.
        /// </summary>
        /// <returns>int</returns>
        public int DeleteSignaturesSpectorFile(int iFileId, ref string sErr)
        {
            // Removes every signature and placement row for documents linked to file iFileId
            // through DOC_INFO_ASSO. Returns 1 on success and -1 with sErr otherwise.
            int iRetVal = -1;

            try
            {
                string[] asSQL = new string[2];
                string[] asParamValues = new string[2];

                // Both deletes go to ExecuteSQL in one array. Each joins DOC_INFO_ASSO on its own
                // table's SPECTOR_ID, so the location delete does not need the signature rows to
                // still exist.
                asSQL[0] = @"DELETE PS FROM 
                                 PDF_SIGNATURE PS 
                          INNER JOIN DOC_INFO_ASSO DIA ON DIA.DOC_ID_ASSO = PS.SPECTOR_ID 
                            WHERE  DIA.FILE_ID = " + iFileId.ToString();

                asSQL[1] = @"DELETE PS FROM 
                                 PDF_SIGNATURE_LOCATION PS 
                          INNER JOIN DOC_INFO_ASSO DIA ON DIA.DOC_ID_ASSO = PS.SPECTOR_ID 
                            WHERE  DIA.FILE_ID = " + iFileId.ToString();


                // Any result other than 1 is raised and caught below, which leaves iRetVal at -1
                // with the message in sErr.
                if (oTools.ExecuteSQL(oTools.Native, asSQL, ref asParamValues, ref sErr) != 1)
                    throw new ApplicationException(sErr);

                iRetVal = 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// Method to delete the signatures of the main file specified.
        /// </summary>
        /// <returns>int</returns>
        public int DeleteSignaturesMainFile(int iFileId, ref string sErr)
        {
            // Runs the same two-table delete as DeleteSignaturesSpectorFile, but finds the rows
            // through DOC_INFO, whose IDOC_ID is the stored SPECTOR_ID, for main file iFileId.
            int iRetVal = -1;

            try
            {
                string[] asSQL = new string[2];
                string[] asParamValues = new string[2];

                asSQL[0] = @"DELETE PS FROM 
                                 PDF_SIGNATURE PS 
                          INNER JOIN DOC_INFO DI ON DI.IDOC_ID = PS.SPECTOR_ID 
                            WHERE  DI.FILE_ID = " + iFileId.ToString();

                asSQL[1] = @"DELETE PS FROM 
                                 PDF_SIGNATURE_LOCATION PS 
                          INNER JOIN DOC_INFO DI ON DI.IDOC_ID = PS.SPECTOR_ID 
                            WHERE  DI.FILE_ID = " + iFileId.ToString();


                // Any result other than 1 from the batch ends with -1 and the message in sErr.
                if (oTools.ExecuteSQL(oTools.Native, asSQL, ref asParamValues, ref sErr) != 1)
                    throw new ApplicationException(sErr);

                iRetVal = 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
            }
            return iRetVal;
        }

        /// <summary>
        /// Method to delete the signatures of the specter specified.
        /// </summary>
        /// <returns>int</returns>
        public int DeleteSignaturesSpectorFilebySpecterid(int iSpecterId, ref string sErr)
        {
            // Deletes by the spector id itself with no join, which matches the rows
            // GetSignaturesMainFile reads when bCalledForTransReport is set.
            int iRetVal = -1;

            try
            {
                string[] asSQL = new string[2];
                string[] asParamValues = new string[2];

                asSQL[0] = @"DELETE FROM PDF_SIGNATURE WHERE SPECTOR_ID = "+iSpecterId.ToString();

                asSQL[1] = @"DELETE FROM PDF_SIGNATURE_LOCATION WHERE SPECTOR_ID = "+iSpecterId.ToString();
                 


                // Both tables' deletes run in the one ExecuteSQL call, and any result other than 1
                // leaves -1 with the message in sErr.
                if (oTools.ExecuteSQL(oTools.Native, asSQL, ref asParamValues, ref sErr) != 1)
                    throw new ApplicationException(sErr);

                iRetVal = 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
            }
            return iRetVal;
        }

        private int showMapTemplateMessage(bool isMultiple, string sMessage, ref bool isMapping, ref int iButtonSelection, int iCalledFromDocDetails, ref string rsErr)														 
        {
            int iRetVal = -1;
            string[] asSelColumns = { "" };
            string[] asParamValues = { "" };
            int columnValue = 0;


            try
            {
                // Only a call from document details (iCalledFromDocDetails 1) sets isMapping to
                // true and iButtonSelection to DialogResult.Abort. For any other value both ref
                // arguments keep what the caller passed.
                if (iCalledFromDocDetails == 1)
                {
                    isMapping = true;
                    iButtonSelection = (int)DialogResult.Abort;
                }
            }
            catch (Exception exe)
            {
                rsErr = exe.Message;
                try
                {
                    // Logging has its own try block so that a failure while logging cannot escape
                    // the catch.
                    oTools.ErrorLog(exe.ToString(), exe.Message, "showMapTemplateMessage ", "DocumentTools", " Utilities");
                }
                catch
                {
                }
                // On error isMapping is forced to true whatever the calling context.
                isMapping = true;
                iRetVal = -1;
                return iRetVal;
            }
            finally
            {
                asSelColumns = null;
                asParamValues = null;
            }
            return iRetVal;
        }

        /// <summary>
        /// Looks up ORIGINAL_F_NAME in FILE_INDEX for iFileId. Every exception is swallowed and an
        /// empty string returned, while sErr may still hold GetData's message.
        /// </summary>
        private string GetFileName(int iFileId, ref string sErr)
        {
            int iRetVal = -1;
            string[] asSQL = new string[1];
            string sRetVal = string.Empty;
            DataSet oDsData = new DataSet();

            try
            {
                asSQL[0] = "*,SELECT ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID =  N'" + iFileId.ToString().Trim() + "' ";
                iRetVal = oTools.GetData(oTools.Native, asSQL, ref oDsData, ref sErr);

                if (iRetVal < 1)
                    throw new Exception(sErr);

                if (!(oDsData == null || oDsData.Tables.Count <= 0) || oDsData.Tables[0].Rows.Count > 0)
                {
                    sRetVal = oDsData.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString().Trim();
                }

            }
            catch (Exception eX)
            {
            } 
            return sRetVal;
        }

        /// <summary>
        /// Returns the SPECTOR_ID of each signature on main file iFileId, found through DOC_INFO,
        /// into the caller's dataset, and passes GetData's result code straight back. Unlike the
        /// other methods here, exceptions are rethrown instead of being turned into -1.
        /// </summary>
        public int GetSpecterIds(int iFileId, ref DataSet oDsSpecterIds, ref string sErr)
        {
            int iRetVal = -1;
            string[] asSQL = new string[1];
            string sRetVal = string.Empty;

            try
            {
                asSQL[0] = "*,SELECT PS.SPECTOR_ID AS SPECTER_ID FROM PDF_SIGNATURE PS INNER JOIN DOC_INFO DI ON DI.IDOC_ID = PS.SPECTOR_ID WHERE DI.FILE_ID = " + iFileId.ToString();

                iRetVal = oTools.GetData(oTools.Native, asSQL, ref oDsSpecterIds, ref sErr);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return iRetVal;
        }

        /// <summary>
        /// Write-only property whose value is kept in sDocIds for other members of the class.
        /// </summary>
        public string DocumentIds
        {
            set
            {
                sDocIds = value;
            }
        }

        /// <summary>
        /// Decides whether external mail from sFromUser to sToUser is allowed for operation
        /// iMailOperation. Returns 1 when allowed and -1 at the first failed check. With
        /// bShowMessage each reason is shown in a message box; otherwise its text goes to
        /// sErrMessage.
        /// </summary>
        public int ValidateSendingExternalMail(string sFromUser, string sToUser, int iMailOperation, bool bShowMessage, ref string sErrMessage)
        {
            string[] asSQL = new string[5];
            string sErr = string.Empty;
            DataSet oDsMailSettings = new DataSet();

            try
            {
                // The five queries come back as five tables in this order: 0 global mail config, 1
                // the recipient's user record, 2 the recipient's setting for the operation, 3 the
                // system setting for the operation, and 4 the sender's user record. The checks
                // below index the tables by these positions.
                asSQL[0] = string.Format("*, SELECT ALLOW_INTERNAL_MAIL, ALLOW_EXTERNAL_MAIL FROM CONFIG_MAIL");
                // Login names pass through oTools.CompileSQL before they are placed inside the
                // quoted N'' literals.
                asSQL[1] = string.Format("*,SELECT EXT_MAIL_ID, DENY_EXT_MAIL  FROM USER_MSTR WHERE LOGIN_NAME = N'{0}'", oTools.CompileSQL(sToUser));
                asSQL[2] = string.Format("*,SELECT  ENABLE_EXT_MAIL FROM MAIL_SETTINGS_USR  WHERE LOGIN_NAME = N'{0}' AND OPERATION_ID = {1}", oTools.CompileSQL(sToUser), iMailOperation);
                asSQL[3] = string.Format("*, SELECT  ENABLE_EXT_MAIL FROM MAIL_SETTINGS_SYS  WHERE  OPERATION_ID ={0}", iMailOperation);
                asSQL[4] = string.Format("*,SELECT EXT_MAIL_ID,DENY_EXT_MAIL  FROM USER_MSTR WHERE LOGIN_NAME = N'{0}'", oTools.CompileSQL(sFromUser));

                int iRetVal = oTools.GetData(oTools.Native, asSQL, ref oDsMailSettings, ref sErr);

                // A failed GetData with empty error text does not return here and falls through to
                // the checks below.
                if (iRetVal != 1 && sErr.Length > 0)
                {
                    if (bShowMessage)
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_1792"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        sErrMessage = WMsg.MsgManager.GetMessage("M_1792");
                    return -1;
                }

                // When the result does not hold exactly five tables, no check runs and 1 is
                // returned.
                if (oDsMailSettings != null && oDsMailSettings.Tables.Count == 5)
                {
                    if (oDsMailSettings.Tables[0].Rows.Count > 0)
                    {
                        // Step 1: external mail must be switched on globally with
                        // ALLOW_EXTERNAL_MAIL "1". An empty config table skips this check.
                        if (!oDsMailSettings.Tables[0].Rows[0]["ALLOW_EXTERNAL_MAIL"].ToString().Trim().Equals("1"))
                        {
                            if (bShowMessage)
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9406"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            else
                                sErrMessage = WMsg.MsgManager.GetMessage("M_9406");
                            return -1;
                        }
                    }

                    // Step 2: the recipient needs an external mail address. With messages shown, a
                    // different message appears when sFromUser equals the upper-cased sToUser, as
                    // with "ADMIN" sending to "admin". Without messages, M_9401 is always used.
                    if (oDsMailSettings.Tables[1].Rows.Count > 0 && oDsMailSettings.Tables[1].Rows[0]["EXT_MAIL_ID"].ToString().Trim().Length == 0)
                    {
                        if (bShowMessage)
                            if (sFromUser == sToUser.ToUpper())                            
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9457"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            else
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9401"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        else
                            sErrMessage = WMsg.MsgManager.GetMessage("M_9401");
                        return -1;
                    }

                    // Step 3: the recipient must not have DENY_EXT_MAIL set to "1".
                    if (oDsMailSettings.Tables[1].Rows.Count > 0 && oDsMailSettings.Tables[1].Rows[0]["DENY_EXT_MAIL"].ToString().Trim().Equals("1"))
                    {
                        if (bShowMessage)
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_9403"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        else
                            sErrMessage = WMsg.MsgManager.GetMessage("M_9403");
                        return -1;
                    }

                    // Step 4: the recipient's own setting is checked only when the system setting
                    // for this operation enables external mail. A recipient row other than "1"
                    // then blocks, while a missing recipient row passes.
                    if (oDsMailSettings.Tables[3].Rows.Count > 0 && oDsMailSettings.Tables[3].Rows[0]["ENABLE_EXT_MAIL"].ToString().Trim().Equals("1"))
                    {
                        if (oDsMailSettings.Tables[2].Rows.Count > 0 && !oDsMailSettings.Tables[2].Rows[0]["ENABLE_EXT_MAIL"].ToString().Trim().Equals("1"))
                        {
                            if (bShowMessage)
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9404"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            else
                                sErrMessage = WMsg.MsgManager.GetMessage("M_9404");
                            return -1;
                        }
                    }

                    // Step 5: the sender also needs an external mail address.
                    if (oDsMailSettings.Tables[4].Rows.Count > 0 && oDsMailSettings.Tables[4].Rows[0]["EXT_MAIL_ID"].ToString().Trim().Length == 0)
                    {
                        if (bShowMessage)
                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_9405"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        else
                            sErrMessage = WMsg.MsgManager.GetMessage("M_9405");
                        return -1;
                    }
                }

                return 1;
            }
            catch (Exception ex)
            {
                // An exception is reported the same way as a failed check and then logged. The
                // logging sits in its own try so it cannot throw out of the catch.
                if (bShowMessage)
                    MessageBox.Show(oTools.GetMessage(ex.Message, 1100106, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    sErrMessage = ex.Message;

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "ValidateSendingExternalMail", "Utilties.DocumentTools", "Masters");
                }
                catch
                {
                }

                return -1;
            }
            finally
            {
            }
        }
        #region Moved from NewFileRev.cs
        /// <summary>
        /// Plain get and set pass-throughs to the class's backing fields, with no checks.
        /// </summary>
        public bool LatestDoc { get { return bLatest; } set { bLatest = value; } }
        public Enumerators.Document.TaskOperationPurpose ReviseReleasePurpose { get { return iReviseReleasePurpose; } set { iReviseReleasePurpose = value; } }
        public string AttFileFromDisk { get { return sAttFileFromDisk; } set { sAttFileFromDisk = value; } }
        public int FromBulkUpdate { get { return iFromBulkUpdate; } set { iFromBulkUpdate = value; } }
        public int IsRevisionChanged { get { return iIsRevChanged; } set { iIsRevChanged = value; } }
        public DataSet SucessRows { get { return oDsSucessRows; } set { oDsSucessRows = value; } }
        #endregion
        #region Moved from NewMasterRev.cs
        public string PartNo { get { return sPartNo; } set { sPartNo = value; } }
        public string CheckinPath { get { return sCheckinPath; } set { sCheckinPath = value; } }
        public string PartRevNo { get { return sPartRevNo; } set { sPartRevNo = value; } }
        #endregion
        #region Moved from MarkupInsert.cs
        public int IsMarkUpForCr { get { return iSMarkUpForCr; } set { iSMarkUpForCr = value; } }
        #endregion
        #region Moved from MarkupSelectionPage.cs
        public int ParentIdocId { get { return iParentIdocId; } set { iParentIdocId = value; } }
        #endregion
        public bool Folder_Cout_Value { get { return bFolder_Cout_Value; } set { bFolder_Cout_Value = value; } }
        #region Moved from DocAddtaskSelection.cs
        /// <summary>
        /// These properties are static, so their values are shared by every DocumentTools instance
        /// instead of being held per object.
        /// </summary>
        public  static int iChkinWindowHide { get { return _iChkinWindowHide; } set { _iChkinWindowHide = value; } }
        public static int iDocAsCheckOut { get { return _iDocAsCheckOut; } set { _iDocAsCheckOut = value; } }
        public static int iChkOutWindowHide
        {
            get
            {
                return _iChkOutWindowHide;
            }
            set
            {
                _iChkOutWindowHide = value;
            }
        }
        #endregion
    }
}
