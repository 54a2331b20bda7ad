// The host: builds the named scene (Game, Intro or Lab) in code, loads it into the engine stand-in,
// then takes one command a line from standard input until `quit` or the end of input.
using System;

namespace Example {
    public static class Program {
        public static int Main(string[] args) {
            var scene = Array.Find(args, a => !a.StartsWith("--")) ?? "Game";
            if (!Host.Start(scene, Array.IndexOf(args, "--touch") >= 0)) {
                Console.WriteLine("unknown scene " + scene + "; try Game, Intro or Lab");
                return 1;
            }
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.Write(Host.Do(line));
            Host.Quit();
            return 0;
        }
    }
}
