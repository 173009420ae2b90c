/*
 * Brightens a set of sprites on hover and click by tweening a shader float with iTween. On hover
 * the sprites switch to the bright atlas and the value tweens from 1 to 1.3. Leaving tweens it
 * back to 1, then clears isHover through EndAnimation. A click tweens it up by 0.1 from the
 * current value. ChangeShininess receives every tween step but writes it only while isHover is
 * set.
 */
using System.Collections;
using UnityEngine;

public class ButtonBrightness : MonoBehaviour
{
    public UISprite[] objects;

    private UIAtlas materialNormal;
    private UIAtlas materialHover;

    private bool atlasToNormal;
    private bool isHover = false;

    private float shininess = 1f;
    private float shininessEnd = 1.3f;
    private float shininessAddClick = 0.1f;

    public void Start()
    {
        materialNormal	= GUIManager.Instance.atlasNormal;
        materialHover	= GUIManager.Instance.atlasBrightness;
    }

    void Update()
    {
    }

    private void OnHover(bool isOver)
    {
        if (isOver)
            Hov();
        else
            OverAnimation();
    }

    void OnClick()
    {
        Hashtable hOver = new Hashtable();
        hOver.Add("from", shininess);
        hOver.Add("to", shininess + shininessAddClick);
        hOver.Add("onupdate", "ChangeShininess");
        hOver.Add("ignoretimescale", true);
        hOver.Add("time", 0.2f);
        iTween.ValueTo(gameObject, hOver);
    }

    public void Hov()
    {
        // Skips restarting while already at full brightness. After a click leaves the value at
        // 1.4, this check passes again.
        if (!Mathf.Approximately(shininess, shininessEnd))
        {
            foreach (var sprite in objects)
                sprite.atlas = materialHover;
			isHover = true;
            HoverAnimation();
        }
    }

    public void EndAnimation()
    {
		isHover = false;
    }

    public void HoverAnimation()
    {
        Hashtable hOver = new Hashtable();
        hOver.Add("from", 1f);
        hOver.Add("to", shininessEnd);
        hOver.Add("onupdate", "ChangeShininess");
        hOver.Add("ignoretimescale", true);
        hOver.Add("time", 0.2f);
        iTween.ValueTo(gameObject, hOver);
    }

    public void OverAnimation()
    {
        Hashtable hOver = new Hashtable();
        hOver.Add("from", shininessEnd);
        hOver.Add("to", 1f);
        hOver.Add("onupdate", "ChangeShininess");
        hOver.Add("ignoretimescale", true);
        hOver.Add("time", 0.2f);
        hOver.Add("oncompletetarget", gameObject);
        hOver.Add("oncomplete", "EndAnimation");
        iTween.ValueTo(gameObject, hOver);
    }

    /// <summary>
    /// Called by name through iTween's onupdate. Sprites that have no draw call or dynamic material
    /// yet are skipped.
    /// </summary>
    private void ChangeShininess(float i)
    {
		if (isHover){
			shininess = i;
			foreach (var sprite in objects)
			    if (sprite.drawCall != null && sprite.drawCall.dynamicMaterial != null)
			        sprite.drawCall.dynamicMaterial.SetFloat("_Bright", shininess);
		}
    }
}
