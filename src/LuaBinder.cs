using LuaInterface;

/// <summary>
/// Registers every wrap with Lua; the game calls Bind once it has made its LuaState.
/// </summary>
public static class LuaBinder
{
	public static void Bind(LuaState L)
	{
		GameTimeWrap.Register(L);
		DelayHideWrap.Register(L);
	}
}
