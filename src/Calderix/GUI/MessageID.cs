namespace Calderix.GUI
{
    /// <summary>
    /// Texts of the speaker upload dialog, looked up by name in the Dict.
    /// </summary>
    public enum MessageID
    {
        Speaker,
        Close,
        Database,
        File,
        StartUpload,
        SpeakerUploadTitle,
        NewSpeakerPreset,
        ChooseAPresetNumber,
        AndPressStartUpload,
        NoSpeakerSelected
    }
}
