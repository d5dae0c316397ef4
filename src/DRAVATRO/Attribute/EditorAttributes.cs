namespace DRAVATRO.Attribute
{
    /// <summary>
    /// Shows an enum field's values sorted in the inspector.
    /// </summary>
    public class SortedEnumAttribute : System.Attribute
    {
        public readonly bool m_Sorted;

        public SortedEnumAttribute(bool i_Sorted)
        {
            m_Sorted = i_Sorted;
        }
    }

    /// <summary>
    /// Lets the inspector pick the names from the project's asset bundles.
    /// </summary>
    public class AssetbundleSelectorAttribute : System.Attribute
    {
    }
}
