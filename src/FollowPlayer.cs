/*
 * Copies the player's position onto this object every frame while following is allowed.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour 
{
    GameObject player;
    [HideInInspector]
    public bool followPlayerAllowed = true;

	void Awake () 
	{
        player = GameObject.FindGameObjectWithTag(Tags.player);
	}
	
	void Update () 
	{
        if (followPlayerAllowed){
            transform.position = player.transform.position;
        }
	}
}
