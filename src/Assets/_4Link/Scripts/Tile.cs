/*
 * A board cell that registers with SelectionManager on Start and deregisters when destroyed. It
 * holds its grid coordinates, card value and Card, and forwards selection-state changes to Card
 * callbacks. Its square screen-space hit area is computed in SetCard, so hover tests only match
 * once a card is set.
 */
using UnityEngine;
using Prime31;

public class Tile : MonoBehaviour {
	
	public bool HasBeenMatched;
	public bool Activated;
	public int CardValue;
	public int PositionInGrid;
	public int Width { get; private set; }
	public int Height { get; private set; }
	public int Row;
	public int Column;
	public Card Card { get; private set; }
	
	public SelectionState State;
	
	Rect clickableArea;
	/// <summary>
	/// Hit square side in screen pixels before scaling by GameBoard.ResSizeScale.
	/// </summary>
	int clickableSize = 102;
	
	void Awake() {
		State = SelectionState.Normal;
	}

	void Start() {
		SelectionManager.RegisterTile(this);
	}
	
	void OnDestroy() {
		SelectionManager.DeregisterTile(this);
	}

	public void Init(Grid grid, int row, int column, int width, int height, int cardValue, int gridPosition) {
		
		Row = row;
		Column = column;
		Width = width;
		Height = height;
		CardValue = cardValue;
		PositionInGrid=gridPosition;
		Activated = true;
		// Column drives x and row drives y: width 100, height 100, row 2, column 3 places the tile
		// at (300, 200).
		transform.localPosition = new Vector3 (width*column, row*height);
	
	}
	
	public void SetCard(Card card, Camera camera) {
		this.Card = card;
		card.transform.parent = transform;
		card.transform.localScale = Vector3.one;
		card.transform.position = transform.position;

		ResgisterRect(camera);
	}
	
	/// <summary>
	/// Does nothing when the state is unchanged or the tile is Blocked. The Card callback runs
	/// before State is updated, and only BlockTile leaves Blocked.
	/// </summary>
	public void SetState(SelectionState state) {
		
		if (State != state && State!=SelectionState.Blocked) {
			switch(state) {
			case SelectionState.Normal:
				OnReturnedToNormal();
				break;
			case SelectionState.Selected:
				OnSelected ();
				break;
			case SelectionState.Selectable:
				OnBecameSelectable();
				break;
			case SelectionState.Unselectable:
				OnBecameUnselectable();
				break;
			}
			
			State = state;
		}
	}

	public void BlockTile(bool block=true){
		// Sets the field directly, so no Card callback runs on blocking or unblocking.
		State = block ? SelectionState.Blocked : SelectionState.Normal;
	}
	
	void OnReturnedToNormal() {
		if (Card != null) {
			Card.OnReturnedToNormal();
		}
	}
	
	void OnSelected() {
		if (Card != null) {
			Card.OnSelected();
		}
	}
	
	void OnBecameSelectable() {
		if (Card != null) {
			Card.OnBecameSelectable();
		}
	}
	
	void OnBecameUnselectable() {
		if (Card != null) {
			Card.OnBecameUnselectable();
		}
	}
	
	public bool IsHoveredOver() {
		return clickableArea.Contains(SelectionManager._MousePosition);
	}
	
	public bool IsSelected() {
		
		return State == SelectionState.Selected;
	}
	
	public bool IsSelectable() {
		return State == SelectionState.Selectable;
	}
	
	public bool IsUnselectable() {
		return State == SelectionState.Unselectable;
	}

	void ResgisterRect(Camera uicamera) {

		// The int cast truncates: 102 × 1.5 gives 153.
		clickableSize = (int)(clickableSize * GameBoard.ResSizeScale);

		Vector3 screenPoint = uicamera.WorldToScreenPoint(transform.position);

		// Square centred on the tile's screen point, in the same pixel space as
		// Input.mousePosition, which IsHoveredOver compares against.
		Vector2 corner = new Vector2 (screenPoint.x - clickableSize/2, screenPoint.y - clickableSize/2);
		clickableArea = new Rect(corner, new Vector2(clickableSize, clickableSize));
	}

	
}
