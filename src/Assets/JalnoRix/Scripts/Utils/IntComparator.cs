/*
 * Orders ints ascending for a binary heap through one shared instance from GetInstance; equal ints
 * count as the same instance.
 */
namespace JalnoRix.Utils {

	public class IntComparator : BinaryHeapComparator<int> {

		static readonly IntComparator ONLY_INSTANCE = new IntComparator();

		IntComparator() {
		}

		public bool LesserThan(int a, int b) {
			return a < b;
		}

		public bool IsSameInstance(int a, int b) {
			return a == b;
		}

		public static IntComparator GetInstance() {
			return ONLY_INSTANCE;
		}
	}
}
