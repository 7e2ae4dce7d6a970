/*
 * Shows the calendars from CALENDAR_MASTER in a read-only tree list and hands the chosen one back
 * through CalenderId and Calendername. On load the whole list is fetched, the toolbar search combo
 * gets its saved entries, and a CWEIManager is set up with the module and form name. Search and
 * Clear re-query into the shared dataset oDs, rebind the tree list to its first table and select
 * or focus the first node. The Select button and a double-click both copy the first selected row
 * into the result fields and close the form. Callers read the properties after the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using WMsg;

namespace Utilities
{
	/// <summary>
	/// Lists the calendars and returns the selected one.
	/// </summary>
	public class frmCalendarUserList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolStrip TSUsers;
		private System.Windows.Forms.ToolStripLabel tlSearch;
		private System.Windows.Forms.ToolStripComboBox CalCmbSearch;
		private System.Windows.Forms.ToolStripButton btnSearch;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton btnClose;

		#region Fields
		public bool bSuccess;
		private System.Data.DataSet oDS=new DataSet();
		/// <summary>
		/// Shared result set: every query here fills it through GetData and the tree list binds to
		/// its first table's DefaultView, so rows removed from it in DeleteCalender vanish from the
		/// list without a re-query.
		/// </summary>
		DataSet oDs=new DataSet();
		Shared.Tools oTools;
		string sSelectedCode;
		int calendar_id;

		#endregion

		private DevExpress.XtraTreeList.TreeList xtlAct;
		private System.ComponentModel.IContainer components = null;
		private int iEditable=1;
		private DevExpress.XtraTreeList.TreeList xtlCalenderMaster;
		string sSelectedDesc;
		/// <summary>
		/// Stays -1 until tsSelect_Click takes a row, and is set back to -1 when Select is pressed
		/// with nothing selected, so callers can test it for "nothing chosen".
		/// </summary>
		int iCalenderId = -1;
		string sCalendername = null;
		private System.Windows.Forms.ToolStripButton btnClear;
		private DevExpress.XtraTreeList.Columns.TreeListColumn CALENDAR_NAME;
		private DevExpress.XtraTreeList.Columns.TreeListColumn CALENDAR_ID;
		private System.Windows.Forms.ToolStripButton tsSelect;
		string calendarname;
		int calendarid;

		/// <summary>
		/// Read by the caller after the form closes; it holds the CALENDAR_ID of the row taken in
		/// tsSelect_Click.
		/// </summary>
		public int CalenderId
		{
			get
			{
				return iCalenderId;
			}
			set
			{
				iCalenderId = value;
			}
		}

		/// <summary>
		/// Null until a row is taken, and empty when Select was pressed with no selection.
		/// </summary>
		public string Calendername
		{
			get
			{
				return sCalendername;
			}
			set
			{
				sCalendername = value;
			}
		}

		#region Constructor
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="roTools"></param>
		public frmCalendarUserList(ref Shared.Tools roTools)
		{
			// The Tools instance is kept for every query, message lookup and error log in this
			// form.
			InitializeComponent();
			oTools = roTools;
		}//End of Constructor

		#endregion


		private void frmCalendarUserList_Load(object sender, System.EventArgs e)
		{
			string sErr="";
			int iRet = -1;
			string[] sSQL= new string[1];


			try
			{
				// The list is filled before the search combo is loaded, so a failed query only
				// shows a warning and the rest of loading still runs.
				FillCalendar();
				Search.CommomSearch oSearch= new  Search.CommomSearch(ref oTools);   
				// Puts the saved search entries for the master-calendar module into the toolbar
				// combo.
				oSearch.FillSearchCombo(this.CalCmbSearch,Search.CommomSearch.SearhModule.MasterCalendar);
				Shared.CWEIManager oCWE=null;
				object Sender  =null;
				oCWE = new Shared.CWEIManager(ref oTools);
				Sender = (object) this;
				// Initialise is given the executing assembly's module file name, this form's Name
				// and the form itself as a ref object.
				if (oCWE.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name,this.Name,ref  Sender, ref sErr)==1)
				{
				}
				
			}//End of try
			catch(Exception err)
			{
				MessageBox.Show(err.Message);
			}//End of catch

		}//End of function frmCalendarList_Load


		/// <summary>
		/// Function to delete a Calendar
		/// </summary>
		private void DeleteCalender()
		{
			int iRet = -1;
			string sErr="";
			int iCalendarId = -1;
			string[] sValues = new string[2];
			string[] sParam = new string[1];

			try
			{
				// With no row selected it warns and returns before any security check or SQL runs.
				if(xtlCalenderMaster.Selection.Count == 0)
				{
					MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2753"),1100046,false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}//end of if(xtlCalenderMaster.Selection.Count == 0)
				// An empty CALENDAR_ID leaves iCalendarId at -1, and the statements below are then
				// built with -1.
				if(xtlCalenderMaster.Selection[0]["CALENDAR_ID"].ToString() != string.Empty)
					iCalendarId = Convert.ToInt32(xtlCalenderMaster.Selection[0]["CALENDAR_ID"].ToString());
				//Check Transaction Security
				WSecurity.CSecurity oSec = new WSecurity.CSecurity(ref oTools);
				bool bCheckSecurity=false;
				try
				{
					// A false result with an empty sErr returns without any message.
					bCheckSecurity = oSec.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Calendar, 78, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Delete, ref sErr);
					if (!bCheckSecurity)
					{
						if (sErr!=string.Empty)
						{
							MessageBox.Show(sErr, oTools.ApplicationName ,MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						return;
					}
				}
				catch(Exception err)
				{
					MessageBox.Show(err.Message, oTools.ApplicationName ,MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				// Button2 makes No the default, so pressing Enter at the prompt does not delete.
				if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_297"),1100039,false),oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)== DialogResult.No)
					return;
				// Both statements go to one ExecuteSQL call. For id 7 they read "DELETE FROM
				// CALENDAR_MASTER WHERE CALENDAR_ID=7" and the same for CALENDAR_DETAILS.
				sValues[0]="DELETE FROM CALENDAR_MASTER WHERE CALENDAR_ID=" + iCalendarId.ToString();
				sValues[1]="DELETE FROM CALENDAR_DETAILS WHERE CALENDAR_ID=" + iCalendarId.ToString();
				iRet = oTools.ExecuteSQL(oTools.Native ,sValues, ref sParam, ref sErr);
				if (iRet != 1)
				{
					MessageBox.Show( sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				else
				{
					MessageBox.Show(WMsg.MsgManager.GetMessage("M_453"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				// Only runs after ExecuteSQL returned 1; the matching local row is deleted and
				// AcceptChanges commits it, so the bound list drops it.
				DataRow[] oRow = oDs.Tables[0].Select("CALENDAR_ID=" + iCalendarId.ToString());
				if (oRow.Length!=0)
					oRow[0].Delete();
				oDs.AcceptChanges();
				xtlCalenderMaster.Refresh();
			}
			catch(Exception err)
			{
				MessageBox.Show(err.Message, oTools.ApplicationName ,MessageBoxButtons.OK, MessageBoxIcon.Warning);
				try
				{
					// A failure while logging is swallowed so it cannot hide the message already
					// shown.
					oTools.ErrorLog(err.ToString() ,err.Message ,"DeleteCalender" ,this.Name ,"Masters");
				}
				catch{}
			}
			

		}//End of Function DeleteCalendar

		
        #region Common Events of the Form


		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}//End of function btnClose_Click


		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			int iRet = -1;
			string sErr=string.Empty;
			string[] sSQL=new string[1];

			try
			{
			
					// The pattern is the CompileSQL result followed by %, a prefix match on
					// CALENDAR_NAME.
					sSQL[0]="*,SELECT CALENDAR_NAME,CALENDAR_ID FROM CALENDAR_MASTER WHERE CALENDAR_NAME LIKE N'" + oTools.CompileSQL(CalCmbSearch.Text) + "%'";
					
				
				iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sErr);

				if(iRet ==1)
				{
					this.xtlCalenderMaster.KeyFieldName = "CALENDAR_NAMe";
					xtlCalenderMaster.DataSource = oDs.Tables[0].DefaultView;
					// Selecting the first node lets Select work at once without a click.
					if(xtlCalenderMaster.Nodes.Count > 0) xtlCalenderMaster.Nodes.FirstNode.Selected=true;
				}//End of if(iRet ==1)
				else
				{
					MessageBox.Show(sErr, oTools.ApplicationName,MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				Search.CommomSearch oSearch= new  Search.CommomSearch(ref oTools);   
				// Runs after both branches, so the search text is saved even when the query
				// failed.
				oSearch.SaveSearchCombo(this.CalCmbSearch,Search.CommomSearch.SearhModule.MasterCalendar);
			}//End of try
			catch(Exception err)
			{
				MessageBox.Show(err.Message);
			}//end of catch

		}//End of function btnSearch_Click

		private void btnClear_Click(object sender, System.EventArgs e)
		{

		}//End of function btnClear_Click

        #endregion
 
		#region KeyBord Events
		//Start: Keyboard Events

		private void btnSearch_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{

			// Return on the search button runs the same search as a click.
			if (e.KeyCode == Keys.Return)
			{
				btnSearch_Click (sender, e);
			}//End of if(e.KeyCode==Keys.Return)
		}

		private void btnSearchcryteria_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				btnSearch_Click(sender,e);
			}
		}

		//End: Keyboard Events
		#endregion


		private void toolStripLabel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{

		}


		private void toolStripLabel1_MouseEnter(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Unfiltered and unordered load of every calendar; called from the form's Load.
		/// </summary>
		public void FillCalendar()
		{
					
			int iRet = -1;
			string sErr=string.Empty;
			string[] sSQL=new string[1];

			try
			{
				sSQL[0]="*,SELECT CALENDAR_NAME,CALENDAR_ID FROM CALENDAR_MASTER";

				iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sErr);

				if(iRet ==1)
				{
					this.xtlCalenderMaster.KeyFieldName = "CALENDAR_NAMe";
					xtlCalenderMaster.DataSource = oDs.Tables[0].DefaultView;
					if(xtlCalenderMaster.Nodes.Count > 0) xtlCalenderMaster.Nodes.FirstNode.Selected=true;
				}//End of if(iRet ==1)
				else
				{
					MessageBox.Show(sErr, oTools.ApplicationName,MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

			}//End of try
			catch(Exception err)
			{
				MessageBox.Show(err.Message);
			}//end of catch
			
		}
	
		
		private void CalendarSearch_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Returns 1 on every path that ends without an exception, including after GetData failed
		/// and its message was shown; the catch returns iRet, which is -1 if the failure came
		/// before GetData returned.
		/// </summary>
		public int FillCalendarTreeList(DevExpress.XtraTreeList.TreeList roTreeList, ref string rsErr)
		{
			int iRet=-1;
			string [] sSQL=new string [1];

			xtlCalenderMaster.Nodes.Clear();


			try
			{
				if (CalCmbSearch.Text.ToString().Trim()=="")
				{
					// An empty or blank combo loads all calendars, ordered by CALENDAR_ID.
					sSQL[0]="*, SELECT CALENDAR_NAME, CALENDAR_ID  FROM CALENDAR_MASTER ORDER BY CALENDAR_ID" ;
						
				}//End of if (CalCmbSearch.Text.ToString().Trim()=="")
				else
				{
					sSQL[0]="*, SELECT CALENDAR_NAME, CALENDAR_ID FROM CALENDAR_MASTER WHERE CALENDAR_NAME LIKE N'" + oTools.CompileSQL(CalCmbSearch.Text.ToString().Trim()) + "%'" + " ORDER BY CALENDAR_ID";
				}

				iRet = oTools.GetData(oTools.Native, sSQL, ref oDs, ref rsErr);

				if (iRet !=1)
				{
					MessageBox.Show(rsErr, oTools.ApplicationName,MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}//End of if (iRet !=1)
	
				// With no table there is nothing to bind, and 1 is returned with the list left
				// cleared.
				if (oDs == null || oDs.Tables.Count.Equals(0))
				{
					return 1;
				}//End of  if (oDs == null || oDs.Tables.Count.Equals(0))

				// Only non-blank text is stored in the search history.
				if (!CalCmbSearch.Text.ToString().Trim().Equals(""))
				{
					Search.CommomSearch oSearch= new  Search.CommomSearch(ref oTools);   
					oSearch.SaveSearchCombo(this.CalCmbSearch,Search.CommomSearch.SearhModule.MasterCalendar);
				}

				
				xtlCalenderMaster.KeyFieldName = "CALENDAR_NAME";
				// CALENDAR_NAME becomes the table's primary key; duplicate names in the result
				// make this assignment throw, which ends in the catch and returns GetData's
				// result.
				oDs.Tables[0].PrimaryKey = new System.Data.DataColumn[] {oDs.Tables[0].Columns["CALENDAR_NAME"]};
				xtlCalenderMaster.DataSource = oDs.Tables[0].DefaultView;

				if (xtlCalenderMaster.Nodes.Count > 0)
				{ 
					// Only focuses the first node; btnClear_Click_1 selects it afterwards.
					xtlCalenderMaster.FocusedNode =xtlCalenderMaster.Nodes.FirstNode;
				}//End of if (xtlCalenderMaster.Nodes.Count > 0)
			
			}//End of try
			catch(Exception err)
			{
			
				rsErr = err.Message;
				try
				{
					oTools.ErrorLog(err.ToString(),err.Message,"FillTreeList",this.Name,"Masters");
				}
				catch{}
				return iRet;

			}//End of catch
			return 1;
		}


		private void btnClear_Click_1(object sender, System.EventArgs e)
		{
			try
			{
				int iRet = -1;
				string sErr = string.Empty;
				System.Windows.Forms.Cursor.Current=Cursors.WaitCursor;
				// Clearing the text sends FillCalendarTreeList down its unfiltered, id-ordered
				// branch.
				CalCmbSearch.Text ="";
				iRet = FillCalendarTreeList(xtlCalenderMaster, ref sErr);
				if (iRet !=1)
				{
					MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1050"),1100043,true), oTools.ApplicationName,MessageBoxButtons.OK, MessageBoxIcon.Warning); 
					
				}//End of if (iRet !=1)
				// Old selection is dropped and the first node selected, so a later Select takes
				// the top row.
				xtlCalenderMaster.Selection.Clear();
				if(xtlCalenderMaster.Nodes.Count >0) xtlCalenderMaster.Nodes.FirstNode.Selected = true;
				System.Windows.Forms.Cursor.Current=Cursors.Default;
			}//End of try
			catch
			{
			}

		}


		private void xtlCalenderMaster_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Wired to both the Select button and the tree list's DoubleClick.
		/// </summary>
		private void tsSelect_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(xtlCalenderMaster.Selection.Count > 0)
				{
					if(xtlCalenderMaster.Selection[0] != null)
					{
						sCalendername = xtlCalenderMaster.Selection[0]["CALENDAR_NAME"].ToString().Trim();
						// A non-numeric or empty CALENDAR_ID throws here, the catch shows the
						// message, and the form stays open.
						iCalenderId = Convert.ToInt32(xtlCalenderMaster.Selection[0]["CALENDAR_ID"].ToString().Trim());
						this.Close();
					}
				}
				else
				{
					// With no selection the results are reset but the form stays open.
					sCalendername = string.Empty;
					iCalenderId = -1;
				}
			}
			catch(Exception err)
			{
				MessageBox.Show(err.Message,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Puts the search label, combo, Search, Clear, Close and Select on the toolbar and makes
		/// the tree list read-only with two columns bound to CALENDAR_NAME and CALENDAR_ID.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCalendarUserList));
			this.TSUsers = new System.Windows.Forms.ToolStrip();
			this.tlSearch = new System.Windows.Forms.ToolStripLabel();
			this.CalCmbSearch = new System.Windows.Forms.ToolStripComboBox();
			this.btnSearch = new System.Windows.Forms.ToolStripButton();
			this.btnClear = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnClose = new System.Windows.Forms.ToolStripButton();
			this.tsSelect = new System.Windows.Forms.ToolStripButton();
			this.xtlCalenderMaster = new DevExpress.XtraTreeList.TreeList();
			this.CALENDAR_NAME = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.CALENDAR_ID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.TSUsers.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.xtlCalenderMaster)).BeginInit();
			this.SuspendLayout();
			// 
			// TSUsers
			// 
			this.TSUsers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tlSearch,
				this.CalCmbSearch,
				this.btnSearch,
				this.btnClear,
				this.toolStripSeparator2,
				this.btnClose,
				this.tsSelect});
			resources.ApplyResources(this.TSUsers, "TSUsers");
			this.TSUsers.Name = "TSUsers";
			// 
			// tlSearch
			// 
			this.tlSearch.Name = "tlSearch";
			resources.ApplyResources(this.tlSearch, "tlSearch");
			// 
			// CalCmbSearch
			// 
			this.CalCmbSearch.Name = "CalCmbSearch";
			resources.ApplyResources(this.CalCmbSearch, "CalCmbSearch");
			this.CalCmbSearch.Click += new System.EventHandler(this.xtlCalenderMaster_Click);
			// 
			// btnSearch
			// 
			resources.ApplyResources(this.btnSearch, "btnSearch");
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// btnClear
			// 
			resources.ApplyResources(this.btnClear, "btnClear");
			this.btnClear.Name = "btnClear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click_1);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.Name = "btnClose";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// tsSelect
			// 
			resources.ApplyResources(this.tsSelect, "tsSelect");
			this.tsSelect.Name = "tsSelect";
			this.tsSelect.Click += new System.EventHandler(this.tsSelect_Click);
			// 
			// xtlCalenderMaster
			// 
			this.xtlCalenderMaster.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
				this.CALENDAR_NAME,
				this.CALENDAR_ID});
			resources.ApplyResources(this.xtlCalenderMaster, "xtlCalenderMaster");
			this.xtlCalenderMaster.Name = "xtlCalenderMaster";
			this.xtlCalenderMaster.OptionsBehavior.Editable = false;
			this.xtlCalenderMaster.OptionsBehavior.PopulateServiceColumns = true;
			this.xtlCalenderMaster.OptionsMenu.EnableColumnMenu = false;
			this.xtlCalenderMaster.OptionsMenu.EnableFooterMenu = false;
			this.xtlCalenderMaster.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.xtlCalenderMaster.OptionsView.AutoWidth = false;
			this.xtlCalenderMaster.OptionsView.ShowFocusedFrame = false;
			this.xtlCalenderMaster.OptionsView.ShowRoot = false;
			this.xtlCalenderMaster.DoubleClick += new System.EventHandler(this.tsSelect_Click);
			// 
			// CALENDAR_NAME
			// 
			resources.ApplyResources(this.CALENDAR_NAME, "CALENDAR_NAME");
			this.CALENDAR_NAME.FieldName = "CALENDAR_NAME";
			this.CALENDAR_NAME.Name = "CALENDAR_NAME";
			this.CALENDAR_NAME.OptionsColumn.AllowMove = false;
			this.CALENDAR_NAME.OptionsColumn.AllowMoveToCustomizationForm = false;
			// 
			// CALENDAR_ID
			// 
			resources.ApplyResources(this.CALENDAR_ID, "CALENDAR_ID");
			this.CALENDAR_ID.FieldName = "CALENDAR_ID";
			this.CALENDAR_ID.Name = "CALENDAR_ID";
			// 
			// frmCalendarUserList
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.xtlCalenderMaster);
			this.Controls.Add(this.TSUsers);
			this.MaximizeBox = false;
			this.Name = "frmCalendarUserList";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.frmCalendarUserList_Load);
			this.TSUsers.ResumeLayout(false);
			this.TSUsers.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.xtlCalenderMaster)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
