using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the one in the scene, or a new GameObject holding T when there is none.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // Unity null: a destroyed instance compares equal to null and is looked up again.
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
