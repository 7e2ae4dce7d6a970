/*
 * Shows a small modal dialog that asks for a genealogy type and turns the chosen item into a
 * numeric code that the caller reads from IFolderType. The list maps Document to 0,
 * Enquiry/Project to 5, Task to 1 and Part to 2. The placeholder "--Select--" maps to -1. OK
 * closes with DialogResult.OK only when a real item is chosen, while Cancel just closes the form.
 */
using System;
using System.Windows.Forms;
using Shared;
using System.Collections.Generic;

namespace Utilities
{
    public class frmGenealogyFolderType : System.Windows.Forms.Form
    {
        private Tools oTools;
        private System.Windows.Forms.Label lblSelect;
        private System.Windows.Forms.ComboBox cmbFolderType;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        /// <summary>
        /// Stays -1 until SelectedIndexChanged sees a real item, and returns to -1 on any other
        /// selection.
        /// </summary>
        private int iFolderType = -1;

        /// <summary>
        /// 0 = Document, 5 = Enquiry & Project , 1 = Task, 2 = Part
        /// </summary>
        public int IFolderType { get { return iFolderType; } }
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Leaves oTools null, so btnOK_Click uses the form's caption as the message box title
        /// instead.
        /// </summary>
        public frmGenealogyFolderType()
        {
            InitializeComponent();
        }

        public frmGenealogyFolderType(ref Tools roTools)
        {
            InitializeComponent();
            this.oTools = roTools;
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The combo is a DropDownList, so its Text always equals the selected item, and
                // the placeholder text alone shows that nothing has been chosen yet.
                if (cmbFolderType.Text == "--Select--")
                {
                    throw new Exception("Please select a genealogy type.");
                }

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools != null ? oTools.ApplicationName : this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Closing without setting DialogResult makes a modal ShowDialog return Cancel, so
                // the caller can ignore IFolderType.
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void cmbFolderType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both the position and the text must match. For example, index 3 holding "Task" gives
            // 1, and any mismatch gives -1.
            if (cmbFolderType.SelectedIndex == 1 && cmbFolderType.SelectedItem.Equals("Document"))
            {
                iFolderType = 0;
            }
            else if (cmbFolderType.SelectedIndex == 2 && cmbFolderType.SelectedItem.Equals("Enquiry/Project"))
            {
                iFolderType = 5;
            }
            else if (cmbFolderType.SelectedIndex == 3 && cmbFolderType.SelectedItem.Equals("Task"))
            {
                iFolderType = 1;
            }
            else if (cmbFolderType.SelectedIndex == 4 && cmbFolderType.SelectedItem.Equals("Part"))
            {
                iFolderType = 2;
            }
            else
            {
                iFolderType = -1;
            }
        }

        private void frmGenealogyFolderType_Load(object sender, EventArgs e)
        {
            try
            {
                // Selecting index 0 raises SelectedIndexChanged, which already sets -1; the next
                // line makes that reset explicit.
                cmbFolderType.SelectedIndex = 0;
                iFolderType = -1;
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGenealogyFolderType));
            this.lblSelect = new System.Windows.Forms.Label();
            this.cmbFolderType = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSelect
            // 
            this.lblSelect.AutoSize = true;
            this.lblSelect.Location = new System.Drawing.Point(14, 24);
            this.lblSelect.Name = "lblSelect";
            this.lblSelect.Size = new System.Drawing.Size(90, 13);
            this.lblSelect.TabIndex = 0;
            this.lblSelect.Text = "Genealogy type :";
            // 
            // cmbFolderType
            // 
            this.cmbFolderType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFolderType.FormattingEnabled = true;
            this.cmbFolderType.Items.AddRange(new object[] {
            "--Select--",
            "Document",
            "Enquiry/Project",
            "Task",
            "Part"});
            this.cmbFolderType.Location = new System.Drawing.Point(110, 21);
            this.cmbFolderType.Name = "cmbFolderType";
            this.cmbFolderType.Size = new System.Drawing.Size(181, 21);
            this.cmbFolderType.TabIndex = 1;
            this.cmbFolderType.SelectedIndexChanged += new System.EventHandler(this.cmbFolderType_SelectedIndexChanged);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(127, 60);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(216, 60);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "&Cancel";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmGenealogyFolderType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(302, 102);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cmbFolderType);
            this.Controls.Add(this.lblSelect);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGenealogyFolderType";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select Genealogy Type";
            this.Load += new System.EventHandler(this.frmGenealogyFolderType_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
