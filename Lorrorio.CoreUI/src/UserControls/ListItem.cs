namespace Lorrorio.CoreUI.UserControls
{
    /// <summary>
    /// One entry of a ucDropDownList: its position in the list, key, caption and attached objects.
    /// </summary>
    public class ListItem
    {
        public int Index { get; set; }
        public string Key { get; private set; }
        public string Caption { get; private set; }
        public object Tag { get; set; }
        public object Item { get; set; }

        public void Initialize(int index, string key, string caption, object tag, object item)
        {
            Index = index;
            Key = key;
            Caption = caption;
            Tag = tag;
            Item = item;
        }
    }
}
