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
    var grid = Enumerable.Range(0, 8).Select(_ => Enumerable.Repeat('.', 31).ToArray()).ToArray();
    foreach (var o in Engine.scene.Where(o => o.tag != "Untagged").Reverse())
    {
        var box = o.GetComponent<Collider2D>();
        int row = 5 - (int)MathF.Round(o.transform.position.y - at.y), half = (int)(box.size.x / 2);
        for (int col = 15 + (int)MathF.Round(o.transform.position.x - at.x) - half, end = col + 2 * half; col <= end; col++)
            if (row >= 0 && row < 8 && col >= 0 && col < 31)
                grid[row][col] = o.tag[0];
    }
    foreach (var cells in grid)
        Console.WriteLine(new string(cells));
}
