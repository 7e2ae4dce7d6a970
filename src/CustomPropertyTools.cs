/*
 * Loads characteristic captions and their class descriptions for task, document, part, part-group
 * and order object types into a caller-supplied DataSet. Each method builds one SQL statement and
 * passes it to Tools.GetData on the Native connection. Every method follows the same pattern:
 * reset the shared sSQL and iRet fields, fill roDs through GetData, then return GetData's result,
 * or -1 when the query fails, an exception is caught or input is rejected. Error reporting differs
 * by method: some copy the error text into rsErr, others show a MessageBox. Every catch handler
 * writes to oTools.ErrorLog and swallows any failure of that logging call.
 */
namespace Utilities
{
using System;
using System.Data;
using System.Windows.Forms;
using Shared;
using WMsg;

public class CustomPropertyTools
	{
		#region Member Variables

		/// <summary>
		/// Tools instance supplied at construction; every query, message lookup and error-log call
		/// goes through it, including the ones inside catch handlers.
		/// </summary>
		Tools oTools;
		DataSet oDs;
		/// <summary>
		/// One-element statement batch handed to GetData; each method replaces it with a fresh
		/// array before building its query.
		/// </summary>
		string[] sSQL;
		string[] sStatus;
		/// <summary>
		/// Result of the last call; each method sets it to -1 first, so any path that never reaches
		/// GetData, or throws before GetData returns, reports -1.
		/// </summary>
		int iRet;
		/// <summary>
		/// Error text filled by GetData; it is not cleared between calls, so a MessageBox that
		/// appends it shows whatever GetData last wrote there.
		/// </summary>
		string sErr;

		#endregion

		#region Global methods
		/// <summary>
		/// Keeps the caller's Tools object; the constructor never reassigns roTools, so the ref
		/// changes only how the argument is passed.
		/// </summary>
		public CustomPropertyTools(ref Tools roTools)
		{
			oTools = roTools;
		}
		/// <summary>
		/// Lists characteristics of every class linked to any task type; DISTINCT collapses rows
		/// that repeat when one class is linked to several task types. On failure rsErr receives
		/// GetData's error text or the exception message.
		/// </summary>
		public int GetTaskCharacterList(ref DataSet roDs,ref string rsErr)
		{
			sSQL = new string[1];
			oDs =new  DataSet();
			iRet = -1;
			try
			{
				sSQL[0] = "*,SELECT DISTINCT CHAR_MSTR.CAPTION, CLASS_MSTR.CL_DESCR,  CHAR_MSTR.CH_ID, OBJ_TYPE_CLASS.CL_ID  FROM OBJ_TYPE_CLASS INNER JOIN CLASS_CHAR_MSTR ON OBJ_TYPE_CLASS.CL_ID = CLASS_CHAR_MSTR.CL_ID  INNER JOIN CHAR_MSTR ON CLASS_CHAR_MSTR.CH_ID = CHAR_MSTR.CH_ID  INNER JOIN CLASS_MSTR ON CLASS_CHAR_MSTR.CL_ID = CLASS_MSTR.CL_ID  WHERE (OBJ_TYPE_CLASS.TSKTYP_ID IS NOT NULL)";
				// A -1 return marks failure; any other value is passed back to the caller
				// unchanged.
				iRet = oTools.GetData(oTools.Native,sSQL,ref  roDs,ref sErr);
				if(iRet == -1)
				{
					rsErr = sErr;
					goto CleanUp;
				}
			}
			catch(Exception e)
			{
				rsErr = e.Message;
				try
				{
					// Logging sits in its own empty catch so a failing log call cannot escape the
					// handler; the method still returns -1.
					oTools.ErrorLog(e.ToString(), e.Message, "", "CustomPropertyTools", "Utilities");
				}
				catch
				{
				}
			}
			// Both the failure jump and the normal fall-through end here, so the label only
			// returns iRet.
			CleanUp:
				return iRet;
		}
		/// <summary>
		/// Document counterpart of the task list, filtering OBJ_TYPE_CLASS on DOCTYP_CODE instead
		/// of TSKTYP_ID and selecting CL_ID in place of the task-type class id column.
		/// </summary>
		public int GetDocumentCharecterList(ref DataSet roDs,ref string rsErr)
		{
			sSQL = new string[1];
			oDs =new  DataSet();
			iRet = -1;
			try
			{
				// The AND means a row counts as a document type only when the code is non-null and
				// non-empty, so a row whose code is NULL or empty is left out. Unlike the task query, this
				// overload leaves rsErr untouched on failure.
				sSQL[0] = "*,SELECT DISTINCT  CHAR_MSTR.CAPTION, CLASS_MSTR.CL_DESCR,  CLASS_MSTR.CL_ID, CHAR_MSTR.CH_ID  FROM OBJ_TYPE_CLASS INNER JOIN CLASS_CHAR_MSTR ON  OBJ_TYPE_CLASS.CL_ID = CLASS_CHAR_MSTR.CL_ID INNER JOIN  CHAR_MSTR ON CLASS_CHAR_MSTR.CH_ID = CHAR_MSTR.CH_ID INNER JOIN  CLASS_MSTR ON CLASS_CHAR_MSTR.CL_ID = CLASS_MSTR.CL_ID  WHERE  (OBJ_TYPE_CLASS.DOCTYP_CODE IS NOT NULL)  AND (OBJ_TYPE_CLASS.DOCTYP_CODE <> N'')";
				iRet = oTools.GetData(oTools.Native,sSQL,ref  roDs,ref sErr);
				if(iRet == -1)
					goto CleanUp;
			}
			catch(Exception e)
			{
				// The catch path shows a message instead of setting rsErr; the appended text is
				// the sErr field, while the exception itself goes only to ErrorLog.
				MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_990"), 2010005, true) + Environment.NewLine + sErr,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				try
				{
					oTools.ErrorLog(e.ToString(), e.Message, "", "CustomPropertyTools", "Utilities");
				}
				catch
				{
				}
			}

			CleanUp:
				return iRet;
            
		}
		/// <summary>
		/// Joins CUSTOM_OBJ_TYPE_CLASS_LINK on O_C_LINK_ID = CL_ID and keeps link rows whose
		/// OBJ_TYPE is 2, instead of filtering on an OBJ_TYPE_CLASS column. Errors go into rsErr as
		/// in the task list.
		/// </summary>
		public int GetPartCharacterList(ref DataSet roDs,ref string rsErr)
		{
			sSQL = new string[1];
			oDs =new  DataSet();
			iRet = -1;
			try
			{
				sSQL[0] = "*,SELECT DISTINCT  CHAR_MSTR.CAPTION, CLASS_MSTR.CL_DESCR,  CLASS_MSTR.CL_ID, CHAR_MSTR.CH_ID  FROM OBJ_TYPE_CLASS INNER JOIN CLASS_CHAR_MSTR ON  OBJ_TYPE_CLASS.CL_ID = CLASS_CHAR_MSTR.CL_ID INNER JOIN  CHAR_MSTR ON CLASS_CHAR_MSTR.CH_ID = CHAR_MSTR.CH_ID INNER JOIN  CLASS_MSTR ON CLASS_CHAR_MSTR.CL_ID = CLASS_MSTR.CL_ID  INNER JOIN  CUSTOM_OBJ_TYPE_CLASS_LINK ON CLASS_CHAR_MSTR.CL_ID = CUSTOM_OBJ_TYPE_CLASS_LINK.O_C_LINK_ID  WHERE  (CUSTOM_OBJ_TYPE_CLASS_LINK.OBJ_TYPE=2) ";
				iRet = oTools.GetData(oTools.Native,sSQL,ref  roDs,ref sErr);
				if(iRet == -1)
				{
					rsErr = sErr;
					goto CleanUp;
				}
			}
			catch(Exception e)
			{
				rsErr = e.Message;
				try
				{
					oTools.ErrorLog(e.ToString(), e.Message, "", "CustomPropertyTools", "Utilities");
				}
				catch
				{
				}
			}

			CleanUp:
				return iRet;
		}
		/// <summary>
		/// Characteristics for a single task type given as text; no DISTINCT is applied, and
		/// TSKTYP_ID is returned as a column.
		/// </summary>
		public int GetTaskCharacterList(string objTypeCode,ref DataSet roDs,ref string rsErr)
		{
			sSQL = new string[1];
			oDs =new  DataSet();
			iRet = -1;
			try
			{
				long lTaskTypeId;
				// Non-numeric input returns -1 without querying, showing a message or touching
				// rsErr. For example, "12" yields TSKTYP_ID =12, while "12a" or null fails the
				// parse. Only the parsed number's text reaches the SQL.
				if(!long.TryParse(objTypeCode, out lTaskTypeId))
					goto CleanUp;
				sSQL[0] = "*,SELECT CLASS_MSTR.CL_ID, CLASS_MSTR.CL_DESCR, CHAR_MSTR.CH_ID, CHAR_MSTR.CAPTION, OBJ_TYPE_CLASS.TSKTYP_ID FROM OBJ_TYPE_CLASS INNER JOIN CLASS_CHAR_MSTR ON OBJ_TYPE_CLASS.CL_ID = CLASS_CHAR_MSTR.CL_ID INNER JOIN CHAR_MSTR ON CLASS_CHAR_MSTR.CH_ID = CHAR_MSTR.CH_ID INNER JOIN CLASS_MSTR ON CLASS_CHAR_MSTR.CL_ID = CLASS_MSTR.CL_ID WHERE     (OBJ_TYPE_CLASS.TSKTYP_ID =" + lTaskTypeId.ToString() + ") ";
				iRet = oTools.GetData(oTools.Native,sSQL,ref  roDs,ref sErr);
				if(iRet == -1)
					goto CleanUp;
			}
			catch(Exception e)
			{
				MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_990"), 2010003, true) + Environment.NewLine + sErr,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				try
				{
					oTools.ErrorLog(e.ToString(), e.Message, "", "CustomPropertyTools", "Utilities");
				}
				catch
				{
				}
			}

			CleanUp:
				return iRet;
		}
		/// <summary>
		/// Keyed by an integer, so the id's ToString goes straight into the WHERE clause; for
		/// example, 7 gives ORDTYP_ID =7. CL_DESCR is the first column here, unlike in the task
		/// queries.
		/// </summary>
		public int GetOrderCharacterList(int objTypeID,ref DataSet roDs,ref string rsErr)
		{
			sSQL = new string[1];
			oDs =new  DataSet();
			iRet = -1;
			try
			{
				sSQL[0] = "*,SELECT  CLASS_MSTR.CL_DESCR,  CHAR_MSTR.CAPTION, CLASS_MSTR.CL_ID,  CHAR_MSTR.CH_ID,  OBJ_TYPE_CLASS.TSKTYP_ID  FROM OBJ_TYPE_CLASS INNER JOIN  CLASS_CHAR_MSTR ON OBJ_TYPE_CLASS.CL_ID = CLASS_CHAR_MSTR.CL_ID INNER JOIN  CHAR_MSTR ON CLASS_CHAR_MSTR.CH_ID = CHAR_MSTR.CH_ID INNER JOIN  CLASS_MSTR ON CLASS_CHAR_MSTR.CL_ID = CLASS_MSTR.CL_ID  WHERE (OBJ_TYPE_CLASS.ORDTYP_ID =" + objTypeID.ToString()+ ")";
				iRet = oTools.GetData(oTools.Native,sSQL,ref  roDs,ref sErr);
				if(iRet == -1)
					goto CleanUp;
			}
			catch(Exception e)
			{
				MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_990"), 2010004, true) + Environment.NewLine + sErr,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				try
				{
					oTools.ErrorLog(e.ToString(), e.Message, "", "CustomPropertyTools", "Utilities");
				}
				catch
				{
				}
			}

			CleanUp:
				return iRet;
		}
		public int GetDocumentCharecterList(string objTypeCode,ref DataSet roDs,ref string rsErr)
		{
			sSQL = new string[1];
			oDs =new  DataSet();
			iRet = -1;
			try
			{
				// Null becomes an empty string and each single quote is doubled before the value
				// is placed in the N'' literal, so O'Neil becomes N'O''Neil'. A null code
				// therefore matches rows whose DOCTYP_CODE is empty.
				sSQL[0] = "*,SELECT CLASS_MSTR.CL_ID, CLASS_MSTR.CL_DESCR, CHAR_MSTR.CH_ID, CHAR_MSTR.CAPTION, OBJ_TYPE_CLASS.DOCTYP_CODE FROM OBJ_TYPE_CLASS INNER JOIN CLASS_CHAR_MSTR ON OBJ_TYPE_CLASS.CL_ID = CLASS_CHAR_MSTR.CL_ID INNER JOIN CHAR_MSTR ON CLASS_CHAR_MSTR.CH_ID = CHAR_MSTR.CH_ID INNER JOIN CLASS_MSTR ON CLASS_CHAR_MSTR.CL_ID = CLASS_MSTR.CL_ID WHERE (OBJ_TYPE_CLASS.DOCTYP_CODE =  N'"+(objTypeCode ?? "").Replace("'", "''")+"')";
				iRet = oTools.GetData(oTools.Native,sSQL,ref  roDs,ref sErr);
				if(iRet == -1)
					goto CleanUp;
			}
			catch(Exception e)
			{
				MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_990"), 2010006, true) + Environment.NewLine + sErr,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				try
				{
					oTools.ErrorLog(e.ToString(), e.Message, "", "CustomPropertyTools", "Utilities");
				}
				catch
				{
				}
			}
			CleanUp:
				return iRet;
		}
        /// <summary>
        /// Part-group version; the code is escaped the same way as the document code and compared
        /// with PARTGROUP_CODE.
        /// </summary>
        public int GetPartGroupCharacterList(string objTypeCode, ref DataSet roDs, ref string rsErr)
        {
            sSQL = new string[1];
            oDs = new DataSet();
            iRet = -1;
            try
            {
                sSQL[0] = "*,SELECT CLASS_MSTR.CL_ID, CLASS_MSTR.CL_DESCR, CHAR_MSTR.CH_ID, CHAR_MSTR.CAPTION, OBJ_TYPE_CLASS.TSKTYP_ID FROM OBJ_TYPE_CLASS INNER JOIN CLASS_CHAR_MSTR ON OBJ_TYPE_CLASS.CL_ID = CLASS_CHAR_MSTR.CL_ID INNER JOIN CHAR_MSTR ON CLASS_CHAR_MSTR.CH_ID = CHAR_MSTR.CH_ID INNER JOIN CLASS_MSTR ON CLASS_CHAR_MSTR.CL_ID = CLASS_MSTR.CL_ID WHERE     (OBJ_TYPE_CLASS.PARTGROUP_CODE = N'" + (objTypeCode ?? "").Replace("'", "''") + "') ";
                iRet = oTools.GetData(oTools.Native, sSQL, ref roDs, ref sErr);
                if (iRet == -1)
                    goto CleanUp;
            }
            catch (Exception e)
            {
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_990"), 2010007, true) + Environment.NewLine + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", "CustomPropertyTools", "Utilities");
                }
                catch
                {
                }
            }
        CleanUp:
            return iRet;
        }

        #region ALRARO Methods

        /// <summary>
        /// ALRARO import overload. Any flag other than 1 returns -1 without running a query or setting
        /// rsErr.
        /// </summary>
        public int GetTaskCharacterList(ref DataSet roDs, int AlraroTaskImport, ref string rsErr)
        {
            sSQL = new string[1];
            oDs = new DataSet();
            iRet = -1;

            if (AlraroTaskImport == 1)
            {
                try
                {
                    // Only CAPTION and CH_ID are selected, with DISTINCT, so a characteristic
                    // shared by several classes appears once. CLASS_MSTR is not joined because no
                    // class columns are needed.
                    sSQL[0] = "*,SELECT DISTINCT  CHAR_MSTR.CAPTION,  CHAR_MSTR.CH_ID  FROM OBJ_TYPE_CLASS INNER JOIN  CLASS_CHAR_MSTR ON OBJ_TYPE_CLASS.CL_ID = CLASS_CHAR_MSTR.CL_ID  INNER JOIN CHAR_MSTR ON CLASS_CHAR_MSTR.CH_ID = CHAR_MSTR.CH_ID  WHERE (OBJ_TYPE_CLASS.TSKTYP_ID IS NOT NULL)";
                    iRet = oTools.GetData(oTools.Native, sSQL, ref roDs, ref sErr);
                    if (iRet == -1)
                    {
                        // Unlike the other overloads, a -1 from GetData here also shows a message,
                        // built from the M_1002 text, before returning.
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1002"), 2010008, true) + Environment.NewLine + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        goto CleanUp;
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1002"), 2010009, true) + Environment.NewLine + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "", "CustomPropertyTools", "Utilities");
                    }
                    catch
                    {
                    }
                }
            }
        CleanUp:
            return iRet;
        }
        /// <summary>
        /// Document import overload with the same flag rule as the task import. A GetData failure
        /// returns -1 silently, and only an exception shows a message.
        /// </summary>
        public int GetDocumentCharecterList(ref DataSet roDs, int AlraroDocImport, ref string rsErr)
        {
            sSQL = new string[1];
            oDs = new DataSet();
            iRet = -1;
            if (AlraroDocImport == 1)
            {
                try
                {
                    // CLASS_MSTR is joined even though none of its columns are selected; the inner
                    // join drops characteristics whose class has no CLASS_MSTR row.
                    sSQL[0] = "*,SELECT DISTINCT  CHAR_MSTR.CAPTION,  CHAR_MSTR.CH_ID  FROM OBJ_TYPE_CLASS INNER JOIN  CLASS_CHAR_MSTR ON OBJ_TYPE_CLASS.CL_ID = CLASS_CHAR_MSTR.CL_ID INNER JOIN  CHAR_MSTR ON CLASS_CHAR_MSTR.CH_ID = CHAR_MSTR.CH_ID INNER JOIN  CLASS_MSTR ON CLASS_CHAR_MSTR.CL_ID = CLASS_MSTR.CL_ID  WHERE     (OBJ_TYPE_CLASS.DOCTYP_CODE IS NOT NULL) AND (OBJ_TYPE_CLASS.DOCTYP_CODE <> N'')";
                    iRet = oTools.GetData(oTools.Native, sSQL, ref roDs, ref sErr);
                    if (iRet == -1)
                        goto CleanUp;
                }
                catch(Exception ex)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_990"), 2010010, true) + Environment.NewLine + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "", "CustomPropertyTools", "Utilities");
                    }
                    catch
                    {
                    }
                }
            }
        CleanUp:
            return iRet;

        }
        #endregion

        #endregion
    }
}
