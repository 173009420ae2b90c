/*
 * Builds one map value of type T for a given world quadrant.
 */
using UnityEngine;

namespace InfiniteWorld.Interfaces
{
	public interface IMapGenerator<T>
	{
		T CreateMap(Point worldQuadrant);
	}
}
