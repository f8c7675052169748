/*
 * Tags a goal collider with the side it belongs to.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
    public TeamSide Team;
}
