/*
 * Countdown display: a reactive float holding seconds is shown as its whole-number part, and
 * Update subtracts frame time from it while the countdown is started.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class TimerUI : MonoBehaviour
{
    public Text txtTime;
    public Text txtDebug;

    static Func<float, string> fr;

    private ReactiveProperty<float> _time = new ReactiveProperty<float>(60.0f);

    private string line1 = null;
    private string line2 = null;

    bool _start = false;

    void Start()
    {
        _time.Select((float value) => { return string.Format("{0}", (int)value); })
            .SubscribeToText(txtTime);
    }

    void Update()
    {
        // Counting continues until the value drops below zero, so the last step can go slightly
        // negative; for example, 0.01 minus a 0.02 frame gives -0.01, which is shown as 0.
        if (_start && _time.Value >= 0)
        {
            _time.Value -= Time.deltaTime;
        }
    }

    public void StartCountDown(int countDown)
    {
        // Each start resets the timer to the given seconds.
        _time.Value = countDown;

        _start = true;
    }

    public void StopCountDown(){
        _start = false;
    }
}
