
/*
 * Names the two kinds of file a save can produce: preset or project.
 */
namespace CalveZa {
    internal enum SaveFileType {
        Preset, Project
    }
}
