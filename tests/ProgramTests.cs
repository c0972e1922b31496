/*
 * The tests run the built program as a separate process in a fresh temporary folder, pass it
 * paths, and then check both the lines it prints and which files are left. The constructor creates
 * the folder and copies the exe into it, and Dispose deletes it again. Make builds the files each
 * test needs, and Run starts the program and returns its output lines. Run requires the program to
 * exit with code 0 even when some deletions fail.
 */
using System.Diagnostics;
using Xunit;

namespace SendToRecycleBin.Tests;

// Each test runs the built program under mono, as a user would, in a folder of its own.
public class ProgramTests : IDisposable
{
    /// <summary>
    /// This climbs four levels from the test output folder into the src build output, so the
    /// program must be built before the tests run or the constructor's File.Copy fails.
    /// </summary>
    static readonly string Built = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory,
        "../../../../src/bin/Debug/net48/SendToRecycleBin.exe"));

    static readonly string[] Usage =
    {
        "Send Files/Folders to Recycle Bin",
        "",
        "Usage: sendtorecyclebin [file path]",
        "Usage: sendtorecyclebin [folder path]",
        "Usage: sendtorecyclebin [folder path\\wildcard]",
    };

    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own folder under a random name.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    // The exe is copied into the test's folder so that an unprivileged user can read it too.
    public ProgramTests()
    {
        Directory.CreateDirectory(dir);
        File.Copy(Built, Path.Combine(dir, "SendToRecycleBin.exe"));
    }

    public void Dispose()
    {
        // Mode 755 puts back the write bit that ReportsErrorsAndGoesOnWithNextArgument removes;
        // without it, the recursive delete could fail to remove the entries inside.
        if (Directory.Exists(Path.Combine(dir, "locked")))
            File.SetUnixFileMode(Path.Combine(dir, "locked"), (UnixFileMode)0b111_101_101);
        Directory.Delete(dir, true);
    }

    string Make(string path)
    {
        string full = Path.Combine(dir, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full)!);
        // Each file's content is its own relative path, and missing parent folders are created
        // first.
        File.WriteAllText(full, path);
        return full;
    }

    // Runs the program in the test's folder; unprivileged runs go through setpriv when the tests run as root.
    string[] Run(bool unprivileged, params string[] args)
    {
        // setpriv is used only when an unprivileged run is asked for and the tests run as root;
        // any other user is already unprivileged, so mono is started directly.
        var start = new ProcessStartInfo(unprivileged && Environment.UserName == "root" ? "setpriv" : "mono")
        {
            WorkingDirectory = dir,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        if (start.FileName == "setpriv")
            foreach (string a in new[] { "--reuid=65534", "--regid=65534", "--clear-groups", "mono" })
                start.ArgumentList.Add(a);
        start.ArgumentList.Add("SendToRecycleBin.exe");
        foreach (string a in args)
            start.ArgumentList.Add(a);
        using var process = Process.Start(start)!;
        string output = process.StandardOutput.ReadToEnd();
        string error = process.StandardError.ReadToEnd();
        process.WaitForExit();
        Assert.True(process.ExitCode == 0, error);
        // For an output of "A\nB\n", splitting gives ["A","B",""], and SkipLast drops that empty
        // tail. TrimEnd also removes the '\r' from CRLF line endings.
        return output.Split('\n', StringSplitOptions.None).Select(l => l.TrimEnd('\r')).SkipLast(1).ToArray();
    }

    [Fact]
    public void DeletesNamedFilesAndSkipsMissingPaths()
    {
        string a = Make("a.txt"), b = Make("b c.txt");

        // A path that doesn't exist produces no output line at all.
        Assert.Equal(new[] { "Deleted file: a.txt", "Deleted file: b c.txt" },
            Run(false, "a.txt", "missing.txt", "b c.txt"));
        Assert.False(File.Exists(a));
        Assert.False(File.Exists(b));
    }

    [Fact]
    public void DeletesFolderWithAllItHeld()
    {
        Make("box/sub/x.txt");
        Make("box/y.txt");

        Assert.Equal(new[] { "Deleted directory: box" }, Run(false, "box"));
        Assert.False(Directory.Exists(Path.Combine(dir, "box")));
    }

    [Fact]
    public void WildcardDeletesOnlyMatchingFiles()
    {
        string a = Make("box/a.txt"), b = Make("box/b.txt"), log = Make("box/c.log");

        // The wildcard is written with a backslash, but the program reports the files with '/'.
        // Since the order isn't fixed, the lines are sorted before comparing, and a pattern that
        // matches nothing prints nothing.
        string[] lines = Run(false, "box\\*.txt", "box\\*.zzz");

        Assert.Equal(new[] { "Deleted file: box/a.txt", "Deleted file: box/b.txt" }, lines.Order());
        Assert.False(File.Exists(a));
        Assert.False(File.Exists(b));
        Assert.True(File.Exists(log));
    }

    [Fact]
    public void PrintsUsageForNoArgumentsAndHelpSwitch()
    {
        Assert.Equal(Usage, Run(false));
        Assert.Equal(Usage, Run(false, "/?"));
    }

    [Fact]
    public void ReportsErrorsAndGoesOnWithNextArgument()
    {
        string locked = Make("locked/f.txt");
        Directory.CreateDirectory(Path.Combine(dir, "locked/sub"));
        string open = Make("open/ok.txt");
        // Mode 555 lets no one add or remove entries in locked, so the unprivileged user cannot
        // delete anything in it. Mode 777 on open lets uid 65534 delete ok.txt.
        File.SetUnixFileMode(Path.Combine(dir, "locked"), (UnixFileMode)0b101_101_101);
        File.SetUnixFileMode(Path.Combine(dir, "open"), (UnixFileMode)0b111_111_111);

        string[] lines = Run(true, "locked/f.txt", "locked/sub", "nofolder\\*.txt", "open/ok.txt");

        // Each failing argument gives exactly one error line, and the program still goes on to the
        // last argument.
        Assert.Equal(4, lines.Length);
        Assert.StartsWith("Error deleting file: locked/f.txt (", lines[0]);
        Assert.StartsWith("Error deleting directory: locked/sub (", lines[1]);
        Assert.StartsWith("Error finding files: nofolder\\*.txt (", lines[2]);
        Assert.Equal("Deleted file: open/ok.txt", lines[3]);
        Assert.True(File.Exists(locked));
        Assert.True(Directory.Exists(Path.Combine(dir, "locked/sub")));
        Assert.False(File.Exists(open));
    }
}
