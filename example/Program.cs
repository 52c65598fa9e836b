// Plays typed lines as a player's keyboard and mouse, and prints the screen after each wait.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

const string Commands = "commands: move Y | look X Y | fire | wait SECONDS";
var game = new GameScene();
Console.WriteLine(Commands);
Show();
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var numbers = words.Skip(1).Select(word => float.TryParse(word, CultureInfo.InvariantCulture, out var number) ? number : float.NaN).ToArray();
    var valid = numbers.All(float.IsFinite);
    switch (words)
    {
        case ["move", _] when valid:
            game.Move(numbers[0]);
            break;
        case ["look", _, _] when valid:
            game.Look(numbers[0], numbers[1]);
            break;
        case ["fire"]:
            game.Fire();
            break;
        case ["wait", _] when valid:
            game.Wait(numbers[0]);
            Show();
            break;
        default:
            Console.WriteLine(Commands);
            break;
    }
}

void Show()
{
    var player = game.Player;
    var hp = string.Join(" ", game.HPParts.Select(part => GameScene.Fill(part).ToString("0.00")));
    Console.WriteLine($"depth {game.DepthMeter.text} | HP {hp} | ammo {game.AmmoPips} | reticle {player.Reticle.anchoredPosition} roll {player.Reticle.localEulerAngles.z:0}");
    Console.WriteLine("scene: " + string.Join(", ", Scene.Objects.Where(o => o.transform.parent == null).GroupBy(o => o.name)
        .Select(same => same.Count() > 1 ? $"{same.Key} x{same.Count()}" : same.Key)));
    if (player.GameOver.activeSelf)
        Console.WriteLine($"GAME OVER {player.DepthLabel.text} {player.GoalLabel.text}");
}
