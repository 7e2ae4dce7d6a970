// Stand-in for AutoVue.frmAutoViewCompare, the AutoVue compare window (an outside program): it names
// the two files it was asked to compare.
using System.Collections.Generic;
using Shared;

namespace AutoVue
{
    public class frmAutoViewCompare : ViewerWindow
    {
        public string File1 { get; set; }

        public string File2 { get; set; }

        public frmAutoViewCompare(ref Tools roTools) : base("AutoVue")
        {
        }

        protected override IEnumerable<string> Files
        {
            get { return new[] { File1, File2 }; }
        }
    }
}
