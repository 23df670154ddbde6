/*
 * Keeps addon and delivery downloads in two maps keyed by name. Every add method and Concat keeps
 * the first entry for a name and ignores later ones. A name can be in both maps, so
 * GetDownloadFiles, which returns the addon group and then the delivery group, can hold it twice.
 * The totals add up Size as long values.
 */
using System.Collections.Generic;
using System.Linq;


namespace MJM.Delivery
{
	internal class DownloadList
	{
		public DownloadList ()
		{
		}

		private Dictionary<string, DownloadFileData> addonDLList = new Dictionary<string, DownloadFileData>();
		private Dictionary<string, DownloadFileData> deliveryDLList = new Dictionary<string, DownloadFileData>();

		public void AddAddonDownloadFile (string name , string url)
		{
			if (!addonDLList.ContainsKey(name))
			{
				// The name-and-URL overloads record size 0, so those entries add nothing to the
				// totals.
				long size = 0;
				addonDLList.Add(name, new DownloadFileData(name, url, FileType.Addon, size));
			}
		}

		public void AddAddonDownloadFile (DownloadFileData data)
		{
			if (!addonDLList.ContainsKey(data.Name))
			{
				addonDLList.Add(data.Name, data);
			}
		}

		public void AddDeliveryDownloadFile (string name, string url)
		{
			if (!deliveryDLList.ContainsKey(name))
			{
				deliveryDLList.Add(name, new DownloadFileData(name, url, FileType.Delivery, 0));
			}
		}

		public void AddDeliveryDownloadFile (DownloadFileData data)
		{
			if (!deliveryDLList.ContainsKey(data.Name))
			{
				deliveryDLList.Add(data.Name, data);
			}
		}

		public void Concat (DownloadList other)
		{
			foreach (var item in other.addonDLList)
			{
				if (!addonDLList.ContainsKey(item.Key))
				{
					addonDLList.Add(item.Key, item.Value);
				}
			}

			foreach (var item in other.deliveryDLList)
			{
				if (!deliveryDLList.ContainsKey(item.Key))
				{
					deliveryDLList.Add(item.Key, item.Value);
				}
			}
		}

		public DownloadFileData[] GetDownloadFiles ()
		{
			return addonDLList.Values.Concat(deliveryDLList.Values).ToArray();
		}

		public long TotalFileSize {
			get
			{
				return TotalAddonFileSize + TotalDeliveryFileSize;
			}
		}

		public long TotalAddonFileSize {
			get
			{
				// Starting the fold at 0L keeps the sum in long, and an empty map gives 0.
				return addonDLList.Values.Aggregate(0L, (res, x) => res + x.Size);
			}
		}

		public long TotalDeliveryFileSize {
			get
			{
				return deliveryDLList.Values.Aggregate(0L, (res, x) => res + x.Size);
			}
		}
	}
}
