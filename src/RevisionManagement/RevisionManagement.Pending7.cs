using Shared;

namespace RevisionManagement
{
    // TEMPORARY (part prefs7): the constructor of RevisionManagement as the documents parts (docs9/docs10) write it in
    // RevisionManagement.cs, which has not landed yet. Delete this file when RevisionManagement.cs comes in.
    public partial class RevisionManagement
    {
        private Tools oTools;

        public RevisionManagement(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}
