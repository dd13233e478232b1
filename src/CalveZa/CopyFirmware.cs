/*
 * Asks for confirmation, then copies a firmware package into the per-user Firmware folder that the
 * update form searches, overwriting any file of the same name. The copy happens only if the name
 * ends in ".fwpak" (case-sensitive), the file exists and its package check passes; otherwise
 * nothing is reported.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Calderix.Firmware;

namespace CalveZa
{
	public class CopyFirmware
	{
		static public void Copy(string filename)
		{
			if (MessageBox.Show("This will copy the file " + filename + " to the firmware update database.", "Copy file to database", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				try
				{
					string fwPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + "Calderix Audio AG" + Path.DirectorySeparatorChar + "Firmware";
					Directory.CreateDirectory(fwPath);
					if (filename.EndsWith(".fwpak") && File.Exists(filename) && (new FwpakFile(filename)).Check())
					{
						File.Copy(filename, fwPath + Path.DirectorySeparatorChar + Path.GetFileName(filename), true);
						MessageBox.Show(filename + " added to database", "Success", MessageBoxButtons.OK);
					}
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK);
				}
			}
		}
	}
}
