// Stand-in for the accounting host's TSOBJECT.EXE, which runs a macro: TSOBJECT "macro" ["user" ["password"]].
// It runs nothing; it records the macro it was asked to run, and the user, in TSOBJECT.log beside itself,
// and fails (exit code 2) when the macro file does not exist.
using System;
using System.IO;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length == 0) { Console.Error.WriteLine("usage: TSOBJECT macro [user [password]]"); return 1; }
		string macro = args[0].Replace('\\', Path.DirectorySeparatorChar);
		string line = DateTime.Now.ToString("s") + "\t" + args[0] + "\t" + (args.Length > 1 ? args[1] : "")
			+ "\t" + (File.Exists(macro) ? "run" : "not found");
		File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TSOBJECT.log"), line + Environment.NewLine);
		return File.Exists(macro) ? 0 : 2;
	}
}
