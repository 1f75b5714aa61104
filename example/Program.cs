// Starts the game: plays the lines typed on standard input and prints a status line for each (see README).
using System;

Arena.Start();
string line;
while (!UnityEngine.Engine.quit && (line = Console.ReadLine()) != null)
	Console.WriteLine(Arena.Play(line));
