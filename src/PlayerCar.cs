using UnityEngine;

// The player car's progress in the race
public class PlayerCar : Car
{
	public PlayerCar(int currentLap, int lastWaypoint, string name, GameObject carGameObject) : base(currentLap, lastWaypoint, name, carGameObject)
	{
	}
}
