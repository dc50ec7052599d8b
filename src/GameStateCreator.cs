using System;
using VeldaVel.States;

/// <summary>
/// Makes the program's state views by type; an unknown type gives null.
/// </summary>
public class GameStateCreator : IStateCreator
{
	public BaseStateView create(String type)
	{
		if (type == BattleStateView.TYPE)
		{
			return new BattleStateView();
		}
		return null;
	}

	public void createAsync(String type, CallBackDelegate callback)
	{
		callback(create(type));
	}
}
