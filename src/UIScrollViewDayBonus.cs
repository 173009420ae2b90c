/*
 * A scroll view whose MoveRelative places the content at a saved start plus the offset, instead of
 * adding the offset to the current position.
 */
using UnityEngine;

public class UIScrollViewDayBonus : UIScrollView
{
	public Vector3 tmp ;

	public void Start()
	{
		ResetStartPosition ();
	}


	public void ResetStartPosition()
	{
		// Every later MoveRelative is measured from this saved position.
		tmp = mTrans.localPosition;
	}


	override public void MoveRelative (Vector3 relative)
	{
        mTrans.localPosition =tmp+ relative;
        Vector2 co = mPanel.clipOffset;
        // The clip offset's y is set to the opposite of the offset, not moved by it.
        co.y =relative.y* -1f;
        mPanel.clipOffset = co;
        
        UpdateScrollbars(false);
	}

}
