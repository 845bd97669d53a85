namespace JalnoRix.Utils {

	/// <summary>
	/// A node of the tree that BinaryHeap keeps its values in.
	/// </summary>
	public class BhNode<T> {

		T nodeValue;
		BhNode<T> parent;
		BhNode<T> left;
		BhNode<T> right;

		public BhNode(T nodeValue) {
			Init(nodeValue);
		}

		public void Init(T nodeValue) {
			this.nodeValue = nodeValue;
			parent = null;
			left = null;
			right = null;
		}

		public T Value {
			get {
				return nodeValue;
			}
			set {
				nodeValue = value;
			}
		}

		public BhNode<T> Parent {
			get {
				return parent;
			}
		}

		public BhNode<T> Left {
			get {
				return left;
			}
		}

		public BhNode<T> Right {
			get {
				return right;
			}
		}

		public bool HasLeft() {
			return left != null;
		}

		public bool HasRight() {
			return right != null;
		}

		public bool IsRoot() {
			return parent == null;
		}

		public void AttachLeft(BhNode<T> child) {
			left = child;
			child.parent = this;
		}

		public void AttachRight(BhNode<T> child) {
			right = child;
			child.parent = this;
		}

		public void DetachFromParent() {
			if (parent == null) {
				return;
			}

			if (parent.left == this) {
				parent.left = null;
			} else {
				parent.right = null;
			}
			parent = null;
		}

		public void SwapValues(BhNode<T> other) {
			T temp = nodeValue;
			nodeValue = other.nodeValue;
			other.nodeValue = temp;
		}

		// the number of levels of this subtree, a leaf has 1
		public int Height() {
			int leftHeight = left == null ? 0 : left.Height();
			int rightHeight = right == null ? 0 : right.Height();
			return 1 + (leftHeight > rightHeight ? leftHeight : rightHeight);
		}

		// whether every level of this subtree is full
		public bool IsBalanced() {
			if (left == null || right == null) {
				return left == right;
			}

			return left.Height() == right.Height() && left.IsBalanced() && right.IsBalanced();
		}

		// the number of ancestors, the root has 0
		public int Depth() {
			int depth = 0;
			for (var node = parent; node != null; node = node.parent) {
				depth++;
			}
			return depth;
		}
	}
}
