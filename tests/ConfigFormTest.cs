/*
 * NUnit tests that drive ConfigForm and the icon writer through TestUtil, calling private handlers
 * by name instead of clicking them. SetUp gives every test a fresh program directory, so profiles
 * and icons from different tests never meet. Shortcuts land on the real desktop under a contact
 * name made unique by a GUID and are deleted in finally blocks. The tests check what OK leaves on
 * disk: the user profile's lines, the shortcut's arguments and icon location, and the alpha of
 * chosen icon pixels.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace FaceIcon.Tests
{
	[TestFixture]
	public class ConfigFormTest
	{
		Config config;

		[SetUp]
		public void MakeProgramDirectory()
		{
			config = new Config();
			// Each path Config derives, including IconDirectory and UserProfilePath, follows from
			// this directory.
			config.ProgramDirectory = TestUtil.NewDirectory();
		}

		void FillIn(ConfigForm form, string contact)
		{
			TestUtil.SetText(form, "textBoxUserName", "Alice");
			TestUtil.SetText(form, "textBoxUserAddress", "alice@example.com");
			TestUtil.SetText(form, "textBoxSmtpHost", "127.0.0.1");
			TestUtil.SetText(form, "textBoxTargetName", contact);
			TestUtil.SetText(form, "textBoxTargetAddress", "bob@example.com");
			TestUtil.SetText(form, "textBoxMobileAddress", "bob@mobile.example.com");
		}

		[Test]
		public void OkWritesTheProfileTheShortcutAndTheFaceIcon()
		{
			// The GUID keeps the shortcut name unique on the desktop, which is shared by every
			// run.
			string contact = "ConfigTest" + Guid.NewGuid().ToString("N");
			string shortcut = Path.Combine(TestUtil.Desktop(), contact + ".lnk");
			string picture = TestUtil.SavePicture(config.ProgramDirectory, 96, 96);
			ConfigForm form = new ConfigForm(config, null, null);
			FillIn(form, contact);
			// Registered before the click that opens IconForm modally; it crops the green picture,
			// paints cells 5 to 7 of row 5 and presses the form's OK.
			TestUtil.WhenOpen<IconForm>(delegate(IconForm iconForm) {
				TestUtil.CropGreen(iconForm, picture);
				TestUtil.Stroke(iconForm, MouseButtons.Left, 5, 7, 5);
				((Button)TestUtil.Field(iconForm, "buttonOK")).PerformClick();
			});

			try {
				TestUtil.Click(form, "buttonIcon_Click");
				// The icon step runs first so faceIcon is set when OK writes the icon file.
				TestUtil.Click(form, "buttonOK_Click");

				Assert.AreEqual(DialogResult.OK, form.DialogResult);
				// The profile file is expected to be exactly three lines: name, address and SMTP
				// host.
				Assert.AreEqual(new string[] { "Alice", "alice@example.com", "127.0.0.1" }, File.ReadAllLines(config.UserProfilePath));
				string iconPath = Path.Combine(config.ProgramDirectory, contact + ".ico");
				string info = TestUtil.LnkInfo(shortcut);
				StringAssert.Contains("-n \"" + contact + "\" -a \"bob@example.com\" -m \"bob@mobile.example.com\" -d \"" + config.ProgramDirectory + "\"", info);
				StringAssert.Contains("Icon location\t\t\t: " + iconPath + "\n", info);
				using (Icon icon = new Icon(iconPath)) {
					Bitmap face = icon.ToBitmap();
					Assert.AreEqual(new Size(48, 48), face.Size);
					// Cell 6 was painted and must be transparent; cell 8 was not, so it keeps the
					// opaque green of the crop.
					Assert.AreEqual(0, face.GetPixel(6, 5).A);
					Assert.AreEqual(255, face.GetPixel(8, 5).A);
					Assert.Greater(face.GetPixel(8, 5).G, 200);
				}
			} finally {
				File.Delete(shortcut);
			}
		}

		[Test]
		public void RenamingAContactMovesItsShortcutAndKeepsItsFace()
		{
			string old = "RenameTest" + Guid.NewGuid().ToString("N");
			string renamed = old + "New";
			UserProfile user = new UserProfile();
			TargetProfile target = new TargetProfile();
			target.Name = old;
			target.Address = "bob@example.com";
			// As FaceIcon.CreateTargetProfile finds the face that ConfigForm wrote.
			target.IconPath = config.IconDirectory + "\\" + old + ".ico";
			using (Bitmap face = new Bitmap(48, 48)) {
				using (Graphics g = Graphics.FromImage(face)) {
					g.Clear(Color.Black);
					g.FillRectangle(Brushes.Lime, 8, 8, 40, 40);
				}
				// The black background is the colour ConfigForm's comment says is written as
				// transparent, so only the lime square from 8 to 47 stays opaque.
				new UtilBitmap(Path.Combine(config.IconDirectory, old + ".ico"), face).CreateBitmapIcon();
			}
			target.Save(config);
			MessagingForm form = new MessagingForm(config, user, target);
			TestUtil.WhenOpen<ConfigForm>(delegate(ConfigForm settings) {
				FillIn(settings, renamed);
				TestUtil.Click(settings, "buttonOK_Click");
			});

			try {
				// The link opens ConfigForm, which the handler above fills with the new name and
				// confirms.
				TestUtil.Call(form, "linkLabel1_LinkClicked", form, new LinkLabelLinkClickedEventArgs(null));

				Assert.IsFalse(File.Exists(Path.Combine(TestUtil.Desktop(), old + ".lnk")));
				StringAssert.Contains("-n \"" + renamed + "\"", TestUtil.LnkInfo(Path.Combine(TestUtil.Desktop(), renamed + ".lnk")));
				// The old icon file must still exist after the rename, and the new one must match
				// it pixel for pixel.
				using (Icon oldIcon = new Icon(Path.Combine(config.ProgramDirectory, old + ".ico")))
				using (Icon icon = new Icon(Path.Combine(config.ProgramDirectory, renamed + ".ico"))) {
					Bitmap oldFace = oldIcon.ToBitmap(), face = icon.ToBitmap();
					// Pixel (4,4) lies outside the lime square, on black, so it must read
					// transparent.
					Assert.AreEqual(0, face.GetPixel(4, 4).A);
					for (int y = 0; y < 48; y++)
						for (int x = 0; x < 48; x++)
							Assert.AreEqual(oldFace.GetPixel(x, y), face.GetPixel(x, y));
				}
			} finally {
				File.Delete(Path.Combine(TestUtil.Desktop(), old + ".lnk"));
				File.Delete(Path.Combine(TestUtil.Desktop(), renamed + ".lnk"));
			}
		}

		[Test]
		public void AFaceWhoseWidthIsNoMultipleOfEightKeepsEachMaskRowToItself()
		{
			string path = Path.Combine(config.IconDirectory, "narrow.ico");
			// A width of 33 is one past a multiple of eight, so column 32 falls in a partly used
			// byte of each mask row; it must read transparent on the first and last rows, while
			// column 0 of row 1 stays opaque.
			using (Bitmap face = new Bitmap(33, 33)) {
				using (Graphics g = Graphics.FromImage(face)) {
					g.Clear(Color.Lime);
					g.FillRectangle(Brushes.Black, 32, 0, 1, 33);
				}
				new UtilBitmap(path, face).CreateBitmapIcon();
			}

			using (Icon icon = new Icon(path)) {
				Bitmap read = icon.ToBitmap();
				Assert.AreEqual(0, read.GetPixel(32, 0).A);
				Assert.AreEqual(0, read.GetPixel(32, 32).A);
				Assert.AreEqual(255, read.GetPixel(0, 1).A);
			}
		}

		[Test]
		public void AContactWithNoNameSavesNothing()
		{
			ConfigForm form = new ConfigForm(config, null, null);
			FillIn(form, "");
			bool refused = false;
			// Any form that opens is checked for a message box type name and closed, so the click
			// cannot block.
			TestUtil.WhenOpen<Form>(delegate(Form message) {
				refused = message.GetType().Name.Contains("MessageBox");
				message.Close();
			});

			TestUtil.Click(form, "buttonOK_Click");

			Assert.IsTrue(refused);
			Assert.AreNotEqual(DialogResult.OK, form.DialogResult);
			Assert.IsFalse(File.Exists(config.UserProfilePath));
			// An empty contact name would have made a shortcut named just .lnk.
			Assert.IsFalse(File.Exists(Path.Combine(TestUtil.Desktop(), ".lnk")));
		}
	}
}
