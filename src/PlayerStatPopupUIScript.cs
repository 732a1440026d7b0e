/*
 * Fills a grid of StatCellUIScript cells with one player's statistics. Start writes the fixed
 * titles and SetStat writes the values. Counts are shown as plain numbers, while the two time
 * fields are converted from milliseconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerStatPopupUIScript : MonoBehaviour
{
    public StatCellUIScript statWin, statLost, statDrawn, statPPR, statPPG,
                statStraightCount, statFlushCount, statMasterOutCount, statTripleOutCount, statDoubleOutCount,
                statLastOnline, statMaxDuration;

    private void Start()
    {
        statWin.title.text = "Win";
        statLost.title.text = "Lost";
        statDrawn.title.text = "Drawn";
        statPPR.title.text = "PPR(Point per round)";
        statPPG.title.text = "PPG(Point per game)";

        statStraightCount.title.text = "Straight";
        statFlushCount.title.text = "Flush";
        statMasterOutCount.title.text = "Master Out";
        statTripleOutCount.title.text = "Triple Out";
        statDoubleOutCount.title.text = "Double Out";

        statLastOnline.title.text = "Last Online";
        statMaxDuration.title.text = "Playing";
    }

    /// <summary>
    /// Counts the given seconds from the Unix epoch in UTC, then converts the result to the
    /// device's local time.
    /// </summary>
    private static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
    {
        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        dateTime = dateTime.AddSeconds(unixTimeStamp);
        return dateTime.ToLocalTime();
    }

    public void SetStat(GameSparkPlayerStat stat)
    {
        statWin.value.text = string.Empty + stat.WON_COUNT;
        statLost.value.text = string.Empty + stat.LOST_COUNT;
        statDrawn.value.text = string.Empty + stat.DRAWN_COUNT;
        statPPR.value.text = string.Empty + stat.PPR;
        statPPG.value.text = string.Empty + stat.PPG;
        statStraightCount.value.text = string.Empty + stat.STRAIGHT_COUNT;
        statFlushCount.value.text = string.Empty + stat.FLUSH_COUNT;
        statMasterOutCount.value.text = string.Empty + stat.MASTER_OUT_COUNT;
        statTripleOutCount.value.text = string.Empty + stat.TRIPLE_OUT_COUNT;
        statDoubleOutCount.value.text = string.Empty + stat.DOUBLE_OUT_COUNT;

        statLastOnline.value.text =
            string.Format("{0:yyyy-MM-dd HH:mm}", PlayerStatPopupUIScript.UnixTimeStampToDateTime(stat.LAST_ONLINE.Value/1000));

        statMaxDuration.value.text =
            string.Format("{0:D2}:{1:D2}:{2:D2}", stat.MAX_ONLINE_DURATION / 3600000, stat.MAX_ONLINE_DURATION / 60000 % 60, stat.MAX_ONLINE_DURATION / 1000 % 60);
    }
}
