using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Shared;
using WMsg;
using WSecurity;


namespace Utilities
{
    public class frmDocGenealogy : Form
    {
        //Define a structure to show Document Genealogy in tree structure
        #region ""Supporting variables and properties""
        public bool GetFormResult
        {
            get { return bFormResult; }
        }
        public bool GetFrmProject
        {
            set { bFrmProject = value; }
        }
        public bool DisAllowParentLevel
        {
            set { bDisallowParentLevel = value;  }
        }
        public Tools oTools = null;
        DataSet oDsDocLevels = new DataSet();
        DataSet oDsSelectArea = null;
        public string sGeno = string.Empty;
        public string sDocLevels = string.Empty;
        public string sDocDisplayStyle = string.Empty;
        public int iObject = 0;
        int iReportType = 0;
        bool bHasModified = false;
        public int iLinkObjectGenoKey = -1;
        public int iObject_iD = -1;
        bool IsSingle = false;
        bool bFormResult = false;
        DataSet oDsSelectedAreaCopy = new DataSet();
        private bool bFrmProject = false;
        bool bDisallowParentLevel = false;
        #endregion

        #region ""Form Level Events"""
        public frmDocGenealogy()
        {
            InitializeComponent();
        }
        public frmDocGenealogy(ref Tools roTools,ref string rsGeno,ref string rsDocLevel, int riReportType,bool rIsSingle)
        {
            InitializeComponent();
            oTools = roTools;
            sGeno = rsGeno;
            sDocLevels = rsDocLevel;
            iReportType = riReportType;
            IsSingle = rIsSingle;
        }
        private void frmDocGenealogy_Load(object sender, EventArgs e)
        {
            string sSQL = "";
            int iReturn1 = -1;
            try
            {
                if (IsSingle)
                {
                    tlcICHK.VisibleIndex = -1;
                    chkSelectAll.Visible = false;

                }
                else
                {
                    tlcICHK.VisibleIndex = 0;
                    chkSelectAll.Visible = true;
                }
                if (bDisallowParentLevel)
                {
                    tlcGenealogyString.Visible = true;
                    tlcGenealogyString.VisibleIndex = 0;
                }
                    if (iObject == Convert.ToInt32(DMObjects.TLDocumentGeno))
                    {
                        this.Text = "Document Genealogy";
                        groupBox1.Text = "Document Genealogy";

                    }
                    else if (iObject == Convert.ToInt32(DMObjects.DataDefProjStructureLevel))
                    {
                        this.Text = "Project Genealogy";
                        groupBox1.Text = "Project Genealogy";

                    }
                    else if (iObject == Convert.ToInt32(DMObjects.PartGenealogy))
                    {
                        this.Text = "Part Genealogy";
                        groupBox1.Text = "Part Genealogy";

                    }
                    else if (iObject == Convert.ToInt32(DMObjects.TaskGenealogy))
                    {
                        this.Text = "Task Genealogy";
                        groupBox1.Text = "Task Genealogy";

                    }
                    iReturn1 = LevelsDoc(ref sSQL, ref iObject);
                    if (iReturn1 != 1) throw new Exception(sSQL);
              
                
                    CWEIManager oCWEI = null;
                    object ooParent = null ;
                    oCWEI = new CWEIManager(ref oTools);
                    string pMsg = string.Empty;
                    ooParent = this;
                    if (oCWEI.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref ooParent, ref pMsg) == -1)
                    {
                        return;
                    }
               
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Utilities");
                }
                catch { }
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally { }
        }

        private int LevelsDoc(ref string sErr,ref int Object)
        {
            int iRet = -1;
            DataRow[] orowSelected = null;
            int iDataPresent = 1;
            string[] aSQL = new string[1];
            string sSelect = string.Empty;
            DataSet oDsOutput = new DataSet();
            DataSet oelected = new DataSet();
            try
            {
                xtlDocGeno.AfterExpand -= new DevExpress.XtraTreeList.NodeEventHandler(xtlDocGeno_AfterExpand);

                if (iObject == Convert.ToInt32(DMObjects.PartGenealogy))
                {
                    iRet = LoadGenealogies(ref sSelect, Object);
                    if (iRet == -1) return -1;
                    if (iLinkObjectGenoKey != -1 && iObject_iD == -1 && iObject == Convert.ToInt32(DMObjects.PartGenealogy))
                    {
                        aSQL[0] = "*,SELECT LINKED_GENO_KEY FROM DP_LEVEL_LINK_GENO WHERE OBJECT_GENO_KEY = " + iLinkObjectGenoKey.ToString();
                        if (oTools.GetData(oTools.Native, aSQL, ref oDsOutput, ref sErr) == -1) throw new Exception(sErr);
                        if (oDsOutput != null && oDsOutput.Tables.Count > 0 && oDsOutput.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow oRow in oDsOutput.Tables[0].Rows)
                            {
                                orowSelected = oDsDocLevels.Tables[0].Select("GENO_KEY = " + Convert.ToInt32(oRow["LINKED_GENO_KEY"].ToString()) + " ");
                                if (orowSelected.Length != 0)
                                {
                                    foreach (DataRow oRowsel in orowSelected)
                                    {
                                        oRowsel["ICHK"] = 1;
                                    }
                                }
                            }
                            oDsDocLevels.AcceptChanges();
                            if (oDsSelectArea == null) oDsSelectArea = oDsDocLevels.Clone();
                            orowSelected = oDsDocLevels.Tables[0].Select("ICHK =1");
                            if (orowSelected.Length != 0)
                            {
                                DataRow[] orowValidSelected = null;
                                foreach (DataRow oRow in orowSelected)
                                {
                                    aSQL[0] = "*,GENEALOGY_LEVELS 'PARENTS', " + Convert.ToInt32(oRow["GENO_KEY"].ToString()) + ",0 ";
                                    if (oTools.GetData(oTools.Native, aSQL, ref oelected, ref sErr) == 1)
                                    {
                                        if (oelected != null && oelected.Tables.Count > 0 && oelected.Tables[0].Rows.Count > 0)
                                        {
                                            orowValidSelected = oelected.Tables[0].Select("LEVEL_NUMBER <> -1");
                                            if (orowValidSelected.Length != 0) oDsSelectArea.Merge(orowValidSelected);
                                        }
                                    }
                                }
                                oDsSelectArea.AcceptChanges();
                            }
                        }
                    }
                    else if (iLinkObjectGenoKey == -1 && iObject_iD != -1 && iObject == Convert.ToInt32(DMObjects.PartGenealogy))
                    {
                        aSQL[0] = "*,SELECT LINKED_GENO_KEY FROM DP_OBJECT_LINK_GENO  WHERE OBJECT_ID = " + iObject_iD.ToString() + " ";
                        if (oTools.GetData(oTools.Native, aSQL, ref oDsOutput, ref sErr) == -1) throw new Exception(sErr);
                        if (oDsOutput != null && oDsOutput.Tables.Count > 0 && oDsOutput.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow oRow in oDsOutput.Tables[0].Rows)
                            {
                                orowSelected = oDsDocLevels.Tables[0].Select("GENO_KEY = " + Convert.ToInt32(oRow["LINKED_GENO_KEY"].ToString()) + " ");
                                if (orowSelected.Length != 0)
                                {
                                    foreach (DataRow oRowsel in orowSelected)
                                    {
                                        oRowsel["ICHK"] = 1;
                                    }
                                }
                            }
                            oDsDocLevels.AcceptChanges();
                            if (oDsSelectArea == null) oDsSelectArea = oDsDocLevels.Clone();
                            orowSelected = oDsDocLevels.Tables[0].Select("ICHK =1");
                            if (orowSelected.Length != 0)
                            {
                                DataRow[] orowValidSelected = null;
                                foreach (DataRow orow in orowSelected)
                                {
                                    aSQL[0] = "*,GENEALOGY_LEVELS 'PARENTS', " + Convert.ToInt32(orow["GENO_KEY"].ToString()) + ",0 ";
                                    if (oTools.GetData(oTools.Native, aSQL, ref oelected, ref sErr) == 1)
                                    {
                                        if (oelected != null && oelected.Tables.Count > 0 && oelected.Tables[0].Rows.Count > 0)
                                        {
                                            orowValidSelected = oelected.Tables[0].Select("LEVEL_NUMBER <> -1");
                                            if (orowValidSelected.Length != 0) oDsSelectArea.Merge(orowValidSelected);
                                        }
                                    }
                                }
                                oDsSelectArea.AcceptChanges();
                            }
                        }
                    }
                    if (oDsSelectArea != null && oDsSelectArea.Tables.Count > 0 && oDsSelectArea.Tables[0].Rows.Count > 0)
                    {
                        oDsSelectArea.AcceptChanges();
                        xtlSelectedArea.KeyFieldName = "GENO_KEy";
                        xtlSelectedArea.ParentFieldName = "PARENT_GENO_KEy";
                        xtlSelectedArea.DataSource = oDsSelectArea.Tables[0].DefaultView;
                        xtlSelectedArea.ExpandAll();

                    }
                }
                else if (Object == Convert.ToInt32(DMObjects.TLDocumentGeno) || Object == Convert.ToInt32(DMObjects.TaskGenealogy) || Object == Convert.ToInt32(DMObjects.DataDefProjStructureLevel))
                {
                    iRet = LoadGenealogies(ref sSelect, Object);
                    if (iRet == -1) return -1;
                }
                return 1;
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                aSQL = null;
                orowSelected = null;
                xtlDocGeno.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(xtlDocGeno_AfterExpand);
            }
        }

        private int LoadGenealogies(ref string sErr, int Object)
        {
            int iRet = -1;
            DataRow[] orowSelected = null;
            int iDataPresent = 1;
            string[] aSQL = new string[1];
            try
            {
                string[] arrGenekey = sGeno.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                xtlDocGeno.AfterExpand -= new DevExpress.XtraTreeList.NodeEventHandler(xtlDocGeno_AfterExpand);
                aSQL[0] = "*, SELECT DISTINCT 0 as ICHK, G1.GENO_KEY, G1.PARENT_GENO_KEY, G1.OBJECT, G1.LEVEL_NUMBER, G1.LEVEL_CODE, G1.LEVEL_DESCRIPTION,G1.GENEALOGY_STRING,G1.GEN_STR_DISP_STYLE_CODE,DLD.GENO_CORRES "
                    + " ,CASE WHEN G2.GENO_KEY IS NULL THEN 0 ELSE 1 END AS IS_PARENT"
                    +" FROM GENEALOGY G1 "
                    + " LEFT OUTER JOIN DP_LEVEL_DOC DLD on DLD.GENO_KEY=G1.GENO_KEY "
                    + " LEFT JOIN  GENEALOGY G2 ON G2.PARENT_GENO_KEY=G1.GENO_KEY AND G2.OBJECT=" + Object.ToString() + " "
                    +" WHERE G1.OBJECT= " + Object.ToString()
                    + " AND (G1.LEVEL_NUMBER >-2) ";


                if (iReportType == 0)
                {
                    aSQL[0] = aSQL[0] + " AND (DLD.GENO_CORRES=0 OR DLD.GENO_CORRES IS NULL) ";
                }
                if (iReportType == 1)
                {
                    aSQL[0] = aSQL[0] + " AND DLD.GENO_CORRES=1 ";
                }
                aSQL[0] = aSQL[0] + " ORDER BY G1.LEVEL_CODE ";
                if (oTools.GetData(oTools.Native, aSQL, ref oDsDocLevels, ref sErr) == -1) throw new Exception(sErr);

                if (oDsDocLevels != null || oDsDocLevels.Tables.Count != 0)
                {
                    oDsDocLevels.Tables[0].PrimaryKey = new DataColumn[] { oDsDocLevels.Tables[0].Columns["GENO_KEY"] };
                    
                    DataSet oDsOutput = new DataSet();
                    oDsOutput.Tables.Add("GENO");
                    oDsOutput.Tables["GENO"].Columns.Add(new DataColumn("GENO_KEY", typeof(int)));
                    oDsOutput.Tables["GENO"].Columns.Add(new DataColumn("ICHK", typeof(int)));
                    oDsOutput.Tables[0].PrimaryKey = new DataColumn[] { oDsOutput.Tables[0].Columns["GENO_KEY"] };
             
                        if (arrGenekey != null && arrGenekey.Length != 0)
                        {
                            DataRow[] orowSelectedForSelections = oDsDocLevels.Tables[0].Select("GENO_KEY in(" + sGeno + ")");
                            if (orowSelectedForSelections.Length != 0)
                            {
                                for (int i = 0; i < orowSelectedForSelections.Length; i++)
                                {
                                    orowSelectedForSelections[i]["ICHK"] = 1;
                                }
                                oDsDocLevels.Tables[0].AcceptChanges();
                            }
                        }
                   
                }
                xtlDocGeno.KeyFieldName = "GENO_KEy";
                xtlDocGeno.ParentFieldName = "PARENT_GENO_KEy";
                xtlDocGeno.DataSource = oDsDocLevels.Tables[0].DefaultView;                
                if (arrGenekey.Length != 0  && oDsDocLevels != null && oDsDocLevels.Tables.Count > 0 && oDsDocLevels.Tables[0].Rows.Count > 0)
                {
                    oDsSelectedAreaCopy = oDsDocLevels.Copy();
                }
                if (arrGenekey.Length != 0 && oDsSelectedAreaCopy != null && oDsSelectedAreaCopy.Tables.Count > 0 && oDsSelectedAreaCopy.Tables[0].Rows.Count > 0)
                {
                    //Remove all unselected rows
                    for (int i = oDsSelectedAreaCopy.Tables[0].Rows.Count - 1; i >= 0; i--)
                    {
                        if (oDsSelectedAreaCopy.Tables[0].Rows[i]["ICHK"].ToString().Equals("0"))
                        {
                            oDsSelectedAreaCopy.Tables[0].Rows[i].Delete();
                            oDsSelectedAreaCopy.AcceptChanges();
                        }
                    }
                    // Method call to expand only the selected rows
                    if (arrGenekey.Length != 0 && arrGenekey.Length <= 500)
                    {
                        for (int i = 0; i < oDsSelectedAreaCopy.Tables[0].Rows.Count; i++)
                        {
                            int iGno = -1;
                            int.TryParse(oDsSelectedAreaCopy.Tables[0].Rows[i]["GENO_KEY"].ToString(), out iGno);
                            int.TryParse(oDsSelectedAreaCopy.Tables[0].Rows[i]["ICHK"].ToString(), out iDataPresent);
                            if ((iGno != -1) && (iDataPresent == 1))
                            {
                                DisplayHierarchy(iGno);
                            }
                            xtlDocGeno.Selection.Clear();
                            DevExpress.XtraTreeList.Nodes.TreeListNode currentNode;
                            currentNode = xtlDocGeno.FindNodeByFieldValue("GENO_KEY", Convert.ToInt32(oDsSelectedAreaCopy.Tables[0].Rows[i]["GENO_KEY"].ToString()));
                            if (currentNode != null)
                            {
                                xtlDocGeno.SetFocusedNode(currentNode);
                                currentNode.Selected = true;
                                xtlDocGeno.MakeNodeVisible(currentNode);
                            }
                        }
                    }
                }
                if (arrGenekey.Length != 0)
                    {
                        if (bFrmProject)
                        {
                            DataRow[] orow = null;
                            if (sGeno != string.Empty)
                            {
                                orow = oDsDocLevels.Tables[0].Select(" GENO_KEY NOT IN(" + sGeno + ")");
                                for (int iTemp = 0; iTemp < orow.Length; iTemp++)
                                {
                                    orow[iTemp]["ICHK"] = 0;
                                }
                                oDsDocLevels.Tables[0].AcceptChanges();
                                orow = oDsDocLevels.Tables[0].Select("ICHK=1");
                                DataRow[] orowSelectedForSelections = null;
                                string sSelectedDocTypes = string.Empty;
                                for (int iTemp = 0; iTemp < orow.Length; iTemp++)
                                {
                                    if (sSelectedDocTypes.Trim().Length > 0)
                                        sSelectedDocTypes = sSelectedDocTypes + ",";
                                    sSelectedDocTypes = sSelectedDocTypes + orow[iTemp]["GENO_KEY"].ToString();
                                }
                                orow = oDsSelectedAreaCopy.Tables[0].Select(" GENO_KEY NOT IN(" + sSelectedDocTypes + ")");

                                for (int iTemp = 0; iTemp < orow.Length; iTemp++)
                                {
                                    oDsSelectedAreaCopy.Tables[0].Rows.Remove(orow[iTemp]);

                                }
                            }
                        }
                        oDsSelectedAreaCopy.Tables[0].AcceptChanges();
                        oDsSelectArea = oDsSelectedAreaCopy.Copy();
                        if (oDsSelectedAreaCopy != null && oDsSelectedAreaCopy.Tables.Count > 0 && oDsSelectedAreaCopy.Tables[0].Rows.Count > 0)
                        {
                            xtlSelectedArea.KeyFieldName = "GENO_KEy";
                            xtlSelectedArea.ParentFieldName = "PARENT_GENO_KEy";
                            xtlSelectedArea.DataSource = oDsSelectedAreaCopy.Tables[0].DefaultView;
                            xtlSelectedArea.ExpandAll();
                        }
                    }
                tlcICHK.BestFit();
                return 1;

            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                aSQL = null;
                orowSelected = null;
                xtlDocGeno.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(xtlDocGeno_AfterExpand);
            }
             
        }
        private void DisplayHierarchy(int iGeno)
        {
            DataSet oResult = new DataSet();
            DataRow[] orow = null;
            string sGenoInfo = string.Empty;
            string sErr = string.Empty;
            string[] aSQL = new string[1];
            bool bSelect = true;
            try
            {
                DataRow[] orowSelected;
                Boolean bIsGenoPresent = true;
                sGenoInfo = iGeno.ToString();
                SelectAllChild(ref sGenoInfo, ref oDsDocLevels, ref bSelect, ref sErr);
                orowSelected = oDsDocLevels.Tables[0].Select("ICHK = 1");
                if (orowSelected.Length != 0)
                {
                    oDsSelectedAreaCopy.Merge(orowSelected);
                }
                aSQL[0] = "*,GENEALOGY_LEVELS 'PARENTS', " + iGeno.ToString() + ",0 ";
                if (oTools.GetData(oTools.Native, aSQL, ref oResult, ref sErr) == 1)
                {
                    if (oResult != null && oResult.Tables.Count > 0 && oResult.Tables[0].Rows.Count > 0)
                    {
                        orow = oResult.Tables[0].Select("LEVEL_NUMBER <> -1");
                        if (orow.Length != 0) oDsSelectedAreaCopy.Merge(orow);
                    }
                }
            }
            catch (Exception) { }
        }
        private int SelectAllChild(ref string sDocGeno, ref DataSet oDsDocLevels, ref bool bSelect, ref string rsErr)
        {
            string sAllJuniors = string.Empty;
            string sJuniors = string.Empty;
            try
            {
                DataRow[] oRows = oDsDocLevels.Tables[0].Select("PARENT_GENO_KEY IN (" + sDocGeno + " )");
                if (oRows.Length != 0)
                {
                    foreach (DataRow oRow in oRows)
                    {
                        if (bSelect)
                        {
                            oRow["ICHK"] = 1;
                        }
                        else
                        {
                            oRow["ICHK"] = 0;
                        }
                        sAllJuniors = sAllJuniors + oTools.CompileSQL(oRow["GENO_KEY"].ToString() + ",");
                    }
                    oDsDocLevels.AcceptChanges();
                    if (sAllJuniors != string.Empty)
                    {
                        sAllJuniors = sAllJuniors.TrimEnd(',');
                        SelectAllChild(ref sAllJuniors, ref oDsDocLevels, ref bSelect, ref sJuniors);
                    }
                }
                return 1;
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
            }
        }
        private void SelectDelectAll()
        {
            try
            {
                for (int i = 0; i < oDsDocLevels.Tables[0].Rows.Count; i++)
                {
                    if (chkSelectAll.Checked)
                    {
                        oDsDocLevels.Tables[0].Rows[i]["ICHK"] = 1;
                    }
                    else
                    {
                        oDsDocLevels.Tables[0].Rows[i]["ICHK"] = 0;
                    }
                }
                oDsDocLevels.AcceptChanges();
                bHasModified = true;
                if (oDsSelectArea == null) oDsSelectArea = oDsDocLevels.Clone();
                if (chkSelectAll.Checked)
                {
                    oDsSelectArea.Clear();
                    oDsSelectArea = oDsDocLevels.Copy();
                    oDsSelectArea.AcceptChanges();
                    xtlSelectedArea.KeyFieldName = "GENO_KEy";
                    xtlSelectedArea.ParentFieldName = "PARENT_GENO_KEy";
                    xtlSelectedArea.DataSource = oDsSelectArea.Tables[0].DefaultView;
                    xtlSelectedArea.ExpandAll();
                }
                else
                {
                    oDsSelectArea.Clear();
                }

            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }
        private void repICHK_CheckStateChanged(object sender, EventArgs e)
        {
            int? iLevel_number = null;
            int? iGenoSel = null;
            string sErr = string.Empty;
            string[] aSQL = new string[1];
            DataRow[] orowDel = null;
            DataRow[] oRowSelect = null;
            DataRow[] orowSelected = null;
            DataRow[] orowcheckSelected = null;
            string sGenoInfo = string.Empty;
            DataSet oResult = new DataSet();
            bool bSelect = true;
            try
            {
                if (oDsSelectArea == null) oDsSelectArea = oDsDocLevels.Clone();
                if (xtlDocGeno.Selection.Count > 0)
                {
                    xtlDocGeno.Selection[0]["ICHK"] = ((oTools.ConvertToInt(xtlDocGeno.Selection[0]["ICHK"].ToString()) == 0) ? 1 : 0);
                    xtlDocGeno.EndCurrentEdit();
                }
                if (oTools.ConvertToInt(xtlDocGeno.Selection[0]["ICHK"].ToString()) == 1)
                {
                    iLevel_number = oTools.ConvertToInt(xtlDocGeno.Selection[0]["LEVEL_NUMBER"].ToString());
                    if (iLevel_number == -1)
                    {
                       try { System.IO.File.AppendAllText(System.Windows.Forms.Application.StartupPath +"\\\\gencheck.txt", "\r\nFORM NAME : frmALRAROMain \r\nEVENT : frmDocGenealogy \r\nOBJECT NAME : "+ this.Text +"  \r\nStart Time : " + DateTime.Now.ToString() + "\r\n"); } catch { }
                        for (int i = 0; i < oDsDocLevels.Tables[0].Rows.Count; i++)
                        {
                            oDsDocLevels.Tables[0].Rows[i]["ICHK"] = 1;
                        }
                        try { System.IO.File.AppendAllText(System.Windows.Forms.Application.StartupPath + "\\\\gencheck.txt", "End Time : " + DateTime.Now.ToString() + "\r\n"); } catch { }
                        oDsSelectArea = oDsDocLevels.Copy();
                    }
                    else
                    {
                        iGenoSel = oTools.ConvertToInt(xtlDocGeno.Selection[0]["GENO_KEY"].ToString());
                        if (iGenoSel != null)
                        {
                            sGenoInfo = iGenoSel.ToString();
                            SelectAllChild(ref sGenoInfo, ref oDsDocLevels, ref bSelect, ref sErr);
                            DataRow[] orowSelected1 = oDsDocLevels.Tables[0].Select("ICHK =1");
                            if (orowSelected1.Length != 0)
                            {
                                oDsSelectArea.Merge(orowSelected1);                                
                            }
                            if (!bFrmProject)
                            {
                                aSQL[0] = "*,GENEALOGY_LEVELS 'PARENTS', " + iGenoSel.ToString() + ",0 ";
                                if (oTools.GetData(oTools.Native, aSQL, ref oResult, ref sErr) == 1)
                                {
                                    if (oResult != null && oResult.Tables.Count > 0 && oResult.Tables[0].Rows.Count > 0)
                                    {
                                        orowSelected = oResult.Tables[0].Select("LEVEL_NUMBER <> -1");
                                        if (orowSelected.Length != 0) oDsSelectArea.Merge(orowSelected);
                                    }
                                    oDsSelectArea.AcceptChanges();
                                }
                            }
                        }
                        oDsDocLevels.AcceptChanges();
                    }
                }
                else
                {
                    iLevel_number = oTools.ConvertToInt(xtlDocGeno.Selection[0]["LEVEL_NUMBER"].ToString());
                    if (iLevel_number == -1)
                    {
                        for (int i = 0; i < oDsDocLevels.Tables[0].Rows.Count; i++)
                        {
                            oDsDocLevels.Tables[0].Rows[i]["ICHK"] = 0;
                        }
                        oDsDocLevels.AcceptChanges();
                    }
                    iGenoSel = oTools.ConvertToInt(xtlDocGeno.Selection[0]["GENO_KEY"].ToString());
                    if (iGenoSel != null)
                    {
                        oDsSelectArea.Clear();
                        sGenoInfo = iGenoSel.ToString();
                        bSelect = false;
                        SelectAllChild(ref sGenoInfo, ref oDsDocLevels, ref bSelect, ref sErr);
                        DataRow[] orowSelected1 = oDsDocLevels.Tables[0].Select("ICHK =1");
                        if (orowSelected1.Length != 0)
                        {
                            if (bDisallowParentLevel)
                            {
                                if (orowSelected1.Length != 0)
                                {
                                    oDsSelectArea.Merge(orowSelected1);
                                }
                            }
                            if (!bDisallowParentLevel)
                            {
                                foreach (DataRow orowSel in orowSelected1)
                                {
                                    aSQL[0] = "*,GENEALOGY_LEVELS 'PARENTS', " + oTools.ConvertToInt(orowSel["GENO_KEY"].ToString()) + ",0 ";
                                    if (oTools.GetData(oTools.Native, aSQL, ref oResult, ref sErr) == 1)
                                    {
                                        if (oResult != null && oResult.Tables.Count > 0 && oResult.Tables[0].Rows.Count > 0)
                                        {
                                            orowSelected = oResult.Tables[0].Select("LEVEL_NUMBER <> -1");
                                            if (orowSelected.Length != 0) oDsSelectArea.Merge(orowSelected);
                                        }
                                    }
                                }
                            }
                            oDsSelectArea.AcceptChanges();
                        }
                        aSQL[0] = "*,GENEALOGY_LEVELS 'PARENTS', " + iGenoSel.ToString() + ",0 ";
                        if (oTools.GetData(oTools.Native, aSQL, ref oResult, ref sErr) == 1)
                        {
                            if (oResult != null && oResult.Tables.Count > 0 && oResult.Tables[0].Rows.Count > 0)
                            {
                                oRowSelect = oResult.Tables[0].Select("GENO_KEY = " + iGenoSel.ToString());
                                if (oRowSelect.Length != 0)
                                {
                                    foreach (DataRow orowsel in oRowSelect)
                                    {
                                        orowDel = oDsSelectArea.Tables[0].Select(" PARENT_GENO_KEY = " + Convert.ToInt32(orowsel["PARENT_GENO_KEY"].ToString()) + " AND LEVEL_NUMBER <> -1  ");
                                        if (orowDel.Length >= 1)
                                        {
                                            continue;
                                        }
                                        if (orowDel.Length == 0)
                                        {
                                            int iParent = Convert.ToInt32(orowsel["PARENT_GENO_KEY"].ToString());
                                            SelectedGenealogies(ref oDsSelectArea, ref oDsDocLevels, iParent);
                                        }
                                        else
                                        {
                                            foreach (DataRow orow in oResult.Tables[0].Rows)
                                            {
                                                orowcheckSelected = oDsSelectArea.Tables[0].Select("GENO_KEY = " + Convert.ToInt32(orow["GENO_KEY"].ToString()) + " AND LEVEL_NUMBER > 0");
                                                if (orowcheckSelected.Length != 0)
                                                {
                                                    foreach (DataRow orowdel in orowcheckSelected)
                                                    {
                                                        oDsSelectArea.Tables[0].Rows.Remove(orowdel);
                                                    }
                                                }
                                            }

                                        }
                                    }

                                }
                            }
                            oDsSelectArea.AcceptChanges();
                        }

                    }
                    oDsDocLevels.AcceptChanges();
                }
                bHasModified = true;
                oDsDocLevels.AcceptChanges();
                xtlDocGeno.KeyFieldName = "GENO_KEy";
                xtlDocGeno.ParentFieldName = "PARENT_GENO_KEy";
                xtlDocGeno.DataSource = oDsDocLevels.Tables[0].DefaultView;               
                oDsSelectArea.AcceptChanges();
                xtlSelectedArea.KeyFieldName = "GENO_KEy";
                xtlSelectedArea.ParentFieldName = "PARENT_GENO_KEy";
                xtlSelectedArea.DataSource = oDsSelectArea.Tables[0].DefaultView;
                xtlSelectedArea.ExpandAll();
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Utilities");
                }
                catch { }
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }
        private void SelectedGenealogies( ref DataSet oDsSelectArea, ref DataSet oDsDocLevels, int iParentGenoKey)
        {
            DataRow[] orow = null;
            int iParentGeno = 0;
            try
            {
                if (iParentGenoKey != 0)
                {
                    orow = oDsSelectArea.Tables[0].Select("GENO_KEY = " + iParentGenoKey.ToString());
                    if (orow.Length != 0)
                    {
                        iParentGeno = Convert.ToInt32(orow[0]["PARENT_GENO_KEY"].ToString());
                        oDsSelectArea.Tables[0].Rows.Remove(orow[0]);
                        oDsSelectArea.AcceptChanges();
                        orow = oDsDocLevels.Tables[0].Select("GENO_KEY = " + iParentGenoKey.ToString());
                        if (orow.Length != 0)
                        {
                            orow[0]["ICHK"] = 0;
                        }
                        oDsDocLevels.AcceptChanges();
                    }
                    orow = oDsSelectArea.Tables[0].Select(" PARENT_GENO_KEY = " + iParentGeno.ToString() + " AND LEVEL_NUMBER <> 0  ");
                    if (orow.Length == 0)
                    {
                        SelectedGenealogies( ref oDsSelectArea, ref oDsDocLevels, iParentGeno);
                    }
                }

                else
                    return;
                

            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Utilities");
                }
                catch { }
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }
            #endregion
    
        #region ""Control Events"""
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SelectDelectAll();
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "chkSelectAll_CheckedChanged", this.Name, "Utilities");
                }
                catch { }
            }
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            sGeno = string.Empty;
            sDocLevels = string.Empty;
            sDocDisplayStyle = string.Empty;
            try
            {                
                if ((iLinkObjectGenoKey != -1 || iObject_iD != -1) && iObject == Convert.ToInt32(DMObjects.PartGenealogy))
                {
                    SaveLinking();
                }
                else
                {
                    if (IsSingle)
                    {
                        if (xtlDocGeno.Selection.Count > 0)
                        {
                            if (!sGeno.Contains(xtlDocGeno.Selection[0]["GENO_KEY"].ToString()))
                            {
                                sGeno = "'" + xtlDocGeno.Selection[0]["GENO_KEY"].ToString() + "'";
                                sDocLevels = xtlDocGeno.Selection[0]["LEVEL_DESCRIPTION"].ToString();
                                sDocDisplayStyle = xtlDocGeno.Selection[0]["GEN_STR_DISP_STYLE_CODE"].ToString();
                            }
                        }
                    }
                    else
                    {
                        if (bFrmProject)
                        {
                            if (oDsSelectArea != null)
                            {
                                foreach (DataRow orw in oDsSelectArea.Tables[0].Rows)
                                {
                                    sGeno = sGeno + "'" + orw["GENO_KEY"].ToString() + "',";
                                    sDocLevels = sDocLevels + orw["LEVEL_DESCRIPTION"].ToString() + ",";
                                    sDocDisplayStyle = sDocDisplayStyle + orw["GEN_STR_DISP_STYLE_CODE"].ToString() + ",";
                                }
                            }
                        }
                        else
                        {
                            foreach (DataRow orw in oDsDocLevels.Tables[0].Rows)
                            {
                                if (Convert.ToInt32(orw["ICHK"].ToString()) == 1)
                                {
                                    sGeno = sGeno + "'" + orw["GENO_KEY"].ToString() + "',";
                                    sDocLevels = sDocLevels + orw["LEVEL_DESCRIPTION"].ToString() + ",";
                                    sDocDisplayStyle = sDocDisplayStyle + orw["GEN_STR_DISP_STYLE_CODE"].ToString() + ",";
                                }
                            }
                        }
                        if (oTools.CompileSQL(sGeno) != "")
                        {
                            sGeno = sGeno.Substring(0, sGeno.Length - 1);
                        }
                        if (oTools.CompileSQL(sDocLevels) != "")
                        {
                            sDocLevels = sDocLevels.Substring(0, sDocLevels.Length - 1);
                        }
                        if (oTools.CompileSQL(sDocDisplayStyle) != "")
                        {
                            sDocDisplayStyle = sDocDisplayStyle.Substring(0, sDocDisplayStyle.Length - 1);
                        }
                    }
                    bFormResult = true;
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally { }
            this.Close();
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult oRes = DialogResult.None;
            try
            {
                if ((iLinkObjectGenoKey != -1 || iObject_iD != -1) && iObject == Convert.ToInt32(DMObjects.PartGenealogy))
                {
                    if (bHasModified)
                    {
                        oRes = MessageBox.Show(MsgManager.GetMessage("M_792"), oTools.ApplicationName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (oRes == DialogResult.Yes)
                        {
                            SaveLinking();
                        }
                        else if (oRes == DialogResult.No)
                        {
                            Close();
                        }
                        else if (oRes == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                    else if (!bHasModified)
                    {
                        Close();
                    }
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                    this.Close();
                }

            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "btnCancel_Click", this.Name, "Utilities");
                }
                catch { }
            }

        }
        private void SaveLinking()
        {
            int iRetVal = -1;
            DataSet oDsTemp = new DataSet();
            DataSet oDsTempCopy = new DataSet();
            string[] aShortSQL = null;
            string[] aResultIn = null;
            string sMessage = string.Empty;
            ArrayList oSaveArrList = new ArrayList();
            try
            {

                aShortSQL = new string[1];
                oDsTempCopy = oDsDocLevels.Clone();
                oDsTemp = oDsDocLevels.Clone();
                DataRow[] oDrTemp = oDsDocLevels.Tables[0].Select("ICHK =1");
                if (oDrTemp.Length != 0)
                {
                    oDsTemp.Merge(oDrTemp);
                }
                if (oDsTemp != null && oDsTemp.Tables.Count > 0 && oDsTemp.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow svRow in oDsTemp.Tables[0].Rows)
                    {
                        oDrTemp = oDsTemp.Tables[0].Select("PARENT_GENO_KEY = " + Convert.ToInt32(svRow["GENO_KEY"].ToString()) + " ");
                        if (oDrTemp.Length == 0)
                        {
                            oDsTempCopy.Tables[0].ImportRow(svRow);

                        }
                    }
                    oDsTempCopy.AcceptChanges();
                }
                if (iLinkObjectGenoKey != -1 && iObject_iD == -1 && iObject == Convert.ToInt32(DMObjects.PartGenealogy))
                {
                    if (oDsTempCopy != null && oDsTempCopy.Tables.Count > 0 && oDsTempCopy.Tables[0].Rows.Count > 0)
                    {
                        aShortSQL[0] = "DELETE FROM DP_LEVEL_LINK_GENO WHERE OBJECT_GENO_KEY = " + iLinkObjectGenoKey.ToString();
                        iRetVal = oTools.ExecuteSQL(oTools.Native, aShortSQL, ref aResultIn, ref sMessage);
                        if (iRetVal == -1) throw new Exception(sMessage);
                        oSaveArrList.Clear();
                        aShortSQL = new string[1];
                        aResultIn = null;
                        foreach (DataRow oRow in oDsTempCopy.Tables[0].Rows)
                        {
                            aShortSQL[0] = "INSERT INTO DP_LEVEL_LINK_GENO (OBJECT_GENO_KEY, LINKED_GENO_KEY, OBJECT) VALUES ("
                                + iLinkObjectGenoKey.ToString() + ", " + oRow["GENO_KEY"]?.ToString() + ", " + Convert.ToInt32(DMObjects.PartGenealogy).ToString() + ") ";
                            oSaveArrList.Capacity = oSaveArrList.Capacity + 1;
                            oSaveArrList.Add(aShortSQL[0]);
                        }
                        aShortSQL = new string[oSaveArrList.Count];
                        aResultIn = new string[oSaveArrList.Count];
                        oSaveArrList.CopyTo(aShortSQL);
                        iRetVal = oTools.ExecuteSQL(oTools.Native, aShortSQL, ref aResultIn, ref sMessage);
                        if (iRetVal == -1) throw new Exception(sMessage);
                    }
                    else if (oDsTempCopy != null && oDsTempCopy.Tables.Count > 0 && oDsTempCopy.Tables[0].Rows.Count == 0)
                    {
                        aShortSQL[0] = "DELETE FROM DP_LEVEL_LINK_GENO WHERE OBJECT_GENO_KEY = " + iLinkObjectGenoKey.ToString();
                        iRetVal = oTools.ExecuteSQL(oTools.Native, aShortSQL, ref aResultIn, ref sMessage);
                        if (iRetVal == -1) throw new Exception(sMessage);
                    }
                }
                else if (iLinkObjectGenoKey == -1 && iObject_iD != -1 && iObject == Convert.ToInt32(DMObjects.PartGenealogy))
                {
                    if (oDsTempCopy != null && oDsTempCopy.Tables.Count > 0 && oDsTempCopy.Tables[0].Rows.Count > 0)
                    {
                        aShortSQL[0] = "DELETE FROM DP_OBJECT_LINK_GENO WHERE OBJECT_ID = " + iObject_iD.ToString();
                        iRetVal = oTools.ExecuteSQL(oTools.Native, aShortSQL, ref aResultIn, ref sMessage);
                        if (iRetVal == -1) throw new Exception(sMessage);
                        oSaveArrList.Clear();
                        aShortSQL = new string[1];
                        aResultIn = null;
                        foreach (DataRow oRow in oDsTempCopy.Tables[0].Rows)
                        {
                            aShortSQL[0] = "INSERT INTO DP_OBJECT_LINK_GENO (LINKED_GENO_KEY, OBJECT_ID, OBJECT) VALUES ( " + oRow["GENO_KEY"]?.ToString() + ","
                                + iObject_iD.ToString() + ", " + Convert.ToInt32(DMObjects.PartGenealogy).ToString() + ") ";
                            oSaveArrList.Capacity = oSaveArrList.Capacity + 1;
                            oSaveArrList.Add(aShortSQL[0]);
                        }
                        aShortSQL = new string[oSaveArrList.Count];
                        aResultIn = new string[oSaveArrList.Count];
                        oSaveArrList.CopyTo(aShortSQL);
                        iRetVal = oTools.ExecuteSQL(oTools.Native, aShortSQL, ref aResultIn, ref sMessage);
                        if (iRetVal == -1) throw new Exception(sMessage);
                    }
                    else if (oDsTempCopy != null && oDsTempCopy.Tables.Count > 0 && oDsTempCopy.Tables[0].Rows.Count == 0)
                    {
                        aShortSQL[0] = "DELETE FROM DP_OBJECT_LINK_GENO WHERE OBJECT_ID = " + iObject_iD.ToString();
                        iRetVal = oTools.ExecuteSQL(oTools.Native, aShortSQL, ref aResultIn, ref sMessage);
                        if (iRetVal == -1) throw new Exception(sMessage);
                    }
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Utilities");
                }
                catch { }
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally { }
        }

        #endregion
        private void xtlDocGeno_AfterExpand(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            tlcICHK.BestFit();    
        }

        private void xtlDocGeno_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
           try
              {
                  SelectEditor();
              }
                catch (Exception Ex)
              {
            
                  try
                  {
                      oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Utilities");
                  }
                  catch { }
                  MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            
              }
            
        }

        private void xtlDocGeno_FocusedColumnChanged(object sender, DevExpress.XtraTreeList.FocusedColumnChangedEventArgs e)
        {
            try
            {
                SelectEditor();
            }
            catch (Exception Ex)
            {

                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Utilities");
                }
                catch { }
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }
        private void SelectEditor()
        {
            int iIsParent = 0;
            try
            {
                if (bDisallowParentLevel)
                {
                    if (xtlDocGeno.Selection != null && xtlDocGeno.Selection[0]["IS_PARENT"] != DBNull.Value) int.TryParse(xtlDocGeno.Selection[0]["IS_PARENT"].ToString(), out iIsParent);
                    if (iIsParent == 1) xtlDocGeno.Columns["ICHK"].OptionsColumn.AllowEdit = false;
                    else if (iIsParent == 0) xtlDocGeno.Columns["ICHK"].OptionsColumn.AllowEdit = true;
                }
            }
            catch
            {
            }
        }

        #region ""Designer"""
        private System.ComponentModel.IContainer components = null;
        private Button btnOK;
        private Button btnCancel;
        private GroupBox groupBox1;
        private DevExpress.XtraTreeList.TreeList xtlDocGeno;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcICHK;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcLevelName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tcLevelDes;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcLevelNo;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcParentGeno;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tcGenoKey;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repICHK;
        private DevExpress.XtraTreeList.TreeList xtlSelectedArea;
        private Label label1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcLvlDesc;
        private CheckBox chkSelectAll;
        private CheckBox checkBox1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcGenealogyString;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDocGenealogy));
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.groupBox1 = new GroupBox();
            this.chkSelectAll = new CheckBox();
            this.xtlDocGeno = new DevExpress.XtraTreeList.TreeList();
            this.tlcICHK = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repICHK = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.tlcLevelName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tcLevelDes = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcLevelNo = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcParentGeno = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tcGenoKey = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.xtlSelectedArea = new DevExpress.XtraTreeList.TreeList();
            this.tlcLvlDesc = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.label1 = new Label();
            this.checkBox1 = new CheckBox();
            this.tlcGenealogyString = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlDocGeno)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repICHK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtlSelectedArea)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkSelectAll);
            this.groupBox1.Controls.Add(this.xtlDocGeno);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // chkSelectAll
            // 
            resources.ApplyResources(this.chkSelectAll, "chkSelectAll");
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // xtlDocGeno
            // 
            this.xtlDocGeno.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcICHK,
            this.tlcLevelName,
            this.tcLevelDes,
            this.tlcLevelNo,
            this.tlcParentGeno,
            this.tcGenoKey});
            resources.ApplyResources(this.xtlDocGeno, "xtlDocGeno");
            this.xtlDocGeno.Name = "xtlDocGeno";
            this.xtlDocGeno.OptionsMenu.EnableColumnMenu = false;
            this.xtlDocGeno.OptionsMenu.EnableFooterMenu = false;
            this.xtlDocGeno.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repICHK});
            this.xtlDocGeno.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(this.xtlDocGeno_AfterExpand);
            this.xtlDocGeno.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.xtlDocGeno_FocusedNodeChanged);
            this.xtlDocGeno.FocusedColumnChanged += new DevExpress.XtraTreeList.FocusedColumnChangedEventHandler(this.xtlDocGeno_FocusedColumnChanged);
            // 
            // tlcICHK
            // 
            resources.ApplyResources(this.tlcICHK, "tlcICHK");
            this.tlcICHK.ColumnEdit = this.repICHK;
            this.tlcICHK.FieldName = "ICHK";
            this.tlcICHK.Name = "tlcICHK";
            this.tlcICHK.OptionsColumn.AllowMove = false;
            // 
            // repICHK
            // 
            resources.ApplyResources(this.repICHK, "repICHK");
            this.repICHK.Name = "repICHK";
            this.repICHK.ValueChecked = 1;
            this.repICHK.ValueUnchecked = 0;
            this.repICHK.CheckStateChanged += new EventHandler(this.repICHK_CheckStateChanged);
            // 
            // tlcLevelName
            // 
            resources.ApplyResources(this.tlcLevelName, "tlcLevelName");
            this.tlcLevelName.FieldName = "LEVEL_CODE";
            this.tlcLevelName.Name = "tlcLevelName";
            this.tlcLevelName.OptionsColumn.AllowEdit = false;
            this.tlcLevelName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcLevelName.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tcLevelDes
            // 
            resources.ApplyResources(this.tcLevelDes, "tcLevelDes");
            this.tcLevelDes.FieldName = "LEVEL_DESCRIPTION";
            this.tcLevelDes.Name = "tcLevelDes";
            this.tcLevelDes.OptionsColumn.AllowEdit = false;
            this.tcLevelDes.OptionsColumn.AllowMove = false;
            this.tcLevelDes.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tcLevelDes.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // tlcLevelNo
            // 
            resources.ApplyResources(this.tlcLevelNo, "tlcLevelNo");
            this.tlcLevelNo.FieldName = "LEVEL_NUMBER";
            this.tlcLevelNo.Name = "tlcLevelNo";
            this.tlcLevelNo.OptionsColumn.AllowMove = false;
            // 
            // tlcParentGeno
            // 
            resources.ApplyResources(this.tlcParentGeno, "tlcParentGeno");
            this.tlcParentGeno.FieldName = "PARENT_GENO_KEY";
            this.tlcParentGeno.Name = "tlcParentGeno";
            this.tlcParentGeno.OptionsColumn.AllowMove = false;
            // 
            // tcGenoKey
            // 
            resources.ApplyResources(this.tcGenoKey, "tcGenoKey");
            this.tcGenoKey.FieldName = "GENO_KEY";
            this.tcGenoKey.Name = "tcGenoKey";
            this.tcGenoKey.OptionsColumn.AllowMove = false;
            // 
            // xtlSelectedArea
            // 
            this.xtlSelectedArea.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcLvlDesc,
            this.tlcGenealogyString});
            resources.ApplyResources(this.xtlSelectedArea, "xtlSelectedArea");
            this.xtlSelectedArea.Name = "xtlSelectedArea";
            // 
            // tlcLvlDesc
            // 
            resources.ApplyResources(this.tlcLvlDesc, "tlcLvlDesc");
            this.tlcLvlDesc.FieldName = "LEVEL_DESCRIPTION";
            this.tlcLvlDesc.Name = "tlcLvlDesc";
            this.tlcLvlDesc.OptionsColumn.AllowEdit = false;
            this.tlcLvlDesc.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcLvlDesc.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // tlcGenealogyString
            // 
            resources.ApplyResources(this.tlcGenealogyString, "tlcGenealogyString");
            this.tlcGenealogyString.FieldName = "GENEALOGY_STRING";
            this.tlcGenealogyString.Name = "tlcGenealogyString";
            this.tlcGenealogyString.OptionsColumn.AllowEdit = false;
            this.tlcGenealogyString.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.tlcGenealogyString.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // frmDocGenealogy
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.xtlSelectedArea);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDocGenealogy";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.frmDocGenealogy_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlDocGeno)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repICHK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtlSelectedArea)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
