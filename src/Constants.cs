public static partial class Constants
{
}
