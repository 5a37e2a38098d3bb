/*
 * Launches the game. With no debugger attached, any exception thrown while creating or running it
 * is caught, and an ExceptionGame is run in its place with that exception.
 */
using System;
using ErrorReporting;

namespace MysticCrusade
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            Run<Game1>();
        }

        public static void Run<T>()
            where T : Microsoft.Xna.Framework.Game, new()
        {
            // With a debugger attached there is no catch, so the debugger stops where the
            // exception is thrown.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                using (T game = new T())
                {
                    game.Run();
                }
            }
            else {
                try
                {
                    using (T game = new T())
                    {
                        game.Run();
                    }
                }
                // this catch is the last chance to exit gracefully
                catch (Exception ex)
                {
                    using (ExceptionGame game = new ExceptionGame(ex))
                    {
                        game.Run();
                    }
                }
            }


        }
    }
}
