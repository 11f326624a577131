/*
 * Controls one player's bird, reading that player's Rewired input. The captain bird's stick
 * becomes moveOutput, which the kettle uses for steering. The other bird's stick becomes
 * neckOutput, which moves its head. Broadcast mood messages make both birds emote for a fixed
 * time, and SwitchBirds swaps the roles while a "Switching" animation plays. Handlers only write
 * nextState. Update commits it once per frame and raises OnStateChanged, which turns the state
 * name into animator triggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using com.ootii.Messages;

public class BirdController : MonoBehaviour
{
    /// <summary>
    /// Chooses the Rewired player in Awake and is sent with hunger messages when this bird's head
    /// eats a bug.
    /// </summary>
    public int ID;
    public bool isCaptain;
    public string horizontalAxis;
    public string verticalAxis;
    public Vector2 moveOutput;
    public Vector2 neckOutput;
    public HeadFollow headFollow;
    public SphereCollider headCollider;
    public Animator anim;
    private Player player;
    private bool isEmoting = false;
    private bool isSwitching = false;
    public OnStateChangedDelegate OnStateChanged;

    public enum BirdStates
    {
        Idle,
        Steering,
        Switching,
        Chirping,
        Happy,
        Angry
    }

    [HideInInspector]
    public BirdStates state;
    [HideInInspector]
    public BirdStates nextState;
    /// <summary>
    /// Taken from this object in Awake and used only for state triggers, while the assigned anim
    /// field drives Play and the float parameters.
    /// </summary>
    private Animator animator;

    public delegate void OnStateChangedDelegate(BirdController source, BirdStates prevState, BirdStates newState);

    private void Awake()
    {
        player = ReInput.players.GetPlayer(ID);
        animator = GetComponent<Animator>();
        // Subscribed in Awake so that every committed state change updates the animator triggers.
        OnStateChanged += _OnStateChanged;
    }

    void OnEnable()
    {
        MessageDispatcher.AddListener("BirdsAngry", OnBirdsAngry);
        MessageDispatcher.AddListener("BirdsNeutral", OnBirdsNeutral);
        MessageDispatcher.AddListener("BirdsHappy", OnBirdsHappy);
        MessageDispatcher.AddListener("SwitchBirds", OnSwitchBirds);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("BirdsAngry", OnBirdsAngry);
        MessageDispatcher.RemoveListener("BirdsNeutral", OnBirdsNeutral);
        MessageDispatcher.RemoveListener("BirdsHappy", OnBirdsHappy);
        MessageDispatcher.RemoveListener("SwitchBirds", OnSwitchBirds);
    }

    /// <summary>
    /// Every bird hears the mood messages, so the heart change is sent only by the captain and
    /// happens once while exactly one bird is captain.
    /// </summary>
    void OnBirdsAngry(IMessage rMessage)
    {
        // Head following and the head collider stay off during the emote, so the neck bird cannot
        // eat until Emote turns them back on.
        headFollow.isFollowing = false;
        headCollider.enabled = false;
        nextState = BirdStates.Angry;
        MessageDispatcher.SendMessage("BirdsChirpSFX", 0);
        MessageDispatcher.SendMessage("WrongSFX", 0);
        if (isCaptain) MessageDispatcher.SendMessage("HeartDecrease", 0);
        StartCoroutine(Emote());
    }

    void OnBirdsNeutral(IMessage rMessage)
    {
        headFollow.isFollowing = false;
        headCollider.enabled = false;
        nextState = BirdStates.Chirping;
        MessageDispatcher.SendMessage("BirdsChirpSFX", 0);
        MessageDispatcher.SendMessage("NeutralSFX", 0);
        StartCoroutine(Emote());
    }

    void OnBirdsHappy(IMessage rMessage)
    {
        headFollow.isFollowing = false;
        headCollider.enabled = false;
        nextState = BirdStates.Happy;
        MessageDispatcher.SendMessage("BirdsChirpSFX", 0);
        MessageDispatcher.SendMessage("CorrectSFX", 0);
        if (isCaptain) MessageDispatcher.SendMessage("HeartIncrease", 0);
        StartCoroutine(Emote());
    }

    /// <summary>
    /// While isEmoting is true, Update does not overwrite nextState, which keeps the emote state
    /// for 2 s. Head following comes back 0.25 s later, and only on the non-captain bird.
    /// </summary>
    IEnumerator Emote()
    {
        isEmoting = true;
        yield return new WaitForSeconds(2f);
        isEmoting = false;
        yield return new WaitForSeconds(0.25f);
        headFollow.isFollowing = !isCaptain;
        headCollider.enabled = !isCaptain;
    }

    void OnSwitchBirds(IMessage rMessage)
    {
        isSwitching = true;
        headFollow.isFollowing = false;
        headCollider.enabled = false;
        // Both birds receive this message and each flips its flag, so the captain role swaps
        // between them.
        isCaptain = !isCaptain;
        nextState = BirdStates.Switching;
    }

    void SwitchEnd()
    {
        anim.Play("Idle");
        nextState = BirdStates.Idle;
        headFollow.isFollowing = !isCaptain;
        headCollider.enabled = !isCaptain;
        // Position is 0 for the captain and 1 for the other bird.
        anim.SetFloat("Position", isCaptain ? 0f : 1f);
        isSwitching = false;
    }

    private void Update()
    {
        if (isSwitching)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Switching"))
            {
                // normalizedTime reaches 1 once the Switching clip has played through a single
                // time.
                if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                {
                    SwitchEnd();
                }
            }
        }

        if (state != nextState) {
            BirdStates prevState = state;
            state = nextState;

            if (OnStateChanged != null) {
                OnStateChanged(this, prevState, state);
            }
        }

        // Only the captain can ask for a switch, and not while a switch is still running.
        if (player.GetButtonDown("Switch") && isCaptain && !isSwitching)
        {
            MessageDispatcher.SendMessage("SwitchBirds", 0);
        }

        // The same stick feeds exactly one output depending on role, so the output that does not
        // apply is always zero.
        moveOutput = isCaptain ? player.GetAxis2D(horizontalAxis, verticalAxis) : Vector2.zero;
        neckOutput = isCaptain ? Vector2.zero : player.GetAxis2D(horizontalAxis, verticalAxis);

        // Keeps the neck vector at length 1 or less. For example (1, 1) has sqrMagnitude 2 and
        // becomes about (0.707, 0.707). moveOutput is not limited this way.
        if (neckOutput.sqrMagnitude > 1f) { 
            neckOutput.Normalize();
        }

        if (!isEmoting && !isSwitching)
        {
            // Only horizontal movement chooses Steering. The non-captain's moveOutput is zero, so
            // that bird stays Idle.
            if (Mathf.Approximately(moveOutput.x, 0f))
            {
                nextState = BirdStates.Idle;
            }
            else
            {
                nextState = BirdStates.Steering;
            }
        }

        anim.SetFloat("Lean", moveOutput.x);
    }

    /// <summary>
    /// Trigger names must match the BirdStates names exactly. Resetting the previous trigger stops
    /// it from firing again later.
    /// </summary>
    private void _OnStateChanged(BirdController source, BirdStates prevState, BirdStates newState) {
        if (animator != null) {
            animator.ResetTrigger(prevState.ToString());
            animator.SetTrigger(newState.ToString());
        }
    }
}
