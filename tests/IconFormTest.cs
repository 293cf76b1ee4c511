/*
 * NUnit tests for IconForm's crop, paint, undo and redo, done through TestUtil helpers that call
 * private handlers and read private fields by name. SetUp saves a fresh 96 by 96 picture for each
 * test. Some tests show the form first so that its Load scales it as in a run, and TearDown
 * disposes that form. Cells are addressed on the 48 by 48 crop, and Filled reports whether a cell
 * is painted.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace FaceIcon.Tests
{
	[TestFixture]
	public class IconFormTest
	{
		string picture;
		/// <summary>
		/// Only forms passed through Show are recorded here; TearDown disposes this one and clears
		/// it for the next test.
		/// </summary>
		IconForm shown;

		[SetUp]
		public void MakePicture()
		{
			picture = TestUtil.SavePicture(TestUtil.NewDirectory(), 96, 96);
		}

		[TearDown]
		public void CloseForm()
		{
			if (shown != null)
				shown.Dispose();
			shown = null;
		}

		// The form shown, so that its Load scales it as in a run.
		IconForm Show(IconForm form)
		{
			shown = form;
			form.Show();
			// DoEvents lets the shown form process its Load before the test drives it.
			Application.DoEvents();
			return form;
		}

		// Drags a selection over the whole picture as it shows, from its far corner, and crops it.
		static Bitmap CropWhole(IconForm form)
		{
			Point at = TestUtil.PictureAt(form);
			Size size = ((PictureBox)TestUtil.Field(form, "pictureBox1")).Image.Size;
			// The drag runs from the bottom-right corner back to the top-left, so the selection
			// must accept a reversed drag.
			TestUtil.Drag(form, MouseButtons.Left, at + size, at);
			TestUtil.Click(form, "buttonCut_Click");
			return (Bitmap)TestUtil.Field(form, "clipBmp");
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
			// The undo must clear the painted cell; the redo then restores the stroke before OK.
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
			// A 200 by 100 picture is wider than tall, so it is shown with a band above it and
			// offset.Y is above zero.
			Assert.Greater(offset.Y, 0, "a wide picture leaves a band above it");

			// The drag starts in the band above the picture and ends past its right and bottom
			// edges.
			TestUtil.Drag(form, MouseButtons.Left, new Point(w / 2, 1), new Point(w + 40, w + 40));

			object selection = TestUtil.Field(form, "selectRegion");
			// The start maps to picture coordinates, with y=1 in the band clamped to row 0, and
			// the end is clamped to the shown bitmap's size.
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
			// The right-button stroke over cells 6 to 8 clears 6 and 7; cell 8 was never painted.
			TestUtil.Stroke(form, MouseButtons.Right, 6, 8, 5);

			Assert.IsTrue(TestUtil.Filled(form, 5, 5));
			Assert.IsFalse(TestUtil.Filled(form, 6, 5));
			Assert.IsFalse(TestUtil.Filled(form, 7, 5));
			TestUtil.Click(form, "buttonToolUndo_Click");
			Assert.IsTrue(TestUtil.Filled(form, 6, 5));
			Assert.IsTrue(TestUtil.Filled(form, 7, 5));
			// Undo refills 6 and 7 only, so cell 8, which was already empty, stays empty.
			Assert.IsFalse(TestUtil.Filled(form, 8, 5));
		}

		[Test]
		public void AStrokeAfterAnUndoDropsTheRedoHistory()
		{
			IconForm form = CropGreen();
			TestUtil.Stroke(form, MouseButtons.Left, 5, 5, 5);
			TestUtil.Stroke(form, MouseButtons.Left, 5, 5, 10);
			TestUtil.Click(form, "buttonToolUndo_Click");
			// A new stroke after the undo must drop the undone row-10 stroke, so the redo that
			// follows restores nothing.
			TestUtil.Stroke(form, MouseButtons.Left, 5, 5, 20);
			TestUtil.Click(form, "buttonToolRedo_Click");

			Assert.IsTrue(TestUtil.Filled(form, 5, 5));
			Assert.IsFalse(TestUtil.Filled(form, 5, 10));
			Assert.IsTrue(TestUtil.Filled(form, 5, 20));
		}

		[Test]
		public void AfterTheCropEveryCellLiesInTheBoxOverItsOwnPartOfTheCrop()
		{
			string path = Path.Combine(TestUtil.NewDirectory(), "red-above-blue.png");
			using (Bitmap bmp = new Bitmap(96, 96)) {
				using (Graphics g = Graphics.FromImage(bmp)) {
					g.Clear(Color.Red);
					// The top half is red and the bottom half blue, so a cell drawn over the wrong
					// half of the crop would show the wrong colour.
					g.FillRectangle(Brushes.Blue, 0, 48, 96, 48);
				}
				bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			}
			IconForm form = Show(new IconForm());
			TestUtil.DropFile(form, path);
			Bitmap crop = CropWhole(form);

			PictureBox box = (PictureBox)TestUtil.Field(form, "pictureBox1");
			Assert.IsTrue(new Rectangle(Point.Empty, box.ClientSize).Contains(TestUtil.Cell(form, 47, 47)), "the last cell lies in the box");
			Point cell = TestUtil.Cell(form, 10, 22), at = TestUtil.PictureAt(form);
			// The on-screen pixel under cell (10,22) must match the crop pixel at that cell.
			Assert.AreEqual(crop.GetPixel(10, 22), ((Bitmap)box.Image).GetPixel(cell.X - at.X, cell.Y - at.Y));
		}

		[Test]
		public void APassedInFaceSelectedWholeAsItShowsCropsWhole()
		{
			Bitmap face = new Bitmap(48, 48);
			using (Graphics g = Graphics.FromImage(face)) {
				g.Clear(Color.Red);
				g.FillRectangle(Brushes.Lime, 24, 0, 24, 24);
				g.FillRectangle(Brushes.Blue, 0, 24, 24, 24);
				g.FillRectangle(Brushes.Yellow, 24, 24, 24, 24);
			}
			// The passed-in face has a different colour in each quadrant, so any shift or scaling
			// in the crop shows up as a mismatch.
			IconForm form = Show(new IconForm(face));
			Bitmap crop = CropWhole(form);

			for (int y = 0; y < 48; y++)
				for (int x = 0; x < 48; x++)
					Assert.AreEqual(face.GetPixel(x, y), crop.GetPixel(x, y), "pixel " + x + "," + y);
		}

		[Test]
		public void OneQuickMoveAcrossARowPaintsEveryCellBetween()
		{
			IconForm form = Show(new IconForm());
			TestUtil.CropGreen(form, picture);
			// A single stroke from cell 2 to cell 20 on row 10 must fill every cell between, and
			// one undo must clear them all.
			TestUtil.Stroke(form, MouseButtons.Left, 2, 20, 10);

			for (int x = 2; x <= 20; x++)
				Assert.IsTrue(TestUtil.Filled(form, x, 10), "cell " + x);
			TestUtil.Click(form, "buttonToolUndo_Click");
			for (int x = 2; x <= 20; x++)
				Assert.IsFalse(TestUtil.Filled(form, x, 10), "undone cell " + x);
		}
	}
}
