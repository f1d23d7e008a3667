using System;
using System.IO;

/// <summary>
/// A resumable random stream that is saved with the game. Each draw is computed from the seed and
/// the number of draws made so far, so the same seed and use count always give the same next
/// value: a saved stream continues where it stopped, and SetLastRandomUsecount rewinds it to an
/// earlier point to repeat the same draws.
/// </summary>
public class B1FixedRandomData
{
	private int _seed;
	private int _useCount;

	// New streams take their seed from the engine's one shared generator, so two streams created
	// in the same moment still differ, and a run of the game from the same start repeats.
	public B1FixedRandomData()
	{
		_seed = UnityEngine.Random.Range(0, int.MaxValue);
		_useCount = 0;
	}

	/// <summary>
	/// The read order must match SaveData: the seed, then the use count.
	/// </summary>
	public B1FixedRandomData(BinaryReader reader)
	{
		_seed = reader.ReadInt32();
		_useCount = reader.ReadInt32();
	}

	public void SaveData(BinaryWriter writer)
	{
		writer.Write(_seed);
		writer.Write(_useCount);
	}

	public int GetLastRandomUseCount()
	{
		return _useCount;
	}

	/// <summary>
	/// Moves the stream to the given draw count, so the next draws repeat the ones made from that
	/// point before.
	/// </summary>
	public void SetLastRandomUsecount(int useCount)
	{
		_useCount = Math.Max(0, useCount);
	}

	/// <summary>
	/// Both ends are included, like the callers expect: GetRandom(0, count - 1) picks an index and
	/// GetRandom(1, sum) a weight. Reversed bounds are swapped.
	/// </summary>
	public int GetRandom(int min, int max)
	{
		if (max < min)
		{
			int temp = min;
			min = max;
			max = temp;
		}

		ulong range = (ulong)((long)max - (long)min + 1L);
		ulong value = NextValue() % range;
		return (int)((long)min + (long)value);
	}

	/// <summary>
	/// A value from min to max, both ends included.
	/// </summary>
	public float GetRandom(float min, float max)
	{
		// 53 random bits give a fraction from 0 to 1.
		double fraction = (NextValue() >> 11) * (1.0 / 9007199254740991.0);
		return (float)(min + (max - min) * fraction);
	}

	/// <summary>
	/// SplitMix64 over the seed and the draw number; each call uses up one draw.
	/// </summary>
	private ulong NextValue()
	{
		ulong z = ((ulong)(uint)_seed << 32) | (uint)_useCount;
		_useCount++;

		z += 0x9E3779B97F4A7C15UL;
		z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
		z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
		return z ^ (z >> 31);
	}
}
