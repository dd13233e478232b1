/*
 * Builds a binary image from the buttons added through AddCmdButton and exports it. Compile lays
 * out an EEPROM header and a button address table, then a block header plus one block per command
 * for each button, and finally a file header and the compressed project data. ImageExport writes
 * the image as it is, and EEFExport splits it into 128-byte records. Both exports read the stream
 * Compile produced, and any failure ends up in LastException with a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Calderix.Remote.Binary;

namespace Calderix.Remote
{
    internal sealed class Compiler
    {
        #region Properties, Attributes etc
        /// <summary>
        /// Buttons accumulate; each Compile reads all of them and never clears the list.
        /// </summary>
        List<RemoteCommands> buttonList;
        private MemoryStream stream;
        Exception lastException = null;
        public Exception LastException { get { return lastException; } }
        #endregion
        #region Controls + Events
        ///<summary>Hinzufügen eines Buttons</summary>
        ///<param name='btn'>Button Element.</param>
        public void AddCmdButton(RemoteCommands btn)
        {
            buttonList.Add(btn);
        }
        public void Compile(MemoryStream compressedXML, int num_hardware_inputs)
        {
            stream = new MemoryStream();

            EEpromHeader eeheader = new EEpromHeader();
            ButtonHeader bheader = new ButtonHeader();
            // Button and command blocks are buffered here first, because the EEPROM header's
            // project-file address is only known after every block has been counted.
            MemoryStream tempStream = new MemoryStream();            
            BinaryWriter tsWriter = new BinaryWriter(tempStream);
            ushort BLOCK_SIZE = 16;
            ushort fileOffset = 0;
            // currentAddr is the image address of the next block. It is a ushort, so an image
            // larger than 65535 bytes wraps around.
            ushort currentAddr = eeheader.Size;

            eeheader.BUTTON_ADDR = currentAddr;
            currentAddr += bheader.Size;

            foreach (RemoteCommands btn in buttonList)
            {
                int cmdSize = btn.CmdList.Count;
                if (cmdSize > 254) cmdSize = 254;
                // The table entry for this button points at its block header, which sits at the
                // current address.
                bheader.WriteAdress(btn.Number, (ushort)(fileOffset + currentAddr));

                ButtonBlockHeader btnHeader = new ButtonBlockHeader();
                btnHeader.NUM_COMMANDS = (byte)cmdSize;
                btnHeader.MSG1_ADDR = 0xFFFF;
                btnHeader.MSG2_ADDR = 0xFFFF;
                // LED_CLEAR starts with all bits set; the loop below clears two bits for each
                // button that shares a command with this one.
                btnHeader.LED_CLEAR = 0xFFFF;

                //clear LED Flags
                for (int i = 0; i < buttonList.Count; i++)
                {
                    foreach (Calderix.Remote.RemoteCommand lCmd in buttonList[i].CmdList)
                    {
                        foreach (Calderix.Remote.RemoteCommand cmd in btn.CmdList)
                        {
                            // Every match needs the same command and device. For 0xFE and 0x9A the
                            // ADR_MSB must also match, and for 0x81 and mute commands both address
                            // bytes must match. The button is also compared with itself.
                            if (lCmd.Command == cmd.Command && lCmd.DeviceAddr == cmd.DeviceAddr)
                            {
                                int gBtnNr = i;
                                while (gBtnNr > (num_hardware_inputs - 1)) gBtnNr = gBtnNr - num_hardware_inputs;
                                // The index wraps modulo num_hardware_inputs, which must be
                                // positive, and selects bits 2g and 2g+1. With 8 inputs, button 10
                                // gives g = 2, so 16 + 32 = 48 and the mask is 0xFFCF.
                                ushort clearFlag = (ushort)(Math.Pow(2, gBtnNr * 2) + Math.Pow(2, gBtnNr * 2 + 1));
                                clearFlag = (ushort)(0xFFFF - clearFlag);
                                if ((lCmd.Command == 0xFE) || (lCmd.Command == 0x9A))
                                {
                                    if (lCmd.ADR_MSB == cmd.ADR_MSB)
                                        btnHeader.LED_CLEAR = (ushort)(btnHeader.LED_CLEAR & clearFlag);
                                }
                                else if ((lCmd.Command == 0x81) || (lCmd.Function == RemoteCommandFunction.Mute))
                                {
                                    if (lCmd.ADR_MSB == cmd.ADR_MSB && lCmd.ADR_LSB == cmd.ADR_LSB)
                                        btnHeader.LED_CLEAR = (ushort)(btnHeader.LED_CLEAR & clearFlag);
                                }
                                else btnHeader.LED_CLEAR = (ushort)(btnHeader.LED_CLEAR & clearFlag);
                            }
                        }
                    }
                }

                #region Compile for privateMessage and cyclic commands
                if (btn.CmdList.Count > 0)
                {
                    // A leading 0xFF sets flag 0x01. A leading non-mute 0x96, or 0xA3 with ADR_LSB
                    // 2, replaces that with 0x02 and sets LED_FUNC.
                    if (btn.CmdList[0].Command == 0xFF)
                    {
                        btnHeader.HEADER_FLAGS = 0x01;
                    }
                    if (btn.CmdList[0].Command == 0x96 || (btn.CmdList[0].Command == 0xA3 && btn.CmdList[0].ADR_LSB == 0x02))
                    {
                        if (btn.CmdList[0].Function != Calderix.Remote.RemoteCommandFunction.Mute)
                        {
                            btnHeader.LED_FUNC = 0x01;
                            btnHeader.HEADER_FLAGS = 0x02;
                        }
                    }
                    if (btn.StateCheckOnPowerUp)
                    {
                        // Flags are added rather than OR-ed, so 0x80 and 0x04 combine with 0x01 or
                        // 0x02 as separate bits.
                        btnHeader.HEADER_FLAGS += 0x80;
                    }
                }
                // With more than 8 buttons, numbers above 8 map to LED_NR values counting from 1,
                // e.g. button 11 gets 3, and flag 0x04 is added.
                if (buttonList.Count > 8)				
                {
                    if (btn.Number > 8)
                    {
                        btnHeader.LED_NR = (byte)(btn.Number - 8);
                        btnHeader.HEADER_FLAGS += 0x04;
                    }
                }
                #endregion

                tsWriter.Write(btnHeader.Buffer);
                // Addresses advance by BLOCK_SIZE for each block, so the table stays correct only
                // while each block buffer is 16 bytes long.
                currentAddr += BLOCK_SIZE;

                foreach (Calderix.Remote.RemoteCommand cmd in btn.CmdList)                
                {
                    CmdBlock fbinary = new CmdBlock();
                    
                    // CMD_FLAGS 0x01 marks the 0xFF and 0xFE commands, the same codes that the
                    // header logic above treats specially.
                    if ((cmd.Command == 0xFF) || (cmd.Command == 0xFE))
                        fbinary.CMD_FLAGS = 0x01;
                    else                   
                        fbinary.CMD_FLAGS = 0x00;

                    fbinary.COMMAND = cmd.Command;
                    fbinary.GROUP_ID = cmd.GroupID;
                    fbinary.DEVICE = cmd.DeviceAddr;
                    fbinary.ADR_MSB = cmd.ADR_MSB;
                    fbinary.ADR_LSB = cmd.ADR_LSB;
                    fbinary.DATA_COUNT = cmd.DataCount;

                    for (int j = 0; j < cmd.DataCount; j++)
                    {
                        fbinary.SetData(j, cmd.Data[j]);
                    }
                    tsWriter.Write(fbinary.Buffer);
                    currentAddr += BLOCK_SIZE;
                }                
            }
            
            //write compiled binary file to stream



            BinaryWriter writer = new BinaryWriter(stream);
            // currentAddr now points just past the last command block, which is where the file
            // header will sit.
            eeheader.COMPRESSED_PROJECT_FILE_ADDR = currentAddr;
            writer.Write(eeheader.Buffer);
            writer.Write(bheader.Buffer);
            // WriteTo copies the whole temporary stream regardless of its position, so the blocks
            // follow the two headers directly.
            tempStream.WriteTo(stream);
            
            //write compressed project file

            FILE_HEADER fileheader = new FILE_HEADER();
            currentAddr += BLOCK_SIZE;
            fileheader.FILE_START_ADDR = currentAddr;
            // The length is stored as a ushort, so values above 65535 wrap.
            fileheader.FILE_LENGTH = (ushort)compressedXML.Length;
            writer.Write(fileheader.Buffer);
            compressedXML.WriteTo(stream);
        }
        public bool ImageExport(string filename)
        {
            try
            {

                FileStream fs = new FileStream(filename, FileMode.Create);
                // Without an earlier Compile the file is still created, but it is left empty.
                if (stream != null)
                {
                    stream.WriteTo(fs);
                }
                fs.Close();
                return true;
            }
            catch (Exception e)
            {
                lastException = e;
                return false;
            }
        }
        public bool EEFExport(string filename)
        {
            try
            {
                FileStream fs = new FileStream(filename, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(fs);
                BinaryReader reader = new BinaryReader(stream);
                Calderix.Remote.Binary.EEF eef = new Calderix.Remote.Binary.EEF();
                byte[] buffer = new byte[128];
                //set writer offset to 0x00A0
                eef.EEAddr = 0xA0;
                // The stream is rewound first because Compile leaves its position at the end.
                if (stream != null)
                {
                    ///write device configuration to eef file
                    stream.Seek(0, SeekOrigin.Begin);
                    // The image is cut into 128-byte chunks, each preceded by an EEF record. For
                    // example, 300 bytes give 3 chunks at addresses 0, 128 and 256, and the last
                    // one holds 44 bytes followed by 84 zero bytes.
                    for (int i = 0; i * 128 < stream.Length; i++)
                    {
                        eef.Addr = (ushort)(i * 128);
                        for (int j = 0; j < 128; j++)
                        {
                            if ((i * 128 + j) < stream.Length)
                            {
                                buffer[j] = reader.ReadByte();
                            }
                            else buffer[j] = 0x00;
                        }
                        writer.Write(eef.Buffer);
                        writer.Write(buffer);
                    }
                }
                fs.Close();
                return true;
            }
            catch (Exception e)
            {
                lastException = e;
                return false;
            }
        }
        #endregion
        #region Properties, Get/Set, ReadOnly
        public MemoryStream CompiledStream
        {
            get { return stream; }
        }
        #endregion
        #region Konstruktor
        public Compiler()
        {
            buttonList = new List<RemoteCommands>();
        }
        #endregion
    }
}
