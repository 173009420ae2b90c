/*
 * Holds textures, a label and brightness values: 1 at start, 1.3 at the end, 0.1 per click.
 */
using UnityEngine;

public class UITextureButtonBrightness : MonoBehaviour
{
    public UITexture[] objects;
    private bool isActiveAnimationClick = false;
    public UILabel lab;
    bool isHover = false;
    private float shininess = 1f;
    private float shininessEnd = 1.3f;
    private float shininessAddClick = 0.1f;
}
