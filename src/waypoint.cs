/*
 * Reads this trigger's number from its GameObject name and reports each entering collider to a
 * RaceManager, separately for "Player" and "AI" tags.
 */
using UnityEngine;

public class waypoint : MonoBehaviour {

	public RaceManager Race;

	void Start () {
	
	}
	
	void OnTriggerEnter(Collider c)
	{

		if (Race == null) {
						// Found by object name on the first trigger if not assigned.
						Race = GameObject.Find ("RaceManager").GetComponent<RaceManager> ();
				}

		string waypointno = gameObject.name;
		// Name must be "Waypoint " plus an integer, so "Waypoint 3" yields 3. Otherwise int.Parse
		// throws.
		waypointno = waypointno.Replace("Waypoint ",string.Empty);
		int waypointInt = int.Parse(waypointno);
		Debug.Log("Waypoint PAssed "+waypointInt+" by "+c.gameObject + " with tag " + c.gameObject.GetComponent<Collider>().tag);

		if(c.gameObject.GetComponent<Collider>().tag=="Player"){  

			Race.checkpointPassed(waypointInt);

		}
		else if(c.gameObject.tag=="AI"){

			Race.checkpointPassedAI(c.gameObject, waypointInt);

		}

	}
}
