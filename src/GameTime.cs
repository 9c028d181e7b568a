/*
 * Counts time in whole seconds from startTime and converts DateTime values to and from that count.
 * A lazily created shared instance holds two clocks: a game clock measured from SetBeginTime's
 * value, and a server clock that adds locally elapsed seconds to the last received value.
 */
using System;

/// <summary>
/// The game's clocks: local time, the server's time and the time since the game began, in whole
/// seconds from startTime.
/// </summary>
public class GameTime
{
	public static DateTime startTime = DateTime.UnixEpoch.ToLocalTime();
	static GameTime instance;
	uint beginTime;
	uint serverTime;
	DateTime serverTimeReceived;

	public static GameTime Instance
	{
		get
		{
			return instance ?? (instance = new GameTime());
		}
	}

	public static uint ConvertDateTimeInt(DateTime time)
	{
		// The cast drops fractional seconds, so 59.9 seconds after startTime gives 59.
		return (uint)(time - startTime).TotalSeconds;
	}

	public static DateTime ConvertUnixTimeToDateTime(uint time)
	{
		return startTime.AddSeconds(time);
	}

	public uint GetNowSecond()
	{
		return ConvertDateTimeInt(DateTime.Now);
	}

	public static long GetNowTicks()
	{
		return DateTime.Now.Ticks;
	}

	public static ulong GetNowMillisecond()
	{
		return (ulong)(DateTime.Now - startTime).TotalMilliseconds;
	}

	public void SetBeginTime(uint time)
	{
		beginTime = time;
	}

	public uint GetGameTime()
	{
		return GetNowSecond() - beginTime;
	}

	public void SetServerTime(uint time)
	{
		serverTime = time;
		serverTimeReceived = DateTime.Now;
	}

	public uint GetServerTime()
	{
		// Whole seconds elapsed since SetServerTime are added, so SetServerTime(1000) read 2.7
		// seconds later gives 1002.
		return serverTime + (uint)(DateTime.Now - serverTimeReceived).TotalSeconds;
	}

	public DateTime GetServerDateTime()
	{
		return ConvertUnixTimeToDateTime(GetServerTime());
	}

	public int GetDaysOfCurrentMonth()
	{
		DateTime date = GetServerDateTime();
		return DateTime.DaysInMonth(date.Year, date.Month);
	}

	public static string SecondToStr(int seconds)
	{
		// Hours do not wrap at 24: 90000 gives 25:00:00, and 3725 gives 01:02:05.
		return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}
}
