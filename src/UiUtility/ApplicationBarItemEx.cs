/*
 * Holds one application bar button or menu item with its visibility and debug flags; each setter
 * that actually changes a value sets the DirtyBox shared with the owning ApplicationBarEx, which
 * uses it to decide when to rebuild the bar.
 */
namespace LockTemp
{
  using Microsoft.Phone.Shell;

  public class ApplicationBarItemEx
	{
    /// <summary>
    /// A shared reference so every item of one bar writes to the same flag; it starts true.
    /// </summary>
    public class DirtyBox
    {
      public DirtyBox()
      {
      }
      public bool m_dirty = true;
    }
    public ApplicationBarItemEx(ApplicationBarIconButton button, DirtyBox dirtyBox)
    {
      m_button = button;
      m_dirtyBox = dirtyBox;
      nowDirty();
    }
    public ApplicationBarItemEx(ApplicationBarMenuItem menuItem, DirtyBox dirtyBox)
    {
      m_menuItem = menuItem;
      m_dirtyBox = dirtyBox;
      nowDirty();
    }
    
    public bool isVisible()
    {
      return m_visible;
    }
    /// <summary>
    /// Setting the current value leaves the box untouched, so repeated calls don't force a rebuild.
    /// </summary>
    public void setVisible(bool visible)
    {
      if (m_visible != visible)
      {
        m_visible = visible;
        nowDirty();
      }
    }

    public bool isDebugRelated()
    {
      return m_debugRelated;
    }
    public void setDebugRelated(bool debug)
    {
      if (m_debugRelated != debug)
      {
        m_debugRelated = debug;
        nowDirty();
      }
    }

    /// <summary>
    /// Changes IsEnabled on the wrapped control directly and still marks the bar dirty, so the next
    /// updateOnlyIfNecessary rebuilds it.
    /// </summary>
    public void setEnabled(bool enabled)
    {
      if (m_button != null)
      {
        if (m_button.IsEnabled != enabled)
        {
          m_button.IsEnabled = enabled;
          nowDirty();
        }
      }
      else
      {
        if (m_menuItem != null)
        {
          if (m_menuItem.IsEnabled != enabled)
          {
            m_menuItem.IsEnabled = enabled;
            nowDirty();
          }
        }
      }
    }
    
    public ApplicationBarIconButton getButton()
    {
      return m_button;
    }
    public ApplicationBarMenuItem getMenuItem()
    {
      return m_menuItem;
    }

    private void nowDirty()
    {
      m_dirtyBox.m_dirty = true;
    }

    private DirtyBox m_dirtyBox;
    private ApplicationBarIconButton m_button;  // either the button or the menu item is non-null
    private ApplicationBarMenuItem m_menuItem;
    private bool m_debugRelated = false;
    private bool m_visible = true;
  }
}
