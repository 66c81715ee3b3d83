/*
 * Holds a print document and a window state, which only code in this assembly can set.
 */
namespace AlsaRo
{
    class PrintPreviewDialog
    {
        public System.Drawing.Printing.PrintDocument Document { get; internal set; }
        public object WindowState { get; internal set; }
    }
}
