/*
 * Spawns obstacles and bugs at random positions inside boundsX and boundsY. On GameStart it queues
 * one GenerateObstacle message after 1 second and one GenerateBug message after 2 seconds. The bug
 * handler starts a coroutine that waits a random time, picks a bug prefab by the DayManager's time
 * of day and then starts itself again, so bugs keep appearing.
 */
using System.Collections;
using com.ootii.Messages;
using UnityEngine;

public class ObstacleGenerator : MonoBehaviour
{
    public GameObject[] obstacles;
    public GameObject dragonfly;
    public GameObject ladybug;
    public GameObject firefly;
    public Vector2 boundsX;
    public Vector2 boundsY;

    public DayManager dayManager;

    private void OnEnable()
    {
        MessageDispatcher.AddListener("GameStart", OnGameStart);
        MessageDispatcher.AddListener("GenerateObstacle", OnGenerateObstacle);
        MessageDispatcher.AddListener("GenerateBug", OnGenerateBug);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("GameStart", OnGameStart);
        MessageDispatcher.RemoveListener("GenerateObstacle", OnGenerateObstacle);
        MessageDispatcher.RemoveListener("GenerateBug", OnGenerateBug);
    }

    void OnGameStart(IMessage rMessage)
    {
        MessageDispatcher.SendMessage("GenerateObstacle", 1f);
        MessageDispatcher.SendMessage("GenerateBug", 2f);
    }
    
    void OnGenerateObstacle(IMessage rMessage)
    {
        // The int overload leaves out the upper bound, so only indices 0 to 2 are picked and
        // obstacles needs at least three entries.
        var randomIndex = Random.Range(0, 3);

        // Obstacles become children of this object at height 0 and depth 1.15, while the bugs
        // below have no parent and sit at depth 7.
        Instantiate(obstacles[randomIndex], new Vector3(Random.Range(boundsX.x, boundsX.y), 0f, 1.15f),
            Quaternion.identity, transform);
    }

    void OnGenerateBug(IMessage rMessage)
    {
        // Each GenerateBug message starts its own separate endless loop.
        StartCoroutine(GenerateBug());
    }
    
    IEnumerator GenerateBug()
    {
        yield return new WaitForSeconds(Random.Range(0.5f, 2f));

        if(dayManager.timeOfDay==DayManager.TimeOfDay.Dawn)
            Instantiate(ladybug, new Vector3(Random.Range(boundsX.x,boundsX.y), Random.Range(boundsY.x,boundsY.y), 7f), Quaternion.identity);
        
        if (dayManager.timeOfDay == DayManager.TimeOfDay.Day)
        {
            // A value below 0.5 picks the first prefab and any other value picks the second, so
            // each comes up about half the time.
            var random = Random.Range(0f, 1f);

            if (random < 0.5f)
                Instantiate(ladybug, new Vector3(Random.Range(boundsX.x,boundsX.y), Random.Range(boundsY.x,boundsY.y), 7f), Quaternion.identity);
            else
                Instantiate(dragonfly, new Vector3(Random.Range(boundsX.x,boundsX.y), Random.Range(boundsY.x,boundsY.y), 7f), Quaternion.identity);
        }
        
        if (dayManager.timeOfDay == DayManager.TimeOfDay.Dusk)
        {
            var random = Random.Range(0f, 1f);

            if (random < 0.5f)
                Instantiate(dragonfly, new Vector3(Random.Range(boundsX.x,boundsX.y), Random.Range(boundsY.x,boundsY.y), 7f), Quaternion.identity);
            else
                Instantiate(firefly, new Vector3(Random.Range(boundsX.x,boundsX.y), Random.Range(boundsY.x,boundsY.y), 7f), Quaternion.identity);
        }

        if (dayManager.timeOfDay == DayManager.TimeOfDay.Night)
            Instantiate(firefly, new Vector3(Random.Range(boundsX.x,boundsX.y), Random.Range(boundsY.x,boundsY.y), 7f), Quaternion.identity);

        //Loop forever
        StartCoroutine(GenerateBug());
    }
}
