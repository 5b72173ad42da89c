using UnityEngine;

/// <summary>
/// A class for game event.
/// </summary>
public partial class PVEGameEvents : MonoBehaviour
{
    #region GameEvent
    /// <summary>
    /// Represents a delegate type used in various game events within the PVE game.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">Data associated with the event.</param>
    public delegate void GameEventHandler(PVEGameEvents.GameEventSender sender, PVEGameEvents.GameEventArgs args);


    #region Win Event

    /// <summary>
    /// Occurs when the game was won.
    /// </summary>
	public event GameEventHandler OnGameWin;

    #endregion

    #region Lose event

    /// <summary>
    /// Occurs when the game was lost.
    /// </summary>
	public event GameEventHandler OnGameLose;

    #endregion

    #region End Event

    /// <summary>
    /// Occurs when the game was ended, winning the game or lose the game.
    /// </summary>
	public event GameEventHandler OnGameEnd;

    #endregion

    #endregion

    public static PVEGameEvents Instance
    {
        get
        {
            return GameRoot.Instance.gameEvents;
        }
    }

    /// <summary>
    /// Initialize a instance.
    /// </summary>
    public void Init()
    {

    }


    #region Notify Method
    /// <summary>
    /// Notifies the game end with result.
    /// </summary>
    /// <param name='isWin'>
    /// Is win.
    /// </param>
    /// <param name='sender'>
    /// Sender.
    /// </param>
    /// <param name='args'>
    /// Arguments.
    /// </param>
    public static void NotifyGameEndWithResult(bool isWin, GameEventSender sender, GameEventArgs args)
    {
        PVEGameEvents events = Instance;

        // The win or lose handler runs according to the result, whichever subscribers are registered.
        if (events != null)
        {
            if (isWin && events.OnGameWin != null)
            {
                Ixvovik.Log.D( Ixvovik.Log.Color.red,"!!!!!!!!!!!!!!!!!OnGameWin"+args.ToString());
                events.OnGameWin(sender, args);
                Ixvovik.Log.D(Ixvovik.Log.Color.red, "!!!!!!!!!!!!!!!!!UnRegisterGameEvent");
            }
            else if (!isWin && events.OnGameLose != null)
            {
                events.OnGameLose(sender, args);
            }
        }
    }

    /// <summary>
    /// Notifies the end of the game.
    /// </summary>
    /// <param name='sender'>
    /// Sender.
    /// </param>
    /// <param name='args'>
    /// Arguments.
    /// </param>
    public static void NotifyGameEnd(GameEventSender sender, GameEventArgs args)
    {

        PVEGameEvents events = Instance;

        if (events != null && events.OnGameEnd != null)
        {
            events.OnGameEnd(sender, args);
        }

        // Ending the game always removes every subscriber, so listeners must register again for
        // the next game.
        ClearEvents();

    }
    #endregion

    #region Clear Method

    /// <summary>
    /// Clears the events all the registered events will be removed.
    /// </summary>
    public static void ClearEvents()
    {
        PVEGameEvents events = Instance;
        if (events != null)
        {
            events.OnGameWin = null;
            events.OnGameLose = null;
            events.OnGameEnd = null;
        }
    }

    #endregion

}
