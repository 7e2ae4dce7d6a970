/*
 * Runs checkout, checkin, undo-checkout and replace operations on the files behind associated
 * records, plus a helper that removes duplicate rows. Most methods first look up the FILE_INDEX
 * row of an association by DOC_ID_ASSO and test its COUT_BY column to decide whether the action is
 * allowed. When no path is passed in, they ask for one with a file dialog, then hand the work to
 * the cDocument or file manager gateways through the shared oTools object. Results follow one
 * convention: -1 with rsErr filled on failure, 1 on success, and in some methods 0 when the user
 * cancels. Each method jumps to its L_EndFunct label to return early, and Replace_Associated also
 * writes the class-level sFileText and iFileId.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using WMsg;
using Shared;
using Nucleus_GateWay;

namespace Utilities
{
	public partial class DocumentTools
	{
		#region Library functions
		/// <summary>
		/// Checks out the file of an associated record. It reads FILE_ID, ORIGINAL_F_NAME and
		/// COUT_BY, refuses when the file is already checked out, and asks for a save path if
		/// rsTargetPath is empty. It then registers the checkout through cDocument.CheckOut with
		/// this machine's name and downloads the file to that path. It returns 1 on success, 0 if
		/// the save dialog is cancelled and -1 with rsErr set otherwise, and rsTargetPath carries
		/// back the chosen path.
		/// </summary>
		public int Checkout_Associated(int viAssociatedFileID, ref string rsTargetPath, ref string rsErr)
		{
			// iReturn stays -1 unless the flow reaches the success line or the cancel branch, so
			// every early jump to L_EndFunct reports failure.
			int iRetVal = -1;
			int iReturn = -1;
			int iFileID = -1;

			string sOriginalName = string.Empty;
			string sLastFilePath = string.Empty;
			string sDownloadPath = string.Empty;
			string sErr = string.Empty;

			string[] aQuery = new string[1];
			DataSet oDsDocDetails;
			DataSet oDsDetails = new DataSet();
			DataSet oDsCheckOutOut = new DataSet();
			DataSet oDsOut = new DataSet();
			cDocument oDocProcess = null;
			cFileManager oFileManGateway = null;

			// The join maps the association ID to its FILE_INDEX row. The ID is an int, so the
			// concatenated text is always a plain number.
			aQuery[0] = "*, SELECT FI.ORIGINAL_F_NAME, FI.FILE_ID, FI.COUT_BY  FROM   DOC_INFO_ASSO" +
				   " INNER JOIN FILE_INDEX FI " +
				   " ON FI.FILE_ID = DOC_INFO_ASSO.FILE_ID " +
					" WHERE  DOC_ID_ASSO = " + viAssociatedFileID.ToString();

			try
			{
				oDsDocDetails = new DataSet();

				// Any GetData result other than 1 ends the method with -1, and rsErr keeps
				// whatever GetData wrote into it.
				iRetVal = oTools.GetData(oTools.Native, aQuery, ref oDsOut, ref rsErr);
				if (iRetVal != 1)
					goto L_EndFunct;

				// An association ID with no matching row gives message M_6108 and -1.
				if (oDsOut.Tables[0].Rows.Count == 0)
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6108"), 2020113, true);
					goto L_EndFunct;
				}

				// A DBNull COUT_BY turns into "" through ToString, so a NULL column and an empty
				// one both count as not checked out. Any other value blocks the checkout with
				// M_6232.
				if (!oDsOut.Tables[0].Rows[0]["COUT_BY"].ToString().Equals(""))
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6232"), 2020114, true);
					goto L_EndFunct;
				}

				// Only the first row of the result is used.
				iFileID = Convert.ToInt32(oDsOut.Tables[0].Rows[0]["FILE_ID"].ToString());
				sOriginalName = oDsOut.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

				// An empty target path opens a save dialog prefilled with the stored file name.
				// OverwritePrompt asks before an existing local file is replaced.
				if (rsTargetPath.Equals(""))
				{
					SaveFileDialog oSF = new SaveFileDialog();
					oSF.RestoreDirectory = true;
					oSF.RestoreDirectory = true;
					oSF.FileName = sOriginalName;
					oSF.OverwritePrompt = true;

					// Cancelling returns 0 before any gateway call, so no checkout is registered.
					if (oSF.ShowDialog() == DialogResult.Cancel)
					{
						iReturn = 0;
						goto L_EndFunct;
					}

					rsTargetPath = oSF.FileName;
				}

				oDocProcess = new cDocument(ref oTools);
				// The schema call supplies the INPUT_MAIN table that the checkout request row is
				// built on. A failure is thrown so that the catch below copies its text into
				// rsErr.
				if (oDocProcess.GetSchema_Document(NucleusEnumerators.Document.Operations.CheckOut, ref oDsDocDetails, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
					throw new Exception(sErr);

				// One request row goes in: PROCESS_ID 1, the file ID, the local target path as
				// COUT_PATH and the computer name as MAC_ID.
				DataRow oNewRow = oDsDocDetails.Tables["INPUT_MAIN"].NewRow();
				oNewRow["PROCESS_ID"] = 1;
				oNewRow["FILE_ID"] = iFileID;
				oNewRow["COUT_PATH"] = rsTargetPath;
				oNewRow["MAC_ID"] = SystemInformation.ComputerName.ToString();
				oDsDocDetails.Tables["INPUT_MAIN"].Rows.Add(oNewRow);
				oDsDocDetails.AcceptChanges();

				if (oDocProcess.CheckOut(ref oDsDocDetails, ref oDsCheckOutOut, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
					throw new Exception(sErr);

				// FILE_URL is read from the request dataset after CheckOut has run. If that column
				// is absent, nothing is downloaded and the method still returns 1.
				if (oDsDocDetails.Tables["INPUT_MAIN"].Columns.Contains("FILE_URL"))
				{
					sDownloadPath = oDsDocDetails.Tables["INPUT_MAIN"].Rows[0]["FILE_URL"].ToString();
					oFileManGateway = new cFileManager(ref oTools);
					// A download result of -1 starts a rollback: the checkout is undone so the
					// file is not left checked out without a local copy.
					if (oFileManGateway.DownloadFile(sDownloadPath, rsTargetPath, ref sErr, iFileID, null) == -1)
					{
						// The download error is saved first because sErr is reused by the undo
						// calls. If the undo fails, the thrown text becomes
						// "downloadError;undoError".
						sLastFilePath = sErr;
						sErr = string.Empty;
						if (oDocProcess.GetSchema_Document(NucleusEnumerators.Document.Operations.UndoCheckOut, ref oDsDetails, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
							throw new Exception(sLastFilePath + ";" + sErr);

						oNewRow = oDsDetails.Tables["INPUT_MAIN"].NewRow();
						oNewRow["PROCESS_ID"] = 1;
						oNewRow["FILE_ID"] = iFileID;
						oDsDetails.Tables["INPUT_MAIN"].Rows.Add(oNewRow);

						if (oDocProcess.UndoCheckOut(ref oDsDetails, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
							throw new Exception(sLastFilePath + ";" + sErr);

						// Even after a successful undo the method fails, and rsErr carries the
						// download error.
						throw new Exception(sLastFilePath);
					}
				}
			}
			catch (Exception oExp)
			{
				// The exception message becomes rsErr. Errors raised while logging are swallowed
				// so they cannot replace the original error.
				rsErr = oExp.Message;

				try
				{
					oTools.ErrorLog(oExp.ToString(), oExp.Message, "", "DocumentTools", "Utilities"); ;
				}
				catch { }
				
				// Jumping to the label skips the success assignment, so the method returns -1.
				goto L_EndFunct;
			}
			finally
			{
				// The finally block runs on every exit from the try, including the goto jumps
				// inside it.
				oDocProcess = null;
				oFileManGateway = null;
				oDsDocDetails = null;
				oDsDetails = null;
			}

			// This line is reached only when the try block completes without jumping, which means
			// the checkout and any download succeeded.
			iReturn = 1;
			L_EndFunct:
			return iReturn;
		}

		/// <summary>
		/// Checkin associated to document via Wrench.
		/// </summary>
		/// <param name="viAssociatedFileID">ID of associated file to be checked-in (Table doc_Info_Asso).</param>
		/// <param name="rsSourcePath">If empty a dialog will open for the user to find the file, returns the selected file's path (full path).</param>
		public int Checkin_Associated(int viAssociatedFileID, ref string rsSourcePath, ref string rsErr)
		{
			// It returns 1 once the file content has been overwritten and its replication marked
			// obsolete, 0 if the open dialog is cancelled and -1 with rsErr set otherwise.
			int iRetVal = -1;
			int iReturn = -1;
			string sOriginalName = "";
			string[] aQuery = new string[2];
			DataSet oDsOut = new DataSet();

			// This is the same association-to-FILE_INDEX lookup that checkout uses.
			aQuery[0] = "*, SELECT FI.ORIGINAL_F_NAME, FI.FILE_ID, FI.COUT_BY " +
				 " FROM   DOC_INFO_ASSO " +
				   " INNER JOIN FILE_INDEX FI " +
				   " ON FI.FILE_ID = DOC_INFO_ASSO.FILE_ID " +
					" WHERE  DOC_ID_ASSO = " + viAssociatedFileID.ToString();

			try
			{

				iRetVal = oTools.GetData(oTools.Native, aQuery, ref oDsOut, ref rsErr);
				if (iRetVal != 1)
					goto L_EndFunct;

				if (oDsOut.Tables[0].Rows.Count == 0)
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6108"), 2020116, true);
					goto L_EndFunct;
				}

				// This is the opposite rule from checkout: only a file whose COUT_BY is non-empty
				// can be checked in. Otherwise the method fails with M_6231.
				if (oDsOut.Tables[0].Rows[0]["COUT_BY"].ToString().Equals(""))
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6231"), 2020117, true);
					goto L_EndFunct;
				}

				int iFileID = Convert.ToInt32(oDsOut.Tables[0].Rows[0]["FILE_ID"].ToString());
				sOriginalName = oDsOut.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

				if (rsSourcePath.Equals(""))
				{
					// CheckFileExists makes the dialog accept only an existing file, and the
					// dialog starts with the stored original name.
					OpenFileDialog oF = new OpenFileDialog();
					oF.RestoreDirectory = true;
					oF.CheckFileExists = true;
					oF.FileName = sOriginalName;

					if (oF.ShowDialog() == DialogResult.Cancel)
					{
						iReturn = 0;
						goto L_EndFunct;
					}

					rsSourcePath = oF.FileName;
				}

				sOriginalName = Path.GetFileName(rsSourcePath);
				// The content is written through FileManager.FileManager rather than the
				// cFileManager gateway used by checkout.
				FileManager.FileManager oFMan = new FileManager.FileManager(ref oTools);

				//UPDATE FILE TABLE
				if (oFMan.Overwrite(iFileID, rsSourcePath, ref rsErr) < 1)
					throw new Exception(rsErr);

				//MAKE REPLICATION OBSOLETE
				if (oFMan.MakeReplicationObsolete(iFileID, ref rsErr) < 1)
					throw new Exception(rsErr);
			}
			catch (Exception oExp)
			{
				// Failures from Overwrite or MakeReplicationObsolete arrive here as exceptions
				// carrying rsErr, and the method then returns -1.
				rsErr = oExp.Message;

				try
				{
					oTools.ErrorLog(oExp.ToString(), oExp.Message, "", "DocumentTools", "Utilities"); ;
				}
				catch { }
				
				goto L_EndFunct;
			}

			// Success requires both calls to return at least 1, and they must run in this order:
			// overwrite first, then make the replication obsolete.
			iReturn = 1;
			L_EndFunct:
			return iReturn;
		}

		/// <summary>
		/// This method follows the same steps and return codes as Checkin_Associated. The only
		/// difference is that the file content is written with OverwriteCN instead of Overwrite.
		/// </summary>
		public int Checkin_AssociatedCN(int viAssociatedFileID, ref string rsSourcePath, ref string rsErr)
		{
			int iRetVal = -1;
			int iReturn = -1;
			string sOriginalName = "";
			string[] aQuery = new string[2];
			DataSet oDsOut = new DataSet();

			aQuery[0] = "*, SELECT FI.ORIGINAL_F_NAME, FI.FILE_ID, FI.COUT_BY " +
				 " FROM   DOC_INFO_ASSO " +
				   " INNER JOIN FILE_INDEX FI " +
				   " ON FI.FILE_ID = DOC_INFO_ASSO.FILE_ID " +
					" WHERE  DOC_ID_ASSO = " + viAssociatedFileID.ToString();

			try
			{

				iRetVal = oTools.GetData(oTools.Native, aQuery, ref oDsOut, ref rsErr);
				if (iRetVal != 1)
					goto L_EndFunct;

				if (oDsOut.Tables[0].Rows.Count == 0)
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6108"), 2020116, true);
					goto L_EndFunct;
				}

				// The file must be checked out, which means COUT_BY is non-empty.
				if (oDsOut.Tables[0].Rows[0]["COUT_BY"].ToString().Equals(""))
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6231"), 2020117, true);
					goto L_EndFunct;
				}

				int iFileID = Convert.ToInt32(oDsOut.Tables[0].Rows[0]["FILE_ID"].ToString());
				sOriginalName = oDsOut.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

				if (rsSourcePath.Equals(""))
				{
					OpenFileDialog oF = new OpenFileDialog();
					oF.RestoreDirectory = true;
					oF.CheckFileExists = true;
					oF.FileName = sOriginalName;

					// Cancelling returns 0 and leaves rsSourcePath empty.
					if (oF.ShowDialog() == DialogResult.Cancel)
					{
						iReturn = 0;
						goto L_EndFunct;
					}

					rsSourcePath = oF.FileName;
				}

				sOriginalName = Path.GetFileName(rsSourcePath);
				FileManager.FileManager oFMan = new FileManager.FileManager(ref oTools);

				//UPDATE FILE TABLE
				if (oFMan.OverwriteCN(iFileID, rsSourcePath, ref rsErr) < 1)
					throw new Exception(rsErr);

				//MAKE REPLICATION OBSOLETE
				if (oFMan.MakeReplicationObsolete(iFileID, ref rsErr) < 1)
					throw new Exception(rsErr);
			}
			catch (Exception oExp)
			{
				rsErr = oExp.Message;

				try
				{
					oTools.ErrorLog(oExp.ToString(), oExp.Message, "", "DocumentTools", "Utilities"); ;
				}
				catch { }
				
				goto L_EndFunct;
			}

			iReturn = 1;
			L_EndFunct:
			return iReturn;
		}

		/// <summary>
		/// Undo check-out of associated document.
		/// </summary>
		/// <param name="viAssociatedFileID">Id of associated file (Table doc_Info_Asso).</param>
		public int UndoCheckout_Assoicated(int viAssociatedFileID, ref string rsErr)
		{
			// Undoes a checkout by clearing the checkout columns in FILE_INDEX with a direct SQL
			// update, without going through cDocument. It returns 1 or -1 only, never 0.
			int iRetVal = -1;
			int iReturn = -1;
			string sDate = "";
			string[] aQuery = new string[1];
			string[] aReturn = new string[1];
			DataSet oDsOut = new DataSet();

			aQuery[0] = "*, SELECT FI.ORIGINAL_F_NAME, FI.FILE_ID, FI.COUT_BY " +
				 " FROM   DOC_INFO_ASSO " +
				   " INNER JOIN FILE_INDEX FI " +
				   " ON FI.FILE_ID = DOC_INFO_ASSO.FILE_ID " +
					" WHERE  DOC_ID_ASSO = " + viAssociatedFileID.ToString();
			try
			{

				iRetVal = oTools.GetData(oTools.Native, aQuery, ref oDsOut, ref rsErr);
				if (iRetVal != 1)
					goto L_EndFunct;

				if (oDsOut.Tables[0].Rows.Count == 0)
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6108"), 2020119, true);
					goto L_EndFunct;
				}

				// A file whose COUT_BY is empty is not checked out, so there is nothing to undo
				// and the method fails with M_6231.
				if (oDsOut.Tables[0].Rows[0]["COUT_BY"].ToString().Equals(""))
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6231"), 2020120, true);
					goto L_EndFunct;
				}

				// If the server date cannot be read, rsErr is replaced with M_6009 and the update
				// is not run.
				iRetVal = oTools.GetDate(ref sDate, ref rsErr);
				if (iRetVal != 1)
				{
					rsErr = MsgManager.GetMessage("M_6009");
                    goto L_EndFunct;
                 }
					sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
					// A subquery finds the file from the association ID and sets all four checkout
					// columns to NULL. Later COUT_BY checks then read "" and treat the file as not
					// checked out.
					aQuery[0] = "Update FILE_INDEX Set " +
						" COUT_BY = null , COUT_ON = null, " +
						" COUT_MCID = null, " +
						" COUT_PATH = null " +
						" where FILE_ID = ( SELECT FILE_ID FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + viAssociatedFileID.ToString() + ")";

				iRetVal = oTools.ExecuteSQL(oTools.Native, aQuery, ref aReturn, ref rsErr);
				if (iRetVal != 1)
					goto L_EndFunct;

				// The first element of aReturn must convert to 1, and any other number fails with
				// M_6243. A non-numeric value throws in Convert.ToInt32 and ends in the catch
				// block.
				if (Convert.ToInt32(aReturn[0].ToString()) != 1)
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6243"), 2020121, true);
					goto L_EndFunct;
				}

			}
			catch (Exception oExp)
			{
				rsErr = oExp.Message;
				try
				{
					oTools.ErrorLog(oExp.ToString(), oExp.Message, "", "DocumentTools", "Utilities"); ;
				}
				catch { }
				
				goto L_EndFunct;
			}

			iReturn = 1;
			L_EndFunct:
			return iReturn;
		}

		/// <summary>
		/// Undo check-out of associated document.
		/// </summary>
		/// <param name="viDocID">Id of parent document Table doc_dcis</param>
		/// <param name="viAssociatedFileID">Id of associated file to be checked-in (Table doc_Info_Asso).</param>
		public int UndoCheckout_Assoicated_WithCancelCheckoutValidation(int viDocID, int viAssociatedFileID, ref string rsErr)
		{
			// Undoes a checkout through cDocument.UndoCheckOut using only the association's
			// FILE_ID. This method does not check COUT_BY itself.
			int iReturn = -1;
			string[] aQuery = new string[1];

			try
			{
				cDocument oDocProcess = new cDocument(ref oTools);
				DataSet  oDsDocDetails = null,oDsFileDetails=null;
				DataRow oNewRow = null;
				string sErr = string.Empty;

				// The schema is fetched before the lookup so that its INPUT_MAIN table is ready to
				// receive the request row.
				if (oDocProcess.GetSchema_Document(NucleusEnumerators.Document.Operations.UndoCheckOut, ref oDsDocDetails, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
					throw new Exception(sErr);
				aQuery[0] = "*,  SELECT FILE_ID FROM DOC_INFO_ASSO WHERE DOC_ID_ASSO = " + viAssociatedFileID.ToString();
				// The method fails with M_5971 when GetData does not return 1, the dataset is
				// null, it has no table, or the table has no rows. Short-circuiting means
				// Rows.Count is read only when a table exists.
				if (!(oTools.GetData(oTools.Native, aQuery, ref oDsFileDetails, ref sErr) == 1 && oDsFileDetails != null && oDsFileDetails.Tables.Count >= 1) || oDsFileDetails.Tables[0].Rows.Count < 1)
					throw new Exception(MsgManager.GetMessage("M_5971"));
					oNewRow = oDsDocDetails.Tables["INPUT_MAIN"].NewRow();
				oNewRow["PROCESS_ID"] = 1;
				// FILE_ID is copied as the raw column value, without converting it to int.
				oNewRow["FILE_ID"] = oDsFileDetails.Tables[0].Rows[0]["FILE_ID"];
				oDsDocDetails.Tables["INPUT_MAIN"].Rows.Add(oNewRow);
				oDsDocDetails.AcceptChanges();
				if (oDocProcess.UndoCheckOut(ref oDsDocDetails, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
					throw new Exception(sErr);

			
			}
			catch (Exception oExp)
			{
				// rsErr is written only on failure, and the caller's value is left untouched on
				// success.
				rsErr = oExp.Message;
				try
				{
					oTools.ErrorLog(oExp.ToString(), oExp.Message, "", "DocumentTools", "Utilities"); ;
				}
				catch { }
				
				goto L_EndFunct;
			}

			iReturn = 1;
			L_EndFunct:
			return iReturn;
		}

		/// <summary>
		/// Replaces the content of an associated file by its association ID. It selects COUT_BY but
		/// does not test it, so the replacement proceeds whether or not the file is checked out.
		/// </summary>
		public int Replace_Associated(int viAssociatedFileID, ref string rsSourcePath, ref string rsErr)
		{
			int iRetVal = -1;
			int iReturn = -1;
			string sOriginalName = string.Empty;
			string[] aQuery = new string[1];
			DataSet oDsOut = new DataSet();

			aQuery[0] = "*, SELECT FI.ORIGINAL_F_NAME, FI.COUT_BY,FI.FILE_ID " +
				 " FROM DOC_INFO_ASSO " +
				   " INNER JOIN FILE_INDEX FI " +
				   " ON FI.FILE_ID = DOC_INFO_ASSO.FILE_ID " +
					" WHERE DOC_ID_ASSO =  " + viAssociatedFileID.ToString();

			try
			{

				iRetVal = oTools.GetData(oTools.Native, aQuery, ref oDsOut, ref rsErr);
				if (iRetVal != 1)
					goto L_EndFunct;

				if (oDsOut.Tables[0].Rows.Count == 0)
				{
					// An unknown association ID fails with M_6108.
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6108"), 2020126, true);
					goto L_EndFunct;
				}

				int iFileID = Convert.ToInt32(oDsOut.Tables[0].Rows[0]["FILE_ID"].ToString());
				sOriginalName = oDsOut.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();

				if (rsSourcePath.Equals(""))
				{
					OpenFileDialog oF = new OpenFileDialog();
					oF.RestoreDirectory = true;
					oF.CheckFileExists = true;
					oF.FileName = sOriginalName;

					// Cancelling the dialog here returns 1, the same value as success, and leaves
					// rsSourcePath empty.
					if (oF.ShowDialog() == DialogResult.Cancel)
					{
						iReturn = 1;
						goto L_EndFunct;
					}

					rsSourcePath = oF.FileName;
				}

				sOriginalName = Path.GetFileName(rsSourcePath);

				// Overwrite writes the chosen file over the existing FILE_ID. No replication step
				// follows here, unlike in the checkin methods.
				FileManager.FileManager oFMan = new FileManager.FileManager(ref oTools);
				//UPDATE FILE TABLE
				if (oFMan.Overwrite(iFileID, rsSourcePath, ref rsErr) < 1)
					throw new Exception(rsErr);
			}
			catch (Exception oExp)
			{
				rsErr = oExp.Message;
				try
				{
					oTools.ErrorLog(oExp.ToString(), oExp.Message, "", "DocumentTools", "Utilities"); ;

				}
				catch { }
				
				goto L_EndFunct;
			}

			iReturn = 1;
			L_EndFunct:
			return iReturn;
		}

		/// <summary>
		/// Replaces the file of the association described by the first row of roDs. It validates
		/// that row, chooses and checks the new file, copies it to a temp location and uploads it.
		/// It then calls cDocument.Replace on the same FILE_ID, updates the caller's row and raises
		/// a replication request. It returns 1 on success or cancel and -1 with rsErr otherwise.
		/// </summary>
		public int Replace_Associated(string vsAssociatedFilePath, ref DataSet roDs, ref string rsErr)
		{
			bool blnIsReadOnly = false;
			string sOriginalName = string.Empty;
			string sFileName = string.Empty;

			int iRetVal = -1;
			int iReturn = -1;

			int iDocIdAsso = 0;
			int iAssoID = 0;

			int iAssociationType = -1;
			string sMachineName = string.Empty;

			string sfpReturn = "";
			string sDate = "";
			string sTempFile = string.Empty;
			string sErr = string.Empty;

			// The class-level sFileText holds the path as it was passed in. It is filled from the
			// dialog further down only when it is empty.
			sFileText = vsAssociatedFilePath;
			if (roDs == null)
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6991"), 2020101, true);
				goto L_EndFunct;
			}

			if (roDs.Tables.Count == 0)
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6991"), 2020102, true);
				goto L_EndFunct;
			}

			// Each missing piece of roDs (null, no table, no row) gets the same message M_6991
			// with a different number.
			if (roDs.Tables[0].Rows.Count == 0)
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6991"), 2020103, true);
				goto L_EndFunct;
			}

			if (roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString().Equals(""))
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5393"), 2020104, true);
				goto L_EndFunct;
			}

			iAssociationType = Convert.ToInt32(roDs.Tables[0].Rows[0]["ASSOCIATION_TYPE"].ToString());
			if (roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString().Equals(""))
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6372"), 2020105, true);
				goto L_EndFunct;
			}

			// LINK_OBJECT_ID must be present and must not be 0. For example, "0" passes the empty
			// check but is rejected here with M_6373.
			if (Convert.ToInt32(roDs.Tables[0].Rows[0]["LINK_OBJECT_ID"].ToString()) == 0)
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6373"), 2020106, true);
				goto L_EndFunct;

			}

			if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Equals(""))
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6375"), 2020107, true);
				goto L_EndFunct;
			}

			if (vsAssociatedFilePath.Trim().Equals(""))
			{
				OpenFileDialog ODFile = new OpenFileDialog();
				ODFile.RestoreDirectory = true;
				ODFile.CheckFileExists = true;
				ODFile.Multiselect = false;

				if (ODFile.ShowDialog() == DialogResult.Cancel)
				{
					iReturn = 1;
					goto L_EndFunct;
				}

				vsAssociatedFilePath = ODFile.FileName;
				if (sFileText.Length < 1)
					sFileText = vsAssociatedFilePath;
			}

			if (!File.Exists(vsAssociatedFilePath))
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6996"), 2020108, true);
				goto L_EndFunct;
			}

			sFileName = Path.GetFileName(vsAssociatedFilePath);
			// The file name alone, without its folder, must be at most 200 characters, so a
			// 201-character name fails with M_3832.
			if (sFileName.Length > 200)
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_3832"), 702023, true);
				goto L_EndFunct;
			}

			try
			{
				FileStream oF = null;
				// The file is opened only to read its length. A zero-byte file is rejected with
				// M_4562.
				oF = File.OpenRead(vsAssociatedFilePath);
				if (oF != null && oF.Length == 0)
				{
					rsErr = oTools.GetMessage(MsgManager.GetMessage("M_4562"), 702023, true);
					oF.Close();
					goto L_EndFunct;

				}
				if (oF != null)
				{
					oF.Close();
					oF.Dispose();
					oF = null;
				}
			}
			catch (Exception)
			{
				// If the file cannot be opened, the user is asked whether to go on. No ends the
				// method with -1, and Yes continues to the temp copy.
				if (MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_3821"), 706005, true), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				{
					goto L_EndFunct;
				}
			}

			try
			{
				// CopyFiletoTemp returns the temp path, the read-only flag and the original name
				// through its ref arguments. The later upload depends on sTempFile.
				iRetVal = CopyFiletoTemp(ref blnIsReadOnly, ref sTempFile, ref sOriginalName);
			}
			catch (Exception Exce)
			{
				rsErr = MsgManager.GetMessage("M_5845");

				try
				{
					oTools.ErrorLog(Exce.ToString(), Exce.Message, "DocumentTools ", "", "Document");
				}
				catch { }
				
				goto L_EndFunct;
			}

			// The server date is read once and later used for both the created and the last-edited
			// audit times.
			iRetVal = oTools.GetDate(ref sDate, ref rsErr);

			if (iRetVal != 1)
			{
				rsErr = MsgManager.GetMessage("M_6009");
				goto L_EndFunct;
			}

			sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			try
			{
				int iOriginalFileID = -1;
				int iVersionNO = 0;

				FileManager.FileManager oFMan = new FileManager.FileManager(ref oTools);
				cFileManager oFManGW = new cFileManager(ref oTools);
				// The temp copy is uploaded, not the user's file. sfpReturn receives the upload
				// location, which becomes TEMP_FILE_URL in the replace request.
				if (oFManGW.UploadFile(sTempFile, ref sfpReturn, ref iVersionNO, ref rsErr, -1, null) != 1)
					throw new Exception(rsErr);

				// The class-level iFileId is taken from the caller's FILE_ID, and the replace
				// targets that same file.
				iFileId = Convert.ToInt32(roDs.Tables[0].Rows[0]["FILE_ID"].ToString());

				//RE-ORG
				cDocument oDocProcess = new cDocument(ref oTools);
				NucleusEnumerators.ReturnCode_Nucleus eRCode;
				DataSet oDsDocDetails = null;
				DataRow oNewRow;
				if (oDocProcess.GetSchemaReplace(ref oDsDocDetails, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.Successful)
				{
					throw new Exception(sErr);
				}

                string sExt = string.Empty;
                // GetOriginalFileName splits the name and gives back its extension in sExt. The
                // other two outputs are not used here.
                if (sFileName.Length > 0)
                {
                    string strOriginalName = string.Empty;
                    string strEmptyRevision = string.Empty;
                    GetOriginalFileName(sFileName, out strOriginalName, out sExt, out strEmptyRevision);
                }

                // The request row describes the new content: the new name, type, uploaded location
                // and source path. The row's DESCRIPTION is passed on as COMMENTS.
                oNewRow = oDsDocDetails.Tables["INPUT_MAIN"].NewRow();
                oNewRow["PROCESS_ID"] = 1;
                oNewRow["ORIGINAL_F_NAME"] = sFileName;
                oNewRow["FILE_ID"] = iFileId;
                oNewRow["FILE_TYPE"] = sExt;
                oNewRow["TEMP_FILE_URL"] = sfpReturn;
                oNewRow["SOURCE_LOCATION"] = vsAssociatedFilePath;
                oNewRow["FILE_COMPOSITION"] = 0;
                oNewRow["COMMENTS"] = roDs.Tables[0].Rows[0]["DESCRIPTION"].ToString();
                oDsDocDetails.Tables["INPUT_MAIN"].Rows.Add(oNewRow);
                oDsDocDetails.AcceptChanges();

                eRCode = oDocProcess.Replace(ref oDsDocDetails, ref sErr);
                if (eRCode != NucleusEnumerators.ReturnCode_Nucleus.Successful)
                {
                    throw new Exception(sErr);
                }

                // The file is replaced in place: the association and its FILE_ID stay as they were.
                iDocIdAsso = oTools.ConvertToInt(roDs.Tables[0].Rows[0]["DOC_ID_ASSO"]);
                iAssoID = oTools.ConvertToInt(roDs.Tables[0].Rows[0]["ASSO_ID"]);
                iOriginalFileID = iFileId;

				//END RE-ORG
				roDs.Tables[0].Rows[0]["DOC_ID_ASSO"] = iDocIdAsso;
				// The caller's row is updated to show the new name and audit fields, with CREATED
				// and LAST_EDITED set to the same server time. AcceptChanges then leaves the row
				// unchanged.
				roDs.Tables[0].Rows[0]["ASSO_ID"] = iAssoID;
				roDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"] = sFileName;
				roDs.Tables[0].Rows[0]["FILE_ID"] = iOriginalFileID;
				roDs.Tables[0].Rows[0]["CREATED_BY"] = oTools.LoginName; ;
				roDs.Tables[0].Rows[0]["CREATED_ON"] = Convert.ToDateTime(sDate);
				roDs.Tables[0].Rows[0]["LAST_EDITED_BY"] = oTools.LoginName;
				roDs.Tables[0].Rows[0]["LAST_EDITED_ON"] = Convert.ToDateTime(sDate);
				roDs.AcceptChanges();

				sfpReturn = string.Empty;
				sMachineName = string.Empty;
				// A LINK_OBJECT_TYPE of "12" raises replication without a project reference. Every
				// other type goes through CheckAndRaiseReplicationRequest with the association ID.
				if (roDs.Tables[0].Rows[0]["LINK_OBJECT_TYPE"].ToString().Trim().Equals("12"))
				{
					iRetVal = oFMan.RaiseReplicationRequestWithoutProjectRef(iOriginalFileID, vsAssociatedFilePath, ref sMachineName);
				}
				else
				{
					iRetVal = oFMan.CheckAndRaiseReplicationRequest(iAssoID, iOriginalFileID, true, false, vsAssociatedFilePath, -1, ref sMachineName);
				}

				// A replication result of -1 ends the method with -1 even though the replace has
				// already completed.
				if (iRetVal == -1)
					goto L_EndFunct;

			}
			catch (Exception Exp)
			{
				rsErr = Exp.Message;
				try
				{
					oTools.ErrorLog(Exp.ToString(), Exp.Message, "", "DocumentTools", "Utilities"); ;
				}
				catch { }
				
				goto L_EndFunct;
			}

			iReturn = 1;
			L_EndFunct:
			return iReturn;
		}

		///<summary>
		///Replacement of associated file via Associated File Manager.
		///</summary>
		public int Replace_Associated_New(string vsAssociatedFilePath, int iDocIdAsso, int iFileID, string sNewAssoPurpose, string sNewDesc, ref string rsErr)
		{
			// Replaces an associated file and updates the association's purpose and description.
			// The given file is checked, uploaded directly without a temp copy, and sent through
			// cDocument.Replace. DOC_INFO_ASSO is then updated, and a cancelled dialog returns 1.
			int iRetVal = -1;
			int iReturn = -1;

			bool blnIsReadOnly = false;

			string sDate = "";
			string sOriginalName = string.Empty;
			string[] aQuery = new string[1];
			string[] aReturn = new string[1];

			FileStream oFS = null;

			if (vsAssociatedFilePath.Trim().Equals(""))
			{
				OpenFileDialog ODFile = new OpenFileDialog();
				ODFile.RestoreDirectory = true;
				ODFile.CheckFileExists = true;
				ODFile.Multiselect = false;

				if (ODFile.ShowDialog() == DialogResult.Cancel)
				{
					iReturn = 1;
					goto L_EndFunct;
				}

				vsAssociatedFilePath = ODFile.FileName;
			}

			if (!File.Exists(vsAssociatedFilePath))
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6996"), 2020108, true);
				goto L_EndFunct;
			}

			// IsReadOnly must itself succeed, and a read-only file is then refused with message
			// 2020109.
			iRetVal = IsReadOnly(vsAssociatedFilePath, ref blnIsReadOnly, ref rsErr);
			if (iRetVal != 1)
				goto L_EndFunct;

			if (blnIsReadOnly)
			{
				rsErr = oTools.GetMessage("The file selected to add is 'ReadOnly' and you cannot add a 'ReadOnly' file to 'Wrench'.  Please change the 'ReadOnly' file property of the selected file and try again", 2020109, true);
				goto L_EndFunct;
			}

            sOriginalName = Path.GetFileName(vsAssociatedFilePath);

            if (sOriginalName.Length > 200)
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_3832"), 702023, true);
				goto L_EndFunct;
			}

			try
			{
				// The file is opened to read its length, and an open failure ends the method with
				// M_5845.
				oFS = File.OpenRead(vsAssociatedFilePath);
			}
			catch (Exception Exp)
			{
				rsErr = MsgManager.GetMessage("M_5845");

				try
				{
					oTools.ErrorLog(Exp.ToString(), Exp.Message, "DocumentTools ", "", "Document");
				}
				catch { }
				
				goto L_EndFunct;
			}

			if (oFS.Length == 0)
			{
				rsErr = oTools.GetMessage(MsgManager.GetMessage("M_4562"), 702023, true);
				oFS.Close();
				goto L_EndFunct;
			}
			else
			{
				// The stream is closed before the upload so the file is not held open while it is
				// sent.
				oFS.Close();

				iRetVal = oTools.GetDate(ref sDate, ref rsErr);
				if (iRetVal != 1)
				{
					throw new Exception(MsgManager.GetMessage("M_6009"));
				}

				sDate = Convert.ToDateTime(sDate).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
				try
				{
					cDocument oDocProcess = new cDocument(ref oTools);
					Nucleus_GateWay.cFileManager cFileMgmt = new cFileManager(ref oTools);
					NucleusEnumerators.ReturnCode_Nucleus eReturnCode = NucleusEnumerators.ReturnCode_Nucleus.Unknown;
					cUtilities oUtilities = new cUtilities(ref oTools);

					DataRow oNewRow = null;
					DataSet oDsDocDetails = new DataSet();
					string sfpURL = string.Empty;
					int iFileVersion = 0;
					int ivError = 0;

					// An upload result below 1 returns -1 at once, with rsErr as the upload set
					// it.
					if (cFileMgmt.UploadFile(vsAssociatedFilePath, ref sfpURL, ref iFileVersion, ref rsErr, ivError, null) < 1)
					{
						return iReturn;
					}

					eReturnCode = oDocProcess.GetSchemaReplace(ref oDsDocDetails, ref rsErr);
					if ((int)eReturnCode == -1)
						throw new Exception(rsErr);
					oNewRow = oDsDocDetails.Tables["INPUT_MAIN"].NewRow();
					oNewRow["PROCESS_ID"] = 1;
					oNewRow["FILE_ID"] = iFileID;
					oNewRow["TEMP_FILE_URL"] = sfpURL;
					oNewRow["ORIGINAL_F_NAME"] = Path.GetFileName(vsAssociatedFilePath);
					// Path.GetExtension keeps the leading dot, so "report.pdf" gives ".pdf" as
					// FILE_TYPE.
					oNewRow["FILE_TYPE"] = Path.GetExtension(vsAssociatedFilePath);
					oNewRow["SOURCE_LOCATION"] = vsAssociatedFilePath;
					oDsDocDetails.Tables["INPUT_MAIN"].Rows.Add(oNewRow);
					oDsDocDetails.AcceptChanges();
					eReturnCode = oDocProcess.Replace(ref oDsDocDetails, ref rsErr);
					if ((int)eReturnCode == -1)
					{
						throw new Exception(rsErr);
					}

                    // The new texts pass through CompileSQL and sit inside N'...' literals so
                    // Unicode text is kept. The update runs only after Replace has succeeded.
                    aQuery[0] = "UPDATE DOC_INFO_ASSO " +
						 " SET ASSOC_PURPOSE = N'" + oTools.CompileSQL(sNewAssoPurpose) + "', " +
						 " DESCRIPTION = N'" + oTools.CompileSQL(sNewDesc) + "' " +
						 " WHERE DOC_ID_ASSO = " + iDocIdAsso.ToString();

					// Any ExecuteSQL result other than 1 returns -1 even though the file has
					// already been replaced.
					iRetVal = oTools.ExecuteSQL(oTools.Native, aQuery, ref aReturn, ref rsErr);
					if (iRetVal != 1)
						goto L_EndFunct;

				}
				catch (Exception Exp)
				{
					rsErr = Exp.Message;
					try
					{
						oTools.ErrorLog(Exp.ToString(), Exp.Message, "", "DocumentTools", "Utilities"); ;
					}
					catch { }
					goto L_EndFunct;
				}
			}

			// Reached only when the upload, the replace and the association update have all
			// succeeded.
			iReturn = 1;

			L_EndFunct:
			return iReturn;
		}

		/// <summary>
		/// Removes duplicate rows in the dataset as per the column values
		/// </summary>
		/// <param name="oDsLinkDocDetails">Dataset which has the duplicate rows.</param>
		/// <param name="oDsLinkDocDetailsCopy">Dataset the will have the result of removing duplicate values.</param>
		public static void RemoveDuplicateRows(DataSet oDsLinkDocDetails, ref DataSet oDsLinkDocDetailsCopy)
		{
			// The copy dataset must already have a first table with an IDOC_ID column. Each source
			// row is imported unless that table already holds its IDOC_ID, so the first occurrence
			// wins and rows already in the copy also block matches. For example, source IDs 5, 7,
			// 5 give 5 and 7.
			foreach (DataRow oDr in oDsLinkDocDetails.Tables[0].Rows)
			{
				// Converting to int and back produces a plain numeric filter such as "IDOC_ID =5".
				// A non-numeric IDOC_ID throws.
				if (oDsLinkDocDetailsCopy.Tables[0].Select("IDOC_ID =" + Convert.ToInt32(oDr["IDOC_ID"].ToString()).ToString()).Length>0)
					continue;
				oDsLinkDocDetailsCopy.Tables[0].ImportRow(oDr);
				oDsLinkDocDetailsCopy.AcceptChanges();
			}
		}
		#endregion Library functions
	}
}
