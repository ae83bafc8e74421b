/*
 * Each test drives a freshly loaded scene through the game manager and simulated pointer input,
 * and advances time with PlayerLoop.Run or Frame. It then checks the on-screen text, screen and
 * mode, line colliders, the parent's rise, points, and the calls recorded by the advertising,
 * analytics and social stubs. Rounds only run after a short delay, so most tests call Play first.
 * Screen pixels map to world units at 192 pixels a unit, with pixel (540, 960) at the origin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.KTB2;
using Game.Manager;
using UnityEngine;
using Xunit;
using static Helpers;

public class RoundTests {
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own started scene.
    /// </summary>
    private readonly Scene scene = Start ();
    private GameManager game => scene.game;
    /// <summary>
    /// The social stub records each call as a string such as "ReportPainter 1".
    /// </summary>
    private List<string> social => scene.manager.social_platforms.calls;

    /// <summary>Starts a round and waits until it runs.</summary>
    private void Play () {
        game.StartNewGame ();
        // The round starts between 0.5 and 0.62 seconds after StartNewGame, as the first test
        // shows.
        PlayerLoop.Run (0.62f);
    }

    /// <summary>Keeps the ball in view for as long as a test needs.</summary>
    private void HoldBall () {
        // A kinematic body is not pulled by gravity, so the ball stays at its start instead of
        // leaving the view, which ends a round within two seconds.
        scene.ball.GetComponent<Rigidbody2D> ().isKinematic = true;
    }

    /// <summary>Presses at the first x, drags through the others and releases, at one y.</summary>
    private void Stroke (float y, params float[] xs) {
        // The flags mark press and release. The release repeats the last x, so the stroke ends
        // where it was dragged.
        Program.Pointer (xs[0], y, true, false);
        foreach (float x in xs.Skip (1)) Program.Pointer (x, y, false, false);
        Program.Pointer (xs.Last (), y, false, true);
    }

    [Fact]
    public void StartNewGameHoldsTheBallThenPlays () {
        game.StartNewGame ();
        Assert.Equal ("Get ready!", game.pointsObject.text);
        // During the delay the round is not running and the ball is held at its start.
        PlayerLoop.Run (0.5f);
        Assert.False (game.runGame);
        Assert.Equal (new Vector3 (0f, 3.8f, 0f), scene.ball.transform.position);

        PlayerLoop.Run (0.12f);
        Assert.True (game.runGame);
        Assert.Equal (GameMode.Playing, scene.manager.gameMode);
        Assert.Equal (ScreenType.GameScreen, scene.manager.gameScreen);
        Assert.Equal (new[] { "ShowBanner" }, scene.manager.advertisiment.calls);
        Assert.Contains ("LogScreen Playing", scene.manager.analytics.calls);
        PlayerLoop.Run (0.2f);
        Vector3 falling = scene.ball.transform.position;
        Assert.True (falling.y < 3.8f);

        // A second start while a round runs leaves the ball where it is and shows no second
        // banner.
        game.StartNewGame ();
        Assert.Equal (falling, scene.ball.transform.position);
        Assert.Single (scene.manager.advertisiment.calls);
    }

    [Fact]
    public void StrokeLeavesALineUnderTheParentAtThePointer () {
        Play ();
        HoldBall ();
        // Pixels 300, 540 and 780 map to x -1.25, 0 and 1.25, since 240 pixels are 1.25 units. The
        // repeated 300 and the release at 780 add no points of their own.
        Stroke (800f, 300f, 300f, 540f, 780f);

        DrawLine line = scene.parent.GetComponentInChildren<DrawLine> ();
        Assert.Equal (1, scene.parent.childCount);
        Vector2[] points = line.GetComponent<EdgeCollider2D> ().points;
        Assert.Equal (new[] { -1.25f, 0f, 1.25f }, points.Select (p => MathF.Round (p.x, 3)));
        // Each point is the pointer less the parent's rise since the stroke began: 0.03 a frame.
        Assert.Equal (new[] { -0.833f, -0.863f, -0.893f }, points.Select (p => MathF.Round (p.y, 3)));
        // The line is a child of the parent, so its points rise with it.
        float y = line.transform.position.y + points[0].y;
        float parentY = scene.parent.position.y;
        PlayerLoop.Run (1f);
        Assert.Equal (scene.parent.position.y - parentY, line.transform.position.y + points[0].y - y, 0.001f);
    }

    [Fact]
    public void OnePointStrokeIsDroppedAndTheBallClosesAStroke () {
        Play ();
        HoldBall ();
        // A stroke with a single point leaves no line behind.
        Stroke (800f, 300f);
        Assert.Equal (0, scene.parent.childCount);

        // The ball is at (0, 3.8): pixel 540, 1690.
        Program.Pointer (540f, 1200f, true, false);
        Program.Pointer (540f, 1400f, false, false);
        Program.Pointer (540f, 1690f, false, false);
        Program.Pointer (300f, 1000f, false, false);
        Program.Pointer (300f, 1000f, false, true);
        DrawLine line = scene.parent.GetComponentInChildren<DrawLine> ();
        // The line's collider ends at the ball's height, and the moves after it add nothing.
        Assert.Equal (2, line.ColliderPoints.Count);
        Assert.Equal (3.8f, line.ColliderPoints[1].y, 0.05f);

        game.DeadlyTouch ();
        // The one finished line is reported here. With no lines drawn, the report is
        // "ReportPainter 0".
        Assert.Contains ("ReportPainter 1", social);
    }

    [Fact]
    public void LineStopsCollidingAsItFadesAndIsRemoved () {
        Play ();
        HoldBall ();
        Stroke (800f, 300f, 300f, 540f);
        EdgeCollider2D edge = scene.parent.GetComponentInChildren<EdgeCollider2D> ();

        // The collider stays active until about 14.5 seconds and is off by 14.9. The line object
        // remains at 15.8 and is gone by 16.2.
        PlayerLoop.Run (14.5f);
        Assert.True (edge.enabled);
        PlayerLoop.Run (0.4f);
        Assert.False (edge.enabled);
        PlayerLoop.Run (0.9f);
        Assert.Equal (1, scene.parent.childCount);
        PlayerLoop.Run (0.4f);
        Assert.Equal (0, scene.parent.childCount);
    }

    [Fact]
    public void ParentRisesAndPointsFollowTheHeight () {
        Play ();
        float start = scene.parent.position.y;
        PlayerLoop.Run (1f);

        float y = scene.parent.position.y;
        // One second of Run is 50 frames here, with a rise of 0.03 a frame.
        Assert.Equal (start + 50 * 0.03f, y, 0.02f);
        // Points are the height divided by 1.5. Convert.ToInt32 rounds halves to the even number.
        Assert.Equal (Convert.ToInt32 (y / 1.5f), game.points);
        // The points text catches up one frame later.
        PlayerLoop.Frame ();
        Assert.Equal (game.points.ToString (), game.pointsObject.text);
    }

    [Fact]
    public void SpeedIsCappedAndPointsGoPast32767 () {
        Play ();
        HoldBall ();
        scene.parent.position = new Vector3 (0f, 60000f, 0f);
        PlayerLoop.Frame ();
        // 60000 / 1.5 = 40000, which is past 32767.
        Assert.Equal (40000, game.points);

        float y = scene.parent.position.y;
        PlayerLoop.Frame ();
        // Even at this height, the parent rises only about 0.1 a frame.
        Assert.Equal (0.1f, scene.parent.position.y - y, 0.01f);
    }

    [Fact]
    public void PauseStopsTimeAndResumeKeepsThePoints () {
        // Pausing before any round has started logs nothing to analytics.
        game.PauseGame ();
        Assert.Empty (scene.manager.analytics.calls);

        Play ();
        PlayerLoop.Run (0.3f);
        int points = game.points;
        float y = scene.parent.position.y;
        game.PauseGame ();
        Assert.Equal ("Paused!", game.pointsObject.text);
        Assert.Equal (ScreenType.PauseScreen, scene.manager.gameScreen);
        Assert.Equal (GameMode.Blocked, scene.manager.gameMode);
        Assert.Equal ("HideBanner", scene.manager.advertisiment.calls.Last ());
        float time = Time.time;
        PlayerLoop.Run (1f);
        // Time.time does not advance while the game is paused, so neither the parent nor the
        // points move.
        Assert.Equal (time, Time.time);
        Assert.Equal (y, scene.parent.position.y);
        Assert.Equal (points, game.points);

        game.ResumeGame ();
        Assert.Equal ("Get ready!", game.pointsObject.text);
        // Resuming waits through the same ready delay before play continues.
        PlayerLoop.Run (0.62f);
        Assert.True (game.runGame);
        Assert.True (scene.parent.position.y > y);
        Assert.True (game.points >= points);
    }

    [Fact]
    public void BallOutOfViewEndsTheRoundOnce () {
        Play ();
        // Left free, the ball falls out of view within these two seconds.
        PlayerLoop.Run (2f);

        Assert.Equal ("Game over!", game.pointsObject.text);
        Assert.Equal (ScreenType.GameOverScreen, scene.manager.gameScreen);
        Assert.Equal (GameMode.Blocked, scene.manager.gameMode);
        string final = game.pointsGameOverObject.text;
        Assert.Contains ("ReportLifeSaver " + final, social);
        Assert.Contains ("ReportScore " + final + " LEADERBOARD_SCORE_ID_PLACEHOLDER", social);
        // The time score starts with "1.", so the round lasted between one and two seconds.
        Assert.Contains (social, c => c.StartsWith ("ReportScore 1.") && c.EndsWith ("LEADERBOARD_TIME_ID_PLACEHOLDER"));
        Assert.Contains ("ReportPainter 0", social);
        Assert.Equal ("ShowInterstitial", scene.manager.advertisiment.calls.Last ());

        int reports = social.Count;
        // The round is already over, so another deadly touch sends no further reports.
        game.DeadlyTouch ();
        Assert.Equal (reports, social.Count);
    }

    [Theory]
    [InlineData (4.7f)] // in view, on the top deadly edge
    [InlineData (-6f)] // out of view, clear of the bottom one
    public void DeadlyEdgeOrLeavingTheViewEndsTheRound (float y) {
        Play ();
        scene.ball.transform.position = new Vector3 (0f, y, 0f);
        PlayerLoop.Frame ();

        Assert.Equal ("Game over!", game.pointsObject.text);
    }

    [Theory]
    [InlineData (2, false, false)]
    [InlineData (3, true, false)]
    [InlineData (4, true, false)]
    [InlineData (5, true, true)]
    public void AchievementAndDeathAreReportedFromTheirThresholds (int points, bool achievement, bool death) {
        Play ();
        game.points = points;
        // The tests show progress is reported from 3 points, and death from 5 points.
        game.DeadlyTouch ();

        Assert.Equal (achievement, social.Any (c => c.StartsWith ("ReportProgress")));
        Assert.Equal (death, social.Contains ("ReportDeath"));
    }

    [Fact]
    public void EdgesLieThePaddingBeyondTheScreen () {
        // The scene is loaded without Start, so the padding is set before the first frame builds
        // the edges.
        Scene scene = Scene.Load ();
        scene.game.edgePaddings = 60f;
        PlayerLoop.Frame ();

        // 60 pixels are 0.3125 world units on either axis; the edges are top, bottom, left, right.
        float x = 2.8125f + 0.3125f, y = 5f + 0.3125f;
        EdgeCollider2D[] edges = scene.boundaries.GetComponents<EdgeCollider2D> ();
        Near (new[] { new Vector2 (-x, y), new Vector2 (x, y) }, edges[0].points);
        Near (new[] { new Vector2 (-x, -y), new Vector2 (x, -y) }, edges[1].points);
        Near (new[] { new Vector2 (-x, y), new Vector2 (-x, -y) }, edges[2].points);
        Near (new[] { new Vector2 (x, y), new Vector2 (x, -y) }, edges[3].points);
        // All four edges are enabled.
        Assert.All (edges, e => Assert.True (e.enabled));
    }
}
