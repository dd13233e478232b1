namespace Calderix.Focus
{
    /// <summary>
    /// Why a stack is combined in the focus panel; the speaker view's SpeakerCombineTrigger maps
    /// one-to-one onto it. User computes the stack anew and sends it to its members; LoadData,
    /// LoadLayout and Restore keep the values the devices got from the project or hold.
    /// </summary>
    public enum CreateFocusStackTrigger
    {
        User,
        LoadData,
        LoadLayout,
        Restore
    }
}
