/*
 * Singleton heuristic for tile A*: an eight-direction distance in which a diagonal step costs 14
 * and a straight step 10, matching TileLink's costs.
 */
using System;

namespace JalnoRix.Test {

	using AStar;

	public class TileHeuristicCostCalculator : HeuristicCostCalculator<TestTile> {

		static readonly TileHeuristicCostCalculator ONLY_INSTANCE = new TileHeuristicCostCalculator();

		TileHeuristicCostCalculator() {
		}

		public float ComputeCost(TestTile start, TestTile goal) {
			TilePosition startPosition = start.TilePosition;
			TilePosition goalPosition = goal.TilePosition;

			int changeInX = Math.Abs(startPosition.x - goalPosition.x);
			int changeInY = Math.Abs(startPosition.y - goalPosition.y);

			// Diagonal steps cover the smaller axis difference and straight steps cover the rest;
			// for example, (0,0) to (3,1) gives 14*1 + 10*2 = 34.
			if (changeInX > changeInY) {
				return 14 * changeInY + 10 * (changeInX - changeInY);
			}

			return 14 * changeInX + 10 * (changeInY - changeInX);
		}

		public static TileHeuristicCostCalculator GetInstance() {
			return ONLY_INSTANCE;
		}
	}
}
