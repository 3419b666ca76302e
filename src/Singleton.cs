/*
 * Gives a subclass a static Instance that is searched for in the scene on first access and cached;
 * if none exists it returns null and searches again on the next access.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected Singleton()
    {
    }
}
