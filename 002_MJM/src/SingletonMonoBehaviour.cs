/*
 * Gives a MonoBehaviour type T a lazily found single instance. Instance caches the first object of
 * type T found in the scene. The Awake helpers let each copy check whether it is that cached one,
 * and destroy itself or a given object if it is not. The cache is cleared on application quit.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour
        where T : MonoBehaviour {
    private static T m_instance;
    public static T Instance {
        get
        {
            // Unity's overloaded null check also treats a destroyed object as null, so after the
            // cached object is destroyed a new search runs.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
                if (m_instance == null)
                {
                    Debug.LogWarning(typeof(T) + " Error Not Instance");
                }
            }
            return m_instance;
               
        }
    }

    protected bool InstanceCheckOnAwake() {
        T tm = Instance;
        // まだ誰もインスタンスになっていなければ、自分自身を入れる
        if (tm == this) {
            return true;
        }
      
        Debug.Log(typeof(T) + " Double Launch InstanceCheckOnAwake");
        // Removes only this component; its GameObject stays in the scene.
        Destroy(this);
        return false;
    }

    protected bool InstanceObjectOnAwake(GameObject obj) {
        T tm = Instance;
        // まだ誰もインスタンスになっていなければ、自分自身を入れる
        if (tm == this) {
            return true;
        }
      
        Debug.Log(typeof(T) + " Double Launch InstanceObjectOnAwake");
        // Destroys the object passed in, such as the whole GameObject, rather than just this
        // component.
        Destroy(obj);
        return false;
    }

    /// <summary>
    /// Same lookup as Instance but logs no warning when nothing is found.
    /// </summary>
    protected static T InstanceNoLog {
        get {
            if (m_instance == null) {
                m_instance = (T)GameObject.FindObjectOfType(typeof(T));
            }
            return m_instance;
        }
    }

    //OnApplicationQuitは特殊らしい。
    private void OnApplicationQuit() {
        m_instance = null;
    }
}
