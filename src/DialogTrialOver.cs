/// <summary>
/// A Dialog with no members of its own; all its behaviour comes from the base class.
/// </summary>
public class DialogTrialOver : Dialog
{

}
