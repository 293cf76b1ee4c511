/*
	IWshRuntimeLibrary.cs
	Stand-in for the Windows Script Host COM library, which these machines lack. It holds only the
	members that Util.CreateShortcut calls. Save writes a real Shell Link (.lnk) file in the public
	MS-SHLLINK layout: the header, then the string data.
*/

using System.IO;
using System.Text;

namespace IWshRuntimeLibrary{
	public class IWshShell_Class{
		public object CreateShortcut(string pathLink){
			return new IWshShortcut(pathLink);
		}
	}

	public class IWshShell_ClassClass:IWshShell_Class{
	}

	public class IWshShortcut{
		string fullName;
		public string TargetPath;
		public string Arguments;
		public string WorkingDirectory;
		public string IconLocation;
		public string Description;

		public IWshShortcut(string fullName){
			this.fullName=fullName;
		}

		public void Save(){
			// A string that is null is left out; its flag bit stays clear.
			string[] strings={Description,TargetPath,WorkingDirectory,Arguments,IconLocation};
			int[] flags={0x04,0x08,0x10,0x20,0x40};	// HasName, HasRelativePath, HasWorkingDir, HasArguments, HasIconLocation
			int linkFlags=0x80;	// IsUnicode
			for(int i=0;i<strings.Length;i++){
				if(strings[i]!=null)
					linkFlags|=flags[i];
			}

			using(BinaryWriter writer=new BinaryWriter(File.Create(fullName))){
				writer.Write(0x4C);	// HeaderSize
				writer.Write(new byte[]{0x01,0x14,0x02,0x00,0x00,0x00,0x00,0x00,0xC0,0x00,0x00,0x00,0x00,0x00,0x00,0x46});	// LinkCLSID
				writer.Write(linkFlags);
				writer.Write(0);	// FileAttributes
				writer.Write(new byte[24]);	// CreationTime, AccessTime, WriteTime
				writer.Write(0);	// FileSize
				writer.Write(0);	// IconIndex
				writer.Write(1);	// ShowCommand: SW_SHOWNORMAL
				writer.Write((short)0);	// HotKey
				writer.Write(new byte[10]);	// Reserved1, Reserved2, Reserved3

				foreach(string s in strings){
					if(s==null)
						continue;
					// An empty string goes out as one NUL character: readers take it as empty,
					// and liblnk cannot read a string of length zero.
					string text=(s=="")?"\0":s;
					writer.Write((ushort)text.Length);	// CountCharacters
					writer.Write(Encoding.Unicode.GetBytes(text));
				}
				writer.Write(0);	// TerminalBlock
			}
		}
	}
}
