/*
 * Switches on one shadow object, picked by its index in shadows.
 */
using UnityEngine;

public class ShadowOnOff : MonoBehaviour
{
    public GameObject[] shadows;
    public void Visible(int id)
    {
        shadows[id].SetActive(true);
    }
}
