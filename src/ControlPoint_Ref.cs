/*
 * Exposes two Transform fields for the Inspector; Start and Update are empty.
 */
using UnityEngine;

public class ControlPoint_Ref : MonoBehaviour
{

	public Transform point1;
	public Transform point2;

	void Start()
	{

	}

	void Update()
	{

	}
}
