/*
 * Row-major tile store: (x, y) maps to index y * width + x, so in a width-5 table (2, 3) is index
 * 17. Get asserts that a tile was set at that index.
 */
namespace JalnoRix.Test {

	using Common;

	public class TileTable {
		
		int height;
		readonly TestTile[] tiles;
		readonly int width;

		public TileTable(int width, int height) {
			this.width = width;
			this.height = height;

			tiles = new TestTile[width * height];
		}

		public TestTile Get(int x, int y) {
			int linearIndex = ComputeLinearIndex(x, y);
			Assertion.AssertNotNull(tiles[linearIndex]);

			return tiles[linearIndex];
		}

		public void Set(TestTile tile, int x, int y) {
			tiles[ComputeLinearIndex(x, y)] = tile;
		}

		int ComputeLinearIndex(int x, int y) {
			return y * width + x;
		}
	}
}
