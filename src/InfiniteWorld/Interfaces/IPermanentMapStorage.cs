/*
 * Loads and saves maps of type T, each keyed by its world quadrant.
 */
using UnityEngine;

namespace InfiniteWorld.Interfaces
{
	public interface IPermanentMapStorage<T>
	{
		T LoadMapAt(Point worldQuadrant);
		
		void SaveMapAt(T map, Point worldQuadrant);
	}
}
