using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace FaceIcon.Tests
{
	// Reaches the forms' designer fields and event handlers, which are private, as the
	// program's own events would.
	static class TestUtil
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static object Field(object o, string name)
		{
			return o.GetType().GetField(name, Flags).GetValue(o);
		}

		public static object Property(object o, string name)
		{
			return o.GetType().GetProperty(name, Flags).GetValue(o, null);
		}

		public static object Call(object o, string name, params object[] args)
		{
			Type[] types = Array.ConvertAll(args, a => a.GetType());
			return o.GetType().GetMethod(name, Flags, null, types, null).Invoke(o, args);
		}

		public static void Click(Form form, string handler)
		{
			Call(form, handler, form, EventArgs.Empty);
		}

		public static void SetText(Form form, string control, string text)
		{
			((Control)Field(form, control)).Text = text;
		}

		public static string NewDirectory()
		{
			string dir = Path.Combine(Path.GetTempPath(), "faceicon-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		// The desktop folder the shortcuts go to.
		public static string Desktop()
		{
			string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			Directory.CreateDirectory(desktop);
			return desktop;
		}

		// What Debian's lnkinfo reads from a shortcut file.
		public static string LnkInfo(string path)
		{
			ProcessStartInfo start = new ProcessStartInfo("lnkinfo", "\"" + path + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.StandardOutputEncoding = System.Text.Encoding.UTF8;
			using (Process process = Process.Start(start)) {
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		// A picture whose left half is red and right half green.
		public static string SavePicture(string dir, int width, int height)
		{
			string path = Path.Combine(dir, "picture.png");
			using (Bitmap bmp = new Bitmap(width, height)) {
				using (Graphics g = Graphics.FromImage(bmp)) {
					g.Clear(Color.Red);
					g.FillRectangle(Brushes.Lime, width / 2, 0, width - width / 2, height);
				}
				bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			}
			return path;
		}

		// The picture file dropped on the editor's picture box.
		public static void DropFile(IconForm form, string path)
		{
			DataObject data = new DataObject(DataFormats.FileDrop, new string[] { path });
			Call(form, "pictureBox1_DragDrop", form, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
		}

		// Opens the picture and crops the selection at a tenth to four tenths of the picture,
		// moved right by half the picture: a crop of the green half.
		public static void CropGreen(IconForm form, string picture)
		{
			DropFile(form, picture);
			int w = PictureWidth(form);
			Drag(form, MouseButtons.Left, new Point(w / 10, w / 10), new Point(w * 4 / 10, w * 4 / 10));
			Drag(form, MouseButtons.Left, new Point(w / 4, w / 4), new Point(w / 4 + w / 2, w / 4));
			Click(form, "buttonCut_Click");
		}

		// Runs the action on the first open form of type T, once the modal loop that opens it runs.
		public static void WhenOpen<T>(Action<T> action) where T : Form
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate {
				foreach (Form open in Application.OpenForms) {
					if (open is T) {
						timer.Stop();
						action((T)open);
						return;
					}
				}
			};
			timer.Start();
		}

		// Where the picture box shows its picture: CenterImage centres it in the box.
		public static Point PictureAt(IconForm form)
		{
			PictureBox box = (PictureBox)Field(form, "pictureBox1");
			return new Point((box.ClientSize.Width - box.Image.Width) / 2, (box.ClientSize.Height - box.Image.Height) / 2);
		}

		public static int PictureWidth(IconForm form)
		{
			return ((PictureBox)Field(form, "pictureBox1")).ClientSize.Width;
		}

		public static void Drag(IconForm form, MouseButtons button, Point from, Point to)
		{
			Call(form, "pictureBox1_MouseDown", form, new MouseEventArgs(button, 1, from.X, from.Y, 0));
			Call(form, "pictureBox1_MouseMove", form, new MouseEventArgs(button, 0, (from.X + to.X) / 2, (from.Y + to.Y) / 2, 0));
			Call(form, "pictureBox1_MouseMove", form, new MouseEventArgs(button, 0, to.X, to.Y, 0));
			Call(form, "pictureBox1_MouseUp", form, new MouseEventArgs(button, 1, to.X, to.Y, 0));
		}

		// The point at the middle of icon cell (x, y) once the crop is shown.
		public static Point Cell(IconForm form, int x, int y)
		{
			float rate = (float)Field(form, "resizeClipRate");
			return new Point((int)((x + 0.5f) * rate), (int)((y + 0.5f) * rate));
		}

		// A pen stroke over icon cells (x0, y) to (x1, y).
		public static void Stroke(IconForm form, MouseButtons button, int x0, int x1, int y)
		{
			Drag(form, button, Cell(form, x0, y), Cell(form, x1, y));
		}

		public static bool Filled(IconForm form, int x, int y)
		{
			return ((bool[,])Field(form, "filledPixels"))[x, y];
		}
	}
}
