// Stand-in for AutoVue.frmJview, the web client of the AutoVue server (an outside program): the view
// calls open a window naming the files they were handed; what needs the AutoVue server (making a markup,
// printing through the server) answers as a machine without that server does.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Shared;

namespace AutoVue
{
    public class frmJview : ViewerWindow
    {
        private const string sNoServer = "The AutoVue server is not available.";
        private IEnumerable<string> asFiles = new string[0];

        public frmJview(string sUrl, ref Tools roTools) : base("AutoVue")
        {
        }

        protected override IEnumerable<string> Files
        {
            get { return asFiles; }
        }

        private int ShowFiles(params DataSet[] aoDs)
        {
            asFiles = aoDs.SelectMany(Rows).ToArray();
            Show();
            return 1;
        }

        public int View_Associated(int iAssoDocId, int iVersionNo, DataSet oDsFiles, ref string rsErr)
        {
            return ShowFiles(oDsFiles);
        }

        public int View_Associated(int iAssoDocId, int iAssoVerNo, int iVersionNo, DataSet oDsFiles, ref string rsErr)
        {
            return ShowFiles(oDsFiles);
        }

        public int ViewMarkups(int iDocId, int iRevNo, int[] aiMarkupIds, int iServerId, DataSet oDsFiles, ref string rsErr)
        {
            return ShowFiles(oDsFiles);
        }

        public int ViewMarkups(int iDocId, int iRevNo, int iVerNo, int iMarkupId, int iServerId, DataSet oDsFiles, ref string rsErr)
        {
            return ShowFiles(oDsFiles);
        }

        public int CompareDocument(DataSet oDsDocuments, int iServerId, DataSet oDsFiles, ref string rsErr)
        {
            return ShowFiles(oDsFiles);
        }

        public int CreateMarkup(int iDocId, int iRevNo, int iVerNo, int iServerId, DataSet oDsFiles,
            ref string rsMacroResults, ref string rsMarkupFile, ref string rsErr)
        {
            rsErr = sNoServer;
            return -1;
        }

        /// <summary>The same call for the callers that pass the results out (C# cannot overload on ref/out alone).</summary>
        public int CreateMarkup(int iDocId, int iRevNo, int iVerNo, int iServerId, DataSet oDsFiles,
            out string rsUrl, out string rsMarkupFile, out string rsErr, bool bOut = true)
        {
            rsUrl = string.Empty;
            rsMarkupFile = string.Empty;
            rsErr = string.Empty;
            return CreateMarkup(iDocId, iRevNo, iVerNo, iServerId, oDsFiles, ref rsUrl, ref rsMarkupFile, ref rsErr);
        }

        public int printDocumentServer(ArrayList aDocIds, int iServerId, DataSet oDsDocuments, DataSet oDsFiles,
            ref DataSet roDsPrintInfo, ref string rsErr)
        {
            rsErr = sNoServer;
            return -1;
        }
    }
}
