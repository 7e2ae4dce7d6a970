/*
 * Turns a shown field value into its stored key by looking it up in a database table, and declares
 * the shared structs, enums and constant classes that document handling uses. GetPropertyKeyValue
 * chooses a query by field name, runs it through oTools.GetData, and copies the first row's key
 * back through its ref parameters. Failures are not raised to the caller: the catch copies the
 * message into sErr and logs it through oTools.ErrorLog, so callers must check sErr after each
 * call. The static fields are shared by every DocumentTools instance.
 */
using System;
using System.Windows.Forms;
using Shared;
using System.Data;
using System.Security.Principal;
using System.Drawing;
using System.Management;


using Nucleus_GateWay.Utilities;

using System.Net.Sockets;

using Microsoft.Win32;
using Application = System.Windows.Forms.Application;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace Utilities
{
    public partial class DocumentTools
    {
        #region EPC

        /// <summary>
        /// The results come back through the ref parameters. If a query succeeds but matches no
        /// row, sPropertyKeyValue keeps whatever the caller passed in. iOriginType is read only by
        /// the ORIGIN_NAME case.
        /// </summary>
        public void GetPropertyKeyValue(string sFieldName, ref string sPropertyValue, ref string sPropertyKeyValue,
            ref string sErr, int iOriginType = -1)
        {
            // A one-element array, because GetData takes an array of statements.
            string[] sSql = new string[1];
            // This is passed by ref, so GetData may replace it; the null check below covers that.
            DataSet ds = new DataSet();
            try
            {
                // An empty name skips all the work. A null name passes the first test and throws
                // on Length, and the catch turns that into an sErr message.
                if ((sFieldName != "") && (sFieldName.Length > 0))
                {
                    // The same empty and null handling applies to the value being looked up.
                    if ((sPropertyValue != "") && (sPropertyValue.Length > 0))
                    {
                        // Only these five names are recognised. Any other name leaves every ref
                        // parameter, including sErr, unchanged.
                        switch (sFieldName)
                        {
                            case "GENEALOGY_STRING":
                                sSql[0] = "*,SELECT GENO_KEY FROM GENEALOGY WHERE GENEALOGY_STRING = N'" +
                                          oTools.CompileSQL(sPropertyValue) + "' ";
                                // A result above zero is taken as success. Otherwise the message
                                // GetData left in sErr is thrown, so the catch below logs it.
                                if (oTools.GetData(oTools.Native, sSql, ref ds, ref sErr) > 0)
                                {
                                    if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                                        sPropertyKeyValue = ds.Tables[0].Rows[0]["GENO_KEY"].ToString().Trim();
                                }
                                else
                                    throw new Exception(sErr);

                                break;

                            case "ORDER_NO":
                                sSql[0] = "*,SELECT ORDER_ID FROM ORDER_MASTER WHERE ORDER_NO =  N'" +
                                          oTools.CompileSQL(sPropertyValue) + "'";
                                if (oTools.GetData(oTools.Native, sSql, ref ds, ref sErr) > 0)
                                {
                                    if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                                        sPropertyKeyValue = ds.Tables[0].Rows[0]["ORDER_ID"].ToString().Trim();
                                }
                                else
                                    throw new Exception(sErr);

                                break;

                            case "ORIGIN_NAME":
                                // The match is against the name followed by its type in brackets.
                                // For example, ORIGIN_NAME "Pump" with ORIGIN_TYPE "VND" matches
                                // the input "Pump(VND)". Rows are also filtered on ORIGIN equal to
                                // iOriginType, which is -1 unless the caller passes a value.
                                sSql[0] = "*, SELECT ORIGIN_CODE,ORIGIN_NAME FROM ORIGIN WHERE ORIGIN_NAME+'('+ORIGIN_TYPE+')' =  N'" +
                                          oTools.CompileSQL(sPropertyValue) + "' AND ORIGIN=" + iOriginType.ToString();
                                if (oTools.GetData(oTools.Native, sSql, ref ds, ref sErr) > 0)
                                {
                                    if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                                    {
                                        sPropertyKeyValue = ds.Tables[0].Rows[0]["ORIGIN_CODE"].ToString().Trim();
                                        // Overwrites the caller's value with the bare name, so
                                        // "Pump(VND)" comes back as "Pump".
                                        sPropertyValue = ds.Tables[0].Rows[0]["ORIGIN_NAME"].ToString().Trim();
                                    }
                                }
                                else
                                    throw new Exception(sErr);

                                break;

                            case "DOC_ORIGIN_TYPE":
                                // The value is upper-cased first, so "vnd" and "VND" find the same
                                // row.
                                sSql[0] = "*, SELECT ORIGIN FROM ORIGIN WHERE ORIGIN_TYPE =  N'" +
                                          oTools.CompileSQL(sPropertyValue.ToUpper()) + "'";
                                if (oTools.GetData(oTools.Native, sSql, ref ds, ref sErr) > 0)
                                {
                                    if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                                        sPropertyKeyValue = ds.Tables[0].Rows[0]["ORIGIN"].ToString().Trim();
                                }
                                else
                                    throw new Exception(sErr);

                                break;

                            case "WF_TEAM_NAME":
                                sSql[0] = "*,SELECT WF_TEAM_ID FROM WF_TEAM_MST WHERE WF_TEAM_NAME =  N'" +
                                          oTools.CompileSQL(sPropertyValue) + "'";
                                if (oTools.GetData(oTools.Native, sSql, ref ds, ref sErr) > 0)
                                {
                                    if ((ds != null) && (ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                                        sPropertyKeyValue = ds.Tables[0].Rows[0]["WF_TEAM_ID"].ToString().Trim();
                                }
                                else
                                    throw new Exception(sErr);

                                break;
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // The short message goes back to the caller, while the full exception text,
                // including the stack trace, goes to the log.
                sErr = oException.Message;
                try
                {
                    // Any exception from logging is dropped, so the method always returns
                    // normally, with sErr already set.
                    this.oTools.ErrorLog(oException.ToString(), oException.Message, "", "DocumentTools", "Utilities");
                }
                catch
                {
                }
            }
        }

        #endregion


        #region Public Variables

        //created this variable because when we checkin a file without document existing, in transmittal we need to create the document..
        //it needs the id of the checked in document.. to get that id , this variable was created.
        public static int iDocIdForCheckedInDocument = -1; // to hold doc id of last checked in doc

        /// <summary>
        /// These three start at -1 and, being static, keep one value for the whole process rather
        /// than one per instance.
        /// </summary>
        private static int _iDocAsCheckOut = -1;
        private static int _iChkinWindowHide = -1;
        private static int _iChkOutWindowHide = -1;

        #endregion


        #region Structure & Enums

        /// <summary>
        /// Carries the identifying and status fields of one document revision, keyed by iDocGenoKey
        /// and iFileId, together with sheet, file path and release details.
        /// </summary>
        public struct LinkSourceData
        {
            public int iDocGenoKey;
            public string sDocNo;
            public string sDocDesc;
            public int iRevisionNo;
            public string sClientDocNo;
            public string sVendorDocNo;
            public int iOrderId;

            public int iFileId;
            public int iRevSeriesId; // Revision Series Id
            public int iDocObjType;

            public int iDocStatus;

            public string sSheetNo;
            public string sSheetSize;
            public int iNoOfSheet;
            public string sExternalRevNo;
            public string sFilePath;
            public string sReleasedOn;
            public string sReleasedBy;
        }


        /// <summary>
        /// Application natives current supported: SOLIDEDGE and PRO/E Wildfire
        /// </summary>
        public enum NativeApplication : int
        {
            /// <summary>
            /// Error is 0, so an unset NativeApplication reads as Error.
            /// </summary>
            Error = 0,
            SolidEdge = 1,
            ProEngineer = 2
        }

        /// <summary>
        /// Records who checked a file out, when, from which machine, and to what path. All fields
        /// are strings, including the date.
        /// </summary>
        public struct CheckoutDetails
        {
            public string ChechOutBy;
            public string CheckOutOn;
            public string CheckOutPC;
            public string CheckOutPath;
            public string ExternalFileID;
        }

        /// <summary>
        /// Numbering starts at 1 and counts up, so Genealogy is 2 and Workflow is 6. Zero is not a
        /// named member.
        /// </summary>
        public enum Asso_Stamp_Objects : int
        {
            ApprovalStatusCode = 1,
            Genealogy,
            InternalStatusCode,
            Project,
            UserGroup,
            Workflow
        }

        public enum StampRuntimeStatus : int
        {
            /// <summary>
            /// Deleted is 0, so a default StampRuntimeStatus reads as Deleted. Obsolete is 4.
            /// </summary>
            Deleted = 0,
            Alive,
            New,
            NewDeleted,
            Obsolete
        }

        /// <summary>
        /// Yes through Cancel run from 1 to 5. Unknown (-1) is separate from Not_specified, the
        /// default of 0.
        /// </summary>
        public enum TemplateMap : int
        {
            Unknown = -1,
            Not_specified = 0,
            Yes = 1,
            No,
            YesToAll,
            NoToAll,
            Cancel
        }

        /// <summary>
        /// Uses the same numbers as TemplateMap from -1 to 4, only without Cancel, so casting
        /// between the two keeps the names for those values.
        /// </summary>
        public enum TransmittalCache : int
        {
            Unknown = -1,
            Not_specified = 0,
            Yes = 1,
            No,
            YesToAll,
            NoToAll
        }

        /// <summary>
        /// Image is 0 and is the default. Date is 2.
        /// </summary>
        public enum StampType : int
        {
            Image = 0,
            Text,
            Date
        }

        /// <summary>
        /// These are int constants rather than an enum, so they compare directly with plain integer
        /// status values.
        /// </summary>
        public static class DocumentStatus
        {
            public const int WorkInProgress = 0;
            public const int Released = 1;
            public const int WorkflowCompleted = 2;
            public const int Approved = 3;
        }

        /// <summary>
        /// Released here is 3, the same number as DocumentStatus.Approved, while
        /// DocumentStatus.Released is 1.
        /// </summary>
        public enum DocStatus : int
        {
            TransmittalReleased = 1,
            Released = 3
        }

        /// <summary>
        /// Pairs a document's current internal and user revision numbers, and its lifecycle-state
        /// numbers, with the values proposed for the next revision, plus a message string.
        /// </summary>
        public struct GetRevisionDetails
        {
            public int iDocId;
            public int iRevSeriesId;
            public int iInternalRevNo;
            public int iLcsInternalRevNo;
            public int iNewInternalRevNumber;
            public int iNewLcsInternalRevNumber;
            public string sUserRevNumber;
            public string sNewUserRevNumber;
            public string sNewLcsUserRevNumber;
            public string sOldLcs;
            public string sMessage;
            public string sNewLCS;
        }
        
        /// <summary>
        /// These are string codes, so comparisons against them are exact and case-sensitive.
        /// </summary>
        public static class LinkObjectType
        {
            public const string Order = "ORD";
            public const string Document = "DOC";
            public const string WorkBreakDown = "ALRARO";
            public const string Workflow = "WF";
            public const string MomentsOfMeeting = "MOM";
            public const string DCN = "DCN";
            public const string DCR = "DCR";
            public const string Mail = "MAIL";
            public const string NotApplicable = "NA";
            public const string BOM = "BOM";
            public const string Part = "PRT";
        }


        /// <summary>
        /// Values run from 0 to 16, apart from NotApplicable, which is -999 so it cannot collide
        /// with any real type.
        /// </summary>
        public static class AssociationType
        {
            public const int Markup = 0;
            public const int Comment = 1;
            public const int Xref = 2;
            public const int Ole = 3;
            public const int Spector = 4;
            public const int Sheet = 5;
            public const int Attachment = 6;
            public const int MailAttachment = 7;
            public const int WorflowFile = 8;
            public const int Annotations = 9;
            public const int NotApplicable = -999;
            public const int SquadCheckComments = 10;
            public const int ClientComment = 11;
            public const int MainDocument = 12;
            public const int LinkedDocument = 13;
            public const int DocumentReferredExisting = 14;
            public const int DocumentReferredNew = 15;
            public const int ClientCommentExisting = 16;
        }

        /// <summary>
        /// Set is 0 and Get is 1. A default value therefore means Set.
        /// </summary>
        public enum PreviewCacheOperation : int
        {
            Set = 0,
            Get
        }

        /// <summary>
        /// Numbered 0 to 3 in declaration order, with Copy as the default.
        /// </summary>
        public enum CopyPurpose : int
        {
            Copy = 0,
            View,
            Checkout,
            PDFConvertion
        }

        /// <summary>
        /// Only two members: None at -1 and UiCustomisation at 1. Zero has no name.
        /// </summary>
        public enum HelpGridCalledFrom : int
        {
            None = -1,
            UiCustomisation = 1
        }

        /// <summary>
        /// Numbering starts at 1, so the default value of 0 is not a named member.
        /// </summary>
        public enum DocumentModificationType : int
        {
            RevisionChange = 1,
            VersionChange = 2,
            Release = 3,
            Clientcomment_add = 4,
            Clientcomment_Checkin = 5
        }

        /// <summary>
        /// The string form of the revision-increment choice. Yes, No and Prompt line up by name
        /// with the integers in IncrimentRevMode.
        /// </summary>
        public static class CheckinIncrimentRevTypes
        {
            public const string Yes = "Yes";
            public const string No = "No";
            public const string Prompt = "Prompt";
            public const int a = 0;
        }


        /// <summary>
        /// No is 0, so an unset integer here reads as No. Prompt is 2.
        /// </summary>
        public static class IncrimentRevMode
        {
            public const int No = 0;
            public const int Yes = 1;
            public const int Prompt = 2;
        }

        /// <summary>
        /// Numbered 0 to 3 in declaration order, with Save as the default.
        /// </summary>
        public enum Operation : int
        {
            Save = 0,
            Replace,
            SetView,
            ApplySettingsAll
        }

        #endregion Structure & Enums
    }
}
