// Stand-in for the Unbiased Time plug-in (UnbiasedTime): the time from the device clock, local and
// UTC. (The plug-in guards against a changed device clock; here the device clock is the truth.)
using System;

public class UnbiasedTime
{
	private static UnbiasedTime instance;

	public static UnbiasedTime Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UnbiasedTime();
			}
			return instance;
		}
	}

	public DateTime Now()
	{
		return DateTime.Now;
	}

	public DateTime UtcNow()
	{
		return DateTime.UtcNow;
	}
}
