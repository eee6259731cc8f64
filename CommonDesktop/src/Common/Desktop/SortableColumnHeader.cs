/*
 * Adds a public sort-direction flag to a list view column header. The constructor sets the text,
 * width, alignment, sort direction and a string tag in one call.
 */
using System.Windows.Forms;

namespace Lorrorio.Common.Desktop
{
  /// <summary>
  /// ColumnHeader subclass that adds a sort
  /// direction flag.
  /// </summary>
  public class SortableColumnHeader : ColumnHeader
  {
    public bool bpAscending;

    public SortableColumnHeader(string svText, int ivWidth, System.Windows.Forms.HorizontalAlignment evAlign, bool bvAscending, string svTag)
    {
      this.Text = svText;
      this.Width = ivWidth;
      this.TextAlign = evAlign;
      bpAscending = bvAscending;
      this.Tag = svTag;
    }

    ~SortableColumnHeader()
    { }
  }
}
