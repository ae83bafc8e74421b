/*
 * Checks the ground pieces of the loaded scene against numbers derived from its 1080 by 1920
 * screen and orthographic size 5. The checks cover how the ground ball holds, respawns and drops,
 * the edge points of the ground zone and walls, and the background's scale. The wall test uses
 * Scene.Load alone, with no frame run.
 */
using UnityEngine;
using Xunit;
using static Helpers;

public class GroundViewTests {
    // 50 side pixels are 0.2604 world units; GroundManager's cameraMoved shifts every point 100 left.
    private const float side = 2.8125f + 50f * 5.625f / 1080f;

    [Fact]
    public void GroundBallHoldsRespawnsAndDropsOntoTheZone () {
        Scene scene = Start ();
        Transform ball = scene.ground.ballObject.transform;
        Rigidbody2D body = ball.GetComponent<Rigidbody2D> ();

        scene.ground.PrepareGame ();
        Vector3 held = ball.position;
        PlayerLoop.Run (1f);
        Assert.Equal (held, ball.position);

        scene.ground.RespawnBall ();
        Assert.Equal (new Vector3 (100f, 0f, 0f), ball.position);
        Assert.False (body.isKinematic);

        scene.ground.PrepareGame ();
        scene.ground.PrepareBall ();
        Assert.Equal (new Vector3 (100f, 10f, 0f), ball.position);
        Assert.False (body.isKinematic);
        PlayerLoop.Run (2.5f);
        // The zone lies at world y = -5 and the ball's radius is 0.5, so after falling from y = 10
        // the ball rests at -5 + 0.5 = -4.5.
        Assert.Equal (-4.5f, ball.position.y, 0.01f);
    }

    [Fact]
    public void GroundZoneIsOneUnitThenSpansTheScreen () {
        Scene scene = Start ();
        EdgeCollider2D zone = scene.zone.GetComponent<EdgeCollider2D> ();
        Near (new[] { new Vector2 (-0.5f, -5f), new Vector2 (0.5f, -5f) }, zone.points);

        scene.zone.UpdateGroundZone ();
        Near (new[] { new Vector2 (-side - 100f, -5f), new Vector2 (side - 100f, -5f) }, zone.points);
    }

    [Fact]
    public void WallsAreAnOpenPolylineOnlyWhileSet () {
        Scene scene = Scene.Load ();
        EdgeCollider2D walls = scene.walls.GetComponent<EdgeCollider2D> ();
        Assert.False (walls.enabled);

        scene.walls.SetEdges ();
        // 200 pixels above the top edge at 10 units per 1920 pixels: 5 + 1.0417 = 6.0417.
        float top = 5f + 200f * 10f / 1920f;
        Near (new[] { new Vector2 (side - 100f, -5f), new Vector2 (side - 100f, top), new Vector2 (-side - 100f, top), new Vector2 (-side - 100f, -5f) }, walls.points);
        Assert.True (walls.enabled);

        scene.walls.ClearEdges ();
        Assert.False (walls.enabled);
    }

    [Fact]
    public void BackgroundFitsTheScreenWidthAndLeavesAnAxisWithFitZero () {
        Scene scene = Start ();

        // 2.25 is the screen's 5.625 world units of width over the sprite's 2.5.
        Assert.Equal (new Vector3 (2.25f, 1f, 1f), scene.background.transform.localScale);
    }
}
