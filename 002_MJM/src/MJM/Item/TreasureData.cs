/*
 * Reward payload types. Each is an immutable value implementing ITreasureData with a fixed
 * ItemType, and IsGoldItem is always false. The MJ chip, casino chip and medal types carry an
 * added amount and a total, and the ticket type carries its image type, expiry text, name and
 * count.
 */
namespace MJM.Item
{
    public struct TreasureMJChip: ITreasureData
    {
        public readonly int AddMJChip;
        public readonly int TotalMJChip;

        public TreasureMJChip(int add, int total)
        {
            this.AddMJChip = add;
            this.TotalMJChip = total;
        }

        public TreasureItemType ItemType
        {
            get { return TreasureItemType.MJChip; }
        }

        public bool IsGoldItem
        {
            get { return false; }
        }
    }

    public struct TreasureCasinoChip: ITreasureData
    {
        public readonly int AddCasinoChip;
        public readonly int TotalCasinoChip;

        public TreasureCasinoChip(int add, int total)
        {
            this.AddCasinoChip = add;
            this.TotalCasinoChip = total;
        }

        public TreasureItemType ItemType
        {
            get { return TreasureItemType.CasinoChip; }
        }

        public bool IsGoldItem
        {
            get { return false; }
        }
    }

    public struct TreasureMedal: ITreasureData
    {
        /// <summary>
        /// Selects which medal the added and total counts refer to.
        /// </summary>
        public readonly MedalKind Kind;
        public readonly int AddMedalNum;
        public readonly int TotalMedalNum;

        public TreasureMedal(MedalKind kind, int add, int total)
        {
            this.Kind = kind;
            this.AddMedalNum = add;
            this.TotalMedalNum = total;
        }

        public TreasureItemType ItemType
        {
            get { return TreasureItemType.Medal; }
        }

        public bool IsGoldItem
        {
            get { return false; }
        }
    }

    public struct TreasureTicket: ITreasureData
    {
        public readonly TicketImageType ImageType;
        /// <summary>
        /// Stored as the given string; nothing here parses it.
        /// </summary>
        public readonly string ExpireDate;
        public readonly string Name;
        public readonly int Num;

        /// <summary>
        /// Name defaults to an empty string and Num to 0 when the caller gives only the image type
        /// and expiry.
        /// </summary>
        public TreasureTicket(TicketImageType type, string expireDate, string name = "", int num = 0)
        {
            this.ImageType = type;
            this.ExpireDate = expireDate;
            this.Name = name;
            this.Num = num;
        }

        public TreasureItemType ItemType
        {
            get { return TreasureItemType.Ticket; }
        }

        public bool IsGoldItem
        {
            get { return false; }
        }
    }
}
