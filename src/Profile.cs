/*
			Profile.cs
			プロフィールを保持するクラスを定義
*/


using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace FaceIcon{
	// 名前,アドレスを持つクラス
	public class Profile{
		/// <summary>
		/// Both fields are null until set. FullAddress then gives " &lt;&gt;", because C#
		/// concatenates null as empty.
		/// </summary>
		string name,address;
		public string Name{
			get{
				return name;
			}
			set{
				name=value;
			}
		}
		public string Address{
			get{
				return address;
			}
			set{
				address=value;
			}
		}
		public string FullAddress{
			get{
				// Built as the mailbox "name <address>". Address a and name n give "n <a>".
				return name+" <"+address+">";
			}
		}
	}
	// 名前,アドレス,メールサーバを持つクラス
	// 自分用プロフィール
	public class UserProfile:Profile{
		/// <summary>
		/// MessagingForm uses this value as SmtpMail.SmtpServer.
		/// </summary>
		string smtpHost;

		public string SmtpHost {
			get{
				return smtpHost;
			}
			set{
				smtpHost=value;
			}
		}
		/// <summary>
		/// Reads three lines in the same order Save writes them. ReadLine returns null at end of
		/// file, so a short file leaves the later properties null.
		/// </summary>
		public void Load(Config config){
			StreamReader reader=new StreamReader(config.UserProfilePath);
	
			Name=reader.ReadLine();
			Address=reader.ReadLine();
			SmtpHost=reader.ReadLine();

			reader.Close();

		}
		/// <summary>
		/// StreamWriter replaces any existing file at this path.
		/// </summary>
		public void Save(Config config){
			StreamWriter writer=new StreamWriter(config.UserProfilePath);

			writer.WriteLine(Name);
			writer.WriteLine(Address);
			writer.WriteLine(SmtpHost);

			writer.Close();
		}
	}
	// 名前,アドレス,顔アイコンパス,携帯メールアドレスを持つクラス
	// 相手用プロフィール
	public class TargetProfile:Profile{
		string iconPath;	// 顔アイコンの位置
		/// <summary>
		/// MessagingForm lists this address ahead of Address and selects it by default.
		/// </summary>
		string mobileAddress;	// 携帯のアドレス

		public string IconPath {
			get{
				return iconPath;
			}
			set{
				iconPath=value;
			}
		}		
		public string MobileAddress {
			get{
				return mobileAddress;
			}
			set{
				mobileAddress=value;
			}
		}
		// 相手のショートカットの位置（デスクトップの「名前.lnk」）
		public static string ShortcutPath(string name){
			return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)+@"\"+name+".lnk";
		}
		public void Save(Config config){
			// For Name A, Address a@x, MobileAddress m@y and ProgramDirectory D, this yields: -n
			// "A" -a "a@x" -m "m@y" -d "D".
			string argument="-n \""+Name+"\" -a \""+Address+"\" -m \""+MobileAddress+"\" -d \""+config.ProgramDirectory+"\"";
			string path=ShortcutPath(Name);
			// The old shortcut is removed first, so the saved one holds only the values set here.
			if(File.Exists(path)){
				File.Delete(path);
			}

			Util.CreateShortcut(config.ProgramPath,argument,path,"",IconPath,Name+"の顔アイコンです");
		}

	}
}
