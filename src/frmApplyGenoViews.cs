/*
 * Dialog that lists basic geno views and copies the fields of the chosen one onto a set of
 * selected genealogy keys. The caller sets ObjectType, SetViewType, and either oDtSelected or
 * SelectedGenoKeys before showing the form, because Load runs CollectViews with those values at
 * once and OK reads the selection. On OK the chosen VIEW_ID goes to ApplyViewToSelectedGenos. That
 * method takes a template field list from GetViewDetails and, inside one database transaction,
 * replaces each target key's non-custom fields with copies of it.
 */
namespace Utilities
{
	using System;
	using System.Reflection;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using Shared;
	using WMsg;
	using DevExpress.XtraEditors;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Views.Base;
	
	/// <summary>
	/// Summary description for frmApplyGenoViews.
	/// </summary>
	public class frmApplyGenoViews : System.Windows.Forms.Form
    {
        /// <summary>
        /// This enum specifies which all processes call upon this screen.
        ///   0 -- When user clicks on apply genovies from the doc toolbar.
        ///   1 -- When user clicks on Assign GenoViews from the right click menu.
        /// </summary>
        public enum ViewType
        {
            /// <summary>
            /// The numeric value is written into the view query as DP.GENO_CORRES, so Document
            /// filters on 0 and Corresspondance on 1.
            /// </summary>
            Document = 0,
            Corresspondance = 1
        }
        #region Class Variables

        Shared.Tools oTools;
		/// <summary>
		/// Comma-separated keys, used only when oDtSelected is null or has no GENO_KEY column.
		/// </summary>
		string sGenoKeys; 
		private DevExpress.XtraGrid.GridControl grdDisplayView;
		private DevExpress.XtraGrid.Views.Grid.GridView gvViews;
		private DevExpress.XtraGrid.Columns.GridColumn gcViewName;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.IContainer components = null;
		
		#endregion Class Variables

		#region Properties
        private ViewType eType = ViewType.Document;


		/// <summary>
		/// Selected genealogies; when this table has a GENO_KEY column it is used instead of
		/// SelectedGenoKeys.
		/// </summary>
		public DataTable oDtSelected
		{
			get{ return this.oDtSelectedGenogy;}
			set{this.oDtSelectedGenogy = value;}
		}

		public string SelectedGenoKeys
		{
			get{return this.sGenoKeys;}
			set{this.sGenoKeys = value;}
        }

        /// <summary>
        /// 0 lists views whose fields belong to document-level keys and 1 those of task-level keys;
        /// it must be set before the form loads.
        /// </summary>
        public int ObjectType
        {
            get { return this.iObjType; }
            set { this.iObjType = value; }
        }
         /// <summary>
         /// Consulted only when ObjectType is 0, to pick the GENO_CORRES value.
         /// </summary>
         public ViewType SetViewType
         {
             get { return this.eType; }
             set { this.eType = value; }
         }
		#endregion Properties

		private DataTable oDtSelectedGenogy = null;

		/// <summary>
		/// Constructor intializes all required classes and local classes required
		/// </summary>
		#region Constructor
        public frmApplyGenoViews()
        {
            InitializeComponent();
        }
        int iObjType = -1;
		/// <summary>
		/// Keeps the caller's Tools for all queries, messages and transactions.
		/// </summary>
		public frmApplyGenoViews( ref Tools roTools )
		{
			InitializeComponent();
			oTools = roTools;
		}
		#endregion Constructor

		/// <summary>
		/// Collects the views based on the Doctype selection.
		/// </summary>
		/// <returns></returns>
		private void CollectViews(ViewType eViewType)
		{
			int iResult = -1;
			string sErr = "";
			string[] sSQL = new string[1];
			sSQL[0] = "";
			DataSet oDsViews = new DataSet();
			try{

                // Builds the list query: distinct views flagged IS_BASIC=1 whose fields belong to
                // a key in DP_LEVEL_DOC, filtered by the GENO_CORRES value from eViewType, or in
                // DP_LEVEL_TASK; any other ObjectType leaves the statement empty.
                if (iObjType == 0)
                {
                    if (eViewType == ViewType.Document)
                    {
                        sSQL[0] = "*,SELECT DISTINCT VIEW_NAME,OBV.VIEW_ID FROM OBJECT_GENO_VIEWS OBV " +
                        " LEFT JOIN OBJECT_GENO_FIELDS OGF ON OGF.VIEW_ID=OBV.VIEW_ID INNER JOIN DP_LEVEL_DOC DP ON DP.GENO_KEY=OGF.GENO_KEY WHERE " +
                        " DP.GENO_CORRES=" + Convert.ToInt32(ViewType.Document) + " AND OBV.IS_BASIC=1";
                    }
                    else
                    {
                        sSQL[0] = "*,SELECT DISTINCT VIEW_NAME,OBV.VIEW_ID FROM OBJECT_GENO_VIEWS OBV " +
                        " LEFT JOIN OBJECT_GENO_FIELDS OGF ON OGF.VIEW_ID=OBV.VIEW_ID INNER JOIN DP_LEVEL_DOC DP ON DP.GENO_KEY=OGF.GENO_KEY WHERE " +
                        " DP.GENO_CORRES=" + Convert.ToInt32(ViewType.Corresspondance) + " AND OBV.IS_BASIC=1";
                    }
                }
                else if (iObjType == 1)
                {
                    sSQL[0] = "*,SELECT DISTINCT VIEW_NAME,OBV.VIEW_ID FROM OBJECT_GENO_VIEWS OBV " +
                       " LEFT JOIN OBJECT_GENO_FIELDS OGF ON OGF.VIEW_ID=OBV.VIEW_ID INNER JOIN DP_LEVEL_TASK DP ON DP.GENO_KEY=OGF.GENO_KEY WHERE OBV.IS_BASIC=1";
                }
				// Any result other than 1 becomes an exception; on success the grid is bound to
				// the first table's DefaultView, where gcViewName shows VIEW_NAME and VIEW_ID
				// stays in the row for OK.
				iResult = oTools.GetData(oTools.Native,sSQL,ref oDsViews,ref sErr);
				if(iResult != 1)
					throw new Exception(sErr);
				if(oDsViews != null && oDsViews.Tables.Count>0)
					grdDisplayView.DataSource = oDsViews.Tables[0].DefaultView;
			}
			catch(Exception oEx)
			{
				// A failure is shown with M_1295 and the exception text and then logged, and the
				// grid keeps its previous data source.
				MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1295"),2100068,true) + "\n\n" + oEx.Message, oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Information);
				try
				{
					oTools.ErrorLog(oEx.ToString(), oEx.Message," ", this.Name," CollectView");
				}
				catch{}
			}
		}
		/// <summary>
		/// Display Form Load
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmApplyGenoViews_Load(object sender, System.EventArgs e)
		{
			
			try
			{
				// Views are loaded during Load, so ObjectType and SetViewType must already be set;
				// any exception here is swallowed so the form still opens.
				CollectViews(eType);
				CWEIManager oCW= null;
				object oObjects = null;
				oCW = new CWEIManager(ref this.oTools);
				oObjects = this;
				string sErr = string.Empty;
				int iRes = oCW.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name,this.Name,ref oObjects,ref sErr);
			}
			catch{}
		}

		/// <summary>
		/// Close the Apply Views Window
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Opens the Applies the GenoView selected to the selected document type.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			int iResult = -1;
			try
			{
				GridView oGVSelectedViews = this.gvViews;

				// Only the first selected row is used; with no selection the index throws and the
				// catch shows the exception message.
				DataRow oDrSelectedView = oGVSelectedViews.GetDataRow(oGVSelectedViews.GetSelectedRows()[0]);
				int iViewId = -1;
				string sErr = string.Empty;
				if(oDrSelectedView!=null)
				{
					// A VIEW_ID that does not parse leaves iViewId at 0.
					int.TryParse(oDrSelectedView["VIEW_ID"].ToString(),out iViewId);
					iResult = ApplyViewToSelectedGenos(iViewId, ref sErr);

					// On success the form closes; a negative result shows M_1155 and keeps the
					// form open for another choice.
					if(iResult == 1)
					{
						System.Windows.Forms.MessageBox.Show(MsgManager.GetMessage("M_4438"),oTools.ApplicationName,MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
						this.Close();
					}
					else if(iResult <0)
						System.Windows.Forms.MessageBox.Show(MsgManager.GetMessage("M_1155"),oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			catch(Exception oEx)
			{
				MessageBox.Show(oEx.Message,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Get all genokeys for selected View ID
		/// </summary>
		/// <param name="iViewId">ViewID </param>
		/// <param name="sErr">Error</param>
		/// <returns>View Details</returns>
		public DataSet GetViewDetails(int iViewID, ref string sErr)
		{
			// Uses one genealogy key that has a field carrying this VIEW_ID as the template,
			// returning that key's fields whose IS_CUSTOM is set and not 1, since NULL fails the
			// <> test in SQL; on failure sErr receives the message.
			int iResult =-1;
            string[] sSQL = new string[1];
			sSQL[0] ="";
			DataSet oDsViewDetails = new DataSet();
			try
			{
				// Completion of view based on all fields having view id
				sSQL[0] = "*, SELECT GENO_KEY,GROUP_ID,	FIELD_NAME,	IS_MANDATORY, DEFAULT_VALUE,	IS_CORRESPONDENCE,	VIEW_ID, IS_SELECTED_VIEW,	IS_MODIFIED, DEFAULT_VALUE_INTERNAL,	DEFAULT_VALUE_INTERNAL_ID,	IS_CUSTOM,	SL_NO,	DISPLAY " +
							" FROM OBJECT_GENO_FIELDS" + 
							" WHERE GENO_KEY  = (SELECT TOP 1 GENO_KEY" + 
												" FROM  OBJECT_GENO_FIELDS" + 
												" WHERE VIEW_ID=" + iViewID + ")" + 
							" AND IS_CUSTOM<>1";

				iResult = oTools.GetData(oTools.Native,sSQL,ref oDsViewDetails,ref sErr);
				if(iResult!=1)
					throw(new Exception(sErr));
			}
			catch(Exception oEx)
			{
				sErr = oEx.Message;
			}
			finally
			{
				oDsViewDetails.Dispose();
			}
			return oDsViewDetails;
		}

       
		/// <summary>
        /// To Apply GenoViews on selected Documents VALUEONSET
		/// </summary>
		/// <param name="iViewId">ViewID</param>
		/// <param name="sErr">Error</param>
		/// <returns></returns>
		public int ApplyViewToSelectedGenos(int iViewId, ref string sErr)
		{	
			// Returns 1 after the commit, or -1 with sErr set; sErr must be empty on entry,
			// because any text in it after GetViewDetails counts as failure.
			int iResult = -1;
			try
			{
				// The view's fields as one genealogy that uses it has them; each selected genealogy gets them in
				// place of its own (its custom fields stay).
				DataSet oDsView = GetViewDetails(iViewId, ref sErr);
				if (sErr.Length > 0)
					throw new Exception(sErr);
				// Without this check an empty template would let the deletes below run with
				// nothing inserted, so it is rejected before any write.
				if (oDsView.Tables.Count == 0 || oDsView.Tables[0].Rows.Count == 0)
					throw new Exception("The view has no fields to apply.");
				System.Collections.Generic.List<int> lstGenoKeys = new System.Collections.Generic.List<int>();
				// Keys come from oDtSelected's GENO_KEY column when present, otherwise from
				// SelectedGenoKeys split on commas with empty entries dropped, e.g. "12, 15,,20"
				// gives 12, 15 and 20.
				if (oDtSelectedGenogy != null && oDtSelectedGenogy.Columns.Contains("GENO_KEY"))
					foreach (DataRow oRow in oDtSelectedGenogy.Rows) lstGenoKeys.Add(oTools.ConvertToInt(oRow["GENO_KEY"]));
				else
					foreach (string sKey in (sGenoKeys ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) lstGenoKeys.Add(oTools.ConvertToInt(sKey.Trim()));
				if (lstGenoKeys.Count == 0)
					throw new Exception("No genealogy is selected.");
				// CUSTOMIZE_OBJECT is read once from a field row of this view and stamped on every
				// copied row; it stays null when no row has the view.
				DataTable oDtObject = oTools.Query("SELECT CUSTOMIZE_OBJECT FROM OBJECT_GENO_FIELDS WHERE VIEW_ID = @p0 LIMIT 1", iViewId);
				object oCustomizeObject = oDtObject.Rows.Count > 0 ? oDtObject.Rows[0][0] : null;
				// All deletes and inserts run between the B and C calls, and any failure reaches
				// the catch, which calls R.
				if (oTools.DBTransaction("B", ref sErr) != 1)
					throw new Exception(sErr);
				foreach (int iGenoKey in lstGenoKeys)
				{
					// COALESCE counts a NULL IS_CUSTOM as not custom, so only rows explicitly
					// marked 1 survive.
					oTools.Execute("DELETE FROM OBJECT_GENO_FIELDS WHERE GENO_KEY = @p0 AND COALESCE(IS_CUSTOM, 0) <> 1", iGenoKey);
					// Placeholders are positional: @p0 is the target key and @p6 the applied view,
					// IS_MODIFIED is fixed at 0 rather than a parameter, the remaining template
					// columns take @p7 through @p12, and @p13 carries CUSTOMIZE_OBJECT.
					foreach (DataRow oField in oDsView.Tables[0].Rows)
						oTools.Execute("INSERT INTO OBJECT_GENO_FIELDS (GENO_KEY, GROUP_ID, FIELD_NAME, IS_MANDATORY, DEFAULT_VALUE, IS_CORRESPONDENCE, VIEW_ID, IS_SELECTED_VIEW, "
							+ "IS_MODIFIED, DEFAULT_VALUE_INTERNAL, DEFAULT_VALUE_INTERNAL_ID, IS_CUSTOM, SL_NO, DISPLAY, CUSTOMIZE_OBJECT) "
							+ "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 0, @p8, @p9, @p10, @p11, @p12, @p13)",
							iGenoKey, oField["GROUP_ID"], oField["FIELD_NAME"], oField["IS_MANDATORY"], oField["DEFAULT_VALUE"], oField["IS_CORRESPONDENCE"], iViewId,
							oField["IS_SELECTED_VIEW"], oField["DEFAULT_VALUE_INTERNAL"], oField["DEFAULT_VALUE_INTERNAL_ID"], oField["IS_CUSTOM"], oField["SL_NO"], oField["DISPLAY"], oCustomizeObject);
				}
				if (oTools.DBTransaction("C", ref sErr) != 1)
					throw new Exception(sErr);
				iResult = 1;
			}
			catch (Exception oEx)
			{
				// The rollback runs for every failure, including checks that fail before the
				// transaction begins; its own message goes to a scratch string so sErr keeps the
				// original cause.
				string sRollBack = string.Empty;
				oTools.DBTransaction("R", ref sRollBack);
				sErr = oEx.Message;
				iResult = -1;
			}
			return iResult;

		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmApplyGenoViews));
			this.grdDisplayView = new DevExpress.XtraGrid.GridControl();
			this.gvViews = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gcViewName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.grdDisplayView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gvViews)).BeginInit();
			this.SuspendLayout();
			// 
			// grdDisplayView
			// 
			resources.ApplyResources(this.grdDisplayView, "grdDisplayView");
			this.grdDisplayView.MainView = this.gvViews;
			this.grdDisplayView.Name = "grdDisplayView";
			this.grdDisplayView.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.gvViews});
			// 
			// gvViews
			// 
			this.gvViews.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
			this.gcViewName});
			this.gvViews.GridControl = this.grdDisplayView;
			this.gvViews.Name = "gvViews";
			this.gvViews.OptionsCustomization.AllowColumnMoving = false;
			this.gvViews.OptionsView.ShowAutoFilterRow = true;
			this.gvViews.OptionsView.ShowGroupPanel = false;
			this.gvViews.OptionsView.ShowIndicator = false;
			// 
			// gcViewName
			// 
			resources.ApplyResources(this.gcViewName, "gcViewName");
			this.gcViewName.FieldName = "VIEW_NAME";
			this.gcViewName.Name = "gcViewName";
			this.gcViewName.OptionsColumn.AllowEdit = false;
			this.gcViewName.OptionsColumn.AllowFocus = false;
			this.gcViewName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
			this.gcViewName.OptionsColumn.AllowMove = false;
			this.gcViewName.OptionsColumn.ShowInCustomizationForm = false;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// frmApplyGenoViews
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grdDisplayView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmApplyGenoViews";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.frmApplyGenoViews_Load);
			((System.ComponentModel.ISupportInitialize)(this.grdDisplayView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gvViews)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
