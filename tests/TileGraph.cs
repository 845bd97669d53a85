using System.Collections.Generic;
using JalnoRix.AStar;
using JalnoRix.Test;
using UnityEngine;

// A grid of TestTiles on stand-in GameObjects, joined as TileGrid joins them:
// handles from AStar.Add, a TileLink to each of the eight neighbours by NodeHandle.AddPath.
class TileGraph
{
    public readonly AStar<TestTile> Star = new AStar<TestTile>();
    readonly TestTile[,] tiles;

    public TileGraph(int width, int height, params (int x, int y)[] walls)
    {
        tiles = new TestTile[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                tiles[x, y] = new GameObject().AddComponent<TestTile>();
                tiles[x, y].Init(Star.Add(tiles[x, y]), new TilePosition(x, y));
            }
        }

        // Every ordered pair is visited, so each link is added in both directions.
        foreach (var tile in tiles)
        {
            foreach (var neighbor in tiles)
            {
                var dx = neighbor.TilePosition.x - tile.TilePosition.x;
                var dy = neighbor.TilePosition.y - tile.TilePosition.y;
                // Squared offsets of at most 1 pick the eight surrounding tiles; the tile !=
                // neighbor check drops the tile itself.
                if (tile != neighbor && dx * dx <= 1 && dy * dy <= 1)
                {
                    tile.Handle.AddPath(neighbor.Handle, new TileLink(tile, neighbor));
                }
            }
        }

        // Walls are marked after linking, so their links stay in place and only
        // SetReachable(false) sets them apart.
        foreach (var wall in walls)
        {
            tiles[wall.x, wall.y].SetReachable(false);
        }
    }

    public NodeHandle<TestTile> this[int x, int y] => tiles[x, y].Handle;

    // The path's tiles from the start's side to the goal.
    public static string Walk(AStarPath<TestTile> path)
    {
        var steps = new List<string>();
        path.RestartPath();
        while (path.HasMorePath())
        {
            steps.Add(path.NextPath().ToString());
        }
        return string.Join(" ", steps);
    }
}
