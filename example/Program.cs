using System;
using UnityEngine;

// Plays the engine's part: builds the scene, then plays one typed command a line.
var scene = new Scene();
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
{
    try
    {
        scene.Do(line);
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("bad command: " + line);
    }
}
