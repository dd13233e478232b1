using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Calderix.Communication.Types;
using Calderix.Remote;
using CalveZa.AdvancedSettings;
using Xunit;
using static CalveZa.Tests.TestUi;

namespace CalveZa.Tests
{
    public class SettingsDialogTests
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A new volume command as the remote setup's "Add new command > Volume" makes it, edited in
        /// its dialog, then compiled the way "Write to device" does: the command block of button 1
        /// in the image carries the device, channel mask and gain picked in the dialog.
        /// </summary>
        [Fact]
        public void EditVolumeResultIsWrittenIntoTheRemoteImage()
        {
            CmdVolumeFunctionData function = new CmdVolumeFunctionData(0, 1);
            EditVolume dialog = new EditVolume(function);
            dialog.Shown += (s, e) =>
            {
                find<NumericUpDown>(dialog, "numericDevice").Value = 7;
                find<CheckedListBox>(dialog, "checkedListChannels").SetItemChecked(2, true);
                find<NumericUpDown>(dialog, "numericGain").Value = -3.5m;
                find<Button>(dialog, "buttonOk").PerformClick();
            };
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());

            RemoteSwitch remoteSwitch = new RemoteSwitch("A", 1, 1, "Button 1", false, false);
            remoteSwitch.CmdList.Add(function);

            ProjectSaveFile pf = new ProjectSaveFile("4.1");
            pf.WriteRemoteDevice("Remote", 0, "1.0");
            pf.WriteButtons();
            pf.WriteButton(remoteSwitch);
            Type compilerType = typeof(RemoteSwitch).Assembly.GetType("Calderix.Remote.Compiler");
            object compiler = Activator.CreateInstance(compilerType, true);
            compilerType.GetMethod("AddCmdButton").Invoke(compiler, new object[] { remoteSwitch });
            compilerType.GetMethod("Compile").Invoke(compiler, new object[] { pf.GetCompressedStream(), 1 });
            byte[] image = ((MemoryStream)compilerType.GetProperty("CompiledStream").GetValue(compiler)).ToArray();

            // Button 1's address is the first entry of the table behind the 48-byte EEPROM header;
            // its 16-byte block header is followed by the command block.
            int cmd = image[48] + image[49] * 256 + 16;
            Assert.Equal(7, image[cmd + 3]);        // device
            Assert.Equal(0x96, image[cmd + 5]);     // command
            Assert.Equal(0x05, image[cmd + 6]);     // Ch1 + Ch3
            Assert.Equal(0xFF, image[cmd + 8]);     // -35 (tenths of a dB), high byte
            Assert.Equal(0xDD, image[cmd + 9]);     // low byte
        }

        /// <summary>
        /// Save to file and load from file of the remote setup: the switch's name and commands come
        /// back in the loaded button with the same id, which the setup copies onto its switch.
        /// </summary>
        [Fact]
        public void RemoteProjectFileGivesBackTheButtonsCommands()
        {
            RemoteSwitch remoteSwitch = new RemoteSwitch("B", 2, 2, "Stage", true, false);
            remoteSwitch.StartUpRead = true;
            CmdRoutingFunctionData routing = new CmdRoutingFunctionData(4, 3, 2);
            routing.Gain = -6;
            routing.On = true;
            remoteSwitch.CmdList.Add(routing);
            remoteSwitch.CmdList.Add(new CmdPresetFunctionData(5, 12));

            string file = Path.Combine(Path.GetTempPath(), "settingsdialogtests.frproj");
            ProjectSaveFile pf = new ProjectSaveFile("4.1");
            pf.WriteRemoteDevice("Remote", 0, "1.0");
            pf.WriteButtons();
            pf.WriteButton(remoteSwitch);
            pf.SaveToFile(file);

            ProjectLoadFile loaded = new ProjectLoadFile();
            loaded.LoadFile(file);
            File.Delete(file);

            LoadedRemoteSwitch button = loaded.Buttons.Single();
            Assert.Equal(2, button.RemoteSwitchId);
            Assert.Equal("Stage", button.Name);
            Assert.True(button.StartUpRead);
            CmdRoutingFunctionData loadedRouting = Assert.IsType<CmdRoutingFunctionData>(button.CmdList[0]);
            Assert.Equal(new[] { 4, 3, 2 }, new[] { (int)loadedRouting.DeviceAddr, loadedRouting.Channels, loadedRouting.Input });
            Assert.Equal(-6.0, loadedRouting.Gain);
            Assert.True(loadedRouting.On);
            Assert.Equal(12, Assert.IsType<CmdPresetFunctionData>(button.CmdList[1]).PresetNr);
        }

        /// <summary>
        /// Advanced settings, "Set auto power save": the time picked in the dialog goes to the
        /// device's AutoPowerSave, and the grid shows it.
        /// </summary>
        [Fact]
        public void AutoPowerSaveDialogSetsTheDevicesAutoPowerSave()
        {
            AutoPowerSave autoPowerSave = new AutoPowerSave(3, 10);
            Assembly program = typeof(AdvancedSettingsDialog).Assembly;
            Type dataType = program.GetType("CalveZa.AdvancedSettings.AdvancedSettingsData");
            object data = Activator.CreateInstance(dataType, All, null,
                new object[] { 3, "Amp", "Amp 3", new List<DataType> { autoPowerSave } }, null);
            IList devices = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(dataType));
            devices.Add(data);
            AdvancedSettingsDialog dialog = (AdvancedSettingsDialog)Activator.CreateInstance(
                typeof(AdvancedSettingsDialog), All, null, new object[] { devices }, null);

            string shown = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                AutoPowerSaveDialog timeDialog = Application.OpenForms.OfType<AutoPowerSaveDialog>().FirstOrDefault();
                if (timeDialog != null)
                {
                    timer.Stop();
                    ComboBox times = find<ComboBox>(timeDialog, "comboBoxTime");
                    times.SelectedIndex = times.Items.IndexOf("30 min");
                    find<Button>(timeDialog, "buttonOk").PerformClick();
                }
            };
            dialog.Shown += (s, e) =>
            {
                timer.Start();
                find<Button>(dialog, "buttonSetAutoPowerSave").PerformClick();
                DataGridView grid = (DataGridView)typeof(AdvancedSettingsDialog).GetField("grid", All).GetValue(dialog);
                shown = (string)grid.Rows[0].Cells[3].FormattedValue;
                dialog.Close();
            };
            dialog.ShowDialog();

            Assert.Equal(30, autoPowerSave.Time);
            Assert.Equal("30 min", shown);
        }
    }
}
