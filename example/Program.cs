using System;
using UnityEngine;

// Builds the level as scene 0 and plays it from commands on standard input, one a line (see README).
Level.Load();
for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;)
{
    try
    {
        Level.Command(line);
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}
