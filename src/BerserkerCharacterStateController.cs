/// <summary>
/// The berserk: an archer with its own tuning values (GamePlayVariables' berserk values, slot 2).
/// </summary>
public class BerserkerCharacterStateController : ArcherCharacterStateController
{
}
