using System.Collections.Generic;

/// <summary>
/// Ids of the game states.
/// </summary>
enum StateID
{
    LOGIN_STATE,
    HALL_STATE,
    BATTLE_STATE
}

/// <summary>
/// One game state; Enter and Exit run when it is switched on and off.
/// </summary>
class BaseState
{
    public StateID ID { get; private set; }

    public BaseState(StateID id)
    {
        ID = id;
    }

    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
    }
}

/// <summary>
/// Keeps one state active (App.State).
/// </summary>
class StateManager
{
    private Dictionary<StateID, BaseState> _states = new Dictionary<StateID, BaseState>();

    public BaseState Current { get; private set; }

    public StateManager()
    {
        Add(new LoginState());
        Add(new HallState());
        Add(new BattleState());
    }

    private void Add(BaseState state)
    {
        _states.Add(state.ID, state);
    }

    /// <summary>
    /// Leaves the current state and enters this one; returns it.
    /// </summary>
    public BaseState SetActive(StateID id)
    {
        if (Current != null)
        {
            Current.Exit();
        }
        Current = _states[id];
        Current.Enter();
        return Current;
    }
}
