/*
 * A small dialog that shows the target's name and face icon, with an editable message that starts
 * as "ファイルを送ります". The constructor stores the config and the two profiles, and Load puts them on
 * screen. Callers read Message after ShowDialog returns. Because submitButton's DialogResult is
 * OK, ShowDialog returns OK when it closes the form. キャンセル closes the form without setting a
 * result, so ShowDialog then returns Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FaceIcon
{
	/// <summary>
	/// MessageAdditionForm の概要説明です。
	/// </summary>
	public class MessageAdditionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.LinkLabel cancelLabel;
		private System.Windows.Forms.Button submitButton;
		private System.Windows.Forms.RichTextBox messageTextBox;
		Config config;
		UserProfile userProfile;
		TargetProfile targetProfile;
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MessageAdditionForm(Config config,UserProfile userProfile,TargetProfile targetProfile)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			this.config=config;
			this.userProfile=userProfile;
			this.targetProfile=targetProfile;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MessageAdditionForm));
			this.cancelLabel = new System.Windows.Forms.LinkLabel();
			this.submitButton = new System.Windows.Forms.Button();
			this.messageTextBox = new System.Windows.Forms.RichTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// cancelLabel
			// 
			this.cancelLabel.Location = new System.Drawing.Point(344, 104);
			this.cancelLabel.Name = "cancelLabel";
			this.cancelLabel.Size = new System.Drawing.Size(56, 16);
			this.cancelLabel.TabIndex = 17;
			this.cancelLabel.TabStop = true;
			this.cancelLabel.Text = "キャンセル";
			this.cancelLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CancelLabel_LinkClicked);
			// 
			// submitButton
			// 
			this.submitButton.BackColor = System.Drawing.Color.Lavender;
			this.submitButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.submitButton.ForeColor = System.Drawing.Color.MidnightBlue;
			this.submitButton.Location = new System.Drawing.Point(344, 48);
			this.submitButton.Name = "submitButton";
			this.submitButton.Size = new System.Drawing.Size(48, 48);
			this.submitButton.TabIndex = 16;
			this.submitButton.Text = "送信";
			this.submitButton.Click += new System.EventHandler(this.submitButton_Click);
			// 
			// messageTextBox
			// 
			this.messageTextBox.Location = new System.Drawing.Point(72, 48);
			this.messageTextBox.Name = "messageTextBox";
			this.messageTextBox.Size = new System.Drawing.Size(256, 48);
			this.messageTextBox.TabIndex = 15;
			this.messageTextBox.Text = "ファイルを送ります";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(312, 24);
			this.label1.TabIndex = 14;
			this.label1.Text = "○○○○さんにメッセージを添えます";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 48);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.TabIndex = 13;
			this.pictureBox1.TabStop = false;
			// 
			// MessageAdditionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(400, 125);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.cancelLabel,
																		  this.submitButton,
																		  this.messageTextBox,
																		  this.label1,
																		  this.pictureBox1});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageAdditionForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "MessageAdditionForm";
			this.Load += new System.EventHandler(this.MessageAdditionForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Cancel, like any close, ends the whole application: FileTransferForm, which opens this
		/// form, exits once it closes. Called from inside this dialog, Application.Exit left the
		/// program running under Mono (and from its Closing, came back there without end).
		/// </summary>
		private void CancelLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Close();
		}
		private void MessageAdditionForm_Load(object sender, System.EventArgs e)
		{
			label1.Text=targetProfile.Name+"さんにメッセージを添えます";
			
			// A missing or unreadable icon file is ignored, and the designer's default picture
			// stays.
			try{
				Util.LoadImage(pictureBox1,targetProfile.IconPath);
				Util.LoadIcon(this,targetProfile.IconPath);
			}catch{}
		}

		/// <summary>
		/// The button's DialogResult property has already set the form's result to OK when this
		/// runs.
		/// </summary>
		private void submitButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Still readable after the dialog closes, because a form shown with ShowDialog is hidden
		/// rather than disposed on Close.
		/// </summary>
		public string Message{
			get{
				return messageTextBox.Text;
			}
		}
	}
}
