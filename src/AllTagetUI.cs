/*
 * Fills a TableView with the challenge's rounds by acting as its data source. SetChallenge stores
 * the challenge, hooks itself up and reloads, and the reload then asks here for the row count,
 * every row's height and each filled cell.
 */
using UnityEngine;
using Prinovio;

/// <summary>
/// Lists every round of the challenge, one RoundRecordCell a round with its target and fields; the
/// current round is lit.
/// </summary>
public class AllTagetUI : MonoBehaviour, ITableViewDataSource {

	public TableView tableView;
	public RoundRecordCell cellPrefab;

	private GameSparkChallenge _challenge;

	public void SetChallenge (GameSparkChallenge challenge) {
		// The challenge is stored before the reload because the reload calls straight back into
		// the row methods, which read it.
		_challenge = challenge;
		tableView.dataSource = this;
		tableView.ReloadData ();
	}

	public int GetNumberOfRowsForTableView (TableView tableView) {
		return _challenge.scriptData.globalGameData.Length;
	}

	public float GetHeightForRowInTableView (TableView tableView, int row) {
		return (cellPrefab.transform as RectTransform).rect.height;
	}

	public TableViewCell GetCellForRowInTableView (TableView tableView, int row) {
		RoundRecordCell cell = tableView.GetReusableCell (cellPrefab.reuseIdentifier) as RoundRecordCell;
		if (cell == null)
			cell = Instantiate (cellPrefab);
		RoundData round = _challenge.scriptData.globalGameData [row];
		// The format gets row + 1, so the first round reads as 1.
		cell.title.text = string.Format (LocalizationManager.instance.GetLocalizedValue ("FORMAT_VS_GAME_TURN_CUTSCENE1"), row + 1);
		cell.score.text = round.GetSum ().ToString ();
		cell.mark.text = string.Join (" ", System.Array.ConvertAll (round.fields, field => field.id));
		cell.SetCurrent (row == _challenge.scriptData.currentRound);
		return cell;
	}
}
