/*
 * Exposes the DelayHide component to Lua: Register declares it as a MonoBehaviour subclass and
 * binds Lua names to the static callbacks below. Each callback reads its arguments from the Lua
 * stack, acts on the component, and returns how many values it pushed. Every callback turns a
 * thrown exception into a Lua error through toluaL_exception.
 */
using System;
using LuaInterface;

public class DelayHideWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(DelayHide), typeof(UnityEngine.MonoBehaviour));
		L.RegFunction("resetHideTime", resetHideTime);
		L.RegFunction("reset", reset);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("hideTime", get_hideTime, set_hideTime);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int resetHideTime(IntPtr L)
	{
		try
		{
			// Exactly two arguments: the component as self at index 1 and the new time at index 2.
			ToLua.CheckArgsCount(L, 2);
			DelayHide delayHide = (DelayHide)ToLua.CheckObject(L, 1, typeof(DelayHide));
			float time = (float)LuaDLL.luaL_checknumber(L, 2);
			delayHide.resetHideTime(time);
			// Returns 0 because nothing is pushed back to Lua.
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int reset(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			DelayHide delayHide = (DelayHide)ToLua.CheckObject(L, 1, typeof(DelayHide));
			delayHide.reset();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object lhs = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Uses UnityEngine.Object's overloaded ==, so a destroyed component compares equal to
			// nil.
			bool b = lhs == rhs;
			LuaDLL.lua_pushboolean(L, b);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_hideTime(IntPtr L)
	{
		object o = null;
		try
		{
			// ToObject does no type check, so a nil self leaves o null and the field access
			// throws.
			o = ToLua.ToObject(L, 1);
			DelayHide delayHide = (DelayHide)o;
			float hideTime = delayHide.hideTime;
			LuaDLL.lua_pushnumber(L, hideTime);
			return 1;
		}
		catch (Exception e)
		{
			// A null o means self was nil, so a Lua-style indexing message replaces the raw
			// exception text.
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index hideTime on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_hideTime(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			DelayHide delayHide = (DelayHide)o;
			float hideTime = (float)LuaDLL.luaL_checknumber(L, 2);
			delayHide.hideTime = hideTime;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index hideTime on a nil value");
		}
	}
}
