using System;
using System.Linq;
using UnityEngine;

// Plays the level from standard input, one move a line: <axis> <seconds> [jump].
if (args.Length > 0)
    UnityEngine.Random.InitState(int.Parse(args[0]));
var player = Level.Load();
string line;
while ((line = Console.ReadLine()) != null)
{
    var move = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (move.Length is < 2 or > 3 || !float.TryParse(move[0], out float axis) || axis is < -1 or > 1
        || !float.TryParse(move[1], out float seconds) || move.Length == 3 && move[2] != "jump")
    {
        Console.WriteLine("usage: <axis -1 to 1> <seconds> [jump]");
        continue;
    }
    Level.Play(axis, seconds, move.Length == 3);
    Show();
}

// The screen's texts, then each object's tag's first letter on a grid of one unit a cell around the player.
void Show()
{
    Console.WriteLine($"{player.traveled.text} | Loot {player.Loot.text} | Health {player.healthBar.value} | Stamina {player.stamBar.value} | {player.Death.text}");
    var at = player.transform.position;
    for (int row = 5; row >= -2; row--)
        Console.WriteLine(string.Concat(Enumerable.Range(-15, 31).Select(col => Engine.scene.FirstOrDefault(o => o.tag != "Untagged"
            && MathF.Round(o.transform.position.y - at.y) == row
            && MathF.Abs(MathF.Round(o.transform.position.x - at.x) - col) <= (int)(o.GetComponent<Collider2D>().size.x / 2))?.tag[0] ?? '.')));
}
