using UnityEngine;
using GameSparks.Api;
/// <summary>
/// Keeps one configuration object alive across scenes and sets the frame rate.
/// </summary>
public class GameManagerConfigScript : Singleton<GameManagerConfigScript>
{
    public static GameManagerConfigScript instance;//Singleton Pattern - make the gameManager script persistent throughout the game
    // Use this for initialization
    void Awake()
    {
        //Instantiate the script to be static and fomstant within the game
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second copy is destroyed, so only the first keeps running.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        // This is an upper bound; the platform may still cap the rate lower.
        Application.targetFrameRate = 120;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
