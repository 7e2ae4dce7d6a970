using System;

namespace Utilities
{
    /// <summary>What a double-click on a task does, as NucleusEnumerators.Utilities.TaskDoubleClickSettings stores it.</summary>
    public enum CommonOptionOnDoubleClickTask
    {
        CommonOptionOnDoubleClickTask_NOTSET = 0,
        CommonOptionOnDoubleClickTask_Properties = 1,
        CommonOptionOnDoubleClickTask_ShowDoc = 2,
        CommonOptionOnDoubleClickTask_ShowDocTreeLink = 3,
        CommonOptionOnDoubleClickTask_ShowTskComments = 4
    }

    /// <summary>The handlers of ALRAROPublicTools.TaskEvent.</summary>
    public delegate void TaskEventHandler(object sender, EventArgs e);

    /// <summary>What ALRAROPublicTools.Tasks_Progress_Dtls_Updation brings up to date.</summary>
    public enum Task_Rule_Progress
    {
    }
}
