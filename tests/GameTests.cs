using System;
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// the game's state (HugManager, the scene, the time) is shared
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for every test, so the constructor registers Level-0 and Level-1
/// again each time.
/// </summary>
public class GameTests
{
    public GameTests() => Program.AddLevels();

    /// <summary>
    /// Each frame is 0.02 s, the same step the host uses.
    /// </summary>
    static void Frames(int count, params KeyCode[] keys)
    {
        for (int i = 0; i < count; i++) Engine.Step(0.02f, keys);
    }

    /// <summary>
    /// The tolerance is looser than Vector3's own 1e-5 equality, which allows for float rounding
    /// over many frames.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

    static GameObject Find(string name) => Program.Find(name);

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void FlyingPlatformLoopsItsSavedRouteAtSpeedOne()
    {
        // The route file is keyed by scene name, so it must be saved as "Route" before that scene
        // opens; Rock gets no entry.
        ResourceManager.SaveFlyingPlatformData("Route", new Dictionary<string, Vector3[]>
        {
            ["Ufo"] = new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(1, 0, 1) },
            ["Pad"] = new[] { Vector3.zero, Vector3.zero, new Vector3(1, 0, 0) }
        });
        // Every object starts at (5, 0, 5), so the expected positions below show that the saved
        // route, not the build position, places a platform.
        Engine.AddScene("Route", () =>
        {
            foreach (string name in new[] { "Ufo", "Rock", "Pad" })
            {
                var obj = new GameObject(name);
                obj.transform.position = new Vector3(5, 0, 5);
                obj.AddComponent<Rigidbody>();
                obj.AddComponent<FlyingPlatformMovement>();
            }
        });
        Engine.Open("Route");
        var path = new List<Vector3>();
        var pad = new List<Vector3>();
        for (int i = 0; i < 13; i++)
        {
            Engine.Step(0.3f);
            path.Add(Find("Ufo").transform.position);
            pad.Add(Find("Pad").transform.position);
        }
        // One 0.3 s frame moves the platform 0.3 along x from the first waypoint, speed one: frame
        // 4 ends at x 1.2, past (1, 0, 0), frame 5 is at (1, 0, 0.3) on the next leg, and frame 13
        // is back at (0.3, 0, 0).
        Near(new Vector3(0.3f, 0, 0), path[0]);
        Near(new Vector3(1.2f, 0, 0), path[3]);
        Near(new Vector3(1, 0, 0.3f), path[4]);
        Near(new Vector3(0.3f, 0, 0), path[12]);
        // a repeated waypoint holds the platform still for a frame, at the start and on each loop
        Near(Vector3.zero, pad[0]);
        Near(new Vector3(0.3f, 0, 0), pad[8]);
        // With no saved route, Rock stays where it was built and its movement script ends up
        // disabled.
        Near(new Vector3(5, 0, 5), Find("Rock").transform.position);
        Assert.False(Find("Rock").GetComponent<FlyingPlatformMovement>().enabled);
    }

    [Fact]
    public void MazeMenuLaysPlatformsAndAliensOnTheGrid()
    {
        // Passing -1 as the flying index makes no alien fly, so only the grid step matters here.
        Engine.AddScene("Maze", () => Program.Level(new[] { 3, 10 }, new[] { 10 }, -1));
        Engine.Open("Maze");
        Assert.True(EditorApplication.ExecuteMenuItem("Preprocess/Maze Position"));
        // A platform and an alien of the same index land on the same spot with the same body
        // scales.
        foreach (string name in new[] { "Platform-10", "Alien-10" })
        {
            Transform piece = Find(name).transform;
            Near(new Vector3(36, 0, 12), piece.position);
            Near(new Vector3(5.5f, 0.6f, 5.5f), piece.Find("Body-0").localScale);
            Near(new Vector3(2, 2, 2), piece.Find("Body-1").localScale);
        }
        Near(new Vector3(36, 0, 0), Find("Platform-3").transform.position);
    }

    [Fact]
    public void FlyingPlatformsMenuAddsMovementAndLinesAndSavesTheRoute()
    {
        Engine.AddScene("Fly", () => Program.Level(new[] { 0 }, new[] { 0, 8 }, 8));
        Engine.Open("Fly");
        EditorApplication.ExecuteMenuItem("Preprocess/Maze Position");
        EditorApplication.ExecuteMenuItem("Preprocess/Flying Platforms");
        // Running the step a second time still leaves three line renderers, so a repeat does not
        // add more.
        EditorApplication.ExecuteMenuItem("Preprocess/Flying Platforms");
        Transform alien = Find("Alien-8").transform;
        Assert.True(alien.GetComponent<FlyingPlatformMovement>());
        Assert.False(Find("Alien-0").GetComponent<FlyingPlatformMovement>());
        Assert.Equal(3, Object.FindObjectsOfType<LineRenderer>().Length);
        Assert.True(alien.Find("ReferenceLine-2"));
        // The alien was moved to (12, 0, 12) by the maze step, and its reference points, built at
        // (0, 3, 6) and (6, 3, 6), moved with it to (12, 3, 18) and (18, 3, 18).
        Assert.Equal("Alien-8 12 0 12 12 3 18 18 3 18", File.ReadAllText("Assets/Resources/Fly-fpdata.txt"));

        // With one reference point gone, running the step again takes away both the movement and
        // every line.
        Object.DestroyImmediate(alien.Find("ReferencePoint-1").gameObject);
        EditorApplication.ExecuteMenuItem("Preprocess/Flying Platforms");
        Assert.False(alien.GetComponent<FlyingPlatformMovement>());
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
    }

    [Fact]
    public void RemoveAllLinesMenuRemovesTheReferenceLines()
    {
        // Opening Level-0 runs both preprocess steps, and Alien-23 flies there, so lines exist
        // before the menu item runs.
        Engine.Open("Level-0");
        Assert.NotEmpty(Object.FindObjectsOfType<LineRenderer>());
        EditorApplication.ExecuteMenuItem("Preprocess/Remove All Reference Lines");
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
    }

    [Fact]
    public void NOrHuggingEveryAlienLoadsTheNextLevelAndLevelZeroAfterTheLast()
    {
        Engine.Open("Level-0");
        Frames(1);
        // The scene asked for is opened at the end of that same Step, so the check right after
        // sees Level-1.
        Frames(1, KeyCode.N);
        Assert.Equal("Level-1", Scene);
        Frames(1);
        Assert.Equal("Level-1", Scene);
        foreach (var alien in Object.FindObjectsOfType<Alien>()) Program.Contact("OnCollisionEnter", alien.name);
        // Level-1 is the last level, so hugging all its aliens goes back to Level-0.
        Frames(1);
        Assert.Equal("Level-0", Scene);
    }

    [Fact]
    public void ArrowsAccelerateTurnAndCapTheHorizontalSpeedWithTheCameraBehind()
    {
        Engine.Open("Level-0");
        Rigidbody body = Find("Player").GetComponent<Rigidbody>();
        // Ten frames (0.2 s) of UpArrow give speed 2 along the forward z direction, and five
        // frames of DownArrow take 1 off again.
        Frames(10, KeyCode.UpArrow);
        Near(new Vector3(0, 0, 2), body.velocity);
        Frames(5, KeyCode.DownArrow);
        Near(new Vector3(0, 0, 1), body.velocity);
        // A horizontal speed of 10 is scaled down to 8: 6 and 8 become 4.8 and 6.4, while the
        // vertical 3 is left alone.
        body.velocity = new Vector3(6, 3, 8);
        Frames(1);
        Near(new Vector3(4.8f, 3, 6.4f), body.velocity);

        body.velocity = Vector3.zero;
        // Ten frames of LeftArrow turn the heading by 0.4 rad; the camera must then sit 5 behind
        // the player along that heading and 2 above it, with yaw -0.4 rad in degrees.
        Frames(10, KeyCode.LeftArrow);
        Transform camera = Find("CameraRig").transform;
        var heading = new Vector3(-(float) Math.Sin(0.4), 0, (float) Math.Cos(0.4));
        Near(body.transform.position - heading * 5 + new Vector3(0, 2, 0), camera.position);
        Assert.Equal(-0.4 * 180 / Math.PI, camera.rotation.eulerAngles.y, 2);
        Frames(5, KeyCode.RightArrow);
        Assert.Equal(-0.2 * 180 / Math.PI, camera.rotation.eulerAngles.y, 2);
    }

    [Fact]
    public void SpaceJumpsFromAnUpwardContactOnlyOncePerDelay()
    {
        Engine.Open("Level-0");
        Rigidbody body = Find("Player").GetComponent<Rigidbody>();
        Frames(10);
        // A contact whose normal is sideways must not allow a jump.
        Find("Player").SendMessage("OnCollisionEnter", new Collision(Find("Platform-1"), new Vector3(1, 0, 0)));
        Frames(1, KeyCode.Space);
        Assert.Equal(0, body.velocity.y);
        Frames(10);
        Program.Contact("OnCollisionEnter", "Platform-0");
        Frames(1, KeyCode.Space);
        Assert.Equal(8, body.velocity.y);
        Frames(2, KeyCode.Space);
        Assert.Equal(8, body.velocity.y);
        Frames(10);
        Program.Contact("OnCollisionExit", "Platform-0");
        Frames(1, KeyCode.Space);
        Assert.Equal(8, body.velocity.y);
    }

    [Fact]
    public void OnlyThePlayerHugsAnAlien()
    {
        Engine.Open("Level-0");
        Frames(1);
        Renderer[] renderers = Find("Alien-2").transform.GetComponentsInChildren<Renderer>();
        // A contact from a platform, not the player, must leave the alien's renderers unchanged.
        Find("Alien-2").SendMessage("OnCollisionEnter", new Collision(Find("Platform-0"), Vector3.zero));
        Assert.DoesNotContain(renderers, renderer => renderer.material == Program.Hugged);
        Program.Contact("OnCollisionEnter", "Alien-2");
        Assert.All(renderers, renderer => Assert.Same(Program.Hugged, renderer.material));
        Find("Alien-23").SendMessage("OnCollisionEnter", new Collision(Find("Platform-0"), Vector3.zero));
        Assert.False(HugManager.AreAllHugged());
        // Level-0 has aliens 2 and 23, so only after the player touches both are all hugged.
        Program.Contact("OnCollisionEnter", "Alien-23");
        Assert.True(HugManager.AreAllHugged());
    }

    [Fact]
    public void FallOrRRestartsNOutsideALevelThrowsAndEscapeQuits()
    {
        Engine.Open("Level-0");
        Frames(1);
        GameObject player = Find("Player");
        // Below -11 the player's scene is reopened, which destroys the old player, so it converts
        // to false.
        player.transform.position = new Vector3(0, -11, 0);
        Frames(1);
        Assert.False(player);
        player = Find("Player");
        Frames(1, KeyCode.R);
        Assert.False(player);
        Assert.Equal("Level-0", Scene);
        // Quitting is static and Escape sets it, so it is cleared first to make the check
        // meaningful.
        Engine.Quitting = false;
        Frames(1, KeyCode.Escape);
        Assert.True(Engine.Quitting);

        Engine.AddScene("Menu", () => Program.Level(new[] { 0 }, new[] { 0 }, -1));
        Engine.Open("Menu");
        Frames(1);
        // Engine.Call invokes scripts with DoNotWrapExceptions, so the script's own Exception
        // reaches Assert.Throws, which needs that exact type.
        Assert.Throws<Exception>(() => Frames(1, KeyCode.N));
    }
}
