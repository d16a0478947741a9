using UnityEngine;

/// <summary>
/// Plays the game's sound effects through one AudioSource, with a clip for each SoundType.
/// </summary>
public class SoundController : MonoBehaviour {
	private static SoundController _instance = null;

	public enum SoundType {
		TABLE_SWOOSH,
		TABLE_SWOOSH_DIE,
		GAME_OVER,
		SINK_BALL_1,
		SINK_BALL_2,
		SINK_BALL_3,
		SINK_BALL_4,
		SINK_BALL_5,
		SINK_BALL_6,
		SINK_BALL_7,
		SINK_BALL_8,
		SWITCH_CUE,
		CUE_BALL_HIT_LIGHT,
		DIAMOND_COLLECT,
		GEM_LARGE,
		COLLECT_MONEY,
		PRIZE_AWARD,
		SFX_BALL_COLLIDE_A,
		SFX_BALL_COLLIDE_B,
		SFX_BALL_BOUNCE_A,
		SFX_BALL_BOUNCE_B,
		BALL_ON_BUMPER_HARD
	}

	[SerializeField]
	private AudioSource audioSource;
	// One clip for each SoundType, in the order of the enum.
	[SerializeField]
	private AudioClip[] clips;

	public static SoundController Instance(){
		return _instance;
	}

	void Awake(){
		_instance = this;
	}

	public void PlaySound(SoundType type, float volume, float pitch = 1f){
		audioSource.pitch = pitch;
		audioSource.PlayOneShot(clips[(int)type], volume);
	}
}
