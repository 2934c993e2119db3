using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The program started as the README says, in a folder of its own, with typed commands.</summary>
public abstract class Session : IDisposable
{
	readonly string folder = Directory.CreateTempSubdirectory().FullName;
	readonly StringWriter output = new StringWriter();
	protected readonly Service service = Program.StartService();
	int read;

	protected Session()
	{
		Directory.SetCurrentDirectory(folder);
		Console.SetOut(output);
		Program.Start();
	}

	protected static Game Game => GameObject.Find("Game").GetComponent<Game>();

	protected static string Label(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

	/// <summary>Runs the commands; returns all that was printed since the last call.</summary>
	protected string Do(params string[] commands)
	{
		foreach (string command in commands) Program.Do(command);
		string said = output.ToString().Substring(read);
		read += said.Length;
		return said;
	}

	/// <summary>Plays until a new box has picked its kind, then makes it the given kind.</summary>
	protected static BoxTest NewBox(int kind)
	{
		GameObject[] old = GameObject.FindGameObjectsWithTag("Boxes");
		GameObject box;
		while ((box = GameObject.FindGameObjectsWithTag("Boxes").Except(old).FirstOrDefault()) == null) Engine.Step();
		Engine.Step();
		BoxTest test = box.GetComponent<BoxTest>();
		test.TypeID = kind;
		return test;
	}

	protected string Tap(BoxTest box)
	{
		Vector3 at = Program.ToScreen(box.transform.position);
		return Do("tap " + at.x + " " + at.y);
	}

	protected void CompleteLevel()
	{
		Game.GiftNum = Game.GiftTargetNum;
		Engine.Step();
	}

	public virtual void Dispose()
	{
		service.Stop();
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Directory.SetCurrentDirectory(Path.GetTempPath());
		Directory.Delete(folder, true);
	}
}
