// Stand-in for AutoVue.frmAutoView, the AutoVue viewer window (an outside program): it names the file
// it was asked to show. It makes no markups, so it writes nothing to MarkupFileLocation.
using System.Collections.Generic;
using Shared;

namespace AutoVue
{
    public class frmAutoView : ViewerWindow
    {
        public string SourceFile { get; set; }

        public string MarkupFileLocation { get; set; }

        public int MarkupEditMode { get; set; }

        public frmAutoView(ref Tools roTools) : base("AutoVue")
        {
        }

        protected override IEnumerable<string> Files
        {
            get { return new[] { SourceFile }; }
        }
    }
}
