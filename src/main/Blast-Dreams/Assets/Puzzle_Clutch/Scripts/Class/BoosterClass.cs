/*
 * A serializable booster record; the date is mirrored into a serialized string because Unity does
 * not serialize DateTime fields.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BoosterClass
{
	[SerializeField]
	public int numBooster;
	[SerializeField]
	public OneOrMany howMuchBoosters;
	[SerializeField]
	public int hoursRenew;
	[SerializeField]
	public int count = 1;//by default: one booster
	[HideInInspector]         
	private DateTime _date;
	[SerializeField]
	private string _dateString;
	[HideInInspector]
	public DateTime date {
		get {
			return _date;
		}
		set {
			_date = value;	
			_dateString = value.ToString();
		}
	}
	
	public BoosterClass(int numBoosterNew, int countNew, DateTime dateNew)
	{
		this.numBooster = numBoosterNew;
		this.count = countNew;
		// Assigned through the property so the string copy is filled too; count here overrides the
		// default of 1.
		this.date = dateNew;
	}
	
	public string DebugString() {
		return "numBooster: "+numBooster+"\nhowMuchBoosters: "+howMuchBoosters+"\ncount: "+count+"\nhoursRenew: "+hoursRenew+"\ndate: "+_dateString;
	}

}
