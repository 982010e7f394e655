// Does the engine's part of a race, as Unity and the scene would: lays out the track and the cars
// through the stand-in engine, steps the frames and drives the cars. The race is the game's own code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RaceExample
{
	public const float frameTime = 0.02f;
	public RaceManager race;
	public RaceManagerUI ui;
	public List<Transform> waypoints;
	public List<GameObject> AICars = new List<GameObject>();
	Dictionary<GameObject, float> speeds = new Dictionary<GameObject, float>();	// units a second
	Dictionary<GameObject, int> heading = new Dictionary<GameObject, int>();	// waypoint each car drives for

	// args[0], if given, is the car chosen in the main menu
	public RaceExample(params string[] args)
	{
		Engine.Reset();
		if (args.Length > 0)
		{
			PlayerPrefs.SetInt("selectedCar", int.Parse(args[0]));
		}

		GameObject manager = new GameObject("RaceManager");
		race = manager.AddComponent<RaceManager>();
		ui = race.UI = manager.AddComponent<RaceManagerUI>();
		ui.countdownText = NewText("Countdown");
		ui.lapTimeText = NewText("Lap Time");
		ui.bestLapText = NewText("Best Lap");
		ui.positionText = NewText("Position");
		ui.lapText = NewText("Lap");
		ui.gameOverText = NewText("Game Over Text");
		ui.gameOverPanel = new GameObject("Game Over Panel");
		ui.needle = new GameObject("Needle").transform;

		// Eight waypoints on a circle 120 units across, driven in order
		RCCAIWaypointsContainer container = new GameObject("Waypoints Container").AddComponent<RCCAIWaypointsContainer>();
		waypoints = container.waypoints;
		for (int i = 0; i < 8; i++)
		{
			GameObject point = new GameObject("Waypoint " + i);
			point.AddComponent<waypoint>();
			point.transform.parent = container.transform;
			point.transform.position = new Vector3(60 * (float)Math.Cos(i * Math.PI / 4), 0, 60 * (float)Math.Sin(i * Math.PI / 4));
			waypoints.Add(point.transform);
		}

		// The cars stand in a line behind Waypoint 0, the player's at the back
		race.cars = new GameObject[] { NewCar("Player Car 0", "Player", 28, 12), NewCar("Player Car 1", "Player", 30, 12) };
		foreach (GameObject car in race.cars)
		{
			car.SetActive(false);
		}
		float[] AISpeeds = { 24, 27, 32 };
		for (int i = 0; i < AISpeeds.Length; i++)
		{
			GameObject car = NewCar("AI Car " + i, "AI", AISpeeds[i], 9 - 3 * i);
			car.AddComponent<CarAI>();
			AICars.Add(car);
		}

		race.carMapIndicator = new GameObject("Map Indicator") { tag = "Minimap" };
		race.carAIMapIndicator = new GameObject("AI Map Indicator") { tag = "Minimap" };	// the prefab
		race.carAIMapIndicator.SetActive(false);

		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<RCCCarCamera>();
	}

	Text NewText(string name)
	{
		return new GameObject(name).AddComponent<Text>();
	}

	GameObject NewCar(string name, string tag, float speed, float behindStart)
	{
		GameObject car = new GameObject(name) { tag = tag };
		car.transform.position = waypoints[0].position + new Vector3(0, 0, -behindStart);
		car.AddComponent<Rigidbody>();
		car.AddComponent<Collider>();
		car.AddComponent<RCCCarControllerV2>().FrontLeftWheelCollider = new GameObject(name + " Front Left Wheel").AddComponent<WheelCollider>();
		speeds[car] = speed;
		heading[car] = 0;
		return car;
	}

	// The physics engine's trigger when a car reaches each of these waypoints in turn
	public void Cross(GameObject car, params int[] indices)
	{
		foreach (int index in indices)
		{
			waypoints[index].gameObject.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
		}
	}

	// One frame: each car that may drive heads for its next waypoint, then the engine runs the scripts
	public void Frame()
	{
		foreach (GameObject car in speeds.Keys)
		{
			CarAI driver = car.GetComponent<CarAI>();
			bool moving = car.GetComponent<RCCCarControllerV2>().canControl && (driver == null || driver.enabled);
			int next = heading[car];
			Transform target = waypoints[next];
			if (moving)
			{
				car.transform.LookAt(target);
				if (Vector3.Distance(car.transform.position, target.position) <= speeds[car] * frameTime)
				{
					car.transform.position = target.position;
					heading[car] = (next + 1) % waypoints.Count;
					Cross(car, next);
				}
				else
				{
					car.transform.position += car.transform.forward * (speeds[car] * frameTime);
				}
			}
			car.GetComponent<Rigidbody>().velocity = moving ? car.transform.forward * speeds[car] : Vector3.zero;
		}
		Engine.Step(frameTime);
	}

	public void Run(float seconds)
	{
		for (float end = Engine.time + seconds; Engine.time < end; )
		{
			Frame();
		}
	}

	static void Main(string[] args)
	{
		RaceExample example = new RaceExample(args);
		RaceManagerUI ui = example.ui;
		string screen = string.Empty;
		bool respawned = false;
		do	// the panel shows until the race screen's first frame hides it
		{
			if (!respawned && Engine.time >= 10)	// press R once during the race
			{
				Transform car = example.race.myCarGameObject.transform;
				Console.WriteLine("== Player car at " + car.position + ", R released");
				Input.ReleaseKey(KeyCode.R);
				example.Frame();
				Console.WriteLine("== Player car respawned at " + car.position + ", facing " + car.forward);
				respawned = true;
			}
			example.Frame();
			string now = $"countdown '{ui.countdownText.text}' | {ui.lapText.text} | position {ui.positionText.text} | lap time {ui.lapTimeText.text} | best lap {ui.bestLapText.text} | needle {ui.needle.eulerAngles.z:F0}";
			if (now != screen)
			{
				Console.WriteLine($"== {Engine.time:F2}s  {now}");
				screen = now;
			}
		} while (!ui.gameOverPanel.activeSelf && Engine.time < 300);
		Console.WriteLine("== " + ui.gameOverText.text);
	}
}
