/*
 * Draws editor gizmos for its children as waypoints: a small wire sphere at each, lines between
 * consecutive ones, and a closing line back to the first.
 */
using UnityEngine;

public class Waypointer : MonoBehaviour {
    public bool drawGizmos;

    void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    private void OnDrawGizmos()
    {
        if (drawGizmos)
        {
            Transform prev = null, last = null;
            foreach (Transform child in transform)
            {
                if (last == null)
                    last = child;
                if (prev != null)
                    Gizmos.DrawLine(child.position, prev.position);

                Gizmos.DrawWireSphere(child.position, 0.1f);
                prev = child;
            }

            // last holds the first child, so this line closes the loop to the final one.
            if (last != null && prev != null) {
                Gizmos.DrawLine(last.position, prev.position);
            }
        }
    }
}
