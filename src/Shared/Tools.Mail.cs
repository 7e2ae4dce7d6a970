namespace Shared
{
    /// <summary>Tools: the mail part.</summary>
    public partial class Tools
    {
        /// <summary>The local copies of the attachments of the last mail handed to Outlook (MailTools.SendMailToOutlook).</summary>
        public string[] AttachmentPathforSMTPmail;

        /// <summary>Whether the last mail handed to Outlook went (false where Outlook or an attachment failed).</summary>
        public bool bIsSendExternalOutlookMAilSuccess;
    }
}
