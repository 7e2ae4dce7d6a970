// Stand-in for WrenchEditorControl.LAMBEditor, an HTML editor control: a text control holding the
// HTML that the dialog reads and writes (DocumentText), loaded from a file through URI.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WrenchEditorControl
{
    /// <summary>HTML font size of the editor text.</summary>
    public enum FontSize
    {
        Size2 = 2
    }

    public class LAMBEditor : UserControl
    {
        private readonly TextBox txtHtml = new TextBox();
        private string sUri;
        private FontSize eFontSize;

        public LAMBEditor()
        {
            txtHtml.Multiline = true;
            txtHtml.AcceptsReturn = true;
            txtHtml.AcceptsTab = true;
            txtHtml.ScrollBars = ScrollBars.Both;
            txtHtml.Dock = DockStyle.Fill;
            txtHtml.Click += (s, e) => OnClick(e);
            Controls.Add(txtHtml);
        }

        /// <summary>The HTML in the editor.</summary>
        public string DocumentText
        {
            get { return txtHtml.Text; }
            set { txtHtml.Text = value ?? string.Empty; }
        }

        /// <summary>Setting a file loads its HTML into the editor.</summary>
        public string URI
        {
            get { return sUri; }
            set
            {
                sUri = value;
                if (!string.IsNullOrEmpty(value) && File.Exists(value))
                    DocumentText = File.ReadAllText(value);
            }
        }

        public Color EditorBackColor
        {
            get { return txtHtml.BackColor; }
            set { txtHtml.BackColor = value; }
        }

        public Color EditorForeColor
        {
            get { return txtHtml.ForeColor; }
            set { txtHtml.ForeColor = value; }
        }

        public FontSize FontSize
        {
            get { return eFontSize; }
            set
            {
                eFontSize = value;
                // HTML size 2 is 10 points.
                txtHtml.Font = new Font(txtHtml.Font.FontFamily, 10);
            }
        }

        /// <summary>Inserts text at the caret, replacing any selection.</summary>
        public void InsertTextAtPosition(string sText)
        {
            txtHtml.SelectedText = sText;
        }
    }
}
