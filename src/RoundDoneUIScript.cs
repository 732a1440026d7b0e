/*
 * Round-end popup showing the round score, any bonus and their total. Each number is a
 * ReactiveProperty bound to a Text in Start. ReactiveProperty pushes its current value when
 * subscribed, so values set before Start still appear. SetRoundRecord and SetBonus both recompute
 * the total, so they can be called in either order. A straight bonus marks the popup to spawn
 * RoundBonusStraightAnimation from ShowWithAnimation.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class RoundDoneUIScript : BasePopupScript<bool> {

    /// <summary>
    /// Only Default and AddictiveStraight are ever assigned in this class.
    /// </summary>
    public enum RoundDoneAnimationType
    {
        Default,
        AddictiveFlush,
        AddictiveStraight
    }

    public Text txtTitle;
    public Text txtScoreTitle;
    public Text txtScoreValue;
    public Text txtBonusTitle;
    public Text txtBonusValue;
    public Text txtSumValue;

    private ReactiveProperty<long> _score = new ReactiveProperty<long>();
    private ReactiveProperty<long> _bonus = new ReactiveProperty<long>();
    private ReactiveProperty<long> _sum = new ReactiveProperty<long>();

    /// <summary>
    /// Stays Default unless SetBonus sees a straight bonus.
    /// </summary>
    private RoundDoneAnimationType _animationType;

    public static RoundDoneUIScript CreateInstance(Transform parent, Action<bool> completion)
    {
        GameObject uiObject = Instantiate(Resources.Load<GameObject>("Prefabs/RoundDoneUI"));
        uiObject.transform.SetParent(parent, false);

        RoundDoneUIScript controller = uiObject.GetComponent<RoundDoneUIScript>();
        // Stored in the base popup's _callback, which OnAnimationCompleted invokes.
        controller._callback = completion;

        return controller;
    }

    void Start () {
        _score
            .SubscribeToText(txtScoreValue);
       _bonus
            .SubscribeToText(txtBonusValue);
        _sum
            .Select(value => string.Format("+{0}", value))
            .SubscribeToText(txtSumValue);

        string[] ratingTitle = {"GREAT", "EXCELLENT", "GOOD", "WELL_DONE", "PERFECT", "UNBLIEVABLE", "CRAZY", "INSANCE"};

        // The integer overload excludes the maximum, so the pick is one of the eight title keys,
        // index 0 to 7.
        int range = UnityEngine.Random.Range(0, ratingTitle.Length);
        txtTitle.text = LocalizationManager.instance.GetLocalizedValue(ratingTitle[range]);
	}

    public void SetRoundRecord(RoundData roundData)
    {
        _score.Value = roundData.GetSum();
        // Uses the bonus currently stored, which is 0 until SetBonus runs.
        _sum.Value = _bonus.Value + _score.Value;
    }

    public void SetBonus(GameSparkInGameBonus bonus)
    {
        if(bonus == null)
        {
            // No bonus object still writes the plain "BONUS" title with a value of 0.
            _bonus.Value = 0;
            txtBonusTitle.text = LocalizationManager.instance.GetLocalizedValue("BONUS");
        }
        else if(bonus.bonusType == null || (string.Empty).Equals(bonus.bonusType))
        {
            // An empty bonus type zeroes the value but leaves the title text unchanged.
            _bonus.Value = 0;
        }
        else
        {
            string bonusTitle = LocalizationManager.instance.GetLocalizedValue("BONUS");
            // Only the straight case also changes the animation type; flush and out bonuses only
            // change the title.
            if (bonus.bonusType.Equals(GameSparkInGameBonus.TYPE_STRAIGHT))
            {
                bonusTitle += "(" + LocalizationManager.instance.GetLocalizedValue("STRAIGHT") + "! )";
                _animationType = RoundDoneAnimationType.AddictiveStraight;
            }
            else if (bonus.bonusType.Equals(GameSparkInGameBonus.TYPE_TRIPLE_FLUSH))
            {
                bonusTitle += "(" + LocalizationManager.instance.GetLocalizedValue("TRIPLE_FLUSH") + "! )";
            }
            else if (bonus.bonusType.Equals(GameSparkInGameBonus.TYPE_DOUBLE_FLUSH))
            {
                bonusTitle += "(" + LocalizationManager.instance.GetLocalizedValue("DOUBLE_FLUSH") + "! )";
            }
            else if (bonus.bonusType.Equals(GameSparkInGameBonus.TYPE_SINGLE_FLUSH))
            {
                bonusTitle += "(" + LocalizationManager.instance.GetLocalizedValue("FLUSH") + "! )";
            }
            else if (bonus.bonusType.Equals(GameSparkInGameBonus.TYPE_TRIPLE_OUT))
            {
                bonusTitle += "(" + LocalizationManager.instance.GetLocalizedValue("TRIPLE_OUT") + "! )";
            }
            else if (bonus.bonusType.Equals(GameSparkInGameBonus.TYPE_DOUBLE_OUT))
            {
                bonusTitle += "(" + LocalizationManager.instance.GetLocalizedValue("DOUBLE_OUT") + "! )";
            }
            else if (bonus.bonusType.Equals(GameSparkInGameBonus.TYPE_MASTER_OUT))
            {
                bonusTitle += "(" + LocalizationManager.instance.GetLocalizedValue("MASTER_OUT") + "! )";
            }

            // A type that matches none of the cases still gets the plain "BONUS" title and its
            // value.
            txtBonusTitle.text = bonusTitle;
            _bonus.Value = bonus.bonusValue;
        }

        _sum.Value = _bonus.Value + _score.Value;
    }

    public void OnAnimationCompleted() {
        Debug.Log("Round Done OnAnimationCompleted");
        if(_callback != null)
        {
            _callback(true);
        }
        Dismiss();
    }

    public void ShowWithAnimation()
    {
        Debug.Log("RoundBonusStraightAnimation Show");

        // For any other animation type this does nothing, so the popup itself is not shown here.
        if (_animationType == RoundDoneAnimationType.AddictiveStraight)
        {
            Debug.Log("RoundBonusStraightAnimation Show 1");
            RoundBonusStraightAnimation animation = RoundBonusStraightAnimation.newInstance(transform.parent);
            // The completion handler is empty, so the result of the straight animation is ignored.
            animation.Show(
                (done) =>
                {

                });
        }
    }

}
