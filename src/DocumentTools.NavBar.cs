/*
 * Drives a DevExpress NavBarControl from menu rows stored in the database, and removes checked-out
 * files and their linked files from local folders. The two LoadCustomisedNavBar overloads look for
 * a menu saved under the current login for the form, project and nav bar control. If there is
 * none, or it has no usable rows, they read a default menu instead and pass the rows to
 * BindToNavBar. BindToNavBar shows, hides, creates, reorders and relinks groups and items on the
 * control in place. GetCustomNavbarItems runs the same choice as one SQL batch and only returns
 * the rows. FileDelete works on its own, closing open files through the AppLink helper before
 * deleting the checkout file and the files its reference rows point to.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Shared;

namespace Utilities
{
    public partial class DocumentTools
    {
        /// <summary>
        /// Applies Tables[0] of oDsOperations to the control; rows need MENU_ITEM_NAME,
        /// NAVBAR_GROUP_NAME, VISIBLE and IS_DENIED columns. Returns 1 on success, or -1 with sErr
        /// set to the exception message. Changes are made directly on the control as the method
        /// goes, so a failure part way leaves it partly updated.
        /// </summary>
        public int BindToNavBar(ref NavBarControl nbiControl, DataSet oDsOperations, ref string sErr)
        {
            int functionReturnValue = 0;
            // This subroutine handles the visibility of the navbar nodes and their
            // related items
            bool bDefaultItemFound = false;
            try
            {
                // Whether at least one row has VISIBLE=1 picks the branch. With visible rows,
                // items and groups are shown to match them. With none, the else branch hides
                // everything except the fixed groups and their items.
                DataRow[] drVisibleRows = oDsOperations.Tables[0].Select("VISIBLE=1");
                if (drVisibleRows.Length > 0)
                {
                    // Names of the visible menu items. They are later matched with List.Contains,
                    // which compares exactly, so a row name differing from the item's Name only in
                    // case or spacing still hides the item.
                    var OperationRows = from dc in drVisibleRows.AsEnumerable() select dc.Field<string>("MENU_ITEM_NAME");
                    var lstOps = OperationRows.ToList();
                    //Make all parent nodes and menu items invisible
                    foreach (NavBarItem nbiItem in nbiControl.Items)
                    {
                        // The item named nbiConfigure is never touched by this loop, so it keeps
                        // whatever visibility it had before the call.
                        if (nbiItem.Name == "nbiConfigure")
                            continue;
                        //Bug#6717
                        if (nbiControl.Groups["nbgViewOptions"] != null)
                        {
                            // Items linked into nbgViewOptions or nbgCRPropView keep their current
                            // visibility, with names trimmed on both sides before comparing. The
                            // null checks let a control without these groups pass through, with
                            // all its items judged by the rows alone.
                            foreach (NavBarItemLink nbiGroupItem in nbiControl.Groups["nbgViewOptions"].ItemLinks)
                            {
                                if (nbiGroupItem.Item.Name.Trim().Equals(nbiItem.Name.Trim()))
                                {
                                    bDefaultItemFound = true;
                                    break;
                                }
                            }
                        }
                        if (nbiControl.Groups["nbgCRPropView"] != null)
                        {
                            foreach (NavBarItemLink nbiGroupItem in nbiControl.Groups["nbgCRPropView"].ItemLinks)
                            {
                                if (nbiGroupItem.Item.Name.Trim().Equals(nbiItem.Name.Trim()))
                                {
                                    bDefaultItemFound = true;
                                    break;
                                }
                            }
                        }
                        if ((bDefaultItemFound))
                        {
                            // The flag is reset before moving on; left set, it would also skip the
                            // next item, which may belong to neither default group.
                            bDefaultItemFound = false;
                            continue;
                        }


                        // Every other item ends up visible exactly when its name appears among the
                        // visible rows.
                        if (lstOps.Contains(nbiItem.Name))
                        {
                            // if it is there make it visible
                            nbiItem.Visible = true;
                        }
                        else
                        {
                            nbiItem.Visible = false;
                        }
                    }
                    //This set of code is meant to handle master wrench support as well as dynamic
                    //nav bar node creation
                    //2.Then pull in a list of navbar items available in the NBIControl
                    //Cant work on this nav bar control so we create a copy of its group names
                    List<string> lstTmpGroupNames = new List<string>();
                    // This list is checked with Contains before a group is created, and it grows
                    // as groups are added below.
                    foreach (NavBarGroup nbgGroup in nbiControl.Groups)
                        lstTmpGroupNames.Add(nbgGroup.Name);
                    //3.Here you are going to get a distinct list of NAVBAR_GROUP_NAMES visible to this operator
                    DataRow[] drRows;
                    // Group names come from every row that is not denied, visible or not. A group
                    // whose items are all hidden is still created and takes a place in the
                    // ordering. A NULL IS_DENIED counts as allowed.
                    drRows=  oDsOperations.Tables[0].Select("IS_DENIED=0 OR IS_DENIED IS NULL");
                    // Distinct keeps names in first-seen order, so lstDefaultGroups follows the
                    // row order the caller supplied. In the queries of this file that order is
                    // VISIBLE DESC, then MENU_ORDER ASC.
                    List<string> lstDistinctTmpCols = (from dc in drRows.AsEnumerable() select dc.Field<string>("NAVBAR_GROUP_NAME")).Distinct().ToList();                        
                    //4.Make visible or create if necessary nav bar groups and their items that are in the
                    //list for this operator. Groups or items  belonging to other modules that are not within
                    //the purview of this operator will be made invisible 
                    List<NavBarGroup> lstDefaultGroups = new List<NavBarGroup>();
                    foreach (string sTmpGroupName in lstDistinctTmpCols)
                    {
                        if (!(lstTmpGroupNames.Contains(sTmpGroupName)))
                        {
                            //create the cagetgory
                            NavBarGroup tmpGrp = new NavBarGroup();
                            // A new group uses its row name as both Name and Caption and starts
                            // hidden. Whether it shows is decided by the visible-group pass below.
                            tmpGrp.Name = sTmpGroupName;
                            tmpGrp.Caption = sTmpGroupName;
                            tmpGrp.Expanded = true;
                            tmpGrp.GroupStyle = NavBarGroupStyle.SmallImagesText;
                            tmpGrp.Visible = false;
                            lstDefaultGroups.Add(tmpGrp);
                            // Groups.Add appends at the end of the collection; the Move loop
                            // further down brings groups to the front in row order.
                            nbiControl.Groups.Add(tmpGrp);
                            lstTmpGroupNames.Add(tmpGrp.Name);
                        }
                        else
                        {
                            //Just add it to the default list
                            lstDefaultGroups.Add( (nbiControl.Groups[sTmpGroupName]));
                        }                           
                    }
                    // Make visible those groups that are visible to this operator based on RBAC
                    var NavBarVisibleGroupsRows = from dc in drVisibleRows.AsEnumerable() select dc.Field<string>("NAVBAR_GROUP_NAME");
                    // Only groups with at least one visible row are shown. Distinct removes the
                    // repeats that come from having one row per item.
                    var lstGroups = NavBarVisibleGroupsRows.Distinct().ToList();
                    lstTmpGroupNames = new List<string>();
                    foreach (NavBarGroup nbg in nbiControl.Groups)
                    {
                        // These three groups are left exactly as they were before the call,
                        // whatever the rows say.
                        if (nbg.Name == "nbgConfigureMenu" || nbg.Name == "nbgCRPropView"
                            || nbg.Name == "nbgViewOptions")
                            continue;
                        if (lstGroups.Contains(nbg.Name))
                            nbg.Visible = true;
                        else
                            nbg.Visible = false;
                    }
                    //The above step may have moved the navbar items to the invisible category of the
                    //nav control again hence we need to check for all defaults visible in the 
                    //current operation from lstGroups and see if the nav control has it and if the 
                    // index of that node is correct or not
                    for (int i = 0; i < lstDefaultGroups.Count; i++)
                    {
                        // Moves each listed group to position i, so the listed groups lead the
                        // control in row order and any others follow. Example: control order A, B,
                        // C with lstDefaultGroups C, A. At i=0, C is found at 2 and moved to 0,
                        // giving C, A, B. At i=1, A is already at 1.
                        int j = nbiControl.Groups.IndexOf(nbiControl.Groups[lstDefaultGroups[i].Name]);
                        nbiControl.Groups.Move(j, i);
                    }
                    //Finally assign all the group items corresponding to the operations list for the user
                    List<string> lstDistinctGroups = lstGroups.Distinct().ToList();
                    // Each group with visible rows gets its visible items relinked, in the order
                    // of the rows.
                    foreach (string sGroup in lstDistinctGroups)
                    {
                        // The filter is an expression string for DataTable.Select, built from the
                        // group name passed through oTools.CompileSQL and limited to VISIBLE=1
                        // rows.
                        DataRow[] drGrpOps = oDsOperations.Tables[0].Select("NAVBAR_GROUP_NAME='" + oTools.CompileSQL(sGroup) + "' and VISIBLE=1");
                        for (int i = 0; i < drGrpOps.Length; i++)
                        {
                            // A failure on one row is swallowed so the remaining rows are still
                            // placed. One such failure is a MENU_ITEM_NAME with no matching item.
                            try
                            {
                                // The item's Links collection holds its links in every group that
                                // shows it.
                                NavReadOnlyLinkCollection nrlc = nbiControl.Items[drGrpOps[i]["MENU_ITEM_NAME"].ToString()].Links;
                                if (nrlc.Count > 0)
                                {
                                    // Only the item's first link is removed, so the item moves out
                                    // of that group instead of showing twice. The new link is then
                                    // appended, so items appear in the group in the order of
                                    // drGrpOps.
                                    nrlc[0].Group.ItemLinks.Remove(nbiControl.Items[drGrpOps[i]["MENU_ITEM_NAME"].ToString()]);
                                }
                                nbiControl.Groups[sGroup].ItemLinks.Add(nbiControl.Items[drGrpOps[i]["MENU_ITEM_NAME"].ToString()]);
                            }
                            catch(Exception)
                            { }                                
                        }
                        // Every group that received items is expanded, even if it was collapsed
                        // before.
                        nbiControl.Groups[sGroup].Expanded = true;
                    }
                }
                else
                {
                    DataRow[] drRows;
                    // Uses the same non-denied filter as the visible branch, so missing groups are
                    // still created here, though they stay hidden.
                    drRows= oDsOperations.Tables[0].Select("IS_DENIED=0 or IS_DENIED is null");
                    //If no item is visible, need to hide all the items for the module
                    //regardless of the coding issues and logical issue of the nvbar items not loading
                    var NavBarOperationGroupsRows = from dc in drRows.AsEnumerable() select dc.Field<string>("NAVBAR_GROUP_NAME");
                    var lstGroups = NavBarOperationGroupsRows.Distinct().ToList();

                    //Make all parent nodes and menu items invisible
                    foreach (NavBarItem nbiItem in nbiControl.Items)
                    {
                        // Same skip rules as the visible branch: nbiConfigure and items of the two
                        // default groups keep their state, and every other item is hidden.
                        if (nbiItem.Name == "nbiConfigure")
                            continue;
                        //Bug#6717
                        if (nbiControl.Groups["nbgViewOptions"] != null)
                        {
                            foreach (NavBarItemLink nbiGroupItem in nbiControl.Groups["nbgViewOptions"].ItemLinks)
                            {
                                if (nbiGroupItem.Item.Name.Trim().Equals(nbiItem.Name.Trim()))
                                {
                                    bDefaultItemFound = true;
                                    break;
                                }
                            }
                        }
                        if (nbiControl.Groups["nbgCRPropView"] != null)
                        {
                            foreach (NavBarItemLink nbiGroupItem in nbiControl.Groups["nbgCRPropView"].ItemLinks)
                            {
                                if (nbiGroupItem.Item.Name.Trim().Equals(nbiItem.Name.Trim()))
                                {
                                    bDefaultItemFound = true;
                                    break;
                                }
                            }
                        }
                        if ((bDefaultItemFound))
                        {
                            bDefaultItemFound = false;
                            continue;
                        }
                        nbiItem.Visible = false;
                    }
                    List<string> lstTmpGroupNames = new List<string>();
                    foreach (NavBarGroup nbgGroup in nbiControl.Groups)
                        lstTmpGroupNames.Add(nbgGroup.Name);

                    // No Move pass follows in this branch, so groups created here stay at the end
                    // of the collection.
                    List<NavBarGroup> lstDefaultGroups = new List<NavBarGroup>();

                    foreach (string sTmpGroupName in lstGroups)
                    {
                        if (!(lstTmpGroupNames.Contains(sTmpGroupName)))
                        {
                            //create the cagetgory
                            NavBarGroup tmpGrp = new NavBarGroup();
                            tmpGrp.Name = sTmpGroupName;
                            tmpGrp.Caption = sTmpGroupName;
                            tmpGrp.Expanded = true;
                            tmpGrp.GroupStyle = NavBarGroupStyle.SmallImagesText;
                            tmpGrp.Visible = false;
                            lstDefaultGroups.Add(tmpGrp);
                            nbiControl.Groups.Add(tmpGrp);
                            lstTmpGroupNames.Add(tmpGrp.Name);
                        }
                        else
                        {
                            //Just add it to the default list
                            lstDefaultGroups.Add((nbiControl.Groups[sTmpGroupName]));
                        }
                    }

                    foreach (NavBarGroup nbg in nbiControl.Groups)
                    {
                        // Apart from the three fixed groups, every group is hidden, including any
                        // just created.
                        if (nbg.Name == "nbgConfigureMenu" || nbg.Name == "nbgCRPropView" || nbg.Name == "nbgViewOptions")
                            continue;
                        nbg.Visible = false;
                    }
                }
                // Reached only when no exception escaped. A row skipped by the inner catch does
                // not stop the method from reporting success.
                functionReturnValue = 1;
            }
            catch (Exception e)
            {
                sErr = e.Message;
                functionReturnValue = -1;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Picks the menu rows for this control and hands them to BindToNavBar. The menu saved for
        /// oTools.LoginName is used first. The default menu rows, matched on form, project, control
        /// name and iObjectType, are used when no saved menu exists or it has no usable rows.
        /// Returns the last positive result, or -1 with sErr on any failure.
        /// </summary>
        public int LoadCustomisedNavBar(ref NavBarControl nbiControl, string sFormName, string sModuleName,int iObjectType,   ref string sErr)
        {            
            int functionReturnValue = 0;            
            try
            {
                // GetData takes an array of query strings; this single slot is reused for each
                // query in turn.
                string[] sQuery = new string[1];
                //bug#4819
                sQuery[0] = "*, SELECT MENU_ID  FROM FORM_MENU_MSTR WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' and MENU_NAME= N'" + oTools.CompileSQL(((Control)nbiControl).Name) + "'" +
                    " and FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' and PROJECT= N'" + oTools.CompileSQL(sModuleName) + "'";
                DataSet oDsNavBarNode = new DataSet();
                // A GetData result of zero or below is turned into an exception. That way every
                // failure leaves through the one catch, which returns -1.
                functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsNavBarNode, ref sErr);
                if (functionReturnValue <= 0)
                    throw new Exception(sErr);
                
                //bug#4266
                if (oDsNavBarNode != null && oDsNavBarNode.Tables.Count > 0 && oDsNavBarNode.Tables[0].Rows.Count > 0)
                {
                    // A menu is saved for this login; only the first MENU_ID returned is used.
                    // Denied items are dropped in SQL while NULL IS_DENIED is kept. Rows come
                    // visible first, then by MENU_ORDER, and BindToNavBar turns that order into
                    // group and item order.
                    sQuery[0] = "*, SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,IS_DENIED,SL_NO,MENU_ORDER  FROM MENU_ITEM_DETAILS" +
                              " WHERE MENU_ID=" + Convert.ToInt32(oDsNavBarNode.Tables[0].Rows[0]["MENU_ID"].ToString()) + " and ((IS_DENIED is null) or (IS_DENIED<>1)) ORDER BY VISIBLE DESC, MENU_ORDER ASC ";
                    DataSet oDsOperationsNew = new DataSet();
                    functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsOperationsNew, ref sErr);
                    if (functionReturnValue <= 0)
                        throw new Exception(sErr);
                    // A saved menu with no usable rows falls through to the default menu below
                    // instead of leaving the control as it was.
                    if (oDsOperationsNew != null && oDsOperationsNew.Tables.Count > 0 && oDsOperationsNew.Tables[0].Rows.Count > 0)
                    {
                        functionReturnValue = BindToNavBar(ref nbiControl, oDsOperationsNew, ref sErr);
                        if (functionReturnValue <= 0)
                            throw new Exception(sErr);
                    }
                    else
                    {
                        // The default menu is made of rows saved under the fixed login name in the
                        // query, with IS_NAVBAR=1. They are matched on form, object type, project
                        // and the nav bar control's name.
                        oDsOperationsNew = new DataSet();
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        sb.Clear();
                        sb.Append("*, SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,IS_DENIED,SL_NO,MENU_ORDER ");
                        sb.Append(" FROM MENU_ITEM_DETAILS MID inner join FORM_MENU_MSTR FMM ON FMM.MENU_ID=MID.MENU_ID ");
                        sb.Append(" WHERE FMM.LOGIN_NAME='WRENCH' AND FMM.FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' AND FMM.OBJECT= " + iObjectType.ToString());
                        sb.Append(" AND FMM.PROJECT= N'" + oTools.CompileSQL(sModuleName) + "' and ");
                        sb.Append(" FMM.IS_NAVBAR=1 and FMM.MENU_NAME= N'" + oTools.CompileSQL(((Control)nbiControl).Name) + "' AND ");
                        // In SQL a NULL IS_DENIED makes this condition unknown, so such rows are
                        // left out here. The branch for logins with no saved menu accepts NULL
                        // explicitly.
                        sb.Append(" MID.IS_DENIED<>1 ORDER BY VISIBLE DESC, MENU_ORDER ASC ");

                        //the below query will pull the operations based on the ordering
                        //specified as part of the module/menu setup in the tool
                        sQuery[0] = sb.ToString();
                        functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsOperationsNew, ref sErr);
                        if (functionReturnValue <= 0)
                            throw new Exception(sErr);
                        // When the default menu has no rows either, BindToNavBar is not called.
                        // The control keeps its current state and the method returns the positive
                        // GetData result.
                        if (oDsOperationsNew != null && oDsOperationsNew.Tables.Count > 0 && oDsOperationsNew.Tables[0].Rows.Count > 0)
                        {
                            functionReturnValue = BindToNavBar(ref nbiControl, oDsOperationsNew, ref sErr);
                            if (functionReturnValue <= 0)
                                throw new Exception(sErr);
                        }
                    }
                }
                else
                {
                    // No menu row exists for this login, so the default menu is read directly.
                    DataSet oDsOperationsNew = new DataSet();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Clear();
                    sb.Append("*, SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE ,IS_DENIED,SL_NO,MENU_ORDER ");
                    sb.Append(" FROM MENU_ITEM_DETAILS MID inner join FORM_MENU_MSTR FMM ");
                    sb.Append(" ON FMM.MENU_ID=MID.MENU_ID WHERE FMM.LOGIN_NAME='WRENCH' ");
                    sb.Append(" AND FMM.FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' AND FMM.OBJECT= " + iObjectType.ToString());
                    sb.Append(" and FMM.PROJECT= N'" + oTools.CompileSQL(sModuleName) + "' and ");
                    sb.Append(" FMM.IS_NAVBAR=1 and FMM.MENU_NAME= N'" + oTools.CompileSQL(((Control)nbiControl).Name) + "' AND ");
                    // This fallback keeps rows whose IS_DENIED is NULL, unlike the fallback above
                    // it.
                    sb.Append(" (MID.IS_DENIED<>1 or MID.IS_DENIED is null) ORDER BY VISIBLE DESC, MENU_ORDER ASC ");

                    //the below query will pull the operations based on the ordering
                    //specified as part of the module/menu setup in the tool
                    sQuery[0] = sb.ToString();
                    functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsOperationsNew, ref sErr);
                    if (functionReturnValue <= 0)
                        throw new Exception(sErr);
                    if (oDsOperationsNew != null && oDsOperationsNew.Tables.Count > 0 && oDsOperationsNew.Tables[0].Rows.Count > 0)
                    {
                        functionReturnValue = BindToNavBar(ref nbiControl, oDsOperationsNew, ref sErr);
                        if (functionReturnValue <= 0)
                            throw new Exception(sErr);
                    }                   
                }
            }
            catch (Exception i)
            {
                functionReturnValue = -1;
                sErr = i.Message;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Same lookup and fallback order as the overload taking iObjectType, except that the
        /// object column is fixed at 0 in both default queries.
        /// </summary>
        public int LoadCustomisedNavBar(ref NavBarControl nbiControl, string sFormName, string sModuleName, ref string sErr)
        {
            int functionReturnValue = 0;
            try
            {
                string[] sQuery = new string[1];
                sQuery[0] = "*, SELECT MENU_ID  FROM FORM_MENU_MSTR WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "' and MENU_NAME= N'" + oTools.CompileSQL(((Control)nbiControl).Name) + "'" +
                    " and FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' and PROJECT= N'" + oTools.CompileSQL(sModuleName) + "'";
                DataSet oDsNavBarNode = new DataSet();
                functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsNavBarNode, ref sErr);
                if (functionReturnValue <= 0)
                    throw new Exception(sErr);

                if (oDsNavBarNode != null && oDsNavBarNode.Tables.Count > 0 && oDsNavBarNode.Tables[0].Rows.Count > 0)
                {
                    // Only the first MENU_ID found for the login is used; denied items are dropped
                    // and NULL IS_DENIED is kept.
                    sQuery[0] = "*, SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,IS_DENIED,SL_NO,MENU_ORDER  FROM MENU_ITEM_DETAILS" +
                              " WHERE MENU_ID=" + Convert.ToInt32(oDsNavBarNode.Tables[0].Rows[0]["MENU_ID"].ToString()) + " and ((IS_DENIED is null) or (IS_DENIED<>1)) ORDER BY VISIBLE DESC, MENU_ORDER ASC ";
                    DataSet oDsOperationsNew = new DataSet();
                    functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsOperationsNew, ref sErr);
                    if (functionReturnValue <= 0)
                        throw new Exception(sErr);
                    if (oDsOperationsNew != null && oDsOperationsNew.Tables.Count > 0 && oDsOperationsNew.Tables[0].Rows.Count > 0)
                    {
                        functionReturnValue = BindToNavBar(ref nbiControl, oDsOperationsNew, ref sErr);
                        if (functionReturnValue <= 0)
                            throw new Exception(sErr);
                    }
                    else
                    {
                        // The saved menu had no usable rows, so the default menu for object 0 is
                        // read instead.
                        oDsOperationsNew = new DataSet();
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        sb.Append("*, SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,IS_DENIED,SL_NO,MENU_ORDER ");
                        sb.Append(" FROM MENU_ITEM_DETAILS MID inner join FORM_MENU_MSTR FMM ON FMM.MENU_ID=MID.MENU_ID ");
                        sb.Append(" WHERE FMM.LOGIN_NAME='WRENCH' AND FMM.FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' AND FMM.OBJECT=" + 0.ToString());
                        sb.Append(" and FMM.PROJECT= N'" + oTools.CompileSQL(sModuleName) + "' and ");
                        sb.Append(" FMM.IS_NAVBAR=1 and FMM.MENU_NAME= N'" + oTools.CompileSQL(((Control)nbiControl).Name) + "' AND ");
                        // As in the other overload, this fallback drops rows with NULL IS_DENIED,
                        // while the no-saved-menu fallback below keeps them.
                        sb.Append(" MID.IS_DENIED<>1 ORDER BY VISIBLE DESC, MENU_ORDER ASC");
                        sQuery[0] = sb.ToString();
                        functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsOperationsNew, ref sErr);
                        if (functionReturnValue <= 0)
                            throw new Exception(sErr);
                        if (oDsOperationsNew != null && oDsOperationsNew.Tables.Count > 0 && oDsOperationsNew.Tables[0].Rows.Count > 0)
                        {
                            functionReturnValue = BindToNavBar(ref nbiControl, oDsOperationsNew, ref sErr);
                            if (functionReturnValue <= 0)
                                throw new Exception(sErr);
                        }
                    }
                }
                else
                {
                    DataSet oDsOperationsNew = new DataSet();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("*, SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE ,IS_DENIED,SL_NO,MENU_ORDER");
                    sb.Append(" FROM MENU_ITEM_DETAILS MID inner join FORM_MENU_MSTR FMM ");
                    sb.Append(" ON FMM.MENU_ID=MID.MENU_ID WHERE FMM.LOGIN_NAME='WRENCH' ");
                    sb.Append(" AND FMM.FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' AND FMM.OBJECT=" + 0.ToString());
                    sb.Append(" and FMM.PROJECT= N'" + oTools.CompileSQL(sModuleName) + "' and ");
                    sb.Append(" FMM.IS_NAVBAR=1 and FMM.MENU_NAME= N'" + oTools.CompileSQL(((Control)nbiControl).Name) + "' AND ");
                    // Accepts NULL IS_DENIED and orders rows the same way as the other queries, so
                    // BindToNavBar sees the same ordering.
                    sb.Append(" (MID.IS_DENIED<>1 or MID.IS_DENIED is null) ORDER BY VISIBLE DESC, MENU_ORDER ASC");
                    sQuery[0] = sb.ToString();
                    functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsOperationsNew, ref sErr);
                    if (functionReturnValue <= 0)
                        throw new Exception(sErr);
                    if (oDsOperationsNew != null && oDsOperationsNew.Tables.Count > 0 && oDsOperationsNew.Tables[0].Rows.Count > 0)
                    {
                        functionReturnValue = BindToNavBar(ref nbiControl, oDsOperationsNew, ref sErr);
                        if (functionReturnValue <= 0)
                            throw new Exception(sErr);
                    }
                }
            }
            catch (Exception i)
            {
                functionReturnValue = -1;
                sErr = i.Message;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// A function to return the visible Nav Bar Items for a user
        /// </summary>
        /// <param name="nbiControl"></param>
        /// <param name="oDsCustomNavBar"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int GetCustomNavbarItems(ref NavBarControl nbiControl,ref DataSet oDsCustomNavBar, string sFormName, string sModuleName, int iObjectType, ref string sErr)
        {
            // Returns the menu rows in oDsCustomNavBar without touching the control, which is read
            // only for its Name. Returns the GetData result when positive, otherwise -1 with sErr
            // set.
            int functionReturnValue = 0;
            // oDsCustomNavBar is replaced before the query, so the caller's previous DataSet is
            // dropped even when the call fails.
            oDsCustomNavBar = new DataSet();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            try
            {
                // Sends one T-SQL batch in which IF EXISTS picks the menu saved for this login and
                // ELSE picks the default menu, so a single result set comes back either way.
                // Unlike LoadCustomisedNavBar, a saved menu whose items are all denied yields no
                // rows and does not fall back to the default.
                sb.Append("*, if exists (SELECT TOP 1 MENU_ID  FROM FORM_MENU_MSTR WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'");
                sb.Append(" and MENU_NAME= N'" + oTools.CompileSQL(((Control)nbiControl).Name) + "' and FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' and PROJECT= N'" + oTools.CompileSQL(sModuleName) + "')");
                sb.Append(" BEGIN ");
                sb.Append(" SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE,IS_DENIED,SL_NO,MENU_ORDER  FROM MENU_ITEM_DETAILS");
                sb.Append(" WHERE MENU_ID= (SELECT TOP 1 MENU_ID  FROM FORM_MENU_MSTR WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'");
                sb.Append(" and MENU_NAME= N'" + oTools.CompileSQL(((Control)nbiControl).Name) + "' and FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' and PROJECT= N'" + oTools.CompileSQL(sModuleName) + "')");
                // Both branches keep NULL IS_DENIED rows and order by VISIBLE DESC, MENU_ORDER
                // ASC, matching the order BindToNavBar builds groups from.
                sb.Append(" and ((IS_DENIED is null) or (IS_DENIED<>1)) ORDER BY VISIBLE DESC, MENU_ORDER ASC ");
                sb.Append(" END ");
                sb.Append(" Else ");
                sb.Append(" BEGIN ");
                sb.Append(" SELECT NAVBAR_GROUP_NAME,NAVBAR_GROUP_NAME_ORIGINAL, MENU_ITEM_NAME, VISIBLE ,IS_DENIED,SL_NO,MENU_ORDER ");
                sb.Append(" FROM MENU_ITEM_DETAILS MID inner join FORM_MENU_MSTR FMM ");
                sb.Append(" ON FMM.MENU_ID=MID.MENU_ID WHERE FMM.LOGIN_NAME='WRENCH' ");
                // Here the object filter takes iObjectType as passed by the caller.
                sb.Append(" AND FMM.FORM_NAME= N'" + oTools.CompileSQL(sFormName) + "' AND FMM.OBJECT= " + iObjectType.ToString());
                sb.Append(" and FMM.PROJECT= N'" + oTools.CompileSQL(sModuleName) + "' and ");
                sb.Append(" FMM.IS_NAVBAR=1 and FMM.MENU_NAME= N'" + oTools.CompileSQL(((Control)nbiControl).Name) + "' AND ");
                sb.Append(" (MID.IS_DENIED<>1 or MID.IS_DENIED is null) ORDER BY VISIBLE DESC, MENU_ORDER ASC ");
                sb.Append(" END ");
                string[] sQuery = new string[1];
                sQuery[0] = sb.ToString();
                functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsCustomNavBar, ref sErr);
                if (functionReturnValue <= 0)
                    throw new Exception(sErr);
                
            }
            catch (Exception i)
            {
                functionReturnValue = -1;
                sErr = i.Message;
            }
            finally
            { sb = null; }
            return functionReturnValue;
        }

        /// <summary>
        /// A function to delete a checked out file and its external references from the local folder
        /// </summary>
        /// <param name="iDocId"></param>
        /// <param name="iRevNo"></param>
        /// <param name="sCheckoutPath"></param>
        /// <param name="sErr"></param>
        /// <returns></returns>
        public int FileDelete(int iDocId, int iRevNo, string sCheckoutPath, ref string sErr)
        {
            // Starts at -1. On success it returns 1. A GetDocInfoLinks failure returns 0. Other
            // exceptions return -1. A file left in use also forces -1 through the finally block.
            int functionReturnValue = -1;                        
            string[] sQuery = null;
            DataSet oDsLinks = new DataSet();
            // iFlag stays -1 until a delete is guarded by an in-use check. It becomes 1 when that
            // file was deleted and 0 when the file was still in use. A 0 makes the finally block
            // force -1 with a fixed message.
            int iFlag = -1;
            try
            {
                // An open checkout file is first closed without saving through oAD, which is
                // started minimized and then quit. Only then is File.Delete called. If the file is
                // still locked, File.Delete throws and the method returns -1.
                if (System.IO.File.Exists(sCheckoutPath))
                {
                    if (FileInUse(sCheckoutPath))
                    {
                        AppLink.WrenchAutoCADLink oAD = new AppLink.WrenchAutoCADLink(ref oTools);
                        if (oAD.StartAutoCAD(AppLink.WrenchAutoCADLink.ShowMode.enm_ShowModeMinimized, ref sErr) == AppLink.WrenchAutoCADLink.ReturnCodes.enm_ReturnOk)
                        {
                            oAD.CloseDocument(AppLink.WrenchAutoCADLink.SaveMode.enm_SaveModeNoSave, ref sErr);
                            //Bug#2443
                            oAD.QuitApplication(ref sErr);
                        }
                    }
                    System.IO.File.Delete(sCheckoutPath);
                }                
                sQuery = new string[1];
                // Asks GetData for the CHILDREN rows of this document and revision, which the
                // error text below calls external references. The numbers are concatenated
                // straight into the query text.
                sQuery[0] = "*,GENEALOGY_DOCS 'CHILDREN'," + iDocId + "," + iRevNo;
                functionReturnValue = oTools.GetData(oTools.Native, sQuery, ref oDsLinks, ref sErr);
                // This fails unless GetData returned exactly 1 and at least one table came back.
                // Short-circuiting means Tables is not read when oDsLinks is null.
                if (!(functionReturnValue == 1 && oDsLinks != null) || oDsLinks.Tables.Count < 1)
                {
                    throw new Exception("Failed to get the external references." + sErr);
                }
                // With no reference rows, CheckOtherParentUsingChild's result becomes the return
                // value. Deleting the checkout file here instead sets it to 1.
                if (oDsLinks.Tables[0].Rows.Count < 1)
                {
                    functionReturnValue = CheckOtherParentUsingChild(iDocId, iRevNo ,sCheckoutPath, ref sErr);
                    if (System.IO.File.Exists(sCheckoutPath))
                    {
                        if (!FileInUse(sCheckoutPath))
                        {
                            System.IO.File.Delete(sCheckoutPath);
                            iFlag = 1;
                            functionReturnValue = 1;
                        }
                        else
                            iFlag = 0;                        
                    }
                    return functionReturnValue;
                }                
                int iIDocId = -1;
                int iRes = -1;
                string sExtParentPath = string.Empty;
                string sParentLocalPath = string.Empty;
                // A blank X_IDOC_ID is filled with the document's own id. The later parse and the
                // oDtCheckinDetails filter then use iDocId for that row; for example, iDocId 42
                // with an empty X_IDOC_ID becomes 42.
                for (int i = 0; i < oDsLinks.Tables[0].Rows.Count; i++)
                {
                    if (oDsLinks.Tables[0].Rows[i]["X_IDOC_ID"].ToString().Trim().Length < 1)
                        oDsLinks.Tables[0].Rows[i]["X_IDOC_ID"] = iDocId;
                }
                int j=0;
                string sFilePath = string.Empty;
                // Already guaranteed by the checks above, so on this path the block always runs.
                if ((oDsLinks != null) && (oDsLinks.Tables.Count > 0) && (oDsLinks.Tables[0].Rows.Count > 0))
                {
                    j = 0;
                    sFilePath = string.Empty;
                    if (System.IO.File.Exists(sCheckoutPath))
                    {
                        if (FileInUse(sCheckoutPath))
                        {
                            AppLink.WrenchAutoCADLink oAD = new AppLink.WrenchAutoCADLink(ref oTools);
                            if (oAD.StartAutoCAD(AppLink.WrenchAutoCADLink.ShowMode.enm_ShowModeMinimized, ref sErr) == AppLink.WrenchAutoCADLink.ReturnCodes.enm_ReturnOk)
                            {
                                oAD.CloseDocument(AppLink.WrenchAutoCADLink.SaveMode.enm_SaveModeNoSave, ref sErr);
                                //Bug#2443
                                oAD.QuitApplication(ref sErr);
                            }
                        }
                        System.IO.File.Delete(sCheckoutPath);
                    }
                    iIDocId = -1;
                    // Removes the file each reference row points to in COUT_PATH, closing it first
                    // if it is in use. Any error on one row is swallowed and the loop moves to the
                    // next row.
                    for (j = 0; j < oDsLinks.Tables[0].Rows.Count; j++)
                    {
                        // Delete the file from the checkout path for the parent
                        // this is basically used during folder copy where we need to add required
                        // xrefs before we can blindly delete the mfile
                        try
                        {
                            sFilePath = oDsLinks.Tables[0].Rows[j]["COUT_PATH"].ToString();
                            iIDocId = -1;
                            if (oDsLinks.Tables[0].Columns.Contains("X_IDOC_ID"))
                                int.TryParse(oDsLinks.Tables[0].Rows[j]["X_IDOC_ID"].ToString(), out iIDocId);
                            if (System.IO.File.Exists(sFilePath))
                            {
                                if (FileInUse(sFilePath))
                                {
                                    AppLink.WrenchAutoCADLink oAD = new AppLink.WrenchAutoCADLink(ref oTools);
                                    if (oAD.StartAutoCAD(AppLink.WrenchAutoCADLink.ShowMode.enm_ShowModeMinimized, ref sErr) == AppLink.WrenchAutoCADLink.ReturnCodes.enm_ReturnOk)
                                    {
                                        oAD.CloseDocument(AppLink.WrenchAutoCADLink.SaveMode.enm_SaveModeNoSave, ref sErr);
                                        oAD.QuitApplication(ref sErr);
                                    }
                                }
                                // When oDtCheckinDetails is present, a file is deleted only if
                                // that table has a row for its X_IDOC_ID. When it is absent, every
                                // existing file is deleted.
                                if (oDtCheckinDetails != null)
                                {
                                    if (oDtCheckinDetails.Select("IDOC_ID = " + iIDocId).Length > 0)
                                    {
                                        System.IO.File.Delete(sFilePath);
                                    }
                                }
                                else
                                {
                                    System.IO.File.Delete(sFilePath);
                                }
                            }
                        }
                        catch (Exception)
                        { /*may be either no reference was there or some other errro, in either case carry on*/ }                        
                    }
                    //1.Iterate through all parents
                    DataSet oDsExtLinks = new DataSet();
                    int iChildDocID = -1;
                    int iDocIDParent = -1;
                    int iResetXref = -1;                    
                    // GetDocInfoLinks fills oDsExtLinks from the reference rows. A result below 1
                    // raises ApplicationException, which this method reports as 0 rather than -1.
                    iRes = GetDocInfoLinks(oDsLinks, ref oDsExtLinks, ref sErr);
                    if (iRes < 1)
                    {
                        throw new ApplicationException("Failed to get paths from DB." + sErr);
                    }
                    // Columns.Add with only a name creates a string column. Rows with no match
                    // below keep DBNull, which reads back as an empty string.
                    if (!oDsLinks.Tables[0].Columns.Contains("DELETION_PATH"))
                        oDsLinks.Tables[0].Columns.Add("DELETION_PATH");
                    iIDocId = -1;
                    iChildDocID = -1;
                    iResetXref = -1;
                    string sLinkFileLocation = string.Empty;
                    for (int i = 0; i < oDsLinks.Tables[0].Rows.Count; i++)
                    {
                        int.TryParse(oDsLinks.Tables[0].Rows[i]["X_IDOC_ID"].ToString(), out iIDocId);
                        int.TryParse(oDsLinks.Tables[0].Rows[i]["IDOC_ID"].ToString(), out iChildDocID);
                        // The lookup swaps the keys: this row's IDOC_ID is matched against
                        // X_IDOC_ID and this row's X_IDOC_ID against IDOC_ID. For example, a row
                        // with IDOC_ID 7 and X_IDOC_ID 42 looks for X_IDOC_ID 7 and IDOC_ID 42.
                        if (oDsExtLinks.Tables[0].Select("X_IDOC_ID = '" + iChildDocID + "' AND IDOC_ID = '" + iIDocId + "'").Length > 0)
                        {
                            // From the first match, RESET_XREF_PATH is read, becoming 0 if it is
                            // not a number, along with LINK_FILE_LOCATION. GetLinkFileLocation
                            // combines them with sCheckoutPath into the path to delete.
                            int.TryParse(oDsExtLinks.Tables[0].Select("X_IDOC_ID = '" + iChildDocID + "' AND IDOC_ID = '" + iIDocId + "'")[0]["RESET_XREF_PATH"].ToString(), out iResetXref);
                            sLinkFileLocation = oDsExtLinks.Tables[0].Select("X_IDOC_ID = '" + iChildDocID + "' AND IDOC_ID = '" + iIDocId + "'")[0]["LINK_FILE_LOCATION"].ToString();
                            oDsLinks.Tables[0].Rows[i]["DELETION_PATH"] = GetLinkFileLocation(iResetXref, sLinkFileLocation, sCheckoutPath, ref sErr);
                        }
                    }                    
                    iDocIDParent = -1;
                    sParentLocalPath = string.Empty;
                    sExtParentPath = string.Empty;
                    for (int i = 0; i < oDsLinks.Tables[0].Rows.Count; i++)
                    {
                        int.TryParse(oDsLinks.Tables[0].Rows[i]["IDOC_ID"].ToString(), out iDocIDParent);
                        // DELETION_PATH is empty for rows that had no match. If COUT_PATH is also
                        // empty the row is skipped below. Otherwise File.Exists on an empty path
                        // is false, so nothing gets deleted for it.
                        sParentLocalPath = oDsLinks.Tables[0].Rows[i]["DELETION_PATH"].ToString().Trim();
                        sExtParentPath = oDsLinks.Tables[0].Rows[i]["COUT_PATH"].ToString().Trim();

                        // Upper-casing both paths makes the comparison ignore case. A deletion
                        // path equal to the reference's own COUT_PATH was already handled by the
                        // earlier loop.
                        if (sParentLocalPath.ToUpper().Equals(sExtParentPath.ToUpper()))
                            continue;

                        //Find if there is another extref somewhere else to it
                        functionReturnValue = CheckOtherParentUsingChild(iDocIDParent, iDocId , sParentLocalPath, ref sErr);
                        // Results 1 and 0 leave the file alone, and any other result lets it be
                        // deleted. The value stored here is replaced by 1 at the end when no
                        // exception occurs.
                        switch (functionReturnValue)
                        {
                            case 1:                                
                            case 0:                                
                                continue;                            
                            default:                                                                                                                          
                                if (System.IO.File.Exists(sParentLocalPath))
                                {
                                    // With oDtCheckinDetails present, deletion depends only on it
                                    // listing the parent's IDOC_ID, with no in-use check, so a
                                    // locked file makes File.Delete throw and the method return
                                    // -1. Without that table, an in-use file is left and iFlag
                                    // becomes 0.
                                    if (oDtCheckinDetails != null)
                                    {
                                        if (!(oDtCheckinDetails.Select("IDOC_ID = " + iDocIDParent).Length > 0))
                                        {
                                            continue;
                                        }
                                        else
                                            System.IO.File.Delete(sParentLocalPath);
                                    }
                                    else
                                    {
                                        if (!FileInUse(sParentLocalPath))
                                        {
                                            System.IO.File.Delete(sParentLocalPath);
                                            iFlag = 1;
                                        }
                                        else
                                            iFlag = 0;                                            
                                    }                                        
                                }                                
                                break;                                                
                        }                                                                                                                                        
                    }                    
                    // This is the last attempt on the checkout file. If it is still in use, iFlag
                    // 0 turns the overall result into -1.
                    if (System.IO.File.Exists(sCheckoutPath))
                    {
                        if (!FileInUse(sCheckoutPath))
                        {
                            System.IO.File.Delete(sCheckoutPath);
                            iFlag = 1;
                        }
                        else
                            iFlag = 0;
                    }                    
                }
                functionReturnValue = 1;
            }
            catch (ApplicationException aE)
            {
                // This catch receives the ApplicationException raised when GetDocInfoLinks fails
                // and returns 0; the catch below returns -1 for any other exception.
                functionReturnValue = 0;
                sErr = aE.Message;
            }
            catch (Exception e)
            {
                functionReturnValue = -1;
                sErr = e.Message;
            }
            finally
            {
                // This runs after either catch. A file left in use overrides the result, including
                // a success from the loops.
                if (iFlag == 0)
                {
                    functionReturnValue = -1;
                    sErr = "Deletion failed as the file is open in the another application.";
                }
            }
            return functionReturnValue;
        }
    }
}
