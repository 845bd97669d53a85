using System;
using System.Linq;
using JalnoRix.Test;
using UnityEngine;

// The start: does the Unity host's part for the two scripts, through the Unity stand-in in stubs/.
public static class Program
{
    const string USAGE = "usage: grid [width height startX startY targetX targetY [x,y ...]] | heap";

    public static int Main(string[] args)
    {
        if (args.Length == 1 && args[0] == "heap")
        {
            var heapObject = new GameObject("Test");
            heapObject.AddComponent<Test>();
            heapObject.SendMessage("Start");
            return 0;
        }

        if (args.Length == 0 || args[0] != "grid" || (args.Length != 1 && args.Length < 7))
        {
            Console.Error.WriteLine(USAGE);
            return 1;
        }

        // with no numbers: a 7x5 grid with a wall between start and target
        var numbers = args.Length == 1 ? new[] { 7, 5, 1, 2, 5, 2 } : args.Skip(1).Take(6).Select(int.Parse).ToArray();
        var wall = args.Length == 1 ? new[] { "3,1", "3,2", "3,3" } : args.Skip(7);
        var unreachableTiles = wall.Select(text => text.Split(','))
            .Select(xy => new TilePosition(int.Parse(xy[0]), int.Parse(xy[1]))).ToArray();

        var grid = GridScene.Load(numbers[0], numbers[1], numbers[2], numbers[3], numbers[4], numbers[5], unreachableTiles);
        GridScene.StartAndGo(grid);
        Console.Write(GridScene.Draw(grid, numbers[0], numbers[1]));
        return 0;
    }
}
