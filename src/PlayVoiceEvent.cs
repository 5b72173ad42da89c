/// <summary>
/// A tutorial voice line to start or stop, by clip name, as a phase keeps it for its voice timer.
/// </summary>
public class PlayVoiceEvent
{
	public string clipName;
}
