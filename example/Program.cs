using System;

/// <summary>
/// Starts the game as the Unity player would, then reads one command a line from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // UTF-8 output, so the Chinese labels print correctly.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Launcher.Setup(Launcher.PrefsFile);
        Launcher.Boot(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Launcher.Execute(line, Console.Out)) return;
        }
        // The end of input is handled like quit, so preferences are still saved.
        Launcher.Execute("quit", Console.Out);
    }
}
