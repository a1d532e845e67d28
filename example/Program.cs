// The start: loads the menu, then plays the game from commands on standard input, one a line (see README).
using System;
using UnityEngine;

Game.Start("PlayerPrefs.txt");
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    try
    {
        Console.Write(Game.Command(line));
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("bad command: " + line);
    }
}
