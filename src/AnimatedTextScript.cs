/*
 * Counts a Text's number from a start value up to TargetValue over two seconds, pushing each
 * frame's value through a reactive property bound to the text.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class AnimatedTextScript : MonoBehaviour
{
    private long _startValue;
    private Text text;
    public bool animated;
    public long TargetValue { get; set; }
    private float time;

    ReactiveProperty<long> rp = new ReactiveProperty<long>();

    private void Awake()
    {
        text = GetComponent<Text>();
    }

    void Start()
    {
        rp.SubscribeToText(text);
    }



    void Update()
    {
        if (animated == true)
        {
            // Halving deltaTime makes time reach 1 after two seconds; Lerp clamps past that, so
            // TargetValue stays shown.
            time += Time.deltaTime / 2;
            long newValue = (long)Mathf.Lerp(_startValue, TargetValue, time);
            rp.Value = newValue;

        }
    }
    void OnEnable()
    {
        // Re-enabling halts counting until StartAnimation runs.
        animated = false;
    }

    public void StartAnimation()
    {
        time = 0;
        animated = true;
    }

    public void SetStartValue(long value)
    {
        rp.Value = value;
        _startValue = value;
    }
}
