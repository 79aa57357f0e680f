using UnityEngine;

public class SwitchButtonController : ClickHandler {

	public SwitchButton frontButton;
	public SwitchButton backButton;
	public AudioClip clickSFX;
	public AudioClip effectSFX;

	private Vector3 basePos;
	private Transform cameraTf;
	private Vector3 cameraBasePos;
	private uint lastTarget;
	private AudioSource sound;
	private bool isDisabled;
	private bool isEffectSFXPlayed;

	public void PlayAppearAnimation() {
		frontButton.PlayAppearAnimation();
		backButton.PlayAppearAnimation();

		if (!isDisabled) {
			Disable();
			Invoke("Enable", 2.5f);
		}
	}

	public void PlayEffectSFX() {
		if (!isEffectSFXPlayed) {
			sound.clip = effectSFX;
			sound.Play();
			isEffectSFXPlayed = true;
		}
	}

	public override void HandleClick() {
		if (isDisabled) {
			return;
		}

		// scale down the front button
		frontButton.ScaleDown();

		Invoke("SwitchTarget", 0.1f);

	}

	public void PlaySwitchSound() {
		sound.clip = clickSFX;
		sound.Play();
	}

	public void SetTarget(uint target) {
		if (target == SwitchButton.BOY) {
			frontButton.ChangeTexture(SwitchButton.BOY);
			backButton.ChangeTexture(SwitchButton.PET);

			// disable the switch button only if the pet isn't available
			if (!GameManager.instance.petAvailable) {
				Disable();
			}
		} else if (target == SwitchButton.PET) {
			frontButton.ChangeTexture(SwitchButton.PET);
			backButton.ChangeTexture(lastTarget);

			// disable the switch button only if the boy isn't available
			if (!GameManager.instance.playerAvailable) {
				Disable();
			}
		}

		lastTarget = target;
	}

	public void Disable() {
		this.isDisabled = true;
	}

	public void Enable() {
		this.isDisabled = false;
	}

	protected override void Start() {
		// cache
		basePos = new Vector3(10.78f, 6.87f, 0);
		cameraTf = GameObject.FindWithTag("MainCamera").transform;
		cameraBasePos = new Vector3(0, 0, -10);
		lastTarget = SwitchButton.BOY;
		sound = GetComponent<AudioSource>();

		// inject controller ref to front/back buttons
		frontButton.Controller = this;
		backButton.Controller = this;

		// make sure switching is enabled, unless the initial target leaves no one to switch to
		Enable();

		// set intial target type
		this.SetTarget(SwitchButton.BOY);

		base.Start();
	}

	private void SwitchTarget() {
		// scale up the front button
		frontButton.ScaleUp();

		GameManager.instance.SwitchTarget();
	}

	// --- update functions ---

	// Called each during spawn
	void Awake () {
		GameManager.instance.switchButtonController = this;
	}

	// keep the button fixed on screen as the camera moves
	private void Update () {
		transform.position = basePos - (cameraBasePos - cameraTf.position);
	}

}
