/*
 * Value types passed between the purchase code and the platform plugin: a product identifier
 * paired with its gold amount, a transaction identifier with value equality, a product's display
 * info and a receipt's raw data. ToString on each returns its plain identifier or data, so they
 * drop straight into format strings and plugin calls.
 */
using System;


namespace MJM.InAppPurchase
{
	/// <summary>
	/// Default struct equality compares both ID and Gold, so the same ID with a different Gold
	/// counts as a different product.
	/// </summary>
	public struct ProductID{
		public readonly string ID;
		public readonly int    Gold;
        public ProductID (string productIDString, int gold)
		{
			this.ID = productIDString;
			this.Gold = gold;
		}
		public override string ToString ()
		{
			return this.ID;
		}
	}
	/// <summary>
	/// Two IDs are equal when their strings match ordinally; a default instance has a null ID,
	/// hashes to 0 and equals only other null IDs.
	/// </summary>
	public struct TransactionID : IEquatable<TransactionID>{
		public readonly string ID;
        public TransactionID (string transactionIDString)
        {
			this.ID = transactionIDString;
		}
		/// <summary>
		/// Lets a plain string be passed wherever a TransactionID is expected.
		/// </summary>
		public static implicit operator TransactionID (string transactionIDString)
		{
			return new TransactionID (transactionIDString);
		}
		public override string ToString ()
		{
			return this.ID;
		}
		public Receipt GetReceipt()
		{
			return InAppPurchaseManager.GetTransactionReceipt (this);
		}
		public bool Equals (TransactionID other)
		{
			return this.ID == other.ID;
		}
		public override bool Equals (object obj)
		{
			if (obj == null) {
				return false;
			}
			if (!(obj is TransactionID)) {
				return false;
			}
			return Equals ((TransactionID)obj);
		}
		public override int GetHashCode ()
		{
			return this.ID != null ? this.ID.GetHashCode () : 0;
		}
	}
	public struct ProductInfo{
		public readonly ProductID ID;
		public readonly string Title;
		public readonly string Price;
		public readonly string Content;
        public ProductInfo (ProductID id, string title, string price, string content)
        {
			this.ID = id;
			this.Title = title;
			this.Price = price;
			this.Content = content;
		}
		public override string ToString ()
		{
			// Doubled braces print literal braces, giving a JSON-like object; the four values are
			// inserted as they are.
			return string.Format ("{{\"id\":\"{0}\", \"title\":\"{1}\", \"price\":\"{2}\", \"content\":\"{3}\"}}", this.ID, this.Title, this.Price, this.Content);
		}
	}
	public struct Receipt{
		public readonly string Data;
        public Receipt (string data)
        {
			this.Data = data;
		}
		public override string ToString ()
		{
			return this.Data;
		}
	}
}
