/*
 * Алгоритм:
 * Определить размер изобажения
 * Определить размер, который займёт текст
 * Нарисовать текст в углах, по контуру
 * Подогнать размер текста, чтобы уместился
 * сохранить в jpeg
 * 
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;

namespace Brivanex.Graphics
{
	/// <summary>
	/// Stamps a text watermark onto a copy of an existing image file and saves the result as a
	/// JPEG. The constructor fixes the source path. The font name, bold, italic and output path
	/// properties are read by GenerateWatermark, so they must be set before it is called.
	/// GenerateWatermark copies the photo into a new bitmap and shrinks the font until the text
	/// fits the width. It then draws up to three shadowed copies down the left edge (top, middle,
	/// bottom) wherever they don't overlap, and mirrors those rows on the right edge when two text
	/// widths fit.
	/// </summary>
	public class Watermark
	{
		private string filename;
		private string outputJPG = @"C:\WATERMARK.JPG";
		private string watermarkFont = "verdana";
		private bool bold = false;
		private bool italic = false;
		
		public Watermark(string filename)
		{
			// Existence is checked only here; the file is opened later by GenerateWatermark, which
			// can still fail if the file has gone by then.
			if (File.Exists(filename)){
				this.filename = filename;
			}else{
				throw new Exception("Filename "+filename+" does not exists");
			}
			
		}
		public string OutputJPG{
			get{ return outputJPG; }
			set{ outputJPG = value; }
		}
		public string WatermarkFont{
			get{ return watermarkFont; }
			set{ watermarkFont = value; }
		}
		
		public bool Bold{
			get{ return this.bold; }
			set{ this.bold = value; }
		}
		public bool Italic{
			get{ return this.italic; }
			set{ this.italic = value; }
		}
		
		public void GenerateWatermark(string text, int fontSize){
			try{
			// Both brushes have alpha 50 of 255. Each copy is drawn in black first, then in white
			// 2 px right and down, giving a faint embossed shadow.
			SolidBrush semiTransBrush2 = new SolidBrush(Color.FromArgb(50, 255, 255, 255));
			SolidBrush semiTransBrush = new SolidBrush(Color.FromArgb(50, 0, 0, 0));
			FontStyle fontStyle = FontStyle.Regular;
			// Counts the left-column rows drawn (1 to 3); the right column reuses it so both
			// columns cover the same rows.
			int watermarks = 0;
			if(this.Bold)
				fontStyle = fontStyle | FontStyle.Bold;
			if(this.Italic)
				fontStyle = fontStyle | FontStyle.Italic;
			Font aFont = new Font(watermarkFont,fontSize,fontStyle);
			Image imgPhoto = Image.FromFile(this.filename);
			int phWidth = imgPhoto.Width;
			int phHeight = imgPhoto.Height;
			Bitmap bmPhoto = new Bitmap(phWidth,phHeight);
			System.Drawing.Graphics grPhoto = System.Drawing.Graphics.FromImage(bmPhoto);
			grPhoto.DrawImage(imgPhoto,
			                  0,0,
			                  phWidth,
			                  phHeight);
			// The photo is copied now, so its file is released before the save, which may write
			// over it, and before any throw below.
			imgPhoto.Dispose();
			grPhoto.SmoothingMode = SmoothingMode.AntiAlias;
			///////////////////////////
			SizeF crSize = grPhoto.MeasureString(text,aFont);
			int yLocOne = 0,yLocTwo = 0;
			///////////////////////////////
			// Уменьшаем размер шрифта
			///////////////////////////////
			while(crSize.Width+40> phWidth)
			{
				// Drops one point per pass until the text width plus 40 px fits, leaving 20 px on
				// each side. For example, 520 px text on a 500 px photo retries at 23, 22 and so
				// on. Reaching 0 points makes the Font constructor throw.
				aFont.Dispose();
				aFont = new Font(this.WatermarkFont,
				                 fontSize=fontSize-1, fontStyle);
				crSize = grPhoto.MeasureString(text,aFont);
			}
			///////////////////////////////
			// Водяной знак нарисовать невозможно
			///////////////////////////////
			if(crSize.Height> phHeight)
			{
				// Checked only after the width fit, so a too-tall text is rejected before anything
				// is saved.
				throw new Exception("Watermark is bigger than the image");
			}
			///////////////////////////////
			// Первая тень
			///////////////////////////////
			grPhoto.DrawString(text,aFont,semiTransBrush,20,20);
			grPhoto.DrawString(text,aFont,semiTransBrush2,22,22);
			//#########################
			yLocOne = 20;
			// Bottom edge of the top row; later rows are placed only below this.
			yLocTwo = Convert.ToInt32(yLocOne + crSize.Height);
			watermarks++;
			///////////////////////////////
			// Вторая тень
			///////////////////////////////
			if(((phHeight - crSize.Height)/2) > yLocTwo)
			{
				// With a 600 px photo and 30 px text, the middle row sits at y = 285, which is
				// clear of the top row's bottom at 50. On a 100 px photo, (100-30)/2 = 35 is not
				// above 50, so the middle row is skipped.
				yLocOne = Convert.ToInt32((phHeight - crSize.Height)/2);
				yLocTwo = Convert.ToInt32(yLocOne + crSize.Height);
				grPhoto.DrawString(text,aFont,semiTransBrush,20,
				                   (phHeight - crSize.Height)/2);
				grPhoto.DrawString(text,aFont,semiTransBrush2,22,
				                   ((phHeight - crSize.Height)/2)+2);
				watermarks++;
			}
			///////////////////////////////
			// Третья тень
			///////////////////////////////
			if((phHeight - crSize.Height-20) > yLocTwo)
			{
				// The bottom row sits 20 px above the lower edge, for example y = 550 on a 600 px
				// photo. It is drawn only if that is below the previous row's bottom.
				grPhoto.DrawString(text,aFont,
				                   semiTransBrush,20,phHeight - crSize.Height-20);
				grPhoto.DrawString(text,aFont,
				                   semiTransBrush2,22,phHeight - crSize.Height-20+2);
				watermarks++;
			}
			//#########################
			if((crSize.Width * 2) < phWidth)
			{
				///////////////////////////////
				// Первая тень
				///////////////////////////////
				if(watermarks>=1)
				{
					// The x position mirrors the 20 px left margin. The top row is always drawn,
					// so this branch runs whenever the width test passes.
					grPhoto.DrawString(text,aFont,
					                   semiTransBrush,(phWidth-crSize.Width-20),20);
					grPhoto.DrawString(text,aFont,
					                   semiTransBrush2,(phWidth-crSize.Width-20)+2,22);
				}
				///////////////////////////////
				// Вторая тень
				///////////////////////////////
				if(watermarks>=2)
				{
					grPhoto.DrawString(text,aFont,
					                   semiTransBrush,(phWidth-crSize.Width-20),
					                   ((phHeight - crSize.Height)/2));
					grPhoto.DrawString(text,aFont,
					                   semiTransBrush2,((phWidth-crSize.Width-20)+2),
					                   ((phHeight - crSize.Height)/2)+2);
				}
				///////////////////////////////
				// Третья тень
				///////////////////////////////
				if(watermarks>=3)
				{
					grPhoto.DrawString(text,aFont,
					                   semiTransBrush,(phWidth-crSize.Width-20),
					                   phHeight - crSize.Height-20);
					grPhoto.DrawString(text,aFont,semiTransBrush2,
					                   (phWidth-crSize.Width-20)+2,
					                   (phHeight - crSize.Height-20)+2);
				}
				
			}//endif
			///////////////////////////////
			// Сохраняем как JPEG
			///////////////////////////////
			bmPhoto.Save(this.OutputJPG,ImageFormat.Jpeg);
			// The graphics, bitmap, font and brushes are released only after the JPEG is written.
			grPhoto.Dispose();
			bmPhoto.Dispose();
			aFont.Dispose();
			semiTransBrush.Dispose();
			semiTransBrush2.Dispose();
			}catch(Exception ex){
				// The size errors above reach the caller through this rethrow.
				throw ex;
			}
		}//endfunc
	}
}
