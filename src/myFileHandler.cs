/*
 * Truncates a file to its first len bytes. It copies those bytes in blocks of up to 1 MB into a
 * "_copy.dat" file beside it, deletes the original and renames the copy to the original name.
 */
using System.IO;

namespace SOLVEZA
{
    /*用于文件的截取等操作*/
    public class myFileHandler
    {
        /// <summary>
        /// 1048576 = 1024 × 1024 bytes, which is both the largest single read and the buffer size.
        /// </summary>
        public readonly static long BLOCKLENGTH = 1048576; //1MB

        /// <summary>
        /// 保存源路径文件的前N字节到目标路径文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="len"></param>
        public static void SaveSpecialLength(string filePath, long len)
        {
            // Drops the last four characters of the path, for example "a.dat" becomes
            // "a_copy.dat". CreateNew throws if that file already exists.
            string filenameOut = filePath.Substring(0, filePath.Length - 4) + "_copy.dat";
            //打开源路径源文件
            FileStream fsIn = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            if (fsIn != null)
            {
                FileStream fsOut = new FileStream(filenameOut, FileMode.CreateNew, FileAccess.Write);
                if (fsOut == null)
                    return;
                byte[] bytBuffer = new byte[BLOCKLENGTH];

                // Each read asks for at most one block. Example: a len of 2.5 MB is read as 1 MB,
                // 1 MB and then 0.5 MB.
                long nleftLen = len < BLOCKLENGTH ? len : BLOCKLENGTH;
                long ncurPos = 0;
                do
                {
                    /*从源文件中读取数据*/
                    int nRead = fsIn.Read(bytBuffer, 0, (int)nleftLen);
                    // A zero-length read means the source ended before len, so the copy then holds
                    // the whole file.
                    if (nRead <= 0)
                        break;
                    /*数据写入目标文件中*/
                    fsOut.Write(bytBuffer, 0, nRead);

                    /*移动当前文件指针*/
                    ncurPos = fsIn.Position;

                    // Stops once the source position reaches len, because the last read was sized
                    // never to pass it.
                    if (ncurPos >= len)
                        break;

                    /*更新剩余的长度*/
                    nleftLen = len - ncurPos;
                    nleftLen = nleftLen > BLOCKLENGTH ? BLOCKLENGTH : nleftLen;

                } while (ncurPos < len);

                /*关闭文件*/
                fsOut.Close();
                fsIn.Close();

                // The original is deleted before the move, so a failed move leaves only the
                // "_copy.dat" file.
                File.Delete(filePath);
                FileInfo fileIo = new FileInfo(filenameOut);
                fileIo.MoveTo(filePath);
            }
        }
    }
}
