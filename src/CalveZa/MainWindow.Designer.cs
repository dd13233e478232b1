namespace CalveZa
{
    public partial class MainWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.importPresetFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.exportPresetDialog = new System.Windows.Forms.SaveFileDialog();
            this.saveProjectDialog = new System.Windows.Forms.SaveFileDialog();
            this.loadProjectDialog = new System.Windows.Forms.OpenFileDialog();
            this.icons = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // importPresetFileDialog
            // 
            this.importPresetFileDialog.Filter = "Calderix presets|*.prst;*.fdsp";
            // 
            // exportPresetDialog
            // 
            this.exportPresetDialog.DefaultExt = "fdsp";
            this.exportPresetDialog.FileName = "untitled.prst";
            this.exportPresetDialog.Filter = "Calderix presets|*.prst";
            // 
            // saveProjectDialog
            // 
            this.saveProjectDialog.DefaultExt = "fdsp";
            this.saveProjectDialog.FileName = "Untitled.fap";
            this.saveProjectDialog.Filter = "Calderix projects|*.fap";
            // 
            // loadProjectDialog
            // 
            this.loadProjectDialog.Filter = "Calderix projects|*.fap;*.fproj";
            // 
            // icons
            // 
            this.icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("icons.ImageStream")));
            this.icons.TransparentColor = System.Drawing.Color.Transparent;
            this.icons.Images.SetKeyName(0, "devices.ico");
            this.icons.Images.SetKeyName(1, "speaker.ico");
            this.icons.Images.SetKeyName(2, "groups.ico");
            this.icons.Images.SetKeyName(3, "focus.ico");
            this.icons.Images.SetKeyName(4, "channels.ico");
            this.icons.Images.SetKeyName(5, "device_list.ico");
            this.icons.Images.SetKeyName(6, "inputs.ico");
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(992, 516);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(250, 250);
            this.Name = "MainWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CalveZa";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CalveZaClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CalveZaClosed);
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.Shown += new System.EventHandler(this.MainWindow_Shown);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.OpenFileDialog importPresetFileDialog;
        private System.Windows.Forms.SaveFileDialog exportPresetDialog;
        private System.Windows.Forms.SaveFileDialog saveProjectDialog;
        private System.Windows.Forms.OpenFileDialog loadProjectDialog;
        private System.Windows.Forms.ImageList icons;
    }
}
