/*
 * Drives the climbing scripts with mouse clicks, key presses and timed runs. It checks the
 * two-hand grab on spring joints, the hand's bend and stretch, the lollipop's slow motion, the
 * sled and garland rides, falling obstacles with their spawner and trigger zone, and the
 * quick-time key sequences. Rig puts a camera and a player at the origin, and many expected
 * numbers follow from the 1 × 1 boxes that Box places on layer 6. Click and Release each end with
 * one step, while States advances a second before reading colours, so every check through it also
 * spends time.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ClimbTests : SceneTest
{
    private Rigidbody2D body;
    private TwoHandsClimb climb;
    private LineRenderer leftLine, rightLine;
    private Hand leftHand;
    private Animator animator;

    // A camera at the origin and a player there whose hands reach for boxes on layer 6.
    private void Rig()
    {
        // Each object is built inactive and switched on only after its fields are set, so its
        // components wake with those values already in place.
        GameObject camera = Inactive("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.SetActive(true);
        GameObject player = Inactive("Player");
        body = Add<Rigidbody2D>(player);
        // With zero gravity the player does not fall between grabs, so the expected positions and
        // velocities leave gravity out.
        body.gravityScale = 0;
        Add<BoxCollider2D>(player);
        animator = Add<Animator>(player);
        leftHand = HandObject();
        Hand rightHand = HandObject();
        climb = Add<TwoHandsClimb>(player, ("leftHand", leftHand), ("leftHandTarget", leftHand.target), ("rightHand", rightHand),
            ("rightHandTarget", rightHand.target), ("animator", animator), ("animKey", "Hold"));
        climb.playerRb = body;
        climb.leftHandOrigin = climb.rightHandOrigin = player.transform;
        climb.leftLine = leftLine = new GameObject("LeftLine").AddComponent<LineRenderer>();
        climb.rightLine = rightLine = new GameObject("RightLine").AddComponent<LineRenderer>();
        // The mask is bit 6 only (64), matching Box's layer. The player's own box is left out as
        // long as its layer is not 6; a ray starting inside it would otherwise hit at distance 0.
        climb.climbable = 1 << 6;
        player.SetActive(true);
    }

    private static Hand HandObject()
    {
        GameObject hand = Inactive("Hand");
        // maxDistance 4 is the reach the tests measure against: the box at (0, 4) is 3.5 away and
        // in reach, the one at (0, 10) is 9.5 away and not.
        return Add<Hand>(hand, ("target", new GameObject("Target").transform), ("firstOrigin", hand.transform),
            ("origins", new Transform[0]), ("maxDistance", 4f));
    }

    private static GameObject Box(float x, float y)
    {
        GameObject box = Inactive("Box", x, y);
        box.layer = 6;
        Add<BoxCollider2D>(box);
        box.SetActive(true);
        return box;
    }

    /// <summary>
    /// World (x, y) maps to screen pixel (960 + 108x, 540 + 108y), so (0, 4) becomes (960, 972) and
    /// (-3, 3.5) becomes (636, 918).
    /// </summary>
    private static void Mouse(float x, float y) => Host.MoveMouse(new Vector3(960 + 108 * x, 540 + 108 * y, 0));

    private static void Click(int button, float x, float y)
    {
        Mouse(x, y);
        Host.PressMouse(button);
        Host.Step();
    }

    private static void Release(int button)
    {
        Host.ReleaseMouse(button);
        Host.Step();
    }

    private int Joints => body.GetComponents<SpringJoint2D>().Length;

    [Fact]
    public void LeftHandGrabsSwingsAndLetsGo()
    {
        Rig();
        Box(0, 4);
        RaycastHit2D seen = default;
        Action<RaycastHit2D> onHit = hit => seen = hit;
        // OnHit is static, so the handler is removed right after the click to keep it from seeing
        // later tests' hits.
        TwoHandsClimb.OnHit += onHit;
        Click(0, 0, 4);
        TwoHandsClimb.OnHit -= onHit;

        SpringJoint2D joint = body.GetComponent<SpringJoint2D>();
        // (0, 3.5) is the bottom face of the 1 × 1 box centred at (0, 4), where a ray straight up
        // from the player at the origin first meets it, 3.5 units away.
        Assert.Equal(new Vector2(0, 3.5f), joint.connectedAnchor);
        Assert.Equal(3.5f, joint.distance);
        Assert.True(leftLine.enabled && leftHand.gameObject.activeSelf && seen.collider);
        // The pointer moves up and to the left while the left button stays held, and within 0.2 s
        // the body must be moving that way.
        Mouse(-3, 3.5f);
        Run(0.2f);
        Assert.True(animator.GetBool("Hold"));
        Assert.True(body.linearVelocity.y > 5 && body.linearVelocity.x < -3);

        float up = body.linearVelocity.y;
        // Releasing must add more than 7 to the upward speed in the release step itself; the
        // joint, line, hand and animator flag are checked only 0.1 s later.
        Release(0);
        Assert.True(body.linearVelocity.y > up + 7);
        Run(0.1f);
        Assert.Equal(0, Joints);
        Assert.True(!leftLine.enabled && !leftHand.gameObject.activeSelf && !animator.GetBool("Hold"));
    }

    [Fact]
    public void RightHandHoldsOnItsOwn()
    {
        Rig();
        Box(0, 4);
        Box(3, 3);
        Click(0, 0, 4);
        // Box (3, 3) is in reach: the diagonal ray meets its corner at (2.5, 2.5), 2.5 × √2 ≈ 3.54
        // units away, under the 4-unit reach.
        Click(1, 3, 3);
        Assert.Equal(2, Joints);
        Assert.True(rightLine.enabled);

        Release(1);
        // The check waits one more step after the release, and the left hold must survive it.
        Host.Step();
        Assert.Equal(1, Joints);
        Assert.True(leftLine.enabled && !rightLine.enabled);
    }

    [Fact]
    public void ClickAtNothingOrOutOfReachHoldsNothing()
    {
        Rig();
        Box(0, 10);
        // Nothing lies to the player's left, and the box at (0, 10) is 9.5 units up, past the
        // 4-unit reach, so neither button holds anything.
        Click(0, -5, 0);
        Click(1, 0, 10);
        Assert.Equal(0, Joints);
        Assert.False(leftLine.enabled || rightLine.enabled);
    }

    [Fact]
    public void HandBendsAndStretchesWithDistance()
    {
        Hand hand = HandObject();
        hand.gameObject.SetActive(true);
        hand.target.position = new Vector3(2, 0, 0);
        // Distance 2 is within the 4-unit reach and leaves the x scale at 1. Distance 8 is twice
        // the reach and doubles it. The precision 3 compares angles to three decimal places.
        Host.Step();
        Assert.Equal(45, hand.transform.eulerAngles.z, 3);
        Assert.Equal(1, hand.transform.localScale.x);

        hand.target.position = new Vector3(0, 8, 0);
        Host.Step();
        Assert.Equal(90, hand.transform.eulerAngles.z, 3);
        Assert.Equal(2, hand.transform.localScale.x);
    }

    [Fact]
    public void LollipopSlowsTimeAndSticksWhileHeld()
    {
        Rig();
        Box(0, 4).AddComponent<Lollipop>();
        Click(0, 0, 4);
        // 0.005 is the normal 0.02 step times the 0.25 time scale, compared to five decimals
        // because the float product is not exact.
        Assert.Equal(0.25f, Time.timeScale);
        Assert.Equal(0.005f, Time.fixedDeltaTime, 5);
        Assert.Equal(8, body.linearDamping);

        Release(0);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Assert.Equal(0, body.linearDamping);

        // A button-up missed while paused: the next click drops the old joint and the lollipop.
        Click(0, 0, 4);
        climb.enabled = false;
        Release(0);
        climb.enabled = true;
        Box(3, 3);
        Click(0, 3, 3);
        Host.Step();
        Assert.Equal(1, Joints);
        // Damping 8 came with the lollipop grab, so 0 here shows the new grab on a plain box undid
        // it.
        Assert.Equal(0, body.linearDamping);
    }

    private SantaSledPlatform Ride()
    {
        Rig();
        // This box is 2.5 units to the right and in reach, for a later right click that must still
        // grab nothing while riding.
        Box(3, 0);
        GameObject sledObject = Box(0, 0);
        // Box puts the sled on layer 6 too. Making its box a trigger lets it raise trigger
        // messages with the player's body, whose box overlaps it at the origin.
        sledObject.GetComponent<BoxCollider2D>().isTrigger = true;
        SantaSledPlatform sled = sledObject.AddComponent<SantaSledPlatform>();
        sled.pointA = Inactive("A").transform;
        sled.pointB = Inactive("B", 0, 10).transform;
        sled.playerRb = body;
        sled.playerCollider = body.GetComponent<BoxCollider2D>();
        // A ray from the player toward (0, 1) starts inside the sled's box, which Raycast reports
        // as a hit at distance 0, so the left hand takes the sled and not the box to the right.
        Click(0, 0, 1);
        Run(0.1f);
        return sled;
    }

    [Fact]
    public void SledCarriesThePlayerAndDropsItOnClick()
    {
        SantaSledPlatform sled = Ride();
        Assert.True(sled.IsPlayerAttached());
        Assert.Equal(0, body.gravityScale);
        // In 1.5 s the sled must cover the full 10 units to pointB, and the body is compared to
        // one decimal place.
        Run(1.5f);
        Assert.Equal(10, sled.transform.position.y);
        Assert.Equal(10, body.position.y, 1);

        Click(0, 0, 12);
        Assert.False(sled.IsPlayerAttached());
        Assert.Null(body.transform.parent);
        Assert.Equal(1, body.gravityScale);
        // A launch: more than 9 upward even with gravity back on.
        Assert.True(body.linearVelocity.y > 9);
        Run(0.5f);
        // Precision 0 rounds to whole units, so the returning sled must be within half a unit of y
        // = 6, about 4 below B after 0.5 s.
        Assert.Equal(6, sled.transform.position.y, 0);

        // Falling back into the returning sled rides it to B again.
        body.position = sled.transform.position;
        Run(1);
        Assert.Equal(10, sled.transform.position.y);
    }

    [Fact]
    public void SledRideIgnoresHandsUntilTheClickThatEndsIt()
    {
        SantaSledPlatform sled = Ride();
        Release(0);
        // Letting go of the button does not drop the sled hold during the ride.
        Assert.Equal(1, Joints);
        Assert.True(leftLine.enabled);

        // The box at (3, 0) is 2.5 units away and in reach. Yet the right click only ends the
        // ride, with no new joint and no right line.
        Click(1, 3, 0);
        Host.Step();
        Assert.False(sled.IsPlayerAttached());
        Assert.Equal(1, Joints);
        Assert.False(rightLine.enabled);
    }

    private GarlandClimb Garland()
    {
        body = Body("Player", 0, -3, RigidbodyType2D.Dynamic);
        GarlandClimb garland = Trigger<GarlandClimb>(0, 0);
        // A 1 × 100 box spans y from -50 to 50, so no climb in these tests can leave it by height.
        garland.GetComponent<BoxCollider2D>().size = new Vector2(1, 100);
        garland.playerRb = body;
        body.position = Vector2.zero;
        Run(0.1f);
        return garland;
    }

    [Fact]
    public void GarlandCarriesThePlayerUntilMaxClimbTime()
    {
        Garland();
        Assert.Equal(0, body.gravityScale);
        Assert.Equal(new Vector2(0, 12), body.linearVelocity);
        // At 12 units per second the player rises about 24 in 2 s and is still inside the garland,
        // whose top is at 50. So the stop must come from the climb time, not from leaving.
        Run(2);
        Assert.Equal(1, body.gravityScale);
        Assert.True(body.linearVelocity.y < 12);
    }

    [Fact]
    public void GarlandStopsWhenLeftOrClickedWithABoost()
    {
        Garland();
        Host.PressMouse(0);
        Host.Step();
        Assert.Equal(1, body.gravityScale);
        // The click ends the climb with 18 upward, half again the climbing speed of 12, compared
        // to three decimals.
        Assert.Equal(18, body.linearVelocity.y, 3);

        // This builds a second garland and player while the first ones stay in the scene; body now
        // refers to the new player.
        Garland();
        // x = 5 is outside the garland's 1-wide box (x from -0.5 to 0.5), so the body leaves it.
        body.position = new Vector2(5, 0);
        Run(0.1f);
        Assert.Equal(1, body.gravityScale);
    }

    private static GameObject ObstaclePrefab()
    {
        GameObject prefab = Inactive("Obstacle");
        Add<BoxCollider2D>(prefab);
        Add<Rigidbody2D>(prefab);
        Add<FallingObstacle>(prefab);
        return Host.Prefab(prefab);
    }

    [Fact]
    public void SpawnerWarnsThenDropsObstacles()
    {
        GameObject warning = Inactive("Warning");
        warning.AddComponent<SpriteRenderer>();
        Trigger<FallingObstacleSpawner>(0, 0, ("warningPrefab", Host.Prefab(warning)), ("obstaclePrefab", ObstaclePrefab()),
            ("spawnPoints", new[] { Inactive("Point", 5, 10).transform }), ("fallDirections", new[] { new Vector2(-2, 0) }),
            ("warningTime", 1f), ("fallSpeed", 6f));
        // The player carries a TwoHandsClimb that is switched off, so it takes no part while its
        // body sits in the spawner's trigger.
        Body("Player", 0, 0).gameObject.AddComponent<TwoHandsClimb>().enabled = false;

        Run(0.5f);
        Assert.Equal(new Vector3(5, 10, 0), Object.FindAnyObjectByType<SpriteRenderer>().transform.position);
        Assert.Null(Object.FindAnyObjectByType<FallingObstacle>());
        // At 1.1 s, past warningTime 1, the warning is gone and the obstacle exists; at 0.5 s only
        // the warning stood at the spawn point.
        Run(0.6f);
        Assert.Null(Object.FindAnyObjectByType<SpriteRenderer>());
        FallingObstacle obstacle = Object.FindAnyObjectByType<FallingObstacle>();
        // fallDirection (-2, 0) arrives normalized as (-1, 0).
        Assert.Equal(new Vector2(-1, 0), obstacle.fallDirection);
        Assert.Equal(6, obstacle.fallSpeed);
        float x = obstacle.transform.position.x;
        Run(0.5f);
        // At fallSpeed 6 along -x, 0.5 s moves the obstacle 3 units left, compared to one decimal
        // place.
        Assert.Equal(x - 3, obstacle.transform.position.x, 1);
    }

    [Fact]
    public void ObstacleKnocksThePlayerOffOrGoesAfterItsLifetime()
    {
        Rig();
        Box(0, 4);
        Click(0, 0, 4);
        FallingObstacle hit = Object.Instantiate(ObstaclePrefab(), new Vector3(5, 0, 0), Quaternion.identity).GetComponent<FallingObstacle>();
        FallingObstacle missed = Object.Instantiate(ObstaclePrefab(), new Vector3(-20, 0, 0), Quaternion.identity).GetComponent<FallingObstacle>();
        hit.fallDirection = new Vector2(-1, 0);
        // At x = 0.8 the obstacle's 1-wide box spans 0.3 to 1.3 and overlaps the player's, from
        // -0.5 to 0.5. The missed obstacle stays 20 units off.
        hit.transform.position = new Vector3(0.8f, 0, 0);
        Run(0.1f);
        Assert.True(!hit && missed);
        Assert.Equal(0, Joints);
        // The hit throws the player off its hold and sends it left faster than 10.
        Assert.True(body.linearVelocity.x < -10);

        // The missed obstacle never touches the player, so its removal within 5 more seconds can
        // only come from its lifetime.
        Run(5);
        Assert.True(!missed);
    }

    [Fact]
    public void ZoneHoldsItsObstacleUntilThePlayerEnters()
    {
        GameObject obstacle = Object.Instantiate(ObstaclePrefab(), new Vector3(0, 20, 0), Quaternion.identity);
        Trigger<ZoneActivate>(0, 0, ("obst", obstacle.GetComponent<FallingObstacle>()), ("rg", obstacle.GetComponent<Rigidbody2D>()));
        // The player's collider sits on a child of the object that climbs.
        Rigidbody2D player = Body("Player", 5, 0);
        player.transform.SetParent(new GameObject("Climber").transform);
        player.transform.parent.gameObject.AddComponent<TwoHandsClimb>().enabled = false;
        Run(0.5f);
        // The obstacle's body starts with gravityScale 1, so staying at y = 20 for 0.5 s shows the
        // zone keeps it still until the player enters.
        Assert.Equal(20, obstacle.transform.position.y);

        player.position = Vector2.zero;
        Run(0.5f);
        Assert.Equal(1, obstacle.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(12, obstacle.GetComponent<FallingObstacle>().fallSpeed);
        Assert.True(obstacle.transform.position.y < 20);
    }

    // Random.Range(0, 4) picks from Q, E, R and T, more keys than a sequence has: the seeds give the
    // sequences that each test names.
    private Transform Quick(int seed)
    {
        Random.InitState(seed);
        GameObject element = Inactive("Element");
        TextMeshProUGUI text = Add<TextMeshProUGUI>(element);
        // Green (0, 1, 0) for complete and red (1, 0, 0) for fail each have one zero channel,
        // which is what States tests to tell them from white.
        Add<ActionElement>(element, ("text", text), ("defaultColor", Color.white), ("completeColor", new Color(0, 1, 0, 1)),
            ("failColor", new Color(1, 0, 0, 1)));
        Transform grid = new GameObject("Grid").transform;
        var keys = new[] { "q", "e", "r", "t" }.Select(key => new InputAction(key, binding: "<Keyboard>/" + key)).ToArray();
        Add<QuickTimeEvent>(Inactive("QuickTimeEvent"), ("actions", keys), ("timeBar", new GameObject().AddComponent<Image>()),
            ("actionElementPrefab", Host.Prefab(element).GetComponent<ActionElement>()), ("grid", grid),
            ("shakePower", 1f), ("shakeDuration", 4f)).gameObject.SetActive(true);
        return grid;
    }

    private static string Sequence(Transform grid) =>
        string.Concat(Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<ActionElement>().CurrentText));

    // d: done, f: failed, w: waiting, read from each element's colour.
    private static string States(Transform grid)
    {
        // Every call first runs a second, so each read also advances the event's timer.
        Run(1);
        return string.Concat(Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<TextMeshProUGUI>().color)
            .Select(c => c.r < 0.1f ? 'd' : c.g < 0.1f ? 'f' : 'w'));
    }

    private static void Press(params KeyCode[] keys)
    {
        // Each key gets its own step, so a repeated key counts as a fresh press in a later frame.
        foreach (KeyCode key in keys)
        {
            Host.PressKey(key);
            Host.Step();
        }
    }

    [Fact]
    public void HStartsASequenceThatTheShownKeysComplete()
    {
        Transform grid = Quick(8);
        Transform target = new GameObject("Target").transform;
        Add<CameraFollow>(Inactive("Camera"), ("target", target)).gameObject.SetActive(true);
        // H starts the event from the keyboard; with seed 8 it shows T, Q, E, all still waiting.
        Press(KeyCode.H);
        Assert.Equal("TQE", Sequence(grid));
        Assert.Equal("www", States(grid));
        Assert.NotEqual(Vector3.zero, Object.FindAnyObjectByType<CameraFollow>().transform.position);

        Press(KeyCode.T, KeyCode.Q, KeyCode.E);
        // After the three right keys, 3 s here plus the second inside States still leave all three
        // marked done.
        Run(3);
        Assert.Equal("ddd", States(grid));
    }

    [Fact]
    public void RepeatedKeyNeedsTwoPresses()
    {
        Transform grid = Quick(9);
        Press(KeyCode.H);
        Assert.Equal("EEQ", Sequence(grid));
        // One E press completes only the first of the two Es.
        Press(KeyCode.E);
        Assert.Equal("dww", States(grid));
        Press(KeyCode.E, KeyCode.Q);
        Assert.Equal("ddd", States(grid));
    }

    [Fact]
    public void GrabbedQuickTimeObjectFailsOnAWrongKeyAndLetsGo()
    {
        Transform grid = Quick(12);
        Rig();
        // With chance 1 the grab alone starts the event; H is never pressed, yet the click shows a
        // sequence.
        Host.Set(Box(0, 4).AddComponent<QuickTimeEventObject>(), "chance", 1f);
        Click(0, 0, 4);
        Assert.Equal("EQQ", Sequence(grid));

        // Q is wrong because the sequence begins with E. One wrong key fails all three elements
        // and drops the hold.
        Press(KeyCode.Q);
        Assert.Equal("fff", States(grid));
        Assert.Equal(0, Joints);
    }

    [Fact]
    public void RunningOutOfTimeFailsAndLetsGo()
    {
        Transform grid = Quick(36);
        Rig();
        Box(0, 4);
        Click(0, 0, 4);
        // Nothing is pressed after H: 3 s here plus 1 s in States lets the time run out, which
        // fails every element and drops the hold.
        Press(KeyCode.H);
        Run(3);
        Assert.Equal("fff", States(grid));
        Assert.Equal(0, Joints);
    }
}
