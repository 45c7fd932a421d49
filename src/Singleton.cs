using UnityEngine;

/// <summary>
/// Base of the scene-wide managers. Instance is the scene's object of type T; when the scene holds
/// none, a new GameObject is made to hold one, so callers never get null.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
                if (_instance == null)
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }
}
