/*
 * Animates an icon tied to one tile of one map chunk. It springs up from zero scale on Init and
 * shrinks away on Hide or HideDelay. When the shrink ends, EndAnimation clears that tile's
 * noDigIcon flag and destroys the object, so Init must run first to record the chunk and tile.
 */
using UnityEngine;

public class NoDigIcon : MonoBehaviour
{

	InfiniteWorld.Point chankPoint;

	Vector2 indexTile;

	public void Init(InfiniteWorld.Point chankPoint, Vector2 indexTile)
	{
		this.chankPoint = chankPoint;
		this.indexTile = indexTile;
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", .5f, "easetype", iTween.EaseType.spring));
	}

	public void StopHide()
	{
		// Stopping the ScaleTo tween cancels a pending shrink, so EndAnimation does not run and
		// the tile flag stays set.
		iTween.Stop(gameObject, "ScaleTo");
	}

	public void Hide()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", .3f, "easetype", iTween.EaseType.easeInOutExpo, "oncompletetarget", gameObject, "oncomplete", "EndAnimation"));
	}

	public void HideDelay()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "delay", 1f, "time", .3f, "easetype", iTween.EaseType.easeInOutExpo, "oncompletetarget", gameObject, "oncomplete", "EndAnimation"));
	}

	public void EndAnimation()
	{
		// The float tile coordinates are truncated to array indices.
		Singleton<InfiniteWorld.SampleInfiniteWorldGame>.Instance.TempMapStorage.GetMapAt(chankPoint).Tiles[(int)indexTile.x, (int)indexTile.y].noDigIcon = false;
		Destroy(gameObject);
	}
}
