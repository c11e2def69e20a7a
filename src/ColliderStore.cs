/*
 * Holds references to colliders and a point transform for other code to read.
 */
using UnityEngine;
using System.Collections.Generic;



public class ColliderStore : MonoBehaviour {
	
	public List<BoxCollider2D> dynamicColliderList;
    public Collider2D touchArea;
    public Transform point;
}
