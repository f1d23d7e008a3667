namespace B1Enums
{
	public enum SoundType
	{
		/// <summary>
		/// Members are implicitly numbered 0 to 4, so reordering changes their values.
		/// </summary>
		SOUND_BGM_LOOP,
		SOUND_BGM_ONCE,
		SOUND_EFFECT,
		SOUND_EFFECTONCE,
		SOUND_EFFECTLOOP,
	}
}
