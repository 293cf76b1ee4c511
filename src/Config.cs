/*
	Config.cs
	プログラムのディレクトリと、その下に置くファイルの位置を持つクラス
*/

using System.Windows.Forms;

namespace FaceIcon{
	/// <summary>
	/// Every path below is built from programDirectory at each read, so setting ProgramDirectory
	/// moves the profile, the icons and the log together.
	/// </summary>
	public class Config{
		string programDirectory=Application.StartupPath;	// プログラムを格納しているディレクトリ

		public string ProgramDirectory{
			get{
				return programDirectory;
			}
			set{
				programDirectory=value;
			}
		}
		// ショートカットが起動するプログラム
		public string ProgramPath{
			get{
				return Application.ExecutablePath;
			}
		}
		// 自分用設定ファイル
		public string UserProfilePath{
			get{
				// Joined with a literal backslash rather than Path.Combine, so the separator is
				// the Windows one on any platform.
				return programDirectory+"\\UserProfile.txt";
			}
		}
		// 顔アイコンを置くディレクトリ
		public string IconDirectory{
			get{
				return programDirectory;
			}
		}
		// ファイル送信の記録
		public string LogPath{
			get{
				return programDirectory+"\\FaceIcon.log";
			}
		}
	}
}
