/*
 * Runs the two scripts as the example does, through GridScene and the Test component, capturing
 * Console.Out, which Debug.Log writes to, so both the painted grid and the log can be checked.
 */
using System;
using System.IO;
using System.Linq;
using JalnoRix.Test;
using UnityEngine;
using Xunit;

// The two Unity scripts, run as the example runs them.
public class ScriptTests
{
    static string Logged(Action action)
    {
        var log = new StringWriter();
        var console = Console.Out;
        // Swapping Console.Out captures the log; finally restores it even when the action throws.
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void GoPaintsThePathAroundTheWallAndTheGoal()
    {
        var grid = GridScene.Load(7, 5, 1, 2, 5, 2, new[] { new TilePosition(3, 1), new TilePosition(3, 2), new TilePosition(3, 3) });
        var log = Logged(() => GridScene.StartAndGo(grid));

        // Draw puts the top row first, so with height 5 tile row y is rows[4 - y]: start (1, 2)
        // and goal (5, 2) both land in rows[2].
        var rows = GridScene.Draw(grid, 7, 5).Split('\n');
        Assert.Equal('G', rows[2][1]);
        Assert.Equal('R', rows[2][5]);
        // The wall covers column 3 from y 1 to 3, so the three path tiles must cross it at y 0 or
        // y 4, which are rows[4] and rows[0].
        Assert.Equal(3, rows.Sum(row => row.Count(letter => letter == 'Y')));
        Assert.True(rows[0][3] == 'Y' || rows[4][3] == 'Y');
        Assert.DoesNotContain("Goal unreachable", log);
    }

    [Fact]
    public void GoLogsAWalledInGoalAsUnreachable()
    {
        // Eight tiles ring (2, 2), diagonals included, so no step can reach the goal.
        var wall = new[] { (1, 1), (2, 1), (3, 1), (1, 2), (3, 2), (1, 3), (2, 3), (3, 3) };
        var grid = GridScene.Load(5, 5, 0, 0, 2, 2, wall.Select(xy => new TilePosition(xy.Item1, xy.Item2)).ToArray());
        var log = Logged(() => GridScene.StartAndGo(grid));

        Assert.Contains("Goal unreachable", log);
        Assert.DoesNotContain('Y', GridScene.Draw(grid, 5, 5));
    }

    [Fact]
    public void HeapScriptPopsItsRootsInOrder()
    {
        var heapObject = new GameObject();
        heapObject.AddComponent<Test>();
        var log = Logged(() => heapObject.SendMessage("Start"));

        // Lines not starting with a space count as roots: there must be 62, the last an empty heap
        // printed as (), and the 31 from index 30 on must be sorted.
        var roots = log.Split('\n').Where(line => line.Length > 0 && line[0] != ' ').ToArray();
        Assert.Equal(62, roots.Length);
        Assert.Equal("()", roots[61]);
        var popped = roots.Skip(30).Take(31).Select(int.Parse).ToArray();
        Assert.Equal(popped.OrderBy(value => value), popped);
    }
}
