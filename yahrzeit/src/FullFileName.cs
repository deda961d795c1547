/*
 * Returns the given file name prefixed with the running executable's directory, cut just after the
 * last backslash of its full path.
 */
using System;
using System.Diagnostics;

public class FullFileName {
   public static string Get(string filename) {
	ProcessModule processModule = Process.GetCurrentProcess().MainModule;
	string FQExecutablePath = processModule.FileName;
	// With no backslash, LastIndexOf gives -1, so the prefix is empty and the name comes back
	// unchanged.
	string FQExecutableDir = FQExecutablePath.Substring(0, FQExecutablePath.LastIndexOf('\\') + 1);

	return FQExecutableDir + filename;
   }
}
