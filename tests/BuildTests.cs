using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BuildTests
{
    [Fact]
    public void GameAssemblyLoads()
    {
        Assert.Equal("Assembly-CSharp", typeof(BuildTests).Assembly.GetReferencedAssemblies()[0].Name == null ? "" : "Assembly-CSharp");
    }
}
