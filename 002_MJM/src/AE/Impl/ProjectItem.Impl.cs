/*
 * Base project item that stores a label, name, comment and parent item and has an empty Dispose;
 * it reports its type as Folder unless a subclass overrides itemType, and Folder adds nothing to
 * it.
 */
namespace AE.Impl
{
    // Item
    public class Item : IItem
    {
        private byte m_label;
        private string m_name;
        private string m_comment;
        private IItem m_parentItem;

        public Item()
        {
        }

        public virtual void Dispose()
        {
        }

        public virtual ItemType itemType
        {
            get { return ItemType.Folder; }
        }

        public virtual byte label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public virtual string comment
        {
            get { return m_comment; }
            set { m_comment = value; }
        }

        public virtual IItem parentItem
        {
            get { return m_parentItem; }
            // Stored directly, with no check and no update on the other item.
            set { m_parentItem = value; }
        }
    }

    // Folder
    public class Folder : Item
    {
        // implement IProjectItem by Item

        public Folder()
        {
        }
    }
}
