/*
 * A component whose Start and Update bodies are both empty.
 */
using UnityEngine;


public class airBall : MonoBehaviour
{

	void Start ()
	{
	}
	
	void Update () 
	{
	
	}
}
