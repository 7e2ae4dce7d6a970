/*
 * Read-only help window that shows the given message and closes on Escape; KeyPreview lets the
 * form receive that key before the text box does.
 */
namespace Utilities
{
    using System.Windows.Forms;

    public partial class frmHelp : Form
    {
        public frmHelp()
        {
            InitializeComponent();
        }

        public frmHelp(string vsMessage)
        {
            InitializeComponent();

            txtMessage.Text = vsMessage;
        }

        private void frmHelp_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) { this.Close(); }
        }
    }
}
