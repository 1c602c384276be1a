/*
 * Drives one engine's audio and steam each frame from its TrainController. The trundle source's
 * volume follows speed, camera index and coupling. Steam emission scales with speed, and the steam
 * objects flip when the engine reverses. The main AudioSource either changes pitch with speed
 * (PitchSpeed) or, through PlayEngineSound, plays one clip per speed band. Horn, brakes and bell
 * are one-shots on HornSoundSource. A crash, read from the static TrainController.Crashed, stops
 * the trundle and ends the frame early.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public AudioClip HornSound;
	public AudioSource TrainTrundleSound;
	public AudioSource HornSoundSource;
	public AudioClip IdleSound;
	public AudioClip SlowSound;
	public AudioClip MediumSound;
	public AudioClip FastSound;
	public AudioClip VeryFastSound;
	public AudioClip SuperFastSound;
	public AudioClip BellSound;
	public AudioClip BreaksSound;
	public AudioClip PitchSound;
	public GameObject[] Steam;
	public TrainController EngineController;
	public CoupleController MyCoupleController;
	public bool Muffled;
	public bool PitchSpeed;
	public float PitchRatio = 1.5f;
	public bool SteamRotated;
	// Use this for initialization

	void Start () {
		if(EngineController == null)
		{
			EngineController = gameObject.GetComponentInParent<TrainController>();
		}
		if(HornSoundSource == null)
		{
			// Without a separate source, the one-shots share the trundle source.
			HornSoundSource = TrainTrundleSound;
		}

		if(MyCoupleController == null)
		{
			MyCoupleController = gameObject.GetComponentInParent<CoupleController>();
		}
		// Picks the starting clip; in pitch mode this call returns at once and PitchSound is
		// started below instead.
		PlayEngineSound(EngineController.SplineCurvy.Speed, EngineController.TrainInformation.TrainInformation[EngineController.SelectedEngine].CurvyTopSpeed);
		if(PitchSpeed){
			GetComponent<AudioSource>().clip = PitchSound;
			GetComponent<AudioSource>().Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// This is found again every frame: the objects tagged SmokeLarge on this engine only, so
		// that each steam object is turned by its own engine's flag alone.
		Steam = System.Array.FindAll(GameObject.FindGameObjectsWithTag("SmokeLarge"), s => s.transform.IsChildOf(transform));
		if(EngineController.IsOppositeTrain)
		{
			TrainTrundleSound.volume = 0;
		} else
		{
			if(EngineController.TrainCameraIndex == 1 || EngineController.TrainCameraIndex == 2)
			{
				TrainTrundleSound.volume = 0.1f;
			}
			else
			{

				// Volume is the absolute speed divided by 10 and capped at 0.7, e.g. -5 gives 0.5
				// and 9 gives 0.7.
				float Speed = EngineController.GetSpeed() / 10f;
				if(Speed < 0){
					Speed = Speed * -1;
				}
				if(Speed > 0.7f)
				{
					Speed = 0.7f;
				}
				TrainTrundleSound.volume = Speed;
			}
			if(MyCoupleController != null){
				// An engine coupled at neither end has a silent trundle, overriding the
				// speed-based volume.
				if(MyCoupleController.IsCoupled == false && MyCoupleController.IsBackCoupled == false){
					TrainTrundleSound.volume = 0;
				}
			}
		}

		// For opposite trains nothing more is changed; otherwise engine volume drops to 0.1 and
		// the trundle stops. Both paths return before the steam, pitch and listener-volume steps.
		if(TrainController.Crashed == true){
			if(EngineController.IsOppositeTrain)
			return;
			GetComponent<AudioSource>().volume = 0.1f;
			TrainTrundleSound.Stop();
			return;
		} else
		{
			if(Steam != null)
			{
				float Speed = EngineController.SplineCurvy.Speed;
				float topSpeed = EngineController.TrainInformation.TrainInformation[EngineController.SelectedEngine].CurvyTopSpeed;
				if(Speed < 0)
				{
					Speed = Speed * -1;
				}
				float CurrentSpeed = Speed / topSpeed;
				
				// Lerp clamps its factor to 0..1, so emission runs from 10 to 100; half of top
				// speed gives 0.55, i.e. 55.
				CurrentSpeed = Mathf.Lerp(0.1f,1.0f,CurrentSpeed);
				foreach(GameObject SmokeIn in Steam)
				{
					SmokeIn.GetComponent<ParticleSystem>().emissionRate = 100 * CurrentSpeed;
				}
				Vector3 RevertVector = new Vector3(0, 0, 0);
				// SteamRotated makes each rotation apply once per change of direction instead of
				// every frame.
				if(EngineController.GetSpeed() < 0){
					if(SteamRotated == false) {
						RevertVector = new Vector3(-70,0,180);
						foreach(GameObject SmokeIn in Steam)
						{
							SmokeIn.transform.Rotate(RevertVector);
						}
						SteamRotated = true;
					}
						
				} else if (EngineController.GetSpeed() >= 0){
					if(SteamRotated == true) {
						RevertVector = new Vector3(290,0,180);
						foreach(GameObject SmokeIn in Steam)
						{
							SmokeIn.transform.Rotate(RevertVector);
						}
						SteamRotated = false;
					}
				}
			}


			if(PitchSpeed)
			{
				// At a standstill the clip is switched to IdleSound at volume 0.5 and pitch 1, and
				// the early return skips the listener-volume step.
				if(EngineController.SplineCurvy.Speed == 0){
					if(TrainTrundleSound != null){
						TrainTrundleSound.Stop();
					}
					if(GetComponent<AudioSource>().clip == IdleSound){
						return;
					}
					GetComponent<AudioSource>().volume = 0.5f;
					GetComponent<AudioSource>().pitch = 1;
					GetComponent<AudioSource>().clip = IdleSound;
					GetComponent<AudioSource>().Play();
					return;
				} else
				{
					if(TrainTrundleSound != null){
					if(TrainTrundleSound.isPlaying == false)
					{
						TrainTrundleSound.Play();
					}
					}
					float Speed = EngineController.SplineCurvy.Speed;
					float topSpeed = EngineController.TrainInformation.TrainInformation[EngineController.SelectedEngine].CurvyTopSpeed;
					if(Speed < 0)
					{
						Speed = Speed * -1;
					}
					float CurrentSpeed = Speed / topSpeed;
					
					// Pitch runs from 0.8 at rest to PitchRatio at top speed; with the default
					// 1.5, half of top speed gives 1.15.
					CurrentSpeed = Mathf.Lerp(0.8f,PitchRatio,CurrentSpeed);
					GetComponent<AudioSource>().pitch = CurrentSpeed;
					GetComponent<AudioSource>().volume = 1;
					// Coming out of idle, PitchSound is put back and restarted; otherwise the
					// playing clip is left running.
					if(GetComponent<AudioSource>().clip == IdleSound){
						GetComponent<AudioSource>().clip = PitchSound;
					GetComponent<AudioSource>().Play();
					}

				}
			}

			} // End if not crashed


		// AudioListener.volume is global, so a muffled non-steam engine lowers every sound in the
		// scene to 0.6.
		if(Muffled == true){
			if(EngineController.TrainInformation.TrainInformation[EngineController.SelectedEngine].Steam == false){
				AudioListener.volume = 0.6f;
			} else
			{
				AudioListener.volume = 1;
			}
		} else
		{
				AudioListener.volume = 1;
		}

	}


	/// <summary>
	/// Chooses a clip by absolute speed against 21, 42, 63 and 84 percent of topSpeed; e.g.
	/// topSpeed 100 and speed -50 give FastSound. Each band returns early if its clip is already
	/// set, so repeated calls don't restart playback. Does nothing in pitch mode.
	/// </summary>
	public void PlayEngineSound(float speed, float topSpeed){
		if(PitchSpeed == true){
			return;
		}
		if(TrainController.Crashed == false){
			GetComponent<AudioSource>().volume = 1;
			if(TrainTrundleSound != null){
				if(TrainTrundleSound.isPlaying == false)
				{
			TrainTrundleSound.Play();
				}
			}
		}

		float Procent21 = topSpeed * 0.21f;
		float Procent42 = topSpeed * 0.42f;
		float Procent63 = topSpeed * 0.63f;
		float Procent84 = topSpeed * 0.84f;
		if(speed == 0){
				TrainTrundleSound.Stop();
				if(GetComponent<AudioSource>().clip == IdleSound){
					return;
				}
				GetComponent<AudioSource>().clip = IdleSound;
				GetComponent<AudioSource>().Play();

		}
		else if (speed < Procent21  && speed > -Procent21){
			if(TrainTrundleSound != null){
					if(TrainTrundleSound.isPlaying == false)
					{
						TrainTrundleSound.Play();
					}
			}
				if(GetComponent<AudioSource>().clip == SlowSound){
					return;
				}
				GetComponent<AudioSource>().clip = SlowSound;
				GetComponent<AudioSource>().Play();

		} else if(speed < Procent42  && speed > -Procent42){
			if(TrainTrundleSound != null){
					if(TrainTrundleSound.isPlaying == false)
					{
						TrainTrundleSound.Play();
					}
			}
				if(GetComponent<AudioSource>().clip == MediumSound){
					return;
				}
				GetComponent<AudioSource>().clip = MediumSound;
				GetComponent<AudioSource>().Play();			
		} else if(speed < Procent63  && speed > -Procent63){
			if(TrainTrundleSound != null){
					if(TrainTrundleSound.isPlaying == false)
					{
						TrainTrundleSound.Play();
					}
			}
				if(GetComponent<AudioSource>().clip == FastSound){
					return;
				}
				GetComponent<AudioSource>().clip = FastSound;
				GetComponent<AudioSource>().Play();
		} else if(speed < Procent84  && speed > -Procent84){
			if(TrainTrundleSound != null){
					if(TrainTrundleSound.isPlaying == false)
					{
						TrainTrundleSound.Play();
					}
			}
				if(GetComponent<AudioSource>().clip == VeryFastSound){
					return;
				}
				GetComponent<AudioSource>().clip = VeryFastSound;
				GetComponent<AudioSource>().Play();
		} else {
			if(TrainTrundleSound != null){
					if(TrainTrundleSound.isPlaying == false)
					{
						TrainTrundleSound.Play();
					}
			}
				if(GetComponent<AudioSource>().clip == SuperFastSound){
					return;
				}
				GetComponent<AudioSource>().clip = SuperFastSound;
				GetComponent<AudioSource>().Play();
		}
	}
	public void PlayHorn(){
		// PlayOneShot layers the clip over whatever the source is playing without replacing its
		// clip.
		HornSoundSource.PlayOneShot(HornSound, 1f);
	}
	public void PlayBreaks(){
		HornSoundSource.PlayOneShot(BreaksSound, 1f);
	}
	public void PlayBell(){
		HornSoundSource.PlayOneShot(BellSound, 1f);
	}
}
