/*
 * Arc weight between adjacent tiles: cost 10 when they share a row or column, 14 when they differ
 * on both axes, and reachable only while the destination tile's flag is set.
 */
using System;

namespace JalnoRix.Test {

	using AStar;

	public class TileLink : Link {

		TestTile dest;
		float distance;

		public TileLink(TestTile start, TestTile dest) {
			this.dest = dest;

			int changeInX = Math.Abs(dest.TilePosition.x - start.TilePosition.x);
			int changeInY = Math.Abs(dest.TilePosition.y - start.TilePosition.y);
		
			if (changeInX == 0 || changeInY == 0) {
				distance = 10f;
			} else {
				distance = 14f;
			}
		}

		public float GetDistance() {
			return distance;
		}

		public bool IsReachable() {
			return dest.Reachable();
		}
	}
}
