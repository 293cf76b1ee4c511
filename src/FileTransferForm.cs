/*
 * Shows the recipient's icon and name, counts down five seconds on a background thread, then
 * emails the given files as attachments over SMTP, appends a log line and exits the application.
 * The constructor only creates the thread, and the Load handler starts it. The canceled and
 * finished flags are shared between the form's thread and the sending thread, and the countdown
 * polls them. The add-message link aborts that thread and sends from the form's thread with text
 * from a MessageAdditionForm.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Web;
using System.Web.Mail;
using System.Globalization;

namespace FaceIcon
{
	public class FileTransferForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.LinkLabel AddMessageLabel;
		private System.Windows.Forms.LinkLabel CancelLabel;
	private string[] inputFilenames;
	private TargetProfile targetProfile;
	private UserProfile userProfile;
	private Config config;
	/// <summary>
	/// Milliseconds to pause before exiting, so the final label text is briefly visible.
	/// </summary>
	private int sleepTime=100;
	/// <summary>
	/// Set by the cancel link or by a failed icon load; read by Load and by the countdown thread.
	/// </summary>
	private bool canceled=false;
	private bool finished=false;
	private Thread mailSender;
	/// <summary>
	/// filenames needs at least one entry, because SendMail builds the subject from
	/// inputFilenames[0].
	/// </summary>
	public FileTransferForm(Config config, UserProfile userProfile, TargetProfile targetProfile, string[] filenames)
	{
	  InitializeComponent();
	  this.userProfile = userProfile;
	  this.targetProfile = targetProfile;
	  this.config = config;
	  this.inputFilenames = filenames;
	  this.mailSender = new Thread(new ThreadStart(this.SendMailAndExit));
	}

	/// <summary>
	/// 使用されているリソースに後処理を実行します。
	/// </summary>
	protected override void Dispose( bool disposing )
	{
	  if(disposing)
		{
		  if (components != null) 
			{
			  components.Dispose();
			}
		}
	  base.Dispose(disposing);
	}

	#region Windows フォーム デザイナで生成されたコード

	/// <summary>
	/// デザイナサポートに必要なメソッドです。コードエディタでこのメソッドの
	/// 内容を変更しないでください。
	/// </summary>
	private void InitializeComponent()
	{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FileTransferForm));
	  this.pictureBox1 = new System.Windows.Forms.PictureBox();
	  this.messageLabel = new System.Windows.Forms.Label();
	  this.AddMessageLabel = new System.Windows.Forms.LinkLabel();
	  this.CancelLabel = new System.Windows.Forms.LinkLabel();
	  this.SuspendLayout();
	  // 
	  // pictureBox1
	  // 
	  this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
	  this.pictureBox1.Location = new System.Drawing.Point(32, 8);
	  this.pictureBox1.Name = "pictureBox1";
	  this.pictureBox1.Size = new System.Drawing.Size(48, 48);
	  this.pictureBox1.TabIndex = 2;
	  this.pictureBox1.TabStop = false;
	  // 
	  // messageLabel
	  // 
	  this.messageLabel.Location = new System.Drawing.Point(0, 64);
	  this.messageLabel.Name = "messageLabel";
	  this.messageLabel.Size = new System.Drawing.Size(120, 16);
	  this.messageLabel.TabIndex = 4;
	  this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	  // 
	  // AddMessageLabel
	  // 
	  this.AddMessageLabel.Location = new System.Drawing.Point(16, 88);
	  this.AddMessageLabel.Name = "AddMessageLabel";
	  this.AddMessageLabel.Size = new System.Drawing.Size(96, 16);
	  this.AddMessageLabel.TabIndex = 5;
	  this.AddMessageLabel.TabStop = true;
	  this.AddMessageLabel.Text = "メッセージを添える";
	  this.AddMessageLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AddMessageLabel_LinkClicked);
	  // 
	  // CancelLabel
	  // 
	  this.CancelLabel.Location = new System.Drawing.Point(15, 104);
	  this.CancelLabel.Name = "CancelLabel";
	  this.CancelLabel.Size = new System.Drawing.Size(96, 16);
	  this.CancelLabel.TabIndex = 6;
	  this.CancelLabel.TabStop = true;
	  this.CancelLabel.Text = "キャンセル";
	  this.CancelLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CancelLabel_LinkClicked);
	  // 
	  // FileTransferForm
	  // 
	  this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
	  this.BackColor = System.Drawing.Color.White;
	  this.ClientSize = new System.Drawing.Size(118, 123);
	  this.Controls.AddRange(new System.Windows.Forms.Control[] {
									  this.CancelLabel,
									  this.AddMessageLabel,
									  this.messageLabel,
									  this.pictureBox1});
	  this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
	  this.MaximizeBox = false;
	  this.MinimizeBox = false;
	  this.Name = "FileTransferForm";
	  this.Text = "title";
	  this.Load += new System.EventHandler(this.FileTransferForm_Load);
	  this.ResumeLayout(false);

	}
		#endregion

	private void FileTransferForm_Load(object sender, System.EventArgs e)
	{
	  if(targetProfile.IconPath != null)
		{
		  LoadFaceIcon();
		}
	  this.Text = targetProfile.Name;
	  // If LoadFaceIcon failed, it has already set canceled and requested exit, so the send never
	  // starts.
	  if(!canceled)
		mailSender.Start();
	}
	void LoadFaceIcon()
	{
	  try
		{
		  // A missing icon file is skipped without error, and the designer's default picture
		  // stays.
		  if (File.Exists(this.targetProfile.IconPath))
			{
			  Util.LoadImage(pictureBox1, targetProfile.IconPath);
			  Util.LoadIcon(this, targetProfile.IconPath);
			}
		}
	  catch (Exception e)
		{
		  //画像ファイルの読み込みに失敗した
		  MessageBox.Show("アイコンファイルの読み込みに失敗しました\n"+e.Message);
		  canceled=true;
		  Application.Exit();
		}
	}
	/// <summary>
	/// Throws on any send failure, and DoLogging runs only after a successful send.
	/// </summary>
	private void SendMail(string bodyMessage)
	{
	  MailMessage msg = new MailMessage();
	  msg.From = userProfile.Address;
	  msg.To = targetProfile.Address;
	  // For example, "C:\docs\a.txt" gives "FaceIcon: a.txt", and " など" is appended when more
	  // files follow.
	  msg.Subject = "FaceIcon: " + (new FileInfo(inputFilenames[0])).Name;
	  if(inputFilenames.Length >1)
		{
		  //2個以上の引数が指定されている
		  msg.Subject+=" など";
		}
		  //attach files
	  foreach(string file in inputFilenames)
		{
		  msg.Attachments.Add(new MailAttachment(file));
		}
	  //set message body
	  msg.Body = bodyMessage;
	  // SmtpServer is a static setting, so it is assigned immediately before each send.
	  SmtpMail.SmtpServer = userProfile.SmtpHost;
	  //send mail
	  SmtpMail.Send(msg);
	  //add a logging
	  DoLogging();
	}
	/// <summary>
	/// Runs on the mailSender thread started from FileTransferForm_Load; the label and
	/// Application.Exit are passed to the form's own thread. Any path ends by calling
	/// Application.Exit.
	/// </summary>
	private void SendMailAndExit()//threaded method
	{
	  // The flags are checked after each one-second sleep, so a cancel is noticed within a second.
	  // The loop returns without calling Exit because the cancel path has already called it.
	  for(int i=0 ; i<5 ; i++)
		{
		  // For example, i=0 shows "5秒" and i=4 shows "1秒".
		  string count="送信まであと"+(5-i)+"秒";
		  OnFormThread(delegate{messageLabel.Text=count;});
		  Thread.Sleep(1000);
		  if(canceled || finished)
			return;
		}
	  OnFormThread(delegate{messageLabel.Text="メールを送信中です";});
	  try
		{
		  String bodyMessage = this.userProfile.Name + "さんから添付ファイルです。";
		  this.SendMail(bodyMessage);
		}
	  catch (Exception e)
		{
		  MessageBox.Show("送信に失敗しました．SMTPサーバーの設定などを確認してください．\n"+e.Message);
		  // Exit is only requested here, so return keeps the completed text from showing.
		  OnFormThread(new MethodInvoker(Application.Exit));
		  return;
		}
	  OnFormThread(delegate{messageLabel.Text="送信が完了しました";});
	  Thread.Sleep(sleepTime);
	  OnFormThread(new MethodInvoker(Application.Exit));
	}
	/// <summary>
	/// Runs action on the form's own thread, after what was passed there before it. Before the
	/// window is shown, or once its close button has closed it (the send still goes on), there is
	/// no window to pass it to, and it runs here.
	/// </summary>
	private void OnFormThread(MethodInvoker action)
	{
	  if(IsHandleCreated)
		BeginInvoke(action);
	  else
		action();
	}
	private void DoNothing()
	{
	    messageLabel.Text="設定中です";
	    Thread.Sleep(sleepTime);
	  Application.Exit();
	}
	private string GetDateString()
	{
	  // The invariant "s" pattern yields local time as yyyy-MM-ddTHH:mm:ss, independent of the
	  // user's culture.
	  return DateTime.Now.ToString(@"s", DateTimeFormatInfo.InvariantInfo);
	}
	private void DoLogging()
	{
	  // Produces "<time>: sender -> recipient: file1 file2", with the paths separated by spaces.
	  string log = GetDateString()+": "+
						   this.userProfile.Address+" -> "+
						   this.targetProfile.Address+": "+
						   String.Join(" ",this.inputFilenames);
	  // true opens the file in append mode, and the file is created if it does not exist.
	  StreamWriter stream = new StreamWriter(config.LogPath, true);
	  stream.WriteLine(log);
	  stream.Close();
	}

	private void CancelLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
	  this.canceled = true;
	  Application.Exit();
	}

	private void AddMessageLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
	  // Stops the countdown thread so it cannot send at the same time as this path.
	  mailSender.Abort();
	  messageLabel.Text="メッセージを添えます";
	  this.Hide();
	  MessageAdditionForm form = new MessageAdditionForm(config, userProfile, targetProfile);
	  form.ShowDialog();
	  // Only OK sends. Any other result falls through to exit without sending.
	  if(form.DialogResult == DialogResult.OK)
		{
		  try
			{
			  this.SendMail(form.Message);
			}
		  catch (Exception ex)
			{
			  MessageBox.Show("送信に失敗しました．SMTPサーバーの設定などを確認してください．\n"+ex.Message);
			  Application.Exit();
			}
		}
	  finished=true;
	  Application.Exit();
	}
  }
}
