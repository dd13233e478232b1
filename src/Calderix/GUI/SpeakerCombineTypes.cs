/*
 * Defines the kinds of speaker-combine actions, what can trigger them, and the handler delegate
 * that receives their event arguments.
 */
using System.Windows.Forms;
namespace Calderix.GUI {
    public enum SpeakerCombineEventArgsType {
        Delete, Release, CreateFocusStack, CreateSubArray
    }

    public enum SpeakerCombineTrigger {
        Delete, Release, User, Restore, LoadData, LoadLayout
    }

    public delegate void SpeakerCombineEventHandler(object sender, SpeakerCombineEventArgs e);
}
