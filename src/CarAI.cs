using UnityEngine;

// The AI driver on each AI car; the RaceManager switches it off once the car has finished the race.
// Here the example steers the AI cars while it is enabled.
public class CarAI : MonoBehaviour
{
}
