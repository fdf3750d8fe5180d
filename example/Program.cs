// The start: builds the game's scene, lets it load, then reads one command a line from standard
// input until "quit", the end of input or the game quits.
using System;
using UnityEngine;

Scene scene = Scene.Build(Environment.TickCount);
Host host = new Host(scene, Console.Out);
Engine.Run(0.1f);
string line;
while (!Application.quit_requested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine("> " + line);
    host.Command(line);
}
