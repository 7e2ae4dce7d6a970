using System.Collections;

namespace WBizLogics
{
    /// <summary>The user's remembered answers of the document tools' prompts, kept for the session.</summary>
    public static partial class CAccessGateway
    {
        /// <summary>The prompts whose answer is remembered.</summary>
        public enum SearhModule
        {
            PublishResultMsg = 0,
            EditUnpublished = 1,
            CATIA_UNPUBLISHED_MESSAGE = 2,
            ExternalLinkedFileOpen = 3,
            Switch_IsShowMessage_GetParentDocs = 4,
            PDFPublishDetailsMsg = 5,
            DetailsOnUnPublishedDocs = 6,
            DOCUMENT_PUBLISHING = 7
        }

        private static readonly Hashtable moSearchValues = new Hashtable();

        /// <summary>The values remembered for the prompt this session (empty when none).</summary>
        public static ArrayList Get_SearchValueFromCache(SearhModule eModule)
        {
            lock (moSearchValues)
                return moSearchValues.ContainsKey(eModule) ? new ArrayList((ArrayList)moSearchValues[eModule]) : new ArrayList();
        }

        /// <summary>Remembers sValue for the prompt, newest first.</summary>
        public static void Save_SearchValueToCache(string sValue, SearhModule eModule)
        {
            lock (moSearchValues)
            {
                ArrayList oValues = moSearchValues.ContainsKey(eModule) ? (ArrayList)moSearchValues[eModule] : new ArrayList();
                oValues.Remove(sValue);
                oValues.Insert(0, sValue);
                moSearchValues[eModule] = oValues;
            }
        }
    }
}
