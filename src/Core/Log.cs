namespace Migration.Core;

/// <summary>
/// Writes formatted lines to the console.
/// </summary>
public static class Log
{
    public static void Info(string format, params object[] args) => Console.WriteLine(format, args);
}
