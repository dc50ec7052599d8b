using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in keeps one scene and one clock: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	internal static class TestSetup
	{
		/// <summary>
		/// Runs from the repository root, as the example does, so Assets/ and UData/ resolve.
		/// </summary>
		[ModuleInitializer]
		internal static void Init()
		{
			DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (dir != null && !File.Exists(Path.Combine(dir.FullName, "README.md")))
			{
				dir = dir.Parent;
			}
			if (dir != null)
			{
				Directory.SetCurrentDirectory(dir.FullName);
			}
		}
	}
}
