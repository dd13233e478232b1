/*
 * A child window hosts one GUI control and, when enabled, redraws it on a timer, with dedicated
 * views getting first claim on each redraw tick. Panels and views are registered after
 * construction, the timer starts once the form is first shown, and each tick checks their refresh
 * flags in a fixed order. Keyboard input is passed on to the main GuiPanel, and Ctrl+0 or Ctrl+1
 * resets its zoom. A user close never disposes the form: a floating window is docked back into its
 * parent and a docked one is hidden.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Calderix.GUI;
namespace CalveZa
{
    class MdiForm : Form
    {
        private bool refreshEnabled;
        private GuiPanel gui;
        private System.Windows.Forms.Timer refreshTimer;
        private System.ComponentModel.IContainer components;
        private Control refreshElement = null;
        private ChannelView channelView;
        private InputsView inputsView;
        private Speakers speakerView;
        private Form parentDock;

        public MdiForm(Form parentDock, bool refreshEnabled)
        {
            this.InitializeComponent();
            this.refreshEnabled = refreshEnabled;
            this.DoubleBuffered = true;
            this.parentDock = parentDock;
            this.Width = 900;
            this.Height = 500;
        }

        private void enableControlRefreshTimer()
        {
            // The timer runs only when refreshing was enabled in the constructor and the form
            // holds exactly one control, which becomes the element to redraw. A second Shown event
            // does not restart a running timer, whose interval stays at the Windows Forms default
            // of 100 ms.
            if (this.refreshEnabled && this.Controls.Count == 1 && !this.refreshTimer.Enabled)
            {
                this.refreshElement = this.Controls[0];
                this.refreshTimer.Start();
            }
        }

        private void refreshTimer_Tick(object sender, System.EventArgs e)
        {
            // While the form is hidden nothing is redrawn, and pending requests wait for a later
            // tick.
            if (this.Visible)
            {
                bool refresh = true;
                if (this.gui != null)
                {
                    // Without a GuiPanel the fallback redraw happens on every tick; with one, it
                    // happens only when UpdateGui reports true.
                    refresh = this.gui.UpdateGui;
                }
                if (this.channelView != null)
                {
                    if (this.channelView.RefreshRequest)
                    {
                        this.channelView.RefreshRequest = false;
                        this.channelView.Refresh();
                        // Any view that redraws claims the tick and the fallback element is
                        // skipped. For example, a pending channel view request with UpdateGui true
                        // redraws the channel view, and then the speaker view only if it has its
                        // own request.
                        refresh = false;
                    }
                }
                if (this.inputsView != null)
                {
                    if (this.inputsView.RefreshRequest)
                    {
                        this.inputsView.RefreshRequest = false;
                        this.inputsView.Refresh();
                        refresh = false;
                    }
                }
                if (this.speakerView != null)
                {
                    // A tile's own redraw request (refresh) is handled here too.
                    if (this.speakerView.RefreshRequest || refresh)
                    {
                        this.speakerView.RefreshRequest = false;
                        this.speakerView.Refresh();
                        refresh = false;
                    }
                }
                // Whenever a speaker view is registered it consumes a true refresh, so this line
                // redraws the element only when no speaker view is set and no other view redrew.
                if (refresh && this.refreshElement != null) this.refreshElement.Refresh();
            }
        }

        public void SetMainGuiElement(GuiPanel panel)
        {
            this.gui = panel;
        }

        public void SetChannelView(ChannelView channelView)
        {
            this.channelView = channelView;
        }

        public void SetInputsView(InputsView inputsView)
        {
            this.inputsView = inputsView;
        }

        public void SetSpeakerView(Speakers speakerView)
        {
            this.speakerView = speakerView;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            this.Icon = (Icon)this.Icon.Clone();
        }
        public void Zoom(float z)
        {
            if (this.gui != null)
            {
                this.gui.Zoom = z;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (this.gui != null)
            {
                // Ctrl+1 and Ctrl+0 reset the zoom to 1, and any other Ctrl combination is not
                // passed to the GuiPanel, though its key-up still is.
                if (e.Control == true)
                {
                    if (e.KeyCode == Keys.D1 || e.KeyCode == Keys.D0)
                    {
                        this.gui.Zoom = 1.0f;
                    }
                }
                else
                {
                    this.gui.KeyDownExternal(e);
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (this.gui != null)
            {
                this.gui.KeyUpExternal(e);
            }
        }

        // Mono keeps the MDI window manager's LocationChanged and SizeChanged handlers on a form
        // taken out of its MDI parent (menu_UnDock, undock=1 in the ini); they then read the
        // missing parent. A floating window has no MDI scroll bars to update, so that fault is
        // dropped.
        protected override void OnLocationChanged(EventArgs e)
        {
            try { base.OnLocationChanged(e); }
            catch (NullReferenceException) { if (this.MdiParent != null) throw; }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            try { base.OnSizeChanged(e); }
            catch (NullReferenceException) { if (this.MdiParent != null) throw; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Other close reasons, such as the MDI parent closing or an application exit, pass
            // through unchanged.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Cancelling keeps the form alive, and its window state is set back to normal
                // before it is docked back or hidden.
                e.Cancel = true;
                this.WindowState = FormWindowState.Normal;
                if (this.MdiParent == null)
                {
                    this.MdiParent = this.parentDock;
                }
                else
                {
                    this.Hide();
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Name = "MdiForm";
            this.Shown += new System.EventHandler(this.MdiForm_Shown);
            this.ResumeLayout(false);

        }

        private void MdiForm_Shown(object sender, EventArgs e)
        {
            this.enableControlRefreshTimer();
        }
    }
}
