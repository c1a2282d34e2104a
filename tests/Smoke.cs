using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Smoke
{
    [Fact]
    public void TestMoves()
    {
        Engine.Reset();
        Test test = null;
        Engine.Scene("S", () => test = new GameObject("T").AddComponent<Test>());
        UnityEngine.SceneManagement.SceneManager.LoadScene("S");
        Engine.Run(1f);
        Assert.InRange(test.transform.position.x, 4.9f, 5.1f);
    }
}
