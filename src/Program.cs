/*
 * Runs one Game1 until it exits, then disposes it through using.
 */
using System;

namespace Volfing_in_Crystal_Defense
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            using (var game = new Game1())
                game.Run();
        }
    }
}
