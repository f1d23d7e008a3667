/*
 * Holds a serializable key/text pair and a component referencing the lobby top menu's panel and
 * labels.
 */
using UnityEngine;

[System.Serializable]
public class B1ItemGradeExpression
{
	public int Key;
	public string Value;
}

public class B1UILobbyTopMenuIdentity : MonoBehaviour
{
    public dfControl Panel;
    public dfLabel GoldLabel;
    public dfLabel CashLabel;
	public dfLabel ShieldLabel;
	public dfLabel ShieldRechargeLabel;
}
