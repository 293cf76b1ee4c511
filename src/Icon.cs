/*
	Icon.cs
	ICOファイルの出力を司る
*/

using System;
using System.Drawing;

namespace FaceIcon{
	// .icoファイルのヘッダ
	class IconFileHeader{
		/// <summary>
		/// ToBytes writes these fields in declaration order with widths 2,2,2,1,1,1,1,2,2,4,4
		/// bytes, 22 in all.
		/// </summary>
		public short reserved1;
		public short type;
		public short imageCount;
		public byte width;
		public byte height;
		public byte colorDepth;
		public byte reserved2;
		public short planes;
		public short bitsPerPixel;
		public int size;
		public int offset;

		public IconFileHeader(ImageSize imageSize){
			reserved1=0;
			type=1;
			imageCount=1;
			// The byte cast keeps the low 8 bits, so a width of 256 is stored as 0.
			width=(byte)imageSize.width;
			height=(byte)imageSize.height;
			colorDepth=0;
			reserved2=0;
			planes=0;
			bitsPerPixel=0;
			// 1064 is the 40-byte BitmapInfoHeader plus 256 four-byte ColorPalete entries for 8
			// bits per pixel; the index and mask bytes follow.
			size=1064+imageSize.indexSize+imageSize.maskSize;
			// 22 is this header's own length, so the image block starts right after it.
			offset=22;
		}
		// *.icoファイルに埋め込むべきバイナリ列を返す
		public byte[] ToBytes(){
			byte[] bytes=new byte[22];
			// Field i fills bytes cut[i] through cut[i+1]-1. For example, width (i=3) fills byte 6
			// only, and size (i=9) fills bytes 14 to 17.
			int [] cut={0,2,4,6,7,8,9,10,12,14,18,22};
			int[] array={
					reserved1,
					type,
					imageCount,
					width,
					height,
					colorDepth,
					reserved2,
					planes,
					bitsPerPixel,
					size,
					offset
				   };

			for(int i=0;i<cut.Length-1;++i){
				for(int j=cut[i];j<cut[i+1];++j){
					// Each field is widened to int, and only its first bytes are kept, which on a
					// little-endian machine are the low-order bytes.
					bytes[j]=BitConverter.GetBytes(array[i])[j-cut[i]];
				}
			}
			return bytes;
		}
	}
	// .icoファイルの情報を格納するブロック
	class BitmapInfoHeader{
		public int size;
		public int width;
		public int height;
		public short planes;
		public short bitPerPixel;
		public int compression;
		public int sizeImage;
		public int pixelPerMeterX;
		public int pixelPerMeterY;
		public int colorPalete;
		public int colorImportant;

		public BitmapInfoHeader(ImageSize imageSize){
			size=40;
			width=imageSize.width;
			// The stored height is doubled because the block covers both the color index rows and
			// the mask rows.
			height=imageSize.height*2;
			planes=1;
			bitPerPixel=8;
			// compression, colorPalete and colorImportant are not set and stay 0.
			sizeImage=imageSize.indexSize+imageSize.maskSize;
			pixelPerMeterX=0;
			pixelPerMeterY=0;
		}
		// *.icoファイルに埋め込むべきバイナリ列を返す
		public byte[] ToBytes(){
			byte[] bytes=new byte[40];
			// Widths are 4,4,4,2,2, then six fields of 4 bytes, making 40 bytes that match size.
			int [] cut={0,4,8,12,14,16,20,24,28,32,36,40};

			int[] array={
						   size,
						   width,
						   height,
						   planes,
						   bitPerPixel,
						   compression,
						   sizeImage,
						   pixelPerMeterX,
						   pixelPerMeterY,
						   colorPalete,
						   colorImportant
					   };
			for(int i=0;i<cut.Length-1;++i){
				for(int j=cut[i];j<cut[i+1];++j){
					bytes[j]=BitConverter.GetBytes(array[i])[j-cut[i]];
				}
			}
			return bytes;
		}
	}
	/// <summary>
	/// Four bytes per entry; 256 entries make up 1024 of the 1064 bytes counted in
	/// IconFileHeader.size.
	/// </summary>
	class ColorPalete{
		public byte red;
		public byte green;
		public byte blue;
		public byte reserved;
	}

	class ColorCount{
		public int count;
		public short color;
	}
}
