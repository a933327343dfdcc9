namespace DressDesigner
{
    /// <summary>
    /// A saved design; indexName is its id (Design_&lt;indexName&gt;) and the XML_ID of its order.
    /// </summary>
    public class SaveItem
    {
        public int indexName;
    }
}
