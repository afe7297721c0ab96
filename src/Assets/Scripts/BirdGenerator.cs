/*
 * A spawner that persists across scenes and, while active, releases one to three birds at
 * irregular intervals. Each bird flies linearly across the parallax middleground and then pools
 * itself. Generation starts in Start and on "transitBeginExit" and stops on
 * "flashMyAwesomeSelectedThumb"; needToGenerate keeps repeated starts from scheduling a second
 * loop.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using tk2dRuntime.TileMap;
using Timer = EZTimer;

public class BirdGenerator : MonoBehaviour
{
    #region VARIABLES
    Puppet pup;

    /// <summary>
    /// Vertical jitter of ±175 around the spawn height.
    /// </summary>
    int spanY;
    #endregion

    #region CALLS

    bool needToGenerate;

    #endregion
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        pup = GetComponent<Puppet>();
        spanY = 175;


        Master.caller.Listen("transitBeginExit", startGenerating);
        Master.caller.Listen("flashMyAwesomeSelectedThumb", stopGenerating);      
    }

    void Start()
    {
        startGenerating();
    }

    /// <summary>
    /// Range(1,13) yields 1 to 12: a 12 (1 in 12) gives three birds, 9 to 11 (3 in 12) give two,
    /// and anything else gives one. Extra birds are staggered by delays, and the method reschedules
    /// itself 800 to 1599 later under the tag that stopGenerating cancels.
    /// </summary>
    void howManyBird()
    {
        switch (UnityEngine.Random.Range(1, 13))
        {
            case 12:
                pup.WaitToDo(createBird, UnityEngine.Random.Range(330, 600));
                pup.WaitToDo(createBird, UnityEngine.Random.Range(30, 300));
                createBird();
                break;
            case 11:
            case 10:
            case 9:
                pup.WaitToDo(createBird, UnityEngine.Random.Range(30, 300));
                createBird();
                break;
            default:
                createBird();
                break;
        }
        pup.WaitToDo(howManyBird, UnityEngine.Random.Range(800, 1600), "BirdGeneratorActive");

    }

    /// <summary>
    /// The bird spawns at the generator's world position and is then reparented into the
    /// middleground layer. It flies to x -1120 over 22 to 31 s (integer Range). The tween id
    /// includes the instance id so birds in flight at the same time do not share a name, and
    /// completion pools the bird.
    /// </summary>
    void createBird()
    {
        GameObject newBird = Pooled.instantiate("Bird_ui");
        newBird.transform.position = transform.position;
        newBird.transform.parent = UI.getItem("MainInterfaceParallax").transform.FindChild("parallax_middleground_2");
        newBird.transform.localPosition = new Vector3(newBird.transform.localPosition.x, newBird.transform.localPosition.y + UnityEngine.Random.Range(-spanY, spanY), newBird.transform.localPosition.z);


        float temp = UnityEngine.Random.Range(22, 32);
        newBird.GetComponent<Puppet>().Tween(newBird.transform, temp, new TweenParms().Prop("localPosition", new Vector3(-1120,newBird.transform.localPosition.y,newBird.transform.localPosition.z)).Ease(EaseType.Linear).OnComplete(() => { newBird.GetComponent<Birds_ui>().poolMe(); }), "travelingBird" + newBird.GetInstanceID());
    }

    void startGenerating()
    {
        if (!needToGenerate)
        {
            needToGenerate = true;
            pup.WaitToDo(howManyBird, 30, "BirdGeneratorActive");
        }

    }

    void stopGenerating()
    {
        pup.CancelWaitToDo("BirdGeneratorActive");
        needToGenerate = false;
    }

}
