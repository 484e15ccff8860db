/*
 * Extension method that gives the lowercase name of an AdjustEnvironment: "sandbox" or
 * "production". Any other value, such as a cast integer, gives "unknown".
 */
namespace com.adjust.sdk
{
    public static class AdjustEnvironmentExtension
    {
        public static string lowercaseToString(this AdjustEnvironment adjustEnvironment)
        {
            switch (adjustEnvironment)
            {
                case AdjustEnvironment.Sandbox:
                    return "sandbox";
                case AdjustEnvironment.Production:
                    return "production";
                default:
                    return "unknown";
            }
        }
    }
}
