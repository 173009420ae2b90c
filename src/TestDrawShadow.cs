/*
 * Logs each single-bit Direction value at startup, shifting i through 1, 2, 4 … 128, and stops
 * when i reaches 256.
 */
using UnityEngine;

public class TestDrawShadow : MonoBehaviour {

    public enum Direction : byte
    {
        North = 1,
        NorthEast = 2,
        East = 4,
        SouthEast = 8,
        South = 16,
        SouthWest = 32,
        West = 64,
        NorthWest = 128
    }

	void Start () {
        for (int i = 1; i < 255; i <<= 1)
        {
            Debug.Log((TestDrawShadow.Direction)i);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
