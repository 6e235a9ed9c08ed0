using System;

public static class CommandLineUtil
{
    // The process's command line; the start and the tests may set it before the first scene loads.
    public static string[] args = Environment.GetCommandLineArgs();

    // The value that follows the named argument on the command line, or null.
    public static string GetArg(string name)
    {
        // Stops before the last entry, so a name given last with no value after it yields null;
        // the match is case-sensitive.
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i].Equals(name))
            {
                return args[i + 1];
            }
        }
        return null;
    }
}
