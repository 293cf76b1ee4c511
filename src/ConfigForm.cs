/*
 * A modal settings dialog that fills its text boxes from a user profile and a target profile, lets
 * the user rebuild the target's face in IconForm, and on OK copies the boxes back into both
 * profiles and saves them. The face is held in faceIcon between the buttons. The constructor loads
 * it from the target's icon path, buttonIcon_Click may replace it, and buttonOK_Click writes it
 * under the target's name before either profile is saved. A null profile is replaced by a blank
 * one, so callers may pass null for either.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FaceIcon
{
	/// <summary>
	/// 自分用プロフィールと相手用プロフィールを設定するウィンドウです。
	/// OKで自分用設定ファイルと相手の顔アイコン、デスクトップのショートカットを書き出します。
	/// </summary>
	public class ConfigForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxUser;
		private System.Windows.Forms.Label labelUserName;
		private System.Windows.Forms.TextBox textBoxUserName;
		private System.Windows.Forms.Label labelUserAddress;
		private System.Windows.Forms.TextBox textBoxUserAddress;
		private System.Windows.Forms.Label labelSmtpHost;
		private System.Windows.Forms.TextBox textBoxSmtpHost;
		private System.Windows.Forms.GroupBox groupBoxTarget;
		private System.Windows.Forms.Label labelTargetName;
		private System.Windows.Forms.TextBox textBoxTargetName;
		private System.Windows.Forms.Label labelTargetAddress;
		private System.Windows.Forms.TextBox textBoxTargetAddress;
		private System.Windows.Forms.Label labelMobileAddress;
		private System.Windows.Forms.TextBox textBoxMobileAddress;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button buttonIcon;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		Config config;
		UserProfile userProfile;
		TargetProfile targetProfile;
		/// <summary>
		/// Stays null when no icon could be loaded and none was made; OK then writes no icon file
		/// and leaves the target's IconPath as it was.
		/// </summary>
		Icon faceIcon=null;	// 今の顔アイコンかIconFormで作った顔アイコン（OKで書き出す）

		public ConfigForm(Config config,UserProfile userProfile,TargetProfile targetProfile)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			this.config=config;
			// 初めての起動では自分用プロフィールが、新しい相手の登録では相手用プロフィールがnull
			if(userProfile==null)
				userProfile=new UserProfile();
			if(targetProfile==null)
				targetProfile=new TargetProfile();
			this.userProfile=userProfile;
			this.targetProfile=targetProfile;

			textBoxUserName.Text=userProfile.Name;
			textBoxUserAddress.Text=userProfile.Address;
			textBoxSmtpHost.Text=userProfile.SmtpHost;
			textBoxTargetName.Text=targetProfile.Name;
			textBoxTargetAddress.Text=targetProfile.Address;
			textBoxMobileAddress.Text=targetProfile.MobileAddress;

			// 顔アイコンがまだ無い時は画像なしのまま．今の顔もOKで今の名前の顔アイコンとして書き出す
			try{
				// If LoadImage throws, faceIcon is never set; if only the Icon load throws, the
				// box can show a picture while faceIcon stays null, and OK then rewrites nothing.
				Util.LoadImage(pictureBox1,targetProfile.IconPath);
				faceIcon=new Icon(targetProfile.IconPath);
			}catch{}
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxUser = new System.Windows.Forms.GroupBox();
			this.labelUserName = new System.Windows.Forms.Label();
			this.textBoxUserName = new System.Windows.Forms.TextBox();
			this.labelUserAddress = new System.Windows.Forms.Label();
			this.textBoxUserAddress = new System.Windows.Forms.TextBox();
			this.labelSmtpHost = new System.Windows.Forms.Label();
			this.textBoxSmtpHost = new System.Windows.Forms.TextBox();
			this.groupBoxTarget = new System.Windows.Forms.GroupBox();
			this.labelTargetName = new System.Windows.Forms.Label();
			this.textBoxTargetName = new System.Windows.Forms.TextBox();
			this.labelTargetAddress = new System.Windows.Forms.Label();
			this.textBoxTargetAddress = new System.Windows.Forms.TextBox();
			this.labelMobileAddress = new System.Windows.Forms.Label();
			this.textBoxMobileAddress = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.buttonIcon = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxUser.SuspendLayout();
			this.groupBoxTarget.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxUser
			// 
			this.groupBoxUser.Controls.AddRange(new System.Windows.Forms.Control[] {this.labelUserName,
																					this.textBoxUserName,
																					this.labelUserAddress,
																					this.textBoxUserAddress,
																					this.labelSmtpHost,
																					this.textBoxSmtpHost});
			this.groupBoxUser.Location = new System.Drawing.Point(8, 8);
			this.groupBoxUser.Name = "groupBoxUser";
			this.groupBoxUser.Size = new System.Drawing.Size(384, 104);
			this.groupBoxUser.TabIndex = 0;
			this.groupBoxUser.TabStop = false;
			this.groupBoxUser.Text = "自分の設定";
			// 
			// labelUserName
			// 
			this.labelUserName.Location = new System.Drawing.Point(8, 20);
			this.labelUserName.Name = "labelUserName";
			this.labelUserName.Size = new System.Drawing.Size(112, 20);
			this.labelUserName.TabIndex = 0;
			this.labelUserName.Text = "名前";
			this.labelUserName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxUserName
			// 
			this.textBoxUserName.Location = new System.Drawing.Point(128, 20);
			this.textBoxUserName.Name = "textBoxUserName";
			this.textBoxUserName.Size = new System.Drawing.Size(240, 19);
			this.textBoxUserName.TabIndex = 1;
			// 
			// labelUserAddress
			// 
			this.labelUserAddress.Location = new System.Drawing.Point(8, 46);
			this.labelUserAddress.Name = "labelUserAddress";
			this.labelUserAddress.Size = new System.Drawing.Size(112, 20);
			this.labelUserAddress.TabIndex = 2;
			this.labelUserAddress.Text = "メールアドレス";
			this.labelUserAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxUserAddress
			// 
			this.textBoxUserAddress.Location = new System.Drawing.Point(128, 46);
			this.textBoxUserAddress.Name = "textBoxUserAddress";
			this.textBoxUserAddress.Size = new System.Drawing.Size(240, 19);
			this.textBoxUserAddress.TabIndex = 3;
			// 
			// labelSmtpHost
			// 
			this.labelSmtpHost.Location = new System.Drawing.Point(8, 72);
			this.labelSmtpHost.Name = "labelSmtpHost";
			this.labelSmtpHost.Size = new System.Drawing.Size(112, 20);
			this.labelSmtpHost.TabIndex = 4;
			this.labelSmtpHost.Text = "SMTPサーバー";
			this.labelSmtpHost.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxSmtpHost
			// 
			this.textBoxSmtpHost.Location = new System.Drawing.Point(128, 72);
			this.textBoxSmtpHost.Name = "textBoxSmtpHost";
			this.textBoxSmtpHost.Size = new System.Drawing.Size(240, 19);
			this.textBoxSmtpHost.TabIndex = 5;
			// 
			// groupBoxTarget
			// 
			this.groupBoxTarget.Controls.AddRange(new System.Windows.Forms.Control[] {this.labelTargetName,
																					  this.textBoxTargetName,
																					  this.labelTargetAddress,
																					  this.textBoxTargetAddress,
																					  this.labelMobileAddress,
																					  this.textBoxMobileAddress,
																					  this.pictureBox1,
																					  this.buttonIcon});
			this.groupBoxTarget.Location = new System.Drawing.Point(8, 120);
			this.groupBoxTarget.Name = "groupBoxTarget";
			this.groupBoxTarget.Size = new System.Drawing.Size(384, 168);
			this.groupBoxTarget.TabIndex = 1;
			this.groupBoxTarget.TabStop = false;
			this.groupBoxTarget.Text = "相手の設定";
			// 
			// labelTargetName
			// 
			this.labelTargetName.Location = new System.Drawing.Point(8, 20);
			this.labelTargetName.Name = "labelTargetName";
			this.labelTargetName.Size = new System.Drawing.Size(112, 20);
			this.labelTargetName.TabIndex = 0;
			this.labelTargetName.Text = "名前";
			this.labelTargetName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxTargetName
			// 
			this.textBoxTargetName.Location = new System.Drawing.Point(128, 20);
			this.textBoxTargetName.Name = "textBoxTargetName";
			this.textBoxTargetName.Size = new System.Drawing.Size(240, 19);
			this.textBoxTargetName.TabIndex = 1;
			// 
			// labelTargetAddress
			// 
			this.labelTargetAddress.Location = new System.Drawing.Point(8, 46);
			this.labelTargetAddress.Name = "labelTargetAddress";
			this.labelTargetAddress.Size = new System.Drawing.Size(112, 20);
			this.labelTargetAddress.TabIndex = 2;
			this.labelTargetAddress.Text = "メールアドレス";
			this.labelTargetAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxTargetAddress
			// 
			this.textBoxTargetAddress.Location = new System.Drawing.Point(128, 46);
			this.textBoxTargetAddress.Name = "textBoxTargetAddress";
			this.textBoxTargetAddress.Size = new System.Drawing.Size(240, 19);
			this.textBoxTargetAddress.TabIndex = 3;
			// 
			// labelMobileAddress
			// 
			this.labelMobileAddress.Location = new System.Drawing.Point(8, 72);
			this.labelMobileAddress.Name = "labelMobileAddress";
			this.labelMobileAddress.Size = new System.Drawing.Size(112, 20);
			this.labelMobileAddress.TabIndex = 4;
			this.labelMobileAddress.Text = "携帯メールアドレス";
			this.labelMobileAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxMobileAddress
			// 
			this.textBoxMobileAddress.Location = new System.Drawing.Point(128, 72);
			this.textBoxMobileAddress.Name = "textBoxMobileAddress";
			this.textBoxMobileAddress.Size = new System.Drawing.Size(240, 19);
			this.textBoxMobileAddress.TabIndex = 5;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox1.Location = new System.Drawing.Point(128, 104);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(50, 50);
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// buttonIcon
			// 
			this.buttonIcon.Location = new System.Drawing.Point(192, 118);
			this.buttonIcon.Name = "buttonIcon";
			this.buttonIcon.Size = new System.Drawing.Size(120, 24);
			this.buttonIcon.TabIndex = 7;
			this.buttonIcon.Text = "顔アイコンを作成";
			this.buttonIcon.Click += new System.EventHandler(this.buttonIcon_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(224, 296);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(312, 296);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// ConfigForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(400, 328);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.buttonCancel,
																		  this.buttonOK,
																		  this.groupBoxTarget,
																		  this.groupBoxUser});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigForm";
			this.Text = "設定";
			this.groupBoxUser.ResumeLayout(false);
			this.groupBoxTarget.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonIcon_Click(object sender, System.EventArgs e)
		{
			// 今の顔があればそれを元に作り直す
			IconForm iconForm;
			// After a successful IconForm run the box holds faceIcon's bitmap, so a second edit
			// starts from the face just made.
			if(pictureBox1.Image!=null)
				iconForm=new IconForm(pictureBox1.Image);
			else
				iconForm=new IconForm();

			// アイコン作成を切り抜きの前に押した時はFaceIconがnullのまま
			if(iconForm.ShowDialog()==DialogResult.OK && iconForm.FaceIcon!=null){
				faceIcon=iconForm.FaceIcon;
				pictureBox1.Image=faceIcon.ToBitmap();
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// 相手の名前はショートカットと顔アイコンのファイル名になる
			if(textBoxTargetName.Text==""){
				MessageBox.Show("相手の名前を入力してください");
				return;
			}

			userProfile.Name=textBoxUserName.Text;
			userProfile.Address=textBoxUserAddress.Text;
			userProfile.SmtpHost=textBoxSmtpHost.Text;
			targetProfile.Name=textBoxTargetName.Text;
			targetProfile.Address=textBoxTargetAddress.Text;
			targetProfile.MobileAddress=textBoxMobileAddress.Text;

			if(faceIcon!=null){
				// 透明な部分は黒で塗る．UtilBitmapは黒を透明色として書き出す
				Bitmap bitmap=new Bitmap(faceIcon.Width,faceIcon.Height);
				// The background is cleared to black before drawing, so every pixel the icon
				// leaves transparent comes out black in the bitmap.
				Graphics g=Graphics.FromImage(bitmap);
				g.Clear(Color.Black);
				g.DrawIcon(faceIcon,0,0);
				g.Dispose();

				// FaceIcon.CreateTargetProfileが探すファイル．UtilBitmapはBitmap.Saveで書くので，
				// 区切りはこの環境のものにする
				string iconPath=System.IO.Path.Combine(config.IconDirectory,targetProfile.Name+".ico");
				new UtilBitmap(iconPath,bitmap).CreateBitmapIcon();
				targetProfile.IconPath=iconPath;
			}

			// Both saves come after IconPath is updated, so the saved target profile already names
			// the new icon file.
			userProfile.Save(config);
			targetProfile.Save(config);

			this.DialogResult=DialogResult.OK;
			this.Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// The Cancel button also carries DialogResult.Cancel, so a modal caller sees Cancel.
			this.Close();
		}
	}
}
