/*
 * Static helpers for a WPF application. They cover a validation walk over the logical tree, date
 * text in zh-CN format, length-prefixed UTF-16 strings on a FileStream, concrete grade and index
 * conversion, colour conversion, decimal-place detection and formatting, Roman numerals, text
 * measurement, emptying folders and opening files through the shell. MeasureLineCount,
 * MeasureStringHeight, MeasureStringWidth and GenerateBlankString all build their text through
 * GetFormattedText, so they share its culture, typeface and brush rules. WriteString and
 * ReadString use one layout, and strings have to be read back in the order they were written.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Data;
using System.Text;
using System.Globalization;
using SOLVEZA.Control.Utility;
using System.Collections.Generic;


namespace SOLVEZA
{
    public class ShareElement
    {
        public static bool IsPower2(int iValue)
        {
            // Subtracting 1 flips the lowest set bit and every bit below it, so the AND is zero
            // only when a single bit is set. For 8, 8 & 7 = 0. For 6, 6 & 5 = 4. Zero also returns
            // true.
            return (iValue & (iValue - 1)) == 0;
        }
        /// <summary>
        /// Depth-first over the logical tree. The first control found with a validation error gets
        /// keyboard focus, and the walk stops at that point.
        /// </summary>
        public static bool IsValid(DependencyObject node)
        {
            // Check if this object is a Control and if it its Valid.
            if (node != null && Validation.GetHasError(node))
            {
                // If this control is not valid, get the keyboard focus and return false immediately.
                if (node is IInputElement) Keyboard.Focus((IInputElement)node);
                return false;
            }

            // If this control is valid, check all child controls recursively till the full logical tree is parsed
            // and done controls are valid.
            foreach (object obj in LogicalTreeHelper.GetChildren(node))
            {
                // Children that are not DependencyObjects, such as plain content strings, are
                // skipped.
                if (obj is DependencyObject)

                    // If a child control is not valid then this control is also invalid. 
                    // Immediately break the continuation and return false as we found an invalid control.
                    if (!IsValid((DependencyObject)obj)) return false;
            }

            // All the controls including the current control are valid. Return true.
            return true;
        }

        /// <summary>
        /// Writes the low 8 bits of c into the first bytessize bytes. The count is in bytes, not
        /// elements, and c of 0x1FF writes 0xFF. Buffer.SetByte needs an array of primitives and
        /// throws past its byte length.
        /// </summary>
        public static void memset(Array buffer, int c, int bytessize)
        {
            for (int i = 0; i < bytessize; i++)
            {
                Buffer.SetByte(buffer, i, (byte)c);
            }
        }

        public static DateTime StrToDateTime(string sDate)
        {
            DateTime madeTime;
            CultureInfo[] cultures = {
                                    new CultureInfo("en-US"),
                                    new CultureInfo("zh-CN")
                                            };
            // Parses with the zh-CN format and allows surrounding white space. A failed parse
            // returns DateTime.MinValue, which callers can test for.
            if (System.DateTime.TryParse(sDate, cultures[1].DateTimeFormat, DateTimeStyles.AllowWhiteSpaces, out madeTime))
            {
                return madeTime;
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        public static string DateTimeToStr(DateTime _date, string format = null)
        {
            CultureInfo[] cultures = {
                                    new CultureInfo("en-US"),
                                    new CultureInfo("zh-CN")};
            // Writes with the zh-CN format so that StrToDateTime reads the text back the same way;
            // a format such as "yyyy-MM-dd" or "HH:mm:ss" writes only that part.
            return _date.ToString(format, cultures[1].DateTimeFormat);
        }

        public static void ReadString(ref FileStream fs, out string __str)
        {
            __str = "";
            if ((null == fs) || (!fs.CanRead))
                return;
            int _strLen = 0;
            byte[] _byteLen = new byte[10];
            // The 4-byte length prefix holds a byte count, not a character count.
            fs.Read(_byteLen, 0, 4);
            _strLen = BitConverter.ToInt32(_byteLen, 0);
            // A negative length or one longer than the rest of the stream gives an empty string.
            // The stream has already moved 4 bytes on in that case.
            if (_strLen < 0 || _strLen > fs.Length - fs.Position)
                return;
            byte[] _strBytes = new byte[_strLen + 2];
            fs.Read(_strBytes, 0, _strLen);
            // Decodes the byte count as UTF-16. A string written empty by WriteString comes back
            // as two NUL characters, not as "".
            __str = Encoding.Unicode.GetString(_strBytes, 0, _strLen);
            _byteLen = null;
            _strBytes = null;
        }

        public static void WriteString(ref FileStream fs, string __str)
        {
            if ((null == fs) || (!fs.CanWrite))
                return;
            // A null or empty string is written as two NUL characters, so the stored length is 4
            // bytes.
            if (string.IsNullOrEmpty(__str))
                __str = "\0\0";

            int _strLen = __str.Length;
            // The buffer is at least 4 bytes so it can hold the length prefix, and it has room for
            // one extra character. "AB" gives a prefix of 4 and a 6-byte buffer, and 4 text bytes
            // are written.
            int byteLen = (_strLen + 1) * 2;
            byteLen = (byteLen < 4) ? 4 : byteLen;
            byte[] _strBytes = new byte[byteLen];

            MyBitConvert.Int32InBytes(_strLen * 2, _strBytes, 0);
            fs.Write(_strBytes, 0, 4);

            // The buffer is reused for the text only after the prefix has been written to the
            // stream, so the prefix is not lost.
            Encoding.Unicode.GetBytes(__str, 0, _strLen, _strBytes, 0);
            // UTF-16 takes two bytes per character; the prefix above gives ReadString that count.
            fs.Write(_strBytes, 0, _strLen * 2);
        }

        /// <summary>
        /// 根据混凝土的等级计算索引
        /// </summary>
        /// <param name="ConcreteGrade">混凝土等级 取值范围15-50</param>
        /// <returns></returns>
        public static int ConcreteGradeToIndex(int ConcreteGrade)
        {
            // Maps grades 15, 20 and so on up to 50 onto 0 to 7. Integer division drops
            // remainders, so 27 maps to 2.
            return (ConcreteGrade - 15) / 5;
        }
        /// <summary>
        /// 根据索引值返回混凝土的等级
        /// </summary>
        /// <param name="nIndex">索引值取值范围0-7</param>
        /// <returns></returns>
        public static int IndexToConreteGrade(int nIndex)
        {
            // Inverse of ConcreteGradeToIndex: 7 gives 50.
            return 15 + nIndex * 5;
        }

        public static System.Drawing.Color ConvertClr(System.Windows.Media.Color _clr)
        {
            byte _R = _clr.R;
            byte _B = _clr.B;
            byte _G = _clr.G;
            // Alpha and all three channels are copied unchanged.
            return   System.Drawing.Color.FromArgb((int)_clr.A, (int)_R, (int)_G, (int)_B);
        }


        /// <summary>
        /// Returns how many decimal places, from 0 up to at most 3, are needed before value times
        /// 10^n rounds to within 0.0001 of a whole number. For 2.5, the check at n=0 misses by 0.5
        /// and at n=1 gives 25 exactly, so it returns 1. For 0.12345 it reaches the cap and returns
        /// 3.
        /// </summary>
        public static int GetDecimalNum(double dvalue)
        {
            int iCount = 1;
            int iPos = 0;
            double ivalue = dvalue;
            int iTemp = (int)(ivalue + 0.5);
            for (double ispace = 0.0001; Math.Abs(ivalue - iTemp)>ispace;)
            {
                iCount = iCount * 10;
                if (iPos >= 3)
                {
                    break;
                }
                iPos++;
                ivalue = (dvalue * iCount);
                iTemp = (int)(ivalue + 0.5);
            }
            return iPos;
        }

        public static int GetDecimalNum(float fvalue)
        {
            // Widening adds float error, but the tolerance absorbs it. 0.1f becomes 0.10000000149,
            // whose times-10 value is within 0.0001 of 1, so the result is 1.
            double dvalue = fvalue*1;
            return GetDecimalNum(dvalue);
        }

        public static string ToString(double dValue, int idecimal)
        {
            if (idecimal == 0)
                return dValue.ToString("0");
            if (idecimal > 15)
                return dValue.ToString();

            // Builds "0." followed by idecimal zeros. An idecimal of 2 gives "0.00", and 3.14159
            // prints as "3.14". Above 15 places the default formatting is used.
            string _format = "0.";
            for (int i = 0; i < idecimal; i++)
            {
                _format += "0";
            }
            return dValue.ToString(_format);
        }

        public static string ToString(float fValue, int idecimal)
        {
            if (idecimal == 0)
                return fValue.ToString("0");
            // Same as the double version, but with a cap of 6 places.
            if (idecimal > 6)
                return fValue.ToString();

            string _format = "0.";
            for (int i = 0; i < idecimal; i++)
            {
                _format += "0";
            }
            return fValue.ToString(_format);
        }



        public static string DecToRoman(int iDecimal)           //DEC -> ROMAN CONVERTER
        {
            string[] tRomChar = { "I", "IV", "V", "IX", "X", "XL", "L", "XC", "C", "CD", "D", "CM", "M" };
            int[] tDec = {1, 4, 5, 9, 10, 40, 50, 90, 100, 400, 500, 900, 1000};
            string sRoman = "";

            // Greedy from the largest value down, with the subtractive pairs included as values.
            // 1994 gives M, CM, XC and IV, which is MCMXCIV. Zero or negative input gives "".
            for ( int i= 12; i>=0 ; i--)
            {
                while (iDecimal >= tDec[i])
                {
                    iDecimal -= tDec[i];
                    sRoman += tRomChar[i];
                }
            }
          
            return sRoman;
        }


        public static int RomanToDec(string iRoman)
        {
            // Read from the end backwards, each subtractive pair such as CM comes before its
            // single letter, such as M, so pairs are taken out first. For "XIV", X adds 10 and
            // leaves "IV", which then adds 4, giving 14. Occurrences count wherever they appear.
            string[] tRomChar = { "I", "V", "IV", "X", "IX", "L", "XL", "C", "XC", "D", "CD", "M", "CM" };
            int[] tDec = {1, 5, 4, 10, 9, 50, 40, 100, 90, 500, 400, 1000, 900};
            int iRet = 0;
            for (int i=12; i>=0 && iRoman.Length > 0; i--)
            {
                ConvertDigit(ref iRoman, ref iRet, tRomChar[i], tDec[i]);
            }
            return iRet;
        }


        public static void ConvertDigit( ref string AText,  ref int IntRes,  string Rom,  int Arab)
        {
           
            // Upper-cases the text, then takes out one match at a time and adds Arab for each.
            // Because AText is passed by reference, letters taken out are not counted again in
            // later passes.
            AText = AText.ToUpper();
            int Pos = 0;
            
            do{
             Pos = AText.IndexOf(Rom);
             if(Pos==-1) break;
             IntRes = IntRes + Arab;
            AText = AText.Remove(Pos, Rom.Length); 
            } while (Pos != -1 && AText.Length > 0);
        }

        public static string MakeLineDefectString(float startD, float endD, float shiftD)
        {
            // Both depths are snapped to the shift grid and then formatted with N2, which uses the
            // current culture's separators.
            return string.Format("深度{0:N2}m至深度{1:N2}有缺陷;", MiniAdjustDetph(startD, shiftD), MiniAdjustDetph(endD, shiftD));
        }

        public static float MiniAdjustDetph(float _depth, float _shiftD)
        {
            if (_shiftD == 0.0f)
                return _depth;

            // Rounds to the nearest multiple of the shift: 1.37 with 0.25 gives 5.48 + 0.5,
            // truncated to 5, so 1.25. A zero shift returns early, which avoids dividing by zero.
            return (int)(_depth / _shiftD + 0.5) * _shiftD;
            
        }

        public static void swap<T>(ref T val1,ref T val2)
        {
            T temp = val1;
            val1 = val2;
            val2 = temp;
        }

        /// <summary>
        /// 返回区域内文字在区域内的行数
        /// </summary>
        /// <param name="strValue">区域文字</param>
        /// <param name="fontsize"></param>
        /// <param name="fontFamily"></param>
        /// <param name="dw">区域宽</param>
        /// <returns></returns>
        public static int MeasureLineCount(string strValue, float fontsize, string fontFamily,double dw)
        {
            // A zero width returns 1 line without measuring.
            if (MyMath.Equal(dw, 0.0))
                return 1;
            var m_ft = GetFormattedText(strValue, fontsize, fontFamily);
            m_ft.MaxTextWidth = dw;
            m_ft.Trimming = TextTrimming.WordEllipsis;
            // Divides the height from the top of the first line to the bottom of the last by the
            // first line's baseline distance, and drops the fraction.
            return (int)Math.Truncate((m_ft.Extent) / (m_ft.Baseline));
        }

        public static double MeasureStringHeight(string strValue, float fontsize, string fontFamily,double dw)
        {
            var m_ft = GetFormattedText(strValue, fontsize, fontFamily);
            // A zero width leaves wrapping off, so the height is that of the unwrapped text.
            if (!MyMath.Equal(dw, 0.0))
            {
                m_ft.MaxTextWidth = dw;
                m_ft.Trimming = TextTrimming.WordEllipsis;
            }
            return m_ft.Height;
        }

        public static double MeasureStringWidth(string strValue, float fontsize, string fontFamily)
        {
            var m_ft = GetFormattedText(strValue, fontsize, fontFamily);
            // Trailing spaces count, so text made only of spaces still has a width.
            return m_ft.WidthIncludingTrailingWhitespace;
        }

        public static string GenerateBlankString(float fontsize, string fontFamily,double dBlankW)
        {
            if (MyMath.Equal(0.0, dBlankW))
                return "";
            string blankStr = "";
            string testStr = " ";
            // Adds one space per pass and returns the longest run that is no wider than dBlankW.
            // With spaces 3 wide and a width of 10, it returns three spaces. If one space is
            // already too wide, it returns "".
            while (true)
            {
                var width = GetFormattedText(testStr, fontsize, fontFamily).WidthIncludingTrailingWhitespace;
                if (width > dBlankW)
                    return blankStr;
                blankStr = testStr;
                testStr = testStr + " ";
            }

        }

        public static void UpdateTargetData(DependencyObject target,DependencyProperty dp,bool bSaveAndValidate=true)
        {
            // The property must have a binding, or the expression is null. True pushes the
            // control's value to the source, and false reloads the control from the source.
            BindingExpression be= BindingOperations.GetBindingExpression(target, dp);
            if (bSaveAndValidate)
                be.UpdateSource();
            else
                be.UpdateTarget();
        }

        public static FormattedText GetFormattedText(string text, double fontSize, string fontFamily,
    FlowDirection flowd = FlowDirection.LeftToRight, int nBackGroundBrushType = 0, SolidColorBrush solidColorBrush = null)
        {
            // Type 0 gives black and any other type gives red. A brush passed in overrides both.
            SolidColorBrush brush = nBackGroundBrushType == 0 ? Brushes.Black : Brushes.Red;
            if (null != solidColorBrush)
            {
                brush = solidColorBrush;
            }
            return new FormattedText(
                text,
                // 获取和设置字符串中文本的明文格式规则。
                CultureInfo.CurrentCulture,
                // 获取和设置指示文本应该从左至右读取还是从右至左读取的值。
                flowd,
                // 属性通常由使用所显示文本上下文中的资源确定。
                new Typeface(fontFamily.ToString()),
                // 获取或设置用于显示文本的符号大小。
                fontSize,
                // 获取或设置文本的绘制前景
                brush);
        }

        public static string GetFileDirectory(string strFilePath)
        {
            // Only backslashes count as separators. "C:\a\b.txt" gives "C:\a", and a path with no
            // backslash gives "".
            var iPos = strFilePath.LastIndexOf('\\');
            if (-1 == iPos)
                return "";
            return strFilePath.Substring(0, iPos);
        }

        //empty the temp director files
        public static void EmptyDirectory(string strDir,bool bRemoveDir)
        {
           if(!Directory.Exists(strDir))
              return;
           // Files and subfolders are both listed; each subfolder is emptied and removed.
           var str=  Directory.GetFileSystemEntries(strDir, "*.*", SearchOption.TopDirectoryOnly);
               if(null == str)
                return;
              foreach (var item in str)
              {
                  if (Directory.Exists(item))
                  {
                      EmptyDirectory(item, true);
                  }
                  else
                  File.Delete(item);
              }
           // When bRemoveDir is false, the top folder stays but its contents are gone.
           if(bRemoveDir)   
           Directory.Delete(strDir);

        }

        public static bool IsInDesignMode(System.Windows.Controls.Control control)
        {
           // True while the control is hosted in a designer rather than running in the
           // application.
           return DesignerProperties.GetIsInDesignMode(control);
        }

        /// <summary>
        /// 调用Windows的关联程序打开该文件
        /// </summary>
        /// <param name="strFilePath">文件全路径</param>
        public static bool ShellOpen(string strFilePath)
        {
            // A missing file gives false. Otherwise the result is Process.Start's, which is false
            // when the shell reuses an existing process.
            if(!File.Exists(strFilePath))
                 return false;
            return   new System.Diagnostics.Process()
                 {
                     StartInfo =
                     {
                         // Set filename
                         FileName = strFilePath,
                         // Let the operating system decide your file
                         UseShellExecute = true,
                         // Let the operating system decide your how to display your file
                         WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized
                     }
                 }.Start();           
        }
    }
}
