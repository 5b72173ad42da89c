/*
 * Plain data holder pairing an ability type with server-notification fields.
 */
using UnityEngine;

public class AbilityParam
{
	public NetAIAgent.AbilityType type;
	public bool serverNotify;
	public int serverMSTime;
}
