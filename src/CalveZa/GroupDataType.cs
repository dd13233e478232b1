/*
 * Defines three group data kinds: Group, VolumeGroup and EqualizerGroup.
 */
using System.Windows.Forms;

namespace CalveZa
{
    enum GroupDataType
    {
        Group,
        VolumeGroup,
        EqualizerGroup
    }
}
