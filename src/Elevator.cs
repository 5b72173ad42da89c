/*
 * A vehicle whose riders stay visible and are queued into the Riding AI state when they board.
 * They are then released one seat at a time. Empty overrides of OnBorn, PlayMove and PlayPause
 * stop Vehicle's weapon and name-panel setup, Animator playback and move sound from running for
 * it.
 */
using System.Collections;
using UnityEngine;

public class Elevator : Vehicle
{
    public Elevator()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        this._vehicleType = VehicleType.Elevator;
    }

    protected override void OnBorn()
    {
    }

    public override void LoadPassenger(ActionController passenger)
    {
        base.LoadPassenger(passenger);
        // Runs after the base call has seated the passenger. The false argument is passed through
        // unchanged.
        passenger.AIAgent.StateMech.SetNextState(AI_STATE.Riding, false);
    }

    public override void PopupPassengers()
    {
        base.StartCoroutine(this.PopPassenger());
    }

    /// <summary>
    /// Goes through the left seats, then the right seats. Each rider is reactivated, its AI is told
    /// it left an elevator, and its UI panel is shown again. Every seat is cleared and waits 0.3
    /// seconds, even an empty one, so four seats take 1.2 seconds.
    /// </summary>
    private IEnumerator PopPassenger()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.3f);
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

    public override void PlayMove()
    {
    }

    public override void PlayPause()
    {
    }
}
