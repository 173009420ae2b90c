/*
 * Pairs a Texture2D image with a numeric user ID.
 */
using UnityEngine;

public class VKFriedImage
{
    public Texture2D Img;
    public long VKUserId;
}
