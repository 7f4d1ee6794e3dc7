using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class BoardTests
{
    [Fact]
    public async Task ARowWithOnePlainBlockAndTwoDoublesIsStillBuilt()
    {
        Play.Fresh();
        // Under seed 320 the first row has one plain block and draws two doubled ones.
        Random.InitState(320);
        Task load = Task.Run(() => Play.Load("Game"));
        Assert.True(await Task.WhenAny(load, Task.Delay(10000)) == load, "CreateRow did not finish");
        Assert.Single(Engine.Objects, o => o.GetComponent<Block>() != null);
    }
}
