using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceManager : MonoBehaviour
{

	public RaceManagerUI UI;		//	UI manager for showing Race Manager UI
	public GameObject[] cars;       //  Array for all of the car prefabs
	public bool raceStart = false;  //	bool for race start
	public GameObject myCarGameObject;	//	Player car gameobject
	RCCCarControllerV2 myCarRaceController;	// Player Car RCC Controller
	public GameObject[] AICarStartPositions;    // Used to initialize AI car start positions
	public GameObject wayPointCircuit;	        // The race course waypoints
	public int AICarsCount;                     // Number of AI cars participating in the race. 
											    // Change this number in the inspector to vary the number of cars playing.
	public WheelCollider wheelForSteering;
	public List<GameObject> AICarObjects = new List<GameObject>();  //List of AI Cars
	List<Car> winners = new List<Car>();        // List of cars to have completed all laps
	 List<Car> allCars = new List<Car>();       // list to hold all car types: AICars and Player car
	List<AICar> AICars = new List<AICar>();     // List to hold all AI Car Objects
	List<GameObject> AICarObjectsTemp = new List<GameObject>(); // Temporary list just to keep track of cars as they are added and thus have a
	                                                            // reference to the game objects in my code.
	List<Transform> AICarTransformsTemp = new List<Transform>();
	List<Transform> waypoints = new List<Transform>();  // List to hold all of the course waypoints
	List<int> checkPointsCrossed = new List<int>();     // List to hold checkpoints that the player has crossed starting with start line

	public PlayerCar myCar;     // Player Car Object
	

	int lap = 1;                // starting lap

	public int totalLaps = 3;   // We can set the number of laps required to finish a race. 

	public GameObject carMapIndicator;      // Player Car Map Indicator
	public GameObject carAIMapIndicator;    // AI Car Map indicators

	WheelCollider myCarFrontWheel;          // Wheel Collider Object used in conjunction with the steering wheel
	int myPosition;                         // Player Position in Race

	void Start()
	{

		// Find All AI Cars using their tag to access them
		foreach (GameObject AICar in GameObject.FindGameObjectsWithTag("AI"))		// find all of the AI cars and add them to a list
		{
			AICarObjects.Add (AICar);
		}

		int j = 0;

		// Iterate throught the list of AI Cars and add them to a list to keep track of AI Car data during the race
		foreach (GameObject AICarObject in AICarObjects) {
			
			AICarObjectsTemp.Add(AICarObject);
			AICar theAICar = new AICar(0, 0, "AICAR" + j, AICarObject);
			allCars.Add(theAICar);
			AICars.Add(theAICar);
			j++;
			// Instantiate a map indicator prefab and make it a part of the AI Car so that it follows the AI car on the map
			GameObject carAIMapIndicatorObj = GameObject.Instantiate(carAIMapIndicator);
			// Parenting the indicator first means the scale and position below are local to the
			// car.
			carAIMapIndicatorObj.transform.parent = AICarObject.transform;    // we make the map indicator a part of the AI car object

            
			carAIMapIndicatorObj.transform.localScale = new Vector3(15,15,15);	// Scale it to fit
			carAIMapIndicatorObj.SetActive(true);                               // We want to see it in the game
			carAIMapIndicatorObj.transform.localPosition = Vector3.zero;		// make sure it is position correctly

		}


		// load the player's car selection
		int carSelected = 0;

        // we want the user to select his/her car preference from within the Main menu below.
        // We then look up the playerprefs.  Since the exact same car is placed index 0 in the character selection
        // AND in the cars array in the editor, we can directly access the correct index for the car to load. 
		carSelected = PlayerPrefs.GetInt("selectedCar");

		cars[carSelected].SetActive(true);		// We know which car object it is looking it up with the index. 
		myCarGameObject = cars[carSelected];	// assign this object to our racecar

        // instantiate our player car object to keep track of the car during the course of the race
		myCar = new PlayerCar(0, 4, string.Empty, myCarGameObject);
		allCars.Add(myCar);				// include the player car as part of the race

		int mySpeed = PlayerPrefs.GetInt("selectedCarSpeed");
		int myHandling = PlayerPrefs.GetInt("selectedCarHandling");
        
        //  initialize it to make sure we have data
		if (mySpeed == 0)
		{
			mySpeed = 1;
		}

		if (myHandling == 0)
		{
			myHandling = 1;
		}

        // We have to let the car know at the start of the race that it passed the first checkpoint because we start on the line
		myCar.lastWaypoint = -1;

		updateLap ();					// tell UI player on lap 1

		StartCoroutine("CalculatePosition");    // start calculating the position of the received car during the course of the game
		StartCoroutine("StartRace");			// Start the coroutine to start the race and free the cars to move.

		waypoints = GameObject.Find("Waypoints Container").GetComponent<RCCAIWaypointsContainer>().waypoints;  // We use the waypoints prefabs

        // Attach the map indicator to the player car:
		carMapIndicator.transform.parent = myCarGameObject.transform;		// We make the map indicator a part of the player's car
		carMapIndicator.transform.localScale = new Vector3(15,15,15);       // Scale it to size
		carMapIndicator.transform.localPosition = Vector3.zero;             // Adjust it on the map
		carMapIndicator.SetActive(true);                                    // Make it visible on the map

		myCarFrontWheel = myCarGameObject.GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider;

		myCarRaceController = myCarGameObject.GetComponent<RCCCarControllerV2>();
		myCarRaceController.mobileController = true;

		Camera.main.GetComponent<RCCCarCamera>().playerCar = myCarGameObject.transform;   // set car camera - important

	}

    // Coroutine to countdown before starting the race.  Player and AI cars move on the command of "GO" from this method.
	IEnumerator StartRace()
	{
		UI.StartRace();		// ask the UI object to begin the countdown
		// Cars stay locked for these 3 seconds while the UI countdown runs.
		yield return new WaitForSeconds(3);
		myCar.carGameObject.GetComponent<RCCCarControllerV2>().canControl = true;		// Allow vehicles to move
		StartCoroutine("incrementTimer");   // Start the timer
		raceStart = true;   // the race is running
		foreach (AICar c in AICars)		
		{
			c.carGameObject.GetComponent<RCCCarControllerV2>().canControl = true;
		}
	}

    // timer that increments every second
	IEnumerator incrementTimer()
	{
		yield return new WaitForSeconds(1);
		if (raceStart)
		{
			timer++;
		}
		UI.UpdateTimer(timer);
		StartCoroutine("incrementTimer");
	}

    // Notify AI Race Manager of passed checkpoints
	public void checkpointPassedAI(GameObject car, int lwaypoint) // AI
	{
		// The car must be one of the AI objects found in Start, or Find returns null.
		AICar thisCar = AICars.Find(p => p.carGameObject == car);
		// An AI lap counts only when the car moves from the last waypoint index straight to 0.
		if (thisCar.lastWaypoint == waypoints.Count - 1 && lwaypoint == 0) // did  finish a lap
		{
			thisCar.currentLap++;	// AI Car count laps like player car.
		}
		thisCar.lastWaypoint = lwaypoint;	// Increment next checkpoint

		if (thisCar.currentLap == totalLaps) // AI car has finished the race
		{
			thisCar.carGameObject.GetComponent<CarAI>().enabled = false;
			// Finished AI cars can keep hitting checkpoints, so this stops them from being added
			// twice.
			if (!winners.Contains(thisCar))
			{
				winners.Add(thisCar);

			}
		}
	}


	float lastDistanceTolastCP = 0;		// Greatest distance from the last checkpoint, used in the update method


	int i = 0;
	int timer = 0;		// variable to keep track of time of player on a lap`
	 // Player car NOT AI car method for telling Race Manager that the player car passed a checkpoint
	public void checkpointPassed(int waypoint)
	{
		// Skips any waypoint at or behind the last one, except the start line (0), so driving
		// backwards never counts progress.
		if (waypoint <= myCar.lastWaypoint && waypoint != 0)		// only can hit previous waypoint on reverse
		{
			// ignore
			return;
		}
		lastDistanceTolastCP = 0;	// re-initialize

		if (!checkPointsCrossed.Contains(waypoint))			// just in case player goes over that checkpoint again
		{
			checkPointsCrossed.Add(waypoint);
		}

		// A lap counts only when every waypoint index, including 0, has been crossed at least once
		// and the car is back on the start line.
		if(checkPointsCrossed.Count >= waypoints.Count && waypoint == 0) 	// passes finish line after crossing all checkpoints
		{
			Debug.Log("Updating Lap");
			myCar.currentLap++;		// increments current lap
			// Must come before the reset so the finished lap's time is passed on.
			UI.UpdateBestLap(timer);	// determines if the player just recorded a lap faster than their current best lap time
			// The timer holds time per lap, not total race time.
			timer = 0;			// reset timer for next lap
			updateLap();		// update the lap counter display

			checkPointsCrossed.Clear();		// Best way to make sure checkpoints are crossed before counting a lap if the player passes the line again
		}
		myCar.lastWaypoint = waypoint;			// Set the last checkpoint to the last waypoint along the course
	}


	// This race situation is strategically reliant on the available waypoints necessary to track the progress of cars and to provide
	// AI available targets along the course.
	IEnumerator CalculatePosition()
	{

		// Waits before the first pass. Start fills waypoints after this coroutine is started, so
		// waypoints is set before it is read here.
		yield return new WaitForSeconds(0.4f);				// no need to run after every frame

		Debug.Log("Allcars count is " + allCars.Count);

		foreach (Car c in allCars)
		{
			int nextWaypoint = c.lastWaypoint + 1;

			// specifying the next waypoint based on the one just crossed
			if (nextWaypoint >= waypoints.Count)
			{
				nextWaypoint = 0;     // wrap around to the finish line
			}

			// specifying the distance between the next waypoint object prefab and the car game object

			c.distanceToNextWayPoint = Vector3.Distance(waypoints[nextWaypoint].transform.position, (c.carGameObject.transform.position));
			c.nextWaypoint = nextWaypoint;
			// This runs after nextWaypoint is computed, so the starting -1 still points at
			// waypoint 0. It also turns the player's -1 into 0 on the first pass, which ends the
			// early return in Update.
			if (c.lastWaypoint < 0)		// just in case we come in with a negative waypoint value for last waypoint
			{
				c.lastWaypoint = 0;
			}

			if (c.distanceToNextWayPoint < 0)	// just in case we have not yet crossed a waypoint 
			{
				c.distanceToNextWayPoint = 0;
			}

            // By this point we should have a closer estimate of the car's position among other cars on the track by computing the distance to the next
            // checkpoint.  The value is built from the lap count, the two-digit waypoint index and the three-digit distance
            // to the next waypoint (which shows up as values subtracted from 999 for ease of comparison.)
            // for example:  lap 1, waypoint 60, distance 0.01 gives 1 + 60 + 999 -> 160999
            // We will need to take care when converting to strings
            
            // get the curret lap as a string
			string lapStr = (c.currentLap + 1).ToString();
            
            // get the currently crossed waypoint as a string and format it between checkpoints as a 2-digit number
			string wpStr = string.Empty;								
			if (c.lastWaypoint < 10)
			{
				wpStr = "0" + c.lastWaypoint.ToString();			
			}
			else {
				wpStr = c.lastWaypoint.ToString();
			}

			// The distance is subtracted from 999, keeping it to three digits, so that a car closer to the next waypoint gets
			// the higher value.
			c.distanceToNextWayPoint = Mathf.CeilToInt(999 - c.distanceToNextWayPoint);	// get the distance to the next waypoint

            // format the distance to the next waypoint (which is a low value in most cases) between checkpoints as a 3-digit number
			string disStr = string.Empty;
			if (c.distanceToNextWayPoint < 10)
			{
				disStr = "00" + c.distanceToNextWayPoint.ToString();
			} else if (c.distanceToNextWayPoint < 100)
			{
				disStr = "0" + c.distanceToNextWayPoint.ToString();
			}
			else {
				disStr = c.distanceToNextWayPoint.ToString();
			}
            
            // We have to factor in the lap that the car is on in addition to the waypoint and the distance in between the waypoints
            // and thus have to build a new value comprised of the above three values: Lap + Waypoint + Distance
			c.lapwaydist = int.Parse(lapStr + wpStr + disStr);

		}

		List<Car> sortedList = SortList(allCars);   // sort the cars

		// Finds the player by tag. If no car has it, the index is -1 and the display shows
		// position 0.
		int myCarPosition = sortedList.FindIndex(p => p.tag == "Player");       // find the player car's position
		UI.UpdateCarPosition(myCarPosition + 1, sortedList.Count);              // display the player car's position
        
        // Once the race has started we remember the player's racing position
		if (raceStart)
		{
			myPosition = myCarPosition + 1;
		}

		// Restarts itself, so positions are recalculated every 0.4 seconds for as long as this
		// object runs.
		StartCoroutine("CalculatePosition");
	}

    // Update our UI to inform the player how many laps have been completed and how many laps must be completed to finish the game.
	void updateLap()
	{
		Debug.Log("Updating Lap - car current lap " + myCar.currentLap+ " --- total laps " + totalLaps);
		// The player has finished once currentLap reaches totalLaps, as an AI car has.
		if (myCar.currentLap == totalLaps)		// the player has finished the race.  Show a game-over screen.
		{
			StopCoroutine("incrementTimer");	// stop the clock
			winners.Add(myCar);					// the player's place is taken now, not when the screen shows
			Invoke("showGameOver", 1f);			// Show the game-over screen
		}
		// Make sure the UI is updated with the just finished lap. 
		UI.UpdateLap(myCar.currentLap, totalLaps);		
	}

    // Use to respawn car at last checkpoint if flipped over
	public void restartCar()
	{
		myCar.carGameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;	// stop car motion
		// lastWaypoint must be a valid index here. The car faces the waypoint after it, worked out here
		// because nextWaypoint lags a crossing by up to one CalculatePosition pass.
		myCar.carGameObject.transform.position = waypoints[myCar.lastWaypoint].transform.position; // move car to last waypoint
		myCar.carGameObject.transform.position += new Vector3(0, 3, 0);						// lift the player's car slightly so it does not hit the ground
		myCar.carGameObject.transform.LookAt(waypoints[(myCar.lastWaypoint + 1) % waypoints.Count].transform);          // ensure the car is oriented to proceed on course.
	}

    // Method to display the game-over screen to the player.
	public void showGameOver()
	{	
		Debug.Log("Showing Game Over");
		// Every AI car that finished before the player ranks ahead of them.
		int gameOverPosition = winners.IndexOf(myCar) + 1;		// the player's finishing position among the cars that finished

		UI.EndGame(gameOverPosition, allCars.Count);	// finish by invoking the UI Method
		AdsManager.Instance.ShowAds();				    // call upon adds manager instance to show adds
		myCarRaceController.canControl = false;			// do not allow the car to move if it was not reset.
	}

	void Update()
	{

		if (raceStart)
		{
			// -1 is the value set in Start before any checkpoint. Using it as an index would
			// throw.
			if (myCar.lastWaypoint == -1)
			{
				//not yet started
				return;
			}

			float distanceTolastCP = Vector3.Distance(myCar.carGameObject.transform.position, waypoints[myCar.lastWaypoint].transform.position);

			// Keeps the greatest distance reached since the last checkpoint. checkpointPassed
			// resets it to 0.
			if (distanceTolastCP > lastDistanceTolastCP)			// moving away from last checkpoint
			{
				lastDistanceTolastCP = distanceTolastCP;
			}

			if (UI.showSpeedometer)
			{
				UI.RotateNeedle(myCarRaceController.speed);
			}
		}

		Controls();
	}

    // WHile the player should not have any controls while they are racing rc cars we implemented a way to restart the car outside of the 
    // the conceptual race
	void Controls()
	{
		if (Input.GetKeyUp(KeyCode.R))
		{
			restartCar();
		}
	}

	// Sort List of class Car Objects by their positional information
	private List<Car> SortList(List<Car> carsList)
	{
		// Sorts in descending order, so index 0 is the leader. This sorts allCars in place and
		// returns that same list.
		carsList.Sort((i1, i2) => -1 * i1.lapwaydist.CompareTo(i2.lapwaydist));

		return carsList;
	}

	public void setSteeringRotation(float nRot)
	{
		nRot = nRot * -4;
	}
}
