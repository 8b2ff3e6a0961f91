/// <summary>
/// Game states and their settings: getState indexes m_states by currentState's value, so MENU gives
/// a state without entity updates and GAME_UPDATE gives one with them.
/// </summary>
public enum StateDefinition
{
    MENU,
    GAME_UPDATE,
}

public class CnCState
{
    public bool updateEntities;
}

public class StateController : Controller
{
    public StateDefinition currentState;

    // one state a StateDefinition, in its order
    private CnCState[] m_states = { new CnCState(), new CnCState { updateEntities = true } };

    public CnCState getState()
    {
        return m_states[(int)currentState];
    }
}
