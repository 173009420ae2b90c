using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    // The scene's object of type T, looked up on first use and again once it is destroyed.
    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<T>();
            return instance;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
