/*
 * Builds the end-of-game panel from the GameResultUI prefab under a parent, shows a score, and
 * loads MenuScene when home is chosen; the dismiss callback is optional and may stay null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameResultUIScript : BasePopupScript<bool>
{
    public Text txtScore;

    public static GameResultUIScript CreateInstance(Transform parent, Action<bool> dissmissCompletion = null)
    {
        GameObject itemPrefab = Instantiate(Resources.Load<GameObject>("Prefabs/GameResultUI"));
        itemPrefab.transform.SetParent(parent, false);
        GameResultUIScript script = itemPrefab.GetComponent<GameResultUIScript>();
        script._callback = dissmissCompletion;
        return script;
    }

    public void SetScore(long val)
    {
        txtScore.text = val.ToString();
    }
    public void OnHome()
    {
        SceneManager.LoadScene("MenuScene");
    }
    public void OnShare()
    {

    }
}
