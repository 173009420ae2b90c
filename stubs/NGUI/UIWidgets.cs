// Stand-in for NGUI (UIRect, UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIPanel): plain replacement, not the real plug-in.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	[SerializeField] protected float mAlpha = 1f;

	public virtual float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	public int width = 100;
	public int height = 100;
	public float aspectRatio = 1f;
	public UIDrawCall drawCall;

	public virtual Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	/// <summary>
	/// This is empty in this stub, so widgets keep their size. NGUI resizes them to their content.
	/// </summary>
	public virtual void MakePixelPerfect() { }

	public void Update() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			mText = value;
			EngineHost.Report("label " + EngineHost.PathOf(gameObject) + ": " + value);
		}
	}

	internal void Show(string shown) { mText = shown; }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	public UIAtlas atlas;

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value) return;
			mSpriteName = value;
			EngineHost.Report("sprite " + EngineHost.PathOf(gameObject) + ": " + value);
		}
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour { }

public class UIDrawCall
{
	public Material dynamicMaterial;
}

public class UIPanel : UIRect
{
	public Vector2 clipOffset;
}
