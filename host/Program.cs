// The start: stands in for Unity's player. It registers the scenes and prefabs (Skeleton), loads the boot
// scene and steps the loop until Application.Quit() or the frame count given on its command line. Pad
// presses come from standard input, one line a press: "frame player button" or "frame player axis value";
// a press lasts one frame; player 0 presses a button of no pad (Unity's input button "quit"). It prints the
// pages shown whenever they change, once a second while a match runs each goat's player, position and points,
// and "quit" when the game quits; it exits 1 if the game threw.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 3600;
        List<string[]> presses = new List<string[]>();
        if (Console.IsInputRedirected)
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length >= 3)
                {
                    presses.Add(w);
                }
            }
        }
        Skeleton.register();
        Application.LoadLevel(Skeleton.boot);
        string last = "";
        List<string> held = new List<string>();
        while (EngineLoop.frame < frames && !EngineLoop.quit)
        {
            foreach (string h in held)
            {
                Input.SetButton(h, false);
                Input.SetAxis(h, 0);
            }
            held.Clear();
            foreach (string[] w in presses)
            {
                if (int.Parse(w[0]) == EngineLoop.frame + 1)
                {
                    string name = w[1] == "0" ? w[2] : "P" + w[1] + " " + w[2];
                    if (w.Length > 3)
                    {
                        Input.SetAxis(name, float.Parse(w[3], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        Input.SetButton(name, true);
                    }
                    held.Add(name);
                }
            }
            EngineLoop.step();
            if (EngineLoop.frame % 60 == 0 && PointsOrb.chars.Length > 0 && GameMaster.gameState == ActiveState.Play)
            {
                Console.WriteLine(EngineLoop.frame + ": goats " + goats());
            }
            string now = Skeleton.shown();
            if (now != last)
            {
                Console.WriteLine(EngineLoop.frame + ": " + now);
                last = now;
            }
        }
        if (EngineLoop.quit)
        {
            Console.WriteLine(EngineLoop.frame + ": quit");
        }
        return EngineLoop.errors.Count > 0 ? 1 : 0;
    }

    // While a match runs: each goat's player, position and points.
    static string goats()
    {
        List<string> l = new List<string>();
        foreach (MainChar m in PointsOrb.chars)
        {
            if (m != null)
            {
                l.Add("P" + m.mp.myPlayer + " (" + (int)m.transform.position.x + "," + (int)m.transform.position.y + ") " + m.points + "pts");
            }
        }
        return string.Join(" | ", l);
    }
}
