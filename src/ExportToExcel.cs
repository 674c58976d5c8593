/*
 * Writes the data to an xlsx file laid out as four columns, with a bold title row and one row per
 * DataElement below it. Column 0 holds Depth and column 1 holds Tp, both taken from the original
 * collection. Columns 2 and 3 hold Tp from the sparse and result collections. The title row is
 * frozen, the workbook is saved, and the saved file is then opened with ShareElement.ShellOpen.
 * The fields hold the workbook and styles of the current export only, and each call rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#region using for excel
using Aspose.Cells;
using System.Drawing;
#endregion

namespace SOLVEZA
{
    //函数名称：主时刻首波算法的导出EXCEL函数。
    //功能描述：导出原始主时刻和首波数据、稀释后的数据、计算后的数据到EXCEL，便于使用者进行分析。
    public class ExportToExcel
    {
        //excel的book和表格sheet
        private Workbook book;
        private Worksheet sheet;
        //表格内容的风格
        private Style cellStyle;
        //表头的风格
        private Style cellTitleStyle;
        //输出文件的路径
        private string outfilepath;
        /// <summary>
        /// No setup happens here, because ExportCallFirstDatas creates the workbook, sheet and
        /// styles on every call.
        /// </summary>
        public ExportToExcel() { }
        //导出数据方法
        public void ExportCallFirstDatas(string filename, SectionDataCollection orgSectionDatas,
            SectionDataCollection sparseSectionDatas, SectionDataCollection resultSectionDatas)
        {
            outfilepath = filename;
            book = new Workbook();  //创建一个excel对象
            sheet = book.Worksheets[0];//取第一个sheet，对应excel中的表
            //创建表头的格式
            cellTitleStyle = NewCellStyle(12, "宋体", true, 49);
            //创建正文的格式
            cellStyle = NewCellStyle(12, "宋体", false, 2);
            //写表头
            int row = 0;
            string[] strtitle = { "H(m)", "T1(us)", "T2(us)", "T3(us)" };
            for (int i = 0; i < 4; i++)
            {
                // Row restarts at 0 for each column, so each column fills from the top
                // independently and columns may end up with different lengths.
                row = 0;
                Cell cellTitle = sheet.Cells[row, i];
                cellTitle.PutValue(strtitle[i]);
                cellTitle.SetStyle(cellTitleStyle);
                row++;

                SectionDataCollection sectionDatas = null;
                switch (i)
                {
                    // Columns 0 and 1 both read the original collection; column 0 writes Depth,
                    // column 1 writes Tp.
                    case 0:
                    case 1:
                        sectionDatas = orgSectionDatas;
                        break;
                    case 2:
                        sectionDatas = sparseSectionDatas;
                        break;
                    case 3:
                        sectionDatas = resultSectionDatas;
                        break;
                }

                // A null collection or an empty list leaves that column with only its title.
                List<DataElement> lstData = sectionDatas == null ? null : sectionDatas.DataLst;
                if (lstData != null && 0 < lstData.Count)
                {
                    foreach (DataElement dataElement in lstData)
                    {
                        // For example, three original elements fill rows 1 to 3 with their depths
                        // in column 0 and with their Tp values in column 1.
                        float tmp = (i == 0) ? dataElement.Depth : dataElement.Tp;
                        Cell cell = sheet.Cells[row, i];
                        // The one shared body style has its number format reassigned before every
                        // SetStyle, so depth cells get index 2 and time cells index 1.
                        cellStyle.Number = (i == 0) ? 2 : 1;
                        cell.PutValue((double)tmp);
                        cell.SetStyle(cellStyle);
                        row++;
                    }
                }
            }
            //freezepanes的作用是将指定行，列冻结起来（之上或之左的行列冻结显示）
            sheet.FreezePanes(1, 0, 1, 0);
            //excel保存
            book.Save(outfilepath, SaveFormat.Xlsx);
            // This runs after Save, so the file being opened already exists.
            ShareElement.ShellOpen(outfilepath);
        }
        #region 数据导出的子函数
        /// <summary>
        /// 样式函数
        /// </summary>
        private Style NewCellStyle(float fFontSize, string strFontFamily, bool bIsBold, int nCellNum)
        {
            //创建一个CellsFactory
            CellsFactory cellsFactory = new CellsFactory();
            //创建一个Style
            Style styleCell = cellsFactory.CreateStyle();
            // The font family and size are set to fixed values here, and only the bold flag and
            // the number-format index come from the arguments.
            styleCell.HorizontalAlignment = TextAlignmentType.Center;
            styleCell.VerticalAlignment = TextAlignmentType.Center;
            styleCell.Font.Name = "宋体";
            styleCell.Font.Size = 12;
            styleCell.Font.IsBold = bIsBold;
            styleCell.Number = nCellNum;
            // Each of the four sides of the cell gets a thin black border.
            NewUtilityBorder(styleCell, BorderType.TopBorder);
            NewUtilityBorder(styleCell, BorderType.LeftBorder);
            NewUtilityBorder(styleCell, BorderType.BottomBorder);
            NewUtilityBorder(styleCell, BorderType.RightBorder);
            return styleCell;
        }
        /// <summary>
        /// 设置表格的边框
        /// </summary>
        private Border NewUtilityBorder(Style styleCell,BorderType borderType)
        {
            // The border is taken from the style's own border collection and changed in place,
            // which is how the style itself picks up the change.
            Border border = styleCell.Borders[borderType];
            border.LineStyle = CellBorderType.Thin;
            border.Color = Color.Black;
            return border;
        }
        #endregion
    }
}
