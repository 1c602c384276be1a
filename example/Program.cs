using System;

/// <summary>
/// The start: loads the scene named on the command line (FarmLand when none is), then runs one
/// command from each line of standard input and prints the screen after it.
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
        return 0;
    }
}
