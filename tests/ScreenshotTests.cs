using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenshotTests
{
	[Fact]
	public void KeyPSavesAScreenshotNamedByTheTime()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		Directory.SetCurrentDirectory(folder);
		Engine.Reset();
		new GameObject("Screenshot").AddComponent<ScreenshotMaker>();
		Engine.Step();
		Assert.Empty(Directory.GetFiles(folder, "*.png"));

		Engine.KeyUp(KeyCode.P);
		Engine.Step();

		string name = Path.GetFileName(Assert.Single(Directory.GetFiles(folder, "Screenshot_*.png")));
		Assert.DoesNotContain(":", name);
		Assert.DoesNotContain(" ", name);
		Assert.True(new FileInfo(Path.Combine(folder, name)).Length > 0);
	}
}
