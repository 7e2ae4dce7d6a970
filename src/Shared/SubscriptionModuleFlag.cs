namespace Shared
{
    /// <summary>State of a subscribed module's switch (Tools.DocumentPublishing is compared with it; 1 = on).</summary>
    public enum SubscriptionModuleFlag
    {
        FLAG_IS_ON = 1
    }
}
