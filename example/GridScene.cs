using System.Reflection;
using System.Text;
using JalnoRix.Test;
using UnityEngine;

// Does what Unity does for the TileGrid scene: loads it, starts it, and clicks "Go".
public static class GridScene
{
    // A tile prefab and a TileGrid whose serialized fields are set, as Unity's loader sets them.
    public static TileGrid Load(int width, int height, int startX, int startY, int targetX, int targetY, TilePosition[] unreachableTiles)
    {
        var tilePrefab = new GameObject("Tile");
        tilePrefab.AddComponent<TestTile>();
        tilePrefab.AddComponent<Renderer>();

        var grid = new GameObject("TileGrid").AddComponent<TileGrid>();
        Set(grid, "tilePrefab", tilePrefab);
        Set(grid, "tileSize", 1f);
        Set(grid, "gridWidth", width);
        Set(grid, "gridHeight", height);
        Set(grid, "startX", startX);
        Set(grid, "startY", startY);
        Set(grid, "targetX", targetX);
        Set(grid, "targetY", targetY);
        Set(grid, "unreachableTiles", unreachableTiles);
        return grid;
    }

    static void Set(TileGrid grid, string field, object value)
    {
        typeof(TileGrid).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, value);
    }

    // Start, then a frame in which the "Go" button is pressed.
    public static void StartAndGo(TileGrid grid)
    {
        grid.gameObject.SendMessage("Start");
        GUILayout.Press("Go");
        grid.gameObject.SendMessage("OnGUI");
    }

    // The grid, top row first, a letter a tile by its colour: G start, R goal, Y path, B unreachable, . other.
    public static string Draw(TileGrid grid, int width, int height)
    {
        var letters = new char[height, width];
        foreach (var tile in grid.gameObject.GetComponentsInChildren<TestTile>())
        {
            var color = tile.GetComponent<Renderer>().material.color;
            var letter = color.Equals(Color.green) ? 'G' : color.Equals(Color.red) ? 'R'
                : color.Equals(Color.yellow) ? 'Y' : color.Equals(Color.blue) ? 'B' : '.';
            letters[tile.TilePosition.y, tile.TilePosition.x] = letter;
        }

        var builder = new StringBuilder();
        for (int y = height - 1; y >= 0; y--)
        {
            for (int x = 0; x < width; x++)
            {
                builder.Append(letters[y, x]);
            }
            builder.Append('\n');
        }
        return builder.ToString();
    }
}
