/// <summary>
/// Holds the current Room, whose entity controller Scene.build sets.
/// </summary>
public class GameController : Controller
{
    public Room currentRoom;
}
