/*
 * Lets a pickup definition be chosen by weight, using its data's weight field.
 */
using GameDataEditor;
using Selectionator;

public class PickupSelector : ISelectable
{
    public GDEPickupData data;
    public GameController gameController;

    public float GetSelectionWeight()
    {
        return data.weight;
    }
}
