using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Utilities.Tests
{
    /// <summary>
    /// Test machinery: while a job runs, closes each message box it shows (Mono's MessageBoxForm) with the answer
    /// asked for and records the box's text, so a test can check which message code a path showed.
    /// Use: using (var oBoxes = new MessageBoxes(DialogResult.Yes)) { ...job...; Assert.Contains("M_1234", oBoxes.Texts[0]); }
    /// </summary>
    public sealed class MessageBoxes : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Timer oTimer = new Timer { Interval = 50 };
        private readonly DialogResult eAnswer;

        public MessageBoxes(DialogResult eAnswer = DialogResult.OK)
        {
            this.eAnswer = eAnswer;
            oTimer.Tick += (s, e) => CloseBoxes();
            oTimer.Start();
        }

        public string All { get { return string.Join("\n", Texts); } }

        private void CloseBoxes()
        {
            foreach (Form oForm in new List<Form>(EnumerateForms()))
            {
                if (oForm.GetType().Name != "MessageBoxForm" || !oForm.Visible) continue;
                FieldInfo oText = oForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Texts.Add(oText == null ? oForm.Text : (string)oText.GetValue(oForm));
                oForm.DialogResult = eAnswer;
            }
        }

        private static IEnumerable<Form> EnumerateForms()
        {
            foreach (Form f in Application.OpenForms) yield return f;
        }

        public void Dispose()
        {
            oTimer.Stop();
            oTimer.Dispose();
        }
    }
}
