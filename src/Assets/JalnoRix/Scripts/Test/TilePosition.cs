/*
 * A tile's grid coordinates as two public ints; ToString writes them as in "(3, 1)".
 */
using System;

namespace JalnoRix.Test {

	[Serializable]
	public struct TilePosition {

		public int x;
		public int y;

		public TilePosition(int x, int y) {
			this.x = x;
			this.y = y;
		}

		public override string ToString() {
			return "(" + x + ", " + y + ")";
		}
	}
}
