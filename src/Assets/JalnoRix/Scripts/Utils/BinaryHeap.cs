/*
 * Priority heap kept as a linked binary tree: the value that LesserThan ranks lowest sits at the
 * root. Push attaches a node where a walk over subtree heights leads and bubbles its value up. Pop
 * moves a leaf's value into the root, detaches that leaf and bubbles down. Values move by
 * SwapValues while nodes stay in place, and detached nodes go to BhNodePool for reuse by later
 * pushes. Fix and FixWhere restore order after an element's key changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using Common;

namespace JalnoRix.Utils {

	/// <summary>
	/// Request reinitializes a pooled node with the new value, or allocates a new one when the
	/// stack is empty or TryPop fails.
	/// </summary>
	class BhNodePool<T> {
		readonly ConcurrentStack<BhNode<T>> inactiveStack;

		public BhNodePool() {
			inactiveStack = new ConcurrentStack<BhNode<T>>();
		}

		public BhNode<T> Request(T nodeValue) {
			if (inactiveStack.Count > 0) {
				BhNode<T> instance;
				if (inactiveStack.TryPop(out instance)) {
					instance.Init(nodeValue);
					return instance;
				}
			}

			return new BhNode<T>(nodeValue);
		}

		public void Recycle(BhNode<T> instance) {
			inactiveStack.Push(instance);
		}
	}

	public class BinaryHeap<T> {

		readonly BinaryHeapComparator<T> comparator;

		BhNode<T> root;
		readonly BhNodePool<T> nodePool;
		/// <summary>
		/// Created on the first BreadthFirstTraversal call and reused afterward.
		/// </summary>
		Queue<BhNode<T>> traversalQueue;

		public BinaryHeap(BinaryHeapComparator<T> comparator) {
			this.comparator = comparator;
			root = null;
			nodePool = new BhNodePool<T>();
		}

		public void Push(T element) {
			BhNode<T> newNode = nodePool.Request(element);

			if (root == null) {
				root = newNode;
			} else {
				BhNode<T> insertTarget = ResolveNodeForAdding();
				// The chosen node must have a free child slot; the left slot is filled first.
				Assertion.Assert(!insertTarget.HasLeft() || !insertTarget.HasRight());

				if (!insertTarget.HasLeft()) {
					insertTarget.AttachLeft(newNode);
				} else {
					insertTarget.AttachRight(newNode);
				}

				BubbleUpNode(newNode);
			}
		}

		/// <summary>
		/// Visits values level by level from the root, queuing the lesser of two siblings first;
		/// returning true from visitor stops the walk at once.
		/// </summary>
		public void BreadthFirstTraversal(Func<T, bool> visitor) {
			if (IsEmpty()) {
				return;
			}

			if (traversalQueue == null) {
				traversalQueue = new Queue<BhNode<T>>();
			}

			traversalQueue.Clear();
			traversalQueue.Enqueue(root);

			while (traversalQueue.Count > 0) {
				BhNode<T> node = traversalQueue.Dequeue();
				Assertion.AssertNotNull(node);

				if (visitor(node.Value)) {
					return;
				}

				if (node.HasLeft() && node.HasRight()) {
					T leftValue = node.Left.Value;
					T rightValue = node.Right.Value;

					if (comparator.LesserThan(leftValue, rightValue)) {
						traversalQueue.Enqueue(node.Left);
						traversalQueue.Enqueue(node.Right);
					} else {
						traversalQueue.Enqueue(node.Right);
						traversalQueue.Enqueue(node.Left);
					}
				} else {
					if (node.HasLeft()) {
						traversalQueue.Enqueue(node.Left);
					}

					if (node.HasRight()) {
						traversalQueue.Enqueue(node.Right);
					}
				}
			}
		}

		/// <summary>
		/// Descends while the node has both children: into the shorter subtree, or on equal heights
		/// into the right one if it is not balanced and otherwise the left. Stops at the first node
		/// with a free slot.
		/// </summary>
		BhNode<T> ResolveNodeForAdding() {
			BhNode<T> target = root;

			while (target.HasLeft() && target.HasRight()) {
				var leftDepth = target.Left.Height();
				var rightDepth = target.Right.Height();

				if (leftDepth < rightDepth) {
					target = target.Left;

				} else if (leftDepth == rightDepth) {
					if (!target.Right.IsBalanced()) {
						target = target.Right;
					} else {
						target = target.Left;
					}

				} else {
					target = target.Right;
				}
			}
			return target;
		}

		/// <summary>
		/// Swaps values upward while the value is lesser than its parent's; stops at the root or at
		/// the first parent it is not lesser than.
		/// </summary>
		void BubbleUpNode(BhNode<T> node) {
			BhNode<T> currentNode = node;

			while (true) {
				if (currentNode.IsRoot()) {
					return;
				}

				BhNode<T> parent = currentNode.Parent;

				if (comparator.LesserThan(currentNode.Value, parent.Value)) {
					currentNode.SwapValues(parent);
					currentNode = parent;
				} else {
					return;
				}
			}
		}

		public bool IsEmpty() {
			return root == null;
		}

		/// <summary>
		/// An empty heap returns default(T), which matches a stored default value; use IsEmpty to
		/// tell the two apart.
		/// </summary>
		public T RootValue {
			get {
				if (root == null) {
					return default(T);
				} else {
					return root.Value;
				}
			}
		}

		public T Pop() {
			if (root == null) {
				return default(T);
			}

			T result = RootValue;

			// When the heap has a single node, the root is dropped without going to the pool.
			if (!root.HasLeft() && !root.HasRight()) {
				root = null;
				return result;
			}

			// The replacement is a leaf, so moving its value to the root and detaching it keeps
			// every other node in place.
			BhNode<T> replacement = ResolveRootNodeReplacement();
			root.SwapValues(replacement);
			replacement.DetachFromParent();
			nodePool.Recycle(replacement);

			BubbleDownNode(root);

			return result;
		}

		/// <summary>
		/// Moves the value toward its lesser child while that child is lesser; with two equal
		/// children the left wins, since Right is chosen only when strictly lesser.
		/// </summary>
		void BubbleDownNode(BhNode<T> node) {
			BhNode<T> currentNode = node;

			while (true) {
				if (!currentNode.HasLeft() && !currentNode.HasRight()) {
					return;
				}

				BhNode<T> lesserChild = ResolveLesserChild(currentNode);
				if (comparator.LesserThan(lesserChild.Value, currentNode.Value)) {
					currentNode.SwapValues(lesserChild);
					currentNode = lesserChild;
				} else {
					return;
				}
			}
		}

		BhNode<T> ResolveLesserChild(BhNode<T> node) {
			Assertion.Assert(node.HasLeft() || node.HasRight());

			if (!node.HasLeft()) {
				return node.Right;
			}

			if (!node.HasRight()) {
				return node.Left;
			}

			BhNode<T> lesserChild = node.Left;

			if (comparator.LesserThan(node.Right.Value, lesserChild.Value)) {
				lesserChild = node.Right;
			}

			return lesserChild;
		}

		/// <summary>
		/// Descends to a leaf: with one child it follows that child; with two it takes the taller
		/// subtree, or on equal heights the right one if it is balanced and otherwise the left.
		/// </summary>
		public BhNode<T> ResolveRootNodeReplacement() {
			BhNode<T> target = root;

			while (target.HasLeft() || target.HasRight()) {
				if (!target.HasLeft()) {
					target = target.Right;
				} else if (!target.HasRight()) {
					target = target.Left;
				} else {
					var leftDepth = target.Left.Height();
					var rightDepth = target.Right.Height();

					if (leftDepth > rightDepth) {
						target = target.Left;
					} else if (leftDepth == rightDepth) {
						if (target.Right.IsBalanced()) {
							target = target.Right;
						} else {
							target = target.Left;
						}
					} else {
						target = target.Right;
					}
				}
			}
			return target;
		}

		/// <summary>
		/// Pops one element at a time, so every node except the last root goes back to the pool.
		/// </summary>
		public void Clear() {
			while (!IsEmpty()) {
				Pop();
			}
		}

		/// <summary>
		/// Searches the whole tree for this exact instance, stores it back, then moves it down and
		/// up so it settles whether its key rose or fell. An absent element changes nothing.
		/// </summary>
		public void Fix(T element) {
			if (IsEmpty()) {
				return;
			}

			var elementNode = FindNode(root, element);
			if (elementNode != null) {
				elementNode.Value = element;
				BubbleDownNode(elementNode);
				BubbleUpNode(elementNode);
			}
		}

		/// <summary>
		/// Walks every node in pre-order and re-sorts each one whose value matches the predicate.
		/// </summary>
		public void FixWhere(Func<T, bool> predicate) {
			if (!IsEmpty()) {
				FixWhere(predicate, root);
			}
		}

		void FixWhere(Func<T, bool> predicate, BhNode<T> node) {
			// when we fix one node, it might move to somewhere else down or up the heap
			// hopefully, we will come across that node when traversing the rest of the tree
			if (predicate(node.Value)) {
				BubbleDownNode(node);
				BubbleUpNode(node);
			}

			if (node.HasLeft()) {
				FixWhere(predicate, node.Left);
			}

			if (node.HasRight()) {
				FixWhere(predicate, node.Right);
			}
		}

		/// <summary>
		/// Depth-first, left before right, matching by IsSameInstance rather than by order; returns
		/// null when no node holds the element.
		/// </summary>
		BhNode<T> FindNode(BhNode<T> node, T element) {
			if (comparator.IsSameInstance(node.Value, element)) {
				return node;
			}

			if (node.HasLeft()) {
				var leftNode = FindNode(node.Left, element);
				if (leftNode != null) {
					return leftNode;
				}
			}

			if (node.HasRight()) {
				var rightNode = FindNode(node.Right, element);
				if (rightNode != null) {
					return rightNode;
				}
			}
			return null;
		}

		public override string ToString() {
			if (IsEmpty()) {
				return "()";
			} else {
				var builder = new StringBuilder();
				Report(root, builder);
				return builder.ToString();
			}
		}

		/// <summary>
		/// Writes each value on its own line, then its children indented by two spaces per level of
		/// depth; when a node has only one child, the missing side prints as ().
		/// </summary>
		void Report(BhNode<T> node, StringBuilder builder) {
			builder.Append(node.Value).Append('\n');

			if (!node.HasLeft() && !node.HasRight()) {
				return;
			}

			var padCount = node.Depth() + 1;

			for (var index = 0; index < padCount; index++) {
				builder.Append(' ').Append(' ');
			}

			if (node.HasLeft()) {
				Report(node.Left, builder);
			} else {
				builder.Append("()\n");
			}

			for (var index = 0; index < padCount; index++) {
				builder.Append(' ').Append(' ');
			}

			if (node.HasRight()) {
				Report(node.Right, builder);
			} else {
				builder.Append("()\n");
			}
		}
	}
}
