/*
 * Each test builds a fresh race through the example, moves the clock with Frame and Run, and
 * stands in for the physics triggers with Cross. It then reads the RaceManager's car state and the
 * UI texts. The Engine clock, the scene list and PlayerPrefs are static and shared, so every test
 * relies on the example's constructor calling Engine.Reset before it lays out the scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test lays out the example's race afresh, with car 1 chosen, and steps it as the example does
public class RaceTests
{
	/// <summary>
	/// The constructor stores selectedCar 1 in PlayerPrefs, which is why the tests below treat
	/// race.cars[1] as the player's car.
	/// </summary>
	RaceExample example = new RaceExample("1");
	RaceManager race { get { return example.race; } }
	RaceManagerUI ui { get { return example.ui; } }

	[Fact]
	public void StartSetsUpTheChosenCarAndTheMapIndicators()
	{
		// A single frame runs every Start, so the set-up made at race start is in place before the
		// asserts.
		example.Frame();
		GameObject car = race.cars[1];
		Assert.True(car.activeSelf);
		Assert.False(race.cars[0].activeSelf);
		Assert.Same(car.transform, Camera.main.GetComponent<RCCCarCamera>().playerCar);
		Assert.True(car.GetComponent<RCCCarControllerV2>().mobileController);
		Assert.Same(car.transform, race.carMapIndicator.transform.parent);
		// FindGameObjectsWithTag skips inactive objects, so the inactive AI indicator prefab is
		// left out. Every other indicator except the player's should hang under an AI car, in
		// AICars order.
		Assert.Equal(example.AICars.Select(c => c.transform), GameObject.FindGameObjectsWithTag("Minimap").Select(m => m.transform.parent).Where(p => p != car.transform));
	}

	[Fact]
	public void CountdownHoldsTheCarsForThreeSecondsThenTheLapTimeCounts()
	{
		RCCCarControllerV2[] controllers = example.AICars.Append(race.cars[1]).Select(c => c.GetComponent<RCCCarControllerV2>()).ToArray();
		// The countdown shows 3, 2 and 1 at one-second steps, so at 2.9 s it still reads "1".
		example.Run(2.9f);
		Assert.Equal("1", ui.countdownText.text);
		Assert.All(controllers, c => Assert.False(c.canControl));
		example.Run(2.2f);
		Assert.All(controllers, c => Assert.True(c.canControl));
		// By 5.1 s the cars have driven for about two seconds.
		Assert.Equal("0:02", ui.lapTimeText.text);
	}

	[Fact]
	public void PlayerLapIsCountedShownAndTimed()
	{
		// The 60 s bound ends the loop if a lap is never counted.
		do
		{
			example.Frame();
		} while (race.myCar.currentLap == 0 && Engine.time < 60);
		// With currentLap at 1, UpdateLap shows Min(1 + 1, totalLaps), which is "Lap 2/3" for
		// three laps.
		Assert.Equal("Lap 2/3", ui.lapText.text);
		Assert.Equal(ui.lapTimeText.text, ui.bestLapText.text);
		example.Run(1);
		Assert.Equal("0:01", ui.lapTimeText.text);	// the timer restarts for the next lap
	}

	[Fact]
	public void PlayerWaypointBehindTheLastOrAnEarlyStartLineCountsNothing()
	{
		example.Run(0.5f);
		// Waypoint 2 after 3 lies behind, so lastWaypoint stays at 3. Reaching 0 before the lap is
		// complete leaves the lap count at 0.
		example.Cross(race.myCarGameObject, 0, 1, 2, 3, 2);
		Assert.Equal(3, race.myCar.lastWaypoint);
		example.Cross(race.myCarGameObject, 0);
		Assert.Equal(0, race.myCar.currentLap);
		Assert.Equal("Lap 1/3", ui.lapText.text);
	}

	[Fact]
	public void AICarLapsFromTheLastWaypointAndFinishesOnce()
	{
		race.totalLaps = 1;
		example.Run(0.5f);
		GameObject car = example.AICars[0];
		// Reaching waypoint 0 after only 2 is an early start line, so the AI keeps driving.
		example.Cross(car, 0, 1, 2, 0);
		Assert.True(car.GetComponent<CarAI>().enabled);
		// The later crossings 1 and 2 after the finish must not count a second finish.
		example.Cross(car, 1, 2, 3, 4, 5, 6, 7, 0, 1, 2);
		Assert.False(car.GetComponent<CarAI>().enabled);
		example.Cross(race.myCarGameObject, 0, 1, 2, 3, 4, 5, 6, 7, 0);
		example.Cross(example.AICars[1], 1, 2, 3, 4, 5, 6, 7, 0);	// finishes behind the player, before the game-over screen shows
		example.Run(1);
		Assert.EndsWith(" 2/4", ui.gameOverText.text);
	}

	[Fact]
	public void PositionsRankByLapThenWaypointThenDistance()
	{
		example.Run(0.5f);
		GameObject player = race.myCarGameObject, AICar = example.AICars[1];
		example.Cross(player, 0, 1);
		player.transform.position = example.waypoints[1].position;
		example.Run(0.5f);
		Assert.Equal("1/4", ui.positionText.text);		// a waypoint further than the AI cars
		example.Cross(AICar, 1);
		// The AI car has the same last waypoint as the player but is half as far from waypoint 2,
		// so it ranks ahead.
		AICar.transform.position = (example.waypoints[1].position + example.waypoints[2].position) * 0.5f;
		example.Run(0.5f);
		Assert.Equal("2/4", ui.positionText.text);		// nearer the next waypoint
		example.Cross(example.AICars[0], 1, 2, 3, 4, 5, 6, 7, 0);
		example.Run(0.5f);
		Assert.Equal("3/4", ui.positionText.text);		// a lap further
		// Half a unit from waypoint 1 still loses to the player, who is a lap ahead.
		example.AICars[2].transform.position = example.waypoints[1].position + new Vector3(0.5f, 0, 0);
		example.Run(0.5f);
		Assert.Equal("3/4", ui.positionText.text);		// a waypoint behind, however near the next one
	}

	[Fact]
	public void RespawnPutsTheCarAboveItsLastWaypointStoppedFacingTheNext()
	{
		example.Run(10);
		for (int press = 0; press < 2; press++)
		{
			Input.ReleaseKey(KeyCode.R);
			example.Frame();
			Transform car = race.myCarGameObject.transform;
			Vector3 toNext = example.waypoints[(race.myCar.lastWaypoint + 1) % example.waypoints.Count].position - car.position;
			// The car should sit three units above its last waypoint.
			Assert.Equal(example.waypoints[race.myCar.lastWaypoint].position + new Vector3(0, 3, 0), car.position);
			Assert.Equal(Vector3.zero, car.GetComponent<Rigidbody>().velocity);
			// The direction to the next waypoint is normalised and compared with forward within a
			// small tolerance for float rounding.
			Assert.True(Vector3.Distance(toNext * (1 / toNext.magnitude), car.forward) < 0.001f);
			example.Cross(race.myCarGameObject, race.myCar.lastWaypoint + 1);	// then R just after the next waypoint, before a position pass
		}
	}

	[Fact]
	public void NeedleFollowsTheSpeedOnlyWhileTheSpeedometerShows()
	{
		ui.showSpeedometer = false;
		example.Run(4);
		Assert.Equal(0, ui.needle.eulerAngles.z);
		ui.showSpeedometer = true;
		example.Frame();
		float speed = race.myCarGameObject.GetComponent<RCCCarControllerV2>().speed;
		Assert.True(speed > 0);
		// RotateNeedle sets z to -speed, and speed is the Rigidbody's velocity times 3.6, which
		// Frame set.
		Assert.Equal(-speed, ui.needle.eulerAngles.z);
	}

	[Fact]
	public void GameOverAfterTheLastLapGivesThePlaceAfterTheFinishedAICars()
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		do
		{
			example.Frame();
		} while (!ui.gameOverPanel.activeSelf && Engine.time < 120);
		Console.SetOut(console);
		int finished = example.AICars.Count(c => !c.GetComponent<CarAI>().enabled);
		Assert.Equal(race.totalLaps, race.myCar.currentLap);
		Assert.True(ui.gameOverPanel.activeSelf);
		// The expected place is one behind every AI car that has finished.
		Assert.EndsWith(" " + (finished + 1) + "/4", ui.gameOverText.text);
		Assert.Contains("Ad asked for", log.ToString());
		Assert.False(race.myCarGameObject.GetComponent<RCCCarControllerV2>().canControl);
		string lapTime = ui.lapTimeText.text;
		example.Run(2);
		Assert.Equal(lapTime, ui.lapTimeText.text);
	}
}
