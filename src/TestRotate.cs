/*
 * Each frame, sets the sprite's Z rotation to angle about a pivot given as an offset in the
 * sprite's own rotated frame, moving the sprite so that the pivot's world position stays fixed. It
 * logs that point and draws the rotated up direction from it.
 */
using UnityEngine;

public class TestRotate : MonoBehaviour {

    public tk2dSprite sprite;

    public float angle;

    public Vector3 Pivot;

    public bool RotateX;
    public bool RotateY = true;
    public bool RotateZ;

    public bool DebugInfo = true;


	// Update is called once per frame
	void Update () {
        Vector3 center = sprite.transform.position + sprite.transform.rotation * Pivot;
        Debug.Log(center.x + "  " + center.y);
        // The order matters: the old rotation turns the pivot into a world point first. With pivot
        // (1,0,0) at the origin and no rotation, the position becomes (1,0,0); after a 90° turn it
        // is (1,-1,0), and the pivot is still at (1,0,0).
        sprite.transform.position += sprite.transform.rotation * Pivot;
        sprite.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        sprite.transform.position -= sprite.transform.rotation * Pivot;
        Debug.DrawRay(center, sprite.transform.rotation * Vector3.up, Color.green);
	}

    /// <summary>
    /// Same three steps as Update for any sprite; the logged center is the pivot's world point,
    /// which stays where it was.
    /// </summary>
    public void RotateZAroundPivot(tk2dSprite sprite, Vector3 pivot, float angle, bool debugInfo)
    {
        sprite.transform.position += sprite.transform.rotation * pivot;
        sprite.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        sprite.transform.position -= sprite.transform.rotation * pivot;
        Debug.Log("Center " + (sprite.transform.position + sprite.transform.rotation * pivot));
        if (debugInfo)
            Debug.DrawRay(sprite.transform.position + sprite.transform.rotation * pivot, sprite.transform.rotation * Vector3.up, Color.green);
    }
}
