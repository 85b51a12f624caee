using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>Starts a program of the suite under Mono, as its README command does.</summary>
static class Tool
{
    public static string Exe(string part, string name) =>
        Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../..", part, "bin/Debug/net48", name));

    public static Process Start(string exe, byte[] stdin, params string[] args)
    {
        var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        var process = Process.Start(info);
        process.StandardInput.BaseStream.Write(stdin, 0, stdin.Length);
        process.StandardInput.Close();
        return process;
    }

    public static (int Code, string Out, string Err) Run(string exe, params string[] args) => Run(exe, new byte[0], args);

    public static (int Code, string Out, string Err) Run(string exe, byte[] stdin, params string[] args)
    {
        using (var process = Start(exe, stdin, args))
        {
            var err = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output, err.Result);
        }
    }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "tools-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }
}
