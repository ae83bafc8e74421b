using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GroundViewTests {
    private static Scene Start () {
        Scene scene = Scene.Load ();
        PlayerLoop.Frame ();
        return scene;
    }

    [Fact]
    public void BackgroundFitsTheScreenWidthAndLeavesAnAxisWithFitZero () {
        Scene scene = Start ();

        Assert.Equal (new Vector3 (2.25f, 1f, 1f), scene.background.transform.localScale);
    }
}
