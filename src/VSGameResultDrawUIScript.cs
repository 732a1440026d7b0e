/*
 * Popup for a drawn match: CreateInstance loads it inactive under a parent, and enabling it copies
 * the assigned player's rating value into the score text, so Player must be set before the popup
 * is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSGameResultDrawUIScript : BasePopupScript<bool>
{
    public Button btnHome;

    public Button btnShare;

    public Text txtScore;

    public Text txtTitle;

    public static VSGameResultDrawUIScript CreateInstance (Transform parent)
    {
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/VSGameResultDrawUI"));
        // Passing false keeps the prefab's local layout under the new parent.
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go.GetComponent<VSGameResultDrawUIScript>();
    }

    public GameSparkPlayerRatingInfo Player { get; set; }

    // Use this for initialization
    void Start()
    {
        this.txtTitle.text = LocalizationManager.instance.GetLocalizedValue("DRAWN");
    }

    private void OnEnable()
    {
        if (Player != null)
        {
            this.txtScore.text = this.Player.VALUE.ToString();
        }
    }

    public void ShowWithDelay(float delayInSecond)
    {
        // Invoke finds pShow by name, so renaming that method stops the delayed show.
        Invoke("pShow", delayInSecond);
    }

    private void pShow ()
    {
        this.Show();
    }

    public void OnHome()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("MenuScene");
    }

    public void OnShare ()
    {

    }

    /// <summary>
    /// This hides the base Show with new, so the sound plays only when Show is called through this
    /// type.
    /// </summary>
    public new void Show(System.Action<bool> callback = null)
    {
        base.Show(callback);

        SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.SE_BonusTripleOut);
    }
}
