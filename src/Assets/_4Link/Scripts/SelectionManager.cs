/*
 * Tracks a drag-selection chain of adjacent tiles. Tiles register themselves into SelectableTiles.
 * A press over a tile starts the chain. While the press is held, hovering a Selectable tile
 * extends the chain, and hovering an earlier selected tile trims back to it. Release fires
 * OnResolveSelection, then clears the chain and resets tiles to Normal. Input is blocked from
 * Awake until UnblockSelection's coroutine sees GameManager's pending work finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SelectionManager : MonoBehaviour {
	/// <summary>
	/// Chain length limit: ModifySelection adds nothing past it, and UpdateSelectableTiles marks
	/// every unselected tile Unselectable once it is reached.
	/// </summary>
	public static int SelectionCap;
	public static int SelectionCapDefault=5;
	
	public static SelectionManager Instance { get; private set;}
	
	public bool Selecting { get; private set; }
	public bool SelectionIsBlocked { get; set; }
	
	public List<Tile> SelectableTiles { get; private set;}
	public List<Tile> SelectedTiles { get; private set;}

	public event System.Action OnUpdateSelection;
	public event System.Action OnResolveSelection;	
	/// <summary>
	/// Refreshed at the start of each Update; Tile.IsHoveredOver tests its screen rect against it.
	/// </summary>
	public static Vector2 _MousePosition;

	void Awake() {
		Instance = this;
		Selecting = false;
		SelectionIsBlocked = true;
		SelectableTiles = new List<Tile>();
		SelectedTiles = new List<Tile>();
	}
	
	void Update() {
		_MousePosition = Input.mousePosition;
		if (!SelectionIsBlocked && GameManager.Instance.GameHasStarted) {
		    if (Selecting) {
				UpdateSelection();
			} else if (PressUtil.GetPressDown()) {
				Tile tileSelected = GetCurrentSelection();
				if (tileSelected != null) {
					SelectedTiles.Add(tileSelected);
					UpdateSelectableTiles();
					Selecting = true;
					StartCoroutine (GameManager.Instance.FadeBoardBG (true,0.3f));
				}
			}
		} else if (GameManager.Instance.WaitingForSuperPower && PressUtil.GetPressDown()) {
			Tile tileSelected = GetCurrentSelection();
			if(tileSelected!=null && tileSelected.Card.SuperPower>0) SuperPowers.Instance.UseSuperPower(ScoreBoard.Instance.BoostInUseIs, tileSelected);
		}
	}

	/// <summary>
	/// Returns the first registered, non-Blocked tile whose clickable rect contains the mouse, or
	/// null if none does.
	/// </summary>
	Tile GetCurrentSelection() {
		for (int i = 0; i < SelectableTiles.Count; i++) {
			if(SelectableTiles[i].State!=SelectionState.Blocked && SelectableTiles[i].IsHoveredOver())
			return SelectableTiles[i];
		}
		return null;
	}

	void UpdateSelection() {
		if (PressUtil.GetPressUp()) {
			ResolveSelection();
		} else {
			Tile tileSelected = GetCurrentSelection();
			if (tileSelected != null) {
                ModifySelection(tileSelected);
			}
		}
	}

	void ModifySelection(Tile tile) {
		// Adding needs the tile already marked Selectable, meaning next to the chain's last tile,
		// and the chain below SelectionCap.
		if (tile.IsSelectable() && SelectedTiles.Count<SelectionCap) {
			SelectedTiles.Add(tile);
			UpdateSelectableTiles();
		} else if (tile.IsSelected()) {
			if (tile != SelectedTiles.Last()) {
				// Trims everything after the hovered tile: with A,B,C,D and B hovered (index 1),
				// two entries go, leaving A,B. With two tiles the hovered one must be the first,
				// so dropping the last gives the same result.
				int correctTileIndex = SelectedTiles.IndexOf(tile);
				if(SelectedTiles.Count>2) {
					SelectedTiles.RemoveRange(correctTileIndex + 1, SelectedTiles.Count - correctTileIndex - 1);
				}
				else SelectedTiles.Remove (SelectedTiles.Last());
			}
			// Runs even when the last tile is hovered, so OnUpdateSelection fires every frame the
			// press rests on a selected tile.
			UpdateSelectableTiles();
		}
	}

	/// <summary>
	/// Precedence per tile: selected, then cap reached (Unselectable), then adjacent (Selectable),
	/// else Unselectable. Blocked tiles ignore these calls inside Tile.SetState.
	/// </summary>
	void UpdateSelectableTiles() {

		for (int i = 0; i < SelectableTiles.Count; i++) {

			if (SelectedTiles.Contains (SelectableTiles [i])) {
				SelectableTiles [i].SetState (SelectionState.Selected);
			} else if(SelectedTiles.Count==SelectionCap) {
				SelectableTiles[i].SetState(SelectionState.Unselectable);
			}
			else if (IsAdjacentToSelectedTiles (SelectableTiles [i])) {
				SelectableTiles [i].SetState (SelectionState.Selectable);
			} else {
				SelectableTiles [i].SetState (SelectionState.Unselectable);
			}
		}

		if (OnUpdateSelection != null) OnUpdateSelection ();
	}

	/// <summary>
	/// Each iteration tests against SelectedTiles.Last(), so only the chain's end counts; an empty
	/// chain returns false. A sum below 2 rules out diagonals: from (2,3), (2,4) passes but (3,4)
	/// gives 2 and fails.
	/// </summary>
	bool IsAdjacentToSelectedTiles(Tile tile) {
		for (int i = 0; i < SelectedTiles.Count; i++) {
			int deltaRow = Mathf.Abs(tile.Row - SelectedTiles.Last().Row);
			int deltaColumn = Mathf.Abs(tile.Column - SelectedTiles.Last().Column);
			if (deltaRow + deltaColumn < 2 && deltaRow < 2 && deltaColumn < 2) {
				return true;
			} else {
				continue;
			}
		}

		return false;
	}

	void ResolveSelection() {

		// Raised before Clear so handlers can still read SelectedTiles.
		if (OnResolveSelection != null) OnResolveSelection();

		Selecting = false;
		SelectedTiles.Clear ();
		for (int i = 0; i < SelectableTiles.Count; i++) {
			SelectableTiles [i].SetState (SelectionState.Normal);
		}
	}

	/// <summary>
	/// Called from Tile.Start; a tile arriving while Instance is null is not recorded.
	/// </summary>
	public static void RegisterTile(Tile tile) {
		if (Instance != null) {
			Instance.SelectableTiles.Add (tile);
		}
	}

	public static void DeregisterTile(Tile tile) {
		if (Instance != null) {
			Instance.SelectableTiles.Remove (tile);
		}
	}

	public void UnblockSelection(){//to unblock the selection by some other methods
		StartCoroutine(UnblockSelectionCoroutine());
	}

	/// <summary>
	/// Waits one frame, then until every GameManager counter is zero and no explosion check runs,
	/// then 0.4 s more; selection stays blocked if the target panel is completed.
	/// </summary>
	IEnumerator UnblockSelectionCoroutine() {
		yield return null;
		while(GameManager.Instance.ClaimingMatchesCounter!=0 || GameManager.Instance.AnimatingTargetCounter!=0 || GameManager.Instance.AddingMultiplierCounter!=0 || GameManager.Instance.CheckingForExplosions)yield return null;
		yield return new WaitForSeconds(0.4f);
		if (!LevelManager.Instance.TargetPanel.TargetCompleted) {
			SelectionIsBlocked = false;
		}
	}

	public float SelectionPitch() {
		// Rises 0.1 per selected tile: three tiles give 0.5 + 0.3 = 0.8.
		return 0.5f + SelectedTiles.Count / 10f;
	}
}
