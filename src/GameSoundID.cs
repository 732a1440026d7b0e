/*
 * Gives each game sound an identifier; music members start with BM and sound effects with SE.
 */
using System;

[Serializable]
public enum GameSoundID
{
    BM_Menu = 0,
    BM_VSGame = 1,
    /// <summary>Menu画面のボタン</summary>
    SE_MeunButtonClick = 4,
    /// <summary>VSGame画面の地面をクリック</summary>
    SE_VSGameFieldClick = 5,
    SE_VSSingleBreak = 6,
    SE_VSDoubleBreak = 7,
    SE_VSTripleBreak = 8,
    SE_VSBullBreak = 9,
    /// <summary>
    /// Bonusステージでストレートアウト
    /// </summary>
    SE_BonusStraight = 10,
    SE_BonusFlush = 11,
    SE_BonusDoubleOut = 12,
    SE_BonusTripleOut = 13,
    SE_BonusMasterOut = 14,

    /// <summary>
    /// Values here repeat those above, e.g. SE_RoundDone and SE_VSSingleBreak are both 6, so they
    /// compare equal and casting 6 back yields only one name.
    /// </summary>
    SE_ResultWin = 2,
    SE_ResultLost = 12,
    SE_ResultDrawn = 13,
    SE_Result = 14,
    SE_RoundFailed = 3,
    SE_RoundDone = 6,
    SE_RoundStart = 11,
    SE_MatchFound = 5,
    SE_FieldBreakSingle = 7,
    SE_FieldBreakDouble = 8,
    SE_FieldBreakTriple = 9,
    SE_FieldBreakBull = 10,

}
