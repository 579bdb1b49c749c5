using Xunit;

/// <summary>The engine stand-in is one static world: tests that start it run one at a time.</summary>
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }
