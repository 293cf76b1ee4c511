using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace FaceIcon.Tests
{
	[TestFixture]
	public class SendingTest
	{
		Config config;
		UserProfile user;
		TargetProfile target;
		SmtpReceiver receiver;

		[SetUp]
		public void StartReceiver()
		{
			config = new Config();
			config.ProgramDirectory = TestUtil.NewDirectory();
			user = new UserProfile();
			user.Name = "Alice";
			user.Address = "alice@example.com";
			user.SmtpHost = "127.0.0.1";
			target = new TargetProfile();
			target.Name = "Bob";
			target.Address = "bob@example.com";
			target.MobileAddress = "bob@mobile.example.com";
			receiver = new SmtpReceiver();
		}

		[TearDown]
		public void StopReceiver()
		{
			receiver.Dispose();
			// One test turns this global check on; resetting it here keeps it from reaching later
			// tests.
			Control.CheckForIllegalCrossThreadCalls = false;
		}

		[Test, Timeout(30000)]
		public void TheMessageWindowSendsTheNoteToTheMobileAddress()
		{
			// The sending window's worker must leave its controls to the window's own thread.
			Control.CheckForIllegalCrossThreadCalls = true;
			MessagingForm form = new MessagingForm(config, user, target);
			TestUtil.SetText(form, "richTextBox1", "See you at the station at ten");
			bool sending = false;
			// The flag records that the sending window opened at all.
			TestUtil.WhenOpen<SendingForm>(delegate { sending = true; });

			TestUtil.Click(form, "button1_Click");

			Assert.IsTrue(sending, "the sending window shows");
			Assert.AreEqual(1, receiver.Messages.Count);
			string mail = receiver.Messages[0];
			StringAssert.Contains("To: <bob@mobile.example.com>\n", mail);
			StringAssert.Contains("From: \"Alice\" <alice@example.com>\n", mail);
			// The expected subject is the note's first 14 characters, "See you at the", followed
			// by " ...".
			Assert.AreEqual("See you at the ...", SmtpReceiver.Subject(mail));
			StringAssert.Contains("\nSee you at the station at ten\n", mail);
		}

		[Test, Timeout(30000)]
		public void CancelInTheSendingWindowSendsNothing()
		{
			MessagingForm form = new MessagingForm(config, user, target);
			TestUtil.WhenOpen<SendingForm>(delegate(SendingForm sending) {
				// Cancelling from the link before the send must leave the receiver empty.
				TestUtil.Call(sending, "cancelLabel_LinkClicked", sending, new LinkLabelLinkClickedEventArgs(null));
			});

			TestUtil.Click(form, "button1_Click");

			Assert.AreEqual(0, receiver.Messages.Count);
		}

		[Test, Timeout(30000)]
		public void TheSendingWindowsCloseButtonCancelsOnceItsProgressHasStopped()
		{
			MessagingForm form = new MessagingForm(config, user, target);
			Thread progress = null;
			bool waited = false;
			TestUtil.WhenOpen<SendingForm>(delegate(SendingForm sending) {
				// The reporter thread is read before Close so the test can check afterwards that
				// it ended.
				progress = (Thread)TestUtil.Field(sending, "reporter");
				sending.Close();
				// Visible read right after Close shows whether the window stayed open to wait for
				// its progress thread.
				waited = sending.Visible;
			});

			TestUtil.Click(form, "button1_Click");

			Assert.IsTrue(waited, "the window waits for its progress");
			Assert.IsFalse(progress.IsAlive);
			Assert.AreEqual(0, receiver.Messages.Count);
		}

		[Test]
		public void StartedWithoutMobileAddressTheWindowSendsToTheAddress()
		{
			// With no mobile address, the recipient list must hold only the plain address, which
			// also becomes the chosen one.
			target.MobileAddress = null;
			MessagingForm form = new MessagingForm(config, user, target);

			ComboBox to = (ComboBox)TestUtil.Field(form, "comboBox1");
			Assert.AreEqual(new object[] { "bob@example.com" }, new System.Collections.ArrayList(to.Items).ToArray());
			Assert.AreEqual("bob@example.com", TestUtil.Field(form, "toAddress"));
		}

		string[] TwoFiles()
		{
			string a = Path.Combine(config.ProgramDirectory, "a.txt");
			string b = Path.Combine(config.ProgramDirectory, "b.txt");
			File.WriteAllText(a, "first file");
			File.WriteAllText(b, "second file");
			return new string[] { a, b };
		}

		[Test, Timeout(30000)]
		public void TheFilesGoOutAsAttachmentsAfterTheCountdownAndAreLogged()
		{
			string[] files = TwoFiles();
			FileTransferForm form = new FileTransferForm(config, user, target, files);

			// The Load handler is called directly instead of showing the window, and Join waits
			// for the send thread before the checks.
			TestUtil.Click(form, "FileTransferForm_Load");
			((Thread)TestUtil.Field(form, "mailSender")).Join();

			Assert.AreEqual(1, receiver.Messages.Count);
			string mail = receiver.Messages[0];
			StringAssert.Contains("To: <bob@example.com>\n", mail);
			// The subject names the first file followed by など, even though two files are attached.
			Assert.AreEqual("FaceIcon: a.txt など", SmtpReceiver.Subject(mail));
			StringAssert.Contains("\nAliceさんから添付ファイルです。\n", mail);
			// Each file goes out as Base64; for example "first file" encodes to Zmlyc3QgZmlsZQ==.
			StringAssert.Contains("filename=\"a.txt\"\nContent-Transfer-Encoding: Base64\n\nZmlyc3QgZmlsZQ==\n", mail);
			StringAssert.Contains("filename=\"b.txt\"\nContent-Transfer-Encoding: Base64\n\nc2Vjb25kIGZpbGU=\n", mail);
			string[] log = File.ReadAllLines(Path.Combine(config.ProgramDirectory, "FaceIcon.log"));
			Assert.AreEqual(1, log.Length);
			// Exactly one log line is written, ending with sender, recipient and the file paths
			// joined by spaces.
			StringAssert.EndsWith(": alice@example.com -> bob@example.com: " + files[0] + " " + files[1], log[0]);
			Assert.AreEqual("送信が完了しました", ((Label)TestUtil.Field(form, "messageLabel")).Text);
		}

		// Shows the window as the program does, and returns once the send has ended it.
		int RunCountingTextsFromOtherThreads(FileTransferForm form)
		{
			// Any TextChanged on the label from another thread counts as a write from the wrong
			// thread.
			Thread formThread = Thread.CurrentThread;
			int elsewhere = 0;
			((Label)TestUtil.Field(form, "messageLabel")).TextChanged += delegate {
				if (Thread.CurrentThread != formThread)
					elsewhere++;
			};
			// Run blocks until the window closes, and Join then waits for the send to finish.
			Application.Run(form);
			((Thread)TestUtil.Field(form, "mailSender")).Join();
			return elsewhere;
		}

		[Test, Timeout(30000)]
		public void TheShownCountdownIsWrittenOnTheWindowsOwnThread()
		{
			FileTransferForm form = new FileTransferForm(config, user, target, TwoFiles());

			Assert.AreEqual(0, RunCountingTextsFromOtherThreads(form));
			Assert.AreEqual(1, receiver.Messages.Count);
		}

		[Test, Timeout(30000)]
		public void TheFilesStillGoOutWhenTheCloseButtonClosesTheWindow()
		{
			FileTransferForm form = new FileTransferForm(config, user, target, TwoFiles());
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			// The timer closes the window 1.5 seconds after it is shown, partway through the
			// countdown.
			timer.Interval = 1500;
			timer.Tick += delegate { timer.Stop(); form.Close(); };
			form.Shown += delegate { timer.Start(); };

			RunCountingTextsFromOtherThreads(form);

			// Closing the window early must not stop the mail from going out.
			Assert.AreEqual(1, receiver.Messages.Count);
		}

		[Test, Timeout(30000)]
		public void AnAddedNoteGoesOutInsteadOfTheAutomaticOne()
		{
			FileTransferForm form = new FileTransferForm(config, user, target, TwoFiles());
			TestUtil.WhenOpen<MessageAdditionForm>(delegate(MessageAdditionForm note) {
				TestUtil.SetText(note, "messageTextBox", "Photos from Sunday");
				((Button)TestUtil.Field(note, "submitButton")).PerformClick();
			});

			TestUtil.Click(form, "FileTransferForm_Load");
			// The link opens MessageAdditionForm, whose handler above fills in the note and
			// submits it.
			TestUtil.Call(form, "AddMessageLabel_LinkClicked", form, new LinkLabelLinkClickedEventArgs(null));
			((Thread)TestUtil.Field(form, "mailSender")).Join();

			Assert.AreEqual(1, receiver.Messages.Count);
			StringAssert.Contains("\nPhotos from Sunday\n", receiver.Messages[0]);
			StringAssert.DoesNotContain("添付ファイルです", receiver.Messages[0]);
		}

		[Test, Timeout(30000)]
		public void AFailedSendNeitherLogsNorReportsCompletion()
		{
			// The receiver is set to refuse, so the send fails.
			receiver.Refuse = true;
			FileTransferForm form = new FileTransferForm(config, user, target, TwoFiles());
			bool reported = false;
			TestUtil.WhenOpen<Form>(delegate(Form message) {
				reported = message.GetType().Name.Contains("MessageBox");
				message.Close();
			});

			// Called directly, so the send runs on this thread and the message box handler above
			// sees the failure report.
			TestUtil.Call(form, "SendMailAndExit");

			Assert.IsTrue(reported, "the failure is shown");
			// The label must still read as sending: completion is never reported, and the log file
			// is never created.
			Assert.AreEqual("メールを送信中です", ((Label)TestUtil.Field(form, "messageLabel")).Text);
			Assert.IsFalse(File.Exists(Path.Combine(config.ProgramDirectory, "FaceIcon.log")));
		}
	}
}
