/*
 * Converts a Bitmap into a 256-colour icon file. The constructor saves the bitmap as a temporary
 * BMP, reads it back and keeps only the pixel bytes after the headers. CreateBitmapIcon then
 * builds a palette from the most frequent colours and maps each pixel to its nearest palette
 * entry. It derives a mask from the pixels mapped to index 0 and writes headers, palette, index
 * pixels and mask, in that order. ImageSize holds the row widths and buffer sizes these steps
 * share, and both header objects are built from it.
 */
using System;
using System.Drawing;

namespace FaceIcon
{
    /// <summary>
    /// Row widths and buffer sizes derived once from the pixel dimensions.
    /// </summary>
    class ImageSize
    {
        public int width;
        public int height;
        public long dataSize;
        public int arrayWidth;
        public int indexWidth;
        public int indexSize;
        public int maskWidth;
        public int maskSize;
        
        public ImageSize(int width, int height) {
            this.width = width;
            this.height = height;
            // Source rows use four bytes per pixel, read as blue, green, red and a fourth byte
            // that is ignored.
            arrayWidth = width * 4;
            // Index rows hold one byte per pixel, padded to a multiple of 4, e.g. width 30 gives
            // 32.
            indexWidth = (width + 3) & ~3;
            indexSize = indexWidth * height;
            // Gives one mask bit per pixel, rounded up to whole bytes and then to a multiple of 4
            // bytes, e.g. indexWidth 32 gives 4 bytes and indexWidth 36 or 40 gives 5, rounded to 8.
            maskWidth = ((indexWidth + 7) / 8 + 3) & ~3;
            maskSize = maskWidth * height;
        }
    }

    public class UtilBitmap
    {
        private ImageSize imageSize;
        private string iconPath;
        private BitmapInfoHeader biHeader;
        private IconFileHeader ifHeader;
        private byte[] imageBytes;
        /// <summary>
        /// Pixel rows of the saved BMP, arrayWidth bytes each.
        /// </summary>
        private byte[] imageDataBytes;
        
        public UtilBitmap(string path, Bitmap bmp) {
            this.iconPath = path;
            imageSize = new ImageSize(bmp.Width, bmp.Height);
            biHeader = new BitmapInfoHeader(imageSize);
            ifHeader = new IconFileHeader(imageSize);
            imageBytes = this.GetImageBytes(iconPath + ".tmp", bmp);
            // Skips 54 bytes, the 14-byte BMP file header plus the 40-byte info header, so the
            // copy starts at the pixel data; this assumes no colour table sits between them.
            int copyStart = 54;
            imageDataBytes = new byte[imageBytes.Length - copyStart];
            for (int i = 0; i < imageBytes.Length - copyStart; i++) {
                imageDataBytes[i] = imageBytes[i + copyStart];
            }
        }

        /// <summary>
        /// The four steps must run in this order, since each fills arrays the next one reads; the
        /// colour arrays are fresh objects on every call.
        /// </summary>
        public void CreateBitmapIcon() {
            ColorCount[] colorCounts = new ColorCount[4096];
            ColorPalete[] colorPaletes = new ColorPalete[256];
            
            for (int i = 0; i < 4096; i++) colorCounts[i] = new ColorCount();
            for (int i = 0; i < 256; i++) colorPaletes[i] = new ColorPalete();
            
            this.CreateIndexPalete(colorCounts, colorPaletes);
            byte[] indexImageBytes = this.CreateIndexImage(colorCounts, colorPaletes);
            byte[] maskImageBytes = this.CreateMaskImage(ref indexImageBytes);
            this.WriteIconFile(iconPath, colorPaletes, ref indexImageBytes, ref maskImageBytes);
        }
        
        private byte[] GetImageBytes(string tempPath, Bitmap tempBmp) {
            // The file only serves to get the BMP encoding as bytes and is deleted once it has
            // been read back.
            tempBmp.Save(tempPath, System.Drawing.Imaging.ImageFormat.Bmp);

            System.IO.FileStream fileStream = new System.IO.FileStream(tempPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] imageBytes = new byte[fileStream.Length];
            fileStream.Read(imageBytes, 0, (int)fileStream.Length);
            fileStream.Close();
            System.IO.File.Delete(iconPath + ".tmp");
            return imageBytes;
        }

        private void CreateIndexPalete(ColorCount[] colorCounts, ColorPalete[] colorPaletes) {
            // Each entry is tagged with its own 12-bit code, so after sorting every count still
            // knows which colour it belongs to.
            for (int loop = 0; loop < 4096; loop++) {
                colorCounts[loop].count = 0;
                colorCounts[loop].color = (short)loop;
            }

            for (int y = 0; y < imageSize.height; y++) {
                for (int x = 0; x < imageSize.width; x++) {
                    int blue = imageDataBytes[y * imageSize.arrayWidth + x * 4] / 16;
                    int green = imageDataBytes[y * imageSize.arrayWidth + x * 4 + 1] / 16;
                    int red = imageDataBytes[y * imageSize.arrayWidth + x * 4 + 2] / 16;
                    // Dividing by 16 keeps the top 4 bits of each channel, e.g. blue 200, green
                    // 100, red 255 give 12, 6 and 15, so the code is 15*256 + 6*16 + 12 = 3948.
                    int dataIndex = red * 256 + green * 16 + blue;
                    colorCounts[dataIndex].count++;
                }
            }
            
            // Partial exchange sort: after pass loop1, slot loop1 holds the largest count among
            // slots loop1 to 4095. Slots 0 to 255 therefore end as the 256 most frequent codes in
            // descending order, and equal counts never swap.
            for (int loop1 = 0; loop1 < 256; loop1++)
                for (int loop2 = loop1 + 1; loop2 < 4096; loop2++) {
                    if (colorCounts[loop1].count < colorCounts[loop2].count) {
                        ColorCount temp = colorCounts[loop1];
                        colorCounts[loop1] = colorCounts[loop2];
                        colorCounts[loop2] = temp;
                    }
                }
            
            // Fills slots 1 to 254 only, because 0 and 255 are set to black and white below; slot
            // n takes the n-th most frequent colour, colorCounts[n - 1]. A candidate that is black
            // or white is skipped, so that slot keeps whatever the ColorPalete constructor set.
            for (int loop = 1; loop < 255; loop++) {
                // Decodes the code back to 8-bit channels, e.g. 3948 gives red 240, green 96, blue
                // 192; a channel built this way is at most 240.
                byte red = (byte)(((colorCounts[loop - 1].color & 0xF00) / 256) * 16);
                byte green = (byte)(((colorCounts[loop - 1].color & 0x0F0) / 16) * 16);
                byte blue = (byte)((colorCounts[loop - 1].color & 0x00F) * 16);
                if (((red != 0) || (green != 0) || (blue != 0)) && ((red != 255) || (green != 255) || (blue != 255))){
                    colorPaletes[loop].blue = blue;
                    colorPaletes[loop].green = green;
                    colorPaletes[loop].red = red;
                }
            }
            
            // Black and white are fixed at the two ends regardless of the image's colours; index 0
            // also decides the mask.
            colorPaletes[0].red = 0;
            colorPaletes[0].green = 0;
            colorPaletes[0].blue = 0;
            colorPaletes[255].red = 255;
            colorPaletes[255].green = 255;
            colorPaletes[255].blue = 255;
        }
        
        private byte[] CreateIndexImage(ColorCount[] colorCounts, ColorPalete[] colorPaletes) {
            byte[] indexImageBytes = new byte[imageSize.indexSize];
            for (int y = 0; y < imageSize.height; y++) {
                for (int x = 0; x < imageSize.width; x++) {
                    int blue = imageDataBytes[y * imageSize.arrayWidth + x * 4];
                    int green = imageDataBytes[y * imageSize.arrayWidth + x * 4 + 1];
                    int red = imageDataBytes[y * imageSize.arrayWidth + x * 4 + 2];
                    int dRed = colorPaletes[0].red;
                    int dGreen = colorPaletes[0].green;
                    int dBlue = colorPaletes[0].blue;
                    // Squared distance on the full 8-bit values, starting from entry 0; the strict
                    // comparison below means a tie keeps the lower index.
                    double value = Math.Pow(dRed - red, 2) + Math.Pow(dGreen - green, 2) + Math.Pow(dBlue - blue, 2);
                    byte colorIndex = 0;
                    for (int loop = 1; loop < 256; loop++) {
                        dRed = colorPaletes[loop].red;
                        dGreen = colorPaletes[loop].green;
                        dBlue = colorPaletes[loop].blue;
                        double dValue = Math.Pow(dRed - red, 2) + Math.Pow(dGreen - green, 2) + Math.Pow(dBlue - blue, 2);
                        if (dValue < value) {
                            value = dValue;
                            colorIndex = (byte)loop;
                        }
                    }
                    // Padding bytes at the end of each index row are never written and stay 0.
                    indexImageBytes[y * imageSize.indexWidth + x] = colorIndex;
                }
            }
            return indexImageBytes;
        }
        
        private byte[] CreateMaskImage(ref byte[] indexImageBytes) {
            byte[] maskImageBytes = new byte[imageSize.maskSize];
            // Bits run from the most significant down, so the leftmost pixel of each group of
            // eight takes the high bit.
            byte[] maskByte = {0x80, 0x40, 0x20, 0x10, 0x8, 0x4, 0x2, 0x1};
            
            for (int y = 0; y < imageSize.height; y++) {
                // posX and posBit restart on every row, so each row starts at its own
                // maskWidth-aligned offset.
                int posX = 0;
                int posBit = 0;
                for (int x = 0; x < imageSize.width; x++) {
                    // Every pixel mapped to index 0 (black) gets its mask bit set; in an icon AND
                    // mask a set bit makes that pixel transparent, so black areas of the image
                    // come out see-through.
                    if (indexImageBytes[y * imageSize.indexWidth + x] == 0x00) maskImageBytes[y * imageSize.maskWidth + posX] |= maskByte[posBit];
                    posBit++;
                    if (posBit == 8) {
                        posX++;
                        posBit = 0;
                    }
                }
            }
            return maskImageBytes;
        }

        private void WriteIconFile(string iconPath, ColorPalete[] colorPaletes, ref byte[] indexImageBytes, ref byte[] maskImageBytes) {
            byte[] ifBytes = ifHeader.ToBytes();
            byte[] biBytes = biHeader.ToBytes();

            // FileMode.Create replaces any existing file at iconPath.
            System.IO.FileStream fileStream = new System.IO.FileStream(iconPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
            fileStream.Write(ifBytes, 0, ifBytes.Length);
            fileStream.Write(biBytes, 0, biBytes.Length);
            
            // Each palette entry takes four bytes in blue, green, red, reserved order, 1024 bytes
            // for all 256 entries.
            for (int i = 0; i < 256; i++) {
                fileStream.WriteByte(colorPaletes[i].blue);
                fileStream.WriteByte(colorPaletes[i].green);
                fileStream.WriteByte(colorPaletes[i].red);
                fileStream.WriteByte(colorPaletes[i].reserved);
            }
            
            // The index pixels and then the mask follow the palette directly, sized by indexSize
            // and maskSize from ImageSize.
            fileStream.Write(indexImageBytes, 0, indexImageBytes.Length);
            fileStream.Write(maskImageBytes, 0, maskImageBytes.Length);

            fileStream.Close();
        }
    }
}
