using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Under Mono the programs read and write their files in the working directory: each test runs in
/// a new empty folder that holds copies of the shipped data files.
/// </summary>
public class TestFolder : IDisposable
{
	private readonly string oldDirectory;
	public readonly string Path;

	public TestFolder()
	{
		oldDirectory = Directory.GetCurrentDirectory();
		string data = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
		Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "suite-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path);
		foreach (string f in Directory.GetFiles(data))
			File.Copy(f, System.IO.Path.Combine(Path, System.IO.Path.GetFileName(f)));
		Directory.SetCurrentDirectory(Path);
	}

	public void Dispose()
	{
		Directory.SetCurrentDirectory(oldDirectory);
		Directory.Delete(Path, true);
	}
}
