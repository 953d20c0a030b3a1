/*
 * Loads the scene at build index 1 as soon as this object starts.
 */
using UnityEngine;

public class SingletonHack : MonoBehaviour {
    public virtual void Start()
    {
        Application.LoadLevel(1);
    }
}
