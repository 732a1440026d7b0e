/*
 * Shows two players' avatars and marks whose turn it is. SwitchToPlayer makes the matching player
 * fully opaque and dims the other to 0.6, treating any ID other than player A's as player B.
 * ShowAvatar and SwitchOrder reorder the two siblings so one draws above the other.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class SwapableAvatarUI : MonoBehaviour
{
    public SwapablePlayer playerA;

    public SwapablePlayer playerB;

    const int INDEX_A = 0;

    const int INDEX_B = 1;

    void Start()
    {
        playerA.txtName.color = GameConstants.COLOR_DEFAULT_RED_ALPHA;
        playerB.txtName.color = GameConstants.COLOR_DEFAULT_BLUE_ALPHA;
    }

    public void SwitchToPlayer(string playerId)
    {
        // playerId must not be null, because Equals is called on it.
        if (playerId.Equals (playerA.playerId)) {
            SwitchAvatar (INDEX_A);

            playerA.GetComponent<CanvasGroup> ().alpha = 1.0f;
            playerB.GetComponent<CanvasGroup> ().alpha = 0.6f;
        } else {
            SwitchAvatar (INDEX_B);

            playerA.GetComponent<CanvasGroup> ().alpha = 0.6f;
            playerB.GetComponent<CanvasGroup> ().alpha = 1.0f;
        }
    }

    public void ShowAvatar(bool showA)
    {
        // Later siblings draw on top, so passing true puts A at index 1, above B.
        playerA.transform.SetSiblingIndex(!showA ? INDEX_A : INDEX_B);
        playerB.transform.SetSiblingIndex(showA ? INDEX_A : INDEX_B);
    }

    public void SwitchAvatar(int index){
    }

    private void SwitchOrder(int index)
    {
		if (index == 1) {
			playerA.transform.SetSiblingIndex (INDEX_A);
			playerB.transform.SetSiblingIndex (INDEX_B);
		} else {
			playerA.transform.SetSiblingIndex (INDEX_B);
			playerB.transform.SetSiblingIndex (INDEX_A);
		}
    }

    void OnMouseDown()
    {
        Debug.Log("asdklfjlasdokfjol");
    }
}
