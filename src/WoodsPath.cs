/*
 * Raises OnPathEnter with itself when a Player-tagged collider enters its trigger. pathTarget and
 * pathLetter are not read here.
 */
using UnityEngine;

public class WoodsPath : MonoBehaviour {

	public event PathEvent OnPathEnter = delegate (WoodsPath path) { return; };
	public delegate void PathEvent (WoodsPath path);

	public Transform pathTarget;
	public string pathLetter = string.Empty;

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
            OnPathEnter(this);
    }
}
