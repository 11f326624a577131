/*
 * Copies the head target's position onto this object each frame while following is on. Following
 * can be turned on or off by global messages, and BirdController also sets isFollowing directly.
 * LateUpdate runs after all Update calls, so the copy sees the target's position for the current
 * frame.
 */
using UnityEngine;
using com.ootii.Messages;

public class HeadFollow : MonoBehaviour
{
    public Transform headTarget;
    public bool isFollowing = true;

    void OnEnable()
    {
        MessageDispatcher.AddListener("EnableHeadFollow", OnEnableHeadFollow);
        MessageDispatcher.AddListener("DisableHeadFollow", OnDisableHeadFollow);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("EnableHeadFollow", OnEnableHeadFollow);
        MessageDispatcher.RemoveListener("DisableHeadFollow", OnDisableHeadFollow);
    }

    void OnEnableHeadFollow(IMessage rMessage)
    {
        isFollowing = true;
    }

    void OnDisableHeadFollow(IMessage rMessage)
    {
        isFollowing = false;
    }

    void LateUpdate()
    {
        if (isFollowing)
        {
            transform.position = headTarget.position;
        }
    }
}
