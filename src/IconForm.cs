/*
 * A Windows Forms dialog that turns a picture into a 48x48 icon in three stages: load an image,
 * drag or move a rectangle over a fitted view of it, then crop that rectangle to 48x48 and paint
 * cells that should become transparent. Mouse and key events are routed by mode.tool and
 * mode.mouse, and ChangeFormState swaps the instruction panel for each stage. The bool grid
 * filledPixels is shared state: pen strokes write it, undo and redo reverse recorded changes to
 * it, FillSelectedGrids shows it as a checkerboard, and CreateFaceIcon makes its cells
 * transparent. Cropping must come before painting and before the icon can be made, and LoadImage
 * resets everything.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace FaceIcon
{
	public partial class IconForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set only by CreateFaceIcon when the icon is made; if the form closes any other way,
		/// FaceIcon returns null.
		/// </summary>
		private Icon faceIcon = null;
		const int ICON_WIDTH = 48;
		const int ICON_HEIGHT = 48;

		/// <summary>
		/// Undo history: keys 0..n-1 in stroke order, each value being the strokeHolder of one
		/// finished stroke; undoCount tells how many of them are currently applied.
		/// </summary>
		Hashtable dotHolder = new Hashtable();
		/// <summary>
		/// Dabs of the stroke in progress, keyed by strokeCount; null between strokes.
		/// </summary>
		Hashtable strokeHolder = null;
		
		private SelectRegion selectRegion;
		/// <summary>
		/// originalBmp is the full-size source, resizeBmp its fitted view, clipBmp the 48x48 crop
		/// and resizeClipBmp the crop enlarged for painting.
		/// </summary>
		private Bitmap originalBmp = null;
		private Bitmap resizeBmp = null;
		private Bitmap clipBmp = null;
		private Bitmap resizeClipBmp = null;

		private EditMode mode;
		private GridMode grid;

		/// <summary>
		/// true at [x,y] means that icon pixel will be made transparent.
		/// </summary>
		public bool[,] filledPixels;
		/// <summary>
		/// Entries below this index in dotHolder are applied; redo is possible while it is less
		/// than dotHolder.Count.
		/// </summary>
		private int undoCount = 0;
		private int strokeCount = 0;
		private int penSize = 1;
		private Point currentMousePoint;

		/// <summary>
		/// Display pixels per original pixel, e.g. 764x382 in a 382x382 client area gives min(0.5,
		/// 1.0) = 0.5.
		/// </summary>
		float resizeRate = 0.0f;
		float resizeClipRate = 0.0f;
		/// <summary>
		/// Top-left of resizeBmp inside the centered picture box, used to turn mouse points into
		/// bitmap points.
		/// </summary>
		Point resizeBmpPoint;
		/// <summary>
		/// Draws onto the bitmap pictureBox1 currently shows; ShowPicture replaces it.
		/// </summary>
		Graphics graphics = null;
		/// <summary>
		/// Set only by the constructor that takes an Image; it makes ClipSelection pre-mark fully
		/// transparent pixels as filled.
		/// </summary>
		private bool imageIsIcon = false;
		/// <summary>
		/// Mouse point of the previous CreateStroke call within the current stroke.
		/// </summary>
		private Point pastPenPoint;

		private System.Windows.Forms.Button buttonToolOpen;
		private System.Windows.Forms.RadioButton radioButtonSelection;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.RadioButton radioButtonPen;
		private System.Windows.Forms.Button buttonCut;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.Panel panelOpen;
		private System.Windows.Forms.Panel panelSelect;
		private System.Windows.Forms.Panel panelPen;
		private System.Windows.Forms.Panel panelCancel;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.Button buttonOpen2;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label34;
		private System.Windows.Forms.Label label33;
		private System.Windows.Forms.Button buttonBack;
		private System.Windows.Forms.Button buttonToolUndo;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Button buttonToolRedo;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.RadioButton radioGridNone;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.RadioButton radioGridBlack;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.RadioButton radioGridWhite;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioPen3;
		private System.Windows.Forms.RadioButton radioPen2;
		private System.Windows.Forms.RadioButton radioPen1;
		private System.Windows.Forms.RadioButton radioPen4;
		private System.Windows.Forms.RadioButton radioAreaBlack;
		private System.Windows.Forms.RadioButton radioAreaWhite;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label12;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
	
		/// <summary>
		/// Skips the open stage: the image is loaded once the form is sized, and the form starts in
		/// the selection stage.
		/// </summary>
		public IconForm(Image image)
		{
			InitIconForm();
			
			imageIsIcon = true;
			// フォームの大きさが決まる Load で読み込む（Mono ではそこで拡大縮小される）
			this.Load += delegate { LoadImage(image); };
			mode.tool = ToolMode.SELECT;
			ChangeFormState(mode.tool);
			
		}

		/// <summary>
		/// Starts in ToolMode.NONE, so the open panel is shown until an image is chosen or dropped.
		/// </summary>
		public IconForm()
		{
			InitIconForm();
		}
		public Icon FaceIcon
		{
			get { return faceIcon;}
		}

		/// <summary>
		/// InitializeComponent must run first, since ChangeFormState touches the panels it creates.
		/// </summary>
		private void InitIconForm()
		{
			InitializeComponent();

			mode = new EditMode();
			grid = new GridMode();
			selectRegion = new SelectRegion(this);
			filledPixels = new bool[ICON_WIDTH, ICON_HEIGHT];
			ChangeFormState(mode.tool);
		}

		/// <summary>
		/// Shows the instruction panel for the given stage; MOVE keeps whatever panels are showing,
		/// and panelCancel is only ever made visible, never hidden.
		/// </summary>
		private void ChangeFormState(ToolMode tm)
		{
			switch(tm){
				case ToolMode.NONE:{
					panelOpen.Visible = true;
					panelCancel.Visible = true;
					
					panelPen.Visible = false;
					panelSelect.Visible = false;
					break;
				}
				case ToolMode.SELECT:{
					panelOpen.Visible = false;
					panelSelect.Visible = true;
					
					panelPen.Visible = false;
					break;
				}
				case ToolMode.PEN:{
					panelOpen.Visible = false;
					panelSelect.Visible = false;
					
					panelPen.Visible = true;
					break;
				}
				case ToolMode.MOVE:{
					break;
				}
			}
		}
		/// <summary>
		/// On OK the chosen file is loaded and the selection stage begins; on cancel nothing
		/// changes.
		/// </summary>
		private void OpenImageDialog(){
			OpenFileDialog openFileDialog1 = new OpenFileDialog();

			openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			openFileDialog1.Filter = "image files (*.bmp;*.jpg;*.gif;*.png)|*.bmp;*.jpg;*.gif;*.png "+
			                         "|icon files (*.ico)|*.ico";
			openFileDialog1.RestoreDirectory = true;

			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				LoadImage(openFileDialog1.FileName);
				mode.tool = ToolMode.SELECT;
				ChangeFormState(mode.tool);
			}

		}
		/// <summary>
		/// The file is opened read-only and others may still read it meanwhile.
		/// </summary>
		private void LoadImage(string fileName){
			// The file is only read while loading; LoadImage(Image) keeps its own copy.
			using(System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)){
				LoadImage(new Bitmap(fileStream));
			}
		}
		/// <summary>
		/// Scales the picture to fit pictureBox1, keeping its proportions, and starts over: an
		/// earlier selection, crop, strokes and filled cells are dropped.
		/// </summary>
		private void LoadImage(Image image){
			originalBmp = new Bitmap(image);
			resizeRate = Math.Min((float)pictureBox1.ClientSize.Width / originalBmp.Width,
			                      (float)pictureBox1.ClientSize.Height / originalBmp.Height);
			// Sizes are truncated: with rate 0.5, a 764x382 image becomes 382x191 and sits at (0,
			// 95) in a 382x382 box.
			resizeBmp = new Bitmap(originalBmp, (int)(originalBmp.Width * resizeRate), (int)(originalBmp.Height * resizeRate));
			// SizeMode is CenterImage, so the picture box shows resizeBmp at this point.
			resizeBmpPoint = new Point((pictureBox1.ClientSize.Width - resizeBmp.Width) / 2,
			                           (pictureBox1.ClientSize.Height - resizeBmp.Height) / 2);

			// A copy is shown so that drawing outlines on graphics never alters resizeBmp, which
			// UpdateGraphics repaints from.
			ShowPicture(new Bitmap(resizeBmp));

			selectRegion = new SelectRegion(this);
			clipBmp = null;
			resizeClipBmp = null;
			filledPixels = new bool[ICON_WIDTH, ICON_HEIGHT];
			// With the history empty and undoCount 0, both undo and redo do nothing.
			dotHolder.Clear();
			strokeHolder = null;
			undoCount = 0;
		}
		/// <summary>
		/// pictureBox1 shows picture and graphics draws on it; the picture and graphics it replaces
		/// are let go.
		/// </summary>
		private void ShowPicture(Bitmap picture){
			if(graphics != null) graphics.Dispose();
			if(pictureBox1.Image != null) pictureBox1.Image.Dispose();
			pictureBox1.Image = picture;
			graphics = Graphics.FromImage(picture);
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
		}
		/// <summary>
		/// Crops the selection out of originalBmp, scales it to 48x48 and moves to the pen stage.
		/// The selection is in resizeBmp coordinates, so it is divided by resizeRate: corners
		/// (100,50) and (40,150) at rate 0.5 give a top-left of (40,50), a size of 60x100 and a
		/// source rectangle of (80,100,120,200).
		/// </summary>
		private void ClipSelection(){
			// Path is null until a drag has happened since the last press, so a bare click leaves
			// the stage unchanged.
			if(selectRegion.Path == null){
				return;
			}

			Point start = new Point(0, 0);
			if (selectRegion.Start.X <= selectRegion.End.X) start.X = selectRegion.Start.X;
			else start.X = selectRegion.End.X;
			if (selectRegion.Start.Y <= selectRegion.End.Y) start.Y = selectRegion.Start.Y;
			else start.Y = selectRegion.End.Y;
			

			Bitmap cbmp = originalBmp.Clone(new Rectangle((int)( start.X / resizeRate),
			                                               (int)( start.Y / resizeRate),
			                                               (int)( Math.Abs(selectRegion.End.X - selectRegion.Start.X) / resizeRate),
			                                               (int)( Math.Abs(selectRegion.End.Y - selectRegion.Start.Y) / resizeRate)),
			                        PixelFormat.DontCare);
			
			// Stretched to 48x48 whatever the selection's proportions.
			clipBmp = new Bitmap(cbmp ,ICON_WIDTH, ICON_HEIGHT);
			// Screen pixels per icon pixel, used by the grid, fill and cursor drawing: a whole
			// number, so that the cells are square and all fit in the picture box, whose sides
			// differ once the form is scaled. 382 / 48 gives 7 with the designer size.
			resizeClipRate = Math.Min(pictureBox1.ClientSize.Width, pictureBox1.ClientSize.Height) / ICON_WIDTH;
			// With a rate of 7 this is 336x336, so icon cell (i,j) covers screen pixels i*7 to
			// i*7+6.
			resizeClipBmp = new Bitmap(clipBmp, ICON_WIDTH * (int)resizeClipRate, ICON_HEIGHT * (int)resizeClipRate);
			
			// graphics draws on this picture of the box's size, so the pen overlay never touches
			// resizeClipBmp, which UpdateGraphics redraws from at the top left.
			ShowPicture(new Bitmap(pictureBox1.ClientSize.Width, pictureBox1.ClientSize.Height));
			graphics.DrawImage(resizeClipBmp, 0, 0);
			
			// Only for an image passed to the constructor; cells painted earlier are kept, since
			// filledPixels is reset only by LoadImage.
			if(imageIsIcon){
				initFillPoints();
			}
			// The grid is shown again on every crop, even if it was hidden before.
			grid.visible = true;
			DrawAllGrids(new Point(0,0));
			
			mode.tool = ToolMode.PEN;
			ChangeFormState(mode.tool);

		}

		/// <summary>
		/// Marks each cell whose cropped pixel has all four ARGB channels zero; other cells keep
		/// their state, so this only adds to the mask.
		/// </summary>
		private void initFillPoints(){
			for (int i = 0; i < ICON_WIDTH; i++){
				for (int j = 0; j < ICON_HEIGHT; j++){
					if(clipBmp.GetPixel(i,j) == Color.FromArgb(0,0,0,0)){
						filledPixels[i,j] = true;
					}
				}
			}
		}

		/// <summary>
		/// Runs on mouse-up in the pen stage and stores the finished stroke as history entry
		/// undoCount. With 5 entries and undoCount 3 after two undos, keys 3 and 4 are removed, the
		/// stroke goes in at 3, and undoCount becomes 4. A null or empty stroke is dropped without
		/// touching the history.
		/// </summary>
		private void CreateUndoBuffer(){
			if(strokeHolder == null || strokeHolder.Count < 1) { strokeHolder = null; return;}
			// Removing every key at or above undoCount discards the redo tail and keeps the Add
			// below from hitting a duplicate key.
			if(dotHolder.Count >= undoCount){
				int count = dotHolder.Count;
				for(int i=0; i < count;i++){
					if(i >= undoCount){
						dotHolder.Remove(i);
					}
				}
			}
			dotHolder.Add(undoCount, strokeHolder);
			undoCount++;
			strokeHolder = null;
		}
		/// <summary>
		/// Dabs of the pen: penSize x penSize icon cells from each cell on the way from the last pen
		/// point to the cell under p. The left button fills them, the right clears them. Each dab
		/// goes into strokeHolder as a Hashtable of FillPoint, in the shape UndoStroke and
		/// RedoStroke read.
		/// </summary>
		private void CreateStroke(Point p){
			// Only while a button is held; a middle press leaves mode.mouse at UP, so it paints
			// nothing.
			if(mode.mouse == MouseMode.UP) return;
			// First dab of a stroke: pastPenPoint is set to p, so the line below covers just the
			// cell under p.
			if(strokeHolder == null){
				strokeHolder = new Hashtable();
				strokeCount = 0;
				pastPenPoint = p;
			}
			// The right button is DOWN_RIGHT and clears cells.
			bool fill = (mode.mouse == MouseMode.DOWN_LEFT);
			// Floor keeps points left of or above the box on negative cells, which the bounds
			// check below then skips.
			int pastX = (int)Math.Floor(pastPenPoint.X / resizeClipRate);
			int pastY = (int)Math.Floor(pastPenPoint.Y / resizeClipRate);
			int endX = (int)Math.Floor(p.X / resizeClipRate);
			int endY = (int)Math.Floor(p.Y / resizeClipRate);
			pastPenPoint = p;

			// A dab on every cell from the last pen point to p, so a quick drag leaves no gaps.
			int steps = Math.Max(Math.Abs(endX - pastX), Math.Abs(endY - pastY));
			for(int step = 0; step <= steps; step++){
				// From cell (2,3) to (7,5) there are 5 steps; step 2 gives x = 2 + 5*2/5 = 4 and y
				// = 3 + 2*2/5 = 3. Max(steps, 1) avoids dividing by zero when both points fall in
				// the same cell.
				int cellX = pastX + (endX - pastX) * step / Math.Max(steps, 1);
				int cellY = pastY + (endY - pastY) * step / Math.Max(steps, 1);

				Hashtable points = new Hashtable();
				for(int x = cellX; x < cellX + penSize; x++){
					for(int y = cellY; y < cellY + penSize; y++){
						if(x < 0 || x >= ICON_WIDTH || y < 0 || y >= ICON_HEIGHT) continue;
						FillPoint fp = new FillPoint();
						fp.point = new Point(x, y);
						fp.filled = fill;
						// Records whether this dab actually flipped the cell, so undo reverses
						// only real changes; a cell already in the target state, or hit by an
						// earlier dab of the same stroke, gets false.
						fp.changed = (filledPixels[x,y] != fill);
						filledPixels[x,y] = fill;
						// Each cell appears once per dab, so the Point key never repeats here.
						points.Add(fp.point, fp);
					}
				}
				strokeHolder.Add(strokeCount, points);
				strokeCount++;
			}
			UpdateGraphics();
		}
		/// <summary>
		/// Only in the pen stage. Every changed cell of the newest applied entry is set opposite to
		/// its filled value, which is its state before the stroke; the entry stays in dotHolder for
		/// redo.
		/// </summary>
		private void UndoStroke(){
			if(mode.tool != ToolMode.PEN || undoCount <= 0) return;

			Hashtable strokes = (Hashtable)dotHolder[undoCount-1];
			foreach( Hashtable points in strokes.Values ) {
				foreach( FillPoint fp in points.Values ) {
					if(fp.changed){
						if(fp.filled){
							filledPixels[fp.point.X,fp.point.Y] = false;
						}else{
							filledPixels[fp.point.X,fp.point.Y] = true;
						}
					}
				}
				
		    }
			undoCount--;
			UpdateGraphics();
		}
		/// <summary>
		/// Re-applies entry undoCount by setting each changed cell back to its filled value.
		/// </summary>
		private void RedoStroke(){
			if(mode.tool != ToolMode.PEN || undoCount >= dotHolder.Count) return;
			Hashtable strokes = (Hashtable)dotHolder[undoCount];
			foreach( Hashtable points in strokes.Values ) {
				foreach( FillPoint fp in points.Values ) {
					if(fp.changed){
						if(fp.filled){
							filledPixels[fp.point.X,fp.point.Y] = true;
						}else{
							filledPixels[fp.point.X,fp.point.Y] = false;
						}
					}
				}
		    }
			undoCount++;
			UpdateGraphics();
		}
		partial class SelectRegion{
			private System.Drawing.Drawing2D.GraphicsPath path;
			private Point start;
			private Point end;

			Pen pen;
			Pen penBold;
			/// <summary>
			/// true once a drag has ended or while the rectangle is being moved; the 2-pixel pen is
			/// then used.
			/// </summary>
			private bool bold;
			private IconForm iconForm;
			/// <summary>
			/// Selection center minus the press point, plus resizeBmpPoint; UpdateMoveSelection
			/// adds the mouse point back, so the center follows the mouse's movement since the
			/// press.
			/// </summary>
			private Point moveDefault;
			private ToolMode mode;

			public SelectRegion(IconForm form){
				iconForm = form;

				pen = new Pen(Color.Black, 1.0f);
				pen.DashPattern = new float[]{2.0F, 2.0F};
				penBold = new Pen(Color.Black, 2.0f);
				penBold.DashPattern = new float[]{2.0F, 2.0F};
				bold = false;
			}
			public bool Bold{
				get{ return bold; }
			}
			public System.Drawing.Drawing2D.GraphicsPath Path
			{
				get{ return path;}
			}
			public Point Start
			{
				get{ return start;}
			}
			public Point End
			{
				get{ return end;}
			}
			public Pen Pen{
				get{ return pen;}
			}
			public Pen PenBold{
				get{ return penBold;}
			}

			public ToolMode Mode
			{
				get{ return mode; }
				set{ mode = value; }
			}
			

			/// <summary>
			/// Called on a press inside the selection. With center (100,80), a press at (110,90)
			/// and offset zero, moveDefault is (-10,-10), and a later move to (130,95) targets
			/// center (120,85).
			/// </summary>
			public void CreateMovePoint(Point p){
				Bitmap resizeBmp = iconForm.resizeBmp;
				Point resizeBmpPoint = iconForm.resizeBmpPoint;
				
				Point mouseP = p;
				Point center = new Point((start.X+end.X)/2, (start.Y+end.Y)/2);

				if(mouseP.X < 0){ mouseP.X = 0;}
				else if (mouseP.X > resizeBmp.Width){ mouseP.X = resizeBmp.Width ; }

				if(mouseP.Y < 0){ mouseP.Y = 0;}
				else if(mouseP.Y > resizeBmp.Height){mouseP.Y = resizeBmp.Height;}

				moveDefault = new Point();
				moveDefault.X = (center.X - mouseP.X) + resizeBmpPoint.X;
				moveDefault.Y = (center.Y - mouseP.Y) + resizeBmpPoint.Y;
				
			}

			/// <summary>
			/// Turns a mouse point into a point on resizeBmp, kept inside it.
			/// </summary>
			private Point ToBitmapPoint(Point p){
				Bitmap resizeBmp = iconForm.resizeBmp;
				Point resizeBmpPoint = iconForm.resizeBmpPoint;

				// With the bitmap at (0,95), a mouse point (10,60) becomes (10,0).
				return new Point(Math.Min(Math.Max(p.X - resizeBmpPoint.X, 0), resizeBmp.Width),
				                 Math.Min(Math.Max(p.Y - resizeBmpPoint.Y, 0), resizeBmp.Height));
			}
			/// <summary>
			/// A zero-size selection at the press point; path is cleared, so no outline is drawn
			/// until the mouse moves.
			/// </summary>
			public void CreateStartPoint(Point p){
				start = ToBitmapPoint(p);
				end = start;
				path = null;
				bold = false;
			}
			/// <summary>
			/// Rebuilds the path on each move as a rectangle normalized to its top-left corner.
			/// </summary>
			public void UpdateSelection(Point p){
				end = ToBitmapPoint(p);
				path = new System.Drawing.Drawing2D.GraphicsPath();
				path.AddRectangle(new Rectangle(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y),
				                                Math.Abs(end.X - start.X), Math.Abs(end.Y - start.Y)));
				iconForm.UpdateGraphics();
			}

			/// <summary>
			/// Moves the rectangle so its center reaches the target computed from moveDefault,
			/// clamped so that the rectangle stays inside resizeBmp. The half-size used in the
			/// clamp is center minus Start, e.g. 30 for a 60-wide rectangle whose Start is its left
			/// edge.
			/// </summary>
			public void UpdateMoveSelection(Point p){
				
				int x, y, w, h;
				Bitmap resizeBmp = iconForm.resizeBmp;
				Point resizeBmpPoint = iconForm.resizeBmpPoint;
				
				Point center = new Point((start.X+end.X)/2,(start.Y+end.Y)/2);

				x = p.X - resizeBmpPoint.X + moveDefault.X;
				y = p.Y - resizeBmpPoint.Y + moveDefault.Y;

				w = Math.Abs(start.X - end.X);
				h = Math.Abs(start.Y - end.Y);

				Point mouseP = new Point(x,y);
				if((mouseP.X - (center.X - Start.X)) < 0){
					mouseP.X = (center.X - Start.X);
				}else if((mouseP.X + (center.X - Start.X))>resizeBmp.Width){
					mouseP.X = resizeBmp.Width - (center.X-Start.X);
				}
				
				if((mouseP.Y - (center.Y - Start.Y)) < 0){
					mouseP.Y = (center.Y - Start.Y);
				}else if((mouseP.Y + (center.Y - Start.Y))>resizeBmp.Height){
					mouseP.Y = resizeBmp.Height - (center.Y-Start.Y);
				}

				System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
				matrix.Translate(mouseP.X - center.X, mouseP.Y - center.Y);
				// The existing path is shifted rather than rebuilt, by the distance from the
				// current center to the clamped target.
				path.Transform(matrix);

				// The corners are rewritten around the new center, so afterwards Start is always
				// the top-left.
				start.X = mouseP.X - w/2;
				start.Y = mouseP.Y - h/2;
				end.X = mouseP.X + w/2;
				end.Y = mouseP.Y + h/2;

				bold = true;
				iconForm.UpdateGraphics();
				
			}
			/// <summary>
			/// Called on mouse-up; only an existing rectangle gets the thick outline.
			/// </summary>
			public void FixSelection(){
				if(path != null){
					bold = true;
					iconForm.UpdateGraphics();
				}
			}

			/// <summary>
			/// Replaces both pens with the given color and redraws.
			/// </summary>
			public void SetPen(Color c){
				pen = new Pen(c, 1.0f);
				pen.DashPattern = new float[]{2.0F, 2.0F};
				penBold = new Pen(c, 2.0f);
				penBold.DashPattern = new float[]{2.0F, 2.0F};

				iconForm.UpdateGraphics();
			}
		}
		/// <summary>
		/// One cell in a dab: filled is what the pen set, changed is whether that differed from the
		/// cell's state before.
		/// </summary>
		class FillPoint{
			
			public System.Drawing.Point point;
			public bool filled;
			public bool changed;
		}
		/// <summary>
		/// Repaints the shown picture from scratch for the current tool. Selecting or moving draws
		/// resizeBmp at the top-left of a picture of its own size, which the box centers, then the
		/// outline. The pen stage draws the enlarged crop, then grid, mask and cursor box. NONE
		/// draws nothing.
		/// </summary>
		private void UpdateGraphics(){
			switch(mode.tool){
				case ToolMode.SELECT:
				case ToolMode.MOVE:{
					
					graphics.Clear(pictureBox1.BackColor);
					graphics.DrawImage(resizeBmp, 0, 0);

					if(selectRegion.Path != null){
						if(selectRegion.Bold){
							graphics.DrawPath(selectRegion.PenBold, selectRegion.Path);
						}else{
							graphics.DrawPath(selectRegion.Pen, selectRegion.Path);
						}
					}

					// Forces a repaint, since drawing into the bitmap does not by itself update
					// the picture box.
					pictureBox1.Refresh();
					break;
				}
				case ToolMode.PEN:{
					graphics.Clear(pictureBox1.BackColor);
					
					// DrawAllGrids refreshes the box itself.
					graphics.DrawImage(resizeClipBmp, 0, 0);

					DrawAllGrids(currentMousePoint);
					
					break;
				}
			}
		}
		
		/// <summary>
		/// tool decides how mouse and key events behave; mouse records which button is held and is
		/// UP between presses.
		/// </summary>
		class EditMode{
			public ToolMode tool;
			public MouseMode mouse;

			public EditMode(){
				tool = ToolMode.NONE;
				mouse = MouseMode.UP;
			}
		}
		/// <summary>
		/// NONE before any image, SELECT to drag a new rectangle, MOVE to drag the existing one,
		/// PEN to paint cells.
		/// </summary>
		enum ToolMode{
			NONE,
			SELECT,
			MOVE,
			PEN
		};
		enum MouseMode{
			DOWN_LEFT,
			DOWN_RIGHT,
			UP
		};

		/// <summary>
		/// Grid lines start visible and white; the B/W keys and grid radios dispose the pen before
		/// replacing it.
		/// </summary>
		class GridMode{
			public bool visible;
			public Pen pen;

			public GridMode(){
				visible = true;
				pen = new Pen(Color.White, 0.5f);
			}
		}

		/// <summary>
		/// KeyPreview is set, so the form gets these keys before any control. B and W recolor the
		/// selection outline or the grid depending on the stage, and in the pen stage the digit
		/// keys 1 to 4 set the pen size, G toggles the grid, and U and R undo and redo.
		/// </summary>
		private void IconForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(mode.tool){
				case ToolMode.SELECT:
				case ToolMode.MOVE:{
					switch(e.KeyCode){
						case Keys.B:{
							selectRegion.SetPen(Color.Black);
							break;
						}
						case Keys.W:{
							selectRegion.SetPen(Color.White);
							break;
						}
						case Keys.M:{
							mode.tool = ToolMode.MOVE;
							pictureBox1.Cursor = Cursors.SizeAll;
							radioButtonSelection.Checked = true;
							break;
						}
						case Keys.S:{
							mode.tool = ToolMode.SELECT;
							pictureBox1.Cursor = Cursors.Cross;
							radioButtonSelection.Checked = true;
							break;
						}
						case Keys.O:{
							OpenImageDialog();
							break;
						}
						case Keys.N:{
							break;
						}
					}
					break;
				}
				case ToolMode.PEN:{
					switch(e.KeyCode){
						case Keys.B:{grid.pen.Dispose();grid.pen = new Pen(Color.Black, 0.5f);UpdateGraphics();break;}
						case Keys.W:{grid.pen.Dispose();grid.pen = new Pen(Color.White, 0.5f);UpdateGraphics();break;}
						case Keys.G:{grid.visible = !grid.visible;UpdateGraphics();break;}
						case Keys.U:{UndoStroke();break;}
						case Keys.R:{RedoStroke();break;}
						case Keys.D1:{penSize = 1;UpdateGraphics();break;}
						case Keys.D2:{penSize = 2;UpdateGraphics();break;}
						case Keys.D3:{penSize = 3;UpdateGraphics();break;}
						case Keys.D4:{penSize = 4;UpdateGraphics();break;}
						case Keys.V:{break;}
					}
					break;
				}
				default:{
					switch(e.KeyCode){
						case Keys.O:{
							OpenImageDialog();
							break;
						}
					}
					break;
				}
					
			}
		}
		
		/// <summary>
		/// Builds the icon from clipBmp. Pixels whose channels are all below 16 are first set to
		/// (16,16,16), e.g. (10,3,15) is replaced while (16,0,0) is kept. Filled cells are then
		/// made transparent, and since that happens second, they end transparent whatever their
		/// color.
		/// </summary>
		private void CreateFaceIcon(){
			Bitmap bmp = new Bitmap(clipBmp);

			for(int x=0;x<ICON_WIDTH;x++){
				for(int y=0;y<ICON_HEIGHT;y++){
					int r = clipBmp.GetPixel(x,y).R / 16;
					int g = clipBmp.GetPixel(x,y).G / 16;
					int b = clipBmp.GetPixel(x,y).B / 16;
					if(r== 0 && b == 0 && g == 0 ){
						bmp.SetPixel(x,y,Color.FromArgb(16,16,16));
					}
				}
			}
			for(int x=0;x<ICON_WIDTH;x++){
				for(int y=0;y<ICON_HEIGHT;y++){
					if(filledPixels[x,y]){
						bmp.SetPixel(x,y,Color.Transparent);
					}
				}
			}

			faceIcon = Icon.FromHandle(bmp.GetHicon());
		}

		/// <summary>
		/// Inclusive range test with the bounds in either order: (120, 40, 40) and (40, 120, 40)
		/// both return true.
		/// </summary>
		private bool CheckInRange(int start, int end, int val){
			if (start < end) {
				if(start <= val && end >= val ){return true;}
				else{return false;}
			}else{
				if(start >= val && end <= val ){return true;}
				else{return false;}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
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

		/// <summary>
		/// Order matters: filled cells paint over the grid lines, and the red cursor box is drawn
		/// on top of both.
		/// </summary>
		private void DrawAllGrids(Point p){
			if(grid.visible){
				DrawGrids();
			}
			FillSelectedGrids();
			DrawCurrentGrid(p);
			pictureBox1.Refresh();
		}
		/// <summary>
		/// Snaps the point to its cell's corner and outlines penSize cells right and down, matching
		/// CreateStroke's dab. At rate 7, point (20,15) with pen size 2 gives a 14x14 box at
		/// (14,14).
		/// </summary>
		private void DrawCurrentGrid(Point point){
			Pen pointPen = new Pen(Color.Red, 0.5f);
			int x = point.X / (int)resizeClipRate * (int)resizeClipRate;
			int y = point.Y / (int)resizeClipRate * (int)resizeClipRate;
			graphics.DrawRectangle(pointPen, x, y, (int)resizeClipRate*penSize, (int)resizeClipRate*penSize);
			pointPen.Dispose();
		}
		/// <summary>
		/// Lines at i*rate for i from 0 to 47, each running the full size of the box.
		/// </summary>
		private void DrawGrids(){
			for(int i=0;i<ICON_WIDTH;i++){
				graphics.DrawLine(grid.pen,(int)(i*resizeClipRate),0,(int)(i*resizeClipRate),pictureBox1.Height);
			}
			for(int i=0;i<ICON_HEIGHT;i++){
				graphics.DrawLine(grid.pen,0,(int)(i*resizeClipRate),pictureBox1.Width,(int)(i*resizeClipRate));
			}
		}

		/// <summary>
		/// Filled cells are painted white or light gray by the parity of i+j, giving a checkerboard
		/// over the crop.
		/// </summary>
		private void FillSelectedGrids(){
			Brush wb = Brushes.White;
			Brush gb = Brushes.LightGray;
			Brush fb;
			for (int i=0;i < ICON_WIDTH; i++)
			{
				for (int j=0; j < ICON_HEIGHT; j++)
				{
					if(filledPixels[i,j]){
						if(i % 2 == 0){
							if(j % 2 == 0){
								fb = wb;
							}else{
								fb = gb;
							}
						}else{
							if(j % 2 == 0){
								fb = gb;
							}else{
								fb = wb;
							}
						}

						graphics.FillRectangle(fb, (int)(i*resizeClipRate),(int)(j*resizeClipRate),(int)resizeClipRate,(int)resizeClipRate);
					}
				}
			}
		}
		/// <summary>
		/// In the select stage, a left press inside the current rectangle (selection plus
		/// resizeBmpPoint, in box coordinates) starts a move, and a press outside starts a new
		/// rectangle. Before any selection both corners are zero, so only a press exactly at
		/// resizeBmpPoint counts as inside, and the move then does nothing because Path is null.
		/// </summary>
		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			switch(mode.tool){
				case ToolMode.SELECT:
				case ToolMode.MOVE:{

					if(e.Button == MouseButtons.Left){
						if (CheckInRange((selectRegion.Start.X+resizeBmpPoint.X), (selectRegion.End.X+resizeBmpPoint.X), e.X) &&
						    CheckInRange((selectRegion.Start.Y+resizeBmpPoint.Y), (selectRegion.End.Y+resizeBmpPoint.Y), e.Y))
						{ //in select grid
							mode.mouse = MouseMode.DOWN_LEFT;
							if(selectRegion.Path != null)
							{	Cursor.Current = Cursors.SizeAll;}
							
							selectRegion.CreateMovePoint(new Point(e.X, e.Y));
							mode.tool = ToolMode.MOVE;
							
						}else{ //out of select grid
							selectRegion.CreateStartPoint(new Point(e.X, e.Y));
							mode.mouse = MouseMode.DOWN_LEFT;
							mode.tool = ToolMode.SELECT;
							Cursor.Current = Cursors.Arrow;
							
						}
					}
					break;
				}
				// Left fills and right clears; the first dab is painted on the press itself.
				case ToolMode.PEN:{
					if(e.Button == MouseButtons.Left){
						mode.mouse = MouseMode.DOWN_LEFT;
					}else if(e.Button == MouseButtons.Right){
						mode.mouse = MouseMode.DOWN_RIGHT;
						
					}
					CreateStroke(new Point(e.X, e.Y));
					break;
				}
					
			}
		}
		private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			switch(mode.tool){
				case ToolMode.SELECT:{
					if(mode.mouse == MouseMode.DOWN_LEFT){
						selectRegion.UpdateSelection(new Point(e.X, e.Y));
					}
					break;
				}
				case ToolMode.MOVE:{
					if(mode.mouse == MouseMode.DOWN_LEFT && selectRegion.Path != null){
						selectRegion.UpdateMoveSelection(new Point(e.X, e.Y));
					}
					break;
				}
				case ToolMode.PEN:{
					// Tracked even with no button down, so the cursor box follows the mouse.
					currentMousePoint = new Point(e.X, e.Y);
					if(mode.mouse == MouseMode.UP){
						UpdateGraphics();
					}else{
						CreateStroke(currentMousePoint);
					}
					break;
				}
			}
		}
		private void pictureBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			switch(mode.tool){
				case ToolMode.SELECT:
				case ToolMode.MOVE:{
					// Thickens the outline whether the drag was a new selection or a move.
					selectRegion.FixSelection();
					break;
				}
				case ToolMode.PEN:{
					// Commits the stroke to the undo history.
					CreateUndoBuffer();
					break;
				}
			}
			// Reset last; CreateStroke and the selection drag check this before acting.
			mode.mouse = MouseMode.UP;
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IconForm));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.buttonToolOpen = new System.Windows.Forms.Button();
			this.radioButtonSelection = new System.Windows.Forms.RadioButton();
			this.radioButtonPen = new System.Windows.Forms.RadioButton();
			this.buttonCut = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOpen2 = new System.Windows.Forms.Button();
			this.buttonBack = new System.Windows.Forms.Button();
			this.buttonToolUndo = new System.Windows.Forms.Button();
			this.buttonToolRedo = new System.Windows.Forms.Button();
			this.radioGridNone = new System.Windows.Forms.RadioButton();
			this.radioGridBlack = new System.Windows.Forms.RadioButton();
			this.radioGridWhite = new System.Windows.Forms.RadioButton();
			this.radioPen3 = new System.Windows.Forms.RadioButton();
			this.radioPen2 = new System.Windows.Forms.RadioButton();
			this.radioPen1 = new System.Windows.Forms.RadioButton();
			this.radioPen4 = new System.Windows.Forms.RadioButton();
			this.radioAreaBlack = new System.Windows.Forms.RadioButton();
			this.radioAreaWhite = new System.Windows.Forms.RadioButton();
			this.panelOpen = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.panelSelect = new System.Windows.Forms.Panel();
			this.label11 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label32 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label30 = new System.Windows.Forms.Label();
			this.label31 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.panelPen = new System.Windows.Forms.Panel();
			this.label25 = new System.Windows.Forms.Label();
			this.label24 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label34 = new System.Windows.Forms.Label();
			this.label33 = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label27 = new System.Windows.Forms.Label();
			this.panelCancel = new System.Windows.Forms.Panel();
			this.label29 = new System.Windows.Forms.Label();
			this.label28 = new System.Windows.Forms.Label();
			this.panelOpen.SuspendLayout();
			this.panelSelect.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.panelPen.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.panelCancel.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.AllowDrop = true;
			this.pictureBox1.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 224);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(384, 384);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.DragEnter += new System.Windows.Forms.DragEventHandler(this.pictureBox1_DragEnter);
			this.pictureBox1.DragDrop += new System.Windows.Forms.DragEventHandler(this.pictureBox1_DragDrop);
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
			// 
			// buttonToolOpen
			// 
			this.buttonToolOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonToolOpen.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonToolOpen.Image")));
			this.buttonToolOpen.Location = new System.Drawing.Point(20, 4);
			this.buttonToolOpen.Name = "buttonToolOpen";
			this.buttonToolOpen.Size = new System.Drawing.Size(32, 28);
			this.buttonToolOpen.TabIndex = 1;
			this.buttonToolOpen.TabStop = false;
			this.toolTip1.SetToolTip(this.buttonToolOpen, "画像ファイルを開く(O)");
			this.buttonToolOpen.Click += new System.EventHandler(this.buttonToolOpen_Click);
			// 
			// radioButtonSelection
			// 
			this.radioButtonSelection.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonSelection.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioButtonSelection.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioButtonSelection.Image")));
			this.radioButtonSelection.Location = new System.Drawing.Point(88, 4);
			this.radioButtonSelection.Name = "radioButtonSelection";
			this.radioButtonSelection.Size = new System.Drawing.Size(32, 28);
			this.radioButtonSelection.TabIndex = 9;
			this.toolTip1.SetToolTip(this.radioButtonSelection, "選択ツール(S)");
			this.radioButtonSelection.CheckedChanged += new System.EventHandler(this.radioButtonSelection_CheckedChanged);
			// 
			// radioButtonPen
			// 
			this.radioButtonPen.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonPen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioButtonPen.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioButtonPen.Image")));
			this.radioButtonPen.Location = new System.Drawing.Point(68, 4);
			this.radioButtonPen.Name = "radioButtonPen";
			this.radioButtonPen.Size = new System.Drawing.Size(32, 28);
			this.radioButtonPen.TabIndex = 14;
			this.toolTip1.SetToolTip(this.radioButtonPen, "ペンツール(P)");
			// 
			// buttonCut
			// 
			this.buttonCut.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCut.Location = new System.Drawing.Point(132, 64);
			this.buttonCut.Name = "buttonCut";
			this.buttonCut.Size = new System.Drawing.Size(56, 24);
			this.buttonCut.TabIndex = 19;
			this.buttonCut.TabStop = false;
			this.buttonCut.Text = "切り抜き";
			this.toolTip1.SetToolTip(this.buttonCut, "切り抜き(C)");
			this.buttonCut.Click += new System.EventHandler(this.buttonCut_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(136, 132);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(76, 24);
			this.buttonOK.TabIndex = 20;
			this.buttonOK.TabStop = false;
			this.buttonOK.Text = "アイコン作成";
			this.toolTip1.SetToolTip(this.buttonOK, "アイコン作成");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 200;
			this.toolTip1.ShowAlways = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(160, 4);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(64, 24);
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.TabStop = false;
			this.buttonCancel.Text = "キャンセル";
			this.toolTip1.SetToolTip(this.buttonCancel, "キャンセル");
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOpen2
			// 
			this.buttonOpen2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOpen2.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonOpen2.Image")));
			this.buttonOpen2.Location = new System.Drawing.Point(140, 8);
			this.buttonOpen2.Name = "buttonOpen2";
			this.buttonOpen2.Size = new System.Drawing.Size(32, 28);
			this.buttonOpen2.TabIndex = 25;
			this.buttonOpen2.TabStop = false;
			this.toolTip1.SetToolTip(this.buttonOpen2, "画像ファイルを開く(O)");
			this.buttonOpen2.Click += new System.EventHandler(this.buttonToolOpen_Click);
			// 
			// buttonBack
			// 
			this.buttonBack.BackColor = System.Drawing.SystemColors.Control;
			this.buttonBack.Location = new System.Drawing.Point(136, 8);
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.Size = new System.Drawing.Size(96, 24);
			this.buttonBack.TabIndex = 39;
			this.buttonBack.TabStop = false;
			this.buttonBack.Text = "選択範囲を変更";
			this.toolTip1.SetToolTip(this.buttonBack, "選択範囲を変更");
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// buttonToolUndo
			// 
			this.buttonToolUndo.BackColor = System.Drawing.SystemColors.Window;
			this.buttonToolUndo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonToolUndo.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonToolUndo.Image")));
			this.buttonToolUndo.Location = new System.Drawing.Point(148, 100);
			this.buttonToolUndo.Name = "buttonToolUndo";
			this.buttonToolUndo.Size = new System.Drawing.Size(32, 28);
			this.buttonToolUndo.TabIndex = 49;
			this.buttonToolUndo.TabStop = false;
			this.toolTip1.SetToolTip(this.buttonToolUndo, "取り消し(U)");
			this.buttonToolUndo.Click += new System.EventHandler(this.buttonToolUndo_Click);
			// 
			// buttonToolRedo
			// 
			this.buttonToolRedo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonToolRedo.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonToolRedo.Image")));
			this.buttonToolRedo.Location = new System.Drawing.Point(268, 100);
			this.buttonToolRedo.Name = "buttonToolRedo";
			this.buttonToolRedo.Size = new System.Drawing.Size(32, 28);
			this.buttonToolRedo.TabIndex = 50;
			this.buttonToolRedo.TabStop = false;
			this.toolTip1.SetToolTip(this.buttonToolRedo, "やり直す(R)");
			this.buttonToolRedo.Click += new System.EventHandler(this.buttonToolRedo_Click);
			// 
			// radioGridNone
			// 
			this.radioGridNone.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioGridNone.BackColor = System.Drawing.SystemColors.Window;
			this.radioGridNone.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioGridNone.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioGridNone.Image")));
			this.radioGridNone.Location = new System.Drawing.Point(112, 68);
			this.radioGridNone.Name = "radioGridNone";
			this.radioGridNone.Size = new System.Drawing.Size(32, 28);
			this.radioGridNone.TabIndex = 38;
			this.toolTip1.SetToolTip(this.radioGridNone, "グリッドを非表示(G)");
			this.radioGridNone.CheckedChanged += new System.EventHandler(this.radioGridNone_CheckedChanged);
			// 
			// radioGridBlack
			// 
			this.radioGridBlack.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioGridBlack.BackColor = System.Drawing.SystemColors.Window;
			this.radioGridBlack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioGridBlack.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioGridBlack.Image")));
			this.radioGridBlack.Location = new System.Drawing.Point(184, 68);
			this.radioGridBlack.Name = "radioGridBlack";
			this.radioGridBlack.Size = new System.Drawing.Size(32, 28);
			this.radioGridBlack.TabIndex = 39;
			this.toolTip1.SetToolTip(this.radioGridBlack, "グリッドを黒で表示(B)");
			this.radioGridBlack.CheckedChanged += new System.EventHandler(this.radioGridBlack_CheckedChanged);
			// 
			// radioGridWhite
			// 
			this.radioGridWhite.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioGridWhite.BackColor = System.Drawing.SystemColors.Window;
			this.radioGridWhite.Checked = true;
			this.radioGridWhite.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioGridWhite.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioGridWhite.Image")));
			this.radioGridWhite.Location = new System.Drawing.Point(256, 68);
			this.radioGridWhite.Name = "radioGridWhite";
			this.radioGridWhite.Size = new System.Drawing.Size(32, 28);
			this.radioGridWhite.TabIndex = 40;
			this.radioGridWhite.TabStop = true;
			this.toolTip1.SetToolTip(this.radioGridWhite, "グリッドを白で表示(W)");
			this.radioGridWhite.CheckedChanged += new System.EventHandler(this.radioGridWhite_CheckedChanged);
			// 
			// radioPen3
			// 
			this.radioPen3.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioPen3.BackColor = System.Drawing.SystemColors.Control;
			this.radioPen3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioPen3.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioPen3.Image")));
			this.radioPen3.Location = new System.Drawing.Point(60, 8);
			this.radioPen3.Name = "radioPen3";
			this.radioPen3.Size = new System.Drawing.Size(24, 24);
			this.radioPen3.TabIndex = 20;
			this.toolTip1.SetToolTip(this.radioPen3, "3x3ピクセル (3)");
			this.radioPen3.CheckedChanged += new System.EventHandler(this.radioPen3_CheckedChanged);
			// 
			// radioPen2
			// 
			this.radioPen2.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioPen2.BackColor = System.Drawing.SystemColors.Control;
			this.radioPen2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioPen2.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioPen2.Image")));
			this.radioPen2.Location = new System.Drawing.Point(32, 8);
			this.radioPen2.Name = "radioPen2";
			this.radioPen2.Size = new System.Drawing.Size(24, 24);
			this.radioPen2.TabIndex = 19;
			this.toolTip1.SetToolTip(this.radioPen2, "2x2ピクセル (2)");
			this.radioPen2.CheckedChanged += new System.EventHandler(this.radioPen2_CheckedChanged);
			// 
			// radioPen1
			// 
			this.radioPen1.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioPen1.BackColor = System.Drawing.SystemColors.Control;
			this.radioPen1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioPen1.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioPen1.Image")));
			this.radioPen1.Location = new System.Drawing.Point(4, 8);
			this.radioPen1.Name = "radioPen1";
			this.radioPen1.Size = new System.Drawing.Size(24, 24);
			this.radioPen1.TabIndex = 18;
			this.toolTip1.SetToolTip(this.radioPen1, "1x1ピクセル (1)");
			this.radioPen1.CheckedChanged += new System.EventHandler(this.radioPen1_CheckedChanged);
			// 
			// radioPen4
			// 
			this.radioPen4.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioPen4.BackColor = System.Drawing.SystemColors.Control;
			this.radioPen4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioPen4.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioPen4.Image")));
			this.radioPen4.Location = new System.Drawing.Point(88, 8);
			this.radioPen4.Name = "radioPen4";
			this.radioPen4.Size = new System.Drawing.Size(24, 24);
			this.radioPen4.TabIndex = 21;
			this.toolTip1.SetToolTip(this.radioPen4, "4x4ピクセル (4)");
			this.radioPen4.CheckedChanged += new System.EventHandler(this.radioPen4_CheckedChanged);
			// 
			// radioAreaBlack
			// 
			this.radioAreaBlack.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioAreaBlack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioAreaBlack.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioAreaBlack.Image")));
			this.radioAreaBlack.Location = new System.Drawing.Point(152, 32);
			this.radioAreaBlack.Name = "radioAreaBlack";
			this.radioAreaBlack.Size = new System.Drawing.Size(32, 28);
			this.radioAreaBlack.TabIndex = 32;
			this.toolTip1.SetToolTip(this.radioAreaBlack, "選択領域を黒で表示(B)");
			this.radioAreaBlack.CheckedChanged += new System.EventHandler(this.radioAreaBlack_CheckedChanged);
			// 
			// radioAreaWhite
			// 
			this.radioAreaWhite.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioAreaWhite.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioAreaWhite.Image = ((System.Drawing.Bitmap)(resources.GetObject("radioAreaWhite.Image")));
			this.radioAreaWhite.Location = new System.Drawing.Point(220, 32);
			this.radioAreaWhite.Name = "radioAreaWhite";
			this.radioAreaWhite.Size = new System.Drawing.Size(32, 28);
			this.radioAreaWhite.TabIndex = 31;
			this.toolTip1.SetToolTip(this.radioAreaWhite, "選択領域を白で表示(W)");
			this.radioAreaWhite.CheckedChanged += new System.EventHandler(this.radioAreaWhite_CheckedChanged);
			// 
			// panelOpen
			// 
			this.panelOpen.BackColor = System.Drawing.SystemColors.Window;
			this.panelOpen.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label4,
																					this.label3,
																					this.label2,
																					this.label1,
																					this.buttonToolOpen});
			this.panelOpen.Location = new System.Drawing.Point(8, 0);
			this.panelOpen.Name = "panelOpen";
			this.panelOpen.Size = new System.Drawing.Size(384, 188);
			this.panelOpen.TabIndex = 23;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label4.Location = new System.Drawing.Point(172, 40);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(84, 24);
			this.label4.TabIndex = 3;
			this.label4.Text = "してください．";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label3.ForeColor = System.Drawing.Color.Black;
			this.label3.Location = new System.Drawing.Point(72, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 24);
			this.label3.TabIndex = 2;
			this.label3.Text = "ドラッグ＆ドロップ";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label2.Location = new System.Drawing.Point(20, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(52, 24);
			this.label2.TabIndex = 1;
			this.label2.Text = "ファイルを";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label1.Location = new System.Drawing.Point(60, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(196, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "を押して画像ファイルを選択するか";
			// 
			// panelSelect
			// 
			this.panelSelect.BackColor = System.Drawing.SystemColors.Window;
			this.panelSelect.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.radioAreaBlack,
																					   this.radioAreaWhite,
																					   this.label11,
																					   this.label13,
																					   this.label12,
																					   this.groupBox2,
																					   this.label10,
																					   this.label9,
																					   this.label6,
																					   this.radioButtonSelection,
																					   this.label5,
																					   this.buttonCut});
			this.panelSelect.Location = new System.Drawing.Point(8, 0);
			this.panelSelect.Name = "panelSelect";
			this.panelSelect.Size = new System.Drawing.Size(384, 192);
			this.panelSelect.TabIndex = 24;
			this.panelSelect.Visible = false;
			// 
			// label11
			// 
			this.label11.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label11.Location = new System.Drawing.Point(36, 40);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(116, 20);
			this.label11.TabIndex = 33;
			this.label11.Text = "選択範囲の色は，黒";
			// 
			// label13
			// 
			this.label13.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label13.Location = new System.Drawing.Point(260, 40);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(104, 20);
			this.label13.TabIndex = 35;
			this.label13.Text = "に変更できます．";
			// 
			// label12
			// 
			this.label12.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label12.Location = new System.Drawing.Point(188, 40);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(32, 20);
			this.label12.TabIndex = 34;
			this.label12.Text = "と白";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.buttonOpen2,
																					this.label7,
																					this.label32,
																					this.label8,
																					this.label30,
																					this.label31});
			this.groupBox2.Location = new System.Drawing.Point(4, 124);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(376, 68);
			this.groupBox2.TabIndex = 30;
			this.groupBox2.TabStop = false;
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label7.Location = new System.Drawing.Point(160, 48);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(84, 16);
			this.label7.TabIndex = 28;
			this.label7.Text = "してください．";
			// 
			// label32
			// 
			this.label32.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label32.Location = new System.Drawing.Point(8, 16);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(140, 24);
			this.label32.TabIndex = 29;
			this.label32.Text = "画像を選び直す場合は";
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label8.ForeColor = System.Drawing.Color.Black;
			this.label8.Location = new System.Drawing.Point(60, 48);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(96, 16);
			this.label8.TabIndex = 27;
			this.label8.Text = "ドラッグ＆ドロップ";
			// 
			// label30
			// 
			this.label30.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label30.Location = new System.Drawing.Point(8, 48);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(52, 16);
			this.label30.TabIndex = 26;
			this.label30.Text = "ファイルを";
			// 
			// label31
			// 
			this.label31.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label31.Location = new System.Drawing.Point(180, 16);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(188, 20);
			this.label31.TabIndex = 24;
			this.label31.Text = "をクリックしてファイルを選択するか，";
			// 
			// label10
			// 
			this.label10.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label10.Location = new System.Drawing.Point(196, 68);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(100, 20);
			this.label10.TabIndex = 20;
			this.label10.Text = "を押してください．";
			// 
			// label9
			// 
			this.label9.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label9.Location = new System.Drawing.Point(20, 68);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(108, 20);
			this.label9.TabIndex = 13;
			this.label9.Text = "選択が完了したら，";
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label6.Location = new System.Drawing.Point(124, 12);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(188, 20);
			this.label6.TabIndex = 10;
			this.label6.Text = "を用いて，顔を選択してください．";
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label5.Location = new System.Drawing.Point(20, 12);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 20);
			this.label5.TabIndex = 0;
			this.label5.Text = "選択ツール";
			// 
			// panelPen
			// 
			this.panelPen.BackColor = System.Drawing.SystemColors.Window;
			this.panelPen.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.buttonToolUndo,
																				   this.label25,
																				   this.label24,
																				   this.label23,
																				   this.buttonToolRedo,
																				   this.label20,
																				   this.label17,
																				   this.label21,
																				   this.radioGridNone,
																				   this.label22,
																				   this.radioGridBlack,
																				   this.label19,
																				   this.label18,
																				   this.label16,
																				   this.radioGridWhite,
																				   this.groupBox1,
																				   this.groupBox3,
																				   this.label26,
																				   this.label15,
																				   this.label14,
																				   this.radioButtonPen,
																				   this.buttonOK,
																				   this.label27});
			this.panelPen.Location = new System.Drawing.Point(8, 0);
			this.panelPen.Name = "panelPen";
			this.panelPen.Size = new System.Drawing.Size(384, 192);
			this.panelPen.TabIndex = 25;
			this.panelPen.Visible = false;
			// 
			// label25
			// 
			this.label25.BackColor = System.Drawing.SystemColors.Window;
			this.label25.Location = new System.Drawing.Point(304, 108);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(76, 23);
			this.label25.TabIndex = 53;
			this.label25.Text = "を利用します．";
			// 
			// label24
			// 
			this.label24.BackColor = System.Drawing.SystemColors.Window;
			this.label24.Location = new System.Drawing.Point(184, 108);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(84, 23);
			this.label24.TabIndex = 52;
			this.label24.Text = "を，やり直すには";
			// 
			// label23
			// 
			this.label23.BackColor = System.Drawing.SystemColors.Window;
			this.label23.Location = new System.Drawing.Point(20, 108);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(124, 23);
			this.label23.TabIndex = 51;
			this.label23.Text = "描画を一つ取り消すには";
			// 
			// label20
			// 
			this.label20.BackColor = System.Drawing.SystemColors.Window;
			this.label20.Location = new System.Drawing.Point(148, 76);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(32, 23);
			this.label20.TabIndex = 46;
			this.label20.Text = "黒色";
			// 
			// label17
			// 
			this.label17.BackColor = System.Drawing.SystemColors.Window;
			this.label17.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.label17.Location = new System.Drawing.Point(92, 44);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(40, 23);
			this.label17.TabIndex = 42;
			this.label17.Text = "4段階";
			// 
			// label21
			// 
			this.label21.BackColor = System.Drawing.SystemColors.Window;
			this.label21.Location = new System.Drawing.Point(220, 76);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(30, 23);
			this.label21.TabIndex = 47;
			this.label21.Text = "白色";
			// 
			// label22
			// 
			this.label22.BackColor = System.Drawing.SystemColors.Window;
			this.label22.Location = new System.Drawing.Point(292, 76);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(88, 23);
			this.label22.TabIndex = 48;
			this.label22.Text = "に変更できます．";
			// 
			// label19
			// 
			this.label19.BackColor = System.Drawing.SystemColors.Window;
			this.label19.Location = new System.Drawing.Point(20, 76);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(88, 23);
			this.label19.TabIndex = 45;
			this.label19.Text = "グリッドは非表示";
			// 
			// label18
			// 
			this.label18.BackColor = System.Drawing.SystemColors.Window;
			this.label18.Location = new System.Drawing.Point(252, 44);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(88, 23);
			this.label18.TabIndex = 44;
			this.label18.Text = "に変更できます．";
			// 
			// label16
			// 
			this.label16.BackColor = System.Drawing.SystemColors.Window;
			this.label16.Location = new System.Drawing.Point(20, 44);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(72, 23);
			this.label16.TabIndex = 41;
			this.label16.Text = "ペンの太さは";
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.radioPen3,
																					this.radioPen2,
																					this.radioPen1,
																					this.radioPen4});
			this.groupBox1.Location = new System.Drawing.Point(132, 32);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(116, 36);
			this.groupBox1.TabIndex = 43;
			this.groupBox1.TabStop = false;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label34,
																					this.buttonBack,
																					this.label33});
			this.groupBox3.Location = new System.Drawing.Point(4, 156);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(380, 36);
			this.groupBox3.TabIndex = 33;
			this.groupBox3.TabStop = false;
			// 
			// label34
			// 
			this.label34.Location = new System.Drawing.Point(244, 16);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(94, 12);
			this.label34.TabIndex = 40;
			this.label34.Text = "を押してください．";
			// 
			// label33
			// 
			this.label33.Location = new System.Drawing.Point(4, 16);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(132, 12);
			this.label33.TabIndex = 38;
			this.label33.Text = "選択範囲を選び直すには";
			// 
			// label26
			// 
			this.label26.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label26.Location = new System.Drawing.Point(8, 140);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(124, 16);
			this.label26.TabIndex = 28;
			this.label26.Text = "塗りつぶしが完了したら，";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(104, 12);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(192, 23);
			this.label15.TabIndex = 15;
			this.label15.Text = "を用いて，背景を塗りつぶしてください．";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(8, 12);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(60, 23);
			this.label14.TabIndex = 0;
			this.label14.Text = "ペンツール";
			// 
			// label27
			// 
			this.label27.Location = new System.Drawing.Point(220, 140);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(124, 16);
			this.label27.TabIndex = 29;
			this.label27.Text = "を押してください．";
			// 
			// panelCancel
			// 
			this.panelCancel.BackColor = System.Drawing.SystemColors.Window;
			this.panelCancel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.label29,
																					   this.label28,
																					   this.buttonCancel});
			this.panelCancel.Location = new System.Drawing.Point(8, 192);
			this.panelCancel.Name = "panelCancel";
			this.panelCancel.Size = new System.Drawing.Size(384, 28);
			this.panelCancel.TabIndex = 31;
			// 
			// label29
			// 
			this.label29.BackColor = System.Drawing.SystemColors.Window;
			this.label29.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label29.Location = new System.Drawing.Point(232, 8);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(92, 16);
			this.label29.TabIndex = 31;
			this.label29.Text = "を押してください．";
			// 
			// label28
			// 
			this.label28.BackColor = System.Drawing.SystemColors.Window;
			this.label28.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label28.Location = new System.Drawing.Point(8, 8);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(148, 16);
			this.label28.TabIndex = 30;
			this.label28.Text = "アイコン作成をやめる場合は，";
			// 
			// IconForm
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(402, 608);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		   this.panelCancel,
																		   this.pictureBox1,
																		   this.panelPen,
																		   this.panelOpen,
																		   this.panelSelect});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "IconForm";
			this.Text = "顔アイコンを作成します";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IconForm_KeyDown);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.iconForm_DragEnter);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.iconForm_DragDrop);
			this.panelOpen.ResumeLayout(false);
			this.panelSelect.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.panelPen.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.panelCancel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void buttonToolOpen_Click(object sender, System.EventArgs e)
		{
			OpenImageDialog();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// clipBmp is null until a crop has been made.
			if(clipBmp != null){
				CreateFaceIcon();
				this.Close();
			}else{
				MessageBox.Show("顔アイコンの作成は完了していません．");
			}
			
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void radioButtonSelection_CheckedChanged(object sender, System.EventArgs e)
		{
			// Fires on both check and uncheck, setting the select tool with a crosshair cursor
			// each time.
			mode.tool = ToolMode.SELECT;
			pictureBox1.Cursor = Cursors.Cross;
		}

		private void radioButtonMove_CheckedChanged(object sender, System.EventArgs e)
		{
			mode.tool = ToolMode.MOVE;
			pictureBox1.Cursor = Cursors.SizeAll;
		}

		private void radioButtonPen_CheckedChanged(object sender, System.EventArgs e)
		{
			mode.tool = ToolMode.PEN;
			pictureBox1.Cursor = Cursors.Arrow;
		}

		#region pictureBox events
		private void iconForm_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Takes a single dropped file; more than one is refused with a message and nothing
			// changes.
			string[] data = (string[])e.Data.GetData(DataFormats.FileDrop);

			if(data.Length>1){
				MessageBox.Show("ファイルはひとつだけドラッグアンドドロップしてください");
				return;
			}
			LoadImage(data[0]);
			mode.tool = ToolMode.SELECT;
			ChangeFormState(mode.tool);
			
		}

		private void iconForm_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Accepts only file drops, shown as a copy.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		private void pictureBox1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string[] data = (string[])e.Data.GetData(DataFormats.FileDrop);
			
			if(data.Length>1){
				MessageBox.Show("ファイルはひとつだけドラッグアンドドロップしてください");
				return;
			}
			LoadImage(data[0]);
			mode.tool = ToolMode.SELECT;
			ChangeFormState(mode.tool);
		}

		private void pictureBox1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}
		#endregion

		private void buttonToolUndo_Click(object sender, System.EventArgs e)
		{
			UndoStroke();
		}

		private void buttonToolRedo_Click(object sender, System.EventArgs e)
		{
			RedoStroke();
		}

		private void buttonCut_Click(object sender, System.EventArgs e)
		{
			ClipSelection();
		}

		/// <summary>
		/// Recolors the existing pens in place instead of replacing them as SetPen does.
		/// </summary>
		private void radioAreaBlack_CheckedChanged(object sender, System.EventArgs e)
		{
			mode.tool = ToolMode.SELECT;
			selectRegion.Pen.Color = Color.Black;
			selectRegion.PenBold.Color = Color.Black;
			UpdateGraphics();
		}

		private void radioAreaWhite_CheckedChanged(object sender, System.EventArgs e)
		{
			mode.tool = ToolMode.SELECT;
			selectRegion.Pen.Color = Color.White;
			selectRegion.PenBold.Color = Color.White;
			UpdateGraphics();
		}

		/// <summary>
		/// Hides the grid and repaints the pen view.
		/// </summary>
		private void radioGridNone_CheckedChanged(object sender, System.EventArgs e)
		{
			mode.tool = ToolMode.PEN;
			grid.visible = false;
			UpdateGraphics();
		}

		/// <summary>
		/// The old grid pen is disposed before being replaced.
		/// </summary>
		private void radioGridBlack_CheckedChanged(object sender, System.EventArgs e)
		{
			mode.tool = ToolMode.PEN;
			grid.visible = true;
			grid.pen.Dispose();
			grid.pen = new Pen(Color.Black, 0.5f);
			UpdateGraphics();
		}

		private void radioGridWhite_CheckedChanged(object sender, System.EventArgs e)
		{
			mode.tool = ToolMode.PEN;
			grid.visible = true;
			grid.pen.Dispose();
			grid.pen = new Pen(Color.White, 0.5f);
			UpdateGraphics();
		}

		/// <summary>
		/// Sets the dab size in cells and redraws, so the cursor box resizes at once.
		/// </summary>
		private void radioPen1_CheckedChanged(object sender, System.EventArgs e)
		{
			penSize = 1;
			UpdateGraphics();
		}

		private void radioPen2_CheckedChanged(object sender, System.EventArgs e)
		{
			penSize = 2;
			UpdateGraphics();
		}

		private void radioPen3_CheckedChanged(object sender, System.EventArgs e)
		{
			penSize = 3;
			UpdateGraphics();
		}

		private void radioPen4_CheckedChanged(object sender, System.EventArgs e)
		{
			penSize = 4;
			UpdateGraphics();
		}

		private void buttonBack_Click(object sender, System.EventArgs e)
		{
			// filledPixels and the undo history are kept, so cropping again reuses the old mask.
			mode.tool = ToolMode.SELECT;
			ChangeFormState(mode.tool);
			// A fresh copy of resizeBmp replaces the cropped view, so selection drawing no longer
			// paints on the pen view.
			ShowPicture(new Bitmap(resizeBmp));
			UpdateGraphics();
		}
	}
}
