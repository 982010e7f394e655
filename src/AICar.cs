using UnityEngine;

// An AI car's progress in the race
public class AICar : Car
{
	public AICar(int currentLap, int lastWaypoint, string name, GameObject carGameObject) : base(currentLap, lastWaypoint, name, carGameObject)
	{
	}
}
