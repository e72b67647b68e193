// Starts the game as the Unity player would, then plays one typed command a line (see README.md)
// until the input ends or the game quits.
using UnityEngine;

Scene scene = Scene.Build();
string line;
while (!Application.hasQuit && (line = System.Console.ReadLine()) != null)
{
    scene.Command(line);
}
