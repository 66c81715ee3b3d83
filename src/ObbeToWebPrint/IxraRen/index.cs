/*
 * Prints one image file to a named printer on custom-sized paper and reports the outcome as a
 * Result. Process first runs checkParams, which validates the dynamic input and stores the values
 * in this instance's properties. Those properties then configure a PrintDocument and are read
 * again by the PrintPage handler while Print runs. Paper sizes arrive in millimetres and are
 * converted to hundredths of an inch. Any exception thrown along the way is turned into a failure
 * Result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Threading.Tasks;

namespace AlsaRo
{
    public class Print
    {
        public string filePath { get; set; }
        public int zoom { get; set; }
        public string printer { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public Int16 copies { get; set; }
        public Boolean landscape { get; set; }
        /// <summary>
        /// Returns a Result with code 1 once Print returns, or code 0 carrying the exception
        /// message if validation or printing throws.
        /// </summary>
        public async Task<object> Process(dynamic input)
        {
            try
            {
                checkParams(input);

                // StandardPrintController prints without showing a status dialog. The paper size
                // uses width and height already converted to hundredths of an inch, and "Custum"
                // is only the size's name.
                PrintDocument printDoc = new PrintDocument
                {
                    PrintController = new StandardPrintController(),
                    DefaultPageSettings =
                    {
                        PrinterSettings ={
                            PrinterName = printer,
                            Copies = copies
                        },
                        Landscape = landscape,
                        PaperSize = new PaperSize("Custum", width, height)
                    }
                };

                printDoc.PrintPage += PrintDocument_PrintPage;
                // Print runs synchronously and raises PrintPage, so the handler reads filePath,
                // width and height exactly as checkParams left them.
                printDoc.Print();
            }
            catch (System.Exception ex)
            {
                return await Task.Run(() =>
                {
                    return new Result(0, ex.Message);
                });
            }

            return await Task.Run(() =>
            {
                return new Result(1, "success");
            });
        }
        /// <summary>
        /// Draws the whole image once from the top-left corner, stretched to the paper's width and
        /// height. HasMorePages stays false, so each copy is a single page.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (!File.Exists(filePath))
            {
                throw new Exception("打印失败：打印内容为空");
            }

            // The image is loaded for each page and disposed after drawing, which releases the
            // file that Image.FromFile keeps open.
            Image img = Image.FromFile(filePath);

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;

            e.Graphics.DrawImage(img, 0, 0, width, height);

            img.Dispose();
        }

        /// <summary>
        /// 检查参数有效性
        /// 并设置相关值
        /// </summary>
        /// <param name="input">外部传递的参数</param>
        private void checkParams(dynamic input)
        {
            // Each required value must be present, and must be non-empty or positive. Otherwise an
            // exception is thrown, and Process returns its message to the caller.
            if (!IsPropertyExist(input, "filePath"))
            {
                throw new Exception("打印失败：打印内容为空-1");
            }

            filePath = input.filePath;

            if (filePath == "")
            {
                throw new Exception("打印失败：打印内容为空-1");
            }

            if (!IsPropertyExist(input, "printer"))
            {
                throw new Exception("打印失败：打印机选择错误");
            }

            printer = input.printer;

            if (printer == "")
            {
                throw new Exception("打印失败：打印机选择错误");
            }

            if (!IsPropertyExist(input, "width"))
            {
                throw new Exception("打印失败：纸张尺寸错误：width");
            }

            // The conversion happens before the check, so a width of 0 mm becomes 0 and is
            // rejected.
            width = mmToHundredthsInch(input.width);

            if (width <= 0)
            {
                throw new Exception("打印失败：纸张尺寸错误：width <= 0");
            }

            if (!IsPropertyExist(input, "height"))
            {
                throw new Exception("打印失败：纸张尺寸错误：height");
            }

            height = mmToHundredthsInch(input.height);

            if (height <= 0)
            {
                throw new Exception("打印失败：纸张尺寸错误：height <= 0");
            }

            if (!IsPropertyExist(input, "zoom"))
            {
                throw new Exception("打印失败：纸张尺寸错误：zoom");
            }

            // A missing zoom throws, but a zero or negative zoom is replaced by 1.
            zoom = input.zoom;

            if (zoom <= 0)
            {
                zoom = 1;
            }

            // Copies is optional. A missing, zero or negative value becomes 1.
            if (!IsPropertyExist(input, "copies"))
            {
                copies = 1;
            }
            else
            {
                copies = (Int16)input.copies;

                if (copies <= 0)
                {
                    copies = 1;
                }
            }

            // A missing landscape flag means portrait.
            if (!IsPropertyExist(input, "landscape"))
            {
                landscape = false;
            }
            else
            {
                landscape = input.landscape;
            }
        }

        /// <summary>
        /// For an ExpandoObject this checks its keys. For any other object it uses reflection, so
        /// only public properties count, not fields.
        /// </summary>
        private Boolean IsPropertyExist(dynamic data, string propertyname)
        {
            if (data is System.Dynamic.ExpandoObject)
            {
                return ((IDictionary<String, object>)data).ContainsKey(propertyname);
            }

            return data.GetType().GetProperty(propertyname) != null;
        }

        /// <summary>
        /// 根据自定义尺寸计算打印机老底层支持的毫(英)寸
        /// </summary>
        /// <param name="mm"></param>
        /// <returns></returns>
        private int mmToHundredthsInch(int mm)
        {
            // Divides by 25.4 mm per inch, rounds to two decimals, then scales by 100 and rounds
            // up. Example: 254 mm gives 10.00 inches, which becomes 1000.
            return (int)Math.Ceiling(((float)Math.Round(mm / 25.4f, 2)) * 100);
        }
    }

    /// <summary>
    /// Code 1 means success and code 0 means failure, as produced by Process.
    /// </summary>
    public class Result
    {
        public Result(int code, string message)
        {
            this.code = code;
            this.message = message;
        }

        public int code { get; set; }
        public string message { get; set; }
    }
}
