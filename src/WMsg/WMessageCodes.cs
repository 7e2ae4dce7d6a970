namespace WMsg
{
    /// <summary>Message codes named as enum members (frmCreateView); MsgManager.GetMessage(code.ToString()) gives the message.</summary>
    public enum WMessageCodes
    {
        M_648,
        M_1216,
        M_1579,
        M_2547,
        M_4444,
        M_5541
    }
}
