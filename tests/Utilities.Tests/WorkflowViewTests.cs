using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>Issue 10: workflow and task security of the current user, viewing, markups and commenting, through DocumentTools.</summary>
    public class WorkflowViewTests : Docs10Base
    {
        private const int Released = (int)Shared.NucleusEnumerators.Document_Status.DOCUMENT_RELEASED;

        /// <summary>A running workflow of the document whose open step (stage 1) is with sSentTo, with the access given.</summary>
        private int NewRunWithStepFor(int iDoc, string sSentTo, int iAccess)
        {
            int iRun = oTools.ConvertToInt(Val("INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE, STATUS, GUIDED_UNGUIDED) VALUES (@p0, 'DOC', 0, 0) RETURNING RUN_ID", iDoc));
            oTools.Execute("INSERT INTO WF_RUN_STAGE_STATUS (RUN_ID, STAGE_ID, ROUTING_ID, STATUS) VALUES (@p0, 1, 1, 0)", iRun);
            oTools.Execute("INSERT INTO WF_RUN_ROUTING_HISTORY (RUN_ID, ROUTING_ID, ROUTING_SUB_ID, STATUS, SENT_TO, SENT_TO_STAGE_ID, USR_ACCESS, SENT_BY) "
                + "VALUES (@p0, 1, 0, 0, @p1, 1, @p2, 'ADMIN')", iRun, sSentTo, iAccess);
            return iRun;
        }

        [Fact]
        public void TheUserWhoseStepIsOpenOnADocumentIsInItsActiveStageWithTheStepsAccess()
        {
            int iFile;
            int iDoc = NewDocument(Released, out iFile), iOther = NewDocument(Released, out iFile);
            NewRunWithStepFor(iDoc, "ADMIN", 2);
            NewRunWithStepFor(iOther, "SOMEONE", 1);

            bool bHasWF = false, bInStage = false;
            int iNotActive = -1, iAccess = 0;
            Ok(oDocTools.HasWorkFlow(iDoc, "DOC", ref bHasWF, ref iNotActive, ref sErr));
            Assert.True(bHasWF);
            Assert.Equal(0, iNotActive);
            Ok(oDocTools.CurrUsrInActStage(iDoc, "DOC", ref bInStage, ref sErr));
            Assert.True(bInStage);
            Ok(oDocTools.GetUserAccess("DOC", iDoc, ref iAccess, ref sErr));
            Assert.Equal(1, iAccess);

            Ok(oDocTools.CurrUsrInActStage(iOther, "DOC", ref bInStage, ref sErr));
            Assert.False(bInStage);
            Ok(oDocTools.GetUserAccess("DOC", iOther, ref iAccess, ref sErr));
            Assert.Equal(-1, iAccess);
        }

        [Fact]
        public void AnObjectTypeWithoutWorkflowsIsRefused()
        {
            bool bHasWF = false;
            int iNotActive = 0;
            Assert.Equal(-1, oDocTools.HasWorkFlow(5, "XYZ", ref bHasWF, ref iNotActive, ref sErr));
            Assert.Equal("M_6565", sErr);
        }
    }
}
