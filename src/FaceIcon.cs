/*
 * Reads command-line options and opens one of three windows. When a name, an address and a program
 * directory are all given, it loads the user's own profile and builds one for the other party. It
 * then opens a file-transfer window if file names remain, or else a messaging window. Otherwise it
 * opens the settings window, with a null profile when the profile file is absent.
 */
namespace FaceIcon
{
	using System;
	using System.Windows.Forms;
	using System.Net.NetworkInformation;
	using System.Net.Sockets;
	using System.IO;
	using System.Web;
	using System.Web.Hosting;
	using IWshRuntimeLibrary;

	public class FaceIcon
	{
		/// <summary>
		/// Faceアイコンを起動します。
		/// コマンドライン引数として渡されたアドレスで起動した場合、Faceで情報交換する資格をチェックして問題がなければ、Faceアイコンを表示したり、メッセージング画面を表示したりします。
		/// FaceIcon [[-n NAME] -a MAIL_ADDRESS [-m MOBILE_MAIL_ADDRESS] -d PROGRAM_DIRECTORY] [FILENAME]...
		/// -n 相手先の名称
		/// -a 相手先のアドレス
		/// -m 相手先の携帯アドレス
		/// -d プログラムを格納しているディレクトリ
		/// </summary>
		[STAThread]
		private static void Main(string[] args) {
			Getopt g = new Getopt("nadm", args);
			string name = g.Get('n');
			string address = g.Get('a');
			string prog_dir = g.Get('d');
			string mobileAddress = g.Get('m');
			string[] filenames = g.Remains();
			Config config = new Config();
			// All three of these are needed, but the mobile address may still be null here.
			if (name != null && address != null && prog_dir != null) {
				// This is set before the config is passed to LoadUserProfile and
				// CreateTargetProfile.
				config.ProgramDirectory = prog_dir;
				UserProfile userProfile = LoadUserProfile(config);
				TargetProfile targetProfile = CreateTargetProfile(config, name, address, mobileAddress);
				if (filenames.Length > 0) {
					Application.Run(new FileTransferForm(config, userProfile, targetProfile, filenames));
				} else {
					Application.Run(new MessagingForm(config, userProfile, targetProfile));
				}
			} else {
				// ユーザプロファイルが存在しない時はnullにして詳細ウィンドウを開く
				UserProfile userProfile = null;
				if (IsUserProfileFileExists(config.UserProfilePath)) {
					userProfile = LoadUserProfile(config);
				}
				Application.Run(new ConfigForm(config, userProfile, null));
				
			}
		}

		/// <summary>
		///  ユーザープロファイルファイルが存在していればtrue
		/// </summary>
		private static bool IsUserProfileFileExists(string fileName) {
			return File.Exists(fileName);
		}

		private static TargetProfile CreateTargetProfile(Config config, string name, string address, string mobileAddress) {
			TargetProfile targetProfile = new TargetProfile();
			targetProfile.Name = name;
			targetProfile.Address = address;
			// For name "abc" this builds IconDirectory + "\abc.ico". If that file is missing,
			// IconPath stays unset.
			string iconPath = config.IconDirectory + "\\" + name + ".ico";
			if (File.Exists(iconPath)) {
				targetProfile.IconPath = iconPath;
			}
			targetProfile.MobileAddress = mobileAddress;
			return targetProfile;
		}

		private static UserProfile LoadUserProfile(Config config) {
			UserProfile userProfile = new UserProfile();
			try {
				userProfile.Load(config);
			} catch (Exception e) {
				MessageBox.Show("自分用設定ファイルの読み込みに失敗しました\n" + e.Message);
				// A load failure reaches Main after the message box, so no window opens.
				throw e;
			}
			return userProfile;
		}
	}
}
