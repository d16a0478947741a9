/*
 * Tracks when a prize becomes available, using UnbiasedTime and keeping the time in PlayerPrefs
 * under "prizeTime".
 */
using UnityEngine;
using System;

public class WizTimer : MonoBehaviour {

	DateTime prizeTime;

	void Awake()
	{
		// With no stored value, the prize time is now, so the prize is available at once.
		prizeTime = ReadTimestamp("prizeTime", UnbiasedTime.Instance.Now());
	}
	
	public void SetNewPrizeTime(float mins){
		prizeTime = UnbiasedTime.Instance.Now().AddMinutes(mins);
		WriteTimestamp ("prizeTime", prizeTime);
	}
	
	public bool PrizeAvailable(){

		//check if time currently is greater or equal prize Time
		if( (prizeTime - UnbiasedTime.Instance.Now()).TotalSeconds <= 0  )
		{
			return true;
		}
		
		return false;
	}

	public string GetTimerString(){
		TimeSpan ts = (prizeTime - UnbiasedTime.Instance.Now());
		// For example, 1 hour 5 minutes 9 seconds left gives "1:05:09".
		return (ts.Hours + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2"));
	}

	//helper functions
	private DateTime ReadTimestamp(string key, DateTime defaultValue)
	{
		// The time is stored as the string form of DateTime.ToBinary; "0" marks an empty slot.
		long temp = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));
		
		if (temp == 0)
		{
			return defaultValue;
		}
		else
		{		
			return DateTime.FromBinary (temp);
		}	
	}

	private void WriteTimestamp(string key, DateTime time)
	{
		PlayerPrefs.SetString(key, time.ToBinary().ToString());
	}
		
}
