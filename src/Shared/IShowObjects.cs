/*
 * Declares part of the partial IShowObjects: members for documents, tasks, workflows and
 * transmittals, plus the dialogs that go with them. Results come back through ref parameters as
 * well as return values, and many members take a ref string for error text. The usings decide
 * which like-named enums the signatures mean: DocumentType here is
 * NucleusEnumerators.Document.DocumentType, not Enumerators.Document.DocumentType.
 */
using System.Data;
using System.Windows.Forms;
using Shared.NucleusEnumerators;
using Shared.NucleusEnumerators.Document;
using Shared.NucleusEnumerators.Utilities;

namespace Shared
{
    /// <summary>
    /// What the suite's main window does for the library (oTools.oIShowObj): shows objects and its own screens, and
    /// runs the operations that live there. The Host hands in an implementation (ShowObjects is the plain one).
    /// </summary>
    public partial interface IShowObjects
    {
        /// <summary>
        /// eDocType uses the NucleusEnumerators numbering, where 11 is CUSTOMVIEWS; a value from
        /// Enumerators.Document.DocumentType would need a cast and would mean something else.
        /// </summary>
        int Add_File(ref int riFileId, string sFilePath, ref string rsErr, DocumentType eDocType);
        int AssignDocumentGenealogyintoTask(int iTaskId, ref string rsErr);
        int BulkRoute(ref DataSet roDsObjects, string sObjectType, ref DataSet roDsOut, ref string rsErr);
        int BypassTasks(string[] saTaskIds, bool bBypass, int iMode);
        /// <summary>
        /// Nucleus_Objects and WrenchDriveSecurityOperation come from NucleusEnumerators and its
        /// Utilities namespace, both imported above.
        /// </summary>
        void CreateWrenchDriveSecurityFlag(int iObjectId, Nucleus_Objects eObject, int iParentId, WrenchDriveSecurityOperation eOperation, string sLoginName, string sRemarks);
        int CustomizeGenoGroups(ref Tools roTools, ref DataSet roDsViews, int iObject, ref int riRet, ref string rsUpdateGrpRows, ref string rsNewGrpLabel, ref string rsErr);
        int GetDocStatus(int iDocId, ref string rsErr);
        int Get_WFTeam(ref DataSet roDsWFTeam, int iMode, ref bool rbMulti, ref string rsSelectedIds, int iSelected, bool bShowAll);
        bool IsDocLinkedToOtherObjects(int iDocId, ref string rsErr);
        int IsDocLinkedToOtherTransmittal(int iDocId, ref string rsErr);
        void SetWSPreviewCancel();
        int Show(int iDocId, ref string rsOut);
        /// <summary>
        /// reResult is the Windows Forms DialogResult, not
        /// Enumerators.MessagesDialog.DialogResult1.
        /// </summary>
        void ShowCheckOutComments_Form(ref Tools roTools, ref DataSet roDs, int iDocId, bool bXrefEnable, ref DataSet roDsOut, ref DialogResult reResult);
        void ShowCheckinComments_Form(ref Tools roTools, ref DataSet roDs, int iDocId, DataSet oDsXrefSet, DataSet oDsNucleusDoc, int iOrderId, ref string rsCheckoutPath, ref DataSet roDsOut, ref bool rbReplaceCancelled, int iCheck, ref DataTable roDtDetails, bool[] baXref);
        void ShowMultipleDocumentUI_AddEmailAsLinked(ref Tools roTools, ref int riTaskId, ref DataSet roDsEmail, ref DataSet roDsSend, ref DataSet roDsResult, ref int riGenoKey, ref int riAttachment);
        void ShowTaskDetails(int iTaskId, int iStartPage);
        /// <summary>
        /// UICalledFrom is written out in full because Shared.Enumerators.Transmittal is not
        /// imported in this file.
        /// </summary>
        void ShowTransmittalFrmWS(bool bRelease, string sOrderId, string sOrderNo, DataSet oDsDocs, int iTransCategory, string sTransType, string sTransTypeId, ref bool rbRefreshWS, int iMode, Shared.Enumerators.Transmittal.UICalledFrom eCalledFrom);
        int StartWF(DataSet oDsTasks, int iOrderId, ref string rsErr, ref bool rbIsDisallow, ref int riCorreId, ref bool rbIsTskHasWF);
        void UserInAdminGroup(ref bool rbIsAdmin, ref string rsErr);
        int ValidateReleaseTransDocs(ref DataTable roDtDocs, ref string rsErr);
        int View(int iObjectId, ref string rsErr, int iRevNo, int iVersionNo);
    }
}
