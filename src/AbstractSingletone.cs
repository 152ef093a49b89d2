/*
 * Keeps one registered component per type T: Instance falls back to searching the scene,
 * CreateInstance adds the component and marks the type as created, and OnDestroy clears that mark
 * when the registered instance goes away.
 */
using UnityEngine;

public abstract class AbstractSingletone<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Static fields of a generic class exist separately for each T, so each singleton type has its
    /// own flag and instance.
    /// </summary>
    private static bool inited = false;
    protected static T s_Instance;

    public static T Instance {
        get {
            if( s_Instance == null ) {
                s_Instance = FindObjectOfType( typeof(T) ) as T;
            }
            return s_Instance;
        }
    }
    
    public static void CreateInstance( GameObject gameObject = null ) {
        if( gameObject == null ) {
            gameObject = new GameObject(typeof(T).Name);
            DontDestroyOnLoad( gameObject );
        }

        gameObject.AddComponent( typeof(T) );
        // This is set after AddComponent, so the new component's Awake, which runs during
        // AddComponent on an active object, still sees false and registers itself.
        inited = true;
    }
    
    protected virtual void Awake() {
        if( inited ) {
            // Once the flag is set, any later copy destroys its whole GameObject, not just this
            // component.
            Destroy( gameObject );
        } else {
            s_Instance = this as T;
            OnInstanceAwake();
        }
    }

    protected virtual void OnInstanceAwake () { }

    protected virtual void OnDestroy() {
        if( s_Instance == this ) {
            inited = false;
            OnDestroyInstance();
        }
    }

    protected virtual void OnDestroyInstance () { }
}
