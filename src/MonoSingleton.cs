/*
 * Gives a MonoBehaviour type a single registered instance in Instance. Awake registers the first
 * instance and calls OnAwake; any later one logs an error and destroys its component. OnDestroy
 * clears Instance unless the instance was a rejected duplicate.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    private bool _isDuplicated;

    public static T Instance
    {
        get
        {
            if (null == _instance)
            {
                return null;
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (MonoSingleton<T>.Instance != null)
        {
            Debug.LogError("duplicate instance of singleton:" + typeof(T));
            _isDuplicated = true;
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
        }
        else
        {
            _instance = this as T;
            OnAwake();
        }
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        // Duplicates skip this step, so destroying one leaves the first instance registered;
        // overrides must call the base.
        if (!_isDuplicated)
        {
            _instance = null;
        }
    }
}
