/*
 * A tappable settings row showing a lowercased label and a sub-caption, backed by a picker whose
 * entries pair a key with a display label. Callers add entries with addItem and read or bind the
 * choice through SelectedItemKey, which is also a dependency property; a key set before any entry
 * exists is kept and applied when an entry with that key is added. Picker selection changes are
 * copied into the dependency property and then passed on through SelectionChanged.
 */
namespace LockTemp
{
  using System.Collections.ObjectModel;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows;

  public partial class ListPickerItem : UserControl
  {
    class DataItem
    {
      public string m_key;
      public string m_label;
      /// <summary>
      /// The picker shows entries through ToString, so this is the visible text.
      /// </summary>
      public override string ToString()
      {
        return m_label;
      }
    }


    public event SelectionChangedEventHandler SelectionChanged;


    ObservableCollection<DataItem> m_dataItems = new ObservableCollection<DataItem>();
    string m_selectKeyOnInit = "";

    public ListPickerItem()
    {
      InitializeComponent();

      // A tap anywhere on the row opens the picker, not only a tap on the picker itself.
      this.Tap += onTap;

      m_picker.ItemsSource = m_dataItems;
      m_picker.SelectionChanged += onPickerSelectionChanged;
    }

    void onTap(object sender, GestureEventArgs e)
    {
      m_picker.Open();
    }

    public string Sub
    {
      get { return (string)GetValue(SubProperty); }
      set { SetValue(SubProperty, value); }
    }
    public static readonly DependencyProperty SubProperty =
        DependencyProperty.Register("Sub", typeof(string), typeof(ListPickerItem), new PropertyMetadata(OnSubChanged));
    private static void OnSubChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ListPickerItem ctrl = (ListPickerItem)d;
      string sub = (string)e.NewValue;
      ctrl.m_sub.Text = sub;
    }

    public string Label
    {
      get { return (string)GetValue(LabelProperty); }
      set { SetValue(LabelProperty, value); }
    }
    public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register("Label", typeof(string), typeof(ListPickerItem), new PropertyMetadata(OnLabelChanged));
    private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ListPickerItem ctrl = (ListPickerItem)d;
      string label = (string)e.NewValue;
      ctrl.m_label.Text = label.ToLower();
    }

    public string SelectedItemKey
    {
      get
      {
        // With nothing selected the key stays empty.
        string key = "";
        DataItem dataItem = (DataItem)m_picker.SelectedItem;
        if (dataItem != null)
        {
          key = dataItem.m_key;
        }
        return key;
      }
      set
      {
        // Only the latest key set before any entry is added is kept.
        if (m_dataItems.Count == 0)
        {
          m_selectKeyOnInit = value;  // save this setting until we have some item data
        }
        else
        {
          // With entries present, a key that matches none of them changes nothing.
          foreach (DataItem dataItem in m_dataItems)
          {
            if (dataItem.m_key == value)
            {
              m_picker.SelectedItem = dataItem;
              SetValue(SelectedItemKeyProperty, value);
              break;
            }
          }
        }
      }
    }
    public static readonly DependencyProperty SelectedItemKeyProperty =
        DependencyProperty.Register("SelectedItemKey", typeof(string), typeof(ListPickerItem), new PropertyMetadata(OnSelectedItemKeyChanged));
    /// <summary>
    /// Runs for bound values; setting the picker selection raises onPickerSelectionChanged, which
    /// writes the same key back, and since this callback fires only when the value changes the loop
    /// stops there.
    /// </summary>
    private static void OnSelectedItemKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ListPickerItem ctrl = (ListPickerItem)d;
      string key = (string)e.NewValue;
      ctrl.SelectedItemKey = key;
    }


    void onPickerSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      string key = SelectedItemKey;
      SetValue(SelectedItemKeyProperty, key);
      if (this.SelectionChanged != null)
      {
        this.SelectionChanged(sender, e);
      }
    }

    public void addItem(string key, string label)
    {
      DataItem dataItem = new DataItem();
      dataItem.m_key = key;
      dataItem.m_label = label;

      m_dataItems.Add(dataItem);

      // The pending key is cleared once applied, so entries added later don't reselect it.
      if (m_selectKeyOnInit != "" && m_selectKeyOnInit == key)
      {
        SelectedItemKey = key;
        m_selectKeyOnInit = "";
      }
    }
	}
}
