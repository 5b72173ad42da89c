/// <summary>
/// The "ec" codes of the stage services' replies: the same numbers as error_code's.
/// </summary>
public enum ServiceErrorCode
{
	ERR_SUCC = 0,
	ERR_NO_PLAYER = 2,
	ERR_LEVEL_MAX = 4,
	ERR_PARAM = 10000,
}
