/*
 * Builds a grid of tile objects from a prefab and registers each tile as an A* node with arcs to
 * up to eight neighbors. When Go is pressed, it searches from the start tile to the target tile
 * and colors the result. Start must run CreateTiles before PrepareAStar, because the graph setup
 * reads tiles from the table. The start tile is green, the target red, blocked tiles blue and path
 * tiles yellow.
 */
using UnityEngine;
using JalnoRix.AStar;
using JalnoRix.Test;

public class TileGrid : MonoBehaviour {
	
	[SerializeField]
	GameObject tilePrefab;
	[SerializeField]
	float tileSize;
	[SerializeField]
	int gridWidth;
	[SerializeField]
	int gridHeight;
	[SerializeField]
	int startX;
	[SerializeField]
	int startY;
	[SerializeField]
	int targetX;
	[SerializeField]
	int targetY;
	[SerializeField]
	TilePosition[] unreachableTiles;

	TileTable table;
	readonly AStarResolution<TestTile> resolution = new AStarResolution<TestTile>();
	AStar<TestTile> star;
	AStarPath<TestTile> path;


	void Start() {
		CreateTiles();
		PrepareAStar();
		path = new AStarPath<TestTile>();
	}

	void OnGUI() {
		GUILayout.BeginVertical();

		if (GUILayout.Button("Go")) {
			PerformAStar();
		}

		GUILayout.EndVertical();
	}

	void PerformAStar() {
		NodeHandle<TestTile> start = table.Get(startX, startY).Handle;

		TestTile goalTile = table.Get(targetX, targetY);
		NodeHandle<TestTile> goal = goalTile.Handle;

		// No reachability is passed; blocked tiles are avoided through TileLink.IsReachable
		// instead.
		star.ResolvePath(path, start, goal, TileHeuristicCostCalculator.GetInstance());
		PaintPath(path);
	}

	void PaintPath(AStarPath<TestTile> resolvedPath) {
		if (resolvedPath.Reachable) {
			// The path excludes the start tile, which stays green; it includes the target, so the
			// target is repainted red after the loop.
			resolvedPath.RestartPath();
			while (resolvedPath.HasMorePath()) {
				TestTile visitedTile = resolvedPath.NextPath();
				SetColor(visitedTile.gameObject, Color.yellow);
			}
			var goalTile = table.Get(targetX, targetY);
			SetColor(goalTile.gameObject, Color.red);
		} else {
			Debug.Log("Goal unreachable");
		}
	}

	void CreateTiles() {
		table = new TileTable(gridWidth, gridHeight);

		float gridWidth2D = tileSize * gridWidth * 0.5f;
		float gridHeight2D = tileSize * gridHeight * 0.5f;

		Vector3 offset = new Vector3();
		// Centers the grid on this object: with 4 tiles of size 1, offset.x is -2 + 0.5 = -1.5,
		// giving tile x positions -1.5, -0.5, 0.5 and 1.5.
		offset.x = -gridWidth2D + tileSize * 0.5f;
		offset.y = -gridHeight2D + tileSize * 0.5f;

		Vector3 tilePosition = new Vector3();
		var tilesParent = transform;
		
		for (int i = 0; i < gridWidth; i++) {
			for (int j = 0; j < gridHeight; j++) {
				tilePosition.x = offset.x + i * tileSize;
				tilePosition.y = offset.y + j * tileSize;

				var tileObject = Instantiate(tilePrefab, tilePosition, Quaternion.identity);
				ColorTile(tileObject, i, j);
				tileObject.name = "Tile(" + i + ", " + j + ")";

				// The prefab must carry a TestTile component; the table stores it at column i, row
				// j.
				var tile = tileObject.GetComponent<TestTile>();
				table.Set(tile, i, j);

				tileObject.transform.parent = tilesParent;
			}
		}
	}

	void ColorTile(GameObject tileObject, int x, int y) {
		if (x == startX && y == startY) {
			SetColor(tileObject, Color.green);
		}

		if (x == targetX && y == targetY) {
			SetColor(tileObject, Color.red);
		}
	}

	void SetColor(GameObject tileObject, Color color) {
		var renderers = tileObject.GetComponentsInChildren<Renderer>();
		foreach (var renderer in renderers) {
			renderer.material.color = color;
		}
	}

	/// <summary>
	/// Every tile is added and given its handle in the first pass, before any arcs are made,
	/// because AddNeighbor uses the neighbor's Handle.
	/// </summary>
	void PrepareAStar() {
		star = new AStar<TestTile>();

		// add tiles to star graph
		for (var x = 0; x < gridWidth; x++) {
			for (var y = 0; y < gridHeight; y++) {
				Debug.Log("Preparing " + x + ", " + y);
				var tile = table.Get(x, y);
				var nodeHandle = star.Add(tile);
				tile.Init(nodeHandle, new TilePosition(x, y));
			}
		}

		// add tile links to star graph
		for (var x = 0; x < gridWidth; x++) {
			for (var y = 0; y < gridHeight; y++) {
				PrepareNeighbors(x, y);
			}
		}

		// Blocked tiles are marked after the arcs exist; arcs into them stay in the graph and are
		// skipped at search time because TileLink asks the destination tile.
		foreach (var unreachableTilePosition in unreachableTiles) {
			var unreachableTile = table.Get(unreachableTilePosition.x, unreachableTilePosition.y);
			unreachableTile.SetReachable(false);
			SetColor(unreachableTile.gameObject, Color.blue);
		}
	}

	/// <summary>
	/// AddNeighbor drops positions outside the grid, so a corner tile gets 3 arcs, an edge tile 5
	/// and an inner tile 8. Each adjacent pair is visited from both sides, giving one arc in each
	/// direction.
	/// </summary>
	void PrepareNeighbors(int x, int y) {
		var tile = table.Get(x, y);
		var neighborPosition = new TilePosition();

		// north west
		neighborPosition.x = x - 1;
		neighborPosition.y = y + 1;
		AddNeighbor(tile, neighborPosition);

		// north
		neighborPosition.x = x;
		neighborPosition.y = y + 1;
		AddNeighbor(tile, neighborPosition);

		// north east
		neighborPosition.x = x + 1;
		neighborPosition.y = y + 1;
		AddNeighbor(tile, neighborPosition);

		// west
		neighborPosition.x = x - 1;
		neighborPosition.y = y;
		AddNeighbor(tile, neighborPosition);

		// east
		neighborPosition.x = x + 1;
		neighborPosition.y = y;
		AddNeighbor(tile, neighborPosition);

		// south west
		neighborPosition.x = x - 1;
		neighborPosition.y = y - 1;
		AddNeighbor(tile, neighborPosition);

		// south
		neighborPosition.x = x;
		neighborPosition.y = y - 1;
		AddNeighbor(tile, neighborPosition);

		// south east
		neighborPosition.x = x + 1;
		neighborPosition.y = y - 1;
		AddNeighbor(tile, neighborPosition);
	}

	void AddNeighbor(TestTile tile, TilePosition neighborPosition) {
		if (neighborPosition.x < 0 || neighborPosition.x >= gridWidth) {
			return;
		}

		if (neighborPosition.y < 0 || neighborPosition.y >= gridHeight) {
			return;
		}

		var neighbor = table.Get(neighborPosition.x, neighborPosition.y);
		// The link cost is 10 or 14, computed by TileLink from the two tiles' positions.
		tile.Handle.AddPath(neighbor.Handle, new TileLink(tile, neighbor));
	}
}
