// Stand-in for the car-controller asset's MonoBehaviours: the members that RaceManager sets and reads,
// no driving physics.
using System.Collections.Generic;
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public bool canControl;					// the car may drive
	public bool mobileController;			// driven by the on-screen controls
	public WheelCollider FrontLeftWheelCollider;
	public float speed { get { return GetComponent<Rigidbody>().velocity.magnitude * 3.6f; } }	// km/h
}

public class RCCCarCamera : MonoBehaviour
{
	public Transform playerCar;				// the car the camera follows
}

public class RCCAIWaypointsContainer : MonoBehaviour
{
	public List<Transform> waypoints = new List<Transform>();	// the course in driving order
}
