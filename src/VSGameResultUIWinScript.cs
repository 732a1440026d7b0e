/*
 * Victory popup that works like the defeat one: OnEnable loads the avatar, sets the score
 * animation from the previous rating to the new one and writes the signed change, all taken from
 * Player, which must be assigned before enabling. Start hides the home and share buttons, and
 * OnStartAnimationCompleted shows both and starts the score count.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSGameResultUIWinScript : BasePopupScript<bool>
{
    public Button btnHome;

    public Button btnShare;

    public AnimatedTextScript txtScore;

    public Text txtTitle;

    public SLImageView imgAvatar;

    public Text txtDelta;

    public static VSGameResultUIWinScript CreateInstance(Transform parent)
    {
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/VSGameResultWinUI"));
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go.GetComponent<VSGameResultUIWinScript>();
    }

    public GameSparkUpdatedPlayerRatingInfo Player { get; set; }

    private void Start()
    {
        // Not showing btnHome, unless animation is done
        this.btnHome.gameObject.SetActive(false);
        // Share is hidden along with home, and both come back only in OnStartAnimationCompleted.
        this.btnShare.gameObject.SetActive(false);
        this.txtTitle.text = LocalizationManager.instance.GetLocalizedValue("VICTORY");
    }

    public void OnStartAnimationCompleted ()
    {
        this.btnHome.gameObject.SetActive(true);
        this.btnShare.gameObject.SetActive(true);
        // The buttons appear as the count starts, running from the start value to TargetValue set
        // in OnEnable.
        this.txtScore.StartAnimation();
    }

    public void OnEnable()
    {
        if (Player != null)
        {
            Debug.Log("previous = " + Player.PREVIOUS_VALUE + ", new = " + Player.VALUE);
            this.imgAvatar.SetImageWithUploadId(this.Player.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);

            this.txtScore.SetStartValue(Player.PREVIOUS_VALUE);
            this.txtScore.TargetValue = Player.VALUE;

            long delta = Player.VALUE - Player.PREVIOUS_VALUE;
            Debug.Log("previous = " + Player.PREVIOUS_VALUE + ", new = " + Player.VALUE + ", delta = " + delta);
            // A gain of 25 shows "+25"; a negative change already carries its minus sign from
            // ToString.
            this.txtDelta.text = delta < 0 ? delta.ToString() : "+" + delta;
        }
    }

    public void ShowWithDelay(float delayInSecond)
    {
        // Invoke calls pShow by name after the delay, so renaming that method stops the delayed
        // show.
        Invoke("pShow", delayInSecond);
    }

    private void pShow()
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

    public new void Show(System.Action<bool> callback = null)
    {
        // Since new hides the base method instead of overriding it, the win sound plays only when
        // Show is reached through this type.
        base.Show(callback);

        SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.SE_ResultWin);
    }
}
