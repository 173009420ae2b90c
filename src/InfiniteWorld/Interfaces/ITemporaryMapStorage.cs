/*
 * Declares an in-memory map store keyed by world quadrant, with a settable generator, a permanent
 * store and a capacity, plus get, preload, unload, visible-map and save-all operations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace InfiniteWorld.Interfaces
{
	public interface ITemporaryMapStorage<T>
	{
		IMapGenerator<T> MapGenerator
		{
			get; set;
		}
		
		IPermanentMapStorage<T> PermanentMapStorage
		{
			get; set;
		}
		
		/// <summary>
		/// The interface only holds this limit and does not enforce it.
		/// </summary>
		int MaxMapsInMemory
		{
			get; set;
		}
		
		IEnumerable<Point> QuadrantsCurrentlyInMemory
		{
			get;
		}
		
		T GetMapAt (Point worldQuadrant);
		
		void PreloadMapAt (Point worldQuadrant);
		
		void UnloadMapAt (Point worldQuadrant);
		
		IEnumerable<T> GetVisibleMaps (Rect viewPort, bool show);
		
		void SaveAllToPermanentStorage ();
	}
}
