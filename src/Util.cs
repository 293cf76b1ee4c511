/*
	Util.cs
	便利関数
*/

using System.IO;
using System.Windows.Forms;
using System.Drawing;
using IWshRuntimeLibrary;

namespace FaceIcon{
	// 便利関数をまとめたクラス
	public class Util{
		// PictureBox にファイルの画像データを表示する
		public static void LoadImage(PictureBox pictureBox,string fileName){
			// FileShare.Read lets other readers open the same file while it loads. A Bitmap read from
			// a stream needs that stream for as long as it lives, so the picture box gets a copy.
			using(FileStream fileStream=new FileStream(fileName,FileMode.Open,FileAccess.Read,FileShare.Read)){
				using(Bitmap bitmap=new Bitmap(fileStream))
					pictureBox.Image=new Bitmap(bitmap);
			}
		}
		// フォームにファイルのアイコンデータを表示する（実際にはフォームの左上の四角いアイコン）
		public static void LoadIcon(Form form,string fileName){
			using(FileStream fileStream=new FileStream(fileName,FileMode.Open,FileAccess.Read,FileShare.Read)){
				form.Icon=new Icon(fileStream);
			}
		}
		// ショートカットを作成する
		public static void CreateShortcut(string targetPath,string arguments,string shortcutPath,string workPath,string iconPath,string description){
			// Creates a shortcut through the WSH COM object. A null argument leaves that property
			// unset, while an empty string sets it empty.
			IWshShell_Class shell=new IWshShell_ClassClass();
			IWshShortcut shortcut=(IWshShortcut)shell.CreateShortcut(shortcutPath);

			if(targetPath!=null)
				shortcut.TargetPath=targetPath;		// ショートカットが起動するプログラム
			if(arguments!=null)
				shortcut.Arguments=arguments;		// 起動する際の引数
			if(workPath!=null)
				shortcut.WorkingDirectory=workPath;	// プログラムが動くディレクトリ
			if(iconPath!=null)
				shortcut.IconLocation=iconPath;		// ショートカットのアイコン
			if(description!=null)
				shortcut.Description=description;	// ショートカットの説明

			shortcut.Save();
		}
	}
}
