using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Shared;
using WBizLogics;
using Xunit;

namespace Utilities.Tests
{
    /// <summary>
    /// Test machinery the test classes share (use: using static Utilities.Tests.Kit): unique numbers, a form's
    /// private fields and handlers, logging in through frmLogin, clicks on the grid stand-ins' cells, values read back.
    /// </summary>
    internal static class Kit
    {
        private static int iSeq = (int)(DateTime.Now.Ticks % 100000000);

        /// <summary>A number no other call of this run gets, for unique names and ids.</summary>
        public static int Uid() { return Interlocked.Increment(ref iSeq); }

        public static T Field<T>(object o, string sName)
        {
            return (T)o.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>Calls the object's (private) method; a handler (sender, e) called without arguments gets (o, EventArgs.Empty), as its control gives.</summary>
        public static object Call(object o, string sMethod, params object[] oaArgs)
        {
            MethodInfo m = o.GetType().GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            return m.Invoke(o, m.GetParameters().Length == 2 && oaArgs.Length == 0 ? new object[] { o, EventArgs.Empty } : oaArgs);
        }

        /// <summary>The first value of the query's first row; null where it gives no row.</summary>
        public static object Value(Tools oTools, string sSql, params object[] oaValues)
        {
            DataTable oDt = oTools.Query(sSql, oaValues);
            return oDt.Rows.Count == 0 ? null : oDt.Rows[0][0];
        }

        /// <summary>frmLogin shown with the login name and password typed in, as the Host opens it.</summary>
        public static frmLogin LoginForm(Tools oTools, string sLogin, string sPassword)
        {
            frmLogin oForm = new frmLogin(ref oTools);
            oForm.Show();
            Field<TextBox>(oForm, "txtLogin").Text = sLogin;
            Field<TextBox>(oForm, "txtPWD").Text = sPassword;
            return oForm;
        }

        /// <summary>A tool object logged in through frmLogin, as the Host does; oShown gets the texts of the boxes shown.</summary>
        public static Tools LogIn(string sLogin, string sPassword, List<string> oShown = null)
        {
            Tools oTools = new Tools();
            frmLogin oLogin = LoginForm(oTools, sLogin, sPassword);
            using (MessageBoxes oBoxes = new MessageBoxes())
            {
                Call(oLogin, "btnLogin_Click");
                if (oShown != null) oShown.AddRange(oBoxes.Texts);
            }
            Assert.Equal(1, oLogin.LoginStatus);
            oLogin.Dispose();
            oTools.oIShowObj = new ShowObjects(ref oTools);
            return oTools;
        }

        public static Tools Admin() { return LogIn("ADMIN", "Admin@123"); }

        /// <summary>A left click at x, y on a cell of the inner grid of a grid stand-in, as the user's mouse gives it.</summary>
        private static void MouseClick(Control oStandIn, int iRow, int iColumn, int iX, int iY)
        {
            DataGridView dgv = oStandIn.Controls.OfType<DataGridView>().Single();
            if (iRow < 0) iRow = dgv.CurrentCell.RowIndex;
            else dgv.CurrentCell = dgv.Rows[iRow].Cells[iColumn];
            typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dgv,
                new object[] { new DataGridViewCellMouseEventArgs(iColumn, iRow, iX, iY, new MouseEventArgs(MouseButtons.Left, 1, iX, iY, 0)) });
        }

        /// <summary>A click on a cell of the grid's rows.</summary>
        public static void ClickCell(DevExpress.XtraGrid.GridControl oGrid, int iRow, int iColumn)
        {
            MouseClick(oGrid, iRow, iColumn, 5, 5);
        }

        /// <summary>A click on the focused node's cell of the column (display index).</summary>
        public static void ClickCell(DevExpress.XtraTreeList.TreeList oTree, DevExpress.XtraTreeList.Nodes.TreeListNode oNode, int iColumn)
        {
            MouseClick(oTree, -1, iColumn, 200, 5);
        }

        /// <summary>The row handle of the first row whose field shows the value (-1 where none does).</summary>
        public static int RowOf(DevExpress.XtraGrid.Views.Grid.GridView oView, string sField, object oValue, StringComparison eCompare = StringComparison.Ordinal)
        {
            for (int i = 0; i < oView.RowCount; i++)
                if (string.Equals(Convert.ToString(oView.GetRowCellValue(i, sField)), Convert.ToString(oValue), eCompare)) return i;
            return -1;
        }
    }

    /// <summary>
    /// A test's DocumentTools on the session's tools (handed to the business-logic layer too), a temp folder of its
    /// own (removed after the test), and sErr for the calls.
    /// </summary>
    public abstract class DocumentToolsTest : IDisposable
    {
        protected Tools oTools;
        protected DocumentTools oDocTools;
        protected readonly string sDir;
        protected string sErr = string.Empty;

        protected DocumentToolsTest(Tools roTools, string sFolder)
        {
            oTools = roTools;
            CAccessGateway.moTools = oTools;
            oDocTools = new DocumentTools(ref oTools);
            sDir = Path.Combine(Path.GetTempPath(), sFolder + Kit.Uid());
            Directory.CreateDirectory(sDir);
        }

        public void Dispose()
        {
            try { Directory.Delete(sDir, true); } catch { }
        }

        protected void Ok(int iRet) { Assert.True(iRet == 1, "returned " + iRet + ": " + sErr); }
        protected object Val(string sSql, params object[] oa) { return oTools.Query(sSql, oa).Rows[0][0]; }
    }

    /// <summary>An SMTP receiver on a free port that the tool object sends to, keeping the mails in a folder of its own.</summary>
    internal sealed class Smtp : IDisposable
    {
        private readonly SmtpSink.SmtpReceiver oReceiver;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "smtp-" + Kit.Uid());

        public Smtp(Tools oTools)
        {
            TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
            oFree.Start();
            oTools.MailServer = "127.0.0.1";
            oTools.MailPort = ((IPEndPoint)oFree.LocalEndpoint).Port;
            oFree.Stop();
            oReceiver = new SmtpSink.SmtpReceiver("127.0.0.1", oTools.MailPort, Folder).Start();
        }

        /// <summary>The messages received once n have come (waits up to 10 s), decoded: envelope, headers and body.</summary>
        public List<string> Received(int n)
        {
            for (int i = 0; i < 100 && Directory.GetFiles(Folder, "*.eml").Length < n; i++) Thread.Sleep(100);
            return Directory.GetFiles(Folder, "*.eml").OrderBy(f => f).Select(f => Decode(File.ReadAllText(f))).ToList();
        }

        /// <summary>The messages received once n have come, one text.</summary>
        public string Mails(int n)
        {
            return string.Join("\n", Received(n));
        }

        private static string Decode(string sMail)
        {
            sMail = Regex.Replace(sMail, @"=\?utf-8\?B\?([^?]*)\?=", m => Encoding.UTF8.GetString(Convert.FromBase64String(m.Groups[1].Value)), RegexOptions.IgnoreCase);
            int iBody = sMail.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            string sHead = Regex.Replace(sMail.Substring(0, iBody), @"\r\n\s+", " "), sBody = sMail.Substring(iBody + 4);
            if (sHead.Contains("Content-Transfer-Encoding: base64")) sBody = Encoding.UTF8.GetString(Convert.FromBase64String(sBody.Replace("\r\n", "")));
            else sBody = Regex.Replace(sBody.Replace("=\r\n", ""), "(=[0-9A-F]{2})+",
                m => Encoding.UTF8.GetString(Enumerable.Range(0, m.Length / 3).Select(k => Convert.ToByte(m.Value.Substring(k * 3 + 1, 2), 16)).ToArray()));
            return sHead + "\r\n\r\n" + sBody;
        }

        public void Dispose()
        {
            oReceiver.Dispose();
            try { Directory.Delete(Folder, true); } catch { }
        }
    }
}
