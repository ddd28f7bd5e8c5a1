using System;

namespace Host
{
    /// <summary>Starts the game at its main menu and runs the commands typed on standard input.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int seed = 1;
            int at = Array.IndexOf(args, "--seed");
            if (at >= 0 && at + 1 < args.Length)
                seed = int.Parse(args[at + 1]);
            var game = new Game(seed);
            string line;
            while ((line = Console.ReadLine()) != null && game.Run(line))
            {
            }
        }
    }
}
