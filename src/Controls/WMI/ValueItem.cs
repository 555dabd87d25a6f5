namespace AutoMate.Triggers.Stock.UI.Controls.WMI
{
    /// <summary>
    /// One WQL condition in the query builder's value list, grouped under the instance it came from.
    /// </summary>
    public class ValueItem
    {
        public ValueItem(string child, string itemType)
        {
            Child    = child;
            ItemType = itemType;
        }

        /// <summary>The condition text shown in the list.</summary>
        public string Child { get; }

        /// <summary>The group header (the instance the value belongs to).</summary>
        public string ItemType { get; }
    }
}
