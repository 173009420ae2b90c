/*
 * Swaps two sprites between a normal and a hover atlas. While hovered, it writes the shininess
 * field into both sprites' _Bright shader value every frame. target2 always copies target's atlas,
 * so the two change together.
 */
using UnityEngine;

public class ChangeMaterialOnClick : MonoBehaviour
{
    public UISprite target;
    public UISprite target2;


    public UIAtlas materialHov;
    public UIAtlas materialNormal;

    public float shininess;

    public Material mat;
    public Material mat2;

    public bool isHover;

    public void Start()
    {
        target.atlas = materialNormal;
        target2.atlas = materialNormal;
    }

    public void Update()
    {
        if (isHover)
        {
            // Nothing is written unless both sprites already have a draw call with a dynamic
            // material.
            if (target.drawCall != null && target.drawCall.dynamicMaterial != null && target2.drawCall != null && target2.drawCall.dynamicMaterial != null)
            {
                target.drawCall.dynamicMaterial.SetFloat("_Bright", shininess);
                target2.drawCall.dynamicMaterial.SetFloat("_Bright", shininess);
            }
        }
    }

    public void Hov()
    {
        target.atlas = materialHov;
        target2.atlas = target.atlas;

        isHover = true;
    }

    public void Out()
    {
        target.atlas = materialNormal;
        target2.atlas = target.atlas;

        isHover = false;
    }
}
