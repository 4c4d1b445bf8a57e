/*
 * Component whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

public class PlayerCollision : MonoBehaviour
{
	private void Start()
	{
	}
	
	private void Update()
	{
	
	}
}
