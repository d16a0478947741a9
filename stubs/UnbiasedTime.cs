// Replacement for the UnbiasedTime plug-in: here the time is the system clock.
using System;

public class UnbiasedTime
{
	public static readonly UnbiasedTime Instance = new UnbiasedTime ();

	public DateTime Now () => DateTime.Now;
}
