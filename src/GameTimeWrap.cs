/// <summary>
/// Exposes GameTime to Lua scripts by registering a class table with static and instance functions,
/// a constructor, a string conversion and two properties. Every registered callback reads its
/// arguments from the Lua stack, forwards them to GameTime, pushes any result and returns how many
/// values it left for Lua. Any .NET exception is caught and turned into a Lua error through
/// toluaL_exception instead of escaping across the native boundary. Instance calls expect the
/// GameTime object at stack index 1, so their argument counts include it.
/// </summary>
public class GameTimeWrap {
	public static void Register(LuaInterface.LuaState L) {
		// The second type is the base recorded for the class, so GameTime appears to Lua as
		// deriving directly from object.
		L.BeginClass(typeof(GameTime), typeof(object));
		L.RegFunction("GetNowSecond", GetNowSecond);
		L.RegFunction("GetGameTime", GetGameTime);
		L.RegFunction("SetBeginTime", SetBeginTime);
		L.RegFunction("GetServerTime", GetServerTime);
		L.RegFunction("SetServerTime", SetServerTime);
		L.RegFunction("ConvertDateTimeInt", ConvertDateTimeInt);
		L.RegFunction("ConvertUnixTimeToDateTime", ConvertUnixTimeToDateTime);
		L.RegFunction("GetNowTicks", GetNowTicks);
		L.RegFunction("GetNowMillisecond", GetNowMillisecond);
		L.RegFunction("GetDaysOfCurrentMonth", GetDaysOfCurrentMonth);
		L.RegFunction("GetServerDateTime", GetServerDateTime);
		L.RegFunction("SecondToStr", SecondToStr);
		// Lua scripts create instances with GameTime.New(), which is routed to the zero-argument
		// constructor wrapper below.
		L.RegFunction("New", _CreateGameTime);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		// Pairs a getter and setter so Lua can both read and assign the static start time.
		L.RegVar("startTime", get_startTime, set_startTime);
		// Passing null as the setter makes Instance read-only from Lua.
		L.RegVar("Instance", get_Instance, null);
		L.EndClass();
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateGameTime(System.IntPtr L) {
		try {
			// The stack size is the number of arguments Lua passed, and the constructor is matched
			// on it.
			int count = LuaInterface.LuaDLL.lua_gettop(L);
			// Only the empty argument list is accepted. GameTime.New(5) falls through to the throw
			// below.
			if (count == 0) {
				GameTime obj = new GameTime();
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: GameTime.New");
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetNowSecond(System.IntPtr L) {
		try {
			// A count of 1 means only self, as in a colon call like t:GetNowSecond(). A dot call
			// without the object fails this check.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			GameTime obj = (GameTime)LuaInterface.ToLua.CheckObject(L, 1, typeof(GameTime));
			uint o = obj.GetNowSecond();
			// A uint always fits exactly in a Lua double, so no precision is lost.
			LuaInterface.LuaDLL.lua_pushnumber(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetGameTime(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			GameTime obj = (GameTime)LuaInterface.ToLua.CheckObject(L, 1, typeof(GameTime));
			uint o = obj.GetGameTime();
			LuaInterface.LuaDLL.lua_pushnumber(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetBeginTime(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameTime obj = (GameTime)LuaInterface.ToLua.CheckObject(L, 1, typeof(GameTime));
			// luaL_checknumber yields a double, and the cast drops any fraction, so 12.7 becomes
			// 12.
			uint arg0 = (uint)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.SetBeginTime(arg0);
			// Returns 0 because the setter leaves no values for Lua.
			return 0;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetServerTime(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			GameTime obj = (GameTime)LuaInterface.ToLua.CheckObject(L, 1, typeof(GameTime));
			uint o = obj.GetServerTime();
			LuaInterface.LuaDLL.lua_pushnumber(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SetServerTime(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			GameTime obj = (GameTime)LuaInterface.ToLua.CheckObject(L, 1, typeof(GameTime));
			uint arg0 = (uint)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.SetServerTime(arg0);
			return 0;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ConvertDateTimeInt(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// The DateTime must already be a boxed value on the stack, such as one returned by
			// ConvertUnixTimeToDateTime or GetServerDateTime.
			System.DateTime arg0 = (System.DateTime)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.DateTime));
			uint o = GameTime.ConvertDateTimeInt(arg0);
			LuaInterface.LuaDLL.lua_pushnumber(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int ConvertUnixTimeToDateTime(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// The Unix seconds arrive as a Lua number and are truncated to uint before conversion.
			uint arg0 = (uint)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			System.DateTime o = GameTime.ConvertUnixTimeToDateTime(arg0);
			LuaInterface.ToLua.PushValue(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetNowTicks(System.IntPtr L) {
		try {
			// A static call with no arguments, so the count is 0 rather than 1.
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			long o = GameTime.GetNowTicks();
			// Ticks are pushed as int64 rather than a double. A double only holds integers exactly
			// up to 2^53, and tick counts can go past that.
			LuaInterface.LuaDLL.tolua_pushint64(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetNowMillisecond(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			ulong o = GameTime.GetNowMillisecond();
			// Pushed as an unsigned 64-bit value for the same reason, keeping full millisecond
			// precision.
			LuaInterface.LuaDLL.tolua_pushuint64(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetDaysOfCurrentMonth(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			GameTime obj = (GameTime)LuaInterface.ToLua.CheckObject(L, 1, typeof(GameTime));
			int o = obj.GetDaysOfCurrentMonth();
			// The day count is small enough to push as a plain Lua integer.
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetServerDateTime(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			GameTime obj = (GameTime)LuaInterface.ToLua.CheckObject(L, 1, typeof(GameTime));
			System.DateTime o = obj.GetServerDateTime();
			LuaInterface.ToLua.PushValue(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int SecondToStr(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// Fractional seconds are discarded by the int cast before formatting, so 90.9 is
			// formatted as 90.
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			string o = GameTime.SecondToStr(arg0);
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_startTime(System.IntPtr L) {
		try {
			// PushValue passes the static DateTime to Lua as a value, with no GameTime instance
			// involved.
			LuaInterface.ToLua.PushValue(L, GameTime.startTime);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_Instance(System.IntPtr L) {
		try {
			// Reads the static Instance property on each access, so Lua sees whatever it currently
			// returns.
			LuaInterface.ToLua.PushObject(L, GameTime.Instance);
			return 1;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_startTime(System.IntPtr L) {
		try {
			// The assigned value is read from index 2 because the setter call places the value
			// being assigned after the target at index 1.
			System.DateTime arg0 = (System.DateTime)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.DateTime));
			GameTime.startTime = arg0;
			return 0;
		} catch (System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
