/*
 * Keeps a heart count between 0 and 3 that each HeartIncrease or HeartDecrease message moves by
 * one, and shows the matching sprite.
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.UI;

public class HeartMeter : MonoBehaviour
{
    public int hearts;
    public Sprite[] heartSprites;
    public Image image;
    
    private void OnEnable()
    {
        MessageDispatcher.AddListener("HeartIncrease", OnHeartIncrease);
        MessageDispatcher.AddListener("HeartDecrease", OnHeartDecrease);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("HeartIncrease", OnHeartIncrease);
        MessageDispatcher.RemoveListener("HeartDecrease", OnHeartDecrease);
    }

    void OnHeartIncrease(IMessage rMessage)
    {
        hearts++;

        // Clamping holds the count at 3 on extra increases and at 0 on extra decreases, which
        // keeps the sprite index valid.
        hearts = Mathf.Clamp(hearts, 0, 3);
        
        UpdateSprite();
    }
    
    void OnHeartDecrease(IMessage rMessage)
    {
        hearts--;
        
        hearts = Mathf.Clamp(hearts, 0, 3);
        
        UpdateSprite();
    }

    void UpdateSprite()
    {
        // The count is the index, so heartSprites needs four entries, 0 through 3.
        image.sprite = heartSprites[hearts];
    }
}
