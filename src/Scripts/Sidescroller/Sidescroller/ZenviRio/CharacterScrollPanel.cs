/*
 * Lays out a horizontal strip of character entries around three pivot points and keeps the labels,
 * icons and buttons around the centred entry in step with it. Init reads the pivot positions,
 * spawns one item per CharacterData under the container, then places them with speed 0 so they
 * snap into place without tweening. After that, callers move the selection with UpdateItemsSlots.
 * It repositions every item and refreshes the name, lock state, pedestal colour, buttons and
 * unlock hint for the selected index. Unlock state and character counts come from GameHub, so the
 * panel shows what those managers report at the moment of the call.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;

public class CharacterScrollPanel : MonoBehaviour {

    public GameObject CharacterItemPrefab;
    public float Spacing = 70f;

    [SerializeField]
    UILabel[] CollectedTotalLabel;
    [SerializeField]
    UILabel TotalLabel;
    [SerializeField]
    UILabel CacNameLabel;
    [SerializeField]
    UILabel InfoLabel;    

    [SerializeField]
    UILabel SecretTitleLabel;
    [SerializeField]
    UILabel SecretTargetLabel;

    [SerializeField]
    GameObject padlock;
    [SerializeField]
    GameObject checkmark;
    [SerializeField]
    GameObject pedestal;

    [SerializeField]
    GameObject selectButton;
    [SerializeField]
    GameObject buyButton;
    [SerializeField]
    GameObject secretContent;

    /// <summary>
    /// Items keep the order of the data array passed to Init, so a list index is also a selection
    /// index everywhere in this class.
    /// </summary>
    private List<CharacterSelectItem> _items = new List<CharacterSelectItem>();

    /// <summary>
    /// Local positions of the three pivots; a pivot child that is not found leaves its position at
    /// zero.
    /// </summary>
    private Vector3 _selectedPivotPos = Vector3.zero;
    private Vector3 _leftPivotPos = Vector3.zero;
    private Vector3 _rightPivotPos = Vector3.zero;

    /// <summary>
    /// The selectedIndex must be a valid position in data. The collected and total counters are
    /// filled only here, not by UpdateItemsSlots.
    /// </summary>
    public void Init(CharacterData[] data, int selectedIndex) {
        GameObject pivotSelected = Utils.FindObject(gameObject, "SelectedPivot");
        if(pivotSelected != null) _selectedPivotPos = pivotSelected.transform.localPosition;

        GameObject pivotLeft = Utils.FindObject(gameObject, "LeftPivot");
        if(pivotLeft != null) _leftPivotPos = pivotLeft.transform.localPosition;

        GameObject pivotRight = Utils.FindObject(gameObject, "RightPivot");
        if(pivotRight != null) _rightPivotPos = pivotRight.transform.localPosition;

        GameObject container = Utils.FindObject(gameObject, "CharacterItemsContainer");
        if(container != null) {
            for (int i = 0; i < data.Length; i++) {
                AddItem(data[i], container);
            }
        }

        // Items must already be in _items, because the selection refresh looks the selected entry
        // up there; speed 0 places them at once.
        UpdateItemsSlots(selectedIndex, 0);
        UpdateTotalCollectedLabels();
    }

    /// <summary>
    /// Speed is the tween duration in seconds; 0 or less moves items immediately. The index must be
    /// below NumItems, because the lock refresh reads _items[selectedIndex] directly.
    /// </summary>
    public void UpdateItemsSlots(int selectedIndex, float speed) {
        AnimateItems(selectedIndex, speed);
        UpdateItemLockability(selectedIndex);
    }

    /// <summary>
    /// Returns null for an index outside the list instead of throwing, unlike GetIdBySelectedIndex.
    /// </summary>
    public CharacterSelectItem GetItem(int index) {
        if (IsInRange(index)) {
            return _items[index];
        }
        return null;
    }

    public bool IsInRange(int index) {
        return index >= 0 && index < _items.Count;
    }

    /// <summary>
    /// Needs a valid index, since the value goes straight to the list indexer.
    /// </summary>
    public string GetIdBySelectedIndex(int index) {
        return _items[index].Data.ID;
    }

    private void UpdateTotalCollectedLabels() {
        // Both figures are reduced by one before display; with 10 characters and 4 unlocks the
        // labels read 3 and /9.
        int totalCharacters = GameHub.Instance.CharacterDB.GetAllCharacters().Length-1;
        int collectedCount = GameHub.Instance.UnlocksManager.totalUnlocks-1;

        // Every label in CollectedTotalLabel gets the same count.
        foreach (UILabel l in CollectedTotalLabel) {
            l.text = collectedCount.ToString();
        }

        TotalLabel.text = "/" + totalCharacters.ToString();           
    }

    private void UpdatePedestalColor(bool isunlocked, float seconds)
    {
        Color targcol = isunlocked ? ColorList.Instance.ColorBucket[3] : ColorList.Instance.ColorBucket[2];
        TweenColor.Begin(pedestal, seconds, targcol);        
    }

    private void AnimateItems(int selectedIndex, float speed) {
        // An out-of-range selection leaves every item where it is.
        if (IsInRange(selectedIndex)) {
            for (int i = 0; i < _items.Count; i++) {
                AnimateItem(_items[i], i, selectedIndex, speed);
            }
        }
    }

    private void AddItem(CharacterData data, GameObject container) {
        GameObject go = NGUITools.AddChild(container, CharacterItemPrefab);
        CharacterSelectItem item = go.GetComponent<CharacterSelectItem>();
        item.Init(data);
        _items.Add(item);
    }

    private void AnimateItem(CharacterSelectItem item, int index, int selectedIndex, float speed) {
        if (item != null) {
            Vector3 targetPosition;
            // Items right of the selection start at the right pivot and step outward by Spacing;
            // with selection 2 and Spacing 70, item 3 sits on the pivot and item 4 at pivot.x +
            // 70.
            if (index > selectedIndex) {
                targetPosition = _rightPivotPos;
                targetPosition.x += (index - selectedIndex - 1) * Spacing;
                item.SetFocus(false, speed, false);
            }
            else if (index < selectedIndex) {
                // Mirror of the right side: with selection 2, item 1 sits on the left pivot and
                // item 0 at pivot.x − 70.
                targetPosition = _leftPivotPos;
                targetPosition.x += (index - selectedIndex + 1) * Spacing;
                item.SetFocus(false, speed, false);
            }
            else {
                targetPosition = _selectedPivotPos;
                item.SetFocus(true, speed, false);

                // give the characters your own names, unless they are the secret ones or the random one
                if(index > 0) {
                    bool isunlocked = GameHub.Instance.UnlocksManager.IsUnlocked(item.Data.ID);

                    // The real name shows when the entry is standard or unlocked. Otherwise
                    // score-locked entries get a secret label, and any other type shows its name
                    // only if CharacterDB reports the enemy as visible.
                    if(item.Data.CharacterType == CharacterType.Standard || isunlocked) {
                        CacNameLabel.text = item.Data.FriendlyName.ToUpper();
                    }
                    else if(item.Data.CharacterType == CharacterType.ScoreLocked) {
                        Utils.LocalizeLabel(CacNameLabel, "secret", "SECRET CHARACTER");
                    }
                    else {
                        if(GameHub.Instance.CharacterDB.IsEnemyVisiable(item.Data)) {
                            CacNameLabel.text = item.Data.FriendlyName.ToUpper();
                        }
                        else {
                            Utils.LocalizeLabel(CacNameLabel, "enemyunknown", "ENEMY UNKNOWN");
                        }
                    }
                }   
                else {
                    Utils.LocalizeLabel(CacNameLabel, "random", "RANDOM");
                }             
            }

            // A positive speed tweens along the Sinerp curve over that many seconds; otherwise the
            // item jumps to its slot.
            if (speed > 0)
            {
                TweenPosition tp = TweenPosition.Begin(item.gameObject, speed, targetPosition);
                tp.animationCurve = AnimationCurvesList.Instance.Sinerp;
            }
            else
            {
                item.transform.localPosition = targetPosition;
            }
        }
    }

    private void UpdateItemLockability(int index)
    {
        // Both icons are cleared first so that only the branch below decides which one shows;
        // entry 0 shows neither.
        checkmark.SetActive(false);
        padlock.SetActive(false);
        bool unlock = GameHub.Instance.UnlocksManager.IsUnlocked(_items[index].Data.ID);
		bool isStandard = (_items[index].Data.CharacterType == CharacterType.Standard);

        // Entry 0 gets a fixed, faded info text, but its unlock flag still drives the pedestal and
        // buttons below.
        if (index == 0)
        {
            Utils.LocalizeLabel(InfoLabel, "arranged", "ARRANGED MARRIAGE");
            InfoLabel.color = new Color(1f, 1f, 1f, 0.3f);
        }
        else
        {
            if (unlock)
            {
                checkmark.SetActive(true);
                InfoLabel.color = ColorList.Instance.ColorBucket[1];
                CacNameLabel.color = Color.white;
                CacNameLabel.alpha = 1;
                CacNameLabel.effectColor = ColorList.Instance.ColorBucket[2];
                Utils.LocalizeLabel(InfoLabel, "unlocked", "UNLOCKED");
            }
            else
            {
                padlock.SetActive(true);
                InfoLabel.color = ColorList.Instance.ColorBucket[0];
                CacNameLabel.color = ColorList.Instance.ColorBucket[3];
                CacNameLabel.alpha = 0.6f;
                CacNameLabel.effectColor = ColorList.Instance.ColorBucket[2];
                Utils.LocalizeLabel(InfoLabel, "locked", "LOCKED");
            }
        }

        UpdatePedestalColor(unlock, 0.15f);
		UpdateButtons(unlock, _items[index].Data.CharacterType);

        // unlock conditions
		if(!unlock && !isStandard) {
            if (_items[index].Data.CharacterType == CharacterType.ScoreLocked) {
                // For score-locked entries CharacterTypeValue is the score to reach, shown with
                // thousands separators, e.g. 25000 reads 25,000.
                int requirement = _items[index].Data.CharacterTypeValue;
                SecretTargetLabel.text = requirement.ToString("#,##0");
                Utils.LocalizeLabel(SecretTitleLabel, "gethighscoreof", "SCORE NEEDED:");
            }
            else {
                // For the remaining types CharacterTypeValue indexes LevelManager.LevelsArray, and
                // that level's title is shown.
                string BossName = LevelManager.Instance.LevelsArray[_items[index].Data.CharacterTypeValue].LevelTitle;
                SecretTargetLabel.text = BossName;
                Utils.LocalizeLabel(SecretTitleLabel, "unlocksat", "UNLOCKS AT:");
            }
            
		}
    }

	/// <summary>
	/// Unlocked shows only the select button; locked standard shows the buy button; locked entries
	/// of other types show the secret unlock panel.
	/// </summary>
	private void UpdateButtons(bool isUnlocked, CharacterType cType) {
		selectButton.SetActive(isUnlocked);
        if (isUnlocked) {
            buyButton.SetActive(false);
            secretContent.SetActive(false);
        }
        else {
			bool isStandard = (cType == CharacterType.Standard);
			
			buyButton.SetActive(isStandard);
			secretContent.SetActive(!isStandard);
        }
	}

    /// <summary>
    /// True only for a locked character that is score-locked, or level-locked with its enemy not
    /// visible per CharacterDB; unlocked and standard characters give false.
    /// </summary>
    private bool IsCharactersNameSecret(CharacterData character) {
        if (GameHub.Instance.UnlocksManager.IsUnlocked(character.ID))
            return false;

        switch (character.CharacterType) {
            case CharacterType.ScoreLocked:
                return true;
            case CharacterType.LevelLocked:
                return !GameHub.Instance.CharacterDB.IsEnemyVisiable(character);
            case CharacterType.Standard:
                return false;
        }
        return false;
    }

    public int NumItems {
        get { return _items.Count; }
    }
}
