/*
 * Base component for scene objects with overridable lifecycle hooks; Dispose destroys the
 * component, then its GameObject.
 */
using UnityEngine;

public class SceneObject :MonoBehaviour
{
    
    protected virtual void Awake()
    {
    }
	protected virtual void Start ()
    {
	}
	protected virtual void Update ()
    {
	}
    protected virtual void OnDestroy()
    {
    }
    public virtual void Dispose()
    {
            Destroy(this);
        Destroy(gameObject);
    }
    }
