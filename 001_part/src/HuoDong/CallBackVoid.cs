/// <summary>A call with nothing to pass, e.g. the events screen's red-dot refresh.</summary>
public delegate void CallBackVoid();
