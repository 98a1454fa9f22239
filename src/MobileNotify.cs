/*
 * Every method has an empty body except the hour overload of RegisterNotification, which builds
 * today's date at _hour:00:00 and passes it on.
 */
using UnityEngine;
using System;


public class MobileNotify : Singleton<MobileNotify> {

	public void BeginNotification()
	{
	}
	
	public void ClearNotification()
	{
	}
	
	public void RegisterNotification(string _content, int _hour, bool _repeat)
	{
		// An hour outside 0 to 23 makes the DateTime constructor throw.
		DateTime pushTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, _hour, 0, 0);
		RegisterNotification(_content, pushTime, _repeat);
	}

    public void RegisterNotification(string _content, DateTime _time, bool _repeat)
    {
    }
}
