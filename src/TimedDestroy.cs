/*
 * Destroys its GameObject timeDestroy seconds after Start, via Invoke by method name.
 */
using UnityEngine;

public class TimedDestroy : MonoBehaviour {
    public float timeDestroy;

	// Use this for initialization
	void Start () {
        Invoke("DestroyThis", timeDestroy);
	}
	

    void DestroyThis()
    {
        Destroy(this.gameObject);
    }
}
