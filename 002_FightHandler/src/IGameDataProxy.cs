using System.Collections.Generic;

/// <summary>The player's data as the fight-side scripts read it.</summary>
public interface IGameDataProxy
{
	Dictionary<int, object> ServiceData();

	int GetRoleProperty(int propertyId);

	/// <summary>The player's heroes in order.</summary>
	List<CortegeProperty> CortegeListOrder { get; }

	/// <summary>The id of the role's own hero.</summary>
	long RoleCortegeId { get; }
}
