/*
 * Starts a scene and runs its first frame for tests, and compares point arrays component by
 * component within 0.001. The assembly attribute runs all tests one after another.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public static class Helpers {
    /// <summary>The scene as the example starts it: loaded, then its first frame.</summary>
    public static Scene Start () {
        Scene scene = Scene.Load ();
        PlayerLoop.Frame ();
        return scene;
    }

    public static void Near (Vector2[] expected, Vector2[] actual) {
        Assert.Equal (expected.Length, actual.Length);
        for (int i = 0; i < expected.Length; i++) {
            Assert.Equal (expected[i].x, actual[i].x, 0.001f);
            Assert.Equal (expected[i].y, actual[i].y, 0.001f);
        }
    }
}
