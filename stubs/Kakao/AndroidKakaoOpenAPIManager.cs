// Stand-in for the KakaoTalk invite plug-in (AndroidKakaoOpenAPIManager): an invite is recorded in
// the log; nothing is sent.
using UnityEngine;

public class AndroidKakaoOpenAPIManager
{
	private static AndroidKakaoOpenAPIManager instance;

	public static AndroidKakaoOpenAPIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AndroidKakaoOpenAPIManager();
			}
			return instance;
		}
	}

	public void Invite()
	{
		Debug.Log("KakaoTalk invite: recorded, not sent");
	}
}
