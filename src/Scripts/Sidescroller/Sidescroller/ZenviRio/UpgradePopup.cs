/*
 * Builds and runs the upgrades popup. Start wires the back and get-coins buttons, shows the
 * player's gold, lays out one UpgradeItem per UpgradeTypes value, and animates the popup in.
 * Either button sets a shared clicked flag, so only the first press leads anywhere, and both
 * animate the popup out; the coins path also opens the store popup after a short delay.
 * UpdateGoldCount and UpdateAllButtons are public refresh hooks.
 */
using UnityEngine;

public class UpgradePopup : PopupHelper
{
	// menu settings:
    private int Offset = 270;

    [SerializeField]
    UIButton BackButton;
    [SerializeField]
    UIButton GetCoinsButton;

    [SerializeField]
    Transform ContentNest;
    [SerializeField]
    GameObject AnimatorNode;

	[HideInInspector]
	public UILabel GoldCountLabel;
	public UIScrollView ScrollView;

	[HideInInspector]
	public UpgradeItem[] AllItems;
    
    /// <summary>
    /// Set by whichever button is pressed first and not cleared in this class, so later presses of
    /// either button do nothing.
    /// </summary>
    private bool clicked;

    void Start()
    {
        Setup();
        StartCoroutine(AnimatePopUp(true, AnimatorNode, BackButton.transform.parent.gameObject, true));
    }

    void Setup()
    {
        ScreenState.Instance.Current = ScreenState.CurrentScreen.Upgrades;

        BackButton.GetComponent<UISprite>().SetAnchor(transform.parent.transform);
        GetCoinsButton.GetComponent<UISprite>().SetAnchor(transform.parent.transform);

        EventDelegate.Set(BackButton.onClick, Quit);
        EventDelegate.Set(GetCoinsButton.onClick, OnGetCoinsClicked);

        UpdateGoldCount();
        Populateitems();
    }

    public void UpdateGoldCount()
    {       
        // Formatted with thousands separators, e.g. 12345 gold shows as 12,345.
        GoldCountLabel.text = GameHub.Instance.UserProfile.Gold.ToString("#,##0");
    }
    
    public void Quit()
    {
        if (!clicked)
        {
            AnimateButtonClick(BackButton.gameObject, 2);
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);

            MainScreen.Instance.ReturnToMainScreen();

            clicked = true;
            StartCoroutine(AnimatePopUp(false, AnimatorNode, BackButton.transform.parent.gameObject, true));
        }
    }

    void Populateitems()
    {
        // The cast from i back to UpgradeTypes relies on the enum values running from 0 to n−1.
        int numupgrades = System.Enum.GetValues(typeof(UpgradesManager.UpgradeTypes)).Length;

        AllItems = new UpgradeItem[numupgrades];

        for (int i = 0; i < numupgrades; i++)
        {
            GameObject itemObject = LoadPopupPrefabAndReturnIt("UpgradeItem", ContentNest, false);

            itemObject.transform.localPosition = -Vector3.up * Offset * i;

            AllItems[i] = itemObject.GetComponent<UpgradeItem>();

			AllItems[i].InitItem(this, (UpgradesManager.UpgradeTypes)i);
        }

        // A little hack to set the position of FailCounter in a right place
        Vector3 temp = AllItems[(int)UpgradesManager.UpgradeTypes.StartGoldCount].transform.localPosition;
        // The two rows trade y positions while AllItems stays in enum order.
        AllItems[(int)UpgradesManager.UpgradeTypes.StartGoldCount].transform.localPosition = 
            AllItems[(int)UpgradesManager.UpgradeTypes.FailCounter].transform.localPosition;
        AllItems[(int)UpgradesManager.UpgradeTypes.FailCounter].transform.localPosition = temp;

		// Runs after every row is placed, so the scroll view starts from the finished layout.
		ScrollView.ResetPosition();
    }
   
    public void UpdateAllButtons()
    {
        for (int i = 0; i < AllItems.Length; i++)
        {
            AllItems[i].UpdateButton();
        }
    }

    void OnGetCoinsClicked()
    {
        if (!clicked)
        {
            AnimateButtonClick(GetCoinsButton.gameObject, 2);
            SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true, SoundManager.Sources.SFX);

            clicked = true;
            StartCoroutine(LoadCoins());
            StartCoroutine(AnimatePopUp(false, AnimatorNode, BackButton.transform.parent.gameObject, true));
        }
    }

    System.Collections.IEnumerator LoadCoins()
    {
        // The 0.15 s wait lets the outgoing animation start before StorePopup is loaded under the
        // same parent.
        yield return new WaitForSeconds(0.15f);
        LoadPrefab("StorePopup", transform.parent.transform, true);
    }
}
