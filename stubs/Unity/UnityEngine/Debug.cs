// Stand-in for Unity's Debug: log lines printed to standard output.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => System.Console.Out.WriteLine(message);
        public static void LogError(object message) => System.Console.Out.WriteLine("Error: " + message);
    }
}
