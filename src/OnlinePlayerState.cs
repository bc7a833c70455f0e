using UnityEngine;

public class OnlinePlayerState
{
    private int index;
    private bool isAI;
    private ulong userId;

    /// <summary>
    /// These flags are public fields, set from outside as loading and racing progress.
    /// </summary>
    public bool finishedLoading;
    public bool finishedRace;
    /// <summary>
    /// -1 marks that no finishing time has been recorded yet.
    /// </summary>
    public float finishTime = -1.0f;
    
    /// <summary>
    /// Creates a new player state instance.
    /// </summary>
    public OnlinePlayerState( int index, bool isAI, ulong userId )
    {
        this.index  = index;
        this.isAI   = isAI;
        this.userId = userId;
    }

    /// <summary>
    /// The player index associated with this state object.
    /// </summary>
    public int Index
    {
        get { return index; }
    }

    /// <summary>
    /// Whether or not this player object is an AI.
    /// </summary>
    public bool IsAI
    {
        get { return isAI; }
    }

    /// <summary>
    /// The steam ID for this user.
    /// </summary>
    public ulong UserId
    {
        get { return userId; }
    }
}
