// Stand-in for the Cute utility library: UFDebugLog, a categorised debug log; each call writes one line to standard output.
namespace Cute
{
    public static class UFDebugLog
    {
        public enum Category { INFO, WARNING, ERROR }

        public enum Level { SMALL, MIDDLE, LARGE }

        public static void Print(Category category, Level level, string title, string message)
        {
            System.Console.WriteLine("[" + category + "/" + level + "] " + title + ": " + message);
        }
    }
}
