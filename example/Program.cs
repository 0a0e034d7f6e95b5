using System;
using System.Globalization;

/// <summary>
/// Starts the game and reads commands, one a line: wait SECONDS, click NAME, down X Y, move X Y,
/// up X Y (world units), show, quit. Option: --data DIR for Application.persistentDataPath.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string data = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data")
			{
				data = args[i + 1];
			}
		}
		GameHost host = new GameHost(data);
		host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			switch (words[0])
			{
				case "wait":
					host.Wait(Number(words, 1));
					break;
				case "click":
					if (!host.Click(words.Length > 1 ? words[1] : ""))
					{
						Console.WriteLine("no active object named " + (words.Length > 1 ? words[1] : ""));
					}
					break;
				case "down":
					host.Down(Number(words, 1), Number(words, 2));
					break;
				case "move":
					host.Move(Number(words, 1), Number(words, 2));
					break;
				case "up":
					host.Up(Number(words, 1), Number(words, 2));
					break;
				case "show":
					Console.Write(host.Show());
					break;
				case "quit":
					return;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					break;
			}
		}
	}

	private static float Number(string[] words, int index)
	{
		return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
	}
}
