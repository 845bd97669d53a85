/*
 * Exercises BinaryHeap by pushing 31 random integers from 1 to 100, then popping until empty,
 * logging the tree after every step.
 */
using UnityEngine;
using JalnoRix.Utils;
using JalnoRix.Graph;

public class Test : MonoBehaviour {

	void Start() {
		var binaryHeap = new BinaryHeap<int>(IntComparator.GetInstance());
		for (int i = 0; i < 31; i++) {
			binaryHeap.Push(Random.Range(1, 101));
			Debug.Log(binaryHeap.ToString());
		}

		while (!binaryHeap.IsEmpty()) {
			binaryHeap.Pop();
			Debug.Log(binaryHeap.ToString());
		}
	}
}
