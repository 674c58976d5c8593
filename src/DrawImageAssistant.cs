/*
 * Renders a fixed schematic of the test setup into a bitmap: a bordered background, a square pile
 * outline near the bottom-left with a short centre mark, an H0 vertical dimension line above it,
 * an L horizontal line from the pile centre to the right edge, a 振源 label at the top right, a
 * slanted line from the pile corner toward the top, and a two-line 钻孔 label at the bottom-left.
 * GetFontSize picks the text size from the picture mode, and all positions are derived from the
 * requested width and height, so one call yields the whole image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace SOLVEZA
{
    public class DrawImageAssistant
    {
        //0表示打印，1-----屏幕显示
        // 绘制桩头.

        public RenderTargetBitmap DrawSeismicFocusImg(
            double width,double height,
            Color clr_bk,int PicMode = 0)
        {
            FormattedText formattedText = null;
            int SPACE = 5;                                      // 边距
            int fontsize = GetFontSize(PicMode);               // 字号
            // Convert.ToInt32 rounds, so print size 12 gives 16 and screen size 7 gives 9; this
            // height is the left margin kept free for the 钻孔 label.
            int fontHeight = Convert.ToInt32(fontsize * 1.333333); // 相同的px字号

            // The square side is one sixth of the shorter edge; for a 300×240 image, zzSize is 40.
            double zzSize = (Math.Min(width, height) / 6);                    //L到柱子轮廓的大小，采用的是正方形
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            Rect rect = new Rect(0, 0, width, height);

            SolidColorBrush myBrushBK = new SolidColorBrush(clr_bk);
            drawingContext.DrawRectangle(myBrushBK, null, rect);//背景绘制
            myBrushBK = null;
            Pen pen00 = new Pen(new SolidColorBrush(Colors.Black), 1);
            // A frozen pen cannot be changed afterwards, and WPF can reuse it across every
            // DrawLine below without tracking changes.
            pen00.Freeze();

            drawingContext.DrawLine(pen00, new Point(SPACE + fontHeight, SPACE), new Point(width, SPACE));  //绘制h0粗边上那横条线     H0标注
            formattedText = ShareElement.GetFormattedText("H0", fontsize, 
                App.PrintPageInfo.NormalFontName, FlowDirection.LeftToRight, 0);
            // H0 is centred horizontally on the square's middle and vertically at the midpoint of
            // the free height above the square, and the two vertical lines that follow stop and
            // start half a text height around that point, leaving a gap for the label.
            drawingContext.DrawText(formattedText, new Point(SPACE + fontHeight + zzSize / 2 - formattedText.Width / 2, (height - zzSize) / 2 - formattedText.Height / 2));//绘制H0文本
            //画H0上方的竖线
            drawingContext.DrawLine(pen00, new Point(SPACE + fontHeight + zzSize / 2, SPACE),
                                            new Point(SPACE + fontHeight + zzSize / 2, (height - zzSize) / 2 - formattedText.Height / 2));
            //画H0下方的竖线
            drawingContext.DrawLine(pen00, new Point(SPACE + fontHeight + zzSize / 2, (height - zzSize) / 2 + formattedText.Height / 2),
                                            new Point(SPACE + fontHeight + zzSize / 2, height - zzSize));

            rect = new Rect(fontHeight + SPACE, height - zzSize, zzSize, zzSize); 
            drawingContext.DrawRectangle(null, pen00, rect);//柱子轮廓  方框 

            //画出柱子中心线

            Point pCenter = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            drawingContext.DrawLine(pen00, new Point(pCenter.X, pCenter.Y - rect.Height / 4), new Point(pCenter.X, pCenter.Y + rect.Height / 4));

            formattedText = null;
            formattedText = ShareElement.GetFormattedText("L", fontsize, 
                App.PrintPageInfo.NormalFontName, FlowDirection.LeftToRight, 0);
            // The L label sits at width/2 − SPACE + pCenter.X/2; both horizontal L lines use the
            // same expression ± half the text width, so the line breaks exactly around the label.
            drawingContext.DrawText(formattedText, new Point(width / 2 - SPACE + pCenter.X / 2 - formattedText.Width / 2, pCenter.Y - formattedText.Height / 2));//绘制L文本 

            // 绘制L旁边那条线
            drawingContext.DrawLine(pen00, pCenter, new Point(width / 2 - SPACE + pCenter.X / 2 - formattedText.Width / 2, pCenter.Y));
            drawingContext.DrawLine(pen00, new Point(width / 2 - SPACE + pCenter.X / 2 + formattedText.Width / 2, pCenter.Y), 
                                            new Point(width, pCenter.Y));

            formattedText = null;
            formattedText = ShareElement.GetFormattedText("振源",fontsize, 
                App.PrintPageInfo.NormalFontName, FlowDirection.LeftToRight, 0);
            drawingContext.DrawText(formattedText, new Point(width - SPACE - formattedText.Width, SPACE + formattedText.Height / 2));//绘制振源文本

            drawingContext.DrawLine(pen00, new Point(width - SPACE * 2, pCenter.Y), 
                                            new Point(width - SPACE * 2, SPACE + formattedText.Height / 2 + formattedText.Height));//绘制振源边上那列分割线

            //振源上方的短线
            drawingContext.DrawLine(pen00, new Point(width - SPACE * 2, SPACE + formattedText.Height / 2),
                                            new Point(width - SPACE * 2, SPACE));

            
            // Runs from the square's top-right corner to a point zzSize left of the right margin
            // on the top border line.
            drawingContext.DrawLine(pen00, rect.TopRight, new Point(width - SPACE-zzSize, SPACE));//绘制斜线


            formattedText = null;
            formattedText = ShareElement.GetFormattedText("钻\n孔", fontsize, 
                App.PrintPageInfo.NormalFontName, FlowDirection.LeftToRight, 0);
            drawingContext.DrawText(formattedText, new Point(SPACE, height - formattedText.Height));   //绘制钻孔文本

            // The context must be closed before Render; drawing commands are only committed to the
            // visual on Close.
            drawingContext.Close();
            formattedText = null;
            pen00 = null;           
            RenderTargetBitmap bmp = new RenderTargetBitmap(                      // 创建一个RTB作为图片源.
                        (int)width, (int)height, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(drawingVisual);                                      // 将girdline渲染到RTB中.
            drawingVisual = null;

            return bmp;                                                    // 返回生成的图像数据.
        }
        private int GetFontSize(int PicMode)
        {
            // Any mode other than 0, not only 1, gets the screen size.
            if (PicMode == 0)                                 // 根据大纲设置字号
            {
                return 12;          //打印时图形上的小四字体,数值为大纲里的字号,绘制图形时会乘个1.3333
            }
            return 7;               //屏幕显示时图形上的字体
        }
    }
}
