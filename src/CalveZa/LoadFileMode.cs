
/*
 * Names the two kinds of file a load can target: preset or project.
 */
namespace CalveZa {
    internal enum LoadFileMode {
        Preset, Project
    }
}
