/*
 * Wraps a phone application bar so its buttons and menu items can be shown, hidden and enabled
 * through ApplicationBarItemEx objects, then rebuilt in one pass. The constructor treats each
 * declared item's text as a string id, swaps in the text of the same-named static property on the
 * given strings type, and records each item in declared order and by id. All items share one
 * DirtyBox, and updateOnlyIfNecessary rebuilds only when that flag is set or the debug mode
 * differs from the last rebuild.
 */
namespace LockTemp
{
  using System;
  using System.Collections.Generic;
  using Microsoft.Phone.Shell;
  using System.Reflection;

  public class ApplicationBarEx
	{
    public ApplicationBarEx(Type stringsType, IApplicationBar bar)
    {
      m_bar = bar;

      foreach (ApplicationBarIconButton button in bar.Buttons)
			{
        // A button declared with text IDST_MENUITEM_REFRESH gets the value of the static
        // IDST_MENUITEM_REFRESH property when AppResources is the strings type passed in.
        string stringId = button.Text;

        PropertyInfo prop = stringsType.GetProperty(stringId);
        string labelText = (string)prop.GetValue(null, null);
        button.Text = labelText;
 
        ApplicationBarItemEx ex = new ApplicationBarItemEx(button, m_dirtyBox);
        m_exItemsList.AddLast(ex);
        m_exItemsByIds[stringId] = ex;
      }
      foreach (ApplicationBarMenuItem item in bar.MenuItems)
      {
        string stringId = item.Text;
        bool debugRelated = false;
        string labelText;

        // Items whose id starts with "Debug" keep their raw text and, at each rebuild, are shown
        // only while debug mode is on.
        if (stringId.StartsWith("Debug"))
        {
          labelText = item.Text;
          debugRelated = true;
        }
        else
        {
          PropertyInfo prop = stringsType.GetProperty(stringId);
          labelText = (string)prop.GetValue(null, null);
        }

        item.Text = labelText;

        ApplicationBarItemEx ex = new ApplicationBarItemEx(item, m_dirtyBox);
        ex.setDebugRelated(debugRelated);
        m_exItemsList.AddLast(ex);
        // A repeated id replaces the earlier dictionary entry, while the list keeps both items.
        m_exItemsByIds[stringId] = ex;
      }
    }

    public void updateOnlyIfNecessary(bool appIsRunningInDebugMode)
    {
      // The first call always rebuilds, because the box starts dirty and every item constructor
      // marks it dirty again.
      if (m_dirtyBox.m_dirty || appIsRunningInDebugMode != m_appWasRunningInDebugMode)
      {
        update(appIsRunningInDebugMode);
      }
    }
    
    public void update(bool appIsRunningInDebugMode)
    {
      // Clearing and re-adding from the list keeps buttons before menu items, each in declared
      // order, so an item shown again returns to its old position.
      m_bar.Buttons.Clear();
      m_bar.MenuItems.Clear();

      foreach (ApplicationBarItemEx ex in m_exItemsList)
      {
        if (ex.isDebugRelated())
        {
          ex.setVisible(appIsRunningInDebugMode);
        }

        if (ex.isVisible())
        {
          ApplicationBarIconButton button = ex.getButton();
          if (button != null)
          {
            m_bar.Buttons.Add(button);
          }
          else
          {
            ApplicationBarMenuItem item = ex.getMenuItem();
            if (item != null)
            {
              m_bar.MenuItems.Add(item);
            }
          }
        }
      }

      // Reset after the loop so the setVisible calls made on debug items above don't cause another
      // rebuild.
      m_dirtyBox.m_dirty = false;
      m_appWasRunningInDebugMode = appIsRunningInDebugMode;
    }

    public ApplicationBarItemEx getItemByIdThrow(string stringId)
    {
      ApplicationBarItemEx ex = m_exItemsByIds[stringId];
      if (ex == null)
      {
        throw new Exception("Menu item not found: " + stringId);
      }
      return ex;
    }

    private IApplicationBar m_bar;  // m_bar was passed to the contructor
    private bool m_appWasRunningInDebugMode;

    private ApplicationBarItemEx.DirtyBox m_dirtyBox = new ApplicationBarItemEx.DirtyBox();
    private LinkedList<ApplicationBarItemEx> m_exItemsList = new LinkedList<ApplicationBarItemEx>();
    private Dictionary<string, ApplicationBarItemEx> m_exItemsByIds = new Dictionary<string, ApplicationBarItemEx>();

  }
}
