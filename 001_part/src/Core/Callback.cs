/// <summary>What a screen runs for its opener when it closes.</summary>
public delegate void Callback();
