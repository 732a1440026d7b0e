/*
 * Maps field ids to the child BoardPiece components and sets their visual state from challenge
 * data or from local taps. StartWithData sets each piece from its field status and spawns two
 * bonus creatures, each placed at the centre of the fields it sits on; RefreshWithData later
 * breaks or restores pieces. A tap selects a piece, and a second tap on the same piece breaks it
 * and reports, through a static delegate, which creatures have none of their fields left.
 * AIEliminatePiece breaks a piece for the opponent and reports through a separate static delegate.
 */
using System.Collections.Generic;
using UnityEngine;

public class VSGameBoard : MonoBehaviour
{

    /// <summary>
    /// Keyed by each piece's FieldData.id; every id passed to the methods below must exist here,
    /// since the indexer throws KeyNotFoundException otherwise.
    /// </summary>
    private Dictionary<string, BoardPiece> _collections;

    /// <summary>
    /// The one piece currently selected by taps, or null; breaking it resets this to null.
    /// </summary>
    private BoardPiece _selectedPiece;

    public delegate void VSGameBoardOnTouch(BoardPiece bp);

    public static VSGameBoardOnTouch OnVSGameBoardOnTouchListener;

    public delegate void VSGameBoardOnEliminate (BoardPiece bp, BonusFishScript[] fish = null);

    public static VSGameBoardOnEliminate OnVSGameBoardOnEliminateListener;

    public delegate void VSGameBoardAIOnEliminate (string fieldId, BonusFishScript[] fish = null);

    public static VSGameBoardAIOnEliminate OnVSGameAIBoardOnEliminateListener;

    /// <summary>
    /// Index 0 holds the Fish instance and index 1 the Hippo, both set by StartWithData; the tap
    /// and AI handlers read both entries, so they must run after it.
    /// </summary>
    private BonusFishScript[] fishes;

    // Use this for initialization
    void Awake()
    {
        this._collections = new Dictionary<string, BoardPiece>();

        // Passing true includes inactive children, so hidden pieces are indexed as well; two
        // pieces with the same field id make Add throw.
        var bps = this.transform.GetComponentsInChildren<BoardPiece>(true);
        foreach (BoardPiece bp in bps)
        {
            this._collections.Add(bp.FieldData.id, bp);
            // Plain assignment replaces any earlier handler, so the board is the piece's only
            // touch receiver.
            bp.OnTouchToggled = HandleBoardPieceOnTouchToggled;
        }
    }

    void Start()
    {
        
    }

    public void StartWithData (GameSparkChallenge chal)
    {
        this.gameObject.SetActive(true);

        var boardFields = chal.scriptData.globalDartboardFields;
        foreach (string fieldId in boardFields.Keys)
        {
            BoardField bf = boardFields[fieldId];
            // A status other than active, inactive or selected leaves the piece unchanged.
            if (bf.status == BoardField.STATUS_ACTIVE)
            {   
                this.UnSelectField(fieldId);
            }
            else if (bf.status == BoardField.STATUS_INACTIVE)
            {
                this.BreakField(fieldId);
            }
            else if (bf.status == BoardField.STATUS_SELECTED)
            {
                this.SelectField(fieldId, false);
            }
        }

        // init fishes
        this.fishes = new BonusFishScript[2];
        {
            GameObject fishPrefab = Instantiate(Resources.Load("Prefabs/Fish")) as GameObject;
            {
                // Each creature's data is looked up by a fixed id in the challenge's fish table,
                // and its location lists the field ids whose averaged position places it.
                GameSparkFish fishData = chal.scriptData.globalFishes[GameSparkScriptData.kFishId];
                fishPrefab.transform.position = Vector3.zero;
                // The instance is set up while inactive and is activated only after its data and
                // position are in place.
                fishPrefab.SetActive(false);
                BonusFishScript fish = fishPrefab.GetComponent<BonusFishScript>();
                fish.FishData = fishData;
                fish.Refresh();
                fish.Position = this.PositionOfFields(fishData.location);
                fish.gameObject.SetActive(true);
                fish.StartGame();

                this.fishes[0] = fish;

                {
                    GameObject imFishPrefab = Instantiate(Resources.Load("Prefabs/Hippo")) as GameObject;
                    {
                        GameSparkFish imFishData = chal.scriptData.globalFishes[GameSparkScriptData.kHippoId];
                        imFishPrefab.transform.position = Vector3.zero;
                        imFishPrefab.SetActive(false);
                        BonusFishScript imfish = imFishPrefab.GetComponent<BonusFishScript>();
                        imfish.FishData = imFishData;
                        imfish.Refresh();
                        imfish.Position = this.PositionOfFields(imFishData.location);
                        imfish.gameObject.SetActive(true);
                        imfish.StartGame();

                        this.fishes[1] = imfish;
                    }
                }
            }
        }
    }

    public void RefreshWithData (GameSparkChallenge chal)
    {
        var boardFields = chal.scriptData.globalDartboardFields;
        foreach (string fieldId in boardFields.Keys)
        {
            BoardField bf = boardFields[fieldId];
            // Every status other than inactive, selected included, goes through RebornField.
            if (bf.status == BoardField.STATUS_INACTIVE)
            {
                this.BreakField(fieldId);
            }
            else
            {
                this.RebornField(fieldId);
            }
        }
    }

    public void SelectField (string id, bool auto = false)
    {
        // Only an auto selection clears the previous piece first; callers that pass false must
        // unselect it themselves, as the tap handler does.
        if (auto && this._selectedPiece != null)
        {
            // Unselect piece
            this.UnSelectField(this._selectedPiece.FieldData.id);
        }
        this._selectedPiece = this._collections[id];
        this._selectedPiece.SetSelected(true);
    }

    public void UnSelectField (string id)
    {
        this._collections[id].SetSelected(false);
    }

    public void BreakField (string id)
    {
        this._collections[id].Break();
    }

    public void RebornField(string id)
    {
        this._collections[id].Reborn();
    }

    public void DismissFish(string fishId)
    {
        if (fishId.Equals(this.fishes[0].FishData.id))
        {
            this.fishes[0].BeGained();
        }
        else if (fishId.Equals(this.fishes[1].FishData.id))
        {
            this.fishes[1].BeGained();
        }
    }
    
    /// <summary>
    /// Averages the x and y of the named pieces' world positions and fixes z at -1; pieces at (0,
    /// 0) and (2, 4) give (1, 2, -1). Null or empty input returns Vector3.zero.
    /// </summary>
    public Vector3 PositionOfFields (params string[] ids)
    {
        if (ids == null || ids.Length <= 0)
            return Vector3.zero;
        float totalX = 0, totalY = 0;
        float z = -1f;
        for (int i = 0; i < ids.Length; i ++)
        {
            Vector3 pos = this._collections[ids[i]].transform.position;
            totalX += pos.x;
            totalY += pos.y;
        }

        totalX /= ids.Length;
        totalY /= ids.Length;

        return new Vector3(totalX, totalY, z);
    }

    /// <summary>
    /// The first tap selects a piece, tapping another piece moves the selection, and tapping the
    /// selected piece again breaks it and clears the selection.
    /// </summary>
    private void HandleBoardPieceOnTouchToggled (BoardPiece bp)
    {

        if (this._selectedPiece != null)
        {
            if (this._selectedPiece.FieldData.id.Equals(bp.FieldData.id))
            {
                // Player tap the selected piece --> Do break it automatically, while Watchers still need to wait for their turn
                this.BreakField(bp.FieldData.id);
                // Cleared after the break so the next tap starts a fresh selection.
                this._selectedPiece = null;
                if (OnVSGameBoardOnEliminateListener != null)
                {
                    // This runs after BreakField, so the just-broken piece already counts; a
                    // creature qualifies only when none of its location pieces is active in the
                    // hierarchy.
                    List<BonusFishScript> eatenFishes = new List<BonusFishScript>();
                    foreach (BonusFishScript fish in this.fishes)
                    {
                        if (this.IsAllFieldsInActive(fish.FishData.location))
                        {
                            eatenFishes.Add(fish);
                        }
                    }

                    if (eatenFishes.Count > 0)
                    {
                        OnVSGameBoardOnEliminateListener(bp, eatenFishes.ToArray());
                    }
                    else
                    {
                        // Listeners get null, not an empty array, when no creature qualifies.
                        OnVSGameBoardOnEliminateListener(bp, null);
                    }
                }
            }
            else
            {
                // Player tap on another should change the selected to this piece
                this.UnSelectField(this._selectedPiece.FieldData.id);
                this.SelectField(bp.FieldData.id, false);
                // if someone register OnGameBoardTouch delegate then call it
                if (OnVSGameBoardOnTouchListener != null)
                {
                    // SelectField has just replaced _selectedPiece, so this passes the newly
                    // tapped piece.
                    OnVSGameBoardOnTouchListener(this._selectedPiece);
                }
            }
        }
        else
        {
            // Player tap on a piece should select it
            this.SelectField(bp.FieldData.id, false);
            // if someone register OnGameBoardTouch delegate then call it
            if (OnVSGameBoardOnTouchListener != null)
            {
                OnVSGameBoardOnTouchListener(this._selectedPiece);
            }
        }
    }

    public void AIEliminatePiece (string fieldId)
    {
        this.BreakField(fieldId);
        Debug.Log("Fish 0 = " + this.fishes[0].IsTouchingLayers());
        Debug.Log("Fish 1 = " + this.fishes[1].IsTouchingLayers());
        if (OnVSGameAIBoardOnEliminateListener != null)
        {
            List<BonusFishScript> eatenFishes = new List<BonusFishScript>();
            foreach (BonusFishScript fish in this.fishes)
            {
                // Unlike the tap path, a creature counts here when IsTouchingLayers returns false,
                // not by checking its location fields.
                if (!fish.IsTouchingLayers())
                {
                    eatenFishes.Add(fish);
                }
            }

            if (eatenFishes.Count > 0)
            {
                OnVSGameAIBoardOnEliminateListener(fieldId, eatenFishes.ToArray());
            }
            else
            {
                OnVSGameAIBoardOnEliminateListener(fieldId, null);
            }
        }
    }

    /// <summary>
    /// Returns true only when every listed piece is inactive in the hierarchy; null or empty input
    /// returns false, and a single active piece makes the result false.
    /// </summary>
    public bool IsAllFieldsInActive (string[] fieldIds)
    {
        if (fieldIds == null || fieldIds.Length <= 0)
            return false;
        bool result = true;
        for (int i = 0; i < fieldIds.Length; i ++)
        {
            if (this._collections[fieldIds[i]].gameObject.activeInHierarchy)
            {
                result = false;
            }
        }
        return result;
    }
}
