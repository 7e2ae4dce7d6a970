/*
 * Turns raw template-mapping data into readable tables and shows them in a frmHelpDataGrid dialog.
 * TemplateFailureHelp takes two caller-filled datasets of standard and custom property mappings.
 * It keeps only rows that name a location or container whose target was not found, maps the
 * numeric CHAR_MODE codes to labels, drops internal columns and renames the rest.
 * ShowTemplateMappingDefinition instead fetches a template's standard and custom mappings through
 * oTools.GetData, relabels field codes and modes the same way, and shows them with a caller-given
 * message. Both methods swallow every exception inside their try blocks, so a failure there just
 * means no dialog appears.
 */
using System;
using System.Data;
using System.Management;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;


namespace Utilities
{
    /// <summary>
    /// Handles functions dedicated to ARMS Documents module
    /// </summary>
    public partial class DocumentTools
    {
        /// <summary>
        /// Display to user a list of document mapping problems with the information / selections he knows about
        /// </summary>
        public void TemplateFailureHelp(System.Data.DataSet voDsDocumentProperties, System.Data.DataSet voDsCustomDocumentProperties)
        {
            //passing in property date in a dataset with one mapping failure per row
            string message = "";
            // Receives copies of the two finished tables; it is filled only at the end of the try
            // block.
            System.Data.DataSet ds = new System.Data.DataSet();

            try
            {


                //get just the  failures
                message = "Template file attached with this template does not have some of the locations you specified";
                // Clearing the primary keys lets the later Columns.Remove calls drop key columns
                // such as TEMPLATE_ID, since a column held by a key constraint can't be removed.
                // Both input datasets are changed in place, so the caller is left with the trimmed
                // and renamed tables after the call.
                voDsDocumentProperties.Tables[0].PrimaryKey = null;
                voDsCustomDocumentProperties.Tables[0].PrimaryKey = null;

                // Holds the readable mode label. It is added only when absent, so an existing
                // column of that name is reused.
                if (!(voDsDocumentProperties.Tables[0].Columns.Contains("CHAR_MODE_DISPLAY"))) voDsDocumentProperties.Tables[0].Columns.Add("CHAR_MODE_DISPLAY");
                // Each row is one mapping. Three tests delete the rows that are not reportable
                // failures, and only the survivors get a mode label. Example: TARGET_EXISTS "0",
                // LOCATION "Header", CONTAINER null passes all three tests and, with CHAR_MODE
                // "1", is labelled "File Properties".
                foreach (DataRow dataRow in voDsDocumentProperties.Tables[0].Rows)
                {
                    // A trimmed TARGET_EXISTS of "1" means the target was found, so the row is no
                    // failure.
                    if (dataRow["TARGET_EXISTS"].ToString().Trim().Equals("1"))
                    {
                        dataRow.Delete();
                    }
                    else if ((dataRow["LOCATION"] == DBNull.Value) && (dataRow["CONTAINER"] == DBNull.Value))
                    {
                        // A row with neither a location nor a container has nothing the user
                        // chose, so it is dropped. The DBNull test runs before the text test
                        // below.
                        dataRow.Delete();
                    }
                    else if ((dataRow["LOCATION"].ToString().Trim().Equals("")) && (dataRow["CONTAINER"].ToString().Trim().Equals("")))
                    {
                        // Empty or whitespace-only text in both columns counts the same as null. A
                        // row needs at least one non-blank value to stay.
                        dataRow.Delete();
                    }
                    else
                    {
                        // A CHAR_MODE outside 0, 1 and 2 matches no case and leaves the label
                        // column empty.
                        switch (dataRow["CHAR_MODE"].ToString().Trim())
                        {
                            case "0":
                                dataRow["CHAR_MODE_DISPLAY"] = "File Attributes";
                                break;
                            case "1":
                                dataRow["CHAR_MODE_DISPLAY"] = "File Properties";
                                break;
                            case "2":
                                dataRow["CHAR_MODE_DISPLAY"] = "Custom File Properties";
                                break;
                        }
                    }
                }
                // Commits the deletions, so the rows marked above are not carried into the copies
                // made later.
                voDsDocumentProperties.AcceptChanges();

                //make this a final form
                voDsDocumentProperties.Tables[0].TableName = "Document property issues";
                // Internal columns are removed only when present, so tables with differing column
                // sets still pass through.
                if (voDsDocumentProperties.Tables[0].Columns.Contains("TEMPLATE_ID")) voDsDocumentProperties.Tables[0].Columns.Remove("TEMPLATE_ID");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("WRENCH_TABLE")) voDsDocumentProperties.Tables[0].Columns.Remove("WRENCH_TABLE");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("WRENCH_FIELD")) voDsDocumentProperties.Tables[0].Columns.Remove("WRENCH_FIELD");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("CHAR_MODE")) voDsDocumentProperties.Tables[0].Columns.Remove("CHAR_MODE");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("TARGET_EXISTS")) voDsDocumentProperties.Tables[0].Columns.Remove("TARGET_EXISTS");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("VALUE")) voDsDocumentProperties.Tables[0].Columns.Remove("VALUE");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("QUERY_NAME")) voDsDocumentProperties.Tables[0].Columns.Remove("QUERY_NAME");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("CHAR_NAME")) voDsDocumentProperties.Tables[0].Columns.Remove("CHAR_NAME");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("WF_ID")) voDsDocumentProperties.Tables[0].Columns.Remove("WF_ID");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("STAGE_ID")) voDsDocumentProperties.Tables[0].Columns.Remove("STAGE_ID");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("QUERY_FIELD")) voDsDocumentProperties.Tables[0].Columns.Remove("QUERY_FIELD");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("INTEGRATED_OBJECT")) voDsDocumentProperties.Tables[0].Columns.Remove("INTEGRATED_OBJECT");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("OBJECT_TYPE")) voDsDocumentProperties.Tables[0].Columns.Remove("OBJECT_TYPE");
                if (voDsDocumentProperties.Tables[0].Columns.Contains("SIGNATURE")) voDsDocumentProperties.Tables[0].Columns.Remove("SIGNATURE");

                // These renames give the grid readable headers. They must run after the row loop,
                // which still uses the raw names.
                if (voDsDocumentProperties.Tables[0].Columns.Contains("LOCATION")) voDsDocumentProperties.Tables[0].Columns["LOCATION"].ColumnName = "Property Location";
                if (voDsDocumentProperties.Tables[0].Columns.Contains("CONTAINER")) voDsDocumentProperties.Tables[0].Columns["CONTAINER"].ColumnName = "Property Container";

                // DISPLAY_NAME may be absent. The indexer then returns null and the rename throws,
                // which this empty catch absorbs so the formatting goes on.
                try
                {
                    voDsDocumentProperties.Tables[0].Columns["DISPLAY_NAME"].ColumnName = "Property Name";
                }
                catch
                {
                }

                // Unlike DISPLAY_NAME, this rename is not guarded. A table without an EXCEPTION
                // column ends in the outer catch, and no dialog is shown.
                voDsDocumentProperties.Tables[0].Columns["EXCEPTION"].ColumnName = "System Read Error";

                // The mode label column exists here because it was added above if missing.
                voDsDocumentProperties.Tables[0].Columns["CHAR_MODE_DISPLAY"].ColumnName = "Character Mode";


                voDsDocumentProperties.AcceptChanges();


                //now for custom properties
                if (!(voDsCustomDocumentProperties.Tables[0].Columns.Contains("CHAR_MODE_DISPLAY"))) voDsCustomDocumentProperties.Tables[0].Columns.Add("CHAR_MODE_DISPLAY");
                // The custom table gets the same filtering and labelling. Only the column removals
                // and renames that follow differ.
                foreach (DataRow dataRow in voDsCustomDocumentProperties.Tables[0].Rows)
                {
                    if (dataRow["TARGET_EXISTS"].ToString().Trim().Equals("1"))
                    {
                        dataRow.Delete();
                    }
                    else if ((dataRow["LOCATION"] == DBNull.Value) && (dataRow["CONTAINER"] == DBNull.Value))
                    {
                        dataRow.Delete();
                    }
                    else if ((dataRow["LOCATION"].ToString().Trim().Equals("")) && (dataRow["CONTAINER"].ToString().Trim().Equals("")))
                    {
                        dataRow.Delete();
                    }
                    else
                    {
                        switch (dataRow["CHAR_MODE"].ToString().Trim())
                        {
                            case "0":
                                dataRow["CHAR_MODE_DISPLAY"] = "File Attributes";
                                break;
                            case "1":
                                dataRow["CHAR_MODE_DISPLAY"] = "File Properties";
                                break;
                            case "2":
                                dataRow["CHAR_MODE_DISPLAY"] = "Custom File Properties";
                                break;
                        }
                    }
                }
                // Commits the custom-table deletions before its columns are reshaped.
                voDsCustomDocumentProperties.AcceptChanges();

                //make this a final form
                voDsCustomDocumentProperties.Tables[0].TableName = "Custom document property issues";
                // The custom table carries class and character ids in place of the workflow and
                // query columns of the standard table.
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("TEMPLATE_ID")) voDsCustomDocumentProperties.Tables[0].Columns.Remove("TEMPLATE_ID");
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("CLASS_ID")) voDsCustomDocumentProperties.Tables[0].Columns.Remove("CLASS_ID");
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("CHAR_ID")) voDsCustomDocumentProperties.Tables[0].Columns.Remove("CHAR_ID");
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("CHAR_MODE")) voDsCustomDocumentProperties.Tables[0].Columns.Remove("CHAR_MODE");
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("TARGET_EXISTS")) voDsCustomDocumentProperties.Tables[0].Columns.Remove("TARGET_EXISTS");
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("VALUE")) voDsCustomDocumentProperties.Tables[0].Columns.Remove("VALUE");
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("SIGNATURE")) voDsCustomDocumentProperties.Tables[0].Columns.Remove("SIGNATURE");

                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("LOCATION")) voDsCustomDocumentProperties.Tables[0].Columns["LOCATION"].ColumnName = "Property Location";
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("CONTAINER")) voDsCustomDocumentProperties.Tables[0].Columns["CONTAINER"].ColumnName = "Property Container";
                // Every rename here is guarded, so a custom table missing any of these columns
                // keeps going. Its error header is "System read error", in lower case, unlike the
                // standard table.
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("CLASS_NAME")) voDsCustomDocumentProperties.Tables[0].Columns["CLASS_NAME"].ColumnName = "Class";
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("CHAR_NAME")) voDsCustomDocumentProperties.Tables[0].Columns["CHAR_NAME"].ColumnName = "Character";
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("EXCEPTION")) voDsCustomDocumentProperties.Tables[0].Columns["EXCEPTION"].ColumnName = "System read error";
                if (voDsCustomDocumentProperties.Tables[0].Columns.Contains("CHAR_MODE_DISPLAY")) voDsCustomDocumentProperties.Tables[0].Columns["CHAR_MODE_DISPLAY"].ColumnName = "Character Mode";
                voDsCustomDocumentProperties.AcceptChanges();

                // Copy is needed because a DataTable can belong to only one DataSet. The copies
                // keep the relabelled rows and the new table names.
                ds.Tables.Add(voDsDocumentProperties.Tables[0].Copy());
                ds.Tables.Add(voDsCustomDocumentProperties.Tables[0].Copy());
                ds.AcceptChanges();

                // The fixed message above and both tables go to the grid form. ShowDialog blocks
                // until the user closes it.
                Utilities.frmHelpDataGrid oHelp = new frmHelpDataGrid(message, ds);
                oHelp.ShowDialog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows every mapping stored for one template: standard mappings from TEMPLATE_DTL and
        /// custom ones from TEMPLATE_DTL_CUSTOM with their class and character names, under the
        /// caller's vsMessage.
        /// </summary>
        public void ShowTemplateMappingDefinition(int viTemplateID, string vsMessage)

        {
            // Holds the return code of GetData. Only 1 is treated as success below.
            int liRetVal = -1;
            int i = 0;
            int TotalRows = 0;
            string lsErrMsg = "";
            // Two queries, one per result table. Index 0 gives standard mappings and index 1
            // custom ones, and the code below relies on that order.
            string[] lsSQL = new string[2];
            System.Data.DataSet loDS = new DataSet();

            // A status text and a wait cursor cover the query. Both are reset after the try block,
            // also when an exception was swallowed.
            oTools.Msg("Reading template mapping details...");
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                lsSQL[0] = "*, SELECT WRENCH_FIELD, CHAR_MODE, LOCATION, CONTAINER,BOOKMARK_MSG FROM TEMPLATE_DTL WHERE TEMPLATE_ID = " + viTemplateID.ToString();
                // The custom query joins through CUSTOM_CLASS_CHAR_MSTR to reach the class and
                // character names. Inner joins mean a mapping without matching master rows does
                // not appear.
                lsSQL[1] = "*, SELECT CUSTOM_CLASS_MSTR.CLASS_NAME, CUSTOM_CHAR_MSTR.CHAR_NAME, TEMPLATE_DTL_CUSTOM.CHAR_MODE, TEMPLATE_DTL_CUSTOM.LOCATION, TEMPLATE_DTL_CUSTOM.CONTAINER,TEMPLATE_DTL_CUSTOM.BOOKMARK_MSG FROM TEMPLATE_DTL_CUSTOM INNER JOIN CUSTOM_CLASS_CHAR_MSTR ON TEMPLATE_DTL_CUSTOM.CLASS_ID = CUSTOM_CLASS_CHAR_MSTR.CLASS_ID AND TEMPLATE_DTL_CUSTOM.CHAR_ID = CUSTOM_CLASS_CHAR_MSTR.CHAR_ID INNER JOIN CUSTOM_CLASS_MSTR ON CUSTOM_CLASS_CHAR_MSTR.CLASS_ID = CUSTOM_CLASS_MSTR.CLASS_ID INNER JOIN CUSTOM_CHAR_MSTR ON CUSTOM_CLASS_CHAR_MSTR.CHAR_ID = CUSTOM_CHAR_MSTR.CHAR_ID WHERE TEMPLATE_DTL_CUSTOM.TEMPLATE_ID = " + viTemplateID.ToString();

                 liRetVal = oTools.GetData(oTools.Native, lsSQL, ref loDS, ref lsErrMsg);
                // Only a non-zero table count is checked, yet Tables[1] is used below. A result
                // with a single table throws there, and the catch ends the method without a
                // dialog.
                if ((liRetVal == 1) && (loDS != null) && (loDS.Tables.Count != 0))
                {
                    // The row count is read once, before the loop starts.
                    TotalRows = loDS.Tables[0].Rows.Count;

                    for (i = 0; i < TotalRows; i++)
                    {
                        // Replaces the field codes in WRENCH_FIELD with readable names, and a code
                        // not listed stays as it is. Example: a row holding DOC_NO is shown as
                        // "Document Number".
                        switch (loDS.Tables[0].Rows[i]["WRENCH_FIELD"].ToString())
                        {
                            case "APPROVED_BY":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Approved By";
                                break;
                            case "APPROVED_ON":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Approved On";
                                break;
                            case "CREATED_BY":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Created By";
                                break;
                            case "CREATED_ON":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Created On";
                                break;
                            case "GENEALOGY_STRING":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Document Genealogy";
                                break;
                            case "GENO_KEY":
                                // GENO_KEY mappings are not shown: their row is deleted rather
                                // than renamed.
                                loDS.Tables[0].Rows[i].Delete();
                                break;
                            case "DOC_DESCRIPTION":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Document Description";
                                break;
                            case "DOC_NO":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"]  = "Document Number";
                                break;
                            case "DOC_STATUS":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Document Status";
                                break;
                            case "LAST_EDITED_BY":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Last Edited By";
                                break;
                            case "LAST_EDITED_ON":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Last Edited On";
                                break;
                            case "NO_OF_SHEETS":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Number of Sheets";
                                break;
                            case "ORIGINAL_F_NAME":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "File Name";
                                break;
                            case "REVISION_NO":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Revision No";
                                break;
                            case "SHEET_NO":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"]  = "Sheet Number";
                                break;
                            case "SHEET_SIZE":
                                loDS.Tables[0].Rows[i]["WRENCH_FIELD"] = "Sheet Size";
                                break;
                        }

                    }
                    // Commits the GENO_KEY deletions before the label column is added and filled.
                    loDS.AcceptChanges();

                    // Both tables get a string label column, filled from CHAR_MODE below.
                    loDS.Tables[0].Columns.Add("Character Mode", typeof(string));
                    loDS.Tables[1].Columns.Add("Character Mode", typeof(string));

                    loDS.AcceptChanges();

                    foreach (DataRow dataRow in loDS.Tables[0].Rows)
                    {
                        // Uses the same 0/1/2 mapping as TemplateFailureHelp. Other codes leave
                        // Character Mode null.
                        switch (dataRow["CHAR_MODE"].ToString().Trim())
                        {
                            case "0":
                                dataRow["Character Mode"] = "File Attributes";
                                break;
                            case "1":
                                dataRow["Character Mode"] = "File Properties";
                                break;
                            case "2":
                                dataRow["Character Mode"] = "Custom File Properties";
                                break;
                        }

                        // DBNull.ToString() gives an empty string, so both null and
                        // whitespace-only values become an empty string. Example: a LOCATION of "
                        // " or DBNull ends up as "".
                        if (dataRow["LOCATION"].ToString().Trim().Equals(""))
                        {
                            dataRow["LOCATION"] = "";
                        }

                        if (dataRow["CONTAINER"].ToString().Trim().Equals(""))
                        {
                            dataRow["CONTAINER"] = "";
                        }
                    }

                    // The custom table gets the same label and blank handling.
                    foreach (DataRow dataRow in loDS.Tables[1].Rows)
                    {
                        switch (dataRow["CHAR_MODE"].ToString().Trim())
                        {
                            case "0":
                                dataRow["Character Mode"] = "File Attributes";
                                break;
                            case "1":
                                dataRow["Character Mode"] = "File Properties";
                                break;
                            case "2":
                                dataRow["Character Mode"] = "Custom File Properties";
                                break;
                        }

                        if (dataRow["LOCATION"].ToString().Trim().Equals(""))
                        {
                            dataRow["LOCATION"] = "";
                        }

                        if (dataRow["CONTAINER"].ToString().Trim().Equals(""))
                        {
                            dataRow["CONTAINER"] = "";
                        }
                    }

                    loDS.AcceptChanges();

                    // The renames come after both loops because those loops still address the raw
                    // column names.
                    loDS.Tables[0].Columns["WRENCH_FIELD"].ColumnName = "Wrench Property";
                    loDS.Tables[0].Columns["LOCATION"].ColumnName = "Location";
                    loDS.Tables[0].Columns["CONTAINER"].ColumnName = "Container";

                    loDS.Tables[1].Columns["CLASS_NAME"].ColumnName = "Class";
                    loDS.Tables[1].Columns["CHAR_NAME"].ColumnName = "Character";
                    loDS.Tables[1].Columns["LOCATION"].ColumnName = "Location";
                    loDS.Tables[1].Columns["CONTAINER"].ColumnName = "Container";

                    loDS.AcceptChanges();

                    // CHAR_MODE can be removed only now, after its codes have been copied into
                    // Character Mode.
                    loDS.Tables[0].Columns.Remove("CHAR_MODE");
                    loDS.Tables[1].Columns.Remove("CHAR_MODE");

                    loDS.AcceptChanges();
                    
                    // The tables get readable names before the dataset is handed to the form.
                    loDS.Tables[0].TableName = "Document Property Mapping";
                    loDS.Tables[1].TableName = "Custom Document Property Mapping";
                    loDS.AcceptChanges();

                    // Unlike TemplateFailureHelp, this passes the fetched dataset itself rather
                    // than copies, together with the caller's message.
                    frmHelpDataGrid oHelp = new frmHelpDataGrid(vsMessage, loDS);
                    oHelp.ShowDialog();
                }

            }
            catch
            {
            }

            // Reached on success, on a return code other than 1, and after a swallowed exception
            // alike, so the status call and cursor reset run on every path through the try.
            oTools.Msg();
            Cursor.Current = Cursors.Default;
        }
    }
}
