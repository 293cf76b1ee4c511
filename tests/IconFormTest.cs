using System;
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;

namespace FaceIcon.Tests
{
	[TestFixture]
	public class IconFormTest
	{
		string picture;

		[SetUp]
		public void MakePicture()
		{
			picture = TestUtil.SavePicture(TestUtil.NewDirectory(), 96, 96);
		}

		IconForm CropGreen()
		{
			IconForm form = new IconForm();
			TestUtil.CropGreen(form, picture);
			return form;
		}

		[Test]
		public void TheCropsPaintedCellsComeOutTransparent()
		{
			IconForm form = CropGreen();
			TestUtil.Stroke(form, MouseButtons.Left, 5, 7, 5);
			TestUtil.Click(form, "buttonToolUndo_Click");
			Assert.IsFalse(TestUtil.Filled(form, 6, 5));
			TestUtil.Click(form, "buttonToolRedo_Click");
			TestUtil.Click(form, "buttonOK_Click");

			Bitmap icon = form.FaceIcon.ToBitmap();
			Assert.AreEqual(new Size(48, 48), icon.Size);
			for (int x = 5; x < 8; x++)
				Assert.AreEqual(0, icon.GetPixel(x, 5).A, "painted cell " + x);
			Color kept = icon.GetPixel(8, 5);
			Assert.AreEqual(255, kept.A);
			Assert.Greater(kept.G, 200);
			Assert.Less(kept.R, 50);
		}

		[Test]
		public void TheSelectionIsKeptInsideThePicture()
		{
			IconForm form = new IconForm();
			TestUtil.DropFile(form, TestUtil.SavePicture(TestUtil.NewDirectory(), 200, 100));
			int w = TestUtil.PictureWidth(form);
			Bitmap shown = (Bitmap)TestUtil.Field(form, "resizeBmp");
			Point offset = (Point)TestUtil.Field(form, "resizeBmpPoint");
			Assert.Greater(offset.Y, 0, "a wide picture leaves a band above it");

			TestUtil.Drag(form, MouseButtons.Left, new Point(w / 2, 1), new Point(w + 40, w + 40));

			object selection = TestUtil.Field(form, "selectRegion");
			Assert.AreEqual(new Point(w / 2 - offset.X, 0), TestUtil.Property(selection, "Start"));
			Assert.AreEqual(new Point(shown.Width, shown.Height), TestUtil.Property(selection, "End"));
			TestUtil.Click(form, "buttonCut_Click");
			Assert.IsNotNull(TestUtil.Field(form, "clipBmp"));
		}

		[Test]
		public void TheRightButtonClearsAndItsUndoRefillsOnlyWhatItCleared()
		{
			IconForm form = CropGreen();
			TestUtil.Stroke(form, MouseButtons.Left, 5, 7, 5);
			TestUtil.Stroke(form, MouseButtons.Right, 6, 8, 5);

			Assert.IsTrue(TestUtil.Filled(form, 5, 5));
			Assert.IsFalse(TestUtil.Filled(form, 6, 5));
			Assert.IsFalse(TestUtil.Filled(form, 7, 5));
			TestUtil.Click(form, "buttonToolUndo_Click");
			Assert.IsTrue(TestUtil.Filled(form, 6, 5));
			Assert.IsTrue(TestUtil.Filled(form, 7, 5));
			Assert.IsFalse(TestUtil.Filled(form, 8, 5));
		}

		[Test]
		public void AStrokeAfterAnUndoDropsTheRedoHistory()
		{
			IconForm form = CropGreen();
			TestUtil.Stroke(form, MouseButtons.Left, 5, 5, 5);
			TestUtil.Stroke(form, MouseButtons.Left, 5, 5, 10);
			TestUtil.Click(form, "buttonToolUndo_Click");
			TestUtil.Stroke(form, MouseButtons.Left, 5, 5, 20);
			TestUtil.Click(form, "buttonToolRedo_Click");

			Assert.IsTrue(TestUtil.Filled(form, 5, 5));
			Assert.IsFalse(TestUtil.Filled(form, 5, 10));
			Assert.IsTrue(TestUtil.Filled(form, 5, 20));
		}
	}
}
