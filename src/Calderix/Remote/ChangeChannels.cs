using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Calderix.Remote
{
    /// <summary>
    /// Sets one channel selection on every mute, volume and routing command among the selected
    /// commands; other commands are left as they are. The commands are changed only on OK.
    /// </summary>
    public partial class ChangeChannels : Form
    {
        private List<CmdFunctionData> functions;

        public ChangeChannels(List<CmdFunctionData> functions)
        {
            this.functions = functions;

            InitializeComponent();

            // The first command with channels gives the starting selection and the addressing
            // (channel mask or decimal channel value).
            foreach (CmdFunctionData function in functions)
            {
                int channels;
                if (getChannels(function, out channels))
                {
                    channelSelector.DecimalChannelAddressing = function.DecimalChannelAddressing;
                    channelSelector.Channels = channels;
                    break;
                }
            }
        }

        private static bool getChannels(CmdFunctionData function, out int channels)
        {
            channels = 0;
            if (function is CmdMuteFunctionData)
            {
                channels = ((CmdMuteFunctionData)function).Channels;
            }
            else if (function is CmdVolumeFunctionData)
            {
                channels = ((CmdVolumeFunctionData)function).Channels;
            }
            else if (function is CmdRoutingFunctionData)
            {
                channels = ((CmdRoutingFunctionData)function).Channels;
            }
            else
            {
                return false;
            }
            return true;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            int channels = channelSelector.Channels;
            foreach (CmdFunctionData function in functions)
            {
                // A mask is no channel value and the other way round, so commands addressed the
                // other way keep their channels.
                if (function.DecimalChannelAddressing != channelSelector.DecimalChannelAddressing)
                {
                    continue;
                }
                if (function is CmdMuteFunctionData)
                {
                    ((CmdMuteFunctionData)function).Channels = channels;
                }
                else if (function is CmdVolumeFunctionData)
                {
                    ((CmdVolumeFunctionData)function).Channels = channels;
                }
                else if (function is CmdRoutingFunctionData)
                {
                    ((CmdRoutingFunctionData)function).Channels = channels;
                }
            }
        }
    }
}
