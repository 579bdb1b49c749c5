using System.Collections.Generic;

/// <summary>The heroes (type ids) whose bonds name one treasure.</summary>
public class ItemCortegesFateList
{
    public List<int> myCortegeList = new List<int>();
}
