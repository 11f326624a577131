/*
 * Keeps one hunger level between 0 and 1 for each of two bird IDs. HungerMeterIncrease messages
 * raise the levels, and once the game has started they drain every frame and the two sliders show
 * them.
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.UI;

public class HungerGauges : MonoBehaviour
{
    public Slider[] sliders;

    public float hungerA;
    public float hungerB;

    private bool hasGameStarted;

    private void OnEnable()
    {
        MessageDispatcher.AddListener("HungerMeterIncrease", OnHungerMeterIncrease);
        MessageDispatcher.AddListener("GameStart", OnGameStart);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("HungerMeterIncrease", OnHungerMeterIncrease);
        MessageDispatcher.RemoveListener("GameStart", OnGameStart);
    }

    void OnGameStart(IMessage rMessage)
    {
        hasGameStarted = true;
    }
    
    void OnHungerMeterIncrease(IMessage rMessage)
    {
        // The message data must be a boxed int, and IDs other than 0 and 1 change nothing.
        int birdID = (int)rMessage.Data;

        if (birdID == 0)
        {
            // This is not clamped here, so the value can go above 1 until the next Update clamps
            // it.
            hungerA += 0.25f;
        }

        if (birdID == 1)
        {
            hungerB += 0.25f;
        }
    }

    void Update()
    {
        if (hasGameStarted)
        {
            // Dividing by 40 empties a full gauge in 40 seconds, so the 0.25 from one feed lasts
            // 10 seconds.
            hungerA -= Time.deltaTime / 40f;
            hungerA = Mathf.Clamp(hungerA, 0f, 1f);
        
            hungerB -= Time.deltaTime / 40f;
            hungerB = Mathf.Clamp(hungerB, 0f, 1f);

            sliders[0].value = hungerA;
            sliders[1].value = hungerB;
        }
    }
}
