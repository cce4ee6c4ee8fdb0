// The example host of Landesherr: it does the Unity engine's part (see Host.cs and Scenes.cs).
// Each line read from standard input is an action (click TEXT, click TEXT#N, at X Y, right, pick NAME, wait SECONDS, quit);
// after each line the host runs the frames and prints the screen that the GUI drew.
using System;
using System.Collections.Generic;

public static class Program {
    public static void Main() {
        var host = new Host();
        Print(host.Start());
        string line;
        while (!host.IsQuit && (line = Console.ReadLine()) != null) {
            if (line.Trim() == "quit") {
                break;
            }
            Console.WriteLine("> " + line);
            Print(host.Do(line));
        }
        UnityEngine.Application.Quit();
    }

    static void Print(List<string> lines) {
        lines.ForEach(Console.WriteLine);
        Console.WriteLine("----");
    }
}
