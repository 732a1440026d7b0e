/*
 * Popup for a lost match that animates the player's rating from its previous value to its new one.
 * OnEnable sets the avatar, the animation's start and target values and the signed change from
 * Player, so Player must be set before the popup is enabled. The home button stays hidden until
 * OnStartAnimationCompleted shows it and starts the score count.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSGameResultUILostScript : BasePopupScript<bool>
{
    public Text txtTitle;

    public AnimatedTextScript txtScore;

    public Text txtDelta;

    public SLImageView imgAvatar;

    public Button btnHome;

    public static VSGameResultUILostScript CreateInstance(Transform parent)
    {
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/VSGameResultLostUI"));
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go.GetComponent<VSGameResultUILostScript>();
    }

    public GameSparkUpdatedPlayerRatingInfo Player { get; set; }

    private void Start()
    {
        this.txtTitle.text = LocalizationManager.instance.GetLocalizedValue("DEFEAT");
        //start btnHome to false and then it should be showed after counting is done
        this.btnHome.gameObject.SetActive(false);
    }

    public void OnStartAnimationCompleted ()
    {
        //after total ticking -> should be displayed btnHome
        this.btnHome.gameObject.SetActive(true);
        // The count runs from the start value set in OnEnable to TargetValue.
        this.txtScore.StartAnimation();
    }

    private void OnEnable()
    {
        if (Player != null)
        {
            this.imgAvatar.SetImageWithUploadId(this.Player.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
            this.txtScore.SetStartValue(Player.PREVIOUS_VALUE);
            this.txtScore.TargetValue = Player.VALUE;
            // The change is shown with an explicit sign: previous 1200 and new 1185 give "-15", a
            // gain of 10 gives "+10", and no change gives "+0".
            long delta = Player.VALUE - Player.PREVIOUS_VALUE;
            this.txtDelta.text = delta < 0 ? delta.ToString() : "+" + delta;
            Debug.Log("previous = " + Player.PREVIOUS_VALUE + ", new = " + Player.VALUE + ", delta = " + delta);
        }
    }

    public void ShowWithDelay(float delayInSecond)
    {
        // Invoke finds pShow by name, so that method's name must stay as written.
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

    /// <summary>
    /// Because of new, the defeat sound plays only through a VSGameResultUILostScript reference,
    /// not through a base-class one.
    /// </summary>
    public new void Show(System.Action<bool> callback = null)
    {
        base.Show(callback);
        SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.SE_BonusDoubleOut);
    }
}
