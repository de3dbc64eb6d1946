using System;
using System.Globalization;
using System.Linq;

/// <summary>
/// Starts a scene and reads the player's commands from standard input, one a line, printing the
/// scene's status after each.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		var kind = args.FirstOrDefault();
		if (!ExampleScene.Kinds.Contains(kind))
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- garage|menu|harbour");
			return 2;
		}
		using var scene = new ExampleScene(kind);
		Console.WriteLine(scene.Status());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length > 0)
			{
				Console.WriteLine("> " + line.Trim());
				scene.Command(line);
				Console.WriteLine(scene.Status());
			}
		}
		return 0;
	}
}
