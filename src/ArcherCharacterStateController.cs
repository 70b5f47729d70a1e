/// <summary>
/// A character that fights with its bow, through its ArcherBowStateController.
/// </summary>
public class ArcherCharacterStateController : GenericCharacterStateController
{
    public ArcherBowStateController ArcherBowStateController;
}
