/*
 * Singleton component whose Start and Update are empty, so it performs no work.
 */
using UnityEngine;
using com.playniax.ignition;
using Facebook.Unity;
using Facebook.MiniJSON;


public class GameAchivementManager : Singleton<GameAchivementManager>
{
    void Start()
    {
    }

    void Update()
    {

    }
}
