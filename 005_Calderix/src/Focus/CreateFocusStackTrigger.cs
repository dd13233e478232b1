namespace Calderix.Focus
{
    /// <summary>
    /// Why a stack is combined in the focus panel; the speaker view's SpeakerCombineTrigger maps
    /// one-to-one onto it. User and Restore compute the stack anew and send it to its members,
    /// LoadData and LoadLayout keep the values the devices got from the project or hold.
    /// </summary>
    public enum CreateFocusStackTrigger
    {
        User,
        LoadData,
        LoadLayout,
        Restore
    }
}
