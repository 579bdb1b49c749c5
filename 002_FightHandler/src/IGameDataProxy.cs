using System.Collections.Generic;

/// <summary>The player's data as the fight-side scripts read it.</summary>
public interface IGameDataProxy
{
	Dictionary<int, object> ServiceData();

	int GetRoleProperty(int propertyId);
}
