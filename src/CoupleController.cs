/*
 * Holds the front and back coupling flags that CartSpacer, ConnectionController and CrashHandler
 * read. Each frame it sets the button sprite to match IsCoupled, and it plays the sound and awards
 * achievements when the coupling changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoupleController : MonoBehaviour {

	public Sprite CoupleSprite;
	public Sprite DeCoupleSprite;

	public Button CoupleButton;

	public bool IsCoupled = true;
	
	public bool IsBackCoupled;

	public AudioSource CouplekSoundSource;

	void Start ()
	{
		if (Application.loadedLevelName == "Subway" || Application.loadedLevelName == "KidsScene")
		{
			CoupleButton.gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () {
		if (IsCoupled)
		{
			CoupleButton.image.sprite = CoupleSprite;
		}
		else
		{
			CoupleButton.image.sprite = DeCoupleSprite;
		}
	}

	public void PlayCoupleSound()
	{
		CouplekSoundSource.Play();
	}

	/// <summary>
	/// Flips front coupling and always clears back coupling, so toggling from a back-coupled state,
	/// where IsCoupled is false, front-couples the train.
	/// </summary>
	public void ToggleCouple()
	{
		IsCoupled = !IsCoupled;

		IsBackCoupled = false;

		PlayCoupleSound();
		AchievementStatus.EarnAchievements("Decoupler");
	}

	/// <summary>
	/// Leaves the two flags mutually exclusive. The count persists in AchievementStatus, and the
	/// master award fires on every call from the 25th onward.
	/// </summary>
	public void BackCouple()
	{
		IsCoupled = false;
		IsBackCoupled = true;

		AchievementStatus.BackCoupleCount++;

		AchievementStatus.EarnAchievements("Backcoupler");

		if (AchievementStatus.BackCoupleCount >= 25)
		{
			AchievementStatus.EarnAchievements("Back Couple Master");
		}

		PlayCoupleSound();
	}
}
