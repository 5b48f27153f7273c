/*
 * Lets the player climb with two ropes: the left and right mouse buttons each cast a ray toward
 * the cursor and, on a climbable hit, fix a spring joint to the hit point. Update reads input and
 * works out each hand's pull and swing forces, and FixedUpdate applies them and sets an animator
 * flag while either hand holds. Both hands go through one routine by ref, so each hand's joint,
 * anchor and forces stay in its own fields. A static flag lets other code force a let-go, and
 * grabbed lollipops and sleds are told about the grip.
 */
using System;
using UnityEngine;

public class TwoHandsClimb : MonoBehaviour
{
    /// <summary>
    /// The first hand processed, left before right, that still has a joint clears this flag, so one
    /// Release call lets go of one hand.
    /// </summary>
    private static bool release = false;

    [Header("References")]
    public Rigidbody2D playerRb;
    public Transform leftHandOrigin;
    public Transform rightHandOrigin;
    public LineRenderer leftLine;
    [SerializeField] private Hand leftHand;
    [SerializeField] private Transform leftHandTarget;
    public LineRenderer rightLine;
    [SerializeField] private Hand rightHand;
    [SerializeField] private Transform rightHandTarget;

    [Header("Climb")]
    public float maxDistance = 6f;

    [Header("Forces")]
    public float pullForce = 30f;
    public float swingForce = 20f;
    public float releaseImpulse = 8f;

    [Header("Animation")]
    [SerializeField] private Animator animator;
    [SerializeField] private string animKey;

    public LayerMask climbable;

    private SpringJoint2D leftJoint;
    private SpringJoint2D rightJoint;
    private Vector2 leftAnchor;
    private Vector2 rightAnchor;
    private bool leftHolding;
    private bool rightHolding;

    private Vector2 leftPull;
    private Vector2 rightPull;
    private Vector2 leftSwing;
    private Vector2 rightSwing;

    private SantaSledPlatform currentSled;

    private Lollipop leftLollipop;
    private Lollipop rightLollipop;

    /// <summary>
    /// Raised on every grab attempt, including misses, where the hit's collider is null.
    /// </summary>
    public static Action<RaycastHit2D> OnHit { get; set; }
    
    public static void Release()
    {
        release = true;
    }
    
    void Start()
    {
        SetupLine(leftLine);
        SetupLine(rightLine);
    }

    void Update()
    {
        // While a grabbed sled reports the player attached, hand input is skipped; either button
        // detaches and forgets the sled.
        if (currentSled != null && currentSled.IsPlayerAttached())
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                currentSled.DetachPlayer();
                currentSled = null;
            }
            return;
        }

        // Button 0 drives the left hand and button 1 the right, in that order.
        HandleHand(0, leftHandOrigin, ref leftJoint, leftLine, ref leftHand, ref leftHandTarget, ref leftAnchor, ref leftHolding,
            ref leftPull, ref leftSwing, ref leftLollipop);
        HandleHand(1, rightHandOrigin, ref rightJoint, rightLine, ref rightHand, ref rightHandTarget, ref rightAnchor, ref rightHolding,
            ref rightPull, ref rightSwing, ref rightLollipop);
    }
    
    void FixedUpdate()
    {
        // The forces use ForceMode2D.Force, so they act on every physics step with whatever values
        // Update computed last; the flag is true while either hand holds.
        var handsReady = false;
        if (leftHolding)
        {
            playerRb.AddForce(leftPull, ForceMode2D.Force);
            playerRb.AddForce(leftSwing, ForceMode2D.Force);

            handsReady = true;
        }

        if (rightHolding)
        {
            playerRb.AddForce(rightPull, ForceMode2D.Force);
            playerRb.AddForce(rightSwing, ForceMode2D.Force);
            
            handsReady = true;
        }
        animator.SetBool(animKey, handsReady);
    }

    private void HandleHand(int mouseButton, Transform handOrigin,
        ref SpringJoint2D joint, LineRenderer line,
        ref Hand hand, ref Transform handTarget,
        ref Vector2 anchor, ref bool holding,
        ref Vector2 pull, ref Vector2 swing, ref Lollipop lollipop)
    {
        Vector2 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(mouseButton))
        {
            // The ray starts at the hand, points at the cursor and stops at maxDistance, hitting
            // only climbable layers.
            Vector2 dir = (mouse - (Vector2)handOrigin.position).normalized;
            RaycastHit2D hit = Physics2D.Raycast(handOrigin.position, dir, maxDistance, climbable);
            OnHit?.Invoke(hit);
            if (hit.collider == null)
            {
                return;
            }

            // A button-up missed while the script was disabled leaves the old grip; it goes first.
            if (joint != null)
            {
                Destroy(joint);
            }

            // Each hand adds its own joint to the player's body. With no connected body,
            // connectedAnchor is a world point.
            joint = playerRb.gameObject.AddComponent<SpringJoint2D>();
            joint.autoConfigureDistance = false;
            joint.connectedAnchor = hit.point;
            // Distance is fixed at the current gap and frequency 0 makes the spring fully stiff,
            // so standing 4 units from the hit gives a 4-unit rope.
            joint.distance = Vector2.Distance(playerRb.position, hit.point);
            joint.frequency = 0;
            joint.dampingRatio = 0;

            anchor = hit.point;
            holding = true;

            line.enabled = true;
            hand.gameObject.SetActive(true);
            
            // A lollipop this hand already held gets OnRelease before the reference moves to the
            // new hit.
            if (lollipop != null)
            {
                lollipop.OnRelease();
            }

            lollipop = hit.collider.GetComponent<Lollipop>();
            if (lollipop != null)
            {
                lollipop.OnGrab(playerRb);
            }

            // The sled is only set, never cleared, here, so a hit without a sled keeps the earlier
            // one.
            SantaSledPlatform sled = hit.collider.GetComponent<SantaSledPlatform>();
            if (sled != null)
            {
                currentSled = sled;
            }
        }

        if (holding && joint != null)
        {
            Vector2 toAnchor = (anchor - playerRb.position);

            // Pull points at the anchor with magnitude pullForce.
            pull = toAnchor.normalized * pullForce;

            // The tangent is toAnchor turned 90 degrees counterclockwise, and swing scales by its
            // dot with the cursor direction from the anchor. With the anchor straight up, the
            // tangent is (-1,0): a cursor left of the anchor swings left at full swingForce, and
            // one straight above gives none.
            Vector2 tangent = new Vector2(-toAnchor.y, toAnchor.x).normalized;
            float swingDir = Vector2.Dot((mouse - anchor).normalized, tangent);
            swing = tangent * swingDir * swingForce;

            // The rope runs from the hand origin to the anchor; the hand sprite sits at the origin
            // and the target marker at the anchor.
            line.SetPosition(0, handOrigin.position);
            hand.transform.position = handOrigin.position;
            line.SetPosition(1, anchor);
            handTarget.position = anchor;
        }

        // This runs after the grab step, so a grip made while the flag is set is dropped in the
        // same frame.
        if (Input.GetMouseButtonUp(mouseButton) || release)
        {
            if (joint != null)
            {
                release = false;
                // Letting go kicks the player toward the anchor, e.g. up-right when the anchor is
                // up-right of the body.
                Vector2 releaseDir = anchor - playerRb.position;
                playerRb.AddForce(releaseDir.normalized * releaseImpulse, ForceMode2D.Impulse);

                Destroy(joint);
                joint = null;
                holding = false;

                pull = Vector2.zero;
                swing = Vector2.zero;

                line.enabled = false;
                hand.gameObject.SetActive(false);
                
                if (lollipop != null)
                {
                    lollipop.OnRelease();
                    lollipop = null;
                }
            }
        }
    }

    /// <summary>
    /// Drops both grips with no release impulse, leaves the hand objects active and hides the lines
    /// only if they are assigned.
    /// </summary>
    public void UnlockControl()
    {
        if (leftJoint != null)
        {
            Destroy(leftJoint);
            leftJoint = null;
            leftHolding = false;
            leftPull = Vector2.zero;
            leftSwing = Vector2.zero;
            if (leftLine != null)
            {
                leftLine.enabled = false;
            }
            if (leftLollipop != null)
            {
                leftLollipop.OnRelease();
                leftLollipop = null;
            }
        }

        if (rightJoint != null)
        {
            Destroy(rightJoint);
            rightJoint = null;
            rightHolding = false;
            rightPull = Vector2.zero;
            rightSwing = Vector2.zero;
            if (rightLine != null)
            {
                rightLine.enabled = false;
            }
            if (rightLollipop != null)
            {
                rightLollipop.OnRelease();
                rightLollipop = null;
            }
        }
    }

    /// <summary>
    /// The two world-space points hold the hand origin and the anchor, and the line stays hidden
    /// until a grab; a missing renderer is skipped.
    /// </summary>
    void SetupLine(LineRenderer line)
    {
        if (line == null) return;
        line.positionCount = 2;
        line.enabled = false;
        line.useWorldSpace = true;
    }
}
