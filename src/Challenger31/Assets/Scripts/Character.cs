/*
 * Animates a character built from child sprites: Awake caches tween components and the limbs'
 * starting transforms, and public methods then configure and enable those tweens (arm waving,
 * hailing, running legs, talking mouth, dropping the prop) or swap face objects on and off.
 * Coroutines fade the body, retime every tween toward or away from slow motion, and tint all
 * sprites. ResetToPosition restores the transforms captured in Awake. Most public methods use the
 * cached tweens, so they need Awake to have run.
 */
using UnityEngine;
using System.Collections;

public class Character : MonoBehaviour {

	//Assemble the character model!
	#region members
		[SerializeField] GameObject Body;
		[SerializeField] GameObject RightArm;
		[SerializeField] GameObject LeftArm;
		[SerializeField] GameObject RightLeg;
		[SerializeField] GameObject LeftLeg;
		[SerializeField] GameObject EyebrowEvil;
		[SerializeField] GameObject EyebrowSad;
		[SerializeField] GameObject MouthTalking;
		[SerializeField] GameObject MouthClosed;
		[SerializeField] GameObject EyesOpen;
		[SerializeField] GameObject EyesClosed;
		public GameObject Prop;
		private Vector3 RLegPos;
		private Vector3 LLegPos;
		private Quaternion RArmRot;
		private Quaternion LArmRot;
		public TweenRotation RightArmTweenRot
		{
			get;
			set;
		}

		public TweenRotation LeftArmTweenRot
		{
			get;
			set;
		}

		public TweenRotation RightLegTweenRot
		{
			get;
			set;
		}

		public TweenRotation LeftLegTweenRot
		{
			get;
			set;
		}

		public TweenPosition RightLegTweenPos
		{
			get;
			set;
		}

		public TweenPosition LeftLegTweenPos
		{
			get;
			set;
		}

		public TweenScale OpenMouthTweenSca
		{
			get;
			set;
		}

		public TweenScale BlinkEyesTweenSca
		{
			get;
			set;
		}

		public UISprite BodySprite
		{
			get;
			set;
		}

		private TweenPosition dropTween;
		private Vector3 PropSavedPos;
		private Quaternion LLegRot;
		private Quaternion RLegRot;
		/// <summary>
		/// Normal-speed base durations in seconds; ChangeSpeedCoroutine multiplies them by 50 for
		/// slow motion, so they must keep their normal values.
		/// </summary>
		private float LegDuration = 0.62f;
		/// <summary>
		/// Read from the blink tween in InitCAC, so the inspector duration becomes the normal-speed
		/// baseline.
		/// </summary>
		private float BlinkDuration;
		private float HailDuration = 0.5f;
		private float WavingArmsDuration = 0.4f;
		private float TalkingMouthDuration = 2.6f;
		private UISprite[] AllSprites;
		private bool firstime = true;

		#endregion

	void Awake () {		
		InitCAC ();
	}

		void InitCAC() 
		{
			//auto-grab all sprites from child objects
			AllSprites = GetComponentsInChildren<UISprite>();
			//save initial position of legs and arms
			SaveInitialPosition ();
			//grab tween components from gameobjects
			RightArmTweenRot = RightArm.GetComponent<TweenRotation> ();
			LeftArmTweenRot = LeftArm.GetComponent<TweenRotation> ();
			// Delays put paired limbs out of phase: the left arm starts 0.12 s (0.4 × 0.3) after
			// the right, and the right leg 0.31 s (0.62 × 0.5) after the left.
			LeftArmTweenRot.delay = WavingArmsDuration * 0.3f;
			RightLegTweenRot = RightLeg.GetComponent<TweenRotation> ();
			RightLegTweenRot.delay = LegDuration * 0.5f;
			LeftLegTweenRot = LeftLeg.GetComponent<TweenRotation> ();		
			RightLegTweenPos = RightLeg.GetComponent<TweenPosition>();
			RightLegTweenPos.delay = LegDuration * 0.5f;
			LeftLegTweenPos = LeftLeg.GetComponent<TweenPosition>();
			OpenMouthTweenSca = MouthTalking.GetComponent<TweenScale>();
			OpenMouthTweenSca.duration = TalkingMouthDuration;
			BlinkEyesTweenSca = EyesOpen.GetComponent<TweenScale>();
			BlinkDuration = BlinkEyesTweenSca.duration;
			dropTween = Prop.GetComponent<TweenPosition> ();
			// This saved position is the drop target in DropProp and is raised by MoveProp.
			PropSavedPos = Prop.transform.localPosition;
			BodySprite = Body.GetComponent<UISprite>();					
		}

		//Save initial position of legs and arms
		//Needed to restore position of legs and arms
		void SaveInitialPosition()
		{
			// Legs keep local position but world rotation; ResetToPosition writes back into the
			// same spaces.
			RLegPos = RightLeg.transform.localPosition;
			LLegPos = LeftLeg.transform.localPosition;
			RLegRot = RightLeg.transform.rotation;
			LLegRot = LeftLeg.transform.rotation;
			RArmRot = RightArm.transform.rotation;
			LArmRot = LeftArm.transform.rotation;
		}

		//Open the MouthTalking prefab and close the MouthClosed prefab
		//Open is boolean that determines which prefabs are to be toggled.
		public void OpenMouth(bool open) {
			MouthTalking.SetActive (open);
			MouthClosed.SetActive (!open);			
		}

		//Open the EyesOpen prefab and close the EyesClosed prefab
		//Open is boolean that determines which prefabs are to be toggled.
		public void OpenEyes(bool open) {	
			EyesOpen.SetActive (open);
			EyesClosed.SetActive (!open);
		}

		//Toggle the EyeBrowEvil and EyebrowSad prefabs!
		//Evil is boolean that determines which prefabs are to be toggled.
		public void SwitchEyeBrows(bool evil) {		
			EyebrowEvil.SetActive (evil);
			EyebrowSad.SetActive (!evil);		
		}

		/// <summary>
		/// Runs through Invoke from Disappear. Only a saved height below 35 is changed: y 20
		/// becomes 35 with z forced to 0, while y 50 is left alone, though rotation is cleared
		/// either way.
		/// </summary>
		private void MoveProp() {
			//Clear prop rotation
			Prop.transform.eulerAngles = Vector3.zero;		
			//Make sure prop stays on top
			if (PropSavedPos.y < 35f) {	
				PropSavedPos = new Vector3(PropSavedPos.x, 35f, 0.0f);
				Prop.transform.localPosition = PropSavedPos;
			}
		}

		/// <summary>
		/// t grows by deltaTime / 0.3, so the fade lasts about 0.3 s; the last step evaluates
		/// Sinerp with t slightly above 1.
		/// </summary>
		IEnumerator FadeBody() {
			float seconds = 0.3f;
			float t = 0 ;		
			//fadeout body
			while (t <= 1.0)
			{
				t += Time.deltaTime / seconds;
				BodySprite.alpha = Mathfx.Sinerp(1,0,t);
				yield return null;
			}
		}

		//Wave Right Arm
		public void WaveRightArm() 
		{					
			if (RightArmTweenRot != null)
			{
				// Every call rewrites from, to, curve and duration, so a duration stretched by
				// ChangeSpeed is set back to 0.4 s here.
				RightArmTweenRot.from = new Vector3(0, 0, -160.0f);
				RightArmTweenRot.to = new Vector3 (0, 0, -120.0f);
				RightArmTweenRot.animationCurve = AnimationCurvesList.Instance.ArmWaving;
				RightArmTweenRot.duration = WavingArmsDuration;
				RightArmTweenRot.enabled = true;
			}
		}

		//Wave Left Arm
		public void WaveLeftArm(bool withDelay) 
		{				
			// Mirrors the right arm on the opposite side, swinging between 120 and 160 degrees
			// about z.
			LeftArmTweenRot.from = new Vector3(0, 0, 120.0f);
			LeftArmTweenRot.to = new Vector3 (0, 0, 160.0f);
			LeftArmTweenRot.animationCurve = AnimationCurvesList.Instance.ArmWaving;
			LeftArmTweenRot.duration = WavingArmsDuration;
			LeftArmTweenRot.enabled = true;
			// The delay is 0 or 0.12 s.
			if (!withDelay)
				LeftArmTweenRot.delay = 0;
			else LeftArmTweenRot.delay = WavingArmsDuration * 0.3f;
		}


		//Drop Prop
		public void DropProp()
		{										
			// The prop rises from y 0 to its saved position, e.g. saved (10, 35) gives a tween
			// from (10, 0) to (10, 35).
			Vector3 dropFrom = new Vector3 (PropSavedPos.x, 0f, 0.0f);
			if (dropTween != null) {
				dropTween.from = dropFrom;
				dropTween.to = PropSavedPos;
				dropTween.enabled = true;
			}
		}

		//Switch faces from happy to angry		
		public void GetMad(bool getmad) {				
			// Eyes always open here; mouth and evil brows follow getmad.
			OpenMouth(getmad);
			OpenEyes (true);
			SwitchEyeBrows (getmad);
		}

		//Body Disappear
		public void Disappear() {						
			// The prop is shown at once and moved 0.2 s later, while the roughly 0.3 s body fade
			// is still running.
			StartCoroutine (FadeBody ());
			Invoke ("MoveProp", 0.2f);
			Prop.SetActive (true);
		}

		//Stop talking
		public void StopTalking() 
		{
			StopTalking (true);
		}

		//Stop or Start Talking!
		public void StopTalking(bool stop) {					
			MouthTalking.GetComponent<TweenScale>().enabled = !stop;
			if (stop) MouthTalking.transform.localScale = Vector3.one;
			SwitchEyeBrows (!stop);
			OpenEyes(stop);
		}

		public void RunLikeCrazy(bool evil) {
			
			// Full alpha undoes an earlier Disappear fade.
			BodySprite.alpha = 1f;
			OpenMouth (true);
			SwitchEyeBrows (evil);
			StartCoroutine (Run ());
						
			if (!evil) {
				Prop.GetComponent<UISprite> ().alpha = 0f;
				WaveArms();			
			}		
			SwitchEyeBrows (evil);					
			// With evil true this leaves the mouth tween running with evil brows and closed eyes;
			// otherwise it stops talking with sad brows and open eyes.
			StopTalking (!evil);
		}

		//Wave Arms
		public void WaveArms() 
		{
			WaveRightArm ();
			WaveLeftArm (true);
		}

		//Hail
		public void Hail(bool running) {
			
			// The left arm swings from 140 to 120 degrees on the Hail curve; the right arm joins
			// only while running.
			if (LeftArmTweenRot != null) {
				LeftArmTweenRot.from = new Vector3 (0, 0, 140.0f);
				LeftArmTweenRot.to = new Vector3 (0, 0, 120.0f);
				LeftArmTweenRot.duration = HailDuration;
				LeftArmTweenRot.animationCurve = AnimationCurvesList.Instance.Hail;
				LeftArmTweenRot.enabled = true;
			} 
			
			if ((running) && (RightArmTweenRot != null)) {
				RightArmTweenRot.from = new Vector3 (0, 0, -10.0f);
				RightArmTweenRot.to = new Vector3 (0, 0, -30.0f);
				RightArmTweenRot.animationCurve = AnimationCurvesList.Instance.ArmWaving;
				RightArmTweenRot.duration = WavingArmsDuration;
				RightArmTweenRot.enabled = true;
			}			
		}

		//Stop Arms.
		public void StopArms() {
			LeftArmTweenRot.enabled = false;
			RightArmTweenRot.enabled = false;
		}

		//Stop Legs
		public void StopLegs(bool enableLegs = false) {	
			// When enabling, each leg tween is reset to its beginning first so both legs restart
			// in step; disabling leaves the legs where they stopped until ResetToPosition.
			if (enableLegs) {
				RightLegTweenPos.ResetToBeginning ();			
				RightLegTweenRot.ResetToBeginning ();
				LeftLegTweenPos.ResetToBeginning ();
				LeftLegTweenRot.ResetToBeginning ();
			}		
			RightLegTweenPos.enabled = 		enableLegs;
			RightLegTweenRot.enabled = 		enableLegs;	
			LeftLegTweenPos.enabled = 		enableLegs;	
			LeftLegTweenRot.enabled = 		enableLegs;	
		}

		IEnumerator Run() {
			// Strides run on x: the right leg from -5 to +40 around its current position, the left
			// from -40 to +5, and both rotate from -20 to 20 degrees about z. They start from the
			// current local position, so a leg caught mid-stride shifts its range unless
			// ResetToPosition runs first.
			Vector3 delta = 	Vector3.right * 5;			
			Vector3 rotRight =  Vector3.forward * 20;
			Vector3 posRight = RightLeg.transform.localPosition;
			RightLegTweenPos.from = posRight - delta;
			RightLegTweenPos.to = posRight + delta*8;
			RightLegTweenPos.animationCurve = AnimationCurvesList.Instance.LegMovement;
			RightLegTweenPos.duration = LegDuration;
			RightLegTweenPos.enabled = true;												
			RightLegTweenRot.from = -rotRight;
			RightLegTweenRot.to = rotRight;
			RightLegTweenRot.animationCurve = AnimationCurvesList.Instance.LegMovement;
			RightLegTweenRot.duration = LegDuration;
			RightLegTweenRot.enabled = true;
				
			if (firstime) {
				firstime = false;
			}
			Vector3 posLeft = LeftLeg.transform.localPosition;		
			LeftLegTweenPos.from = posLeft - delta * 8;
			LeftLegTweenPos.to = posLeft + delta;
			LeftLegTweenPos.animationCurve = AnimationCurvesList.Instance.LegMovement;
			LeftLegTweenPos.duration = LegDuration;
			LeftLegTweenPos.enabled = true;													
			LeftLegTweenRot.from = -rotRight;
			LeftLegTweenRot.to = rotRight;
			LeftLegTweenRot.animationCurve = AnimationCurvesList.Instance.LegMovement;
			LeftLegTweenRot.duration = LegDuration;
			LeftLegTweenRot.enabled = true;
			// Every tween is set up in the first step, so the coroutine ends at once.
			yield break;
		}

		public void ChangeSpeed(bool slowmo, bool doplerfx, float seconds) {
			StartCoroutine (ChangeSpeedCoroutine(slowmo, doplerfx, seconds));
		}

		/// <summary>
		/// The multiplier is 50 for slow motion and 1 otherwise, so legs move from their current
		/// duration toward 31 s (0.62 × 50) or back to 0.62 s.
		/// </summary>
		IEnumerator ChangeSpeedCoroutine(bool slowmo, bool doplerfx, float seconds) {
		//turn SlowMo on/off
			float durationMultiplier = 50f;
			if (slowmo == false) durationMultiplier = 1f;
			//get animcurve
			AnimationCurve curve = AnimationCurvesList.Instance.DoplerFX;
			if (doplerfx == false) curve = AnimationCurvesList.Instance.Sinerp;
			//create and update durations	
			float initLeg = RightLegTweenPos.duration;
			float finalLeg = LegDuration * durationMultiplier;
			float initArm = LeftArmTweenRot.duration;
			float finalArm = WavingArmsDuration * durationMultiplier;
			float initMouth = OpenMouthTweenSca.duration;
			float finalMouth = TalkingMouthDuration * durationMultiplier;
			float initBlink = BlinkEyesTweenSca.duration;
			float finalBlink = BlinkDuration * durationMultiplier;		
			float t = 0.0f;
			// All tweens share one t, so their durations stay in proportion; the final step
			// evaluates the curve a little past 1.
			while (t <= 1.0) {
				t += Time.deltaTime / seconds;
				RightLegTweenPos.duration =  Mathf.Lerp(initLeg, finalLeg, curve.Evaluate(t));
				RightLegTweenRot.duration =  Mathf.Lerp(initLeg, finalLeg, curve.Evaluate(t));
				LeftLegTweenPos.duration = 	 Mathf.Lerp(initLeg, finalLeg, curve.Evaluate(t));
				LeftLegTweenRot.duration = 	 Mathf.Lerp(initLeg, finalLeg, curve.Evaluate(t));	
				LeftArmTweenRot.duration =   Mathf.Lerp(initArm, finalArm, curve.Evaluate(t));
				RightArmTweenRot.duration =  Mathf.Lerp(initArm, finalArm, curve.Evaluate(t));
				OpenMouthTweenSca.duration = Mathf.Lerp(initMouth, finalMouth, curve.Evaluate(t));
				BlinkEyesTweenSca.duration = Mathf.Lerp(initBlink, finalBlink, curve.Evaluate(t));	
				yield return null;
			}
		}

		public void EnlargeMouth() {
			// StopTalking(true) sets this scale back to one.
			MouthTalking.transform.localScale = new Vector3(1.3f, 1.2f, 1f);
		}

		public void ResetToPosition() {
			StopArms ();
			StopLegs (false);
			RightLeg.transform.localPosition = RLegPos;
			LeftLeg.transform.localPosition = LLegPos;
			RightLeg.transform.rotation = RLegRot;
			LeftLeg.transform.rotation = LLegRot;
			RightArm.transform.rotation = RArmRot;
			LeftArm.transform.rotation = LArmRot;
		}

	/// <summary>
	/// The caller must run this with StartCoroutine. A seconds of 0 starts t at 1, so the loop runs
	/// once and snaps to the curve's end. AllSprites must not be empty, and every sprite blends
	/// from the first sprite's color, not from its own.
	/// </summary>
	public IEnumerator TintCharacter(Color color, float seconds, AnimationCurve curve)
	{
		//tweening values
		float t = 0;

		if (seconds == 0) {
			t = 1.0f;
			seconds = 1.0f;
		}

		Color initColor = AllSprites [0].color;
		while (t <= 1.0)
		{
			t += Time.deltaTime / seconds;
			for (int i = 0; i < AllSprites.Length; i ++) {
					AllSprites [i].color = Color.Lerp (initColor, color, curve.Evaluate(t));
			}
			yield return null;
		}
	}
}
