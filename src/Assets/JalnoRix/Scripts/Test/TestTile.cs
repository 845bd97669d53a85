/*
 * A grid tile component. Init sets its graph handle and grid position after the tile is added to
 * the A* graph, and TileLink reads its reachable flag to decide whether arcs into this tile can be
 * taken.
 */
using UnityEngine;
using JalnoRix.AStar;
using JalnoRix.Test;

public class TestTile : MonoBehaviour {

	[SerializeField]
	bool reachable = true;

	NodeHandle<TestTile> nodeHandle;
	TilePosition tilePosition;

	public void Init(NodeHandle<TestTile> nodeHandle, TilePosition tilePosition) {
		this.nodeHandle = nodeHandle;
		this.tilePosition = tilePosition;
	}

	public bool Reachable() {
		return reachable;
	}

	public void SetReachable(bool reachable) {
		this.reachable = reachable;
	}

	public NodeHandle<TestTile> Handle {
		get {
			return nodeHandle;
		}
	}

	public TilePosition TilePosition {
		get {
			return tilePosition;
		}
	}

	public override string ToString() {
		return tilePosition.ToString();
	}
}
