using System;

/// <summary>
/// The start: loads the scene named on the command line (FarmLand when none is), then runs one
/// command from each line of standard input and prints the screen after it; the end of input quits.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : "FarmLand");
        Console.Write(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Run(line);
            Console.WriteLine("> " + line);
            Console.Write(Host.Screen());
        }
        // The end of input quits the game, and the engine writes the preferences at quit
        UnityEngine.PlayerPrefs.Save();
        return 0;
    }
}
