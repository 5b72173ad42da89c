namespace Protocol
{
	/// <summary>
	/// The "ec" codes of the local services' replies, numbered as the services' raw codes are:
	/// 0 success, 2 no player, 10000 bad request, 1xx money, 2xx equipment, 3xx mercenaries,
	/// 4xx weapons, 7xx items.
	/// </summary>
	public enum error_code
	{
		SUCCESS = 0,
		PLAYER_NOT_EXIST = 2,
		PLAYER_LEVEL_NOT_ENOUGH = 3,
		CONFIG_NOT_EXIST = 6,
		GOLD_NOT_ENOUGH = 104,
		DIAMOND_NOT_ENOUGH = 105,
		NOT_EQUIPMENT = 201,
		EQUIPMENT_LEVEL_MAX = 202,
		MATERIAL_NOT_ENOUGH = 203,
		LANSQ_LEVEL_MAX = 302,
		LANSQ_EXCEED_MAX_STAR = 303,
		LANSQ_STAR_UNLOCK = 304,
		WEAPON_NOT_EXIST = 401,
		LACK_OF_MATERIALS = 702,
		ILLEGAL_PARAMETERS = 10000,
	}
}
