using System.Text;

/// <summary>
/// Shared string builders and the short display strings the screens use. Each StrBuilder getter
/// hands back its builder emptied, so a caller appends to it, takes ToString and leaves it; a
/// builder kept across another call of the same getter loses what it held.
/// </summary>
public static class B1StringHelper
{
	static StringBuilder _strBuilder = new StringBuilder();
	static StringBuilder _strBuilder2 = new StringBuilder();
	static StringBuilder _strBuilder3 = new StringBuilder();

	public static StringBuilder StrBuilder
	{
		get
		{
			_strBuilder.Length = 0;
			return _strBuilder;
		}
	}

	public static StringBuilder StrBuilder2
	{
		get
		{
			_strBuilder2.Length = 0;
			return _strBuilder2;
		}
	}

	public static StringBuilder StrBuilder3
	{
		get
		{
			_strBuilder3.Length = 0;
			return _strBuilder3;
		}
	}

	/// <summary>
	/// The level prefix message (Msg_LevelPrefix, "LV.") followed by the level, as the item slots
	/// write it: 5 gives "LV.5".
	/// </summary>
	public static string LevelString(int level)
	{
		return B1DataNodeHelper.GetSystemMessage(B1GlobalStaticValue.Msg_LevelPrefix) + level;
	}

	/// <summary>
	/// A ratio passed as an integer scaled by 10^(2 + digits), written as a percent with that many
	/// decimals: a ratio of 0.225 comes as (2250, 2) and gives "22.50%".
	/// </summary>
	public static string CriticalRatioString(int value, int digits)
	{
		decimal percent = value;
		for (int i = 0; i < digits; ++i)
		{
			percent /= 10;
		}
		return percent.ToString("F" + digits, System.Globalization.CultureInfo.InvariantCulture) + "%";
	}

	/// <summary>
	/// The character's display name: its NamelinkID resolved through the system messages.
	/// </summary>
	public static string CharacterNameString(uint charTableId)
	{
		return B1DataNodeHelper.GetCharacterNameStr(charTableId);
	}

	/// <summary>
	/// The enchant level as the item labels show it: 3 gives "+3".
	/// </summary>
	public static string EnchantString(int enchantLevel)
	{
		return "+" + enchantLevel;
	}
}
