using UnityEngine;

// The worm that the server spawns on a tile: a tap reports it to the server and removes it.
public class Worm : MonoBehaviour
{
    public void OnClickWorm()
    {
        Singleton<SocketScript>.Instance.TapWorm();
        Destroy(gameObject);
    }
}
