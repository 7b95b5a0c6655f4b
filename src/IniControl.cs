using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Collections.Generic;


namespace IniFiles
{
	/// <summary>
	/// 操作ini文件通用类，通过引用DLL库可以快捷操作
	/// OOP版IniFile帮助类
	/// </summary>
	public class IniControl : UserControl
	{
		#region DLLimport
		[DllImport("kernel32")]
		private static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);
		[DllImport("kernel32")]
		private static extern int GetPrivateProfileString(string section, string key, string def, byte[] retVal, int size, string filePath);
		#endregion

		private System.ComponentModel.IContainer components = null;

		public IniControl()
		{
			InitializeComponent();
		}

		// 清理所有正在使用的资源。
		protected override void Dispose (bool disposing)
		{
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "UserControl1";
			this.Load += new System.EventHandler(this.UserControl1_Load);
			this.ResumeLayout(false);
		}

		private void UserControl1_Load(Object sender,System.EventArgs e)
		{
		}

		#region 判断配置文件存在及路径处理(是否存在并自动创建)
		/// <summary>
		/// 判断文件是否存在
		/// </summary>
		/// <param name="filePath">检查文件的路径</param>
		/// <returns></returns>
		public static bool IsExist(string filePath, bool flag)
		{
			// File.Exists returns false for null, empty or unreadable paths too. With flag set,
			// those reach CreateText.
			if (!File.Exists(filePath))
			{
				if(flag) //flag==true时，在文件不存在情况下，自动创建！
				{
					try
					{ 
						// Dispose closes the handle, so later profile calls can open the file. A
						// missing directory, a bad path or denied access throws here and returns
						// false.
						File.CreateText(filePath).Dispose();	//创建文件
						return true;
					}
					catch
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}
		#endregion

		#region 读、写、删、判断（INI文件中是否存在section或key）
		/// <summary>
		/// 写入INI文件
		/// </summary>
		/// <param name="section">项目名称(如 [TypeName] )</param>
		/// <param name="key">键</param>
		/// <param name="value">值</param>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		/// <returns>成功返回 true </returns>
        public static bool WriteString(string section, string key, string value, string filePath)
		{
			if (WritePrivateProfileString(section,key,value,filePath))
				return true;
			else
				return false;
        }

		/// <summary>
		/// succeed 读取INI文件
		/// </summary>
		/// <param name="section">项目名称(如 [TypeName] )</param>
		/// <param name="key">键</param>
		/// <param name="def">值(findnot的时候返回值)</param>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		/// <returns>string</returns>
        public static string ReadString(string section, string key, string def, string filePath)
		{
			Byte[] Buffer = new Byte[65535];
			// The size passed is one less than the buffer length, which leaves a spare byte. The
			// return value counts only the bytes copied before the terminating zero, so it can be
			// used directly as the decode length.
			int bufLen = GetPrivateProfileString(section,key,def, Buffer,Buffer.GetUpperBound(0),filePath);
			// Code page 0 is the system ANSI code page. It matches the bytes the ANSI import
			// writes, so non-ASCII text decodes as long as it exists in that code page.
			return Encoding.GetEncoding(0).GetString(Buffer,0,bufLen);
		}

		/// <summary>
		/// 读整数
		/// </summary>
		/// <param name="section">项目名称(如 [TypeName] )</param>
		/// <param name="key">键</param>
		/// <param name="def">值(findnot的时候返回值)</param>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		/// <returns></returns>
        public static int ReadInteger(string section, string key, int def, string filePath)
		{
			string intStr = ReadString(section,key,Convert.ToString(def),filePath);
			try
			{
				// A missing key returns def as text, which parses back to def. Text such as
				// "12abc", or a number outside the int range, throws and also yields def.
				return Convert.ToInt32(intStr);
			}
			catch
			{
				return def;
			}
		}

		/// <summary>
		/// 写整数
		/// </summary>
		/// <param name="section">项目名称(如 [TypeName] )</param>
		/// <param name="key">键</param>
		/// <param name="value">值</param>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		public static bool WriteInteger(string section, string key, int value, string filePath)
		{
			if(WriteString(section,key,value.ToString(),filePath))
				return true;
			else
				return false;
		}

		/// <summary>
		/// 读布尔
		/// </summary>
		/// <param name="section">项目名称(如 [TypeName] )</param>
		/// <param name="key">键</param>
		/// <param name="def">值(findnot的时候返回值)</param>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		/// <returns></returns>
        public static bool ReadBool(string section, string key, bool def, string filePath)
		{
			string boolStr = ReadString(section, key, Convert.ToString(def), filePath);
			try
			{
				// Only "True" or "False" parse, in any letter case. Values like "1" or "yes" yield
				// def.
				return Convert.ToBoolean(boolStr);
			}
			catch
			{
				return def;
			}

		}

		/// <summary>
		/// 写布尔
		/// </summary>
		/// <param name="section">项目名称(如 [TypeName] )</param>
		/// <param name="key">键</param>
		/// <param name="value">值</param>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		/// <returns></returns>
        public static bool WriteBool(string section, string key, bool value, string filePath)
		{
			// bool.ToString writes "True"/"False", the exact form ReadBool accepts.
			if(WriteString(section,key,value.ToString(),filePath))
				return true;
			else
				return false;
		}

		/// <summary>
		/// succeed 读取INI文件中所有的Section
		/// </summary>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		/// <returns>string</returns>
        public static StringCollection ReadSections(string filePath)
		{
			StringCollection sections=new StringCollection();
			Byte[] Buffer=new Byte[65535];
			// With section and key both null, the buffer receives every section name, each
			// followed by a zero byte. The caller splits it on those zeros.
			int bufLen = GetPrivateProfileString(null, null, null,Buffer, Buffer.GetUpperBound(0),filePath);
            if (bufLen != 0)
            {
                int start = 0;
                int i;
                for (i = 0; i < bufLen; i++)
                {
                    // Requiring i - start > 0 skips empty runs, so the trailing zero never adds an
                    // empty name.
                    if ((Buffer[i] == 0) && ((i - start) > 0))
                    {
                        sections.Add(Encoding.GetEncoding(0).GetString(Buffer, start, i - start));
                        start = i + 1;
                    }
                }
            }
			return sections;
		}

		/// <summary>
		/// 读取指定的Section的所有Key到列表中
		/// </summary>
		/// <param name="section">项目名称(如 [TypeName] )</param>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		/// <returns></returns>
        public static StringCollection ReadKeys(string section, string filePath)
		{
			StringCollection keys=new StringCollection();
			// Key lists longer than this buffer come back cut short, so later keys never appear in
			// the result.
			Byte[] Buffer=new Byte[16384];
			int bufLen = GetPrivateProfileString(section,null,null,Buffer,Buffer.GetUpperBound(0),filePath);
            if (bufLen != 0)
            {
                int start = 0;
                int i;
                for (i = 0; i < bufLen; i++)
                {
                    if ((Buffer[i] == 0) && ((i - start) > 0))
                    {
                        keys.Add(Encoding.GetEncoding(0).GetString(Buffer, start, i - start));
                        start = i + 1;
                    }
                }
            }
			return keys;
		}

		/// <summary>
		/// 读取指定的Section的所有Value到列表中
		/// </summary>
		/// <param name="section">项目名称(如 [TypeName] )</param>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		/// <returns></returns>
        public static StringCollection ReadValues(string section, string def, string filePath)
		{
			StringCollection values = new StringCollection();
			StringCollection keys = ReadKeys(section,filePath);
			foreach (string key in keys)
			{
				// Values are added in the order ReadKeys returns the keys, so values[i] belongs to
				// key i.
				values.Add(ReadString(section,key,def,filePath));
			}
			return values;
		}

		/// <summary>
		/// 读取指定的Section的所有Key值到字典中
		/// </summary>
		/// <param name="section">项目名称(如 [TypeName] )</param>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		/// <returns></returns>
        public static Dictionary<string, string> ReadAll(string section, string def, string filePath)
		{
			Dictionary<string, string> dic = new Dictionary<string, string>();
			StringCollection keys = ReadKeys(section, filePath);
			foreach (string key in keys)
			{
				// Dictionary.Add throws ArgumentException if a key name appears twice in the list.
				dic.Add(key,ReadString(section,key,def,filePath));
			}
			return dic;
		}

		/// <summary>
		/// 清除指定section
		/// </summary>
		/// <param name="section">节点名称</param>
		/// <returns>成功返回true</returns>
		public static bool EraseSection(string section, string filePath)
		{
			// A null key removes the section header together with all its keys.
			if (WritePrivateProfileString(section, null, null, filePath))
				return true;
			else
				return false;
        }

		/// <summary>
		/// 清除所指定节点的Key
		/// </summary>
		/// <param name="section">节点名称</param>
		/// <param name="key">键</param>
		/// <param name="filePath">ini文件路径</param>
		/// <returns></returns>
		public static bool DeleteKey(string section, string key, string filePath)
		{
			// A null value removes only this key. The section and its other keys stay.
			if(WritePrivateProfileString(section,key,null,filePath)) //如果 Key 为NULL，则删除指定的Section
				return true;
			else
				return false;
		}

		/// <summary>
		/// 查看指定Section中是否存在Key
		/// </summary>
		/// <param name="section">节点名称</param>
		/// <param name="key">键</param>
		/// <param name="filePath">ini文件路径</param>
		/// <returns></returns>
		public static bool IsExistsKey(string section, string key, string filePath)
		{
			StringCollection keys=ReadKeys(section,filePath);
            // StringCollection.IndexOf compares case-sensitively. For example, "Port" is not found
            // when the file holds "port".
            if (keys.IndexOf(key) >-1)
			{
				return true; //返回ture表示存在
			}
			else
			{
				return false;
			}
		}
		#endregion

		#region 将修改的信息写入文件
		/// <summary>
		/// 更新(将在内存中已修改的数据写入文件)，调用后会对INI文件夹进行刷新
		/// </summary>
		/// <param name="filePath">ini文件的完整的路径和名称</param>
		public static void UpdateFile(string filePath)
		{
			// Three nulls make the system write its cached copy of the file to disk. The result is
			// ignored.
			WritePrivateProfileString(null, null, null, filePath);
		}
		#endregion
	}
}
