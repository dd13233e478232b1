/*
 * Loads an INI-style file into an in-memory map of upper-cased section names to key/value pairs,
 * then answers lookups and updates from that map. Both constructors parse the file at once. Write
 * updates the map and, unless disabled, rewrites the whole file from it. Read and write failures
 * are swallowed, which can leave a partial or empty map.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Calderix
{
	public class IniFile
	{
		private string fileName;
		private StreamReader reader;
		private bool writeFileOnWrite = true;
		private Dictionary<string, Dictionary<string, string>> data = new Dictionary<string, Dictionary<string, string>>();
		
		public IniFile(string fileName)
		{
			this.fileName = fileName;
			this.writeFileOnWrite = true;
			this.readFile();
		}
		
		public IniFile(string fileName,bool writeFileOnWrite)
		{
			this.fileName = fileName;
			this.writeFileOnWrite = writeFileOnWrite;
			this.readFile();
		}
		
		private void readFile()
		{
			try
			{
				data.Clear();
				
				reader = new StreamReader(fileName);
				string line;
				// Key/value lines that appear before any section header are stored under an empty
				// section name.
				string currSection = "";
				while((line = reader.ReadLine()) != null)
				{
					line=line.Trim();
					if (line != "" && !line.StartsWith(";"))
					{
						if(line.StartsWith("[") && line.EndsWith("]"))
						{
							line = line.Substring(1,line.Length-2);
							currSection = line.Trim().ToUpper();
						}
						else
						{
							// A line with more than one '=' splits into three or more parts and is
							// dropped, so "a=b=c" is ignored.
							string[] split = line.Split('=');
							if(split.Length == 2)
							{
								string attr = split[0].Trim();
								string value = split[1].Trim();
								addProperty(currSection,attr,value);
							}
						}
					}
				} 
				reader.Close(); 
			}
			catch 
			{
				try
				{
					reader.Close();
				}
				catch {}
				reader=null; 
			}
		}
		
		private void addProperty(string section, string attr, string value)
		{
			// Section names become case-insensitive through ToUpper, but keys keep their case and
			// must match exactly.
			section=section.ToUpper();
			Dictionary<string, string> lineData = null;
			if(data.ContainsKey(section))
			{
				lineData=data[section];
			}
			else
			{
				lineData = new Dictionary<string, string>();
				data.Add(section,lineData);
			}
			if(lineData.ContainsKey(attr))
			{
				lineData[attr] = value;
			}
			else
			{
				lineData.Add(attr,value);
			}
		}
		
		public void Write(string section, string attr , string value)
		{
			addProperty(section,attr,value);
			
			if(writeFileOnWrite)
			{
				WriteFile();
			}
		}
		
		public void WriteFile()
		{
			StreamWriter writer = null;
			try
			{
				writer = new StreamWriter(fileName);
				foreach(string section in data.Keys)
				{
					// Comments and blank lines from the read file were never stored, so rewriting
					// the file drops them.
					writer.WriteLine(string.Format("{0}{1}{2}","[",section,"]"));	//[section]
					foreach(string attr in data[section].Keys)
					{
						writer.WriteLine(string.Format("{0}{1}{2}",attr,"=",data[section][attr]));
					}
				}
				writer.Close();
			}
			catch
			{
				try
				{
					writer.Close();
				}
				catch {}
				writer=null;
			}
		}
		
		public string Read(string section, string key)
		{
			string returnValue = "";
			try
			{
				// A missing section or key throws KeyNotFoundException, which is caught so the
				// method returns "".
				returnValue = data[section.ToUpper()][key];
			}
			catch
			{
				returnValue = "";
			}
			return returnValue;
		}
		
		public int ReadInt(string section, string key)
		{
			try
			{
				// A missing or non-numeric value yields 0, the same result as a stored 0.
				return Convert.ToInt32(Read(section,key));
			}
			catch
			{
				return 0;
			}
		}
	}
}
