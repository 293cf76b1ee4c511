/*
 * A form for sending a short mail to one target. The target's mobile address, then its regular
 * address, are offered in comboBox1, and the selected one is kept in toAddress. 送信 builds a
 * MailMessage from the user profile and the text. It then shows SendingForm and sends through
 * SmtpMail only if that dialog returns OK. Every press of 送信 ends the application afterwards.
 * 設定の変更 opens ConfigForm on the same profile objects, then rebuilds the address list and refreshes
 * the label and icon.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.Mail;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace FaceIcon
{
	/// <summary>
	/// MessagingForm の概要説明です。
	/// </summary>
	public class MessagingForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel CancelLabel;

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		string toAddress;
		UserProfile userProfile;
		TargetProfile targetProfile;
		Config config;
		
		public MessagingForm(Config config,UserProfile userProfile,TargetProfile targetProfile)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			this.config=config;
			this.userProfile=userProfile;
			this.targetProfile=targetProfile;
			// The mobile address is added first, so index 0 selects it whenever it exists.
			if(!String.IsNullOrEmpty(targetProfile.MobileAddress))
				comboBox1.Items.Add(targetProfile.MobileAddress);
			if(targetProfile.Address!="")
				comboBox1.Items.Add(targetProfile.Address);

			// With no address listed, toAddress stays null and 送信 quits without sending.
			if(comboBox1.Items.Count>0){
				comboBox1.SelectedIndex=0;
				toAddress=(string)comboBox1.SelectedItem;
			}
			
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MessagingForm));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.CancelLabel = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(16, 48);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.TabIndex = 3;
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(312, 24);
			this.label1.TabIndex = 5;
			this.label1.Text = "○○○○さんにメッセージを送ります";
			// 
			// richTextBox1
			// 
			this.richTextBox1.Location = new System.Drawing.Point(72, 48);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(256, 48);
			this.richTextBox1.TabIndex = 7;
			this.richTextBox1.Text = "こんにちは";
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.Lavender;
			this.button1.ForeColor = System.Drawing.Color.MidnightBlue;
			this.button1.Location = new System.Drawing.Point(344, 48);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(48, 48);
			this.button1.TabIndex = 8;
			this.button1.Text = "送信";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point(272, 112);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(64, 16);
			this.linkLabel1.TabIndex = 9;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "設定の変更";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// comboBox1
			// 
			this.comboBox1.Location = new System.Drawing.Point(72, 104);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(184, 20);
			this.comboBox1.TabIndex = 10;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 24);
			this.label2.TabIndex = 11;
			this.label2.Text = "送信先";
			this.label2.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// CancelLabel
			// 
			this.CancelLabel.Location = new System.Drawing.Point(344, 112);
			this.CancelLabel.Name = "CancelLabel";
			this.CancelLabel.Size = new System.Drawing.Size(56, 16);
			this.CancelLabel.TabIndex = 12;
			this.CancelLabel.TabStop = true;
			this.CancelLabel.Text = "キャンセル";
			this.CancelLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CancelLabel_LinkClicked);
			// 
			// MessagingForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(406, 134);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.CancelLabel,
																		  this.label2,
																		  this.comboBox1,
																		  this.linkLabel1,
																		  this.button1,
																		  this.richTextBox1,
																		  this.label1,
																		  this.pictureBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessagingForm";
			this.Text = "メッセージ送信";
			this.Load += new System.EventHandler(this.MessagingForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void MessagingForm_Load(object sender, System.EventArgs e)
		{
			UpdateDisplay();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			MailMessage mailMessage=new MailMessage();
			mailMessage.From=userProfile.FullAddress;
			if(toAddress!=null){
				mailMessage.To=toAddress;
				// Text of 15 characters or fewer becomes the whole subject. For a 20-character
				// text, the subject is its first 15 characters plus "...".
				if(richTextBox1.Text.Length<=15){
					mailMessage.Subject=richTextBox1.Text;
				}else{
					mailMessage.Subject=richTextBox1.Text.Substring(0,15)+"...";
				}
				mailMessage.Body=richTextBox1.Text;
				// キャンセルされた時は送らずに終わる
				if(new SendingForm(config,userProfile,targetProfile).ShowDialog()==DialogResult.OK){
					try{
						// SmtpMail.SmtpServer is static, so it is set from the user profile just
						// before each send.
						SmtpMail.SmtpServer=userProfile.SmtpHost;
						SmtpMail.Send(mailMessage);
					}catch(Exception error){
						MessageBox.Show("送信に失敗しました．SMTPサーバーの設定などを確認してください．\n"+error.Message);
						Application.Exit();
					}
				}
			}

			// Reached on every path, including no address, a cancelled SendingForm, and a finished
			// send.
			Application.Exit();
		}
		void UpdateDisplay(){
			label1.Text=targetProfile.Name+"さんにメッセージを送ります";
			
			try{
				Util.LoadImage(pictureBox1,targetProfile.IconPath);
				Util.LoadIcon(this,targetProfile.IconPath);
			}catch{}
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The old name is captured before the dialog, so a rename can be detected afterwards
			// and the desktop shortcut under the old name removed.
			string name=targetProfile.Name;

			ConfigForm configForm=new ConfigForm(config,userProfile,targetProfile);
			configForm.ShowDialog();
			if(configForm.DialogResult==DialogResult.OK){
				// Rebuilds the list exactly as the constructor does, so edited addresses replace
				// the old entries.
				comboBox1.Items.Clear();
				if(!String.IsNullOrEmpty(targetProfile.MobileAddress))
					comboBox1.Items.Add(targetProfile.MobileAddress);
				if(targetProfile.Address!="")
					comboBox1.Items.Add(targetProfile.Address);

				if(comboBox1.Items.Count>0){
					comboBox1.SelectedIndex=0;
					toAddress=(string)comboBox1.SelectedItem;
				}
				
				if(name!=targetProfile.Name){
					System.IO.File.Delete(TargetProfile.ShortcutPath(name));
				}
			}
			// Runs whether or not the dialog was confirmed.
			UpdateDisplay();
		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			toAddress=(string)comboBox1.SelectedItem;
		}

		private void CancelLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Closing this form by cancel ends the whole application.
			Application.Exit();
		}
	}
}
