namespace Calderix.GUI
{
    /// <summary>
    /// Texts of the group speaker preset dialog, looked up by name in the Dict.
    /// </summary>
    public enum Translate_Sentences
    {
        speaker_presets,
        ok,
        cancel,
        speaker
    }
}
