using UnityEngine;

// Progress of one car in the race, kept by the RaceManager to work out the race positions
public class Car
{
	public int currentLap;					// laps completed, from 0
	public int lastWaypoint;				// index of the last waypoint crossed
	public int nextWaypoint;				// index of the waypoint ahead
	public float distanceToNextWayPoint;
	public int lapwaydist;					// lap, waypoint and distance in one number to sort the cars by
	public string name;
	public GameObject carGameObject;

	public string tag { get { return carGameObject.tag; } }	// "Player" or "AI"

	public Car(int currentLap, int lastWaypoint, string name, GameObject carGameObject)
	{
		this.currentLap = currentLap;
		this.lastWaypoint = lastWaypoint;
		this.name = name;
		this.carGameObject = carGameObject;
	}
}
