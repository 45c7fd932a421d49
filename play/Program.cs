// The start: builds the scene in the persistent data folder (GAME_DATA_DIR moves it), runs a first
// frame, then runs the typed commands read from standard input until it ends.
using System;
using UnityEngine;

namespace Play
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Scene.Build(Application.persistentDataPath);
			StandIn.Step(Commands.Frame);
			string line;
			while ((line = Console.ReadLine()) != null)
				Commands.Run(line);
		}
	}
}
