/*
 * Runs one local player: it reads that player's own input axes and keys, pushes a Rigidbody2D, and
 * routes action presses to whatever interaction area is targeted, otherwise to throwing cargo, and
 * always on to any hooked minigame. Cargo is an index into carriableItems that drives speed, the
 * hand sprite and thrown items. A ghost "after life" mode turns off colliders, fades the sprites
 * and halves speed until Q is pressed. Each Update runs movement, then interactions, then
 * carrying, so movement sees the previous frame's hold state. Players register with
 * VesselManager.instance in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    [Header("Player References")]
    [SerializeField] Rigidbody2D rb;
    [SerializeField] SpriteRenderer bodyRenderer;
    [SerializeField] SpriteRenderer headRenderer;
    /// <summary>
    /// Shows the carried item's sprite; its local position is mirrored as the player turns.
    /// </summary>
    [SerializeField] SpriteRenderer carryingItemRenderer;
    [SerializeField] Animator animator;
    /// <summary>
    /// All of these are disabled in after life and enabled again on revive.
    /// </summary>
    [SerializeField] Collider2D[] colliders;
    [SerializeField] ThrowAwayItem throwAway;
    [SerializeField] Sprite afterLifeBodySprite;

    [SerializeField] public GameObject repair;

    [Header("Player Physics Settings")]
    public float localPlayerAccelerationMultiplier = 1f;
    public float localPlayerMaxSpeedMultiplier = 1f;
    /// <summary>
    /// Shared by every player; Respawn offsets x by extraXByPlayerID times playerId.
    /// </summary>
    public static Vector2 respawnPoint = new Vector2(-2, -0.5f);
    public static float extraXByPlayerID = 1;
    public static float globalPlayerAcceleration = 55f;
    public static float globalPlayerMaxSpeed = 2.4f;
    /// <summary>
    /// Multiplies the default drag while input is off or the action key is held, so the player
    /// brakes quickly.
    /// </summary>
    public static float globalDisabledInputDragMultiplier = 6;
    public static float globalStunedDragMultiplier = 1f;
    public static int globalPlayerForceMultiplier = 1;
    public bool inputEnabled = true;
    public bool onDeck = true;
    public int playerId = 1;


    [Header("Data")]
    public Color playerColor = Color.white;
    public Minigame hookedMinigame;
    public CarriableItem[] carriableItems;
    /// <summary>
    /// Index into carriableItems; -1 means nothing is carried, and any value above -1 is used as an
    /// array index.
    /// </summary>
    public int carrying = -1; // = Empty!

    [Header("Input Settings")]
    public bool noclip;
    public bool controllerMode;

    string localHorizontalAxis = "Horizontal";
    string localVerticalAxis = "Vertical";
    string localActionButton = "Fire";

    Vector2 handDefaultPos = Vector2.zero;
    /// <summary>
    /// Ghost state; Update snaps the ghost back to deathAt whenever its body is not being rendered.
    /// </summary>
    public bool afterLife;
    public bool targeted;
    /// <summary>
    /// Refreshed each frame in ManageInteractions; while true, movement input is ignored and the
    /// repair object is hidden.
    /// </summary>
    public bool playerHoldingThisFrame;

    float defaultPlayerDrag;
    float stunedAt;
    /// <summary>
    /// Position saved on entering after life, used to pull a ghost back when its body is not
    /// rendered.
    /// </summary>
    Vector2 deathAt;

    public BaseInteraction currentTargetInteraction;

    public void Awake()
    {
        // The Inspector drag is stored here because movement switches drag between 0, this value
        // and a multiplied value.
        defaultPlayerDrag = rb.drag;

        string controllerPre = controllerMode ? "J" : "";

        // Builds the input names from the id, for example "Horizontal2" on keyboard or
        // "Horizontal2J" in controller mode, so playerId and controllerMode must be set before
        // Awake and these names must exist in the Input Manager.
        localHorizontalAxis = localHorizontalAxis + (playerId) + controllerPre;
        localVerticalAxis = localVerticalAxis + (playerId) +controllerPre;
        localActionButton = localActionButton + (playerId) + controllerPre;
        handDefaultPos = carryingItemRenderer.transform.localPosition;

        Respawn();

    }

    void Start()
    {
        // Done in Start rather than Awake so the VesselManager singleton has already been set in
        // its own Awake.
        VesselManager.instance.playerList.Add(this);
    }

    public void Update()
    {
        // Reads the hold flag from the previous frame, because ManageInteractions updates it later
        // in this Update.
        repair.gameObject.SetActive(!playerHoldingThisFrame);
        ManageMovement();
        ManageInteractions();
        ManageItemCarrying();
        if (afterLife && Input.GetKeyDown(KeyCode.Q))
        {
            SetAfterLife(false);
        }
        // isVisible turns false when no camera renders the body, so a ghost that drifts off screen
        // returns to where it died.
        if (afterLife && !bodyRenderer.isVisible) { transform.position = deathAt; }
    }
    

    public void OnTriggerEnter2D(Collider2D other)
    {
        //Getting hit by a shoot!
        if (other.gameObject.tag == "Ball") {

            CanonBall ball = other.gameObject.GetComponent<CanonBall>();

            //Just to be sure that only friendly canoboll have effect on players.
            if (ball != null && !(ball is EnemyCanonBall))
            {
                // A friendly ball takes on this player's head sprite, the player is removed from
                // play, and after 8 seconds comes back as a ghost at the spawn point.
                ball.ToggleHitPlayerMode(headRenderer.sprite);
                TakeOffScreen();
                StartCoroutine(RespawnFromFriendlyCannonBall(8f));
            }

        }
    }


    void ManageMovement() {

        // The axes are read even when input is disabled, because the hooked minigame below still
        // gets them.
        Vector3 moveDirection = new Vector3(Input.GetAxis(localHorizontalAxis), Input.GetAxis(localVerticalAxis), 0);

        // Steering and the braking drag only apply while input is on and the action key is not
        // held; a ghost gets neither branch's drag change when input is off.
        if (inputEnabled && !playerHoldingThisFrame)
        {
            float itemSpeedMultiplier = 1;
            if (carrying > -1) itemSpeedMultiplier = carriableItems[carrying].itemSpeedMultiplier;

            bool accelerating = false;

            if (moveDirection.magnitude > 0.1f)
            {

                // Force is only added below the speed cap: 2.4 by default, or 1.2 with the ghost's
                // 0.5 multiplier, so speed is limited without clamping velocity.
                if (rb.velocity.magnitude < globalPlayerMaxSpeed * localPlayerMaxSpeedMultiplier)
                {

                    // With default settings and no cargo the force is 1 × 55 × 1 × 1 = 55 along
                    // the unit direction; cargo scales it by its itemSpeedMultiplier.
                    rb.AddForce(moveDirection.normalized * globalPlayerForceMultiplier * globalPlayerAcceleration * localPlayerAccelerationMultiplier * itemSpeedMultiplier);
                    rb.drag = 0;

                    //Simple animation part!
                    bool movingRight = moveDirection.x > 0;
                    SetDirection(movingRight);
                    animator.SetBool("moving", true);

                    // The stored hand position matches facing left, so its x is negated when
                    // moving right.
                    if (movingRight)
                    {
                        carryingItemRenderer.transform.localPosition = new Vector3(-handDefaultPos.x, handDefaultPos.y, 0);
                    }
                    else
                    {
                        carryingItemRenderer.transform.localPosition = new Vector3(handDefaultPos.x, handDefaultPos.y, 0);
                    }
                    accelerating = true;
                }
            }

            // Covers no input, input inside the 0.1 dead zone and being at the speed cap: drag
            // goes back to default and the walk animation stops.
            if (!accelerating)
            {
                rb.drag = defaultPlayerDrag;
                animator.SetBool("moving", false);
            }


        } else if (!afterLife) rb.drag = defaultPlayerDrag * globalDisabledInputDragMultiplier;


        //Manage minigame axis.
        if (hookedMinigame != null) hookedMinigame.PlayerAxis(moveDirection);
    }

    /// <summary>
    /// flipX true means facing right, matching how ManageMovement calls this.
    /// </summary>
    public void SetDirection(bool _faceRight) {

        headRenderer.flipX = _faceRight;
        bodyRenderer.flipX = _faceRight;

    }

    public void ResetAnimation() {

        animator.SetBool("moving", false);

    }

    /// <summary>
    /// Entering stores the death point, throws cargo and turns the player into a faded, half-speed
    /// ghost without collision; leaving restores collision, opacity and speed, then respawns.
    /// </summary>
    public void SetAfterLife(bool _set) {

        afterLife = _set;

        if (afterLife)
        {

            //HE SHOULD DIE!!!!!!!!
            deathAt = transform.position;
            noclip = true;
            ThrowCurrentCargo();
            // The appearance and speed changes sit inside this loop, so they only happen when at
            // least one collider is assigned.
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = false;
                animator.enabled = false;

                bodyRenderer.sprite = afterLifeBodySprite;
                Color newColor = headRenderer.color;
                newColor.a = 0.6f;

                bodyRenderer.color = newColor;
                headRenderer.color = newColor;

                localPlayerMaxSpeedMultiplier = 0.5f;
            }

        }
        else
        {
            //NOT DEAD YET!!!!!!!!!

            noclip = false;

            for (int i = 0; i < colliders.Length; i++)
            {

                colliders[i].enabled = true;
                animator.enabled = true;

                Color newColor = headRenderer.color;
                newColor.a = 1f;

                bodyRenderer.color = newColor;
                headRenderer.color = newColor;

                localPlayerMaxSpeedMultiplier = 1f;
            }

            // Reviving always puts the player back at their spawn point, not at deathAt.
            Respawn();

        }

    }

    void ManageInteractions()
    { 
        
        // Keyboard mode maps ids 1 to 4 to fixed keys; any other id keeps KeyCode.None.
        KeyCode currentKeyCode = KeyCode.None;

        // On controller mode no key is assigned: the action button is read instead.
        if (!controllerMode)
            switch (playerId)
            {
                case (1):
                    currentKeyCode = KeyCode.Space;
                    break;
                case (2):
                    currentKeyCode = KeyCode.Keypad0;
                    break;
                case (3):
                    currentKeyCode = controllerMode ? KeyCode.Joystick1Button6 : KeyCode.Return;
                    break;
                case (4):
                    currentKeyCode = KeyCode.Joystick1Button7;
                    break;
                default:
                    break;
            }

        // Controller mode reads the per-player button name built in Awake instead of a key code.
        playerHoldingThisFrame = controllerMode ? Input.GetButton(localActionButton) : Input.GetKey(currentKeyCode);
        
        // On a fresh press the targeted area takes priority; cargo is thrown only when no area is
        // targeted, and the minigame gets the press in either case.
        if (controllerMode ? Input.GetButtonDown(localActionButton) : Input.GetKeyDown(currentKeyCode))
        {
            //First: interact with the area.
            if (currentTargetInteraction != null)
            {
                currentTargetInteraction.OnInteractionAreaFire(this);
            }
            else if (carrying > -1) ThrowCurrentCargo();

            //Off: interact with the minigame.
            if (hookedMinigame != null) hookedMinigame.OnPlayerInteract();

        }

        // Runs every frame the key is down, including the frame of the press, after the press
        // handling above.
        if (playerHoldingThisFrame && currentTargetInteraction != null) currentTargetInteraction.OnInteractionAreaHoldFire(this);

    }

    public void ThrowCurrentCargo() {

        // Facing right (flipX true) throws toward +x, facing left toward -x.
        float throwDirection = headRenderer.flipX ? 1 : -1;

        if (carrying > -1)
        {

            // The thrown copy only carries the item's hand sprite; clearing carrying afterwards
            // empties the hand sprite on the next ManageItemCarrying.
            ThrowAwayItem go = Instantiate(throwAway, transform.position, Quaternion.identity);
            go.Initialise(carriableItems[carrying].handSprite, throwDirection);


            carrying = -1;

        }

    }

    /// <summary>
    /// Keeps the hand sprite in step with carrying each frame, so code elsewhere only needs to
    /// change the index.
    /// </summary>
    void ManageItemCarrying() {
        
        if (carrying > -1)
        {

            carryingItemRenderer.sprite = carriableItems[carrying].handSprite;

        }
        else
        {
            carryingItemRenderer.sprite = null;
        }

    }

    public void Respawn() {
        // With the defaults, player 2 lands at (-2 + 1 × 2, -0.5) = (0, -0.5).
        transform.position = respawnPoint + new Vector2(extraXByPlayerID * playerId,0);
        // Turns input and collision back on but leaves afterLife unchanged.
        noclip = false;
        inputEnabled = true;
    }

    /// <summary>
    /// Passes true so the player gets input and collision back once moved.
    /// </summary>
    public void Teleport(Vector2 _newPos, float _delay) {
        StartCoroutine(WaitForTeleport(_newPos, _delay, true));
    }

    public void TakeOffScreen() {
        // Parks the player at (20, 20) with input and collision off until something brings them
        // back.
        transform.position = Vector2.one * 20;
        inputEnabled = false;
        noclip = true;
    }

    IEnumerator WaitForTeleport(Vector2 _newPos, float _delay, bool _forceRenable = false) {
        yield return new WaitForSeconds(_delay);
        transform.position = _newPos;
        if (_forceRenable) {
            inputEnabled = true;
            noclip = false;
        }
    }

    /// <summary>
    /// Respawn runs first so SetAfterLife records the spawn point as deathAt and the ghost stays
    /// there.
    /// </summary>
    IEnumerator RespawnFromFriendlyCannonBall(float _delay) {
        yield return new WaitForSeconds(_delay);
        Respawn();
        SetAfterLife(true);
    }


}
