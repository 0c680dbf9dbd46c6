/*
 * Shows the confirmation after a store purchase. On Start it plays a sound, wires the collect
 * button, turns on the content that matches ConfirmationType (a character preview, the 2x
 * multiplier or a coin package) and animates in. Pressing the button either selects the bought
 * character or emits coin particles, and both paths end in Quit, which animates the popup out and
 * destroys it. ConfirmationType and PurchasedCharacterID must be assigned before Start, because
 * SwitchContent and CreateUnlockedCharacter read them.
 */
using System.Collections;
using Core;
using UnityEngine;

public class ConfirmationPopup : PopupHelper
{
    /// <summary>
    /// Set only in Quit. Once true, it makes CollectOnPress, Quit and SelectUnlockedCharacter
    /// return early, so the teardown runs once.
    /// </summary>
    bool clicked;

    /// <summary>
    /// Hidden in the Inspector, so it has to be set from code before Start runs.
    /// </summary>
    [HideInInspector] public StoreItemTypes ConfirmationType;
    [HideInInspector] public string PurchasedCharacterID;

    [SerializeField]
    GameObject
        AnimatorNode, Multiplier2x, CoinPackage, CharacterNest, Blackout;

    [SerializeField]
    UILabel CharacterName;

    [SerializeField]
    UIButton CollectButton;

    [SerializeField]
    UILabel[] CollectButtonLabels;

    [SerializeField]
    UILabel[] CoinPackageAmountLabels;

    [SerializeField]
    ParticleSystem CoinsParticles;

    void Start()
    {
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Complete, true,
            SoundManager.Sources.SFX);
        Setup();
    }

    void Setup()
    {
        // NGUI's EventDelegate.Set replaces any handlers already on onClick rather than adding
        // another one.
        EventDelegate.Set(CollectButton.onClick, CollectOnPress);
        // Runs before the open animation so the right children are already active when the popup
        // appears.
        SwitchContent();
        StartCoroutine(AnimatePopUp(true, AnimatorNode));
    }

    void CollectOnPress()
    {
        if(clicked) return;
        AnimateButtonClick(CollectButton.gameObject);
        SoundManager.Instance.PlaySfx(SoundManager.Clips.Complete, true,
            SoundManager.Sources.SFX);
        // Character purchases go through SelectUnlockedCharacter, which calls Quit itself; every
        // other type emits particles and quits here.
        if(ConfirmationType == StoreItemTypes.Character)
            SelectUnlockedCharacter();
        else
        {
            CoinsParticles.Emit(100);
            Quit();
        }
    }

    void Quit()
    {
        if(clicked) return;
        SoundManager.Instance.PlaySfx(SoundManager.Clips.ButtonNormal, true,
            SoundManager.Sources.SFX);
        // Set before the closing coroutines start, so presses during the fade-out are ignored.
        clicked = true;
        MainScreen.Instance.ReturnToMainScreen();
        StartCoroutine(AnimatePopUp(false, AnimatorNode, null, false));
        // Destroys the whole popup 2.5 s later, after the blackout fade.
        StartCoroutine(AnimateRemainingsOut());
    }

    void SwitchContent()
    {
        // Double and the coin packages keep these defaults; only Character switches the button to
        // "select".
        var defaultText = "COLLECT";
        var locKey = "collect";

        switch(ConfirmationType)
        {
            case StoreItemTypes.Character:
                CreateUnlockedCharacter();
                CharacterNest.transform.parent.gameObject.SetActive(true);
                defaultText = "SELECT";
                locKey = "select";
                break;
            case StoreItemTypes.Double:
                Multiplier2x.SetActive(true);
                break;
            case StoreItemTypes.Coins5k:
                // coinPackages indices 0, 1 and 2 belong to Coins5k, Coins25k and Coins100k. The
                // "#,##0" format prints 25000 as "25,000".
                Utils.RenameLabelArray(CoinPackageAmountLabels,
                    StorePopup.coinPackages[0].ToString("#,##0"));
                CoinPackage.SetActive(true);
                break;
            case StoreItemTypes.Coins25k:
                Utils.RenameLabelArray(CoinPackageAmountLabels,
                    StorePopup.coinPackages[1].ToString("#,##0"));
                CoinPackage.SetActive(true);
                break;
            case StoreItemTypes.Coins100k:
                Utils.RenameLabelArray(CoinPackageAmountLabels,
                    StorePopup.coinPackages[2].ToString("#,##0"));
                CoinPackage.SetActive(true);
                break;
        }

        // Every label in the array gets the same key and fallback text.
        for(var x = 0; x < CollectButtonLabels.Length; x++)
            Utils.LocalizeLabel(CollectButtonLabels[x], locKey, defaultText);
    }

    IEnumerator AnimateRemainingsOut()
    {
        // Waits 0.5 s, fades Blackout over 0.4 s, then waits 2 s more before destroying.
        yield return new WaitForSeconds(0.5f);
        TweenAlpha.Begin(Blackout, 0.4f, 0f);
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }

    void CreateUnlockedCharacter()
    {
        var mPrefab = GameHub.Instance.CharacterDB
            .GetCharacter(PurchasedCharacterID).MainPrefab;
        // The prefab is loaded by name from Resources under "Prefabs/CACs/".
        var character =
            Instantiate(Resources.Load<GameObject>("Prefabs/CACs/" + mPrefab));
        // Reparenting comes first, then scale and position are reset, so the character sits at the
        // nest origin whatever the prefab's own transform is.
        character.transform.parent = CharacterNest.transform;
        character.transform.localScale = Vector3.one;
        character.transform.localPosition = Vector3.zero;
        var c = character.GetComponent<Character>();
        c.OpenEyes(true);
        c.SwitchEyeBrows(false);
        c.OpenMouth(true);
        c.WaveArms();
        // The prop stays visible only if its object name contains "Show".
        if(!c.Prop.name.Contains("Show")) c.Prop.SetActive(false);

        CharacterName.text = GameHub.Instance.CharacterDB
            .GetCharacter(PurchasedCharacterID).FriendlyName;
    }

    void SelectUnlockedCharacter()
    {
        if(clicked) return;
        var charID = PurchasedCharacterID;
        GameHub.Instance.UserProfile.Character = charID;
        // The partner comes from the chosen character's database entry, so the profile stays
        // paired.
        GameHub.Instance.UserProfile.Partner =
            GameHub.Instance.CharacterDB.GetCharacter(charID).PartnersID;
        // The old Hero and Villain are destroyed before CreateCharacters(true) rebuilds them from
        // the updated profile.
        Destroy(MainScreen.Instance.Hero);
        Destroy(MainScreen.Instance.Villain);
        MainScreen.Instance.CreateCharacters(true);
        MainScreen.Instance.CharacterNest.SetActive(true);
        Quit();
    }
}
