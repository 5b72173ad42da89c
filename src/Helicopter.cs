/*
 * A vehicle that hides its riders while carrying them and lowers them on ropes. Loading
 * deactivates each rider and its UI panel. PopPassenger starts ShowRope alongside itself, waits
 * half a second, then reactivates one seat's rider every 0.3 seconds, left side first. PlayMove
 * hides every seat's rope and loops the mov_loop animation.
 */
using System.Collections;
using UnityEngine;

public class Helicopter : Vehicle
{
    public Helicopter()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        this._vehicleType = VehicleType.Helicopter;
    }

    public override void LoadPassenger(ActionController passenger)
    {
        base.LoadPassenger(passenger);
        passenger.gameObject.SetActive(false);
        passenger.SelfUIAgent.SetPanelEnable(false);
    }

    public override void PlayMove()
    {
        this.HideRope();
        this._aniAgent.Play("mov_loop", 0f);
    }

    public override void PlayPause()
    {
    }

    public override void PopupPassengers()
    {
        base.StartCoroutine(this.PopPassenger());
    }

    /// <summary>
    /// Every seat, occupied or not, must have a child named rope under its seat position object.
    /// </summary>
    private void HideRope()
    {
        for (int i = 0; i < this.LeftSeats.Length; i++)
        {
            this.LeftSeats[i].seatPositionObject.transform.Find("rope").gameObject.SetActive(false);
        }
        for (int j = 0; j < this.RightSeats.Length; j++)
        {
            this.RightSeats[j].seatPositionObject.transform.Find("rope").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each seat is cleared even when empty and still costs the 0.3 second wait. Released riders
    /// are told the vehicle type is Helicopter.
    /// </summary>
    private IEnumerator PopPassenger()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.3f);
        base.StartCoroutine(this.ShowRope());
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < this.LeftSeats.Length; i++)
        {
            if (this.LeftSeats[i].passenger != null)
            {
                this.LeftSeats[i].passenger.gameObject.SetActive(true);
                this.LeftSeats[i].passenger._aiAgent.OnNotifyTakeOff(this._vehicleType);
                this.LeftSeats[i].passenger.SelfUIAgent.SetPanelEnable(true);
            }
            this.LeftSeats[i].passenger = null;
            yield return wfs;
        }
        for (int j = 0; j < this.RightSeats.Length; j++)
        {
            if (this.RightSeats[j].passenger != null)
            {
                this.RightSeats[j].passenger.gameObject.SetActive(true);
                this.RightSeats[j].passenger._aiAgent.OnNotifyTakeOff(this._vehicleType);
                this.RightSeats[j].passenger.SelfUIAgent.SetPanelEnable(true);
            }
            this.RightSeats[j].passenger = null;
            yield return wfs;
        }
    }

    /// <summary>
    /// Runs in parallel with PopPassenger and reveals one rope per occupied seat every 0.5 seconds.
    /// PopPassenger starts clearing seats from 0.5 seconds on, so a seat already emptied when this
    /// loop reaches it gets no rope.
    /// </summary>
    private IEnumerator ShowRope()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.5f);
        for (int i = 0; i < this.LeftSeats.Length; i++)
        {
            if (this.LeftSeats[i].passenger != null)
            {
                this.LeftSeats[i].seatPositionObject.transform.Find("rope").gameObject.SetActive(true);
                yield return wfs;
            }
        }
        for (int j = 0; j < this.RightSeats.Length; j++)
        {
            if (this.RightSeats[j].passenger != null)
            {
                this.RightSeats[j].seatPositionObject.transform.Find("rope").gameObject.SetActive(true);
                yield return wfs;
            }
        }
    }
}
