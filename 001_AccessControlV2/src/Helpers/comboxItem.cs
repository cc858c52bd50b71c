namespace AccessControl_V2.Helpers
{
    /// <summary>An entry of a combo box bound by DisplayMemberPath/SelectedValuePath.</summary>
    public class comboxItem
    {
        public string ComboDisplay { get; set; }
        public string ComboValue { get; set; }

        public comboxItem(string display, string value)
        {
            ComboDisplay = display;
            ComboValue = value;
        }
    }
}
