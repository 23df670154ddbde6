/*
 * An immutable value for a held play ticket, with a JSON-like text form and an empty value.
 */
namespace MJM.Item
{
    public struct PlayTicket
    {
        public readonly long UniqueID;
        public readonly int Count;
        public readonly string Name;
        public readonly TicketImageType ImageType;

        public PlayTicket(long uniqueID, int count, string name, TicketImageType imageType)
        {
            this.UniqueID = uniqueID;
            this.Count = count;
            this.Name = name;
            this.ImageType = imageType;
        }

        public override string ToString()
        {
            // Doubled braces produce literal braces. Name is placed between quotes as is, and
            // ImageType is written as its integer value.
            return string.Format("{{\"unique_id\":{0}, \"count\":{1}, \"name\":\"{2}\", \"image_type\":{3}}}"
                                    , UniqueID, Count, Name, (int)ImageType);
        }

        #region empty

        public static PlayTicket Empty
        {
            // A new instance on each read, with a null Name rather than an empty string.
            get { return new PlayTicket(0, 0, null, TicketImageType.Unknown); }
        }

        #endregion
    }
}
