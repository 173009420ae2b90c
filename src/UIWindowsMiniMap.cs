/*
 * Places a marker on a mini map from the camera position, scaling each axis by two thirds and then
 * dividing by delta.
 */
using UnityEngine;

public class UIWindowsMiniMap : MonoBehaviour
{
    public Transform point;
    public Transform camPosition;
    public float delta = 1.62f;

    public void OnEnable()
    {
        SetPointPosition(new Vector2(camPosition.position.x, camPosition.position.y));
    }

    public void SetPointPosition(Vector2 position)
    {
        // x minus x/3 is 2x/3, so with delta 1.62 a camera x of 4.86 puts the point at x 2.
        point.localPosition = new Vector3((position.x-(position.x/3))/delta, (position.y-(position.y/3))/delta, 0);
    }

    public void Update()
    {
    }

}
