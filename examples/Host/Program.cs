/*
 * Runs the FreeCell scene from the command line. A first argument that is not an integer names a
 * verifier script, which runs for one frame, and the exit code is 1 if no such script exists.
 * Otherwise a game is built, seeded by the argument if one is given, and each non-blank line of
 * standard input runs as a command until input ends.
 */
using System;

namespace FreeCell
{
    /// <summary>
    /// dotnet run --project examples/Host -- [局号]      开一局，从标准输入读命令
    /// dotnet run --project examples/Host -- DeckTest    场景里只有这个验证脚本，跑一帧
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            SceneHost host = new SceneHost();
            // So "DeckTest" selects the verifier, while "7" or no argument falls through to a
            // game, where int.Parse on the same text cannot fail.
            if (args.Length > 0 && !int.TryParse(args[0], out _))
            {
                if (host.BuildVerifier(args[0]))
                {
                    return 0;
                }
                Console.WriteLine("没有这个脚本: " + args[0]);
                return 1;
            }

            host.BuildGame(args.Length > 0 ? int.Parse(args[0]) : null);
            host.PrintBoard();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Blank lines are skipped so they neither print the unknown-command message nor
                // reprint the board.
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                if (host.Execute(line))
                {
                    host.PrintBoard();
                }
                else
                {
                    Console.WriteLine("不认识的命令或牌: " + line);
                }
            }
            return 0;
        }
    }
}
