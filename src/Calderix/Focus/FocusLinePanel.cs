using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Calderix.SpeakerArray;
using CalveZa;

namespace Calderix.Focus
{
    /// <summary>
    /// The focus view of the main window: the MasterPanel without a CalderixCom of its own. The
    /// devices' focus data it is handed (MasterPanel.AddDevice) carries what it sends; stacks and
    /// bass arrays come from the speaker view.
    /// </summary>
    public class FocusLinePanel : MasterPanel
    {
        public delegate void RestoreStackDelegate(RestoreStackEventArgs e);

        /// <summary>
        /// Asks the speaker view to combine a stack its devices keep (their StackMate) again.
        /// </summary>
        public event RestoreStackDelegate RestoreStack;

        public FocusLinePanel(Form formFocusLine, bool devmode)
            : base(null)
        {
            // the panel's labels and switches are white
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.Dock = DockStyle.Fill;
            this.Parent = formFocusLine;
            InitFocusLine(devmode);
        }

        /// <summary>
        /// A stack the user combines is computed anew and sent to its speakers; the stacks of a
        /// loaded project and the restored ones keep the values their devices got or hold. Every
        /// device of the stack keeps it as its stack mates.
        /// </summary>
        public void CreateFocusStack(List<CombinedSpeaker> list, CreateFocusStackTrigger trigger)
        {
            CreateFmStack(list);
            if (list.Count == 0)
            {
                return;
            }
            int stackId = GetStackId(list[0].Id);
            if (stackId == list[0].Id)
            {
                return;
            }
            // the speakers' own lines are hidden now: the stack is their line
            foreach (int member in GetStackMembers(stackId))
            {
                SetRecalculate(member, false);
            }
            SetRecalculate(stackId, trigger == CreateFocusStackTrigger.User);
            SetStackMates(list, true);
        }

        /// <summary>
        /// Breaks up every stack or bass array a listed speaker is in; each speaker of a broken
        /// stack stands alone again and is computed and sent on its own.
        /// </summary>
        public void ReleaseStackOrArray(List<CombinedSpeaker> list)
        {
            if (list.Count == 0)
            {
                return;
            }
            List<CombinedSpeaker> members = new List<CombinedSpeaker>();
            foreach (CombinedSpeaker spk in list)
            {
                foreach (int member in GetStackMembers(GetStackId(spk.Id)))
                {
                    if (!members.Exists(delegate(CombinedSpeaker s) { return s.Id == member; }))
                    {
                        members.Add(new CombinedSpeaker(member, spk.Channel));
                    }
                }
            }

            DeleteStackOrArray(list);

            foreach (CombinedSpeaker member in members)
            {
                SetRecalculate(member.Id, true);
            }
            SetStackMates(members, false);
        }

        protected override void OnRestoreStack(List<CombinedSpeaker> stack)
        {
            if (RestoreStack != null)
            {
                RestoreStack(new RestoreStackEventArgs(stack));
            }
        }
    }
}
