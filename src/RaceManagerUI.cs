using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// The race screen: countdown, lap time, best lap, position, lap, speedometer and game over
public class RaceManagerUI : MonoBehaviour
{
	public Text countdownText;
	public Text lapTimeText;			// time on the current lap
	public Text bestLapText;
	public Text positionText;
	public Text lapText;
	public Text gameOverText;
	public GameObject gameOverPanel;	// hidden until the race is over
	public Transform needle;			// speedometer needle
	public bool showSpeedometer = true;

	int bestLap = int.MaxValue;			// fastest lap in seconds

	void Start()
	{
		gameOverPanel.SetActive(false);
	}

	// The RaceManager frees the cars 3 seconds after this
	public void StartRace()
	{
		StartCoroutine("Countdown");
	}

	IEnumerator Countdown()
	{
		for (int count = 3; count > 0; count--)
		{
			countdownText.text = count.ToString();
			yield return new WaitForSeconds(1);
		}
		countdownText.text = "GO!";
		yield return new WaitForSeconds(1);
		countdownText.text = string.Empty;
	}

	public void UpdateTimer(int seconds)
	{
		lapTimeText.text = FormatTime(seconds);
	}

	public void UpdateBestLap(int seconds)
	{
		if (seconds < bestLap)
		{
			bestLap = seconds;
			bestLapText.text = FormatTime(seconds);
		}
	}

	public void UpdateCarPosition(int position, int count)
	{
		positionText.text = position + "/" + count;
	}

	// lap is the number of laps completed; the screen shows the lap being driven
	public void UpdateLap(int lap, int totalLaps)
	{
		lapText.text = "Lap " + Mathf.Min(lap + 1, totalLaps) + "/" + totalLaps;
	}

	public void EndGame(int position, int count)
	{
		gameOverPanel.SetActive(true);
		gameOverText.text = "Race over: you finished " + position + "/" + count;
	}

	public void RotateNeedle(float speed)
	{
		needle.eulerAngles = new Vector3(0, 0, -speed);		// one degree a km/h, clockwise
	}

	string FormatTime(int seconds)
	{
		return seconds / 60 + ":" + (seconds % 60).ToString("00");
	}
}
