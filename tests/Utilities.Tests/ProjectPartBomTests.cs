/*
 * Integration tests that drive the business-logic tool classes for projects, parts, BOMs and
 * custom characteristics against the database as a logged-in administrator. Each test seeds rows
 * directly with SQL through the shared Tools object. It then calls one or two tool methods built
 * with ref oTools and reads tables or the returned DataSets back to check the result. Small seed
 * helpers for orders, users, genealogies, parts, documents and BOMs return the new keys from
 * INSERT ... RETURNING, so tests can chain them. The constructor points CAccessGateway at the same
 * Tools before any tool class is created, and prompts are answered through Kit's Dialogs and
 * MessageBoxes wrappers.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;
using WBizLogics;
using Enumerators = Shared.Enumerators;
using Xunit;
using static Utilities.Tests.Kit;

namespace Utilities.Tests
{
    /// <summary>OrderTools, PartTools, BOMTools, CustomPropertyTools, called after login with ref Tools.</summary>
    public class ProjectPartBomTests
    {
        /// <summary>
        /// The session shared by every tool object in a test; it is passed by ref because each tool
        /// constructor takes ref Tools, and tests change its LoginName and SuppressMails directly.
        /// </summary>
        private Tools oTools;
        /// <summary>
        /// Receives error text from the tool calls by ref; some tests read it afterwards for a
        /// message key or refusal text.
        /// </summary>
        private string sErr = string.Empty;

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test and each
        /// one starts as ADMIN with mails suppressed.
        /// </summary>
        public ProjectPartBomTests()
        {
            // As a logged-in administrator: the session's Tools, handed to the business-logic layer.
            oTools = new Tools { LoginName = "ADMIN", UserName = "Administrator", SuppressMails = 1 };
            // CAccessGateway's members are static, so each test instance replaces them with its
            // own Tools and login.
            CAccessGateway.moTools = oTools;
            CAccessGateway.msLoginName = oTools.LoginName;
        }

        /// <summary>
        /// Converts the first column of the first row of the query; a query returning no rows
        /// throws on Rows[0] rather than giving 0. Used both for scalar SELECTs and for INSERT ...
        /// RETURNING keys.
        /// </summary>
        private int Int(string sSql, params object[] oa) { return oTools.ConvertToInt(oTools.Query(sSql, oa).Rows[0][0]); }
        /// <summary>
        /// Same as Int but returns a string; Convert.ToString turns a DBNull cell into an empty
        /// string.
        /// </summary>
        private string Str(string sSql, params object[] oa) { return Convert.ToString(oTools.Query(sSql, oa).Rows[0][0]); }

        private int NewOrder(int iStatus = 0)
        {
            // PM13 and the rate 42.5 are the values ProjectDetailsAreReadForItsResource reads
            // back; iStatus 1 gives the completed project the reopen test needs, and 0 gives an
            // open one.
            return Int("INSERT INTO ORDER_MASTER (ORDER_NO, PROJECT_MANAGER, ORDER_STATUS, MAN_HOUR_RATE) VALUES (@p0, 'PM13', @p1, 42.5) RETURNING ORDER_ID", "P13-" + Uid(), iStatus);
        }

        private string NewUser()
        {
            // The generated login is used as both LOGIN_NAME and USER_NAME.
            string sLogin = "u13_" + Uid();
            oTools.Execute("INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME) VALUES (@p0, @p0)", sLogin);
            return sLogin;
        }

        private int NewGeno(int iObject, int iCategory = 0)
        {
            // Each genealogy gets a G13- string, the prefix GetPartGenokey's result is later
            // checked against.
            return Int("INSERT INTO GENEALOGY (OBJECT, OBJECT_CATEGORY, GENEALOGY_STRING) VALUES (@p0, @p1, @p2) RETURNING GENO_KEY", iObject, iCategory, "G13-" + Uid());
        }

        private int NewPart(int iApprovalReqd = 0, string sCreatedBy = "ADMIN")
        {
            // A Part genealogy is made first so the part has a GENO_KEY; iApprovalReqd 1 makes a
            // part that must be approved before release, and sCreatedBy sets the creator the
            // release mail test expects to be mailed.
            return Int("INSERT INTO PART_MASTER (PART_NO, GENO_KEY, IS_APPROVAL_REQD, CREATED_BY) VALUES (@p0, @p1, @p2, @p3) RETURNING PART_ID",
                "PT13-" + Uid(), NewGeno((int)Enumerators.Objects.Part), iApprovalReqd, sCreatedBy);
        }

        private int NewDocWithParts(params int[] iaParts)
        {
            // The document is created with DOC_STATUS 1 and then linked to each given part with
            // the Link type; with no parts it stays unlinked.
            int iDoc = Int("INSERT INTO DOC_INFO (DOC_NO, DOC_STATUS) VALUES (@p0, 1) RETURNING IDOC_ID", "D13-" + Uid());
            foreach (int iPart in iaParts)
                oTools.Execute("INSERT INTO PART_DOCUMENTS (PART_ID, IDOC_ID, LINK_TYPE) VALUES (@p0, @p1, @p2)", iPart, iDoc, (int)Enumerators.EntityCRDocLink.Link);
            return iDoc;
        }

        /// <summary>
        /// A freshly inserted part reads 0 here, the value the blocked-release test expects to be
        /// kept.
        /// </summary>
        private int PartStatus(int iPart) { return Int("SELECT PART_STATUS FROM PART_MASTER WHERE PART_ID = @p0", iPart); }

        // OrderTools ---------------------------------------------------------------------------------

        [Fact]
        public void ProjectDetailsAreReadForItsResource()
        {
            OrderTools oOrder = new OrderTools(ref oTools);
            int iOrder = NewOrder(), iOther = NewOrder(), iFound = 0;
            // Makes ADMIN, the constructor's login, a resource of iOrder only; iOther gets no
            // resource row, which the final access check depends on.
            oTools.Execute("INSERT INTO ORDER_RESOURCES (ORDER_ID, LOGIN_NAME) VALUES (@p0, 'ADMIN')", iOrder);
            string sNo = Str("SELECT ORDER_NO FROM ORDER_MASTER WHERE ORDER_ID = @p0", iOrder);
            DataSet oDs = new DataSet();
            decimal dRate = 0;
            // Each getter returns 1 on success and fills its ref argument; Find_OrderId works the
            // other way, from ORDER_NO back to the id.
            Assert.Equal(1, oOrder.Get_Order_Details(iOrder, ref oDs, ref sErr));
            Assert.Equal(sNo, oDs.Tables[0].Rows[0]["ORDER_NO"].ToString());
            Assert.Equal(1, oOrder.Find_OrderId(sNo, ref iFound, ref sErr));
            Assert.Equal(iOrder, iFound);
            Assert.Equal("PM13", oOrder.GetProjectManager(iOrder));
            Assert.Equal(1, oOrder.Get_ManHourRate(iOrder, ref dRate, ref sErr));
            Assert.Equal(42.5m, dRate);
            Assert.Equal(1, oOrder.IsProjectRes(iOrder, Enumerators.Objects.Project, sErr));
            // Not a resource of the other project, which is not open to all: no access.
            Assert.Equal(0, oOrder.IsProjectRes(iOther, Enumerators.Objects.Project, sErr));
        }

        [Fact]
        public void ResourcePoolListsTheProjectsUsers()
        {
            // Both users go into the same group and are added to the project through
            // ORDER_RES_GROUP, one row per user.
            int iOrder = NewOrder(), iGroup = Uid();
            string sU1 = NewUser(), sU2 = NewUser();
            foreach (string sUser in new[] { sU1, sU2 })
            {
                oTools.Execute("INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME) VALUES (@p0, @p1)", iGroup, sUser);
                oTools.Execute("INSERT INTO ORDER_RES_GROUP (ORDER_ID, USER_GROUP_ID, LOGIN_NAME) VALUES (@p0, @p1, @p2)", iOrder, iGroup, sUser);
            }
            DataSet oDs = new DataSet();
            Assert.Equal(1, new OrderTools(ref oTools).Get_ResoucePool(iOrder, ref oDs, ref sErr));
            // The two logins read back are put in ordinal order with ArrayOrder.OrderBy before the
            // comparison.
            Assert.Equal(new[] { sU1, sU2 }, new[] { oDs.Tables[0].Rows[0]["LOGIN_NAME"].ToString(), oDs.Tables[0].Rows[1]["LOGIN_NAME"].ToString() }.OrderBy());
        }

        [Fact]
        public void TeamMembersInTheProjectAreasPoolAreListed()
        {
            // The user is reached through a chain: member of a group, staged on workflow team
            // iTeam at stage 1, and registered with that group as a resource of the project area.
            int iOrder = NewOrder(), iGroup = Uid(), iTeam = Uid(), iAreaCode = Uid();
            string sUser = NewUser();
            oTools.Execute("INSERT INTO USER_GROUP_MSTR (GROUP_CODE, GROUP_DESC) VALUES (@p0, 'Piping')", iGroup);
            oTools.Execute("INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME) VALUES (@p0, @p1)", iGroup, sUser);
            oTools.Execute("INSERT INTO WF_TEAM_STAGE_DET (WF_TEAM_ID, STAGE_ID, STAGE_NAME) VALUES (@p0, 1, 'Check')", iTeam);
            oTools.Execute("INSERT INTO WF_TEAM_RES_DET (WF_TEAM_ID, STAGE_ID, LOGIN_NAME, GROUP_CODE) VALUES (@p0, 1, @p1, @p2)", iTeam, sUser, iGroup);
            // AREACODE_ID is the value later given to Get_ResoucePool, while the returned
            // ORD_AREA_ID is what the area's resource row refers to.
            int iArea = Int("INSERT INTO ORDER_AREA (ORDER_ID, AREACODE_ID, AREA_CODE) VALUES (@p0, @p1, 'A1') RETURNING ORD_AREA_ID", iOrder, iAreaCode);
            oTools.Execute("INSERT INTO ORDER_AREA_RESOURCES (ORD_AREA_ID, LOGIN_NAME, USER_GROUP_ID) VALUES (@p0, @p1, @p2)", iArea, sUser, iGroup);
            DataSet oDs = new DataSet();
            // This overload takes the team, the project, 0 and the area code; Assert.Single then
            // requires exactly one row in the result.
            Assert.Equal(1, new OrderTools(ref oTools).Get_ResoucePool(iTeam, iOrder, 0, iAreaCode, ref oDs, ref sErr));
            Assert.Equal(sUser, Assert.Single(oDs.Tables[0].Select())["LOGIN_NAME"].ToString());
        }

        [Fact]
        public void ApprovalCodesOfProjectAndGenealogy()
        {
            // A Document genealogy whose approval map gives code C a response value of 50.
            int iOrder = NewOrder(), iGeno = NewGeno((int)Enumerators.Objects.Document);
            oTools.Execute("INSERT INTO ORDER_APP_STATUS_CODES (ORDER_ID, APP_STAT_CODE, DESCRIPTION) VALUES (@p0, 'A', 'Approved'), (@p0, 'B', 'Comments')", iOrder);
            oTools.Execute("INSERT INTO DP_LEVEL_DOC_APPR_MAP (GENO_KEY, APP_STAT_CODE, RESPONSE_VALUE) VALUES (@p0, 'C', 50)", iGeno);
            int iDoc = Int("INSERT INTO DOC_INFO (DOC_NO, GENO_KEY) VALUES ('D13', @p0) RETURNING IDOC_ID", iGeno);
            DataSet oDs = new DataSet(), oDsGeno = new DataSet();
            OrderTools oOrder = new OrderTools(ref oTools);
            // Project codes come from ORDER_APP_STATUS_CODES (two rows, A and B); the genealogy
            // codes are reached from the document through its GENO_KEY, and RESPONSE_VALUE 50
            // comes back as PERCENTAGE_APPROVAL.
            Assert.Equal(1, oOrder.Get_ApprovalCodes(iOrder, ref oDs, ref sErr));
            Assert.Equal(2, oDs.Tables[0].Rows.Count);
            Assert.Equal(1, oOrder.Get_ApprovalCodesFromGenealogy(iDoc, ref oDsGeno, ref sErr));
            Assert.Equal(50m, Convert.ToDecimal(oDsGeno.Tables[0].Rows[0]["PERCENTAGE_APPROVAL"]));
        }

        [Fact]
        public void BoardsAndNextMomSerialNumber()
        {
            int iOrder = NewOrder(), iNext = 0;
            string sBoard = "B13-" + Uid();
            oTools.Execute("INSERT INTO BOARD_MSTR (BOARD_CODE, DESCRIPTION) VALUES (@p0, 'Board')", sBoard);
            // NEXT_SERIAL_NO 7 is stored for the board, and Get_NextSerialNo is expected to return
            // it unchanged.
            oTools.Execute("INSERT INTO ORDER_MOM_BOARD (ORDER_ID, BOARD_CODE, NEXT_SERIAL_NO) VALUES (@p0, @p1, 7)", iOrder, sBoard);
            DataSet oDs = new DataSet();
            OrderTools oOrder = new OrderTools(ref oTools);
            Assert.Equal(1, oOrder.Get_Board(iOrder, ref oDs, ref sErr));
            Assert.Equal(sBoard, oDs.Tables[0].Rows[0]["BOARD_CODE"].ToString());
            Assert.Equal(1, oOrder.Get_NextSerialNo(iOrder, sBoard, ref iNext, ref sErr));
            Assert.Equal(7, iNext);
        }

        [Fact]
        public void CompletedProjectIsReopened()
        {
            // Status 1 marks the project completed; after ReopenProject, ORDER_STATUS is back to 0
            // and the remark is stored.
            int iOrder = NewOrder(1);
            Assert.Equal(1, new OrderTools(ref oTools).ReopenProject(iOrder, "more work", ref sErr));
            Assert.Equal(0, Int("SELECT ORDER_STATUS FROM ORDER_MASTER WHERE ORDER_ID = @p0", iOrder));
            Assert.Equal("more work", Str("SELECT REOPEN_REMARKS FROM ORDER_MASTER WHERE ORDER_ID = @p0", iOrder));
        }

        [Fact]
        public void OpenProjectIsNotReopened()
        {
            int iOrder = NewOrder(0);
            // MessageBoxes captures any box shown during the call, so the refusal text is searched
            // for in sErr and the captured boxes together.
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Assert.NotEqual(1, new OrderTools(ref oTools).ReopenProject(iOrder, "again", ref sErr));
                Assert.Contains("not completed", sErr + oBoxes.All);
            }
            // COALESCE maps a never-written remark to an empty string, so this checks that nothing
            // was stored.
            Assert.Equal("", Str("SELECT COALESCE(REOPEN_REMARKS, '') FROM ORDER_MASTER WHERE ORDER_ID = @p0", iOrder));
        }

        [Fact]
        public void CorrespondenceIsLinkedAndDelinked()
        {
            int iOrder = NewOrder(), iCorr = Uid();
            OrderTools oOrder = new OrderTools(ref oTools);
            // The same count query is used before and after delinking: 1 after linking, 0 after.
            string sCount = "SELECT COUNT(*) FROM DOC_CORRESPONDENCE_DET WHERE CORR_ID = @p0 AND OBJECT_ID = @p1 AND OBJECT_TYPE = 5";
            Assert.Equal(1, oOrder.LinkCorrespondenceToProject(iOrder, iCorr, "Letters", ref sErr));
            Assert.Equal(1, Int(sCount, iCorr, iOrder));
            // DeLinkCorrespondenceFromProject takes the links as a table of CORR_ID and
            // GROUP_CAPTION rows; this one row matches the link made above.
            DataTable oDt = new DataTable();
            oDt.Columns.Add("CORR_ID", typeof(int));
            oDt.Columns.Add("GROUP_CAPTION", typeof(string));
            oDt.Rows.Add(iCorr, "Letters");
            Assert.Equal(1, oOrder.DeLinkCorrespondenceFromProject(iOrder, oDt, ref sErr));
            Assert.Equal(0, Int(sCount, iCorr, iOrder));
        }

        // PartTools ----------------------------------------------------------------------------------

        [Fact]
        public void PartIsApprovedAndReleased()
        {
            // ApproveAndReleasePart works on a table of PART_ID rows, here one part that needs
            // approval; afterwards the part is Released with two status-history rows.
            int iPart = NewPart(1);
            DataSet oDs = new DataSet(), oDsErr = new DataSet();
            oDs.Tables.Add().Columns.Add("PART_ID", typeof(int));
            oDs.Tables[0].Rows.Add(iPart);
            Assert.Equal(CEnum.ReturnCodes.SUCCESS, new PartTools(ref oTools).ApproveAndReleasePart(oDs, false, ref oDsErr, ref sErr));
            Assert.Equal((int)Enumerators.EntityStatus.Released, PartStatus(iPart));
            Assert.Equal(2, Int("SELECT COUNT(*) FROM PART_STATUS_HISTORY WHERE PART_ID = @p0", iPart));
        }

        [Fact]
        public void ReleasedPartIsNotReleasedAgain()
        {
            // The first release succeeds. A second Release is refused by Validate (-1, bValid
            // false, "already released") and by ChangeStatusPart, which returns FAILURE without
            // adding a history row.
            int iPart = NewPart(), iStatus = 0;
            string sComment = "", sMsg = "";
            bool bValid = true;
            PartTools oPart = new PartTools(ref oTools);
            Assert.Equal(CEnum.ReturnCodes.SUCCESS, oPart.ChangeStatusPart(iPart, ref iStatus, Enumerators.Part_Actions.Release, ref sComment, ref sMsg));
            Assert.Equal(-1, oPart.Validate(iPart, ref bValid, Enumerators.Part_Actions.Release, ref sMsg));
            Assert.False(bValid);
            Assert.Contains("already released", sMsg);
            Assert.Equal(CEnum.ReturnCodes.FAILURE, oPart.ChangeStatusPart(iPart, ref iStatus, Enumerators.Part_Actions.Release, ref sComment, ref sMsg));
            Assert.Equal(1, Int("SELECT COUNT(*) FROM PART_STATUS_HISTORY WHERE PART_ID = @p0", iPart));
        }

        [Fact]
        public void ReleaseMailsThePickedUsersAndRemembersTheAnswer()
        {
            string sCreator = NewUser();
            int iPart = NewPart(0, sCreator), iStatus = 0;
            string sComment = "ready", sMsg = "";
            // Mails are turned on for this test only, and the acting login is switched to a second
            // new user so that the creator and the releaser differ.
            oTools.SuppressMails = 0;
            oTools.LoginName = NewUser();
            // When the user-selection form opens, the handler ticks chkDontShow and presses OK;
            // the ticked box is expected as PART_RELEASE_MAIL 1 in the releaser's MESSAGE_SETTING
            // row.
            using (new Dialogs<frmSelectUsers>(f => { Dialogs.Find<CheckBox>(f, "chkDontShow").Checked = true; Dialogs.Click(f, "btnOK"); }))
                Assert.Equal(CEnum.ReturnCodes.SUCCESS, new PartTools(ref oTools).ChangeStatusPart(iPart, ref iStatus, Enumerators.Part_Actions.Release, ref sComment, ref sMsg));
            // The creator receives a PRT mail for the part whose MESSAGE is the release comment.
            Assert.Equal("ready", Str("SELECT MESSAGE FROM MAIL_BOX WHERE TO_USER = @p0 AND OBJECT_TYPE = 'PRT' AND OBJECT_ID = @p1", sCreator, iPart));
            Assert.Equal(1, Int("SELECT PART_RELEASE_MAIL FROM MESSAGE_SETTING WHERE LOGIN_NAME = @p0", oTools.LoginName));
        }

        [Fact]
        public void DocumentReleaseReleasesAndReviseRevisesItsParts()
        {
            // Two parts are linked to one document. Releasing the document releases both, and
            // revising it moves each to revision 1, under revision and no longer Released.
            int iP1 = NewPart(), iP2 = NewPart(), iDoc = NewDocWithParts(iP1, iP2);
            string sMsg = "";
            PartTools oPart = new PartTools(ref oTools);
            Assert.Equal(CEnum.ReturnCodes.SUCCESS, oPart.ReleasePartOnDocRelease(iDoc, ref sMsg));
            Assert.Equal((int)Enumerators.EntityStatus.Released, PartStatus(iP1));
            Assert.Equal((int)Enumerators.EntityStatus.Released, PartStatus(iP2));
            Assert.Equal(CEnum.ReturnCodes.SUCCESS, oPart.RevisePartOnDocRevise(iDoc, ref sMsg));
            Assert.Equal(2, Int("SELECT COUNT(*) FROM PART_MASTER WHERE PART_ID IN (@p0, @p1) AND PART_REV_NO = 1 AND IS_UNDER_REV = 1 AND PART_STATUS <> @p2",
                iP1, iP2, (int)Enumerators.EntityStatus.Released));
        }

        [Fact]
        public void DocumentReleaseStopsAtAPartAwaitingApproval()
        {
            // A part that needs approval blocks the document release: FAILURE, message key M_5603,
            // and status left at 0.
            int iPart = NewPart(1), iDoc = NewDocWithParts(iPart);
            string sMsg = "";
            Assert.Equal(CEnum.ReturnCodes.FAILURE, new PartTools(ref oTools).ReleasePartOnDocRelease(iDoc, ref sMsg));
            Assert.Equal("M_5603", sMsg);
            Assert.Equal(0, PartStatus(iPart));
        }

        /// <summary>
        /// Releases a new part and adds it to a new change notice as a changed part; returns the
        /// part and hands out the notice id through iCN. The release result is not checked here.
        /// </summary>
        private int ReleasedPartInOpenCN(out int iCN)
        {
            int iPart = NewPart(), iStatus = 0;
            string sComment = "", sMsg = "";
            new PartTools(ref oTools).ChangeStatusPart(iPart, ref iStatus, Enumerators.Part_Actions.Release, ref sComment, ref sMsg);
            iCN = Int("INSERT INTO DCN_MST (DCN_REF_NO) VALUES ('CN13') RETURNING DCN_ID");
            oTools.Execute("INSERT INTO DCN_OBJECTS (DCN_ID, OBJECT_ID, OBJECT_TYPE) VALUES (@p0, @p1, @p2)", iCN, iPart, (int)CEnum.ChangeGeneric.ChangedPart);
            return iPart;
        }

        [Fact]
        public void ChangeRequestIsAutoCreatedForTheRunsDocumentParts()
        {
            // The run is a workflow run on a document linked to that part. Answering Yes makes
            // AutoCreateCNRequest show M_7694 and add a DCN_REQUEST_DET row flagged AUTOCREATE for
            // the part in the notice.
            int iCN, iPart = ReleasedPartInOpenCN(out iCN), iDoc = NewDocWithParts(iPart);
            int iRun = Int("INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE) VALUES (@p0, 'DOC') RETURNING RUN_ID", iDoc);
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.Yes))
            {
                Assert.Equal(CEnum.ReturnCodes.SUCCESS, new PartTools(ref oTools).AutoCreateCNRequest(iRun, ref sErr));
                Assert.Contains("M_7694", oBoxes.All);
            }
            Assert.Equal(1, Int("SELECT COUNT(*) FROM DCN_REQUEST_DET WHERE DCN_ID = @p0 AND OBJECT_ID = @p1 AND AUTOCREATE = 1", iCN, iPart));
        }

        [Fact]
        public void ChangeRequestIsNotCreatedWhenDeclined()
        {
            // This uses the part-based overload with the prompt answered No: FAILURE, message
            // M_7695, and no request rows for the notice.
            int iCN, iPart = ReleasedPartInOpenCN(out iCN);
            DataSet oDs = new DataSet();
            using (MessageBoxes oBoxes = new MessageBoxes(DialogResult.No))
            {
                Assert.Equal(CEnum.ReturnCodes.FAILURE, new PartTools(ref oTools).AutoCreateCNRequest(iPart, ref oDs, ref sErr));
                Assert.Contains("M_7695", oBoxes.All);
            }
            Assert.Equal(0, Int("SELECT COUNT(*) FROM DCN_REQUEST_DET WHERE DCN_ID = @p0", iCN));
        }

        [Fact]
        public void PartCustomCharacteristicsAreCarriedToItsNewRevision()
        {
            // Two characteristics of parts, as their set-up adds them: a column each in the part details.
            oTools.Execute("ALTER TABLE CUSTOM_PART_CHAR_DETAILS ADD COLUMN IF NOT EXISTS T13_COLOUR citext, ADD COLUMN IF NOT EXISTS T13_WEIGHT numeric");
            int iPart = NewPart();
            // Revision 0 holds the values; the part is then moved to revision 1, and
            // SavePartCustomChars is expected to copy the row to OBJECT_REV_NO 1.
            oTools.Execute("INSERT INTO CUSTOM_PART_CHAR_DETAILS (OBJECT_ID, OBJECT_REV_NO, T13_COLOUR, T13_WEIGHT) VALUES (@p0, 0, 'red', 2.5)", iPart);
            oTools.Execute("UPDATE PART_MASTER SET PART_REV_NO = 1 WHERE PART_ID = @p0", iPart);
            Assert.Equal(1, new PartTools(ref oTools).SavePartCustomChars(iPart, 1, ref sErr));
            DataTable oDt = oTools.Query("SELECT T13_COLOUR, T13_WEIGHT FROM CUSTOM_PART_CHAR_DETAILS WHERE OBJECT_ID = @p0 AND OBJECT_REV_NO = 1", iPart);
            Assert.Equal("red", oDt.Rows[0]["T13_COLOUR"].ToString());
            Assert.Equal(2.5m, Convert.ToDecimal(oDt.Rows[0]["T13_WEIGHT"]));
        }

        [Fact]
        public void PartCustomCharacteristicsNeedARevisionNumber()
        {
            // A revision of -1 is refused with -1 and the message key M_5971 in sErr.
            Assert.Equal(-1, new PartTools(ref oTools).SavePartCustomChars(NewPart(), -1, ref sErr));
            Assert.Equal("M_5971", sErr);
        }

        // BOMTools -----------------------------------------------------------------------------------

        private int NewBom(int iParentPart, CEnum.BOMCategory eCategory, params int[] iaItemParts)
        {
            // Every BOM is written with INT_REV_NO 3, which the import test later expects as
            // STD_BOM_INT_REV_NO; items get SL_NO from 1 upward and QTY 2.
            int iBom = Int("INSERT INTO BOM_HDR (PARENT_PART_ID, BOM_CATEGORY_ID, INT_REV_NO) VALUES (@p0, @p1, 3) RETURNING BOM_ID", iParentPart, (int)eCategory);
            for (int i = 0; i < iaItemParts.Length; i++)
                oTools.Execute("INSERT INTO BOM (BOM_ID, SL_NO, CHILD_PART_ID, QTY) VALUES (@p0, @p1, @p2, 2)", iBom, i + 1, iaItemParts[i]);
            return iBom;
        }

        [Fact]
        public void BomAndPartGenealogyKeysAreRead()
        {
            int iPart = NewPart(), iGeno = Int("SELECT GENO_KEY FROM PART_MASTER WHERE PART_ID = @p0", iPart);
            // A STANDARD-category BOM genealogy is made so that GetBOMCategoryGenoKey has one to
            // find for a STANDARD BOM.
            int iBom = NewBom(iPart, CEnum.BOMCategory.STANDARD), iBomGeno = NewGeno((int)CEnum.Objects.BOM, (int)CEnum.BOMCategory.STANDARD);
            int iCategory = 0, iKey = 0, iPartGeno = 0, iPartId = 0;
            string sGeno = "";
            BOMTools oBom = new BOMTools(ref oTools);
            Assert.Equal(CEnum.ReturnCodes.Success, oBom.GetBOMCategoryGenoKey(iBom, ref iCategory, ref iKey, ref sErr));
            Assert.Equal((int)CEnum.BOMCategory.STANDARD, iCategory);
            // GetPartDetailsByBOM gives the parent part's GENO_KEY and id; GetPartGenokey gives
            // the genealogy string, which carries NewGeno's G13- prefix.
            Assert.Equal(CEnum.ReturnCodes.Success, oBom.GetPartDetailsByBOM(iBom, ref iPartGeno, ref iPartId, ref sGeno, ref sErr));
            Assert.Equal(new[] { iGeno, iPart }, new[] { iPartGeno, iPartId });
            Assert.Equal(CEnum.ReturnCodes.Success, oBom.GetPartGenokey(iPart, ref iPartGeno, ref sGeno, ref sErr));
            Assert.StartsWith("G13-", sGeno);
        }

        [Fact]
        public void BomWithoutACategoryGenealogyGivesFailed()
        {
            // No genealogy is made for the customer (CONFIG) BOM category.
            int iBom = NewBom(NewPart(), CEnum.BOMCategory.CONFIG), iCategory = 0, iKey = 0;
            // The lookup is expected to report Failed as its return code.
            Assert.Equal(CEnum.ReturnCodes.Failed, new BOMTools(ref oTools).GetBOMCategoryGenoKey(iBom, ref iCategory, ref iKey, ref sErr));
        }

        private DataSet SelectStandardItems(BOMTools oBom, int iStdBom, int iHowMany, out DataSet oDsAdded)
        {
            // oDsDeleted stays null, and oDsAdded starts null; SelectItems gets both by ref and
            // builds the selection that ImportBOM later receives.
            DataSet oDsStd = new DataSet(), oDsDeleted = null;
            oDsAdded = null;
            // The standard BOM is loaded with true as its flag, and then the first iHowMany item
            // rows are selected by ITEM_ID; asking for more rows than the BOM has throws on
            // Rows[i].
            Assert.Equal(1, oBom.GetStandardBOM(iStdBom, true, ref oDsStd));
            for (int i = 0; i < iHowMany; i++)
                oBom.SelectItems((int)oDsStd.Tables[0].Rows[i]["ITEM_ID"], ref oDsStd, ref oDsAdded, ref oDsDeleted);
            return oDsStd;
        }

        [Fact]
        public void StandardBomItemsAreImportedIntoTheCustomerBom()
        {
            // The standard BOM has three items, and SelectStandardItems picks the first two.
            int iParent = NewPart(), iStd = NewBom(iParent, CEnum.BOMCategory.STANDARD, NewPart(), NewPart(), NewPart());
            int iCustomer = NewBom(iParent, CEnum.BOMCategory.CONFIG);
            BOMTools oBom = new BOMTools(ref oTools);
            DataSet oDsAdded, oDsDeleted = null;
            DataSet oDsStd = SelectStandardItems(oBom, iStd, 2, out oDsAdded);
            string sMsg = "";
            // Each of the two customer rows must point through STD_BOM_ITEM_ID to a standard item
            // of iStd with the same child part. The header must record the standard BOM, its
            // revision 3 and Released status.
            Assert.Equal(1, oBom.ImportBOM(1, iCustomer, iStd, oDsStd, ref oDsAdded, ref oDsDeleted, ref sMsg));
            Assert.Equal(2, Int("SELECT COUNT(*) FROM BOM B INNER JOIN BOM S ON S.ITEM_ID = B.STD_BOM_ITEM_ID AND S.BOM_ID = @p1 AND S.CHILD_PART_ID = B.CHILD_PART_ID "
                + "WHERE B.BOM_ID = @p0", iCustomer, iStd));
            DataTable oHdr = oTools.Query("SELECT STD_BOM_ID, STD_BOM_INT_REV_NO, BOM_STATUS FROM BOM_HDR WHERE BOM_ID = @p0", iCustomer);
            Assert.Equal(new[] { iStd, 3, (int)Enumerators.BOM_Status.RELEASED }, new[] { (int)oHdr.Rows[0][0], (int)oHdr.Rows[0][1], (int)oHdr.Rows[0][2] });
        }

        [Fact]
        public void StandardItemsAlreadyInTheCustomerBomAreNotImportedTwice()
        {
            int iParent = NewPart(), iStd = NewBom(iParent, CEnum.BOMCategory.STANDARD, NewPart(), NewPart());
            int iCustomer = NewBom(iParent, CEnum.BOMCategory.CONFIG);
            BOMTools oBom = new BOMTools(ref oTools);
            string sMsg = "";
            // The same two items are selected and imported twice, each time with fresh DataSets,
            // and the customer BOM must still hold two rows.
            for (int i = 0; i < 2; i++)
            {
                DataSet oDsAdded, oDsDeleted = null;
                DataSet oDsStd = SelectStandardItems(oBom, iStd, 2, out oDsAdded);
                Assert.Equal(1, oBom.ImportBOM(1, iCustomer, iStd, oDsStd, ref oDsAdded, ref oDsDeleted, ref sMsg));
            }
            Assert.Equal(2, Int("SELECT COUNT(*) FROM BOM WHERE BOM_ID = @p0", iCustomer));
        }

        // CustomPropertyTools ------------------------------------------------------------------------

        [Fact]
        public void CharacteristicsAreListedPerObjectType()
        {
            // One class with two characteristics, attached to a new document type and linked for
            // object type 2; the part list is filtered by CL_ID so only this class's rows are
            // counted.
            int iClass = Uid(), iC1 = Uid(), iC2 = Uid();
            string sDocType = "DT13-" + iClass;
            oTools.Execute("INSERT INTO CLASS_MSTR (CL_ID, CL_DESCR) VALUES (@p0, 'Class 13')", iClass);
            oTools.Execute("INSERT INTO CHAR_MSTR (CH_ID, CAPTION) VALUES (@p0, 'Colour'), (@p1, 'Weight')", iC1, iC2);
            oTools.Execute("INSERT INTO CLASS_CHAR_MSTR (CL_ID, CH_ID) VALUES (@p0, @p1), (@p0, @p2)", iClass, iC1, iC2);
            oTools.Execute("INSERT INTO OBJ_TYPE_CLASS (CL_ID, DOCTYP_CODE) VALUES (@p0, @p1)", iClass, sDocType);
            oTools.Execute("INSERT INTO CUSTOM_OBJ_TYPE_CLASS_LINK (O_C_LINK_ID, OBJ_TYPE) VALUES (@p0, 2)", iClass);
            CustomPropertyTools oCustom = new CustomPropertyTools(ref oTools);
            DataSet oDsPart = new DataSet(), oDsDoc = new DataSet();
            Assert.Equal(1, oCustom.GetPartCharacterList(ref oDsPart, ref sErr));
            Assert.Equal(2, oDsPart.Tables[0].Select("CL_ID = " + iClass).Length);
            // The document list for the type is compared by caption after an ordinal sort.
            Assert.Equal(1, oCustom.GetDocumentCharecterList(sDocType, ref oDsDoc, ref sErr));
            Assert.Equal(new[] { "Colour", "Weight" }, new[] { oDsDoc.Tables[0].Rows[0]["CAPTION"].ToString(), oDsDoc.Tables[0].Rows[1]["CAPTION"].ToString() }.OrderBy());
        }

        [Fact]
        public void ClassesWithAnEmptyDocumentTypeCodeAreNotDocumentCharacteristics()
        {
            // A task-type class whose DOCTYP_CODE is an empty string; neither document-list
            // overload may return its characteristic.
            int iClass = Uid(), iChar = Uid();
            oTools.Execute("INSERT INTO CLASS_MSTR (CL_ID, CL_DESCR) VALUES (@p0, 'Task class 13')", iClass);
            oTools.Execute("INSERT INTO CHAR_MSTR (CH_ID, CAPTION) VALUES (@p0, 'Duration')", iChar);
            oTools.Execute("INSERT INTO CLASS_CHAR_MSTR (CL_ID, CH_ID) VALUES (@p0, @p1)", iClass, iChar);
            oTools.Execute("INSERT INTO OBJ_TYPE_CLASS (CL_ID, TSKTYP_ID, DOCTYP_CODE) VALUES (@p0, 1, '')", iClass);
            CustomPropertyTools oCustom = new CustomPropertyTools(ref oTools);
            DataSet oDs = new DataSet(), oDsImport = new DataSet();
            Assert.Equal(1, oCustom.GetDocumentCharecterList(ref oDs, ref sErr));
            Assert.Empty(oDs.Tables[0].Select("CH_ID = " + iChar));
            // The overload taking 1 must also leave the characteristic out.
            Assert.Equal(1, oCustom.GetDocumentCharecterList(ref oDsImport, 1, ref sErr));
            Assert.Empty(oDsImport.Tables[0].Select("CH_ID = " + iChar));
        }
    }

    /// <summary>
    /// Sorts a string array in place with ordinal comparison and returns the same array; the
    /// argument-free .OrderBy() used on string arrays in ProjectPartBomTests is this method.
    /// </summary>
    internal static class ArrayOrder
    {
        public static string[] OrderBy(this string[] sa) { Array.Sort(sa, StringComparer.Ordinal); return sa; }
    }
}
