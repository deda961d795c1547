/*
 * Gets the running executable's folder, keeping the trailing backslash.
 */
using System;
using System.Diagnostics;

public class Modulpfad
{
	public static String Get()
	{
		ProcessModule p = Process.GetCurrentProcess().MainModule;
		String fn = p.FileName;
		// With no backslash, LastIndexOf gives -1, so the result is empty.
		String pfad = fn.Substring(0, fn.LastIndexOf('\\') + 1);
		return pfad;
	}
}
