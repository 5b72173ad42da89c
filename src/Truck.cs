/// <summary>
/// A vehicle tagged Truck that plays, pauses and resumes its AniAgent move animation, and can also
/// play a separate shake clip.
/// </summary>
public class Truck : Vehicle
{
    public Truck()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        this._vehicleType = VehicleType.Truck;
    }

    public override void PlayMove()
    {
        this._aniAgent.Resume();
        this._aniAgent.Play("move", 0f);
    }

    public override void PlayPause()
    {
        this._aniAgent.Pause();
    }

    public void PlayShakeCar()
    {
        this._aniAgent.Play("shake", 0f);
    }
}
