/*
 * Drives GameTime and DelayHide through a Lua state bound by LuaBinder, checking results and the
 * error messages the bindings raise for bad calls. Each test class gets a fresh state, but
 * GameTime's statics are shared, so a test that moves startTime restores it.
 */
using System;
using LuaInterface;
using UnityEngine;
using Xunit;

// GameTime's clocks and the engine's scene are static, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs Lua through a state bound as the game binds it; a failed Lua assert fails the test.
/// </summary>
public abstract class LuaTest
{
	protected readonly LuaState L = new LuaState();

	protected LuaTest()
	{
		LuaBinder.Bind(L);
	}

	protected string Error(string chunk)
	{
		// Fails the test if the chunk runs without throwing, and otherwise returns the message for
		// matching.
		return Assert.ThrowsAny<Exception>(() => L.DoString(chunk)).Message;
	}
}

public class BindingTests : LuaTest
{
	[Fact]
	public void CallsWithTheWrongReceiverFailTheirCountCheckEachTime()
	{
		// A dot call passes no receiver to an instance method, while the colon call below passes
		// the class table as an extra argument to a static one.
		Assert.Contains("wrong number of arguments", Error("GameTime.Instance.GetNowSecond()"));
		Assert.Contains("wrong number of arguments", Error("GameTime:GetNowTicks()"));
		Assert.Contains("bad argument #1 (DateTime expected, got number)", Error("GameTime.ConvertDateTimeInt(5)"));
	}

	[Fact]
	public void InstanceIsReadOnly()
	{
		Assert.Contains("Instance is read-only", Error("GameTime.Instance = GameTime.New()"));
	}
}

public class GameTimeTests : LuaTest
{
	[Fact]
	public void ConvertsBothWaysFromAMovableStartTime()
	{
		DateTime start = GameTime.startTime;
		try
		{
			L.DoString(@"
				local day = GameTime.ConvertUnixTimeToDateTime(86400)
				assert(GameTime.ConvertDateTimeInt(day) == 86400)
				GameTime.startTime = day
				assert(GameTime.ConvertDateTimeInt(day) == 0)
				assert(GameTime.ConvertDateTimeInt(GameTime.ConvertUnixTimeToDateTime(60)) == 60)
				assert(GameTime.ConvertDateTimeInt(GameTime.startTime) == 0)");
			// The day 86400 seconds past the old start becomes the new origin, so the start moves
			// by exactly one day.
			Assert.Equal(start.AddDays(1), GameTime.startTime);
		}
		finally
		{
			GameTime.startTime = start;
		}
	}

	[Fact]
	public void ServerClockGivesItsDateAndTheDaysOfItsMonth()
	{
		// The one-second slack allows a second to tick between setting and reading; the second
		// SetServerTime replaces both the stored value and its receipt time.
		L.DoString(@"
			local t = GameTime.New()
			t:SetServerTime(1707955200)
			assert(t:GetServerTime() - 1707955200 <= 1)
			assert(GameTime.ConvertDateTimeInt(t:GetServerDateTime()) - 1707955200 <= 1)
			assert(t:GetDaysOfCurrentMonth() == 29)
			t:SetServerTime(1710460800)
			assert(t:GetDaysOfCurrentMonth() == 31)");
	}

	[Fact]
	public void GameClockCountsFromTheBeginTime()
	{
		L.DoString(@"
			local t = GameTime.Instance
			t:SetBeginTime(t:GetNowSecond() - 100)
			assert(math.abs(GameTime.Instance:GetGameTime() - 100) <= 1)");
	}

	[Fact]
	public void NowCallsAgreeWithEachOtherAndTheClock()
	{
		// Expected values are computed in C# and formatted into the chunk; integer division by
		// 1000 and 10000000 turns milliseconds and ticks into seconds.
		L.DoString(string.Format(@"
			local s = GameTime.Instance:GetNowSecond()
			assert(math.abs(s - {0}) <= 1)
			assert(math.abs(GameTime.GetNowMillisecond() // 1000 - s) <= 1)
			assert(math.abs(GameTime.GetNowTicks() // 10000000 - {1}) <= 1)", DateTimeOffset.UtcNow.ToUnixTimeSeconds(), DateTime.Now.Ticks / TimeSpan.TicksPerSecond));
	}

	[Fact]
	public void SecondToStrGivesHoursMinutesSeconds()
	{
		L.DoString(@"
			assert(GameTime.SecondToStr(3725) == '01:02:05')
			assert(GameTime.SecondToStr(90000) == '25:00:00')");
	}

	[Fact]
	public void NewAndInstanceGiveGameTimes()
	{
		L.DoString("assert(tostring(GameTime.New()) == 'GameTime' and tostring(GameTime.Instance) == 'GameTime')");
		// GameTime declares no constructor, so only the parameterless New is bound and an argument
		// is rejected.
		Assert.Contains("invalid arguments to ctor method: GameTime.New", Error("GameTime.New(1)"));
	}
}

public class DelayHideTests : LuaTest
{
	readonly GameObject panel = new GameObject("Panel");
	readonly DelayHide delayHide;

	public DelayHideTests()
	{
		delayHide = panel.AddComponent<DelayHide>();
		L["d"] = delayHide;
	}

	void Play(int frames)
	{
		// Each frame is played with 0.25, so Play(3) covers 0.75.
		for (int i = 0; i < frames; i++)
		{
			GameObject.PlayFrame(0.25f);
		}
	}

	[Fact]
	public void HidesOnceHideTimeHasPassedSinceTheLastReset()
	{
		L.DoString("d:resetHideTime(1)");
		Play(3);
		// After 0.75 of a hide time of 1, reset restarts the count, so another 0.75 keeps the
		// panel active; with 0.5, one frame keeps it and the second hides it.
		L.DoString("d:reset()");
		Play(3);
		Assert.True(panel.activeSelf);
		L.DoString("d:resetHideTime(0.5)");
		Play(1);
		Assert.True(panel.activeSelf);
		Play(1);
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void HideTimeIsReadAndWrittenOnInstancesOnly()
	{
		L.DoString(@"
			d.hideTime = 2
			assert(not pcall(function() d.hideTime = 'soon' end))
			assert(d.hideTime == 2)");
		Assert.Equal(2f, delayHide.hideTime);
		Assert.Contains("attempt to index hideTime on a nil value", Error("return DelayHide.hideTime"));
	}

	[Fact]
	public void EqualsNilOnceDestroyed()
	{
		// The live component does not equal nil; after Destroy, the binding's __eq reports it
		// equal to nil.
		L.DoString("assert(DelayHide.__eq(d, nil) == false)");
		UnityEngine.Object.Destroy(delayHide);
		L.DoString("assert(DelayHide.__eq(d, nil) == true)");
	}
}
