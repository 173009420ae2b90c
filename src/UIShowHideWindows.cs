/*
 * Shows and hides a window with named iTween events. Show plays "Show" the first time and "Show2"
 * after a completed hide. Only CallbackComplateHide deactivates the object and marks it as hidden.
 */
using UnityEngine;

public class UIShowHideWindows : MonoBehaviour
{
    private bool _isHide;

	public void Show ()
    {
        this.gameObject.SetActive(true);
        if (!_isHide)
        {
            iTweenEvent.GetEvent(gameObject, "Show").Play();
        }
        else
        {
            iTweenEvent.GetEvent(gameObject, "Show2").Play();   
        }
        _isHide = false;
	}

    public void Hide()
    {
        // Hide only starts the tween; the object stays active until CallbackComplateHide runs.
        iTweenEvent.GetEvent(gameObject, "Hide").Play();       
    }

    public void CallbackComplateHide()
    {
        this.gameObject.SetActive(false);
        _isHide = true;
    }
}
