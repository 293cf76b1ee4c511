using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FaceIcon
{
	/// <summary>
	/// SendingForm の概要説明です。
	/// </summary>
	public class SendingForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ProgressBar progressBar;
		Config config;
		UserProfile userProfile;
		TargetProfile targetProfile;
		private System.Windows.Forms.LinkLabel cancelLabel;
		System.Threading.Thread reporter;
		bool canceled=false;
		bool finished=false;

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SendingForm(Config config,UserProfile userProfile,TargetProfile targetProfile)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			this.config=config;
			this.userProfile=userProfile;
			this.targetProfile=targetProfile;
			// A Thread can be started only once, so this one is started only from Load.
			this.reporter=new System.Threading.Thread(new System.Threading.ThreadStart(ReportProgress));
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SendingForm));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.cancelLabel = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.TabIndex = 14;
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(64, 8);
			this.label1.Name = "label1";
			this.label1.TabIndex = 15;
			this.label1.Text = "メールを送信中です";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(64, 24);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(96, 16);
			this.progressBar.Step = 1;
			this.progressBar.TabIndex = 16;
			// 
			// cancelLabel
			// 
			this.cancelLabel.Location = new System.Drawing.Point(104, 48);
			this.cancelLabel.Name = "cancelLabel";
			this.cancelLabel.Size = new System.Drawing.Size(56, 16);
			this.cancelLabel.TabIndex = 17;
			this.cancelLabel.TabStop = true;
			this.cancelLabel.Text = "キャンセル";
			this.cancelLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.cancelLabel_LinkClicked);
			// 
			// SendingForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(168, 69);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.cancelLabel,
																		  this.progressBar,
																		  this.label1,
																		  this.pictureBox1});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendingForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "SendingForm";
			this.Load += new System.EventHandler(this.SendingForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SendingForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private void SendingForm_Load(object sender, System.EventArgs e)
		{
			// If the image or icon fails to load, the default picture stays; the progress runs and
			// the form closes itself either way.
			try{
				Util.LoadImage(pictureBox1,targetProfile.IconPath);
				Util.LoadIcon(this,targetProfile.IconPath);
			}catch{}
			reporter.Start();
		}

		/// <summary>
		/// Runs on the worker thread. It makes 100 steps with at least 2 ms each, so at least 200
		/// ms pass before the form closes with DialogResult OK; a cancel stops it at the next step
		/// and closes the form with DialogResult Cancel. The progress bar and the form are only
		/// touched on the form's own thread: under Mono, painting from here while the form's
		/// thread paints too broke the form.
		/// </summary>
		void ReportProgress(){
			progressBar.Invoke(new MethodInvoker(delegate{
				progressBar.Visible=true;
				progressBar.Minimum=0;
				progressBar.Maximum=100;
				progressBar.Value=0;
				progressBar.Step=1;
			}));
			for(int i=0;i<100 && !canceled;++i){
				progressBar.Invoke(new MethodInvoker(progressBar.PerformStep));
				System.Threading.Thread.Sleep(2);
			}
			this.Invoke(new MethodInvoker(delegate{
				finished=true;
				this.DialogResult=canceled?DialogResult.Cancel:DialogResult.OK;
				this.Close();
			}));
		}

		/// <summary>
		/// The title bar's close works as キャンセル: the form stays until the worker closes it at
		/// its next step, so the worker never steps a form that is gone.
		/// </summary>
		private void SendingForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(!finished){
				canceled=true;
				e.Cancel=true;
			}
		}

		/// <summary>
		/// Cancel makes the worker close this form with DialogResult Cancel, so MessagingForm, which
		/// opens it, ends the application without sending.
		/// </summary>
		private void cancelLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			canceled=true;
		}
	}
}
