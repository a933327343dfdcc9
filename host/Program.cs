// Starts the game outside Unity: loads a scene ("Loading" unless named), then reads typed lines
// for the player's input until end of input or "quit". See README for the commands.
using System;
using System.IO;
using Host;

string scene = "Loading", save = null, data = null;
for (int i = 0; i < args.Length; i++)
{
	if (args[i] == "--save") save = args[++i];
	else if (args[i] == "--data") data = args[++i];
	else if (args[i] == "--log") GameHost.showLog = true;
	else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
	else scene = args[i];
}
Console.Write(GameHost.Start(scene, save, data));
Console.Write(GameHost.RunCommand("wait 1"));
string line;
while ((line = Console.ReadLine()) != null)
{
	Console.Write(GameHost.RunCommand(line));
	if (line.Trim() == "quit") break;
}
