/*
 * NUnit tests cover three areas: Getopt option parsing, UserProfile saving and loading under a
 * program directory, and the desktop shortcut that TargetProfile.Save writes. The shortcut is read
 * back through the lnkinfo tool. Each test that touches files works in a fresh temporary directory
 * from TestUtil.
 */
using System;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace FaceIcon.Tests
{
	[TestFixture]
	public class StartTest
	{
		[Test]
		public void OptionsAndTheFileNamesThatRemain()
		{
			// Each listed letter takes the argument after it as its value, and the trailing file
			// names are left over.
			Getopt g = new Getopt("nadm", new string[] { "-n", "Bob", "-a", "bob@example.com", "-d", "/opt/face", "a.txt", "b.txt" });

			Assert.AreEqual("Bob", g.Get('n'));
			Assert.AreEqual("bob@example.com", g.Get('a'));
			Assert.AreEqual("/opt/face", g.Get('d'));
			// An option that never appears yields null rather than an empty string.
			Assert.IsNull(g.Get('m'));
			Assert.AreEqual(new string[] { "a.txt", "b.txt" }, g.Remains());
		}

		[Test]
		public void AnUnknownOptionEndsTheOptions()
		{
			// "-x" is not among the letters, so parsing stops there; "-a" after it is never read
			// and stays in the remainder along with "-x" and its value.
			Getopt g = new Getopt("nadm", new string[] { "-n", "Bob", "-x", "1", "-a", "bob@example.com" });

			Assert.AreEqual("Bob", g.Get('n'));
			Assert.IsNull(g.Get('a'));
			Assert.AreEqual(new string[] { "-x", "1", "-a", "bob@example.com" }, g.Remains());
		}

		[Test]
		public void TheOwnProfileIsSavedAndLoadedBackUnderTheProgramDirectory()
		{
			Config config = new Config();
			config.ProgramDirectory = TestUtil.NewDirectory();
			UserProfile saved = new UserProfile();
			saved.Name = "Alice";
			saved.Address = "alice@example.com";
			saved.SmtpHost = "127.0.0.1";
			saved.Save(config);

			UserProfile loaded = new UserProfile();
			loaded.Load(config);

			// The file holds one field per line, in the order name, address, SMTP host.
			Assert.AreEqual(new string[] { "Alice", "alice@example.com", "127.0.0.1" },
			                File.ReadAllLines(Path.Combine(config.ProgramDirectory, "UserProfile.txt")));
			Assert.AreEqual("Alice", loaded.Name);
			Assert.AreEqual("alice@example.com", loaded.Address);
			Assert.AreEqual("127.0.0.1", loaded.SmtpHost);
		}

		[Test]
		public void TheContactsShortcutStartsTheProgramWithItsOptions()
		{
			Config config = new Config();
			config.ProgramDirectory = TestUtil.NewDirectory();
			TargetProfile target = new TargetProfile();
			// The GUID suffix, 32 hex digits with no hyphens, keeps the shortcut name from
			// clashing with files already on the desktop.
			target.Name = "ShortcutTest" + Guid.NewGuid().ToString("N");
			target.Address = "bob@example.com";
			target.MobileAddress = "bob@mobile.example.com";
			target.IconPath = Path.Combine(config.ProgramDirectory, "Bob.ico");
			string shortcut = Path.Combine(TestUtil.Desktop(), target.Name + ".lnk");

			try {
				target.Save(config);
				string info = TestUtil.LnkInfo(shortcut);

				// Each expected line copies lnkinfo's output format, with tab-aligned labels and a
				// "\n" ending.
				StringAssert.Contains("Relative path\t\t\t: " + config.ProgramPath + "\n", info);
				// Every value is quoted, and the program directory follows the -d option.
				StringAssert.Contains("Command line arguments\t\t: -n \"" + target.Name + "\" -a \"bob@example.com\" -m \"bob@mobile.example.com\" -d \"" + config.ProgramDirectory + "\"\n", info);
				StringAssert.Contains("Icon location\t\t\t: " + target.IconPath + "\n", info);
				// The shortcut sets no working directory.
				StringAssert.Contains("Working directory\t\t: \n", info);
				StringAssert.Contains("Description\t\t\t: " + target.Name + "の顔アイコンです\n", info);
			} finally {
				// The shortcut lies outside the temporary directory, so it is deleted even when an
				// assertion fails.
				File.Delete(shortcut);
			}
		}
	}
}
