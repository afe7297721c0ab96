/*
 * Runs Host.dll under dotnet in a child process. It passes the frame count as the argument, writes
 * the press script to standard input and points TOTO_PREFS at a per-run save file. It keeps the
 * exit code and the combined output. shownAt scans that output for lines of the form "frame: page
 * page …".
 */
using System;
using System.Diagnostics;
using System.IO;

// Runs the host (the game as Unity would start it) in its own process with its own save file.
public class HostRun
{
    public int exitCode;
    public string output;

    public static string newPrefs()
    {
        // The "N" format gives 32 hex digits, so each call names a fresh temp path; no file is
        // created here.
        return Path.Combine(Path.GetTempPath(), "toto-" + Guid.NewGuid().ToString("N") + ".json");
    }

    public static HostRun run(int frames, string presses, string prefs)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + " " + frames);
        psi.RedirectStandardInput = true;
        psi.RedirectStandardOutput = true;
        psi.RedirectStandardError = true;
        psi.Environment["TOTO_PREFS"] = prefs;
        using (Process p = Process.Start(psi))
        {
            p.StandardInput.Write(presses);
            // Closing standard input marks the end of the press script.
            p.StandardInput.Close();
            string err = p.StandardError.ReadToEndAsync().Result;
            HostRun r = new HostRun();
            // Standard error is appended after standard output.
            r.output = p.StandardOutput.ReadToEnd() + err;
            p.WaitForExit();
            r.exitCode = p.ExitCode;
            return r;
        }
    }

    // The frame at which the pages shown first included all of these, or -1.
    public int shownAt(params string[] pages)
    {
        foreach (string line in output.Split('\n'))
        {
            int colon = line.IndexOf(": ");
            int frame;
            // Lines without an integer before ": " are skipped. For example, "360: a b" gives
            // frame 360 and the pages a and b.
            if (colon < 0 || !int.TryParse(line.Substring(0, colon), out frame))
            {
                continue;
            }
            string[] shown = line.Substring(colon + 2).Trim().Split(' ');
            // Returns the first line, in output order, whose pages include every requested one.
            if (Array.TrueForAll(pages, p => Array.IndexOf(shown, p) >= 0))
            {
                return frame;
            }
        }
        return -1;
    }
}
