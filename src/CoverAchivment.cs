/// <summary>
/// Holds a cover's id, image location, unlock condition and lock state, which starts as UNLOCKED.
/// </summary>
public class CoverAchivment {
    public enum CoverUnlockState { LOCKED=0, UNLOCKED, SELECTED }

    public string coverId;
    public string COVER_URL;
    public GameAchivement condition;
    public CoverUnlockState state = CoverUnlockState.UNLOCKED;
}
