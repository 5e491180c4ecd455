/*
 * Each frame, writes Mono heap usage and total allocated versus reserved memory, in KB with
 * percentages, to a UILabel on the same GameObject.
 */
using UnityEngine;
public class memorycheck : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		uint usedHeap = Profiler.GetMonoUsedSize();
		uint totalHeap = Profiler.GetMonoHeapSize();
		uint totalAlloc = Profiler.GetTotalAllocatedMemory();
		uint reservedAlloc = Profiler.GetTotalReservedMemory();
		
		// KB values use integer division and truncate, so 3,145,728 bytes shows as 3072. The
		// percentages are computed in double from the raw byte counts.
		var message = string.Format(
		"mono:{0}/{1} kb({2:f1}%)\n" +"total:{3}/{4} kb({5:f1}%)\n",
		usedHeap / 1024, totalHeap / 1024, 100.0d * usedHeap / totalHeap,
		totalAlloc / 1024, reservedAlloc / 1024, 100.0d * totalAlloc / reservedAlloc
		);
		gameObject.GetComponent<UILabel>().text = message;
	}
}
