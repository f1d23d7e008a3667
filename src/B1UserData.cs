using System;
using System.IO;

/// <summary>
/// The player's account data: the unique id sent with coupon and purchase checks and analytics,
/// the total play time, and the answers to the review request.
/// </summary>
public class B1UserData
{
	private string _uuid;
	private double _playTimeSec;

	private bool _userReviewRequestNeverPopupAccepted;
	private bool _userReviewRequestAccepted;
	private bool _userReviewRequestFeedbackAccepted;

	/// <summary>
	/// A new player gets a new unique id that stays with the save file.
	/// </summary>
	public B1UserData()
	{
		_uuid = Guid.NewGuid().ToString();
		_playTimeSec = 0;
	}

	/// <summary>
	/// The read order must match SaveData exactly.
	/// </summary>
	public B1UserData(BinaryReader reader)
	{
		_uuid = reader.ReadString();
		_playTimeSec = reader.ReadDouble();
		_userReviewRequestNeverPopupAccepted = reader.ReadBoolean();
		_userReviewRequestAccepted = reader.ReadBoolean();
		_userReviewRequestFeedbackAccepted = reader.ReadBoolean();
	}

	public void SaveData(BinaryWriter writer)
	{
		writer.Write(_uuid);
		writer.Write(_playTimeSec);
		writer.Write(_userReviewRequestNeverPopupAccepted);
		writer.Write(_userReviewRequestAccepted);
		writer.Write(_userReviewRequestFeedbackAccepted);
	}

	public string GetUUID()
	{
		return _uuid;
	}

	/// <summary>
	/// Called every frame with the frame time; negative values are ignored.
	/// </summary>
	public void IncreasePlayTimeSec(float deltaSec)
	{
		if (deltaSec > 0f)
		{
			_playTimeSec += deltaSec;
		}
	}

	public double GetPlayTimeSec()
	{
		return _playTimeSec;
	}

	public bool GetUserReviewRequestNeverPopupAccepted()
	{
		return _userReviewRequestNeverPopupAccepted;
	}

	public bool GetUserReviewRequestAccepeted()
	{
		return _userReviewRequestAccepted;
	}

	public void SetUserReviewRequestAccepeted(bool accepted)
	{
		_userReviewRequestAccepted = accepted;
	}

	public bool GetUserReviewRequestFeedbackAccepted()
	{
		return _userReviewRequestFeedbackAccepted;
	}

	public void SetUserReviewRequestFeedbackAccepted(bool accepted)
	{
		_userReviewRequestFeedbackAccepted = accepted;
	}
}
