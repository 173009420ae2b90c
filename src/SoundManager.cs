/*
 * Plays looping background tracks on BackgroundMusic and short effects on ActionSound. PlayOneShot
 * lets effects overlap without cutting each other off. Start restores both volumes from
 * PlayerPrefs, using 1 when nothing is saved. It then wires hover and click sounds into every
 * UIEventTrigger it can find and starts the main ambient track. Most effects choose a random clip
 * from their array, so each array needs at least one clip. Some methods read fixed indexes, so
 * those arrays need as many clips as the highest index used, plus one.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {
	public AudioSource BackgroundMusic;
	public AudioClip MainAmbientClip;
	public AudioClip GreenMapAmbientClip;
	public AudioClip DungeonMainThemeClip;


	public AudioSource ActionSound; 
	public AudioClip[] OnClickClips;
	public AudioClip[] OnHoverClips;
	public AudioClip[] OnOpenWindowClips;
	public AudioClip OnFindTreasureClip;
	public AudioClip OnStealTreasureClip;
	public AudioClip OnWinClip;

	public AudioClip[] OnDigWoodClip;
	public AudioClip[] OnDigMetalClip;
	public AudioClip[] OnDigDiamondClip;

	public AudioClip[] OnTileDestroyClips;
	public AudioClip[] OnSpendMoneyClips;
	public AudioClip[] OnGetMoneyClips;
	public AudioClip[] OnExplosionClips;
	public AudioClip[] OnAviaBombClips;
	public AudioClip[] OnMonsterAttackClips;
	public UIEventTrigger[] trigers;
	

	void Start(){
		// The volume setters only apply the value here and do not save it back to PlayerPrefs.
		SetVolumeBgMusic(PlayerPrefs.GetFloat("VolumeMusic", 1f));
		SetVolumeActionMusic(PlayerPrefs.GetFloat("VolumeSounds", 1f));

		// FindObjectsOfTypeAll also returns inactive objects, so triggers on hidden windows get
		// sounds too.
		trigers = Resources.FindObjectsOfTypeAll(typeof(UIEventTrigger)).Select(x => (UIEventTrigger) x).ToArray();

		foreach (UIEventTrigger trigger in trigers)
		{
			trigger.onHoverOver.Add(new EventDelegate(this, "OnHover"));
			// The filtered list is copied so that onClick can be extended while the loop runs;
			// each click event aimed at a GUIManager adds its own OnOpenWindow, so two such events
			// play the sound twice.
			foreach (var clickEvent in trigger.onClick.Where(x => x.target != null).ToList())
			{
				// This is an exact type match, so objects of a GUIManager subclass do not count.
				if (clickEvent.target.GetType() == typeof(GUIManager))
				{
					trigger.onClick.Add(new EventDelegate(this, "OnOpenWindow"));						
				}
			}
			// Added after any OnOpenWindow, so the click sound is queued last.
			trigger.onClick.Add(new EventDelegate(this, "OnClick"));
		}


		PlayMainAmbient();
	}

	public void PlayMainAmbient()
	{
		BackgroundMusic.clip = MainAmbientClip;
		BackgroundMusic.Play();	
	}
	public void PlayMapAmbient()
	{
		BackgroundMusic.clip = GreenMapAmbientClip;
		BackgroundMusic.Play();
	}
	public void PlayDungeonTheme()
	{
		BackgroundMusic.clip = DungeonMainThemeClip;
		BackgroundMusic.Play();
	}

	public void StopBackgroundClip()
	{
		BackgroundMusic.Stop();
	}

	public void PauseBackgroundClip()
	{
		BackgroundMusic.Pause();
	}

	public void UnPauseBackgroundClip()
	{
		BackgroundMusic.UnPause();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetVolumeBgMusic(float volume)
	{
		BackgroundMusic.volume = volume;

	}
	public void SetVolumeActionMusic(float volume)
	{
		ActionSound.volume = volume;
	}

	public void OnHover()
	{
		// The integer Random.Range excludes its upper bound, so three clips give index 0, 1 or 2;
		// an empty array throws.
		ActionSound.PlayOneShot(OnHoverClips[Random.Range(0, OnHoverClips.Length)]);
	}

	public void OnClick()
	{
		ActionSound.PlayOneShot(OnClickClips[Random.Range(0, OnClickClips.Length)]);
	}

	public void OnOpenWindow()
	{
		ActionSound.PlayOneShot(OnOpenWindowClips[Random.Range(0, OnOpenWindowClips.Length)]);
	}

	public void OnDig()
	{
		// Pick 1 plays a wood clip and pick 2 a metal clip; any other value, 0 included, plays a
		// diamond clip.
		int selectedPick = PlayerStat.Instance.SelectPick;
		ActionSound.PlayOneShot(selectedPick == 1 ? OnDigWoodClip[Random.Range(0, OnDigWoodClip.Length)] :
								selectedPick == 2 ? OnDigMetalClip[Random.Range(0, OnDigMetalClip.Length)] :
								OnDigDiamondClip[Random.Range(0, OnDigDiamondClip.Length)]);
	}

	public void OnTileDestroy()
	{
		ActionSound.PlayOneShot(OnTileDestroyClips[Random.Range(0, OnTileDestroyClips.Length)]);
	}

	public void OnFindTreasure()
	{
		ActionSound.PlayOneShot(OnFindTreasureClip);
	}

	public void OnStealTreasure()
	{
		ActionSound.PlayOneShot(OnStealTreasureClip);
	}

	internal void SpendMoney()
	{
		ActionSound.PlayOneShot(OnSpendMoneyClips[Random.Range(0, OnSpendMoneyClips.Length)]);
	}

	internal void AddMoney()
	{
		ActionSound.PlayOneShot(OnGetMoneyClips[Random.Range(0, OnGetMoneyClips.Length)]);
	}

	internal void PlayWinSound()
	{
		ActionSound.PlayOneShot(OnWinClip);
	}

	/// <summary>
	/// Type 1 plays the first explosion clip and any other type the first air-bomb clip; index 1 of
	/// both arrays is kept for the fuse and the fall.
	/// </summary>
	internal void OnExplosionSound(int typeConsumable)
	{
		if(typeConsumable==1)
			ActionSound.PlayOneShot(OnExplosionClips[0]);
		else 
			ActionSound.PlayOneShot(OnAviaBombClips[0]);
	}

	internal void OnBombFuse()
	{
		ActionSound.PlayOneShot(OnExplosionClips[1]);
	}

	internal void OnAviaBombFall()
	{
		ActionSound.PlayOneShot(OnAviaBombClips[1]);
	}

	public void OnMonsterAttack()
	{
		ActionSound.PlayOneShot(OnMonsterAttackClips[0]);
	}

	public void OnMonsterDistanceAttack()
	{
		ActionSound.PlayOneShot(OnStealTreasureClip);
	}

	public void OnPlayerAttack()
	{
		ActionSound.PlayOneShot(OnMonsterAttackClips[0]);
	}

	public void OnPlayerKillMonster()
	{
		ActionSound.PlayOneShot(OnExplosionClips[0]);
	}

	public void OnDefeatDungeon()
	{
		ActionSound.PlayOneShot(OnOpenWindowClips[0]);
	}
}
