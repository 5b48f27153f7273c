/*
 * Tests for the level components: the candy counter, the height readout, camera easing and shake,
 * objects that follow a target or the camera, sprite fade-in and timed removal. Each test builds
 * its objects with the SceneTest helpers, advances frames with Host.Step or Run, and then checks
 * text, positions, colours or whether an object still exists.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
    [Fact]
    public void PlayerCollectsCandyOthersDont()
    {
        TMP_Text text = new GameObject("Counter").AddComponent<TMP_Text>();
        new GameObject("CandyCounter").AddComponent<CandyCounter>().counterText = text;
        // The candies sit at y 0, 5 and 10, while the player starts at y 20, so at first it
        // touches none of them.
        Candy first = Trigger<Candy>(0, 0), second = Trigger<Candy>(0, 5), third = Trigger<Candy>(0, 10);
        Rigidbody2D player = Body("Player", 0, 20);
        player.gameObject.tag = "Player";
        // This untagged box overlaps the third candy, and that candy survives, which shows that
        // only a body tagged Player collects.
        Body("Box", 0, 10);

        player.position = new Vector2(0, 0);
        Run(0.1f);
        Assert.Equal("1 / 30", text.text);
        // Unity's bool conversion is false for a destroyed object, so !first checks that the
        // collected candy is gone.
        Assert.True(!first);
        player.position = new Vector2(0, 5);
        Run(0.1f);
        Assert.Equal("2 / 30", text.text);
        Assert.True(!second && third);
    }

    [Fact]
    public void HeightShowsRoundedHeightAboveBase()
    {
        TMP_Text text = new GameObject("Height").AddComponent<TMP_Text>();
        HeightCounter counter = new GameObject("HeightCounter").AddComponent<HeightCounter>();
        counter.heightText = text;
        counter.baseHeight = 2;
        // The readout starts at "-" and must keep it while no player is assigned.
        text.text = "-";
        Host.Step();
        Assert.Equal("-", text.text);

        counter.player = Inactive("Player", 0, 12.6f).transform;
        Host.Step();
        // 12.6 minus the base height of 2 is 10.6, which shows rounded as 11.
        Assert.Equal("11", text.text);
    }

    [Fact]
    public void CameraEasesToTargetAndShakesOff()
    {
        // Shake is called on the type, so a zero shake here starts the test without one left over
        // from another test.
        CameraFollow.Shake(0);
        Transform target = Inactive("Target", 10, 0).transform;
        GameObject camera = Inactive("Camera");
        Add<CameraFollow>(camera, ("target", target), ("offset", new Vector3(0, 0, -10)));
        camera.SetActive(true);
        // This CameraFollow has no target, and the last assert checks that it never moves.
        GameObject still = new GameObject("Still");
        still.AddComponent<CameraFollow>();
        still.transform.position = new Vector3(1, 1, 0);

        Host.Step();
        // One frame covers 5/60 of the 10 units to the target, about 0.833, so each frame eases by
        // distance × 5 × 1/60.
        Assert.Equal(10 * 5 / 60f, camera.transform.position.x, 4);
        Run(5);
        Assert.Equal(10, camera.transform.position.x, 3);
        Assert.Equal(-10, camera.transform.position.z, 3);

        CameraFollow.Shake(0.5f);
        Run(0.2f);
        float thrown = Vector3.Distance(camera.transform.position, new Vector3(10, 0, -10));
        // Partway through, the shake throws the camera off its resting point by more than 1e-4 but
        // at most the 0.5 amount.
        Assert.InRange(thrown, 1e-4f, 0.5f);
        Run(3);
        Assert.Equal(0, Vector3.Distance(camera.transform.position, new Vector3(10, 0, -10)), 3);
        Assert.Equal(new Vector3(1, 1, 0), still.transform.position);
    }

    [Fact]
    public void FollowerKeepsItsOffsetFromTargetOrCamera()
    {
        GameObject camera = Inactive("Camera", 2, 3);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.SetActive(true);
        FollowingObject follower = Add<FollowingObject>(Inactive("Follower"), ("target", Inactive("Target", 5, 5).transform), ("offset", new Vector3(1, 0, 0)));
        FollowingObject cameraFollower = Add<FollowingObject>(Inactive("Follower"), ("targetIsCamera", true), ("offset", new Vector3(0, -1, 0)));
        follower.gameObject.SetActive(true);
        cameraFollower.gameObject.SetActive(true);

        Host.Step();
        // (5, 5, 0) plus the (1, 0, 0) offset gives (6, 5, 0), and the camera at (2, 3, 0) plus
        // (0, -1, 0) gives (2, 2, 0).
        Assert.Equal(new Vector3(6, 5, 0), follower.transform.position);
        Assert.Equal(new Vector3(2, 2, 0), cameraFollower.transform.position);
    }

    [Fact]
    public void SpriteFadesInToItsOwnColour()
    {
        SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        sprite.color = new Color(1, 0, 0, 1);
        Add<ColorSet>(sprite.gameObject, ("spr", sprite));

        Host.Step();
        // After one frame only a little alpha has appeared, while the red channel keeps its own
        // value.
        Assert.InRange(sprite.color.a, 0.01f, 0.1f);
        Assert.Equal(1, sprite.color.r);
        Run(3);
        Assert.Equal(1, sprite.color.a, 3);
    }

    [Fact]
    public void ObjectGoesWhenItsTimerRunsOut()
    {
        GameObject timed = Inactive("Timed");
        Timer timer = Add<Timer>(timed, ("time", 1f));
        Add<DestroyByTime>(timed, ("timer", timer));
        timed.SetActive(true);
        GameObject disabled = Inactive("Disabled");
        Timer otherTimer = Add<Timer>(disabled, ("time", 1f));
        // This DestroyByTime is disabled, so the object outlives its timer, as the final assert
        // shows.
        Add<DestroyByTime>(disabled, ("timer", otherTimer)).enabled = false;
        disabled.SetActive(true);

        Run(0.9f);
        Assert.True(timed);
        Run(0.2f);
        // Past the one-second timer, only the object with the enabled DestroyByTime is gone.
        Assert.True(!timed && disabled);
    }
}
