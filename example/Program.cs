using System;

// Starts a world, loads the plug-in as BepInEx does, then plays the game's part for each command
// read from standard input. Item names given as arguments go into the ObjectDB up front.
var host = new Host(args);
host.LoadPlugin();
string line;
while ((line = Console.ReadLine()) != null)
    host.Run(line);
host.End();
