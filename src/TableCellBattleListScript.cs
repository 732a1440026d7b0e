/*
 * Table cell for one player in a battle list. Assigning UserRank stores the player and writes the
 * display name and rating into the labels, and the action button reports a CHALLENGE event to the
 * attached listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Prinovio;

public class TableCellBattleListScript : TableViewCell
{
    public enum TableCellBattleListScriptEvent {
        NONE,
        CHALLENGE
    }

    public delegate void TableCellBattleListScriptListener(TableCellBattleListScript cell,TableCellBattleListScriptEvent cellEvent);
    public TableCellBattleListScriptListener TableCellBattleListListener;

    public Image avatar;
    public Image imgTheme;

    public Text lbRank;

    public Text lbName;

    public Text lbRating;

    public Text lbStatus;

    public Sprite defaultImage;
    public Sprite defaultTheme;

    private GameSparkPlayerRatingInfo _userRank;

    public GameSparkPlayerRatingInfo UserRank
    {
        get
        {
            return _userRank;
        }
        set
        {
            _userRank = value;

            // Setting null throws here, because the getter returns the new value and its fields
            // are then read.
            lbName.text = UserRank.DISPLAY_NAME;
            lbRating.text = UserRank.VALUE.ToString();
        }
    }

    void Awake()
    {
        // Copies the sprites already on the images into the default fields, replacing any set in
        // the inspector.
        defaultImage = avatar.sprite;
        defaultTheme = imgTheme.sprite;

    }

    void OnEnable()
    {
    }

    public void OnActionClick() {

        if (TableCellBattleListListener != null) {
            TableCellBattleListListener (this,TableCellBattleListScriptEvent.CHALLENGE);
        }
    }

}
