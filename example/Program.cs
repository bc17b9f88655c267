using System;

/// <summary>
/// Starts the game in the mode given (History, Survival or Gift_Delivery) and plays the commands read
/// from standard input, one a line, printing what the screen shows after each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameController.GameModes mode;
        if (args.Length != 1 || !Enum.TryParse(args[0], out mode))
        {
            Console.WriteLine("usage: dotnet run --project example -- History|Survival|Gift_Delivery");
            return;
        }
        Host.Start(mode);
        Console.WriteLine(Host.Status());
        string line;
        while (!Host.Ended && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Host.Run(line));
        }
    }
}
