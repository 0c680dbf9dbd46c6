using UnityEngine;

/// <summary>
/// Deals with the interactive appearance and functionality of character select items - the portraits that will be scrolled through in the "Pick Your Character" screen
/// These items will grow, display the character's expression and start a wave animation when the player focuses on it, 
/// and shrink, close the character's expression, and stop the wave animation when the player unfocuses it.
/// </summary>
public class CharacterSelectItem : MonoBehaviour
{
	[SerializeField] private UISprite locktoggle;
	[SerializeField] private GameObject checkmark;
	[SerializeField] private GameObject padlock;



	private bool isUnlocked;
	private CharacterData _data;
	private Character _cac;			//character avatar in our game, whether a CAC or an enemy
	private bool _isFocused;


	private const float UnfocusedScale = 0.5f;
	private const float FocusedScale = 1.2f;

	/// <summary>
	/// CharacterData that this select item represents.  Because it is an interesting character select item made for entities that inherit from CharacterData, it can easily be used to pull up a girlfriend or enemy
	/// CharacterData represents either a CAC or PBG (girlfriend) or an enemy
	/// </summary>
	public CharacterData Data { get{return _data;} set{_data = value;} }

	/// <summary>
	/// Initializes this character generically with a CharacterData element.  Right now it instantiates the character avatar from its prefab, which gets loaded as a resource
	/// </summary>
	public void Init(CharacterData data)
	{
		this._data = data;
		
		isUnlocked = GameHub.Instance.UnlocksManager.IsUnlocked(data.itunesID);
		
		LoadCharacterPrefab();
		SetFocus(false, 0, true);
		UpdateLockability();
		InitCacExpressions();
	}

	/// <summary>
	/// Whether this item is focused or not, and how long it takes to animate if it is changing focus.  If it is focused, then it scales up, if it is unfocused then it scales down and begins to idle
	/// </summary>
	public void SetFocus(bool isFocused, float animTime, bool force = false)
	{
		if (force || isFocused != _isFocused)
		{
			var s = (isFocused)? FocusedScale : UnfocusedScale;
			var scale = Vector3.one* s;
			
			if (animTime > 0)
			{
				TweenScale t = TweenScale.Begin(base.gameObject, animTime, scale);
				t.animationCurve = AnimationCurvesList.Instance.Sinerp; 			//make the scale change smooth
				
				//delay the hiding/showing of the lock icon so that the item is less conflicting
				if (isFocused)
				{
					CancelInvoke("ShowLockIcon");
					ToggleLockIcon(0);
				}
				else
				{
					//wait for the item to not be focused and then restore the lock icon
					Invoke("ShowLockIcon", animTime * 0.7f);
				}
			}
			else
			{
				base.transform.localScale = scale;
				
				//quickly toggle lock or unlock
				ToggleLockIcon((isFocused)? 0 : 1);
			}
			
			_isFocused = isFocused;
		}
		
		if (_cac != null)
		{
			//a score-locked character that is still locked does not animate
			if (Data.CharacterType == CharacterType.ScoreLocked && !isUnlocked)
			{
				return;
			}
			
			//if I am LevelLocked, and I am not enabled, and the character is not visible, then do not show them
			if (Data.CharacterType == CharacterType.LevelLocked && !isUnlocked && !GameHub.Instance.CharacterDB.IsEnemyVisiable(Data))
			{
				return;
			}
			
			if (isFocused)
			{
				_cac.WaveLeftArm(false);
			}
			else
			{
				_cac.ResetToPosition();
			}
			_cac.OpenMouth(isFocused);
		}
	}


	void UpdateLockability()
	{
		var unlocked = GameHub.Instance.UnlocksManager.IsUnlocked(_data.ID);
		checkmark.SetActive(unlocked);
		
		padlock.SetActive(!unlocked);
		
		//make sure the cac's body is tinted if locked, rather than just the UISprites around it
		if (_cac != null)
		{
			if (!unlocked)
			{
				StartCoroutine(_cac.TintCharacter(ColorList.Instance.ColorBucket[2], 0, AnimationCurvesList.Instance.Sinerp));
			}
		}
		
		if (Data.ID == "random")
		{
			checkmark.SetActive(false);
			padlock.SetActive(false);
		}
	}


	/// <summary>
	/// Toggle the expression to down, because the cac is not in focus
	/// </summary>
	void InitCacExpressions()
	{
		if (_cac != null)
		{
			_cac.OpenEyes(true);
			//the eyes are open, but the eyebrows are down
			_cac.SwitchEyeBrows(false);
			//a tiny bit of a smile, not full-on
			_cac.OpenMouth(false);
		}
	}


	/// <summary>
	/// Sets the lock icon alpha back to full
	/// </summary>
	void ShowLockIcon()
	{
		locktoggle.alpha = 1;
	}

	/// <summary>
	/// Toggles the lock icon visibility.
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	void ToggleLockIcon(float alpha)
	{
		locktoggle.alpha = alpha; //simple way to hide/show
	}


//------- CAC-specific instantiation

	/// <summary>
	/// Instantiate the full-size anime CAC
	/// </summary>
	void LoadCharacterPrefab()
	{
		bool unlocked = GameHub.Instance.UnlocksManager.IsUnlocked(_data.ID);

		var cacPrefab = Resources.Load<GameObject>("Prefabs/CACs/" + _data.MainPrefab);

		var cacObject = Instantiate(cacPrefab);
		_cac = cacObject.GetComponent<Character>();
		cacObject.transform.parent = base.transform;
		cacObject.transform.localScale = Vector3.one;
		cacObject.transform.localPosition = Vector3.zero;
		
		if (!unlocked)
		{
			if (Data.CharacterType == CharacterType.ScoreLocked || (Data.CharacterType == CharacterType.LevelLocked && !GameHub.Instance.CharacterDB.IsEnemyVisiable(Data)))
			{
				HideSecretCac(Data.CharacterType);
			}
		}
	}



	/// <summary>
	/// Shows the checkmark or the pad-lock overlay of the CAC
	/// </summary>
	void UpdateLockedIcon(bool locked)
	{
		checkmark.SetActive(!locked);
		padlock.SetActive(locked);
	}

	
	/// <summary>
	/// Instantiate a black-out silhouette prefab overlay for the CAC
	/// </summary>
	void HideSecretCac(CharacterType type)
	{
		//hide the full-size character
		_cac.gameObject.SetActive(false);
		
		//load up the kind of secret character
		var kind = (type == CharacterType.LevelLocked)? "Level" : "Score";
		var prefab = Resources.Load<GameObject>("Prefabs/SecretCharacter" + kind);
		if (prefab != null)
		{
			var secret = Instantiate(prefab);
			secret.transform.parent = _cac.transform.parent;
			secret.transform.localScale = Vector3.one;
			secret.transform.localPosition = Vector3.zero;
		}
	}
}
