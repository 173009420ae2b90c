/*
 * On platforms other than iPhone and Android, hides the system cursor and draws the PointerCursor
 * texture at the mouse on each GUI pass instead.
 */
using UnityEngine;

public class CustomCursor : MonoBehaviour
{
	public Camera cam;
	private Texture2D cursorImage;
	public Texture2D PointerCursor;
	public Texture2D ClickCursor;
	public Texture2D ClickedCursor;
	public Texture2D TextCursor;
	public Texture2D MoveCursor;
	public Texture2D MovingCursor;
	public Texture2D RotateCursor;
	private GameObject Seleccion;
	private bool Dragging;
	public Vector2 delta;

	private void Start()
	{
		if ((Application.platform != RuntimePlatform.IPhonePlayer) &&
		    (Application.platform != RuntimePlatform.Android))
		{
			Cursor.visible = false;
			cursorImage = PointerCursor;
		}
	}

	private void OnGUI()
	{
		if ((Application.platform != RuntimePlatform.IPhonePlayer) &&
		    (Application.platform != RuntimePlatform.Android))
		{
			Seleccion = null;
			var mousePosition = Input.mousePosition;
			// GUI coordinates grow downward, so the mouse y is flipped against Screen.height. The
			// rect is shifted up and left by the image size, then by delta. A 32x32 image with the
			// mouse at (100, 700) on a 768-pixel-high screen and zero delta lands at (68, 36).
			var position = new Rect(mousePosition.x - cursorImage.width + delta.x,
				Screen.height - mousePosition.y - cursorImage.height + delta.y, cursorImage.width,
				cursorImage.height);
			GUI.Label(position, cursorImage);
		}
	}

	private void Update()
	{
		if ((Application.platform != RuntimePlatform.IPhonePlayer) &&
		    (Application.platform != RuntimePlatform.Android))
		{
		}
	}
}
