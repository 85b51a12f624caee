/*
 * Plain data holder pairing an integer Id with a text string, a tooltip string and a tooltip
 * caption.
 */
namespace DraneZa.Language
{
  public class MelmeBexTextItem
  {
    public MelmeBexTextItem()
    {
    }

    public int Id
    {
      get;
      set;
    }

    public string Text
    {
      get;
      set;
    }

    public string Tooltip
    {
      get;
      set;
    }

    public string TooltipCaption
    {
      get;
      set;
    }
  }
}
