// Stand-in for the ToLua binding library (namespace LuaInterface), which no registry serves. It hands
// the Lua work on to KeraLua (Lua 5.4) and holds only the members that this project calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate int LuaCSFunction(IntPtr L);

	/// <summary>
	/// Marks a method that native code calls back; KeraLua needs no more than the delegate.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}

	/// <summary>
	/// A Lua state with the standard libraries. BeginClass ... EndClass makes a global table named
	/// after the class, which is also the metatable of every instance of it pushed to Lua.
	/// </summary>
	public class LuaState
	{
		// A Lua error raised from C# would longjmp across its frames, so a callback returns the
		// marker and a message instead, and wrap raises the error in Lua.
		const string Prelude = @"
local marker = {}
local function wrap(f)
	return function(...)
		local r = table.pack(f(...))
		if r[1] == marker then error(r[2], 2) end
		return table.unpack(r, 1, r.n)
	end
end
local function class(T, vars)
	local function index(o, k)
		local v = vars[k]
		if v then return v[1](o) end
		return rawget(T, k)
	end
	local function newindex(o, k, value)
		local v = vars[k]
		if not v then return rawset(o, k, value) end
		if not v[2] then error(k .. ' is read-only', 2) end
		return v[2](o, value)
	end
	T.__index, T.__newindex = index, newindex
	setmetatable(T, {__index = index, __newindex = newindex})
end
return marker, wrap, class";

		readonly Lua lua = new Lua();
		string className;

		public LuaState()
		{
			lua.DoString(Prelude);
			lua.SetField((int)LuaRegistry.Index, "tolua_class");
			lua.SetField((int)LuaRegistry.Index, "tolua_wrap");
			lua.SetField((int)LuaRegistry.Index, "tolua_marker");
		}

		public object this[string name]
		{
			set
			{
				ToLua.PushObject(lua.Handle, value);
				lua.SetGlobal(name);
			}
		}

		public void DoString(string chunk)
		{
			int top = lua.GetTop();
			if (lua.DoString(chunk))
			{
				string message = lua.ToString(-1);
				lua.SetTop(top);
				throw new Exception(message);
			}
			lua.SetTop(top);
		}

		// No base type given here is registered itself, so it is not used.
		public void BeginClass(Type t, Type baseType)
		{
			className = t.Name;
			ToLua.PushMetatable(lua, t);
			lua.NewTable();
		}

		public void RegFunction(string name, LuaCSFunction func)
		{
			PushWrapped(func);
			lua.SetField(-3, name);
		}

		public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
		{
			lua.NewTable();
			PushWrapped(get);
			lua.RawSetInteger(-2, 1);
			if (set != null)
			{
				PushWrapped(set);
				lua.RawSetInteger(-2, 2);
			}
			lua.SetField(-2, name);
		}

		public void EndClass()
		{
			lua.PushCopy(-2);
			lua.SetGlobal(className);
			lua.GetField(LuaRegistry.Index, "tolua_class");
			lua.Insert(-3);
			lua.Call(2, 0);
		}

		void PushWrapped(LuaCSFunction func)
		{
			lua.GetField(LuaRegistry.Index, "tolua_wrap");
			ToLua.PushFunction(lua, new LuaFunction(func));
			lua.Call(1, 1);
		}
	}

	/// <summary>
	/// Moves C# objects to and from Lua as userdata, each tied to its object by its address.
	/// </summary>
	public static class ToLua
	{
		static readonly ConcurrentDictionary<IntPtr, object> objects = new ConcurrentDictionary<IntPtr, object>();
		// Native code holds only pointers to these delegates, so they are kept from the collector here.
		static readonly List<LuaFunction> functions = new List<LuaFunction>();
		static readonly LuaFunction toString = op_ToString;
		static readonly LuaFunction collect = Collect;

		internal static void PushFunction(Lua lua, LuaFunction func)
		{
			functions.Add(func);
			lua.PushCFunction(func);
		}

		internal static void PushMetatable(Lua lua, Type t)
		{
			if (lua.GetField(LuaRegistry.Index, t.FullName) != LuaType.Nil)
			{
				return;
			}
			lua.Pop(1);
			lua.NewTable();
			lua.PushCFunction(toString);
			lua.SetField(-2, "__tostring");
			lua.PushCFunction(collect);
			lua.SetField(-2, "__gc");
			lua.PushCopy(-1);
			lua.SetField((int)LuaRegistry.Index, t.FullName);
		}

		public static void PushObject(IntPtr L, object obj)
		{
			Lua lua = Lua.FromIntPtr(L);
			if (obj == null)
			{
				lua.PushNil();
				return;
			}
			objects[lua.NewUserData(1)] = obj;
			PushMetatable(lua, obj.GetType());
			lua.SetMetaTable(-2);
		}

		public static void PushValue(IntPtr L, ValueType value)
		{
			PushObject(L, value);
		}

		public static object ToObject(IntPtr L, int stackPos)
		{
			objects.TryGetValue(Lua.FromIntPtr(L).ToUserData(stackPos), out object obj);
			return obj;
		}

		public static object CheckObject(IntPtr L, int stackPos, Type type)
		{
			object obj = ToObject(L, stackPos);
			if (!type.IsInstanceOfType(obj))
			{
				throw LuaDLL.ArgumentError(L, stackPos, type.Name);
			}
			return obj;
		}

		public static void CheckArgsCount(IntPtr L, int count)
		{
			int top = LuaDLL.lua_gettop(L);
			if (top != count)
			{
				throw new Exception(string.Format("wrong number of arguments: {0} expected, got {1}", count, top));
			}
		}

		public static int op_ToString(IntPtr L)
		{
			LuaDLL.lua_pushstring(L, Convert.ToString(ToObject(L, 1)));
			return 1;
		}

		// Lua also collects while it closes, when KeraLua can no longer find its Lua object, so
		// this asks the native library directly.
		[DllImport("lua54", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr lua_touserdata(IntPtr L, int index);

		static int Collect(IntPtr L)
		{
			objects.TryRemove(lua_touserdata(L, 1), out _);
			return 0;
		}
	}

	/// <summary>
	/// ToLua's calls into Lua. None of them raises a Lua error: the checks throw C# exceptions, and
	/// the error calls leave their message for the Lua-side wrapper.
	/// </summary>
	public static class LuaDLL
	{
		public static int lua_gettop(IntPtr L)
		{
			return Lua.FromIntPtr(L).GetTop();
		}

		public static void lua_pushnumber(IntPtr L, double number)
		{
			Lua.FromIntPtr(L).PushNumber(number);
		}

		public static void lua_pushinteger(IntPtr L, long n)
		{
			Lua.FromIntPtr(L).PushInteger(n);
		}

		public static void lua_pushboolean(IntPtr L, bool value)
		{
			Lua.FromIntPtr(L).PushBoolean(value);
		}

		public static void lua_pushstring(IntPtr L, string str)
		{
			Lua.FromIntPtr(L).PushString(str);
		}

		public static void tolua_pushint64(IntPtr L, long n)
		{
			lua_pushinteger(L, n);
		}

		public static void tolua_pushuint64(IntPtr L, ulong n)
		{
			lua_pushinteger(L, (long)n);
		}

		public static double luaL_checknumber(IntPtr L, int stackPos)
		{
			double? number = Lua.FromIntPtr(L).ToNumberX(stackPos);
			if (number == null)
			{
				throw ArgumentError(L, stackPos, "number");
			}
			return number.Value;
		}

		internal static Exception ArgumentError(IntPtr L, int stackPos, string expected)
		{
			return new Exception(string.Format("bad argument #{0} ({1} expected, got {2})", stackPos, expected, Lua.FromIntPtr(L).TypeName(stackPos)));
		}

		public static int luaL_throw(IntPtr L, string message)
		{
			Lua lua = Lua.FromIntPtr(L);
			lua.GetField(LuaRegistry.Index, "tolua_marker");
			lua.PushString(message);
			return 2;
		}

		public static int toluaL_exception(IntPtr L, Exception e)
		{
			return luaL_throw(L, e.Message);
		}

		public static int toluaL_exception(IntPtr L, Exception e, string message)
		{
			return luaL_throw(L, message);
		}
	}
}
