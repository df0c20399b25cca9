/*
 * Collects an ordered list of value items, each either a timestamp or a parameter, data or scalar
 * data reference with an optional default, kept alongside a transfer row and a format template
 * string. Callers append items through the Add methods and read them back by position through
 * ItemCount and GetItem, so insertion order is the only way to address an item.
 */
using System.Collections.Generic;
using System.Text;

namespace DradeLin.Runtime.Cybelor.Edit.Ex
{
	public class ProcessFormatInfo
	{
		public DradeLin.Common.DataModel.ReportRepository.DataTransferRow TransferRow { get; set; }
		public string FormatStringTmpl { get; set; }

		/// <summary>
		/// Created empty by the constructor, and the Add methods only append, so index n holds the
		/// n-th item added.
		/// </summary>
		List<Item> itemList;
		
		public int ItemCount
		{
			get
			{
				if (null != itemList)
				{
					return itemList.Count;
				}
				return 0;
			}
		}

		public ProcessFormatInfo()
		{
			itemList = new List<Item>();
		}

		/// <summary>
		/// Timestamp items leave TransferType at the enum's default value and every identifier and
		/// default field null.
		/// </summary>
		public void AddTimestampItem( string timestampFormat )
		{
			Item newItem = new Item
			   {
				   IsTimeStamp = true,
				   TimestampFormat = timestampFormat
			   };
				   
			itemList.Add(newItem);
		}

		public void AddParameterItem( string parameterId, string defaultVal = null )
		{
			Item newItem = new Item
			{
				IsTimeStamp = false,
				TransferType = DradeLin.Common.Consts.Enums.TransferType.Parameter,
				ParameterId = parameterId,
				DefaultValue = defaultVal
			};
				   
			itemList.Add(newItem);
		}

		public void AddDataItem( string itemId, string defaultVal = null )
		{
			Item newItem = new Item
			{
				IsTimeStamp = false,
				TransferType = DradeLin.Common.Consts.Enums.TransferType.Data,
				ItemId = itemId,
				DefaultValue = defaultVal
			};
				   
			itemList.Add(newItem);
		}

		public void AddScalaDataItem( string datasourceId, string itemId, string defaultVal = null )
		{
			Item newItem = new Item
			{
				IsTimeStamp = false,
				TransferType = DradeLin.Common.Consts.Enums.TransferType.Scala,
				DataSourceId = datasourceId,
				ItemId = itemId,
				DefaultValue = defaultVal
			};
				   
			itemList.Add(newItem);
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException when index is negative or not below ItemCount; since
		/// Item is a struct, the caller gets a copy, so setting its properties leaves the stored
		/// item unchanged.
		/// </summary>
		public Item GetItem( int index )
		{
			return itemList[index];
		}
		
		#region Item
		public struct Item
		{
			public bool IsTimeStamp { get; set; }

			public string TimestampFormat { get; set; }

			public DradeLin.Common.Consts.Enums.TransferType TransferType { get; set; }

			public string DataSourceId { get; set; }

			public string ParameterId { get; set; }

			public string ItemId { get; set; }

			public string DefaultValue { get; set; }
			
			/// <summary>
			/// Writes every field as name=value pairs; null strings come out as empty values
			/// because AppendFormat formats a null argument as an empty string.
			/// </summary>
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();

				sb.AppendFormat("IsTimeStamp={0}, ", this.IsTimeStamp.ToString());
				sb.AppendFormat("TimestampFormat={0} ,", this.TimestampFormat);
				sb.AppendFormat("TransferType={0} ,", this.TransferType.ToString());
				sb.AppendFormat("DataSourceId={0} ,", this.DataSourceId);				
				sb.AppendFormat("ParameterId={0} ,", this.ParameterId);				
				sb.AppendFormat("ItemId={0} ,", this.ItemId);				
				sb.AppendFormat("DefaultValue={0}", this.DefaultValue);

				return sb.ToString();
			}
		}
		#endregion

	}
}
