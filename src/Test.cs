/*
 * Enabling this component creates and shows a matching popup under canvas. Start schedules
 * TestVSGameBoard three seconds later, which moves the bonus fish to the position the board
 * returns for two field names and starts it. SwitchAvatar alternates between index 1 and 0 on each
 * call.
 */
using UnityEngine;
using UniRx;
using GameSparks.Api.Events;
using UnityEngine.UI;


public class Test : MonoBehaviour {
    public GameObject target;

    public SwapableAvatarUI SwapableAvatar;

    public ChancePanelScript ChancePanel;

    public Transform canvas;

    private int index = 0;
    private int chanceIndex = 0;

    public VSGameBoard gameboard;

    public BonusFishScript fish;

    void Start () {
        // Invoke finds the method by name, so renaming TestVSGameBoard means updating this string.
        Invoke("TestVSGameBoard",3f);

        TestAPI();

    }

    public void TestAPI() {
    }

    public void SwitchAvatar()
    {
        if (index == 0)
        {
            SwapableAvatar.SwitchAvatar(1);
            index = 1;
        }
        else
        {
            SwapableAvatar.SwitchAvatar(0);
            index = 0;
        }

        chanceIndex++;
    }

    void OnEnable()
    { 
        MatchingUIScript matching = MatchingUIScript.CreateInstance (canvas);
        matching.Show();
    }

    public void ShowPopup()
    {
        MatchingUIScript matching = MatchingUIScript.CreateInstance (canvas);
        matching.Show();
    }

    public void TestVSGameBoard()
    {
        Debug.Log("TestVSGameBoard");
        Vector3 pos = gameboard.PositionOfFields("S1_8", "S1_11");

        fish.Position = pos;
        fish.Refresh();
        fish.StartGame();
    }
}
