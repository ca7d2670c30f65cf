using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the example as a person would, in a working folder of its own, fed command lines.
/// </summary>
public class Game
{
    public readonly string Folder = Directory.CreateTempSubdirectory("tankrace").FullName;
    public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();

    public static Process Start(string dll, string folder, IDictionary<string, string> environment)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll))
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        foreach (KeyValuePair<string, string> pair in environment)
            info.Environment[pair.Key] = pair.Value;
        Process process = Process.Start(info);
        process.ErrorDataReceived += (sender, e) => { };
        process.BeginErrorReadLine();
        return process;
    }

    /// <summary>
    /// Feeds the commands, one a line, and returns all that the game printed.
    /// </summary>
    public string Play(params string[] commands)
    {
        using (Process process = Start("Example.dll", Folder, Environment))
        {
            System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            if (!process.WaitForExit(180000))
                process.Kill();
            return output.Result;
        }
    }

    /// <summary>
    /// The lines the command printed after it, up to the next command.
    /// </summary>
    public static string After(string output, string command, int occurrence = 1)
    {
        int at = -1;
        for (int i = 0; i < occurrence; i++)
            at = output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
        Assert(at >= 0, "no command " + command);
        int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
        return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
    }

    /// <summary>
    /// The value that `show` printed for a property of the first object of that name.
    /// </summary>
    public static string Shown(string output, string name, string property, int occurrence = 1)
    {
        MatchCollection matches = Regex.Matches(output, "^  " + Regex.Escape(name) + ": active=.*$", RegexOptions.Multiline);
        Assert(matches.Count >= occurrence, "no show of " + name);
        Match value = Regex.Match(matches[occurrence - 1].Value, " " + property + "=(\\([^)]*\\)|\"[^\"]*\"|\\S+)");
        return value.Groups[1].Value.Trim('"');
    }

    public static float[] Vector(string shown)
    {
        return shown.Trim('(', ')').Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
    }

    private static void Assert(bool condition, string message)
    {
        if (!condition)
            throw new Xunit.Sdk.XunitException(message);
    }
}
