/*
 * Gives each subclass a static Instance that searches the scene with FindObjectOfType on every
 * read and returns null when no object exists. Awake records the component as the instance. When
 * DontDes is set, the first object is kept across scene loads and any later one found in Awake is
 * destroyed. Subclasses override Awake and must call base.Awake, and any DontDes value has to be
 * in place before that call.
 */
using UnityEngine;
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public bool DontDes;
    static T instance;
    public static T Instance
    {
        get
        {
            // Every read rescans the scene and overwrites the cached field, so Instance reflects
            // whatever object is present at that moment.
            instance = FindObjectOfType(typeof(T)) as T;
            if (instance == null)
            {
                return null;
            }
            else
            {
                return instance;
            }
        }
    }
    /// <summary>
    /// 一定要调到，继承类的前面
    /// </summary>
    public virtual void Awake()
    {

        // DontDes comes from the inspector or from a subclass that sets it before calling
        // base.Awake, as OnShowMsg does.
        if (DontDes)
        {
            if (instance == null)
            {
                instance = GetComponent<T>();
                gameObject.name = instance.name;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // A duplicate is destroyed only when the static field already holds a living
                // instance.
                Destroy(gameObject);
            }
        }
        else
        {
            // Without DontDes, the newest object to wake simply replaces the stored instance.
            instance = GetComponent<T>();
            gameObject.name = instance.name;
        }
    }
}
